/*
 * Holds one fighter's state and drives it each frame through an action state machine kept in
 * actionNow. Update hands off to attack, move or skill handling, then regenerates HP, ticks skill
 * cooldowns and polls passive triggers; LateUpdate then places the HP bar, shadow and hit-number
 * display. SetChara must run before anything else: it copies references out of the prefab links,
 * creates the RangerSystem, PassiveSkillMgr and AIMgr, and ends with ResetChara, and most later
 * members use those objects without checking for null. Damage from DoAttack or skills reaches the
 * target's HurtMe, which can call ActionDead; a death is fake while relive charges remain,
 * otherwise the object is destroyed or deactivated after its death animation. HP bars, shadows and
 * hit-value players come from shared pools, and FreeHPBar, FreeShadow and OnDestroy return them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Implements IChaControl, so other characters attack, provoke and damage this one through that
/// interface (HurtMe, PlayHitEffect, CurAttri, Legion) rather than through the concrete class.
/// </summary>
public class CharaControl : MonoBehaviour, IChaControl
{
    //角色光效系数
    private static Color LightColor = new Color(0.8f, 0.8f, 0.8f, 1f);
    //角色被攻击光效系数
    private static Color HitColor = new Color(0.8f, 0f, 0f, 1f);

    private const float lightMatNum = 0.8f;

	/// <summary>
	/// Listeners receive the HP fraction (Hp / MaxHp) each time UpdateHPBarValue runs; OnDestroy
	/// removes every subscriber.
	/// </summary>
	public delegate void 		UpdateHPValueDelegate(float hpValue);
    public UpdateHPValueDelegate updateHPValueEvent;
	
    /// <summary>
    /// Starts as Enemy until Legion is set. HurtMe passes the attacker's legion to
    /// aiMgr.IsMyFriendLegion to decide whether a hit counts as hostile.
    /// </summary>
    protected CharacterLegion 	legion 		= CharacterLegion.Enemy;

    #region 数据堆栈
    
    //回转速度
    protected float 		rotVelocity 		= 0.1f;
    /// <summary>
    /// Copy of trans.position taken at the start of each Update, so range, area and chase checks in
    /// the same frame all read one position; ActionDead rewrites it when it pins the body.
    /// </summary>
    protected Vector3 		curChaPos 			= Vector3.zero;
    /// <summary>
    /// Last point the shadow was placed at; UpdateShadowPos skips the transform write while it has
    /// not changed.
    /// </summary>
    private Vector3 	    curShadowPos 		= Vector3.zero;
    /// <summary>
    /// Move, UpdateATKAction and ActionAttack all check this gate. Push-back, death and hiding
    /// clear it, and ResetChara, ActionRelive and the end of push-back set it again.
    /// </summary>
    private bool 	        enableMove 			= true;

    #endregion

    #region 基础数据对象

    //游戏对象
    protected GameObject 	myGameObj;
    //AI控制器
    protected AIMgr 		aiMgr;
    /// <summary>
    /// Taken from the prefab links in SetChara; PushBack adds forces to it and
    /// WaitForPushBackFinish polls its velocity.
    /// </summary>
    public Rigidbody 		myRigidbody;
    //角色要移动的坐标
    protected Vector3 		moveTargetPos;

    //Ranger Comp
    protected RangerSystem 	rangerSys;
    //动画表演系统
    protected ChaPerformer 	performer;
    //语言音效播放器
    protected AudioSource 	chaAudioSource;
    //攻击音效播放器
    protected AudioSource 	atkAudioSource;

    #endregion

    #region 可视化对象

    //相关的trans 坐标转换必须在主线程中拿到
    protected Transform 	trans;
    //魔法table trans
    protected Transform 	magicParentTrans;
    //model trans
    protected Transform 	modelParentTrans;
    //爆汗特效trans
    protected Transform 	sweatingEffectTrans;
    //影子
    protected Transform 	shadowTrans;

    //hp颜色条预置对象
    protected HPBar 		hpBar;
    //是否隐藏hp
    protected bool 	        bHideHP;
    //这样计算hpbar会比较省 用来判断什么时候需要更新hpbar的值
    private float curHPPercent;

    //选择标
    protected SelectRing 	selectRing;
    //是否显示选择标
    private bool 	bIsShowingSelecting = false;
    /// <summary>
    /// Changed only through SetSelected, which keeps the ring display and the subclass hook in step
    /// with it.
    /// </summary>
    protected bool 	bIsSelected 		= false;

    //初始化
    protected bool 	isInitialized 		= false;
    /// <summary>
    /// SetChara sets this to true at the end of setup; nothing shown here reads it.
    /// </summary>
    protected bool 	isControlable 		= false;
    //是否无敌
    protected bool 	isInvincible 		= false;
    //是否正在移动
    private bool 	isMoving 			= false;
    //是否隐藏
    private bool 	isHiding 			= false;
    //是否正在攻击
    protected bool 	isAttacking 		= false;
    /// <summary>
    /// True while a push-back is in progress. While it is set, further hits add force without
    /// starting another watcher coroutine; ResetChara clears it.
    /// </summary>
    public bool 	isBack 				= false;
    /// <summary>
    /// When set, UpdateATKAction returns at once, so a character in Attack stays in that action but
    /// neither chases nor swings.
    /// </summary>
    private bool 	bDisableAtkAction	= false;

    /// <summary>
    /// Set by ActionDead when passive skills still hold relive charges. IsDead reports true, but
    /// the object is kept and later revived through passiveSkillMgr.Relive.
    /// </summary>
    protected bool 	bIsFakeDead 		= false;
    /// <summary>
    /// Set by ActionDead when no relive charge remains; ActionRelive clears both death flags.
    /// </summary>
    protected bool 	bIsTrulyDead 		= false;

    //是否碰到墙壁
    protected bool 	isHitWall 			= false;

    //角色属性
    protected ChaAtrribute 	curAttri;

    //碰撞器
	protected SphereCollider 	colliderWithWall;
    //魔法偏移碰撞器
    protected GameObject 		offsetColliderObj;
    //model控制器
    protected ChaModelHandler 	modelHandler;

    //角色数据源类型
    protected ChaDataSourceType dataSourceType;

    //当前角色正在播放的特效
    protected AtkEffectBase 	curAtkEffect;

    #endregion

    #region 动作相关的数据堆栈
    //当前动作
    public ChaAction 		actionNow = ChaAction.Story;
    //下次攻击的冷却时间
    protected float 		atkCoolTime 		= 0;
    //本次攻击动作开始时间
    private float 			atkStartTime 		= 0;
    //攻击目标
    protected IChaControl 	attackTarget;
    //魔法播放器
    protected MagicPlayer 	magicPlayer;
    //待触发特效
    protected GameObject    waitTargetEffect;

	/// <summary>
	/// Created in SetChara. It receives hit and hurt totals, is polled for triggers each live
	/// Update, and supplies the relive count that ActionDead reads.
	/// </summary>
	protected PassiveSkillMgr passiveSkillMgr;

    /// <summary>
    /// StartSkill records here whether the skill being played came from a passive trigger or from
    /// an active slot.
    /// </summary>
    protected bool bIsCurSkillTriggerFromPassive = false;

    #endregion

    #region 角色颜色
    /// <summary>
    /// Progress of the fade from targetWholeColor back to gray, running from 0 to 1.
    /// </summary>
    private float wholeColorLerpValue = 0;
    /// <summary>
    /// Fade phase: 0 applies the target colour on the next frame, 1 fades toward gray, and 2 is
    /// idle. It starts at 2, so no fade runs until one is requested.
    /// </summary>
    int updateColorStep = 2;
    Color targetWholeColor = Color.gray;
    #endregion

    /// <summary>
    /// Pooled hit-number display taken in SetChara and returned to HitValuePlayerMgr in OnDestroy.
    /// </summary>
    protected HitValuePlayer hitValuePlayer;

    //record data
    int killedEnemyNum;
    /// <summary>
    /// 造成的伤害
    /// </summary>
    int hitValue;
    /// <summary>
    /// 受到的伤害
    /// </summary>
    int hurtValue;

    //碰撞到的墙壁的次数
    int hitWallTimes;

    
    public CharacterLegion Legion
    {
        get
        {
            return legion;
        }
        set
        {
            legion = value;
        }
    }


    //角色游戏对象
    public GameObject MyGameObj
    {
        get
        {
            return myGameObj;
        }
    }

    //当前角色模型
    public GameObject CurModelObj
    {
        get
        {
            // Returns null until SetChara has created the RangerSystem and a current setting
            // exists.
            if (rangerSys != null && rangerSys.CurSetting != null)
            {
                return rangerSys.CurSetting.ModelObj;
            }
            return null;
        }
    }

    //角色AI管理器
    public AIMgr AI
    {
        get
        {
            return aiMgr;
        }
    }

    public Vector3 MoveTargetPos
    {
        get
        {
            return moveTargetPos;
        }
        set
        {
            moveTargetPos = value;
        }
    }

    //角色换装系统
    public RangerSystem RangerSys
    {
        get
        {
            return rangerSys;
        }
    }

    //角色动画表演系统
    public ChaPerformer Performer
    {
        get
        {
            return performer;
        }
    }

    public Transform MyTrans
    {
        get
        {
            return trans;
        }
    }

    //当前坐标
    public Vector3 CurChaPos
    {
        get
        {
            return curChaPos;
        }
    }

    public Transform MagicParentTrans
    {
        get
        {
            // Falls back to the character root when no magic anchor has been assigned, so after
            // SetChara callers always get a transform.
            if (magicParentTrans == null)
            {
                return trans;
            }
            return magicParentTrans;
        }
        set
        {
            magicParentTrans = value;
        }
    }
    public Transform ModelParentTrans
    {
        get
        {
            return modelParentTrans;
        }
    }

    public Transform SweatingEffectTrans
    {
        get
        {
            return sweatingEffectTrans;
        }
        set
        {
            // Keeps only the first assignment; later values are ignored while an effect is held.
            // When the root exists, the effect is parented 2 units above it with no rotation.
            if (sweatingEffectTrans == null)
            {
                sweatingEffectTrans = value;
                if (trans != null)
                {
                    sweatingEffectTrans.parent = trans;
                    sweatingEffectTrans.localPosition = Vector3.up * 2f;
                    sweatingEffectTrans.localRotation = Quaternion.identity;
                }
            }
        }
    }

    public Transform ShadowTrans
    {
        get
        {
            return shadowTrans;
        }
    }

    public HPBar MyHPBar
    {
        get
        {
            return hpBar;
        }
    }

    public bool HideHP
    {
        get
        {
            return bHideHP;
        }
        set
        {
            bHideHP = value;
            // Hiding moves the bar 1000 units up instead of deactivating it. LateUpdate stops
            // repositioning the bar while the flag is set, so it stays there.
            if (bHideHP && hpBar != null)
            {
                hpBar.UpdateBarPos(Vector3.up * 1000f);
            }
        }
    }

    public float HPPercent
    {
        get
        {
            return curHPPercent;
        }
    }

    public SelectRing MySelectRing
    {
        get
        {
            return selectRing;
        }
    }

    public bool IsSelected
    {
        get
        {
            return bIsSelected;
        }
    }

    public bool IsInitialized
    {
        get
        {
            return isInitialized;
        }
    }

    //是否允许用户操作
    public bool IsControlable
    {
        get
        {
            return isControlable;
        }
        set
        {
            isControlable = value;
        }
    }

    public bool IsInvincible
    {
        get
        {
            return isInvincible;
        }
        set
        {
            isInvincible = value;
        }
    }

    public bool IsRanger
    {
        get
        {
            return rangerSys != null && rangerSys.IsRanger;
        }
    }
    public bool EnableMove
    {
        get
        {
            return enableMove;
        }
        set
        {
            enableMove = value;
        }
    }

    public bool IsMoving
    {
        get
        {
            return isMoving;
        }
    }

    public bool IsHiding
    {
        get
        {
            return isHiding;
        }
    }

    public bool IsAttacking
    {
        get
        {
            return isAttacking;
        }
    }

	public bool IsDisableAtkAction
	{
		get
		{
			return bDisableAtkAction;
		}
		set
		{
			bDisableAtkAction = value;
		}
	}

    public bool IsDead
    {
        get
        {
            // Covers both states, so a fake death with a pending relive also counts as dead for
            // targeting, damage and selection.
            if (bIsTrulyDead)
            {
                return true;
            }
            return bIsFakeDead;
        }
    }

    public bool IsTrulyDead
    {
        get
        {
            return bIsTrulyDead;
        }
    }

    public bool IsHitWall
    {
        get
        {
            return isHitWall;
        }
    }
    //死后是否立即删除
    protected bool enableDeleteAfterDead = true;
    /// <summary>
    /// Read in WaitDeadPerformEnd after a true death: true destroys the object, false only disables
    /// and deactivates it so ActionRelive can bring it back.
    /// </summary>
    public bool EnableDeleteAfterDead
    {
        get
        {
            return enableDeleteAfterDead;
        }
        set
        {
            enableDeleteAfterDead = value;
        }
    }

    public bool IsSpeaking
    {
        get
        {
            // WaitDeadPerformEnd polls this to hold off cleanup until the current voice line has
            // finished.
            if (chaAudioSource == null)
            {
                return false;
            }
            return chaAudioSource.isPlaying;
        }
    }

    public ChaAtrribute CurAttri
    {
        get
        {
            return curAttri;
        }
    }

    public ChaAtrribute STAAttri
    {
        get
        {
            // Base attribute values of the current setting. ResetAllBuff copies from these before
            // reapplying live buffs; rangerSys must already exist.
            return rangerSys.CurSetting.StaticAttri;
        }
    }

    public ChaSetting CurChaSetting
    {
        get
        {
            return rangerSys.CurSetting;
        }
    }

    //角色职业类型
    protected JobType job = JobType.NearDPS;
    public JobType Job
    {
        get
        {
            return job;
        }
        set
        {
            job = value;
        }
    }

    public float ColliderRadius
    {
        get
        {
            // Used twice in UpdateATKAction: to pad attack range and to keep the approach point
            // one combined radius away from the target.
            return colliderWithWall.radius;
        }
        set
        {
            colliderWithWall.radius = value;
        }
    }

    public float CenterHeight
    {
        get
        {
            return rangerSys.CurSetting.ColliderCenterHeight;
        }
    }


    //独立碰撞器(墙壁)
    public SphereCollider ColliderWithWall
    {
        get
        {
            return colliderWithWall;
        }
    }

    //偏移碰撞器对象（用于一些特效教程）
    public GameObject OffsetColliderObj
    {
        get
        {
            return offsetColliderObj;
        }
    }

    /// <summary>
    /// material and color Control
    /// </summary>
    public ChaModelHandler ModelHandler
    {
        get
        {
            return modelHandler;
        }
        set
        {
            modelHandler = value;
        }
    }

    /// <summary>
    /// Two slots filled in SetChara from the prefab links; ActionDead deactivates both objects.
    /// </summary>
    protected GameObject[] fingerCollider = new GameObject[2];
    public GameObject[] FingerCollider
    {
        get
        {
            return fingerCollider;
        }
    }

    public Vector3 ExclamationEffectPos
    {
        get
        {
            // Point 10% above the HP bar height over the root. For example, HPBarHeight 2 gives a
            // point 2.2 units above trans.position.
            return trans.position + Vector3.up * rangerSys.CurSetting.HPBarHeight * 1.1f;
        }
    }

    //被某些攻击时会增加伤害
    protected float damageAdvValue = 1f;
    public float DamageAdvValue
    {
        get
        {
            return damageAdvValue;
        }
        set
        {
            damageAdvValue = value;
        }
    }
    
    //被指定id的NPC攻击时会增加伤害
    protected List<int> damageAdvNPCIDList = new List<int>();
    public List<int> DamageAdvNPCIDList
    {
        get
        {
            return damageAdvNPCIDList;
        }
        set
        {
            damageAdvNPCIDList = value;
        }
    }

    public ChaDataSourceType DataSourceType
    {
        get
        {
            return dataSourceType;
        }
        set
        {
            dataSourceType = value;
        }
    }

    public AtkEffectBase CurAtkEffect
    {
        get
        {
            return curAtkEffect;
        }
        set
        {
            curAtkEffect = value;
        }
    }

    public IChaControl AttackTarget
    {
        get
        {
            // Reading the property drops a dead target and returns null instead. Code inside this
            // class mostly reads the field directly and repeats the IsDead check itself.
            if (attackTarget != null && attackTarget.IsDead)
            {
                attackTarget = null;
            }
            return attackTarget;
        }
        set
        {
            attackTarget = value;
        }
    }

    //攻击动作的持续时间
    public float atkAniLength
    {
        get
        {    
            // Reads 0 when there is no performer; the setter has no such guard.
            if (performer == null)
            {
                return 0;
            }
            return performer.AtkAniLength;
        }
        set
        {
            performer.AtkAniLength = value;
        }
    }

    public float hitEffectDelay
    {
        get
        {
            if (performer == null)
            {
                return 0;
            }
            return performer.HitEffectDelay;
        }
        set
        {
            performer.HitEffectDelay = value;
        }
    }

    public MagicPlayer MyMagicPlayer
    {
        get
        {
            return magicPlayer;
        }
    }

    //是否正在等待触发技能
    public bool IsWaitingTriggerSkill
    {
        get
        {
            // True only while the waiting effect exists and is active.
            // ShowWaitingTriggerSkillEffect(false) deactivates it but keeps the object for reuse.
            return waitTargetEffect != null && waitTargetEffect.activeSelf;
        }
    }

    public PassiveSkillMgr PassiveSkillMgr
    {
        get
        {
            return passiveSkillMgr;
        }
    }

    /// <summary>
    /// UpdateATKAction plays this magic instead of a normal swing when a crit is rolled; setting it
    /// to 0 makes CheckIsCritAttack always fail.
    /// </summary>
    protected int critAtkMagicID = 1002;
    public int CritAtkMagicID
    {
        get
        {
            return critAtkMagicID;
        }
        set
        {
            critAtkMagicID = value;
        }
    }

    /// <summary>
    /// Three active-skill slots. The slot index lines up across this array, reloadSkillTimer and
    /// skillReloadTime.
    /// </summary>
    protected ActiveSkillInfo[] activeSkillData = new ActiveSkillInfo[3];
    public ActiveSkillInfo[] ActiveSkillData
    {
        get
        {
            return activeSkillData;
        }
    }

    /// <summary>
    /// Remaining cooldown per slot in seconds, counted down in each live Update; ActionSkill
    /// accepts a slot only when its timer is at or below 0.
    /// </summary>
    protected float[] reloadSkillTimer = new float[3];
    public float[] ReloadSkillTimer
    {
        get
        {
            return reloadSkillTimer;
        }
    }
    
    /// <summary>
    /// Full cooldown per slot, filled from ActiveSkillInfo.ReloadTime by
    /// UpdateActiveSkillReloadTime and copied into the timer when a skill starts.
    /// </summary>
    protected float[] skillReloadTime = new float[3];
    public float[] SkillReloadTime
    {
        get
        {
            return skillReloadTime;
        }
    }

    public int KilledEnemyNum
    {
        get
        {
            return killedEnemyNum;
        }
        set
        {
            killedEnemyNum = value;
        }
    }

    public int HitValue
    {
        get
        {
            return hitValue;
        }
        set
        {
            hitValue = value;
        }
    }

    public int HurtValue
    {
        get
        {
            return hurtValue;
        }
        set
        {
            hurtValue = value;
        }
    }

    public ChaAction ActionNow
    {
        get
        {
            return actionNow;
        }
        set
        {
            actionNow = value;
        }
    }

    protected virtual void OnDestroy()
    {
        // Dereferences magicPlayer and rangerSys directly, so it expects SetChara to have
        // completed; then it stops every coroutine, including any running DoAttack.
        magicPlayer.StopAllMagic();
        //停掉所有攻击协程
        StopAllCoroutines();
        attackTarget = null;

        rangerSys.DisposeAtkEffect();
        curAtkEffect = null;

        // After a true death, ActionDead has already released the HP bar and WaitDeadPerformEnd
        // the shadow, so they are freed here only in other cases.
        if (!bIsTrulyDead)
        {
            FreeHPBar();
            FreeShadow();
        }

        if (updateHPValueEvent != null)
        {
            //释放维护使用的listener 以避免额外开销
            Delegate[] listenerList = updateHPValueEvent.GetInvocationList();
            // Each subscriber in the invocation list is removed one by one before the field itself
            // is cleared.
            for (int i = 0; i < listenerList.Length; i++)
            {
                updateHPValueEvent -= (UpdateHPValueDelegate)listenerList[i];
            }
            updateHPValueEvent = null;
        }

        // The hit-value player goes back to its pool only while the manager instance still exists;
        // otherwise the return is skipped.
        if (hitValuePlayer != null && HitValuePlayerMgr.Instance != null)
        {
            HitValuePlayerMgr.Instance.FreeHitValuePlayer(hitValuePlayer);
            hitValuePlayer = null;
        }
    }

    //初始化角色数据
    public bool SetChara(INormalGuyRow chaData, GameObject normalModel, ChasDefault links)
    {
        // Returns false without touching any state when no row data is given, so the caller can
        // tell that setup did not happen.
        if (chaData == null)
        {
            Debug.LogWarning("chaData == null");
            return false;
        }
        
        // Puts the root on the layer that collides with walls; OnCollisionStay counts contacts
        // with objects on the wall layer.
        myGameObj = gameObject;
        myGameObj.layer = LayerDefines.ChaWithWallLayer;
        trans = transform;
        //控制状态量
        isInvincible = true;

        //初始化ChasDefault预置体
        links.autoOffsetTrigger.cha = this;
        // References are copied out of the link component here because the component is destroyed
        // at the end of this method.
        modelParentTrans = links.targetModel;
        colliderWithWall = links.colliderWithWall;
        myRigidbody = links.charaRigid;
        chaAudioSource = links.chaAudioSource;
        atkAudioSource = links.atkAudioSource;
        // A missing performer is only logged, and setup continues.
        performer = GetComponent<ChaPerformer>();
        if (performer == null)
        {
            Debug.LogWarning("performer == null");
        }

        // Points both finger collider objects back at this character through
        // FingerColliderPoint.tar.
        fingerCollider[0] = links.fingerColliderTrans.gameObject;
        fingerCollider[0].GetComponent<FingerColliderPoint>().tar = this;
        fingerCollider[1] = links.SpherefingerColliderTrans.gameObject;
        fingerCollider[1].GetComponent<FingerColliderPoint>().tar = this;
        offsetColliderObj = links.magicColliderReciever.gameObject;

        //初始化shadow reference
        if (ShadowMgr.Instance != null)
        {
            // Takes a shadow from the pool up front; SetShadow later reuses it rather than taking
            // another.
            shadowTrans = ShadowMgr.Instance.getShadow;
        }

        if (HitValuePlayerMgr.Instance != null)
        {
            hitValuePlayer = HitValuePlayerMgr.Instance.GetHitValuePlayer;
        }
        // The row's classID is cast directly to JobType, which then selects attack timing, provoke
        // immunity for priests and hit effects.
        job = (JobType)chaData.classID;
        curAttri = new ChaAtrribute();

        passiveSkillMgr = new PassiveSkillMgr(this);

        // The normal setting is built from the row and model, and recover() is called before any
        // of the rangerSys.CurSetting reads below.
        rangerSys = new RangerSystem(this);
        rangerSys.NormalSetting = new ChaSetting(chaData, normalModel, (uint)chaData.modelID);
        //初始化换装系统
        rangerSys.recover();

        // The AI component is added at runtime and set to NPC AI before the subclass hook runs.
        aiMgr = myGameObj.AddComponent<AIMgr>();
        aiMgr.InitializeAI(this);
        aiMgr.SetNPCAI();

        //各类角色初始化
        V_SetChara(links);
        // Runs after the subclass hook, so an HP bar that the hook took from the pool starts
        // hidden.
        HideHP = true;

        isControlable = true;

        // Invincibility covered the whole setup and is lifted only at this point.
        isInvincible = false;
        // When a ring exists, it is sized 0.2 units wider than the setting's collider radius (0.5
        // gives 0.7), parented to the root and hidden.
        if (selectRing != null)
        {
            selectRing.Radius = rangerSys.CurSetting.ColliderRadius + 0.2f;
            selectRing.transform.parent = trans;
            selectRing.Hide();
        }
        // The magic player is initialised here and the magic collider receiver is pointed at this
        // character before links is destroyed.
        magicPlayer = links.magicPlayer;
        magicPlayer.Initialize(this);
        links.magicColliderReciever.control = this;

        //已完成初始化
        isInitialized = true;

        // After this point links is gone; every reference needed from it has been copied above.
        GameObject.Destroy(links);

        // ResetChara reads rangerSys and passiveSkillMgr, so it runs only after both exist.
        ResetChara();
        return true;
    }

    protected virtual void V_SetChara(ChasDefault links)
    {

    }

    public void ResetChara()
    {
        // Attributes are reset first, so UpdateHPBarValue then reports the restored HP fraction to
        // the bar and listeners.
        rangerSys.ResetAttribute();

        UpdateHPBarValue();
        isBack = false;

        EnableMove = true;

        hitWallTimes = 0;

        atkCoolTime = 0;
        attackTarget = null;
        actionNow = ChaAction.Idle;

        // Idle is forced only when the performer is not in its move animation.
        if (performer != null && !performer.IsPerformingMove())
        {
            performer.PerformIdle();
        }

        // The waiting-trigger effect is destroyed rather than hidden, so a later
        // ShowWaitingTriggerSkillEffect creates a fresh one.
        if (waitTargetEffect != null)
        {
            GameObject.Destroy(waitTargetEffect);
            waitTargetEffect = null;
        }

        if (selectRing != null)
        {
            selectRing.Hide();
        }

        attackTarget = null;
        // KilledEnemyNum restarts at 0, while the HitValue and HurtValue totals are kept.
        killedEnemyNum = 0; 

        // Cancels any colour fade in progress and returns the model to gray.
        RemoveLightMat();
        passiveSkillMgr.ResetSkillTrigger();
    }

    private void Update()
    {
        // Refreshed before anything else, so every handler in this frame reads the same position.
        curChaPos = trans.position;
        
        //各类角色update
        V_Update();
        // The switch runs on a copy, but the handlers may change actionNow, and the Story check
        // below reads the new value.
        ChaAction tmpAction = actionNow;
        switch (tmpAction)
        {
            case ChaAction.Attack:
                UpdateATKAction();
                break;
            case ChaAction.Move:
                UpdateMoveAction();
                break;
            case ChaAction.Skill:
                UpdateSkillAction();
                break;
            default:
                break;
        }
        // attack and skill
        if (actionNow != ChaAction.Story)
        {
            // Regeneration, cooldown ticking and passive triggers pause in Story and while dead,
            // but the HP bar is still refreshed outside Story.
            if (!IsDead)
            {
                HPRegenerate();
                UpdateSkillReloadTime();
                passiveSkillMgr.CheckActiveSkillTrigger();
                
            }
			// Ondead 里面的timer 置0, 不用再访问dead了
			UpdateHPBarValue();
        }

        // Runs in every action, including Story, so a fade that has started always runs to the
        // end.
        UpdateChaWholeColor();
    }

    protected virtual void V_Update()
    {

    }

	void LateUpdate()
	{
        // LateUpdate runs after animation has moved the bones this frame, so the bar follows the
        // current bip01 position.
        if (bHideHP == false && hpBar != null)
        {
            Vector3 v3 = curChaPos;
            // A character more than 6 units past the area centre on z gets the bar half a unit
            // below its root. For example, z 10 with centre z 3 is 7 past, so the bar goes below;
            // z 8 puts it above bip01.
            if ((v3.z - MapData.AreaCenterPos.z) > 6f)
            {
                hpBar.UpdateBarPos(trans.position + Vector3.down * 0.5f);
            }
            else
            {
                hpBar.UpdateBarPos(rangerSys.CurSetting.ModelHandler.bip01.position + Vector3.up * rangerSys.CurSetting.HPBarHeight);
            }
        }
        
        // LateUpdate is very suitable for be positon updated.
		if (shadowTrans != null) 
        {
            // The shadow follows the bip01 bone when the model handler has one, and the root
            // otherwise.
            if (modelHandler.bip01 != null)
            {
                UpdateShadowPos(modelHandler.bip01.position);
            }
            else
            {
                UpdateShadowPos(trans.position);
            }
		}
        if (hitValuePlayer != null)
        {
            // Hit numbers are anchored at HP bar height above the root, whether or not the bar
            // itself is shown.
            hitValuePlayer.UpdateWorldPos(trans.position + Vector3.up * rangerSys.CurSetting.HPBarHeight);
        }
	}

    protected bool IsInCurrentArea()
    {
        // Tests a box around the camera spot: x within AreaHelfWidth on either side, z from 11
        // units behind to 9 ahead. With the camera at z 20, z values strictly between 9 and 29
        // pass.
        Vector3 camPos = StateControl.CameraSpot.position;
        //大概有前面9米后面011米
        //AreaCenterPos 是多少无所谓。至少不会变化
        if (curChaPos.x < camPos.x + AreaWall.AreaHelfWidth && curChaPos.x > camPos.x - AreaWall.AreaHelfWidth &&
            curChaPos.z > camPos.z - 11 && curChaPos.z < camPos.z + 9)
        {
            return true;
        }
        return false;
    }
    
    //挑衅其接口
    public void BeenProvoke(IChaControl provoker)
    {
		// Characters in Story and priests ignore provocation. Others turn to face the provoker and
		// ask to attack it, and magic 9015 plays even if ActionAttack declines, for example while
		// movement is disabled.
		if (actionNow == ChaAction.Story || job == JobType.Priest)
		{
			return;
		}
		LookAt(provoker.MyTrans);
		ActionAttack(provoker);
		magicPlayer.PlayMagic(9015);
    }

    public void ReloadCurChaEffect()
    {
        // Each equipment effect is first removed from its attach point and then loaded again from
        // the current setting.
        ChaSetting tmpSetting = rangerSys.CurSetting;
        DestroySpecificChildObj(tmpSetting.ModelHandler.mainModelTrans, tmpSetting.TotalLightEffect);
        DestroySpecificChildObj(tmpSetting.ModelHandler.back, tmpSetting.BackLightEffect);
        
        DestroySpecificChildObj(tmpSetting.ModelHandler.bip01, tmpSetting.BodyLightEffect);
        DestroySpecificChildObj(tmpSetting.ModelHandler.head, tmpSetting.HeadLightEffect);
        
        DestroySpecificChildObj(tmpSetting.ModelHandler.rightHandWep, tmpSetting.RighthandLightEffect);
        DestroySpecificChildObj(tmpSetting.ModelHandler.leftHandWep, tmpSetting.LefthandLightEffect);
        
        

        // Ride effects are removed and reloaded foot by foot inside the loop; the other effects
        // are reloaded only after all removals.
        if (tmpSetting.ModelHandler.rideFeet != null)
        {
            for (int i = 0; i < tmpSetting.ModelHandler.rideFeet.Length; i++)
            {
                DestroySpecificChildObj(tmpSetting.ModelHandler.rideFeet[i], tmpSetting.RideLightEffect);
                ChaModelGenerator.LoadEquipEffect(tmpSetting.RideLightEffect, tmpSetting.ModelHandler.rideFeet[i]);
            }
        }
        
        ChaModelGenerator.LoadEquipEffect(tmpSetting.TotalLightEffect, tmpSetting.ModelHandler.mainModelTrans);
        ChaModelGenerator.LoadEquipEffect(tmpSetting.BackLightEffect, tmpSetting.ModelHandler.back);
        ChaModelGenerator.LoadEquipEffect(tmpSetting.BodyLightEffect, tmpSetting.ModelHandler.bip01);
        ChaModelGenerator.LoadEquipEffect(tmpSetting.HeadLightEffect, tmpSetting.ModelHandler.head);
        ChaModelGenerator.LoadEquipEffect(tmpSetting.RighthandLightEffect, tmpSetting.ModelHandler.rightHandWep);
        ChaModelGenerator.LoadEquipEffect(tmpSetting.LefthandLightEffect, tmpSetting.ModelHandler.leftHandWep);
    }

    private void DestroySpecificChildObj(Transform parentTrans, string childName)
    {
        if (parentTrans == null)
        {
            return;
        }
        if (childName == null || childName == string.Empty)
        {
            return;
        }
        // Instantiated effects carry Unity's (Clone) suffix, so it is appended to find the child;
        // only that one match is destroyed. A missing parent, a null or empty name, or no match
        // leaves the hierarchy unchanged.
        Transform childTrans = parentTrans.FindChild(childName + "(Clone)");
        if (childTrans != null)
        {
            GameObject.Destroy(childTrans.gameObject);
            Debug.LogWarning("Destroy " + childName + "(Clone)");
        }
        else
        {
            Debug.LogWarning("childTrans == null " + childName + "(Clone)");
        }
    }

    private void OnCollisionStay(Collision collision)
    {
        // Unity calls this on every physics step while contact lasts, so hitWallTimes counts steps
        // of contact rather than separate collisions; Move gives up after more than 25.
        if (collision.gameObject.layer == LayerDefines.WallLayer)
        {
            isHitWall = true;
            hitWallTimes++;
        }
    }
    
    private void OnCollisionExit(Collision collision)
    {
        // Leaving the wall clears the flag but keeps the count; ActionMove, ResetChara and Move's
        // own cutoff reset it.
        if (collision.gameObject.layer == LayerDefines.WallLayer)
        {
            isHitWall = false;
        }
    }

    #region 音效部分
    protected void PlayDieSound()
    {
        // The death cry plays on the voice source, so IsSpeaking stays true while it plays and
        // WaitDeadPerformEnd waits for it.
        GameAudioMgr.Instance.PlaySound(chaAudioSource, rangerSys.CurSetting.DieSoundName);
    }
    
    protected void PlayNormalAtkSound()
    {
        GameAudioMgr.Instance.PlaySound(atkAudioSource, rangerSys.CurSetting.NormalAtkSoundName);
    }

    public void PlayActionSkillSound(int skillIndex)
    {
        // An empty slot plays nothing.
        if (activeSkillData[skillIndex] == null)
        {
            return;
        }
        PlayActionSkillSound(activeSkillData[skillIndex].SkillData);
    }

    public void PlayActionSkillSound(ActiveSkillRow skillData)
    {
        // soundType 0 picks a random short voice clip and any other value a random long one. The
        // int overload of Random.Range excludes its upper bound, so the index falls from 0 to
        // Length - 1.
        if (skillData.soundType == 0)
        {
            if (rangerSys.CurSetting.ShortSkillSoundNames != null)
            {
                int randomIndex = UnityEngine.Random.Range(0, rangerSys.CurSetting.ShortSkillSoundNames.Length);
                GameAudioMgr.Instance.PlaySound(chaAudioSource, rangerSys.CurSetting.ShortSkillSoundNames[randomIndex]);
            }
        }
        else
        {
            if (rangerSys.CurSetting.LongSkillSoundNames != null)
            {
                int randomIndex = UnityEngine.Random.Range(0, rangerSys.CurSetting.LongSkillSoundNames.Length);
                GameAudioMgr.Instance.PlaySound(chaAudioSource, rangerSys.CurSetting.LongSkillSoundNames[randomIndex]);
            }
        }
    }

    #endregion
    
    
	public void Rotate(float angle)
	{
		// Eases the current yaw toward angle by the shortest turn, with 0.1 s smoothing and at
		// most 480 degrees per second. rotVelocity carries the easing speed between calls, so
		// turning is smooth only when this is called every frame.
		float tar = Mathf.SmoothDampAngle(trans.eulerAngles.y, angle, ref rotVelocity, 0.1f, 480f);
		// This skips a heading of exactly 0, and one that is not a number.
		if (tar != 0 && !float.IsNaN(tar))
		{
			trans.rotation = Quaternion.Euler(0, tar, 0);
		}
	}

	public void LookAt(Transform target)
	{
        trans.LookAt(target);
        // Keeps only the yaw, so the character stays upright when the target sits higher or lower.
        trans.rotation = Quaternion.Euler(new Vector3(0, trans.rotation.eulerAngles.y, 0));
	}

    #region 阴影
    public void SetShadow()
    {
        // Takes a pooled shadow only when none is held, so repeated calls reuse the same one; its
        // scale always comes from the current setting.
        if (ShadowMgr.Instance != null && shadowTrans == null)
        {
            shadowTrans = ShadowMgr.Instance.getShadow;
        }
        if (shadowTrans != null)
        {
            shadowTrans.localScale = rangerSys.CurSetting.ShadowSize;
        }
    }

    private void UpdateShadowPos(Vector3 curPos)
    {
        if (curShadowPos != curPos)
        {
            curShadowPos = curPos;
            // The shadow follows only x and z and sits at a fixed height of 0.025.
            shadowTrans.position = new Vector3(curShadowPos.x, 0.025f, curShadowPos.z);
        }
    }
    
    public void FreeShadow()
    {
        // The shadow is returned only while the pool manager exists; the field is then cleared, so
        // a second call does nothing.
        if (ShadowMgr.Instance != null && shadowTrans != null)
        {
            ShadowMgr.Instance.freeShadow(shadowTrans);
            shadowTrans = null;
        }
    }
    #endregion
    
    
    /// <summary>
    /// Update hp regenearate when every frame
    /// </summary>
    private void HPRegenerate()
    {
        float curHp = curAttri.Hp;
        float maxHp = curAttri.MaxHp;

        // Full HP is skipped by exact equality. Mathf.Min caps the step: Hp 95, MaxHp 100 and Reg
        // 10 at 0.02 s gives 95.2, while Hp 99.9 is capped at 100. An Hp above MaxHp, for example
        // after life steal, is pulled back down to MaxHp.
        if (curHp == maxHp)
        {
            return;
        }

        curAttri.Hp = Mathf.Min(curHp + curAttri.Reg * Time.deltaTime, maxHp);
    }

    #region HP相关

    protected void SetHPBar(Color color, string numText)
    {
        if (HPBarMgr.Instance == null)
        {
            return;
        }
        hpBar = HPBarMgr.Instance.getHPBar;
        hpBar.ChangeFrontBarColor(color);
        // Label text is set only when it is non-empty; the colour is always applied.
        if (!string.IsNullOrEmpty(numText))
        {
            hpBar.SetNumLable(numText);
        }
    }

    public void FreeHPBar()
    {
        if (HPBarMgr.Instance != null && hpBar != null)
        {
            // HideHP moves the bar 1000 units up before it goes back to the pool.
            HideHP = true;
            HPBarMgr.Instance.freeHpBar(hpBar);
            hpBar = null;
        }
    }

    /// <summary>
    /// when change curAtr and maxAtr only can use this method.
    /// </summary>
    public void UpdateHPBarValue()
    {
        // Cached so HPPercent and listeners need no recomputation; Hp 30 of MaxHp 120 gives 0.25.
        // A MaxHp of 0 makes the float division yield infinity or NaN.
        curHPPercent = curAttri.Hp / (float)(curAttri.MaxHp);

        if (hpBar != null)
        {  
            hpBar.UpdateHp(curHPPercent, false);
        }

        if (updateHPValueEvent != null)
        {
            updateHPValueEvent(curHPPercent);
        }
    }

    public void FillHP()
    {
        // Sets HP straight to MaxHp and pushes the new fraction out at once.
        curAttri.Hp = curAttri.MaxHp;
        UpdateHPBarValue();
    }
    
    #endregion

    #region 移动相关

    private void UpdateMoveAction()
    {
        // Passes willStop true, so a Move action can end after prolonged wall contact even before
        // it reaches its target.
        Move(moveTargetPos, true, curAttri.MSpd);
    }
    
    public bool Move(Vector3 tar, bool willStop)
    {
        return Move(tar, willStop, curAttri.MSpd);
    }

	public bool Move(Vector3 tar, bool willStop, float speed)
	{
        // Returns true when the move ended during this call (arrived, clamped onto the target, or
        // given up against walls), and false while still travelling or when movement is disabled.
        if (!EnableMove)
        {
            return false;
        }
		isMoving = true;
        Vector3 diff =  tar - trans.position;
		float diffSqrLength = diff.sqrMagnitude;
		// A squared distance of 0.001 or less, about 0.03 units, counts as arrived.
		if (diffSqrLength <= 0.001f)
		{
			DoSomethingWhenMoveEnd();
            return true;
		}
		// This frame's step: speed 4 at 0.02 s gives a 0.08-unit step along the direction to the
		// target.
		Vector3 dir = Vector3.Normalize(diff) * speed * Time.deltaTime;
		// Puts the root back at ground height 0.05, using the position cached at frame start,
		// before stepping.
		trans.position = new Vector3(curChaPos.x, 0.05f, curChaPos.z);
        // When the step would pass the target, the character is placed exactly on it instead and
        // the move ends.
        if (dir.sqrMagnitude > diff.sqrMagnitude)
		{
            trans.position = tar;
			DoSomethingWhenMoveEnd();
            return true;
        }
        // Turns toward the target first, then steps and plays the move animation.
        UpadateFaceToDirection(tar);
        trans.position += dir;
        performer.PerformMove();
		// Only Move actions use the wall cutoff: after more than 25 physics steps of wall contact
		// the move ends as if it had arrived, and the count restarts.
		if (willStop && hitWallTimes > 25)
        {
            hitWallTimes = 0;
            DoSomethingWhenMoveEnd();
            return true;
		}
		return false;
	}

	private void DoSomethingWhenMoveEnd()
	{
        isMoving = false;
		performer.PerformIdle();
        // Ending a move re-checks combat, so a character that still holds a live target within
        // range switches to attacking it.
        CheckATKAction();
	
    }

    public void UpadateFaceToDirection(Vector3 faceToPos)
    {
        // The target is flattened to the ground height that Move uses, so LookAt does not tilt the
        // body; it is skipped when already at that point, because there is no direction to face.
        faceToPos.y = 0.05f;
        Vector3 diff = faceToPos - trans.position;
        if (diff != Vector3.zero)
        {
            trans.LookAt(faceToPos);
        }
    }

    private bool isMoveNormalDis()
    {
        // True while farther from moveTargetPos than 30% of one frame's step. Speed 5 at 0.02 s
        // allows 0.03 units; the comparison uses squared values.
        Vector3 v3 = trans.position - moveTargetPos;
        float dis = Vector3.SqrMagnitude(v3);
		float speedDis = (curAttri.MSpd * Time.deltaTime)*0.3f;
		if (dis > speedDis*speedDis)
		{
			return true;
		}
		return false;
    }
    #endregion

    #region 攻击相关

    public void SetAtkEffect()
    {
        if (rangerSys != null)
        {
            rangerSys.SetAtkEffect(this);
        }
    }

    /// <summary>
    /// 更新攻击状态
    /// </summary>
    private void UpdateATKAction()
    {
        // Each Attack frame does one of three things: chase the target, start a swing when the
        // cooldown allows, or idle between swings.
        if (!EnableMove)
        {
            return;
        }

		if (bDisableAtkAction)
		{
			return;
		}

        // A target above 500 on y counts as gone. Hide lifts hidden characters by 1000, so
        // attackers drop them and go idle.
        if (attackTarget == null || attackTarget.IsDead || attackTarget.CurChaPos.y > 500f)
        {
            attackTarget = null;
            performer.PerformIdle();
            actionNow = ChaAction.Idle;
            return;
        }

        if (!CheckIsInAtkRange())
        {
            // Chases to a point beside the target on x, on the side this character is already on,
            // one combined radius away. With the target at x 10, both radii 0.5 and self at x 14,
            // the goal is x 11.
            if (curChaPos.x > attackTarget.CurChaPos.x)
            {
                Move(attackTarget.CurChaPos + Vector3.right * (attackTarget.ColliderRadius + ColliderRadius), false);
            }
            else
            {
                Move(attackTarget.CurChaPos - Vector3.right * (attackTarget.ColliderRadius + ColliderRadius), false);    
            }
        }
        else
        {
            // ASpd acts as the seconds between swing starts: ASpd 1.5 with the last start at 10
            // allows the next at 11.5. isAttacking also blocks a new swing while DoAttack is still
            // running.
            if (!isAttacking
                && Time.time >= (curAttri.ASpd + atkCoolTime))
            {
                atkCoolTime = Time.time;
                // A crit replaces the swing with the crit magic, and no DoAttack coroutine runs
                // for that attack.
                if (CheckIsCritAttack())
                {
                    magicPlayer.PlayMagic(critAtkMagicID);
                }
                else
                {
                    StartCoroutine(DoAttack());
                }
            }
            else
            {
                performer.PerformIdle();
            }
        }
    }

    /// <summary>
    /// 进行一次攻击
    /// </summary>
    /// 
    /// <returns></returns>
    public IEnumerator DoAttack()
    {
        // Coroutine for one normal swing. It faces the target, waits by job, plays the effect and
        // deals damage, then holds until the animation length has passed; isAttacking blocks new
        // swings until it ends.
        if (attackTarget == null || attackTarget.IsDead)
        {
            isAttacking = false;
            yield break;
        }
        isAttacking = true;
        atkStartTime = Time.time;
        if (attackTarget != this)
        {
            LookAt(attackTarget.MyTrans);
        }
        // perform action
        Performer.PerformAttack();
        // Waits by job: priests wait the whole animation, ranged attackers 20% of it (animation 1
        // s gives 0.2 s), and others the hit-effect delay, after which the melee swing sound
        // plays.
        if (job == JobType.Priest)
        {
            yield return new WaitForSeconds(atkAniLength);
        }
        else if (job == JobType.FarDPS)
        {
            yield return new WaitForSeconds(0.2f * atkAniLength);
        }
        else
        {
            yield return new WaitForSeconds(hitEffectDelay);
            PlayNormalAtkSound();
        }

        // Re-checked after every wait, because a skill may start or the target may die during the
        // wait; each early exit clears isAttacking so UpdateATKAction can swing again.
        if (actionNow == ChaAction.Skill)
        {
            isAttacking = false;
            yield break;
        }

        if (attackTarget == null || attackTarget.IsDead)
        {
            isAttacking = false;
            yield break;
        }
        
        // attack effect
        if (curAtkEffect != null)
        {

            curAtkEffect.Play(this, attackTarget);
            if (job == JobType.FarDPS || job == JobType.Priest)
            {
                
                // Ranged and priest effects are waited on frame by frame, and their sound plays
                // only once the effect stops playing; damage follows after that.
                while (curAtkEffect.IsPlaying())
                {
                    yield return 0;
                }
                PlayNormalAtkSound();
            }
        }

        if (actionNow == ChaAction.Skill)
        {
            isAttacking = false;
            yield break;
        }

        if (attackTarget == null || attackTarget.IsDead)
        {
            isAttacking = false;
            yield break;
        }
        
        // Priests deal damage through HurtMe without the target's hit effect.
        if (job != JobType.Priest)
        {
            attackTarget.PlayHitEffect();
        }
        // The push direction runs from attacker to target; no skill data and no crit flag are
        // passed, so the target takes this as a plain hit.
        attackTarget.HurtMe(this, attackTarget.MyTrans.position - trans.position, null, false);
        
        //hold sometime, to make sure that animation is completeD
        Performer.PerformIdle();
        // Waits out the rest of the animation, measured from atkStartTime. If the earlier waits
        // already used it up, the wait is zero or negative and ends almost at once.
        yield return new WaitForSeconds(atkAniLength - (Time.time - atkStartTime));
        isAttacking = false;
    }

    /// <summary>
    /// 可能该攻击目标已经发生变化，那么要重新进行判定
    /// </summary>
    private void CheckATKAction()
    {
        // A dead or missing target sends the character to Idle; a live one in range restarts
        // Attack, and one out of range also means Idle.
        if (attackTarget == null || attackTarget.IsDead)
        {
            actionNow = ChaAction.Idle;
            return;
        }
        if (CheckIsInAtkRange())
        {
            ActionAttack(attackTarget);
        }
        else
        {
            actionNow = ChaAction.Idle;
        }
    }

    /// <summary>
    /// 检查是否有在当前攻击范围内
    /// </summary>
    /// <returns></returns>
    private bool CheckIsInAtkRange()
    {
        // With no live target it logs a warning and reports in range.
        if (attackTarget == null || (attackTarget != null && attackTarget.IsDead) )
        {
            Debug.LogWarning("attackTarget == null || (attackTarget != null && attackTarget.IsDead) in CheckIsInAtkRange()");
            return true;
        }

        // Range is padded by both collider radii and compared squared with 0.1 slack. ARange 2
        // with radii 0.5 and 0.5 gives 3, so a squared distance up to 9.1 (about 3.02 units) is in
        // range.
        float atkRange = curAttri.ARange;
        atkRange += attackTarget.ColliderRadius;
        atkRange += ColliderRadius;
        Vector3 v3 = attackTarget.CurChaPos - curChaPos;
        if (Vector3.SqrMagnitude(v3) - atkRange * atkRange > 0.1f)
        {
            return false;
        }

        return true;
    }

    protected bool CheckIsCritAttack()
    {
        // Crit acts as a probability: at or below 0 it never crits, at or above 1 it always crits,
        // and otherwise it rolls uniformly, so 0.25 succeeds about a quarter of the time. A crit
        // magic ID of 0 turns crits off.
        if (critAtkMagicID == 0)
        {
            return false;
        }
        if (CurAttri.Crit <= 0)
        {
            return false;
        }
        if (CurAttri.Crit >= 1)
        {
            return true;
        }
        return UnityEngine.Random.Range(0f, 1f) < CurAttri.Crit;
    }

    IEnumerator ChangeActionTargetDelay(IChaControl target)
    {
        // Polls each frame while the character is alive, the AI is enabled and actionNow ranks at
        // or above Skill; once it drops below, it retargets once through ActionAttack.
        while (!IsDead && actionNow >= ChaAction.Skill && aiMgr.EnableGo)
        {
            yield return 0;
        }
        if (!IsDead && aiMgr.EnableGo)
        {
            ActionAttack(target);
        }
    }

    #endregion

    #region 受击战斗相关
    public void AddHitValue(int value)
    {
        // Adds to both the lifetime total and the passive manager's running count; AddHurtValue
        // below does the same for damage taken.
        hitValue += value;
        if (passiveSkillMgr != null)
        {
            passiveSkillMgr.CurHitValue += value;
        }
    }

    public void AddHurtValue(int value)
    {
        hurtValue += value;
        if (passiveSkillMgr != null)
        {
            passiveSkillMgr.CurHurtValue += value;
        }
    }
    /// <summary>
    /// 计算受击者
    /// </summary>
    /// <param name="attacker"></param>
    /// <param name="pushDir"></param>
    public void HurtMe(IChaControl attacker, Vector3 pushDir, ActiveSkillInfo skillData, bool isCritHit)
    {
        // Works on a local hp copy and writes it back only at the end. A character that is already
        // at 0 HP or dead ignores the hit entirely.
        float hp = curAttri.Hp;
        if (hp <= 0 || IsDead)
        {
            return;
        }

        aiMgr.ChangeTargetByHit(attacker);
        // The AI reacts to the attacker before this check, so invincible characters still retarget
        // but take no damage and show no number.
        if (isInvincible)
        {
            return;
        }

        // The cast truncates toward zero, so a computed 12.9 deals 12.
        int finalPower = (int)FuncData.GetFinalAtkPower(this, attacker, skillData, isCritHit);
        //show hitvalue
        if (hitValuePlayer != null)
        {
            hitValuePlayer.Play(finalPower);
        }
        hp -= finalPower;

        // Only positive hostile damage triggers life steal, the statistics, the red flash,
        // push-back, counting the kill and fighting back; the hp subtraction above applies to
        // friendly hits too.
        if (finalPower > 0)
        {
            // Life steal is not capped here: 40 damage with StealHPPCT 0.1 heals the attacker 4,
            // even past its MaxHp.
            if (!aiMgr.IsMyFriendLegion(attacker.Legion))
            {
                // reset attacker hp
                attacker.CurAttri.Hp += finalPower * attacker.CurAttri.StealHPPCT;
                attacker.AddHitValue(finalPower);
                AddHurtValue(finalPower);
                HitMatAni();

                // The push force comes from the attacker's Pow against this character's Wgt along
                // pushDir; PushBack ignores a zero result.
                PushBack(FuncData.GetPushRange(attacker.CurAttri.Pow, curAttri.Wgt, pushDir));
                // The attacker is credited with a kill when this hit brings hp to 0 or below.
                if (hp <= 0)
                {
                    attacker.KilledEnemyNum = attacker.KilledEnemyNum + 1;
                }
                else
                {
                    // Only an idle character fights back; one that is moving, attacking or casting
                    // keeps its current action.
                    if (actionNow == ChaAction.Idle)
                    {
                        ActionAttack(attacker);
                    }
                }
            }
        }

        // In the first-chapter and first-explore tutorial sections, player characters take this
        // path. It writes HP only when the hit would drop it below half of MaxHp, setting it to
        // exactly half, so they never die there.
        if (UITutorialMgr.CurTutorialSection == TutorialSection.FirstChapter 
            || UITutorialMgr.CurTutorialSection == TutorialSection.FirstExplore)
        {
            if (legion == CharacterLegion.Player)
            {
                float limitMin = curAttri.MaxHp * 0.5f;
                if (hp < limitMin)
                {
                    curAttri.Hp = limitMin;
                }
                return;
            }
        }

        // HP is clamped to 0 before ActionDead, so bars and listeners never read a negative value.
        if (hp <= 0 && !IsDead)
        {
            curAttri.Hp = 0;
            ActionDead();
        }
        else
        {
            curAttri.Hp = hp;
        }
    }

    public virtual void PlayHitEffect()
    {
        // The shared BeenHit effect is shown at the bip01 bone; subclasses may override this
        // method.
        if (modelHandler != null)
        {
            CommonEffectMgr.Instance.Show(CommonEffectType.BeenHit, modelHandler.bip01.position, null);
        }
        else
        {
            Debug.LogWarning("modelHandler = null");
        }
    }

    #endregion

    #region PushBack

    /// <summary>
    /// 后退！
    /// </summary>
    /// <param name="totalOffset"></param>
	public virtual void PushBack(Vector3 totalOffset)
    {
        // Zero offsets, a missing rigidbody, skills and death all ignore push-back.
        if (totalOffset == Vector3.zero)
        {
            return;
        }
        if (myRigidbody == null)
        {
            return;
        }
        if (actionNow == ChaAction.Skill || actionNow == ChaAction.Dead)
        {
            return;
        }
        // Force is added on every hit, but only the first hit starts the watcher; later hits
        // during the slide only add force.
        myRigidbody.AddForce(totalOffset);
        if (!isBack)
        {
            isBack = true;
            EnableMove = false;
            Performer.PerformIdle();
            StartCoroutine(WaitForPushBackFinish());
        }
        return;
    }

    private IEnumerator WaitForPushBackFinish()
    {
        // Waits one frame so the added force has turned into velocity, then holds movement
        // disabled until the squared speed falls to 0.01 or below.
        yield return 0;
        while (myRigidbody.velocity.sqrMagnitude > 0.01f)
        {
            // Cleared again each frame, so other code that re-enables movement in the middle of
            // the slide is overridden until it stops.
            EnableMove = false;
            yield return 0;
        }
        isBack = false;
        EnableMove = true;
    }

    #endregion

    #region ActionControl
	
	public void ActionMove(Vector3 pos)
    {
        // The destination is flattened to the ground height that Move uses.
        pos = new Vector3(pos.x, 0.05f, pos.z);
        // Accepted only when the current action ranks at or below Move in the ChaAction order; the
        // wall counters reset so the new path gets a fresh 25-step allowance.
        if (actionNow <= ChaAction.Move)
        {
            isHitWall = false;
            hitWallTimes = 0;
            moveTargetPos = pos;
            actionNow = ChaAction.Move;
        }
	}

	public void ActionStory(bool act)
	{
        // A skill in progress is forced into the attack-idle pose; otherwise idle plays unless the
        // move animation is running.
        if (actionNow == ChaAction.Skill)
        {
            performer.ForcePerform(ModelAnim.atkidle);
        }
        else
        {
            if (!performer.IsPerformingMove())
            {
                performer.PerformIdle();
            }
        }

        // Entering Story re-enables movement, resets the wall count and hides the hit numbers; the
        // check stops repeated calls from redoing that work.
        if (act)
        {
            if (actionNow != ChaAction.Story)
            {
                EnableMove = true;
                hitWallTimes = 0;
                if (hitValuePlayer != null)
                {
                    hitValuePlayer.Hide();
                }
                actionNow = ChaAction.Story;
            }
        }
        else
		{
			// Leaving Story returns to Idle only if the character is still in Story.
			if (actionNow == ChaAction.Story)
			{
				actionNow = ChaAction.Idle;
			}
		}
		// Invincibility and the wall collider's trigger mode follow act on every call, whether or
		// not the action changed.
		isInvincible = act;
		colliderWithWall.isTrigger = act;
	}

    public void ActionAttack(IChaControl target)
    {
        // Refused while movement is disabled, for example during push-back, while hidden or after
        // death.
        if (!EnableMove)
        {
            return;
        }

        if (target == null || target.IsDead)
        {
            return;
        }

        // Below Skill the target switches at once; during a skill the switch waits until the skill
        // ends; at higher ranks the request is dropped.
        if (actionNow < ChaAction.Skill)
        {
            attackTarget = target;
            actionNow = ChaAction.Attack;
        }            
        else if (actionNow == ChaAction.Skill)
        {
            StartCoroutine(ChangeActionTargetDelay(target));
        }
    }

    /// <summary>
    /// play skill mag
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public bool ActionSkill(int index)
    {
        // Refused while the character is in Skill or above, on an empty slot, or while the slot is
        // still cooling down.
        if (actionNow >= ChaAction.Skill)
        {
            return false;
        }
        if (activeSkillData[index] == null)
        {
            return false;
        }
        if (reloadSkillTimer[index] > 0)
        {
            return false;
        }
        // The subclass hook starts the skill and reports success; the base version always returns
        // false.
        return V_ActionSkill(index);
    }

    protected virtual bool V_ActionSkill(int index)
    {
        return false;
    }

    public void ActionRelive(bool isInBattle)
    {
        // Only a dead character, fake or true, can be revived.
        if (!IsDead)
        {
            Debug.LogWarning("ActionRelive IsDead = false");
            return;
        }

        // Stops WaitDeadPerformEnd and every other coroutine before the state is restored.
        StopAllCoroutines();
        myGameObj.SetActive(true);
        bIsTrulyDead = false;
        bIsFakeDead = false;

        enabled = true;
        SetShadow();
        
        EnableMove = true;
        if (aiMgr != null)
        {
            aiMgr.Go(isInBattle);
        }
        colliderWithWall.enabled = true;
        // Outside battle the wall collider becomes a trigger, as it does in Story mode.
        colliderWithWall.isTrigger = !isInBattle;

        performer.StopAllAnimation();
        // Animations are stopped first, so ResetChara's idle starts clean.
        ResetChara();

        V_ActionRelive();
    }

    public virtual void V_ActionRelive()
    {

    }

    public void ActionDead()
    {
        // Repeated kills in the same frame or afterwards are ignored, because IsDead is already
        // true.
        if (IsDead)
        {
            return;
        }

        // A death is fake while relive charges remain: ReliveTimes 1 gives a fake death and a
        // later revival, ReliveTimes 0 a true one.
        bIsFakeDead = passiveSkillMgr.ReliveTimes > 0;
        bIsTrulyDead = !bIsFakeDead;

        actionNow = ChaAction.Dead;

        // Stops any running DoAttack, push-back watcher or delayed retarget.
        StopAllCoroutines(); 
        
        curChaPos = trans.position;
        // Pins the body at height 0.12 and keeps the cached position in step with it.
        curChaPos.y = 0.12f;
        trans.position = curChaPos;

        EnableMove = false;
         
        isAttacking = false;
        attackTarget = null;

        if (aiMgr != null)
        {
            aiMgr.Go(false);
        }

        // Both finger collider objects and the wall collider are switched off on death.
        fingerCollider[0].SetActive(false);
        fingerCollider[1].SetActive(false);
        colliderWithWall.enabled = false;

        if (waitTargetEffect != null)
        {
            GameObject.Destroy(waitTargetEffect);
        }
        if (sweatingEffectTrans != null)
        {
            GameObject.Destroy(sweatingEffectTrans.gameObject);
        }
        
        FreeHPBar();
        if (hitValuePlayer != null)
        {
            hitValuePlayer.ClearHitValue();
        }
        
        magicPlayer.StopAllMagic();

        // The death cry plays only on a true death.
        if (bIsTrulyDead)
        {
            PlayDieSound();
        }

        V_ActionDead();
        
        // The death animation starts before the coroutine that waits for it.
        performer.PerformDead();
		StartCoroutine(WaitDeadPerformEnd());

        // Clears the ring display and the selection, which also runs the subclass selection hook.
        ShowSelecting(false);
        SetSelected(false);
    }

    public virtual void V_ActionDead()
    {

    }

    private IEnumerator WaitDeadPerformEnd()
    {
        // Gives the death animation 2 seconds before the colour reset and the follow-up steps.
        yield return new WaitForSeconds(2f);

        RemoveLightMat();

        // Fake death plays magic 170 after 0.2 s, then 1 s later passes control to
        // passiveSkillMgr.Relive.
        if (bIsFakeDead)
        {
            yield return new WaitForSeconds(0.2f);
            magicPlayer.PlayMagic(170);
            yield return new WaitForSeconds(1f);
            passiveSkillMgr.Relive();
        }
        else
        {
            //播放完成后，先等待对话完成
            while (IsSpeaking)
            {
                yield return 0;
            }

            // The shadow is returned only after the voice line ends; then the object is either
            // destroyed 0.1 s later or disabled and deactivated.
            FreeShadow();

            if (enableDeleteAfterDead)
            {
                GameObject.Destroy(myGameObj, 0.1f);
            }
            else
            {
                enabled = false;
                myGameObj.SetActive(false);
            }  
        }
	}
	
	public void Hide(bool hideState)
    {
        // Returns when the state is unchanged, so the 1000-unit lift is never applied twice.
        if (isHiding == hideState)
        {
            return;
        }
        isHiding = hideState;
        if (hideState)
        {
            EnableMove = false;
            IsInvincible = true;
            // Lifting the character 1000 units takes it out of play; UpdateATKAction treats a
            // target above 500 on y as gone.
            MyTrans.position = MyTrans.position + Vector3.up * 1000;
            ModelHandler.SetEffectEmitState(false);
            FreeShadow();
        }
        else
        {
            EnableMove = true;
            IsInvincible = false;
            Vector3 v3 = MyTrans.position;
            // Lowered back only while still above 900, so a position that was changed while hidden
            // is left as it is.
            if (v3.y > 900f)
            {
                MyTrans.position = MyTrans.position - Vector3.up * 1000;
            }
            ModelHandler.SetEffectEmitState(true);
            SetShadow();
        }
    }

    #endregion
    
    #region 特殊能力PowerSkill
    private void UpdateSkillAction()
    {
        // A skill lasts as long as its magic plays; SkillEnd then returns the character to Attack
        // or Idle.
        if (!magicPlayer.IsMagicPlaying())
        {
            SkillEnd();
        }
    }

    private void UpdateSkillReloadTime()
    {
        // Timers count down by frame time and may end slightly below zero; ActionSkill treats any
        // value at or below 0 as ready.
        for (int i = 0; i < reloadSkillTimer.Length; i++)
		{
            if (reloadSkillTimer[i] > 0)
            {
                reloadSkillTimer[i] -= Time.deltaTime;
            }
        }

        V_UpdateSkillReloadTime();
    }

    //每个角色可能有不同的处理方式
    protected virtual void V_UpdateSkillReloadTime()
    {

    }

    public void SetActiveSkill(int index, int skillID, int skillLevel)
    {
        // An index past the three slots is ignored, and so is a skill ID that is not in the table.
        if (index >= activeSkillData.Length)
        {
            return;
        }
        ActiveSkillRow tmpSkillData = TableManager.GetItem<ActiveSkillTable, ActiveSkillRow>((uint)skillID);
        if (tmpSkillData == null)
        {
            return;
        }
        ActiveSkillInfo tmpSkillInfo = new ActiveSkillInfo(tmpSkillData, skillLevel);
        SetActiveSkill(index, tmpSkillInfo);    
    }

    public void SetActiveSkill(int index, ActiveSkillInfo skillData)
    {
        if (index >= activeSkillData.Length)
        {
            return;
        }
        if (skillData == null)
        {
            return;
        }
        // The skill's magic is registered with MagicPlayer before the subclass hook sees the
        // filled slot.
        activeSkillData[index] = skillData;
        MagicPlayer.RegisterMagic(skillData.MagicID);

        V_SetActiveSkill(index);

    }

    protected virtual void V_SetActiveSkill(int index)
    {

    } 
    
    public void ResetReloadSkillTimer(float preCDTimePercent)
    {
		// Each timer restarts at a fraction of its full cooldown: 20 s with 0.5 leaves 10 s.
		for (int i = 0; i < reloadSkillTimer.Length; i++)
        {
            reloadSkillTimer[i] = skillReloadTime[i] * preCDTimePercent;
        }

        V_ResetReloadSkillTimer(preCDTimePercent);
    }

    protected virtual void V_ResetReloadSkillTimer(float preCDTimePercent)
    {
        
    }

    public void UpdateActiveSkillReloadTime(float defaultCDTimePercent)
    {
        // The active and passive skill arrays go to PC.UpdateActiveSkillReloadTime by ref;
        // afterwards each filled slot's ReloadTime is copied, while empty slots keep their
        // previous full cooldown.
        PassiveSkillInfo[] passiveSkillData = passiveSkillMgr.PsvSkillDataList.ToArray();
        PC.UpdateActiveSkillReloadTime(ref activeSkillData, ref passiveSkillData);

        for (int i = 0; i < activeSkillData.Length; i++)
        {
            if (activeSkillData[i] != null)
            {
                skillReloadTime[i] = activeSkillData[i].ReloadTime;
            }
        }
        ResetReloadSkillTimer(defaultCDTimePercent);
    }

    public void ApplyPassiveSkillByPCData(PC pcData)
    {
        // Reads three passive slots from the PC data; SetPassiveSkill ignores null entries.
        for (int i = 0; i < 3; i++)
        {
            SetPassiveSkill(pcData.GetPassiveSkillInfo(i));
        }
    }

    public void SetPassiveSkill(int skillDataID, int level)
    {
        // IDs of 0 or below mean an empty slot and are skipped without a warning.
        if (skillDataID > 0)
        {
            PassiveSkillRow tmpSkillData = TableManager.GetItem<PassiveSkillTable, PassiveSkillRow>((uint)skillDataID);
            if (tmpSkillData == null)
            {
                Debug.LogWarning("skillData == null in SetPassiveSkill() " + skillDataID);
                return;
            }
            PassiveSkillInfo tmpSkillInfo = new PassiveSkillInfo(tmpSkillData, level);
            SetPassiveSkill(tmpSkillInfo);
        }
    }

    public void SetPassiveSkill(PassiveSkillInfo passiveSkillInfo)
    {
        if (passiveSkillInfo == null)
        {
            return;
        }
        // The active skill that this passive can trigger is registered when it exists in the
        // table, so its magic is ready when the passive fires.
        ActiveSkillRow tmpActiveSkillData = TableManager.GetItem<ActiveSkillTable, ActiveSkillRow>((uint)passiveSkillInfo.TriggerActiveSkillID);
        if (tmpActiveSkillData != null)
        {
            MagicPlayer.RegisterMagic(tmpActiveSkillData.magicID);
        }
        passiveSkillMgr.AddPSVSkill(passiveSkillInfo);
    }

    /// <summary>
    /// 开始一个主动技能
    /// </summary>
    /// <param name="index"></param>
    protected void StartActiveSkill(int index)
    {
        if (index < 0)
        {
            Debug.LogWarning("index < 0");
            return;
        }
        if (activeSkillData[index] == null)
        {
            return;
        }

        // The cooldown restarts at its full time before the skill plays, even if StartSkill then
        // rejects it.
        reloadSkillTimer[index] = skillReloadTime[index];

        StartSkill(activeSkillData[index], false);
    }

    /// <summary>
    /// 启动魔法!
    /// </summary>
    /// <param name="skillInfo"></param>
    /// <param name="triggerFromPassiveSkill">是从被动技能还是主动技能触发的</param>
    public void StartSkill(ActiveSkillInfo skillInfo, bool triggerFromPassiveSkill)
    {
        if (skillInfo == null)
        {
            Debug.LogWarning("skillInfo == null " + MyGameObj.name);
            return;
        }
        if (skillInfo.MagicID == 0)
        {
            Debug.LogWarning("skillData.magicID = 0 skillData.id " + skillInfo.ID);
            return;
        }
        MagicEffectDataJson tmpMagicEffectData = MagicResMgr.Instance.GetMagicEffectData(skillInfo.MagicID);
        if (tmpMagicEffectData == null)
        {
            Debug.LogWarning("magicData == null ID " + skillInfo.MagicID);
            return;
        }

        // Recorded before the magic plays, so code that runs during the skill can tell a passive
        // trigger from an active cast.
        bIsCurSkillTriggerFromPassive = triggerFromPassiveSkill;
        
        magicPlayer.PlayMagic(skillInfo, tmpMagicEffectData);
    }

    /// <summary>
    /// 显示技能待触发状态
    /// </summary>
    /// <param name="showState"></param>
    public void ShowWaitingTriggerSkillEffect(bool showState)
    {
        if (showState)
        {
            // Created once from the common effect manager and placed at the root's origin; later
            // calls only toggle it.
            if (waitTargetEffect == null)
            {
                waitTargetEffect = CommonEffectMgr.Instance.GetWaitTargetEffect();
                // This local variable shadows the trans field, which is why the field is reached
                // through this.trans.
                Transform trans = waitTargetEffect.transform;
                trans.parent = this.trans;
                trans.localPosition = Vector3.zero;
            }
            waitTargetEffect.SetActive(true);
        }
        else if(waitTargetEffect != null)
        {
            waitTargetEffect.SetActive(false);
        }
    }

    /// <summary>
    /// 在当前角色使用过skill后触发跟随skill, only play self effect
    /// </summary>
    /// <param name="skillDat"></param>
    public virtual void AfterTriggerSkill(ActiveSkillInfo skillDat)
    {
    }

    public void SkillEnd()
    {
        if (actionNow != ChaAction.Skill)
        {
            return;
        }
        // Every skill end clears invincibility.
        isInvincible = false;

        performer.PerformIdle();

        // The target's HP is read directly instead of IsDead, so a target at 0 HP sends the
        // character to Idle; otherwise it goes back to attacking.
        if (attackTarget == null || attackTarget.CurAttri.Hp <= 0)
        {
            actionNow = ChaAction.Idle;
        }
        else
        {
            actionNow = ChaAction.Attack;
        }
    }

    public void AddBuff(MagicBuff.BuffAttribute buffAttribute)
    {
        // Each buff delta is added to the live attributes with no clamping, so Crit can exceed 1,
        // which CheckIsCritAttack treats as a certain crit.
        curAttri.Atk += buffAttribute.atk;
        curAttri.ARange += buffAttribute.atkRange;
        curAttri.ASpd += buffAttribute.atkSpeed;
        curAttri.Crit += buffAttribute.critAtkHappen;
        curAttri.CritDamage += buffAttribute.critDamage;
        curAttri.Def += buffAttribute.def;
        curAttri.Pow += buffAttribute.pow;
        curAttri.DamageReducePCT += buffAttribute.damageReducePCT;

        curAttri.MSpd += buffAttribute.moveSpeed;
    }
    
    public void ResetAllBuff()
    {
        // Rebuilds buffed stats from the base values plus every unfinished buff, so expired buffs
        // drop out without subtracting anything; HP, MaxHp and Reg are left unchanged.
        ChaAtrribute stAttr = STAAttri;

        curAttri.Atk = stAttr.Atk;
        curAttri.ARange = stAttr.ARange;
        curAttri.ASpd = stAttr.ASpd;
		curAttri.Crit = stAttr.Crit;
		curAttri.CritDamage = stAttr.CritDamage;
		curAttri.Def = stAttr.Def;
		curAttri.Pow = stAttr.Pow;
        curAttri.DamageReducePCT = stAttr.DamageReducePCT;
        curAttri.MSpd = stAttr.MSpd;
        List<MagicBuff.BuffSetter> buffSetterList = magicPlayer.BuffEffectPlayer.BuffSetterList;

        // Finished setters are skipped; each remaining buff is added once through AddBuff.
        for (int i=0; i<buffSetterList.Count; i++)
        {
            if (buffSetterList[i].IsFinish)
            {
                continue;
            }
            AddBuff(buffSetterList[i].Buff);
        }
    }

    #endregion
    
    #region 选择标
    public void SetSelected(bool selectState)
    {
        // Acts only on a change; the ring display and the subclass hook run before the flag is
        // stored.
        if (bIsSelected != selectState)
        {
            ShowSelecting(selectState);
            V_SetSelected(selectState);
            bIsSelected = selectState;
        }
    }

    protected virtual void V_SetSelected(bool selectState)
    {

    }

    public void ShowSelecting(bool showSelecting)
    {
        // A dead character never shows the ring, whatever was asked for.
        if (IsDead)
        {
            showSelecting = false;
        }
        if (bIsShowingSelecting == showSelecting)
        {
            return;
        }
        bIsShowingSelecting = showSelecting;
        if (selectRing != null)
        {
            if (!showSelecting)
            {
                selectRing.Hide();
            }
            else if (selectRing.IsHidden)
            {
                // The model flashes the light tint only when the ring was hidden before this call.
                selectRing.SetSelected();
                LightMatAni();
            }
        }
    }

    #endregion

    #region 角色自身颜色变化控制

    

    //角色变亮
    public void LightMatAni()
    {
        // Restarts the fade; the next UpdateChaWholeColor applies the colour at full strength.
        updateColorStep = 0;
        targetWholeColor = LightColor;
    }
    //角色被攻击时的光效
    public void HitMatAni()
    {
        // Also restarts the fade from full strength, replacing any light flash in progress.
        updateColorStep = 0;
        targetWholeColor = HitColor;
    }

    private void UpdateChaWholeColor()
    {
        // Step 0 applies the target colour and resets progress. Step 1 adds 10 ×
        // RealTime.deltaTime per frame and lerps toward gray, so the fade lasts about 0.1 s (six
        // frames at 60 fps).
        if(updateColorStep == 0)
        {
            modelHandler.ChangeWholeColor(targetWholeColor);
            updateColorStep = 1;
            wholeColorLerpValue = 0;
        }
        else if(updateColorStep == 1)
        {
            // Once progress reaches 1 the fade goes idle on the following frame; the last colour
            // written is gray or very close to it.
            if(wholeColorLerpValue >=1)
            {
                updateColorStep = 2;
            }
            else
            {
                wholeColorLerpValue += RealTime.deltaTime * 10;
                modelHandler.ChangeWholeColor(Color.Lerp(targetWholeColor, Color.gray, wholeColorLerpValue));
            }
        }
    }

    public void RemoveLightMat()
    {
        // Stops any fade and sets gray at once; ResetChara and WaitDeadPerformEnd call this.
        updateColorStep = 2;
        modelHandler.ChangeWholeColor(Color.gray);
    }
    #endregion
}
