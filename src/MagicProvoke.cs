/*
 * Plays a provoke skill: each affected enemy has BeenProvoke called with the caster, may get the
 * buff, and is hurt when skill data exists. The start, sprint and hit effects run in turn. The hit
 * stage either carries the UID of an enemy-side collider note or, without a collider, links every
 * current enemy as a target and provokes them all on the hit tag. The caster can also buff itself
 * on the hit tag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MagicProvoke:MagicTypeHandler
{
    private List<IChaControl> provokeList;
    private bool bBuffForSelf;
    private bool bBuffForEnemy;
    private bool bUseCollider;

	public MagicProvoke(IChaControl cha):base(cha)
	{	
	}
	
	protected override void V_PlayMagicStep(MonoBehaviour monoBehavior)
	{
		monoBehavior.StartCoroutine(PlayProvokeMagic());		
	}
		

	public override bool IsTargetNeeded(MagicEffectDataJson magicData)
	{
        return false;
	}
	
	
	protected override void ReadCustomParam(string customParamStr)
	{
        if (customParamStr == string.Empty) return;

        // The string holds three positional flags: "true_false_true" buffs the caster, skips the
        // enemy buff and uses a collider. Missing tokens leave their flags unchanged, and
        // bool.Parse throws on any other word.
        string[] strsTemp = customParamStr.Split("_"[0]);
        if (strsTemp.Length > 0) bBuffForSelf = bool.Parse(strsTemp[0]);
        if (strsTemp.Length > 1) bBuffForEnemy = bool.Parse(strsTemp[1]);
        if (strsTemp.Length > 2) bUseCollider = bool.Parse(strsTemp[2]);
	}
	
    IEnumerator PlayProvokeMagic()
    {
        // The collider note is registered only in collider mode, and V_EndUFXCB removes it only in
        // that mode too.
        if (bUseCollider) SetMagicColliderNote(false);

        //magic startEffectEffect
        if (curMagicData.startEffect != string.Empty)
        {
            UFXPlayer ufxPlayer = AddUFXPlayer(curMagicData.startEffect, true);
            LinkEndEffectCB(ufxPlayer);
            PlayUFX(ufxPlayer, curMagicData.startEffect);

            yield return myMonoBehavior.StartCoroutine(WaitForEndEffectCB());
        }

        //magic startSprintUFX
        if (curMagicData.sprintEffect != string.Empty)
        {
            UFXPlayer ufxPlayer = AddUFXPlayer(curMagicData.sprintEffect, true);
            LinkEndEffectCB(ufxPlayer);
            PlayUFX(ufxPlayer, curMagicData.sprintEffect);

            yield return myMonoBehavior.StartCoroutine(WaitForEndEffectCB());
        }

        //magic hitUFX
        if (curMagicData.hitEffect != string.Empty)
        {
            UFXPlayer ufxPlayer = AddUFXPlayer(curMagicData.hitEffect, true);

            if (bUseCollider)
            {
                ufxPlayer.SetDamageInfo(colliderNoteUID.ToString(), LayerDefines.MagicLayer);
            }
            else
            {
                provokeList = SceneChaMgr.GetEnemyTargets(chaControl.Legion, false);

                for (int i = 0; i < provokeList.Count; i++)
                {
                    AddTarget(provokeList[i]);
                }

                LinkTargets(ufxPlayer);
            }

            LinkHitTagCB(ufxPlayer);
            LinkEndEffectCB(ufxPlayer);
            LinkEndUFXCB(ufxPlayer);
            PlayUFX(ufxPlayer, curMagicData.hitEffect);

            yield return myMonoBehavior.StartCoroutine(WaitForEndEffectCB());
        }

        chaControl.SkillEnd();

        yield return myMonoBehavior.StartCoroutine(WaitForEndUFXCB());
    }

    protected override void HitTagCB(GameObject ufxPlayerObj)
    {
        if (curMagicData.buffEffect != string.Empty && bBuffForSelf)
        {
            chaControl.MyMagicPlayer.PlayBuffEffect(curSkillData, curMagicData.buffEffect);
        }

        // Only the direct-target path provokes enemies from this callback; in collider mode
        // provokeList is not filled by this cast.
        if (!bUseCollider && provokeList != null)
        {
            for (int i = 0; i < provokeList.Count; i++)
            {
                DoHitTarget(provokeList[i]);
            }
        }
    }

    protected override void DoHitTarget(IChaControl targetCha)
    {
        // Missing or dead targets are skipped before anything is applied.
        if (targetCha == null || targetCha!=null && targetCha.IsDead ) return;

        targetCha.BeenProvoke(chaControl);
        if (bBuffForEnemy) targetCha.MyMagicPlayer.PlayBuffEffect(curSkillData, curMagicData.buffEffect);

        if (curSkillData != null) targetCha.HurtMe(chaControl, targetCha.MyTrans.position - chaControl.MyTrans.position, curSkillData, false);
    }

	protected override void V_EndUFXCB()
	{
        if (bUseCollider) MagicColliderNoteMgr.Instance.RemoveMagicColliderNote(colliderNoteUID);

        // Emptied so a later hit tag finds no enemies left over from this cast.
        if (provokeList != null) provokeList.Clear();
	}

}
