/*
 * Plays a skill that strikes every enemy at once. The start and sprint effects play one after
 * another, each awaited on its end-effect signal. The hit effect receives the transforms of every
 * enemy from SceneChaMgr, and its hit tag runs DoHitTarget on each character in that same list.
 * After the hit effect signals its skill end, the caster's skill ends. The final wait runs as a
 * separate coroutine, so this one finishes without waiting for the effect to be fully done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MagicWholeEnemy : MagicTypeHandler
{
    private List<IChaControl> enemyTargets;

    public MagicWholeEnemy(IChaControl cha) : base(cha)
    {
    }

    protected override void V_PlayMagicStep(MonoBehaviour monoBehavior)
    {
        monoBehavior.StartCoroutine(PlayWholeEnemyMagic());
    }

    public override bool IsTargetNeeded(MagicEffectDataJson magicData)
    {
        return false;
    }

    protected override void ReadCustomParam(string customParamStr)
    {
    }

    private IEnumerator PlayWholeEnemyMagic()
    {
        if (curMagicData.startEffect != string.Empty)
        {
            UFXPlayer ufxPlayer = AddUFXPlayer(curMagicData.startEffect, true);
            LinkEndEffectCB(ufxPlayer);
            PlayUFX(ufxPlayer, curMagicData.startEffect);
            yield return myMonoBehavior.StartCoroutine(WaitForEndEffectCB());
        }

        if (curMagicData.sprintEffect != string.Empty)
        {
            UFXPlayer ufxPlayer = AddUFXPlayer(curMagicData.sprintEffect, true);
            LinkEndEffectCB(ufxPlayer);
            PlayUFX(ufxPlayer, curMagicData.sprintEffect);
            yield return myMonoBehavior.StartCoroutine(WaitForEndEffectCB());
        }

        if (curMagicData.hitEffect != string.Empty)
        {
            UFXPlayer ufxPlayer = AddUFXPlayer(curMagicData.hitEffect, false);

            // Kept in a field because HitTagCB needs the same characters when the hit tag fires;
            // LinkTargets only passes their transforms on.
            enemyTargets = SceneChaMgr.GetEnemyTargets(chaControl.Legion, true);
            for (int i = 0; i < enemyTargets.Count; i++)
            {
                AddTarget(enemyTargets[i]);
            }
            LinkTargets(ufxPlayer);

            LinkHitTagCB(ufxPlayer);
            LinkEndEffectCB(ufxPlayer);
            LinkEndUFXCB(ufxPlayer);
            PlayUFX(ufxPlayer, curMagicData.hitEffect);
            yield return myMonoBehavior.StartCoroutine(WaitForEndEffectCB());
        }

        chaControl.SkillEnd();
        myMonoBehavior.StartCoroutine(WaitForEndUFXCB());
    }

    protected override void HitTagCB(GameObject ufxPlayerObj)
    {
        if (enemyTargets == null)
            return;

        for (int i = 0; i < enemyTargets.Count; i++)
        {
            DoHitTarget(enemyTargets[i]);
        }
    }

    protected override void V_EndUFXCB()
    {
        if (enemyTargets != null)
        {
            enemyTargets.Clear();
        }
    }
}
