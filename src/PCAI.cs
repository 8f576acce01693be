/*
 * Player-character AI. On each tick, a moving non-priest attacks a target chosen by SearchTarget.
 * A priest in any state before sitDownStart attacks the target with the lowest HP percentage. A
 * hit rallies every living, moving, non-priest PC whose AI targets the attacker's legion.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PCAI : BaseAI
{
    bool enablePriestAutoAttack = false;
    public bool EnablePriestAutoAttack
    {
        get { return enablePriestAutoAttack; }
        set { enablePriestAutoAttack = value; }
    }
    

    public PCAI(IChaControl cha, MonoBehaviour mono)
        : base(cha, mono)
    {

    }

    protected override void V_UpdateAI()
    {
        if (bTempStopUpdateAI) return;
        
        if (chaControl.Job != JobType.Priest)
        {
            if (chaControl.ActionNow == ActionState.Move)
                chaControl.ActionAttack(SearchTarget(chaControl.CurAttri.AutoAIRadius));
        }
        else if (chaControl.ActionNow < ActionState.sitDownStart)
        {
            chaControl.ActionAttack(SearchMinHPPercentTarget());
        }
    }

    protected override void V_ChangeTargetByHit(IChaControl cha)
    {
        for (int i = 0; i < SceneChaMgr.PcNum; i++)
        {
            IChaControl chaPC = SceneChaMgr.GetPC(i);
            if (chaPC != null)
            {
                if (chaPC.IsDead == false && chaPC.ActionNow == ActionState.Move && chaPC.Job != JobType.Priest && chaPC.AI.IsTargetLegion(cha.Legion) == true)
                {
                    chaPC.ActionAttack(cha);
                }
            }
        }
    }

    protected IChaControl SearchTarget(float searchDis)
    {
        IChaControl retTarget = null;

        List<IChaControl> targets = SceneChaMgr.GetLegionTargets(targetLegions, false);
        // A lone candidate is returned without any distance check.
        if (targets.Count == 1)
        {
            return targets[0];
        }

        // Integer Range excludes 3, so each option gets a one-in-three chance: nearest within
        // searchDis, farthest with no distance argument, or random.
        int searchTargetType = UnityEngine.Random.Range(0, 3);

        if (searchTargetType == 0)
        {
            retTarget = SearchNearestTargets(targets, searchDis);           
        }
        else if (searchTargetType == 1)
        {
            retTarget = SearchFarestTargets(targets);
        }
        else
        {
            retTarget = SearchRandomTarget(targets);
        }

        return retTarget;
    }

    
}
