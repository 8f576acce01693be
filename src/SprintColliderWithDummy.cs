/*
 * Plays a dash in which a dummy model does the moving while the real character is hidden. A
 * collider note is registered first, and the sprint and hit effects carry its UID so their
 * collisions reach DoHitTarget, which always adds the shared hit visual. The hit effect is
 * detached at the character's position and given a dummy of the character's model. Once it signals
 * its skill end, the character is shown again and optionally turned 180 degrees. The skill then
 * ends while the final wait runs as its own coroutine.
 */
using System.Collections;

public class SprintColliderWithDummy : MagicTypeHandler
{
    bool isSingleTargetNeeded = false;
    bool isTurnBackward = false;
    bool isPlayRunAnim = false;

    public SprintColliderWithDummy(IChaControl cha) : base(cha)
    {
    }

    protected override void V_PlayMagicStep(UnityEngine.MonoBehaviour monoBehavior)
    {
        monoBehavior.StartCoroutine(PlaySprintMagic());
    }

    public override bool IsTargetNeeded(MagicEffectDataJson magicData)
    {
        if (magicData.customParamStr == string.Empty)
            return false;

        // Only the first field decides whether a single target is needed, and the result is also
        // stored in isSingleTargetNeeded.
        string[] paramString = magicData.customParamStr.Split('_');
        if (paramString.Length > 0)
        {
            isSingleTargetNeeded = bool.Parse(paramString[0]);
        }
        return isSingleTargetNeeded;
    }

    //sin_turnback_runanim
    protected override void ReadCustomParam(string customParamStr)
    {
        if (customParamStr == string.Empty)
            return;

        // Fields split on '_' in the order single target, turn back, run animation, so
        // "true_false_true" gives true, false and true. Missing trailing fields keep their current
        // values, and bool.Parse throws on text that is not true or false.
        string[] paramString = customParamStr.Split('_');
        int paramStringLength = paramString.Length;
        if (paramStringLength > 0)
        {
            isSingleTargetNeeded = bool.Parse(paramString[0]);
        }
        if (paramStringLength > 1)
        {
            isTurnBackward = bool.Parse(paramString[1]);
        }
        if (paramStringLength > 2)
        {
            isPlayRunAnim = bool.Parse(paramString[2]);
        }
    }

    private IEnumerator PlaySprintMagic()
    {
        SetMagicColliderNote(false);

        if (curMagicData.startEffect != string.Empty)
        {
            UFXPlayer ufxPlayer = AddUFXPlayer(curMagicData.startEffect, true);

            LinkEndEffectCB(ufxPlayer);
            PlayUFX(ufxPlayer, curMagicData.startEffect);
            yield return myMonoBehavior.StartCoroutine(WaitForEndEffectCB());
        }

        if (curMagicData.sprintEffect != string.Empty)
        {
            UFXPlayer ufxPlayer = AddUFXPlayer(curMagicData.sprintEffect, false);

            ufxPlayer.SetDamageInfo(colliderNoteUID.ToString(), LayerDefines.MagicLayer);

            LinkEndEffectCB(ufxPlayer);
            PlayUFX(ufxPlayer, curMagicData.sprintEffect);
            yield return myMonoBehavior.StartCoroutine(WaitForEndEffectCB());
        }

        if (curMagicData.hitEffect != string.Empty)
        {
            UFXPlayer ufxPlayer = AddUFXPlayer(curMagicData.hitEffect, false);
            ufxPlayer.ThisTransform.position = chaControl.MyTrans.position;
            // Unparenting leaves the effect where the character stood instead of following it, and
            // the effect becomes its own magic user.
            ufxPlayer.ThisTransform.parent = null;
            ufxPlayer.magicUser = ufxPlayer.ThisGameObj;

            ufxPlayer.SetDamageInfo(colliderNoteUID.ToString(), LayerDefines.MagicLayer);

            ModelDummyPack chaModelDummyPack = GetModelDummyPack(chaControl.CurModelObj, isPlayRunAnim);
            ufxPlayer.modelDummyPacks = new ModelDummyPack[] { chaModelDummyPack };
            chaControl.Hide(true);

            LinkEndEffectCB(ufxPlayer);
            LinkEndUFXCB(ufxPlayer);
            PlayUFX(ufxPlayer, curMagicData.hitEffect);
            yield return myMonoBehavior.StartCoroutine(WaitForEndEffectCB());
        }

        chaControl.Hide(false);

        if (isTurnBackward)
        {
            chaControl.MyTrans.Rotate(new UnityEngine.Vector3(0.0f, 180.0f, 0.0f));
        }
        chaControl.SkillEnd();
        myMonoBehavior.StartCoroutine(WaitForEndUFXCB());
    }

    protected override void DoHitTarget(IChaControl targetCha)
    {
        curMagicData.needOtherHit = true;
        base.DoHitTarget(targetCha);
    }

    protected override void V_EndUFXCB()
    {
        MagicColliderNoteMgr.Instance.RemoveMagicColliderNote(colliderNoteUID);
        // Showing the character here too keeps it visible when the cast is cut short by Stop or a
        // timeout.
        chaControl.Hide(false);
    }
}
