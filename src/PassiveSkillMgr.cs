/*
 * Holds one character's passive abilities, turning each passive into queued revive HP factors and
 * into single-use trigger entries that cast an active skill once a condition holds.
 * CheckActiveSkillTrigger scans the entries only when nothing is pending and queues the indices
 * that match. It then starts TriggerActiveSkill on the character, which waits until the character
 * is free, casts the queued skills in order and marks each one used. Hit and hurt counters are
 * exposed through CurHitValue and CurHurtValue and are zeroed here when they fire a trigger.
 * ResetSkillTrigger and ResetRelive restore the per-battle state, and Relive spends one queued
 * revive.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;


/// <summary>
/// One single-use trigger for a passive's active skill; AddPSVSkill makes TriggerTimes copies that
/// share one ActiveSkillInfo, so the skill can fire that many times between resets.
/// </summary>
public class PSVSkillTriggerInfo
{
    //1个被动能力可能存放 多个 PSVSkillTriggerInfo 
    //该特性便于实现技能主动触发几回 再发动被动技能
    public bool bHaveTriggered;

    /// <summary>
    /// Each condition counts only when above zero; CheckActiveSkillTrigger tests them in the order
    /// HP, hit, hurt, kills, time, force and queues the entry on the first one that holds.
    /// </summary>
    public float hpPCTTrigger;
    public float timePassTrigger;
    public int killedNumTrigger;
    public int forceIDTrigger;
    public int forceNumTrigger;

    public int hitValue;
    public int hurtValue;

    public ActiveSkillInfo activeSkillInfo;
}

public class PassiveSkillMgr
{
    CharaControl cha;

    int curHitValue;
    public int CurHitValue { get { return curHitValue; } set { curHitValue = value; } }
    int curHurtValue;
    public int CurHurtValue { get { return curHurtValue; } set { curHurtValue = value; } }

    List<float> reliveHPPctList = new List<float>();//存放被动技能的复活HP百分比
    public int ReliveTimes { get { return reliveHPPctList.Count; } }

    List<PSVSkillTriggerInfo> skillTriggerInfoList = new List<PSVSkillTriggerInfo>();//主动技能
    bool isTriggeringSkill; //正在处于 触发技能状态
    List<int> skillNeedTriggerIndexList = new List<int>();//以时间序列 存储 即将发动的主动技能
    IEnumerator triggerActiveSkillRoutine;

    List<PassiveSkillInfo> psvSkillDataList = new List<PassiveSkillInfo>();
    public List<PSVSkillTriggerInfo> SkillTriggerInfoList { get { return skillTriggerInfoList; } }
    public List<PassiveSkillInfo> PsvSkillDataList { get { return psvSkillDataList; } }

    public PassiveSkillMgr(CharaControl cha)
    {
        this.cha = cha;
    }

    public void AddPSVSkill(PassiveSkillInfo psvSkillData)
    {
        if (psvSkillData == null)
        {
            Debug.LogWarning("psvSkillData == null");
            return;
        }

        // Revive factors are added even if the skill lookup below fails; e.g. ReliveTimes 2 with
        // ReliveHPPCT 0.5 appends 0.5 twice.
        psvSkillDataList.Add(psvSkillData);

        for (int i = 0; i < psvSkillData.ReliveTimes; i++)
        {
            reliveHPPctList.Add(psvSkillData.ReliveHPPCT);
        }

        ActiveSkillInfo activeSkillInfo = null;

        // An ID of zero or less means the passive casts nothing, and an ID missing from
        // ActiveSkillTable only logs a warning, so in both cases no trigger entries are made.
        if (psvSkillData.TriggerActiveSkillID > 0)
        {
            ActiveSkillRow activeSkillRow = TableManager.GetItem<ActiveSkillTable, ActiveSkillRow>((uint)psvSkillData.TriggerActiveSkillID);
            if (activeSkillRow == null)
            {
                Debug.LogWarning("ActiveSkillRow == null ID " + psvSkillData.TriggerActiveSkillID);
            }
            else
            {
                activeSkillInfo = new ActiveSkillInfo(activeSkillRow, psvSkillData.Level);
            }
        }

        if (activeSkillInfo != null)//有技能自动触发
        {
            for (int i = 0; i < psvSkillData.TriggerTimes; i++)
            {
                PSVSkillTriggerInfo skillTriggerInfo = new PSVSkillTriggerInfo();

                skillTriggerInfo.forceIDTrigger = psvSkillData.ForceIDTrigger;
                skillTriggerInfo.forceNumTrigger = psvSkillData.ForceNumTrigger;
                skillTriggerInfo.hpPCTTrigger = psvSkillData.HpPCTTrigger;
                skillTriggerInfo.killedNumTrigger = psvSkillData.KilledNumTrigger;
                skillTriggerInfo.timePassTrigger = psvSkillData.TimePassTrigger;
                skillTriggerInfo.hitValue = psvSkillData.HitValue;
                skillTriggerInfo.hurtValue = psvSkillData.HurtValue;

                skillTriggerInfo.activeSkillInfo = activeSkillInfo;

                skillTriggerInfoList.Add(skillTriggerInfo);
            }
        }
    }

    /// <summary>
    /// 检查被动能力是否触发
    /// </summary>
    public void CheckActiveSkillTrigger()
    {
        if (!BattleClip.IsInBattle)
            return;

        // Entries stay unmarked while they wait in the queue, so scanning only once the previous
        // batch has been cleared is what keeps an entry from being queued twice.
        if (skillNeedTriggerIndexList.Count == 0)
        {
            for (int i = 0; i < skillTriggerInfoList.Count; i++)
            {
                //判断技能是否能触发
                if (skillTriggerInfoList[i].bHaveTriggered)
                    continue;

                // Conditions that are never reset, such as HP or elapsed time, queue every unused
                // entry at once: three entries with the same hpPCTTrigger all fire in one batch
                // when the HP bar drops below it.
                if (skillTriggerInfoList[i].hpPCTTrigger > 0 && cha.MyHPBar.HPBarValue < skillTriggerInfoList[i].hpPCTTrigger)
                {
                    AddSkillNeedTriggerIndex(i);
                }
                else if (skillTriggerInfoList[i].hitValue > 0 && curHitValue >= skillTriggerInfoList[i].hitValue)
                {
                    // Zeroing the shared counter makes later entries in this same pass fail; with
                    // hitValue 10 and three entries, each further 10 hits fire one more entry.
                    curHitValue = 0;
                    AddSkillNeedTriggerIndex(i);
                }
                else if (skillTriggerInfoList[i].hurtValue > 0 && curHurtValue >= skillTriggerInfoList[i].hurtValue)
                {
                    curHurtValue = 0;
                    AddSkillNeedTriggerIndex(i);
                }
                else if (skillTriggerInfoList[i].killedNumTrigger > 0 && cha.KilledEnemyNum >= skillTriggerInfoList[i].killedNumTrigger)
                {
                    // The character's kill count is cleared too, so the next kill-triggered entry
                    // needs a fresh set of kills.
                    cha.KilledEnemyNum = 0;
                    AddSkillNeedTriggerIndex(i);
                }
                else if (skillTriggerInfoList[i].timePassTrigger > 0 && BattleClip.BattleTimeSpan >= skillTriggerInfoList[i].timePassTrigger)
                {
                    AddSkillNeedTriggerIndex(i);
                }
                else if (skillTriggerInfoList[i].forceNumTrigger > 0 && SceneChaMgr.GetForceNum(cha.Legion, skillTriggerInfoList[i].forceIDTrigger) >= skillTriggerInfoList[i].forceNumTrigger)
                {
                    AddSkillNeedTriggerIndex(i);
                }
            }

            if (skillNeedTriggerIndexList.Count > 0 && !isTriggeringSkill)
            {
                triggerActiveSkillRoutine = TriggerActiveSkill();
                cha.StartCoroutine(triggerActiveSkillRoutine);
            }

        }
    }

    /// <summary>
    /// 添加被动能力即将发动的技能索引
    /// </summary>
    /// <param name="index"></param>
    void AddSkillNeedTriggerIndex(int index)
    {
        skillNeedTriggerIndexList.Add(index);
    }

    /// <summary>
    /// 触发被动能力发动的技能
    /// </summary>
    /// <returns></returns>
    IEnumerator TriggerActiveSkill()
    {
        isTriggeringSkill = true;

        // Waits until the character is neither moving nor in an action at or above Skill
        // before starting the batch.
        while ((int)cha.ActionNow >= (int)ChaAction.Skill || //角色 正在放大技能
                        cha.ActionNow == ChaAction.Move)
        {
            yield return 0;
        }

        int skillInfoIndex = 0;

        // Before each cast the character must again be idle, with no trigger skill pending and no
        // skill effect showing; casts are spaced 0.1 s apart.
        for (int i = 0; i < skillNeedTriggerIndexList.Count; i++)
        {
            while ((int)cha.ActionNow >= (int)ChaAction.Skill || //角色 正在放大技能
                        cha.ActionNow == ChaAction.Move || cha.IsWaitingTriggerSkill || UseSkillEffect.IsShowing)
            {
                yield return 0;
            }

            skillInfoIndex = skillNeedTriggerIndexList[i];

            cha.PlayActionSkillSound(skillTriggerInfoList[skillInfoIndex].activeSkillInfo.SkillData);
            cha.StartSkill(skillTriggerInfoList[skillInfoIndex].activeSkillInfo, true);
            // An entry is marked only once it is cast, so one dropped by ResetSkillTrigger before
            // its turn stays available.
            skillTriggerInfoList[skillInfoIndex].bHaveTriggered = true;

            yield return new WaitForSeconds(0.1f);
        }

        skillNeedTriggerIndexList.Clear();
        isTriggeringSkill = false;
    }

    /// <summary>
    /// 重置被动技能状态表
    /// </summary>
    public void ResetSkillTrigger()
    {
        // The flag is cleared by hand because a stopped routine never reaches its own reset, and a
        // flag left true would keep every later batch from starting.
        if (triggerActiveSkillRoutine != null)
            cha.StopCoroutine(triggerActiveSkillRoutine);
        isTriggeringSkill = false;

        for (int i = 0; i < skillTriggerInfoList.Count; i++)
        {
            skillTriggerInfoList[i].bHaveTriggered = false;
        }

        skillNeedTriggerIndexList.Clear();

        curHitValue = 0;
        curHurtValue = 0;
    }

    public void Relive()
    {
        // Revives are spent in the order passives were added; with factors [0.5, 0.3] the first
        // revive scales the Hp left after ActionRelive by 0.5 and the second by 0.3.
        if (reliveHPPctList.Count > 0)
        {
            cha.ActionRelive(true);
            cha.CurAttri.Hp *= reliveHPPctList[0];
            cha.UpdateHPBarValue();
            cha.HideHP = false;
            reliveHPPctList.RemoveAt(0);
        }
    }

    public void ResetRelive()
    {
        // With no passives there is nothing to rebuild; otherwise the list is rebuilt from scratch
        // so revives spent during a battle come back.
        if (psvSkillDataList.Count == 0)
            return;

        reliveHPPctList.Clear();

        for (int i = 0; i < psvSkillDataList.Count; i++)
        {
            for (int j = 0; j < psvSkillDataList[i].ReliveTimes; j++)
            {
                reliveHPPctList.Add(psvSkillDataList[i].ReliveHPPCT);
            }
        }
    }
}
