/*
 * Base for handlers that drive the visual effects, targeting and damage of one magic cast at a
 * time. PlayMagicStep stores the cast data and hands off to a subclass coroutine. The subclass
 * creates effect players, links their callbacks, and waits on two flags: one set when a linked
 * effect reports its skill end, the other when it reports it is fully done. EndUFXCB is the single
 * reset point, reached from the effect callback, the 15-second timeout, Stop or Dispose; it
 * destroys every created effect object and clears the cast. Targets take damage through
 * DoHitTarget, from hit-tag callbacks or a registered collider note.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class MagicTypeHandler
{
    protected List<IChaControl> targetList = new List<IChaControl>();
    /// <summary>
    /// Starts true so WaitForEndEffectCB returns at once when no effect has been linked;
    /// LinkEndEffectCB sets it false.
    /// </summary>
    bool bIsEndEffectCBReceived = true;
    bool bIsEndUFXCBReceived = false;
    protected IChaControl chaControl = null;
    protected IChaControl coChaControl = null;
    protected MagicEffectDataJson curMagicData = null;
    protected ActiveSkillInfo curSkillData = null;
    protected UFXComposeInternal curEffectData = null;
    /// <summary>
    /// Every player made by AddUFXPlayer is kept here so EndUFXCB can destroy its game object.
    /// </summary>
    protected List<UFXPlayer> ufxPlayerList = new List<UFXPlayer>();
    /// <summary>
    /// UID returned by MagicColliderNoteMgr for the note built in SetMagicColliderNote; subclasses
    /// that register a note remove it by this value when they end.
    /// </summary>
    protected int colliderNoteUID;

    protected MonoBehaviour myMonoBehavior;

    public MagicTypeHandler(IChaControl cha)
    {
        chaControl = cha;
    }

    public bool IsEndEffectCBReceived
    {
        get { return bIsEndEffectCBReceived; }
    }

    public bool IsEndUFXCBReceived
    {
        get { return bIsEndUFXCBReceived; }
    }

    public IChaControl CoChaControl
    {
        get { return coChaControl; }
        set { coChaControl = value; }
    }

    public bool IsPlaying
    {
        get { return curMagicData != null ? true : false; }
    }

    private static bool _isEditorMode = false;
    public static bool IsEditorMode
    {
        get { return _isEditorMode; }
        set { _isEditorMode = value; }
    }

    public void Dispose()
    {
        // Characters are released first, then EndUFXCB destroys effects and clears cast state if a
        // cast is running.
        chaControl = null;
        coChaControl = null;

        EndUFXCB(null);

        V_Dispose();
    }

    public virtual void V_Dispose()
    { }

    public void Stop()
    {
        EndUFXCB(null);
    }

    public abstract bool IsTargetNeeded(MagicEffectDataJson magicData);
    public virtual int[] GetCoChaID(MagicEffectDataJson magicData)
    {
        return null;
    }

    protected abstract void ReadCustomParam(string customParamStr);

    public void PlayMagicStep(MonoBehaviour monoBehavior, ActiveSkillInfo skillData, MagicEffectDataJson magicData)
    {
        // A second cast is ignored while one is running, so the handler plays one cast at a time.
        if (curMagicData != null)
            return;

        // Both flags are reset before the subclass starts, so waits in the new cast begin from a
        // known state.
        bIsEndEffectCBReceived = true;
        bIsEndUFXCBReceived = false;

        myMonoBehavior = monoBehavior;
        curMagicData = magicData;
        curSkillData = skillData;

        // Custom parameters are read before V_PlayMagicStep so subclasses can use them when their
        // coroutine starts.
        ReadCustomParam(magicData.customParamStr);

        V_PlayMagicStep(monoBehavior);
    }

    protected virtual void V_PlayMagicStep(MonoBehaviour monoBehavior)
    {
    }

    protected virtual void AddTarget(IChaControl target)
    {
        targetList.Add(target);
    }

    protected IChaControl GetChaOneEnemyTarget()
    {
        IChaControl targetCha = null;
        // A priest picks one entry of the enemy list at random, and Random.Range with int bounds
        // excludes the upper one: with 3 enemies it yields 0, 1 or 2. Every other job uses its
        // current attack target. A priest with no enemies gets null.
        if (chaControl.Job == JobType.Priest)
        {
            List<IChaControl> enemyList = SceneChaMgr.GetEnemyTargets(chaControl.Legion, true);
            if (enemyList.Count > 0)
            {
                targetCha = enemyList[Random.Range(0, enemyList.Count)];
            }
        }
        else
        {
            targetCha = chaControl.AttackTarget;
        }

        return targetCha;
    }

    protected IChaControl GetChaOneFriendTarget()
    {
        IChaControl targetCha = null;
        // The reverse of GetChaOneEnemyTarget: non-priests pick a random friend, and a priest uses
        // its attack target.
        if (chaControl.Job != JobType.Priest)
        {
            List<IChaControl> friendList = SceneChaMgr.GetFriendTargets(chaControl.Legion, true);
            if (friendList.Count > 0)
            {
                targetCha = friendList[Random.Range(0, friendList.Count)];
            }
        }
        else
        {
            targetCha = chaControl.AttackTarget;
        }

        return targetCha;
    }

    protected void LinkTargets(UFXPlayer ufxPlayer)
    {
        // Nulls and dead characters are removed one at a time, and the scan restarts after each
        // removal so RemoveAt never skips the element that shifts into place.
        if (targetList.Count == 0)
            return;

        bool removeFlag = true;
        while (removeFlag)
        {
            removeFlag = false;
            for (int i = 0; i < targetList.Count; i++)
            {
                if (targetList[i] == null || targetList[i].IsDead)
                {
                    removeFlag = true;
                    targetList.RemoveAt(i);
                    break;
                }
            }
        }

        Transform[] trans = new Transform[targetList.Count];
        for (int i = 0; i < targetList.Count; i++)
        {
            trans[i] = targetList[i].MyTrans;
        }
        // The list is consumed: once its transforms go to the player it is emptied, so callers
        // must add targets again before linking the next effect.
        targetList.Clear();
        ufxPlayer.SetTargets(trans);
    }

    protected void LinkHitTagCB(UFXPlayer ufxPlayer)
    {
        ufxPlayer.hitTagCB += HitTagCB;
    }

    protected virtual void HitTagCB(GameObject ufxPlayerObj)
    {
    }

    protected virtual void DoHitTarget(IChaControl targetCha)
    {
        if (targetCha == null || targetCha.IsDead)
            return;

        // needOtherHit adds the shared hit visual at the target's position.
        if (curMagicData.needOtherHit)
        {
            CommonEffectMgr.Instance.Show(CommonEffectType.Hit, targetCha.MyTrans.position, targetCha.MyTrans);
        }

        // A buff plays when the magic names a buff effect or the skill data carries any buff time.
        if (curMagicData.buffEffect != string.Empty || (curSkillData != null && curSkillData.AllBuffAddTime != 0.0f) || (curSkillData != null && curSkillData.BuffTimeSpan > 0.0f))
        {
            targetCha.MyMagicPlayer.PlayBuffEffect(curSkillData, curMagicData.buffEffect);
        }

        if (curSkillData != null)
        {
            // Damage needs skill data; the direction runs from the caster to the target.
            targetCha.HurtMe(chaControl, targetCha.MyTrans.position - chaControl.MyTrans.position, curSkillData, false);
        }
    }

    protected void LinkEndEffectCB(UFXPlayer ufxPlayer)
    {
        ufxPlayer.endSkillCB += EndEffectCB;
        // One flag serves every linked effect, so waits work on one effect at a time and each link
        // rearms the flag.
        bIsEndEffectCBReceived = false;
    }

    protected IEnumerator WaitForEndEffectCB()
    {
        float waitTimeSpan = 0.0f;
        while (!bIsEndEffectCBReceived)
        {
            waitTimeSpan += Time.deltaTime;

            // After 15 seconds of summed frame time the wait gives up, logs a warning and sets the
            // flag so the loop exits on the next check.
            if (waitTimeSpan > 15.0f)
            {
                if (curMagicData != null)
                    Debug.LogWarning("EndEffectCB wait too long " + curMagicData.magicID);
                else
                    Debug.LogWarning("EndEffectCB wait too long and curMagicData = null");
                bIsEndEffectCBReceived = true;
            }

            yield return 0;
        }
    }

    private void EndEffectCB(GameObject ufxPlayerObj)
    {
        bIsEndEffectCBReceived = true;
    }

    protected void LinkEndUFXCB(UFXPlayer ufxPlayer)
    {
        ufxPlayer.endUFXCB += EndUFXCB;
        bIsEndUFXCBReceived = false;
    }

    protected IEnumerator WaitForEndUFXCB()
    {
        float waitTimeSpan = 0.0f;
        while (!bIsEndUFXCBReceived)
        {
            waitTimeSpan += Time.deltaTime;

            if (waitTimeSpan > 15.0f)
            {
                Debug.LogWarning("EndUFXCB wait too long " + curMagicData.magicID);
                // The timeout forces the full reset, which also sets the flag and ends this loop.
                EndUFXCB(null);
            }

            yield return 0;
        }
    }

    private void EndUFXCB(GameObject ufxPlayerObj)
    {
        // The null check makes repeated calls do nothing after the first reset.
        if (curMagicData == null)
            return;

        bIsEndEffectCBReceived = true;
        bIsEndUFXCBReceived = true;

        // Subclass cleanup runs before curMagicData is cleared, so overrides can still read the
        // cast data.
        V_EndUFXCB();

        curMagicData = null;
        curSkillData = null;
        coChaControl = null;

        for (int i = 0; i < ufxPlayerList.Count; i++)
        {
            if (ufxPlayerList[i] != null)
                UnityEngine.Object.Destroy(ufxPlayerList[i].ThisGameObj);
        }
        ufxPlayerList.Clear();
        targetList.Clear();

        if (StateControl.Instance != null)
            StateControl.Instance.RecoverCameraPos();
    }

    protected virtual void V_EndUFXCB()
    {
    }

    protected UFXPlayer AddUFXPlayer(string effectName, bool loop)
    {
        return AddUFXPlayer(chaControl, effectName, loop);
    }

    protected UFXPlayer AddUFXPlayer(IChaControl cha, string effectName, bool loop)
    {
        UFXPlayer newUFXPlayer = CreateUFXPlayer(cha, effectName);
        newUFXPlayer.areaLoop = loop;
        newUFXPlayer.magicUser = cha.MyGameObj;

        ufxPlayerList.Add(newUFXPlayer);

        return newUFXPlayer;
    }

    protected void PlayUFX(UFXPlayer ufxPlayer, string effectName)
    {
        UFXComposeInternal effect = MagicResMgr.Instance.GetUFXCompose(effectName);
        ufxPlayer.PlayCompose(effect);
    }

    public static UFXPlayer CreateUFXPlayer(IChaControl cha, string name)
    {
        // The player object is parented under the character's magic parent with zero local offset
        // and rotation, so it starts at that anchor and moves with it.
        GameObject playerObj = new GameObject(name);
        Transform playerObjTrans = playerObj.transform;
        playerObjTrans.parent = cha.MagicParentTrans;
        playerObjTrans.localPosition = Vector3.zero;
        playerObjTrans.localRotation = Quaternion.identity;

        UFXPlayer newPlayer = playerObj.AddComponent<UFXPlayer>();
        if (cha.Performer != null)
        {
            if (cha.Performer.ChaAnimPlayer != null)
            {
                newPlayer.playerAnimation = cha.Performer.ChaAnimPlayer.Ani;
            }

            newPlayer.chaPerformer = cha.Performer;
        }
        newPlayer.gameAudioMgr = GameAudioMgr.Instance;
        newPlayer.magicHitCenter = StateControl.CameraSpot.position + Vector3.up * 0.05f;
        newPlayer.editorMode = IsEditorMode;

        return newPlayer;
    }

    protected virtual void SetMagicColliderNote(bool isForFriend)
    {
        MagicColliderNote note = new MagicColliderNote();
        note.chaControl = chaControl;
        // Collisions reported for this note call DoHitTarget, so subclass overrides of it apply to
        // collider hits too.
        note.doHitTargetEvent = DoHitTarget;
        note.isFriendMagic = isForFriend;

        // Subclasses fill in the note here, before it is registered.
        V_SetMagicColliderNote(note);

        colliderNoteUID = MagicColliderNoteMgr.Instance.RegisterMagicColliderNote(note);
    }

    protected virtual void V_SetMagicColliderNote(MagicColliderNote note)
    {
    }

    protected ModelDummyPack GetModelDummyPack(GameObject modelObj, bool isPlayRunAnim)
    {
        ModelDummyPack modelDummyPack = new ModelDummyPack(modelObj, true);
        // Each dummy object gets a HeroShowAnim playing one animation: run when isPlayRunAnim is
        // set, otherwise atkidle.
        for (int i = 0; i < modelDummyPack.objs.Length; i++)
        {
            HeroShowAnim heroShowAnim = modelDummyPack.objs[i].AddComponent<HeroShowAnim>();
            if (isPlayRunAnim)
            {
                heroShowAnim.AnimArray = new ModelAnim[] { ModelAnim.run };
            }
            else
            {
                heroShowAnim.AnimArray = new ModelAnim[] { ModelAnim.atkidle };
            }
        }

        return modelDummyPack;
    }
}
