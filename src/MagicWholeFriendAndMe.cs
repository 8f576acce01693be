/*
 * Plays a skill on the caster's whole side. The friend list is fetched once when the coroutine
 * starts and used for all three phases. Since LinkTargets empties targetList, the friends are
 * added again before the start, sprint and hit effects each get their transforms. Each phase waits
 * on its end-effect signal; then the skill ends and the coroutine waits until the hit effect
 * reports it is fully done. On the hit tag, each living friend receives HurtMe with the skill data
 * and then the buff effect, without going through DoHitTarget.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MagicWholeFriendAndMe : MagicTypeHandler
{
    private List<IChaControl> friendTargetsList;

    public MagicWholeFriendAndMe(IChaControl cha) : base(cha)
    {
    }

    protected override void V_PlayMagicStep(MonoBehaviour monoBehavior)
    {
        monoBehavior.StartCoroutine(PlayWholeFriendAndMeMagic());
    }

    public override bool IsTargetNeeded(MagicEffectDataJson magicData)
    {
        return false;
    }

    protected override void ReadCustomParam(string customParamStr)
    {
    }

    private IEnumerator PlayWholeFriendAndMeMagic()
    {
        // Fetched before any effect plays and not re-read later in the cast; HitTagCB skips anyone
        // who is dead by the time the hit tag fires.
        friendTargetsList = SceneChaMgr.GetFriendTargets(chaControl.Legion, false);

        if (curMagicData.startEffect != string.Empty)
        {
            UFXPlayer ufxPlayer = AddUFXPlayer(curMagicData.startEffect, true);

            for (int i = 0; i < friendTargetsList.Count; i++)
            {
                AddTarget(friendTargetsList[i]);
            }
            LinkTargets(ufxPlayer);

            LinkEndEffectCB(ufxPlayer);
            PlayUFX(ufxPlayer, curMagicData.startEffect);
            yield return myMonoBehavior.StartCoroutine(WaitForEndEffectCB());
        }

        if (curMagicData.sprintEffect != string.Empty)
        {
            UFXPlayer ufxPlayer = AddUFXPlayer(curMagicData.sprintEffect, true);

            for (int i = 0; i < friendTargetsList.Count; i++)
            {
                AddTarget(friendTargetsList[i]);
            }
            LinkTargets(ufxPlayer);

            LinkEndEffectCB(ufxPlayer);
            PlayUFX(ufxPlayer, curMagicData.sprintEffect);
            yield return myMonoBehavior.StartCoroutine(WaitForEndEffectCB());
        }

        if (curMagicData.hitEffect != string.Empty)
        {
            UFXPlayer ufxPlayer = AddUFXPlayer(curMagicData.hitEffect, false);

            for (int i = 0; i < friendTargetsList.Count; i++)
            {
                AddTarget(friendTargetsList[i]);
            }
            LinkTargets(ufxPlayer);

            LinkHitTagCB(ufxPlayer);
            LinkEndEffectCB(ufxPlayer);
            LinkEndUFXCB(ufxPlayer);
            PlayUFX(ufxPlayer, curMagicData.hitEffect);

            yield return myMonoBehavior.StartCoroutine(WaitForEndEffectCB());
        }

        chaControl.SkillEnd();

        // If hitEffect is empty, nothing linked EndUFXCB, so this wait ends only through the
        // timeout.
        yield return myMonoBehavior.StartCoroutine(WaitForEndUFXCB());
    }

    protected override void HitTagCB(GameObject ufxPlayerObj)
    {
        if (chaControl == null)
            return;

        if (friendTargetsList == null)
            return;

        // Unlike DoHitTarget, this path shows no shared hit visual and plays the buff only when
        // the magic names a buff effect, not for skill buff times.
        if (curSkillData != null)
        {
            for (int i = 0; i < friendTargetsList.Count; i++)
            {
                if (friendTargetsList[i] != null && !friendTargetsList[i].IsDead)
                    friendTargetsList[i].HurtMe(chaControl, friendTargetsList[i].MyTrans.position - chaControl.MyTrans.position, curSkillData, false);
            }
        }

        if (curMagicData != null && curMagicData.buffEffect != string.Empty)
        {
            for (int i = 0; i < friendTargetsList.Count; i++)
            {
                if (friendTargetsList[i] != null && !friendTargetsList[i].IsDead)
                    friendTargetsList[i].MyMagicPlayer.PlayBuffEffect(curSkillData, curMagicData.buffEffect);
            }
        }
    }

    protected override void V_EndUFXCB()
    {
        if (friendTargetsList != null)
        {
            friendTargetsList.Clear();
        }
    }
}
