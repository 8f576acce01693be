/*
 * Plays a joint skill performed by the caster and, when coChaControl is set, a second character.
 * The start and hit effects are played on each of them. The sprint effect is a single detached
 * effect carrying both models' dummy packs and the damage UID of a collider note registered for
 * friends or enemies. Both characters stay hidden during the sprint and may turn around
 * afterwards. After SkillEnd, friend-mode skills can hand out a buff chosen by buffApplyTypeIndex,
 * and DoHitTarget either buffs and hurts allies or falls back to the base enemy hit. The end-UFX
 * callback removes the collider note and unhides both characters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class MagicCooperation : MagicTypeHandler
{
    private bool isSingleTargetNeeded=false;
    private bool isTurnBackward=false;
    private bool isPlayRunAnim=false;
    private bool isForFriend=false;
    private int buffApplyTypeIndex=0;

	
	public MagicCooperation(IChaControl cha):base(cha)
	{
	}
	
	protected override void V_PlayMagicStep(MonoBehaviour monoBehavior)
	{
		monoBehavior.StartCoroutine(PlayCooperationMagic());
	}
	
	
	public override bool IsTargetNeeded(MagicEffectDataJson magicData)
	{
        if (magicData.customParamStr == string.Empty) return false;

        string[] strsTemp = magicData.customParamStr.Split("_"[0]);
        if (strsTemp.Length > 0) isSingleTargetNeeded = bool.Parse(strsTemp[0]);

		return isSingleTargetNeeded;
	}


	protected override void ReadCustomParam(string customParamStr)
	{
        if (customParamStr == string.Empty) return;

        // Tokens are read by position, and a missing token leaves its field as it was:
        // "true_false_true_true_3" gives single target, no turn, run animation, friend mode and
        // buff index 3, while "true_false" changes only the first two. A failed int.TryParse on
        // the fifth token sets buffApplyTypeIndex to 0.
        string[] strsTemp = customParamStr.Split("_"[0]);
        int count = strsTemp.Length;

        if (count > 0) isSingleTargetNeeded = bool.Parse(strsTemp[0]);
        if (count > 1) isTurnBackward = bool.Parse(strsTemp [1]);
        if (count > 2) isPlayRunAnim = bool.Parse(strsTemp[2]);
        if (count > 3) isForFriend = bool.Parse(strsTemp[3]);
        if (count > 4) int.TryParse(strsTemp[4],out buffApplyTypeIndex);
	}


	IEnumerator PlayCooperationMagic()
	{
        SetMagicColliderNote(isForFriend);
		
		// Puts the partner into the Skill action for the length of the joint skill; SkillEnd is
		// later called on it as well.
		if(coChaControl!=null) coChaControl.ActionNow=ChaAction.Skill;
		
		//magic startEffect
		if(curMagicData.startEffect!=string.Empty)
		{
			UFXPlayer ufxPlayer=AddUFXPlayer(chaControl,curMagicData.startEffect,false);
			LinkEndEffectCB(ufxPlayer);
			PlayUFX(ufxPlayer,curMagicData.startEffect);
			
			if(coChaControl!=null)
			{
				UFXPlayer ufxPlayer2=AddUFXPlayer(coChaControl,curMagicData.startEffect,false);
				PlayUFX(ufxPlayer2,curMagicData.startEffect);
			}

			yield return myMonoBehavior.StartCoroutine(WaitForEndEffectCB());
		}
		
		//magic startSprintUFX
		if(curMagicData.sprintEffect!=string.Empty)
		{
			UFXPlayer ufxPlayer=AddUFXPlayer(curMagicData.sprintEffect,false);
			// The sprint effect is placed at the caster and detached from its parent, so it stays
			// where it is in the world while both characters are hidden.
			ufxPlayer.ThisTransform.position=chaControl.MyTrans.position;
			ufxPlayer.ThisTransform.parent=null;
			ufxPlayer.magicUser=ufxPlayer.ThisGameObj;
            ufxPlayer.SetDamageInfo(colliderNoteUID.ToString(), LayerDefines.MagicLayer);

			ModelDummyPack modelDummyPack=GetModelDummyPack(chaControl.CurModelObj,isPlayRunAnim);

			if(coChaControl!=null)
			{
				ModelDummyPack modelDummyPack2=GetModelDummyPack(coChaControl.CurModelObj,isPlayRunAnim);
				ufxPlayer.modelDummyPacks=new ModelDummyPack[2]{modelDummyPack,modelDummyPack2};
			}
			else
			{
				ufxPlayer.modelDummyPacks=new ModelDummyPack[1]{modelDummyPack};
			}

			chaControl.Hide(true);

			if(coChaControl!=null) coChaControl.Hide(true);
			
			LinkEndEffectCB(ufxPlayer);
			PlayUFX(ufxPlayer,curMagicData.sprintEffect);
			
			yield return myMonoBehavior.StartCoroutine(WaitForEndEffectCB());
		}
		
		// Both characters are unhidden unconditionally, so this also runs when the sprint stage
		// was skipped.
		chaControl.Hide(false);

		if(coChaControl!=null) coChaControl.Hide(false);

		if(isTurnBackward)
		{
			// Turns each character half a turn about the vertical axis before the hit stage.
			chaControl.MyTrans.Rotate(new Vector3(0f,180f,0f));

			if(coChaControl!=null) coChaControl.MyTrans.Rotate(new Vector3(0f,180f,0f));
		}
		
		//magic hitUFX
		if(curMagicData.hitEffect!=string.Empty)
		{
			UFXPlayer ufxPlayer=AddUFXPlayer(chaControl,curMagicData.hitEffect,false);
			LinkEndEffectCB(ufxPlayer);
			LinkEndUFXCB(ufxPlayer);
			PlayUFX(ufxPlayer,curMagicData.hitEffect);
			
			if(coChaControl!=null)
			{
				UFXPlayer ufxPlayer2=AddUFXPlayer(coChaControl,curMagicData.hitEffect,false);
				PlayUFX(ufxPlayer2,curMagicData.hitEffect);
			}
			
			yield return myMonoBehavior.StartCoroutine(WaitForEndEffectCB());
		}
		
		chaControl.SkillEnd();

        if(coChaControl!=null) coChaControl.SkillEnd();

        if (isForFriend && curMagicData.buffEffect!=string.Empty)
        {
            // Buff targets by index: 1 is the caster, 2 is the partner only when present, 3 is
            // both, and 4 is every friend from SceneChaMgr. Index 0 is handled per hit in
            // DoHitTarget, and other values give no buff here.
            if(buffApplyTypeIndex==1)
            {
                chaControl.MyMagicPlayer.PlayBuffEffect(curSkillData,curMagicData.buffEffect);
            }
            else if(buffApplyTypeIndex==2)
            {
                if(coChaControl!=null)
                {
                    coChaControl.MyMagicPlayer.PlayBuffEffect(curSkillData,curMagicData.buffEffect);
                }
            }
            else if(buffApplyTypeIndex==3)
            {
                chaControl.MyMagicPlayer.PlayBuffEffect(curSkillData,curMagicData.buffEffect);

                if(coChaControl!=null)
                {
                    coChaControl.MyMagicPlayer.PlayBuffEffect(curSkillData,curMagicData.buffEffect);
                }
            }
            else if(buffApplyTypeIndex==4)
            {
                List<IChaControl> friendChaList=SceneChaMgr.GetFriendTargets(chaControl.Legion,false);

                for(int i=0;i<friendChaList.Count;i++)
                {
                    friendChaList[i].MyMagicPlayer.PlayBuffEffect(curSkillData,curMagicData.buffEffect);
                }
            }
        }
		
		// This is started without yield, so this coroutine finishes at once while the wait for the
		// end-UFX callback runs on its own.
		myMonoBehavior.StartCoroutine(WaitForEndUFXCB());
		
	}


    protected override void DoHitTarget(IChaControl targetCha)
    {
        if (isForFriend)
        {
            // In friend mode the caster and partner are not affected by hits from their own skill.
            if (targetCha == chaControl || targetCha == coChaControl) return;

            if (curMagicData.needOtherHit) CommonEffectMgr.Instance.Show(CommonEffectType.Hit, targetCha.MyTrans.position, targetCha.MyTrans);

            if (buffApplyTypeIndex == 0 && curMagicData.buffEffect != string.Empty)
            {
                targetCha.MyMagicPlayer.PlayBuffEffect(curSkillData, curMagicData.buffEffect);
            }

            if(curSkillData!=null) targetCha.HurtMe(chaControl, targetCha.MyTrans.position - chaControl.MyTrans.position, curSkillData,false);
        }
        else
        {
            curMagicData.needOtherHit = true;
            base.DoHitTarget(targetCha);
        }
    }

    protected override void V_EndUFXCB()
    {
        MagicColliderNoteMgr.Instance.RemoveMagicColliderNote(colliderNoteUID);

        chaControl.Hide(false);

        if (coChaControl != null) coChaControl.Hide(false);
     }
	
}
