/*
 * Plays a skill cast on the caster itself: the start, sprint and hit effects run in turn, each
 * skipped when its name is empty and awaited through its end callback. The hit effect targets the
 * caster, and its hit tag applies DoHitTarget to the caster. SkillEnd comes after the hit stage,
 * followed by the wait for the end-UFX callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MagicSelf:MagicTypeHandler
{
	public MagicSelf(IChaControl cha):base(cha)
	{
	}
	
	protected override void V_PlayMagicStep(MonoBehaviour monoBehavior)
	{
		monoBehavior.StartCoroutine(PlaySelfMagic());
	}
	
	
	public override bool IsTargetNeeded(MagicEffectDataJson magicData)
	{
		return false;
	}
	
	
	protected override void ReadCustomParam(string customParamStr)
	{
		
	}
	
	
	IEnumerator PlaySelfMagic()
	{
		
		//magic startEffectEffect
		if(curMagicData.startEffect!=string.Empty)
		{
			UFXPlayer ufxPlayer=AddUFXPlayer(curMagicData.startEffect,true);
			LinkEndEffectCB(ufxPlayer);
			PlayUFX(ufxPlayer,curMagicData.startEffect);
			
			yield return myMonoBehavior.StartCoroutine(WaitForEndEffectCB());
		}
		
		//magic startSprintUFX
		if(curMagicData.sprintEffect!=string.Empty)
		{
			UFXPlayer ufxPlayer=AddUFXPlayer(curMagicData.sprintEffect,true);
			LinkEndEffectCB(ufxPlayer);
			PlayUFX(ufxPlayer,curMagicData.sprintEffect);
			
			yield return myMonoBehavior.StartCoroutine(WaitForEndEffectCB());
		}
		
		//magic hitUFX
		if(curMagicData.hitEffect!=string.Empty)
		{
			UFXPlayer ufxPlayer=AddUFXPlayer(curMagicData.hitEffect,false);
			// The caster is its own target, so the hit effect is linked to it.
			AddTarget(chaControl);
			
			LinkTargets(ufxPlayer);
			LinkHitTagCB(ufxPlayer);
			LinkEndEffectCB(ufxPlayer);
			LinkEndUFXCB(ufxPlayer);
			PlayUFX(ufxPlayer,curMagicData.hitEffect);
			
			yield return myMonoBehavior.StartCoroutine(WaitForEndEffectCB());
		}
		
		chaControl.SkillEnd();
		
		yield return myMonoBehavior.StartCoroutine(WaitForEndUFXCB());
	}
	

	protected override void HitTagCB(GameObject ufxPlayerObj)
	{
		// Returns early if there is no caster, so there is nothing to hit.
		if(chaControl==null) return;

		DoHitTarget(chaControl);
	}
}
