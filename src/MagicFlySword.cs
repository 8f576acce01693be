/*
 * Plays a volley of flying swords, each aimed at a randomly chosen enemy or ally, or at a
 * temporary fake target object when none exist. After the start effect, SkillEnd releases the
 * caster while the swords keep firing at atkIntervalTime spacing. AddTarget also records every
 * target, so a hit tag can map the effect's first target transform back to its character. The
 * end-UFX callback clears those records and destroys the fake targets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MagicFlySword:MagicTypeHandler
{
	private int atkTimes=4;
	private float atkIntervalTime=0.1f;
	private bool bIsTargetEnemy = true;

	protected List<IChaControl> recordedTargetList=new List<IChaControl>();
	protected List<IChaControl> fakeTargetList = new List<IChaControl>();
	
	public MagicFlySword(IChaControl cha):base(cha)
	{
	}
	
	protected override void V_PlayMagicStep(MonoBehaviour monoBehavior)
	{
		monoBehavior.StartCoroutine(PlayFlySwordMagic());
	}
	
	public override bool IsTargetNeeded(MagicEffectDataJson magicData)
	{
		return false;
	}
	
	
	protected override void ReadCustomParam(string customParamStr)
	{
		if(customParamStr==string.Empty) return;

		// Failed TryParse calls overwrite the defaults rather than keep them: "6_x" gives atkTimes
		// 6 and atkIntervalTime 0, and a bad third token makes bIsTargetEnemy false.
		string[] strsTemp=customParamStr.Split("_"[0]);
		if(strsTemp.Length>0) int.TryParse(strsTemp[0],out atkTimes);
		if(strsTemp.Length>1) float.TryParse(strsTemp[1],out atkIntervalTime);
		if(strsTemp.Length>2) bool.TryParse(strsTemp[2], out bIsTargetEnemy);
	}
	
	
	IEnumerator PlayFlySwordMagic()
	{
		if(curMagicData.startEffect!=string.Empty)
		{
			UFXPlayer ufxPlayer=AddUFXPlayer(curMagicData.startEffect,true);
			LinkEndEffectCB(ufxPlayer);
			PlayUFX(ufxPlayer,curMagicData.startEffect);
			
			yield return myMonoBehavior.StartCoroutine(WaitForEndEffectCB());
		}

		chaControl.SkillEnd();
		
		if(curMagicData.hitEffect!=string.Empty)
		{
			UFXPlayer ufxPlayer=null;
			IChaControl target=null;

			for(int i=0;i<atkTimes;i++)
			{
				target=RandChooseTarget();
                if (target != null)
                {
                    AddTarget(target);

                    ufxPlayer = AddUFXPlayer(curMagicData.hitEffect, false);
                    LinkTargets(ufxPlayer);
                    LinkHitTagCB(ufxPlayer);
                    LinkEndEffectCB(ufxPlayer);
                    PlayUFX(ufxPlayer, curMagicData.hitEffect);

                    // Only the last sword links the end-UFX callback.
                    if (i == atkTimes - 1)
                    {
                        LinkEndUFXCB(ufxPlayer);
                    }

                    yield return new WaitForSeconds(atkIntervalTime);
                }
			}
		}//end if(curMagicData.hitEffect!=string.Empty)

		yield return myMonoBehavior.StartCoroutine(WaitForEndEffectCB());
		
        yield return myMonoBehavior.StartCoroutine(WaitForEndUFXCB());
	}

	protected override void AddTarget(IChaControl target)
	{
		targetList.Add(target);
		recordedTargetList.Add(target);
	}

	
	protected override void HitTagCB(GameObject ufxPlayerObj)
	{
		if(chaControl==null) return;
		
		UFXPlayer ufxPlayerJs=ufxPlayerObj.GetComponent<UFXPlayer>();
		if(ufxPlayerJs==null) return;

		Transform tfTarget=null;

		if(ufxPlayerJs.targets!=null && ufxPlayerJs.targets.Length>0)
		{
			tfTarget=ufxPlayerJs.targets[0];
		}
		
		if(tfTarget==null) return;
		
		IChaControl cha=null;
		// This is a linear search by transform; if no recorded character matches, cha stays null
		// when it is passed on.
		for(int i=0;i<recordedTargetList.Count;i++)
		{
			if(recordedTargetList[i].MyTrans==tfTarget)
			{
				cha=recordedTargetList[i];
				break;
			}
		}
		
		DoHitTarget(cha);
	}

	IChaControl RandChooseTarget()
	{
		IChaControl target=null;
        List<IChaControl> chaList = bIsTargetEnemy ? SceneChaMgr.GetEnemyTargets(chaControl.Legion, false) : SceneChaMgr.GetFriendTargets(chaControl.Legion, false);

        if (chaList.Count > 0)
        {
			// Random.Range with ints excludes the upper bound, so the index lies in 0..Count-1.
			int randIndex=Random.Range(0,chaList.Count);
            target = chaList[randIndex];
        }
        else
        {
        	// With nobody to aim at, a fake target is made at the camera spot plus a random offset
        	// of up to 3.5 on x and 5 on z, so the sword still has somewhere to fly. It is tracked
        	// so V_EndUFXCB can destroy it.
        	GameObject tempGO=new GameObject("fakeTarget");
			tempGO.transform.position=StateControl.CameraSpot.position + new Vector3(Random.Range(-3.5f,3.5f),0f,Random.Range(-5f,5f));
        	target=tempGO.AddComponent<ItemControl>();
        	fakeTargetList.Add(target);
        }
		
		return target;
	}

	protected override void V_EndUFXCB()
	{
		recordedTargetList.Clear();

		for(int i=0;i<fakeTargetList.Count;i++)
		{
			Object.Destroy(fakeTargetList[i].MyGameObj);
		}
		fakeTargetList.Clear();
	}
}
