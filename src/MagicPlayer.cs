/*
 * Runs a character's skills and buffs. For each MagicType it keeps a pool of handlers, reuses one
 * that is idle, and creates one when none is free. PlayMagic either plays at once, or first runs a
 * waiting coroutine until an attack target or a cooperating friendly character is ready;
 * DoPlayMagic then puts the character into its skill action and hands the play to the handler.
 * Buffs go to a MagicBuff whose update coroutine runs on this component, so stopping this
 * component's coroutines also stops buff ticking. Static methods register an effect's sound and
 * object clips with the loaders before play.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class MagicPlayer : MonoBehaviour, IMagicPlayer
{
    #region Properties

    private IChaControl chaControl;

    private ActiveSkillInfo curSkillData;

    private MagicBuff buffEffectPlayer;
    public MagicBuff BuffEffectPlayer { get { return buffEffectPlayer; } }

    /// <summary>
    /// use this to determine if in editor mode
    /// change it to false if nessary out of editor mode
    /// </summary>
    private static bool _isEditorMode = true;
    public static bool IsEditorMode
    {
        set { _isEditorMode = value; }
        get { return _isEditorMode; }
    }

    /// <summary>
    /// Pool of handlers per magic type; a type's list grows whenever every handler in it is still
    /// playing.
    /// </summary>
    private Dictionary<MagicType, List<MagicTypeHandler>> magicTypeDic = new Dictionary<MagicType, List<MagicTypeHandler>>();

    /// <summary>
    /// Last handler seen playing; it is checked first so a long play avoids a full scan.
    /// </summary>
    private MagicTypeHandler findedPlayingHandler;

    /// <summary>
    /// The pending wait coroutine, if any; PlayMagic stops it before a new request, and
    /// StopAllMagic clears it.
    /// </summary>
    private IEnumerator coWaitForSkillReady;
    #endregion
    #region Methods

    /// <summary>
    /// Disposes every pooled handler and the buff player after stopping coroutines, so no coroutine
    /// runs on released objects.
    /// </summary>
    void OnDestroy()
    {
        StopAllCoroutines();

        curSkillData = null;

        this.chaControl = null;

        findedPlayingHandler = null;

        foreach (List<MagicTypeHandler> handlerList in magicTypeDic.Values)
        {
            for (int i = 0; i < handlerList.Count; i++)
            {
                handlerList[i].Dispose();
            }
            handlerList.Clear();
        }

        buffEffectPlayer.Dispose();

        magicTypeDic.Clear();
    }
    #region Interface Methods

    /// <summary>
    /// Must be called before any play or buff method, since it sets the character and creates the
    /// buff player.
    /// </summary>
    public void Initialize(IChaControl chaControl)
    {
        this.chaControl = chaControl;
        chaControl.MagicParentTrans = this.transform;

        buffEffectPlayer = new MagicBuff(chaControl);
    }

    /// <summary>
    /// Returns true if any pooled handler is playing, and keeps the one found in
    /// findedPlayingHandler.
    /// </summary>
    public bool IsMagicPlaying()
    {
        if (findedPlayingHandler != null && findedPlayingHandler.IsPlaying)
        {
            return true;
        }
        bool isMagicPlaying = false;
        foreach (List<MagicTypeHandler> handlerList in magicTypeDic.Values)
        {
            for (int i = 0; i < handlerList.Count; i++)
            {
                if (handlerList[i].IsPlaying)
                {
                    findedPlayingHandler = handlerList[i];
                    isMagicPlaying = true;
                    break;
                }
            }
        }
        return isMagicPlaying;
    }

    /// <summary>
    /// May create and pool a new handler for the type even when only the query is made.
    /// </summary>
    public bool IsTargetNeeded(MagicEffectDataJson magicData)
    {
        MagicTypeHandler handler = GetMagicTypeHandler(magicData.magicType);
        return handler.IsTargetNeeded(magicData);
    }

    /// <summary>
    /// if the MagicTypeHandler not exist, create it
    /// </summary>
    private MagicTypeHandler GetMagicTypeHandler(MagicType type)
    {
        if (magicTypeDic.ContainsKey(type))
        {
            foreach (MagicTypeHandler handler1 in magicTypeDic[type])
            {
                if (!handler1.IsPlaying)
                {
                    return handler1;
                }
            }
        }

        MagicTypeHandler handler = null;
        switch (type)
        {
            case MagicType.colliderForEnemy:
                handler = new MagicColliderForEnemy(chaControl);
                break;
            case MagicType.colliderForFriend:
                handler = new MagicColliderForFriend(chaControl);
                break;
            case MagicType.critAttack:
                handler = new MagicCritAttack(chaControl);
                break;
            case MagicType.oneEnemy:
                handler = new MagicOneEnemy(chaControl);
                break;
            case MagicType.self:
                handler = new MagicSelf(chaControl);
                break;
            case MagicType.sprintAttack:
                handler = new MagicSprint(chaControl);
                break;
            case MagicType.sprintColliderAttack:
                handler = new MagicSprintCollider(chaControl);
                break;
            case MagicType.wholeEnemy:
                handler = new MagicWholeEnemy(chaControl);
                break;
            case MagicType.wholeFriendAndMe:
                handler = new MagicWholeFriendAndMe(chaControl);
                break;
            case MagicType.provoke:
                handler = new MagicProvoke(chaControl);
                break;
            case MagicType.flySword:
                handler = new MagicFlySword(chaControl);
                break;
            case MagicType.breakBall:
                handler = new MagicBreakBall(chaControl);
                break;
            case MagicType.cooperation:
                handler = new MagicCooperation(chaControl);
                break;
            case MagicType.sprintColliderWithDummy:
                handler = new SprintColliderWithDummy(chaControl);
                break;
        }
        if (handler != null)
        {
            AddToMagicTypeHandlerDic(type, handler);
        }
        else
        {
            Debug.LogWarning("MagicType " + type + " not exist!");
        }

        return handler;
    }

    private void AddToMagicTypeHandlerDic(MagicType type, MagicTypeHandler handler)
    {
        if (!magicTypeDic.ContainsKey(type))
        {
            List<MagicTypeHandler> handlerList = new List<MagicTypeHandler>();
            handlerList.Add(handler);
            magicTypeDic.Add(type, handlerList);
        }
        else
        {
            magicTypeDic[type].Add(handler);
        }
    }

    /// <summary>
    /// StopAllCoroutines kills both a pending wait and the buff update coroutine. That is why the
    /// wait indicator is hidden here and why buffEffectPlayer.Stop resets its update flag, so a
    /// later PlayBuff can start a new one.
    /// </summary>
    public void StopAllMagic()
    {
        StopAllCoroutines();

        if (coWaitForSkillReady != null)
        {
            coWaitForSkillReady = null;
            chaControl.ShowWaitingTriggerSkillEffect(false);
        }

        foreach (List<MagicTypeHandler> handlerList in magicTypeDic.Values)
        {
            for (int i = 0; i < handlerList.Count; i++)
            {
                handlerList[i].Stop();
            }
        }

        buffEffectPlayer.Stop();

        // The skill action is ended only if the character is still in it.
        if (this.chaControl.ActionNow == ChaAction.Skill)
        {
            chaControl.SkillEnd();
        }
    }

    /// <summary>
    /// Plays with no skill data, so curSkillData becomes null.
    /// </summary>
    public void PlayMagic(int magicID)
    {
        MagicEffectDataJson magicData = MagicResMgr.Instance.GetMagicEffectData(magicID);
        PlayMagic(null, magicData);
    }

    /// <summary>
    /// curSkillData is kept for the later DoPlayMagic and the cooperation search, even when the
    /// play is deferred.
    /// </summary>
    public void PlayMagic(ActiveSkillInfo skillData, MagicEffectDataJson magicData)
    {
        curSkillData = skillData;
        PlayMagic(magicData);
    }

    /// <summary>
    /// A null magicData does nothing.
    /// </summary>
    public void PlayMagic(MagicEffectDataJson magicData)
    {
        if (magicData == null)
        {
            return;
        }

        if (coWaitForSkillReady != null)
        {
            StopCoroutine(coWaitForSkillReady);
        }

        bool targetNeeded = false;
        bool coChaNeeded = false;

        MagicTypeHandler handler = GetMagicTypeHandler(magicData.magicType);

        if (magicData.magicType == MagicType.cooperation)
        {
            coChaNeeded = true;
        }

        // A target is waited for only if the handler needs one and the character has none yet;
        // cooperation magic always waits for a partner.
        targetNeeded = handler.IsTargetNeeded(magicData) && chaControl.AttackTarget == null;

        if (targetNeeded || coChaNeeded)
        {
            coWaitForSkillReady = CoWaitForSkillReady(magicData, handler, targetNeeded, coChaNeeded);
            StartCoroutine(coWaitForSkillReady);
        }
        else
        {
            DoPlayMagic(magicData, handler);
        }
    }

    /// <summary>
    /// Waits for the target first and then for a partner. The target is ready when the character
    /// has an attack target, is not attacking, and is in an action ordered before Skill. The
    /// partner is polled every 0.1 s.
    /// </summary>
    IEnumerator CoWaitForSkillReady(MagicEffectDataJson magicData, MagicTypeHandler handler, bool targetNeeded, bool coChaNeeded)
    {
        chaControl.ShowWaitingTriggerSkillEffect(true);
        while (targetNeeded || coChaNeeded)
        {
            if (targetNeeded)
            {
                if (chaControl.ActionNow < ChaAction.Skill && !chaControl.IsAttacking && chaControl.AttackTarget != null)
                {
                    targetNeeded = false;
                }
                yield return 0;
            }
            else if (coChaNeeded)
            {
                if (handler.CoChaControl == null)
                {
                    // Picks a friendly character other than the caster: the first whose TableID is
                    // in CoChaIDs, or simply the first one found if the skill has no ID list.
                    List<IChaControl> enableCoChaList = SceneChaMgr.GetFriendTargets(chaControl.Legion, false);

                    for (int i = 0; i < enableCoChaList.Count; i++)
                    {
                        if (enableCoChaList[i] == chaControl)
                        {
                            continue;
                        }

                        if (curSkillData != null && curSkillData.CoChaIDs != null)
                        {
                            for (int j = 0; j < curSkillData.CoChaIDs.Length; j++)
                            {
                                if (enableCoChaList[i].CurChaSetting.TableID == curSkillData.CoChaIDs[j])
                                {
                                    handler.CoChaControl = enableCoChaList[i];
                                    break;
                                }
                            }

                        }
                        else
                        {
                            handler.CoChaControl = enableCoChaList[i];
                        }

                        if (handler.CoChaControl != null)
                        {
                            break;
                        }
                    }
                }
                else if (handler.CoChaControl.ActionNow < ChaAction.Skill && !handler.CoChaControl.IsWaitingTriggerSkill)
                {
                    coChaNeeded = false;
                }
                if (coChaNeeded)
                {
                    yield return new WaitForSeconds(0.1f);
                }
            }
            else
            {
                yield return 0;
            }
        }


        DoPlayMagic(magicData, handler);
    }

    /// <summary>
    /// Hides the wait indicator, enters the Skill action unless the magic is a crit attack or the
    /// character is already at Skill or later, faces the attack target, plays the handler, then
    /// reports the trigger with curSkillData.
    /// </summary>
    void DoPlayMagic(MagicEffectDataJson magicData, MagicTypeHandler handler)
    {
        chaControl.ShowWaitingTriggerSkillEffect(false);

        if (chaControl.ActionNow < ChaAction.Skill && magicData.magicType != MagicType.critAttack)
        {
            chaControl.ActionNow = ChaAction.Skill;
        }

        if (chaControl.AttackTarget != null)
        {
            chaControl.LookAt(chaControl.AttackTarget.MyTrans);
        }

        handler.PlayMagicStep(this, curSkillData, magicData);

        chaControl.AfterTriggerSkill(curSkillData);
    }


    public void PlayBuffEffect(ActiveSkillInfo skillData, string effectName)
    {
        buffEffectPlayer.PlayBuff(this, skillData, effectName);
    }

    public void StopBuff()
    {
        buffEffectPlayer.Stop();
    }
    #endregion

    #region Static Methods
    /// <summary>
    /// Only the object loader is waited for before pre-play; the audio load is started but not
    /// awaited.
    /// </summary>
    public void PreLoadMagicAndWaitToPrePlay(MagicEffectDataJson magicData)
    {
        RegisterMagic(magicData);

        UFXObjectLoader.Instance.startLoad();
        GameAudioLoader.Instance.startLoad();

        StartCoroutine(WaitLoadFinishAndPrePlay());
    }

    IEnumerator WaitLoadFinishAndPrePlay()
    {
        while (!UFXObjectLoader.Instance.IsLoadFinish)
        {
            yield return 0;
        }

        UFXObjectLoader.Instance.PrePlayUFX();
    }


    /// <summary>
    /// An unknown ID gives null, which RegisterMagic ignores.
    /// </summary>
    public static void RegisterMagic(int magicID)
    {
        MagicEffectDataJson magicData = MagicResMgr.Instance.GetMagicEffectData(magicID);

        RegisterMagic(magicData);
    }

    /// <summary>
    /// Registers the clips of every non-empty effect field: start, sprint, hit and buff.
    /// </summary>
    public static void RegisterMagic(MagicEffectDataJson magicData)
    {
        if (magicData == null)
        {
            return;
        }

        if (magicData.startEffect != string.Empty)
        {
            RegistEffect(magicData.startEffect);
        }

        if (magicData.sprintEffect != string.Empty)
        {
            RegistEffect(magicData.sprintEffect);
        }

        if (magicData.hitEffect != string.Empty)
        {
            RegistEffect(magicData.hitEffect);
        }

        if (magicData.buffEffect != string.Empty)
        {
            RegistEffect(magicData.buffEffect);
        }
    }

    /// <summary>
    /// Needs the compose data to be loaded; a missing compose is logged and nothing is registered.
    /// </summary>
    public static void RegistEffect(string effectName)
    {
        UFXComposeInternal effectData = MagicResMgr.Instance.GetUFXCompose(effectName);
        if (effectData == null)
        {
            Debug.LogWarning("effectData == null " + effectName);
            return;
        }
        // Sound clips go to the audio loader and all other clips to the object loader. Nothing is
        // registered when loading from Resources. Fx clips are also queued for pre-play.
        for (int i = 0; i < effectData.clips.Length; i++)
        {
            if (effectData.clips[i].type == ClipType.Sound)
            {
                if (UFXResManager.LoadByState == UFXResManager.LoadBy.ResourcesLoad)
                {
                }
                else
                {
                    GameAudioLoader.Instance.register(effectData.clips[i].fileName);
                }
            }
            else
            {
                if (UFXResManager.LoadByState == UFXResManager.LoadBy.ResourcesLoad)
                {
                }
                else
                {
                    UFXObjectLoader.Instance.register(effectData.clips[i].fileName);
                }
                if (effectData.clips[i].type == ClipType.Fx)
                {
                    UFXObjectLoader.Instance.AddPrePlayUFX(effectData.clips[i].fileName);
                }
            }
        }
    }
    #endregion
    #endregion


}
