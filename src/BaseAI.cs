using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of PCAI and NPCAI: runs only after Go(true), and holds the target legions and the target
/// searches the two share.
/// </summary>
public class BaseAI
{
    protected IChaControl chaControl;
    protected MonoBehaviour mono;
    protected internal CharacterLegion[] targetLegions = new CharacterLegion[0];

    protected bool bTempStopUpdateAI = false;
    bool bIsGo = false;

    public BaseAI(IChaControl cha, MonoBehaviour mono)
    {
        chaControl = cha;
        this.mono = mono;
    }

    public bool IsGo
    {
        get { return bIsGo; }
    }

    /// <summary>
    /// A manual order stops the AI until the character is idle again, or until the next Go.
    /// </summary>
    public bool TempStopUpdateAI
    {
        get { return bTempStopUpdateAI; }
        set { bTempStopUpdateAI = value; }
    }

    public void Go(bool act)
    {
        bIsGo = act;
        bTempStopUpdateAI = false;
        V_Go(act);
    }

    protected virtual void V_Go(bool act)
    {
    }

    public void UpdateAI()
    {
        if (!bIsGo || chaControl == null || chaControl.IsDead)
            return;

        if (bTempStopUpdateAI && chaControl.ActionNow == ChaAction.Idle)
            bTempStopUpdateAI = false;

        V_UpdateAI();
    }

    protected virtual void V_UpdateAI()
    {
    }

    public void ChangeTargetByHit(IChaControl cha)
    {
        if (!bIsGo || cha == null)
            return;

        V_ChangeTargetByHit(cha);
    }

    protected virtual void V_ChangeTargetByHit(IChaControl cha)
    {
    }

    /// <summary>
    /// percent is a chance from 0 to 1.
    /// </summary>
    public bool CheckRandom(float percent)
    {
        return UnityEngine.Random.Range(0f, 1f) < percent;
    }

    float SqrDistance(IChaControl target)
    {
        return Vector3.SqrMagnitude(target.CurChaPos - chaControl.CurChaPos);
    }

    /// <summary>
    /// The nearest living target within searchDis (no limit when searchDis is 0 or less), or null.
    /// </summary>
    public IChaControl SearchNearestTargets(List<IChaControl> targets, float searchDis)
    {
        return SearchNearestTargetsByJob(targets, searchDis, JobType.None);
    }

    /// <summary>
    /// As SearchNearestTargets, among the targets of one job only (JobType.None: any job).
    /// </summary>
    public IChaControl SearchNearestTargetsByJob(List<IChaControl> targets, float searchDis, JobType job)
    {
        IChaControl retTarget = null;
        float minDis = searchDis > 0 ? searchDis * searchDis : float.MaxValue;
        for (int i = 0; i < targets.Count; i++)
        {
            if (targets[i] == null || targets[i].IsDead || (job != JobType.None && targets[i].Job != job))
                continue;

            float dis = SqrDistance(targets[i]);
            if (dis <= minDis)
            {
                minDis = dis;
                retTarget = targets[i];
            }
        }
        return retTarget;
    }

    public IChaControl SearchFarestTargets(List<IChaControl> targets)
    {
        IChaControl retTarget = null;
        float maxDis = -1f;
        for (int i = 0; i < targets.Count; i++)
        {
            if (targets[i] == null || targets[i].IsDead)
                continue;

            float dis = SqrDistance(targets[i]);
            if (dis > maxDis)
            {
                maxDis = dis;
                retTarget = targets[i];
            }
        }
        return retTarget;
    }

    public IChaControl SearchRandomTarget(List<IChaControl> targets)
    {
        List<IChaControl> living = targets.FindAll(delegate(IChaControl cha) { return cha != null && !cha.IsDead; });
        if (living.Count == 0)
            return null;
        return living[UnityEngine.Random.Range(0, living.Count)];
    }

    /// <summary>
    /// The living member of the own side (self included) with the lowest HP percent; the priest's
    /// heal target.
    /// </summary>
    public IChaControl SearchMinHPPercentTarget()
    {
        List<IChaControl> friends = SceneChaMgr.GetFriendTargets(chaControl.Legion, false);
        IChaControl retTarget = null;
        float minPercent = float.MaxValue;
        for (int i = 0; i < friends.Count; i++)
        {
            if (friends[i] == null || friends[i].IsDead)
                continue;

            if (friends[i].HPPercent < minPercent)
            {
                minPercent = friends[i].HPPercent;
                retTarget = friends[i];
            }
        }
        return retTarget;
    }
}
