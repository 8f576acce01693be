/*
 * Plays a quick combo on the current attack target while movement is locked. Each non-empty effect
 * among start, sprint and hit becomes one strike, and the strikes are spaced by a delay derived
 * from attack speed. The combo stops early if the character enters the Skill action or loses a
 * live target. Each hit tag hurts whatever AttackTarget is set at that moment.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MagicCritAttack:MagicTypeHandler
{
	protected List<string> magicStepList=new List<string>();
	
	public MagicCritAttack(IChaControl cha):base(cha)
	{
	}
	
	protected override void V_PlayMagicStep(MonoBehaviour monoBehavior)
	{
		monoBehavior.StartCoroutine(PlayCritAtkMagic());
	}
	
	public override bool IsTargetNeeded(MagicEffectDataJson magicData)
	{
		return true;
	}
	
	
	protected override void ReadCustomParam(string customParamStr)
	{
		
	}
	
	
	IEnumerator PlayCritAtkMagic()
	{
		// Example: ASpd 1.5 gives 0.4995 s between strikes, while ASpd 0.9 gives 0.2997 s, which
		// is raised to the 0.35 s floor.
		float waitTime=chaControl.CurAttri.ASpd * 0.333f;
		if(waitTime<0.35f) waitTime=0.35f;
		
		chaControl.EnableMove=false;
		
		magicStepList.Clear();
		if(curMagicData.startEffect!=string.Empty) magicStepList.Add(curMagicData.startEffect);
		if(curMagicData.sprintEffect!=string.Empty) magicStepList.Add(curMagicData.sprintEffect);
		if(curMagicData.hitEffect!=string.Empty) magicStepList.Add(curMagicData.hitEffect);
		
		for(int i=0;i<magicStepList.Count;i++)
		{
			if(chaControl.ActionNow==ChaAction.Skill)
			{
				chaControl.EnableMove=true;
				Stop();
				yield break;
			}

			if(chaControl.AttackTarget==null || chaControl.AttackTarget.IsDead)
			{
				// Movement is restored before each early exit, because it was locked at the start.
				chaControl.EnableMove=true;
				Stop();
				yield break;
			}

			chaControl.LookAt(chaControl.AttackTarget.MyTrans);
			UFXPlayer ufxPlayer=AddUFXPlayer(magicStepList[i],false);
			AddTarget(chaControl.AttackTarget);
			LinkTargets(ufxPlayer);
			LinkHitTagCB(ufxPlayer);
			LinkEndEffectCB(ufxPlayer);
			// Only the last strike links the end-UFX callback that is awaited at the end.
			if(i==magicStepList.Count-1) LinkEndUFXCB(ufxPlayer);
			PlayUFX(ufxPlayer,magicStepList[i]);
			
			yield return new WaitForSeconds(waitTime);
		}
		
		yield return myMonoBehavior.StartCoroutine(WaitForEndEffectCB());
		
		chaControl.EnableMove=true;
		
		yield return myMonoBehavior.StartCoroutine(WaitForEndUFXCB());
		
	}


	protected override void HitTagCB(GameObject ufxPlayerObj)
	{
		if(chaControl==null) return;

		if(chaControl.AttackTarget!=null)
		{
            if (curMagicData.needOtherHit) chaControl.AttackTarget.PlayHitEffect();
            chaControl.AttackTarget.HurtMe(chaControl, chaControl.AttackTarget.MyTrans.position - chaControl.MyTrans.position, null, true);
		}
	}
	


}
