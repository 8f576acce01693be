/*
 * Two lightweight MonoBehaviour implementations of IChaControl for scene objects that are not full
 * characters. HitableItemControl can be hit and selected. In Awake it sets its layer, adds a
 * MagicPlayer, a trigger SphereCollider and a FingerColliderPoint pointing back to itself, creates
 * a ChaAtrribute, and parents a hidden select ring loaded from Resources. Each HurtMe call removes
 * one Hp, and ActionDead destroys the object. ItemControl only adds a MagicPlayer and keeps a
 * settable legion. Most other interface members in both classes return fixed values, drop assigned
 * values or do nothing.
 */
using UnityEngine;

public class HitableItemControl : MonoBehaviour,IChaControl
{
    /// <summary>
    /// Cached in Awake; until then these are null, so CurChaPos, MyTrans and similar members are
    /// only usable after Awake.
    /// </summary>
    private Transform myTrans;
    private GameObject myGameObj;

    private MagicPlayer magicPlayer;
    /// <summary>
    /// Optional override for where magic effects attach; MagicParentTrans falls back to myTrans
    /// while this is null.
    /// </summary>
    protected Transform magicParentTrans;

    private Transform sweatingEffectTrans;

    /// <summary>
    /// Set by HurtMe when Hp reaches zero and by ActionDead; nothing in this class sets it back to
    /// false.
    /// </summary>
    private bool isDead;

    private SphereCollider colliderWithWall;

    private ChaAtrribute chaAtrribute;

    protected SelectRing selectRing;

    #region Interface

    /// <summary>
    /// Fixed answers for the interface: each getter returns a constant and each setter discards the
    /// value, so assigning Legion, Job and similar members changes nothing.
    /// </summary>
    public ChaAction ActionNow { get { return ChaAction.Idle; } set {; } }

    public JobType Job { get { return JobType.Max; } set {; } }

    public ChaModelHandler ModelHandler { get { return null; } set {; } }
    public ChaPerformer Performer { get { return null; } }

    /// <summary>
    /// Always reported as Enemy, which matches the enemy input layer chosen in Awake.
    /// </summary>
    public CharacterLegion Legion{ get { return CharacterLegion.Enemy; } set {; } }

    public bool EnableMove { get { return true; } set {; } }

    public IChaControl AttackTarget { get { return null; } set {; } }

    public AIMgr AI { get { return null; } }

    public bool IsControlable { get { return true; } set {; } }

    public Transform ShadowTrans { get { return null; } }

    public ActiveSkillInfo[] ActiveSkillData { get { return null; } }

    public Vector3 MoveTargetPos { get { return Vector3.zero; } set {; } }

    public int KilledEnemyNum { get { return 0; } set {; } }

    public int HitByMeNum { get { return 0; } set {; } }

    public ChaAtrribute STAAttri { get { return null; } }

    public ChaSetting CurChaSetting { get { return null; } }

    /// <summary>
    /// Reports 0 whatever chaAtrribute.Hp holds.
    /// </summary>
    public float HPPercent { get { return 0; } }

    public float DamageAdvValue { get { return 1.0f; } set {; } }

    public System.Collections.Generic.List<int> DamageAdvNPCIDList { get { return null; } set {; } }

    public ChaDataSourceType DataSourceType { get { return ChaDataSourceType.FromNPCTable; } set {; } }

    #endregion

    #region Property

    public Transform MyTrans { get { return myTrans; } }

    public Vector3 CurChaPos { get { return myTrans.position; } }

    public GameObject MyGameObj { get { return myGameObj; } }

    public GameObject CurModelObj { get { return myGameObj; } }

    public MagicPlayer MyMagicPlayer { get { return magicPlayer; } }

    public Transform MagicParentTrans
    {
        // Assigning null later restores the fallback to myTrans.
        get { if (magicParentTrans == null) return myTrans; else return magicParentTrans; }
        set { magicParentTrans = value; }
    }

    /// <summary>
    /// Accepts a value only while none is stored, so the first non-null assignment wins and later
    /// ones are ignored. When myTrans exists, the effect is reparented one unit above this object's
    /// origin with no local rotation; before Awake it is only stored.
    /// </summary>
    public Transform SweatingEffectTrans { get { return sweatingEffectTrans; } set { if (sweatingEffectTrans == null) { sweatingEffectTrans = value; if (myTrans != null) { sweatingEffectTrans.parent = myTrans; sweatingEffectTrans.localPosition = Vector3.up; sweatingEffectTrans.localRotation = Quaternion.identity; } } } }

    public bool IsDead { get { return isDead; } }

    /// <summary>
    /// Same flag as IsDead; this class has no separate fake-death state.
    /// </summary>
    public bool IsTrulyDead { get { return isDead; } }

    public bool IsInvincible { get { return false; } set {; } }

    public bool IsHiding { get { return false; } }

    public bool IsSpeaking { get { return false; } }

    public bool IsAttacking { get { return false; } }

    public bool IsWaitingTriggerSkill { get { return false; } }
    
    public SphereCollider ColliderWithWall { get { return colliderWithWall; } }

    /// <summary>
    /// Forwards to the SphereCollider added in Awake, so it needs Awake to have run.
    /// </summary>
    public float ColliderRadius { get{return colliderWithWall.radius;} set{colliderWithWall.radius=value;} }

    public ChaAtrribute CurAttri { get { return chaAtrribute; } }

    public SelectRing MySelectRing { get { return selectRing; } }

    #endregion

    /// <summary>
    /// Runs setup in order: cache references, move to the enemy input layer, create and initialize
    /// the MagicPlayer with this control, then add the trigger collider and the FingerColliderPoint
    /// whose tar links back here. Finally it creates fresh attributes and builds the select ring.
    /// </summary>
    private void Awake()
    {
        myTrans = transform;
        myGameObj = gameObject;
        myGameObj.layer = LayerDefines.InputEnemyLayer;

        magicPlayer = myGameObj.AddComponent<MagicPlayer>();
        magicPlayer.Initialize(this);

        colliderWithWall = myGameObj.AddComponent<SphereCollider>();
        colliderWithWall.isTrigger = true;

        FingerColliderPoint pt = myGameObj.AddComponent<FingerColliderPoint>();
        pt.tar = this;

        // Starting Hp is whatever a new ChaAtrribute holds; HurtMe counts down from it.
        chaAtrribute = new ChaAtrribute();

        // The prefab must exist at this Resources path for the instantiate and GetComponent calls
        // below to succeed.
        GameObject prefab = (GameObject)Resources.Load("GamePrefab/SelectRed");
        GameObject go=(GameObject)Instantiate(prefab, myTrans.position, Quaternion.identity);
        selectRing = go.GetComponent<SelectRing>();
        // The ring was spawned at this object's position, and parenting keeps its world position,
        // so it stays centred on the item and moves with it.
        selectRing.transform.parent = myTrans;
        selectRing.Hide();
    }

    #region Interface Method

    public void HurtMe(IChaControl attacker, Vector3 pushDir, ActiveSkillInfo skillData, bool isCritHit)
    { 
        // Each hit costs exactly one Hp, whatever the attacker, push direction, skill or crit. For
        // example, with 3 Hp the third hit sets isDead. Later hits keep lowering Hp below zero,
        // and nothing here destroys the object.
        chaAtrribute.Hp--;
        if (chaAtrribute.Hp <= 0)
        {
            isDead = true;

        }
    }

    /// <summary>
    /// Selection has no state of its own here; it only drives the ring's visibility.
    /// </summary>
    public void SetSelected(bool selectState) { ShowSelecting(selectState); }

    public void ShowSelecting(bool showSelecting)
    {
        if (selectRing != null)
        {

            // False always hides the ring. True calls SetSelected only when the ring is hidden, so
            // repeated true calls do not restart it.
            if (!showSelecting)
                selectRing.Hide();
            else if (selectRing.IsHidden)
                selectRing.SetSelected();
        }

    }

    /// <summary>
    /// Unity's Destroy takes effect after the current frame, so the object still exists for the
    /// rest of this frame with IsDead already true.
    /// </summary>
    public void ActionDead() {
         
        isDead = true;

        Destroy(myGameObj); 
    }

    /// <summary>
    /// The remaining interface methods are deliberate no-ops; the item cannot attack, move, use
    /// skills, take buffs or be pushed.
    /// </summary>
    public void ActionAttack(IChaControl target) { }

    public void ActionMove(Vector3 pos) { }

    public bool ActionSkill(int index) { return false; }

    public void ResetChara() { }

    public void AddBuff(MagicBuff.BuffAttribute buffAttribute) { }

    public void ResetAllBuff() { }

    public void StartSkill(ActiveSkillInfo skillData, bool triggerFromPassiveSkill){}

    public void SetActiveSkill(int index, int skillID, int skillLevel) { }

    public void ShowWaitingTriggerSkillEffect(bool showState) { }

    public void UpdateActiveSkillReloadTime(float defaultCDTimePercent) { }

    public void AfterTriggerSkill(ActiveSkillInfo skillData) { }

    public void SkillEnd() { }

    public void LookAt(Transform target) { }

    public void BeenProvoke(IChaControl provoker) { }

    public void PushBack(Vector3 totalOffset) { }

    public void SetShadow() { }

    public void FreeShadow() { }

    public void PlayHitEffect() {  }

    public void AddHitValue(int hitValue) { }

    public void AddHurtValue(int hitValue) { }

    public void Hide(bool hideState) { }

    #endregion

}

/// <summary>
/// Minimal IChaControl with no collider, attributes or select ring. CurAttri, ColliderWithWall and
/// MySelectRing all return null, and HurtMe and ActionDead do nothing.
/// </summary>
public class ItemControl : MonoBehaviour, IChaControl
{
    private Transform myTrans;
    private GameObject myGameObj;

    private MagicPlayer magicPlayer;
    protected Transform magicParentTrans;

    private Transform sweatingEffectTrans;

    private bool isDead;

    /// <summary>
    /// Defaults to Neutral; this is the only interface property here whose setter keeps the value.
    /// </summary>
    private CharacterLegion legion = CharacterLegion.Neutral;

    #region Interface

    public ChaAction ActionNow { get { return ChaAction.Idle; } set {; } }

    public ChaAtrribute CurAttri { get { return null; } }

    /// <summary>
    /// Always 0, and assignments are dropped, because no collider exists.
    /// </summary>
    public float ColliderRadius { get { return 0; } set {; } }

    public JobType Job { get { return JobType.Max; } set {; } }

    public ChaModelHandler ModelHandler { get { return null; } set {; } }
    public ChaPerformer Performer { get { return null; } }

    public CharacterLegion Legion{ get { return legion; } set { legion = value; } }

    public bool EnableMove { get { return true; } set {; } }

    public IChaControl AttackTarget { get { return null; } set {; } }

    public SphereCollider ColliderWithWall { get { return null; } }

    public Transform ShadowTrans { get { return null; } }

    public ActiveSkillInfo[] ActiveSkillData { get { return null; } }

    public Vector3 MoveTargetPos { get { return Vector3.zero; } set {; } }

    public int KilledEnemyNum { get { return 0; } set {; } }

    public int HitByMeNum { get { return 0; } set {; } }

    public ChaAtrribute STAAttri { get { return null; } }

    public ChaSetting CurChaSetting { get { return null; } }

    public float HPPercent { get { return 0; } }

    public float DamageAdvValue { get { return 1.0f; } set {; } }

    public System.Collections.Generic.List<int> DamageAdvNPCIDList { get { return null; } set {; } }

    public ChaDataSourceType DataSourceType { get { return ChaDataSourceType.FromNPCTable; } set {; } }

    #endregion

    #region Property

    public Transform MyTrans { get { return myTrans; } }

    public Vector3 CurChaPos { get { return myTrans.position; } }

    public GameObject MyGameObj { get { return myGameObj; } }

    public GameObject CurModelObj { get { return myGameObj; } }

    public MagicPlayer MyMagicPlayer { get { return magicPlayer; } }

    public Transform MagicParentTrans
    {
        get { if (magicParentTrans == null) return myTrans; else return magicParentTrans; }
        set { magicParentTrans = value; }
    }

    public Transform SweatingEffectTrans { get { return sweatingEffectTrans; } set { if (sweatingEffectTrans == null) { sweatingEffectTrans = value; if (myTrans != null) { sweatingEffectTrans.parent = myTrans; sweatingEffectTrans.localPosition = Vector3.up; sweatingEffectTrans.localRotation = Quaternion.identity; } } } }

    /// <summary>
    /// isDead is never assigned in this class, so IsDead and IsTrulyDead always return false.
    /// </summary>
    public bool IsDead { get { return isDead; } }

    public bool IsTrulyDead { get { return isDead; } }

    public bool IsSpeaking { get { return false; } }

    public bool IsHiding { get { return false; } }

    public bool IsAttacking { get { return false; } }

    public bool IsWaitingTriggerSkill { get { return false; } }

    public bool IsInvincible { get { return false; } set {; } }

    public AIMgr AI { get { return null; } }

    public SelectRing MySelectRing { get { return null; } }

    #endregion

    /// <summary>
    /// Only caches references and creates the MagicPlayer; no layer, collider or ring is set up,
    /// unlike HitableItemControl.
    /// </summary>
    private void Awake()
    {
        myTrans = transform;
        myGameObj = gameObject;

        magicPlayer = myGameObj.AddComponent<MagicPlayer>();
        magicPlayer.Initialize(this);
    }

    #region Interface Method

    public void ResetChara() { }

    public void SetSelected(bool selectState) { }

    public void ShowSelecting(bool showSelecting) { }


    /// <summary>
    /// Does nothing: the object is not destroyed and IsDead stays false.
    /// </summary>
    public void ActionDead() { }

    public void ActionAttack(IChaControl target) { }

    public void ActionMove(Vector3 pos) { }

    public bool ActionSkill(int index) { return false; }

    public void AddBuff(MagicBuff.BuffAttribute buffAttribute) { }

    public void ResetAllBuff() { }

    public void StartSkill(ActiveSkillInfo skillData, bool triggerFromPassiveSkill) { }

    public void UpdateActiveSkillReloadTime(float defaultCDTimePercent) { }

    public void SetActiveSkill(int index, int skillID, int skillLevel) { }

    public void ShowWaitingTriggerSkillEffect(bool showState) { }
    
    public void AfterTriggerSkill(ActiveSkillInfo skillData) { }

    public void SkillEnd() { }

    public void LookAt(Transform target) { }

    public void BeenProvoke(IChaControl provoker) { }

    /// <summary>
    /// Hits are ignored entirely; there is no Hp to reduce.
    /// </summary>
    public void HurtMe(IChaControl attacker, Vector3 pushDir, ActiveSkillInfo skillData, bool isCritHit){}

    public void PlayHitEffect() {  }

    public void PushBack(Vector3 totalOffset) { }

    public void SetShadow() { }

    public void FreeShadow() { }

    public void AddHitValue(int hitValue) { }

    public void AddHurtValue(int hitValue) { }

    public void Hide(bool hideState) { }

    #endregion

}
