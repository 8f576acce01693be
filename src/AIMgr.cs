using System;
using UnityEngine;

/// <summary>
/// The AI component of a battle character: holds its PCAI (manual play) and NPCAI (auto battle and
/// enemies), runs the current one each frame, and knows which legions the character targets.
/// </summary>
public class AIMgr : MonoBehaviour
{
    CharaControl cha;
    PCAI aiPC;
    NPCAI aiNPC;
    BaseAI curAI;
    CharacterLegion[] targetLegions = new CharacterLegion[0];

    public PCAI AiPC { get { return aiPC; } }
    public NPCAI AiNPC { get { return aiNPC; } }

    public CharacterLegion[] TargetLegions { get { return targetLegions; } }

    /// <summary>
    /// True while the current AI runs (after Go(true)).
    /// </summary>
    public bool EnableGo
    {
        get { return curAI != null && curAI.IsGo; }
    }

    public bool TempStopUpdateAI
    {
        get { return curAI != null && curAI.TempStopUpdateAI; }
        set
        {
            if (curAI != null)
                curAI.TempStopUpdateAI = value;
        }
    }

    public void InitializeAI(CharaControl cha)
    {
        this.cha = cha;
    }

    public void SetPCAI()
    {
        if (aiPC == null)
            aiPC = new PCAI(cha, cha);
        aiPC.targetLegions = targetLegions;
    }

    public void SetNPCAI()
    {
        if (aiNPC == null)
            aiNPC = new NPCAI(cha, cha);
        aiNPC.targetLegions = targetLegions;
    }

    /// <summary>
    /// The new AI starts stopped; the caller calls Go to run it. The target legions follow the
    /// character's legion and job at the time of the switch.
    /// </summary>
    public void SwitchAI(AIType type)
    {
        if (curAI != null)
            curAI.Go(false);

        if (type == AIType.PCAI)
        {
            SetPCAI();
            curAI = aiPC;
        }
        else
        {
            SetNPCAI();
            curAI = aiNPC;
        }
        SetTargetLegion(cha.Legion, cha.Job);
    }

    /// <summary>
    /// A priest targets its own side (to heal), every other job the opposing side.
    /// </summary>
    public void SetTargetLegion(CharacterLegion legion, JobType job)
    {
        if (job == JobType.Priest)
            targetLegions = SceneChaMgr.GetFriendLegionArray(legion);
        else
            targetLegions = SceneChaMgr.GetEnemyLegionArray(legion);

        if (aiPC != null)
            aiPC.targetLegions = targetLegions;
        if (aiNPC != null)
            aiNPC.targetLegions = targetLegions;
    }

    public bool IsTargetLegion(CharacterLegion legion)
    {
        return Array.IndexOf(targetLegions, legion) >= 0;
    }

    public bool IsMyFriendLegion(CharacterLegion legion)
    {
        return Array.IndexOf(SceneChaMgr.GetFriendLegionArray(cha.Legion), legion) >= 0;
    }

    public void Go(bool act)
    {
        if (curAI != null)
            curAI.Go(act);
    }

    public void ChangeTargetByHit(IChaControl attacker)
    {
        if (curAI != null)
            curAI.ChangeTargetByHit(attacker);
    }

    void Update()
    {
        if (curAI != null)
            curAI.UpdateAI();
    }
}
