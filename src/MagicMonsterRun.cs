/*
 * Registers an enemy collider note, then after one frame ends the skill and stops without playing
 * any effect; the end-UFX callback removes the note.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MagicMonsterRun:MagicTypeHandler
{
    const float RUN_ONCE_TIME = 0.7f;
    const float RUN_DISTANCE = 20;

	public MagicMonsterRun(IChaControl cha):base(cha)
	{	
	}
	
	public override bool IsTargetNeeded(MagicEffectDataJson magicData)
	{
		return false;
	}
	
	
	protected override void ReadCustomParam(string customParamStr)
	{
	}


	protected override void V_PlayMagicStep(MonoBehaviour monoBehavior)
	{
        SetMagicColliderNote(false);
		monoBehavior.StartCoroutine(PlayMonsterRunMagic(monoBehavior));		
	}
		
	
	IEnumerator PlayMonsterRunMagic(MonoBehaviour monoBehavior)
	{
        yield return (object)0;

        chaControl.SkillEnd();
		
		Stop();
	}


    IEnumerator Run(Vector3 startPos, Vector3 endPos, float speedScale)
    {
        float movePrecent = 0;

        while (movePrecent < 1)
        {
            // Progress grows by deltaTime / 0.7 × (1 + speedScale), so speedScale 0 covers the
            // path in 0.7 s and speedScale 1 covers it in 0.35 s. Lerp clamps values past 1, so
            // the last frame lands on endPos.
            movePrecent += Time.deltaTime / RUN_ONCE_TIME * (1 + speedScale);

            chaControl.MyTrans.position = Vector3.Lerp(startPos, endPos, movePrecent);

            yield return (object)0;
        }
    }

	
	protected override void HitTagCB(GameObject ufxPlayerObj)
	{

	}


	protected override void V_EndUFXCB()
	{
		MagicColliderNoteMgr.Instance.RemoveMagicColliderNote(colliderNoteUID);
	}
}
