/*
 * Plays the start, sprint and hit effects in turn, skipping empty names and waiting on each
 * effect's end callback, then ends the skill. One enemy target is chosen only when the hit effect
 * starts, and the hit tag applies DoHitTarget to that stored target. The end-UFX callback clears
 * the target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MagicOneEnemy:MagicTypeHandler
{
	private IChaControl targetEnemy;
	
	public MagicOneEnemy(IChaControl cha):base(cha)
	{
	}
	
	protected override void V_PlayMagicStep(MonoBehaviour monoBehavior)
	{
		monoBehavior.StartCoroutine(PlayAttackOneMagic());
	}
	
	
	public override bool IsTargetNeeded(MagicEffectDataJson magicData)
	{
		return true;
	}
	
	
	protected override void ReadCustomParam(string customParamStr)
	{
		
	}
	
	
	IEnumerator PlayAttackOneMagic()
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
			UFXPlayer ufxPlayer=AddUFXPlayer(curMagicData.sprintEffect,false);
			LinkEndEffectCB(ufxPlayer);
			PlayUFX(ufxPlayer,curMagicData.sprintEffect);
			
			yield return myMonoBehavior.StartCoroutine(WaitForEndEffectCB());
		}
		
		//magic hitUFX
		if(curMagicData.hitEffect!=string.Empty)
		{
			UFXPlayer ufxPlayer=AddUFXPlayer(curMagicData.hitEffect,false);
			// The target is picked at the hit stage, not at cast time, so it is whoever
			// GetChaOneEnemyTarget returns after the earlier effects finish.
			targetEnemy=GetChaOneEnemyTarget();
			AddTarget(targetEnemy);
			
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
		DoHitTarget(targetEnemy);
	}
	

	protected override void V_EndUFXCB()
	{
		// Cleared so the finished cast keeps no reference to its target.
		targetEnemy=null;
	}
}
