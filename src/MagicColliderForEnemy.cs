/*
 * Plays a three-stage spell whose later stages deal damage through a registered magic collider
 * note. The coroutine runs the start, sprint and hit effects in that order. It skips any effect
 * whose name is empty and waits for each effect's end callback before moving on. SkillEnd follows
 * the hit stage, and the final end-UFX callback removes the collider note and clears the target
 * state. Characters gathered into tempTargetList are struck together when a hit tag fires. Virtual
 * hooks pick the collider side and the target source, so a subclass can aim the same flow at
 * allies.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MagicColliderForEnemy:MagicTypeHandler
{
	private IChaControl targetEnemy;
	private bool isSingleTargetNeeded=false;
	private bool isAllTargetNeeded=false;
	/// <summary>
	/// Characters to strike on the next hit tag; HitTagCB empties it after striking them, and
	/// V_EndUFXCB clears it when the cast ends.
	/// </summary>
	private List<IChaControl> tempTargetList=new List<IChaControl>();

	protected List<string> magicStepList = new List<string>();


	public MagicColliderForEnemy(IChaControl cha):base(cha)
	{}


	protected override void V_PlayMagicStep(MonoBehaviour monoBehavior)
	{
		monoBehavior.StartCoroutine(PlayColliderForTargetMagic());
	}

	public override bool IsTargetNeeded(MagicEffectDataJson magicData)
	{
		if(magicData.customParamStr==string.Empty) return false;

		// Only the first '_'-separated token is read here, so "true_false" sets
		// isSingleTargetNeeded to true, and the flag stays set on the object afterwards;
		// bool.Parse throws on any token other than true or false.
		string[] strsTemp=magicData.customParamStr.Split("_"[0]);
		if(strsTemp.Length>0) isSingleTargetNeeded=bool.Parse(strsTemp[0]);

		return isSingleTargetNeeded;
	}

	protected override void ReadCustomParam(string customParamStr)
	{
		if(customParamStr==string.Empty) return;

		string[] strsTemp=customParamStr.Split("_"[0]);
		// Both flags need two tokens, so a one-token string such as "true" returns here and leaves
		// both flags as they were.
		if(strsTemp.Length<2) return;

		isSingleTargetNeeded=bool.Parse(strsTemp[0]);
		isAllTargetNeeded=bool.Parse(strsTemp[1]);
	}


	protected IEnumerator PlayColliderForTargetMagic()
	{
		RegisterMagicColliderNote();

		//magic startEffect
		if(curMagicData.startEffect!=string.Empty)
		{
			UFXPlayer ufxPlayer=AddUFXPlayer(curMagicData.startEffect,true);

			//set target
			if(isSingleTargetNeeded)
			{
				targetEnemy=GetSingleTarget();

				tempTargetList.Add(targetEnemy);
				AddTarget(targetEnemy);
				LinkTargets(ufxPlayer);
			}

			LinkHitTagCB(ufxPlayer);
			LinkEndEffectCB(ufxPlayer);
			PlayUFX(ufxPlayer,curMagicData.startEffect);

			yield return myMonoBehavior.StartCoroutine(WaitForEndEffectCB());
		}

		//magic startSprintUFX
		if(curMagicData.sprintEffect!=string.Empty)
		{
			UFXPlayer ufxPlayer=AddUFXPlayer(curMagicData.sprintEffect,true);
            ufxPlayer.SetDamageInfo(colliderNoteUID.ToString(), LayerDefines.MagicLayer);

			LinkEndEffectCB(ufxPlayer);
			PlayUFX(ufxPlayer,curMagicData.sprintEffect);

			yield return myMonoBehavior.StartCoroutine(WaitForEndEffectCB());
		}

		//magic hitUFX
		if(curMagicData.hitEffect!=string.Empty)
		{
			UFXPlayer ufxPlayer=AddUFXPlayer(curMagicData.hitEffect,false);
            ufxPlayer.SetDamageInfo(colliderNoteUID.ToString(), LayerDefines.MagicLayer);

			if(isAllTargetNeeded)
			{
				// All-target mode replaces tempTargetList with the list returned by GetAllTargets
				// instead of adding to it.
				tempTargetList=GetAllTargets();

				for(int i=0;i<tempTargetList.Count;i++)
				{
					AddTarget(tempTargetList[i]);
				}

				LinkTargets(ufxPlayer);
			}
			else if(isSingleTargetNeeded)
			{
                tempTargetList.Add(chaControl.AttackTarget);
				AddTarget(chaControl.AttackTarget);
				LinkTargets(ufxPlayer);
			}


			LinkHitTagCB(ufxPlayer);
			LinkEndEffectCB(ufxPlayer);
			LinkEndUFXCB(ufxPlayer);
			PlayUFX(ufxPlayer,curMagicData.hitEffect);

			yield return myMonoBehavior.StartCoroutine(WaitForEndEffectCB());
		}//end magic hitUFX

		chaControl.SkillEnd();

        yield return myMonoBehavior.StartCoroutine(WaitForEndUFXCB());
	}
	

	protected override void V_EndUFXCB()
	{
		MagicColliderNoteMgr.Instance.RemoveMagicColliderNote(colliderNoteUID);
		
		targetEnemy=null;
		tempTargetList.Clear();
	}


	protected override void HitTagCB(GameObject ufxPlayerObj)
	{
		if(tempTargetList.Count>0)
		{
			for(int i=0;i<tempTargetList.Count;i++)
			{
				DoHitTarget(tempTargetList[i]);
			}
			tempTargetList.Clear();
		}
	}

	protected override void DoHitTarget(IChaControl targetCha)
	{		
		curMagicData.needOtherHit=true;
		base.DoHitTarget(targetCha); 
	}

	
	protected virtual void RegisterMagicColliderNote()
	{
		SetMagicColliderNote(false);
	}

	protected virtual IChaControl GetSingleTarget()
	{
		return GetChaOneEnemyTarget();
	}

	protected virtual List<IChaControl> GetAllTargets()
	{
		return SceneChaMgr.GetEnemyTargets(chaControl.Legion,false);
	}

}
