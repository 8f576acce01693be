/*
 * CharaControl subclass for player team members. V_SetChara gives a green ring, PC AI, player
 * input layers and a green HP bar. SetRanger then loads the member's settings, passive and three
 * active skills, and the damage-advantage NPC list from a table. A skill trigger starts its
 * cooldown, records the shortest gap between triggers of the same slot, and runs a brief
 * slow-motion effect before the skill starts. Death and relive update the shared death list, a
 * static death counter and the in-game UI, and changeToRanger and changeToNormal switch form and
 * retarget the AI.
 */
using UnityEngine;
using System.Collections;

public class PCControl : CharaControl
{

    #region 1Inspector

    /// <summary>
    /// Shared by every PC; incremented once per V_ActionDead and publicly settable through
    /// DeadTotalTimes.
    /// </summary>
    static int deadTotalTimes = 0;

    /// <summary>
    /// -1 means no slot assigned; UpdateHPBarValueEvent sends nothing to the UI while it stays -1.
    /// </summary>
    int teamMemberIndex = -1;
    string[] _skillIconNames=new string[3];

    /// <summary>
    /// Per-slot real times of the last trigger; 0 means no trigger since the last reset, so no
    /// interval is measured.
    /// </summary>
    float[] lastSkillTriggerTime = new float[3];
    /// <summary>
    /// Holds float.MaxValue from V_SetChara until a slot is triggered twice; afterwards, the
    /// shortest real-time gap seen between its triggers.
    /// </summary>
    float[] minSkillTriggerTimeInterval = new float[3];

    #endregion

    #region 2Get/Set

    public int TeamMemberIndex
    {
        get
        {
            return teamMemberIndex;
        }
        set
        {
            // Only a real change touches the HP bar. The label is 1-based, so index 0 shows "1".
            if (teamMemberIndex != value)
            {
                teamMemberIndex = value;
                hpBar.SetNumLable((teamMemberIndex + 1).ToString());
            }
        }
    }
    
    public string[] SkillIconNames { get { return _skillIconNames; } set { _skillIconNames = value; } }

    public float[] MinSkillTriggerTimeInterval { get { return minSkillTriggerTimeInterval; } }

    public static int DeadTotalTimes { get { return deadTotalTimes; } set { deadTotalTimes = value; } }

    #endregion

    #region 3Base
    protected override void V_SetChara(ChasDefault links)
    {
        selectRing = Instantiate(links.greenRingPrefab, links.greenRingPrefab.transform.position, Quaternion.identity) as SelectRing;

        // PC AI is set up before switching to it.
        aiMgr.SetPCAI();
        aiMgr.SwitchAI(AIType.PCAI);
        fingerCollider[0].layer = LayerDefines.InputPlayerLayer;
        fingerCollider[1].layer = LayerDefines.InputPlayerLayer;

        SetHPBar(Color.green, null);

        enableDeleteAfterDead = false;

        IconLoader.Instance.register(rangerSys.NormalSetting.HeadIconName);

        this.updateHPValueEvent += UpdateHPBarValueEvent;

        // MaxValue ensures the first measured interval is always smaller and gets recorded.
        for (int i = 0; i < minSkillTriggerTimeInterval.Length; i++)
            minSkillTriggerTimeInterval[i] = float.MaxValue;
    }
    protected override void V_Update()
    {
        // Only in battle mode. Each frame it checks whether any living Priest PC has this PC as
        // its attack target, stopping at the first match, and shows or hides the small heal icon
        // in this PC's slot.
        if (UIFacade.InGameUI != null && UIFacade.InGameUI.CurUIEMode == ProcInGame.InGameUIMode.Battle)
        {
            bool hasPriestSelectingMe = false;
            PCControl pc = null;
            for (int i = 0; i < SceneChaMgr.PcNum; i++)
            {
                pc = SceneChaMgr.GetPC(i);
                if (pc != null && !pc.IsDead && pc.job == JobType.Priest && pc.AttackTarget == this)
                {
                    hasPriestSelectingMe = true;
                    break;
                }
            }

            UIFacade.InGameUI.SetSmallHealIconVisible(SceneChaMgr.GetIndexOfPC(this), hasPriestSelectingMe);
        }
    }



    /// <summary>
    /// 开始游戏前，设置队员的信息
    /// </summary>
    public void SetRanger(PC rangerData, GameObject rangerModel, uint modelDataID)
    {
        // Passes the current teamMemberIndex into the setting, so TeamMemberIndex should be
        // assigned before this call or -1 is used.
        ChaSetting rangerSetting = new ChaSetting(rangerData,PlayerData.instance.rank,rangerModel, modelDataID, teamMemberIndex);
        rangerSys.RangerSetting = rangerSetting;
        IconLoader.Instance.register(rangerSetting.HeadIconName);

        ApplyPassiveSkillByPCData(rangerData);
        // Fills the three active slots, matching the length-3 per-slot arrays.
        for (int i = 0; i < 3; i++)
            SetActiveSkill(i, rangerData.GetActiveSkillInfo(i));


        // With no row for the ID, damageAdvValue and the list stay unchanged. Otherwise scaleValue
        // replaces the value, and each nonzero npcID column is appended in column order, with 0
        // meaning an empty column. For example, npcID1=5, npcID2=0 and npcID3=9 add 5 then 9. The
        // list is appended to, not cleared first.
        DamageAdvantageRow damageAdvRow = TableManager.GetItem<DamageAdvantageTable, DamageAdvantageRow>((uint)rangerData.chaData.damageAdvantageID);
        if (damageAdvRow != null)
        {
            this.damageAdvValue = damageAdvRow.scaleValue;
            if (damageAdvRow.npcID1 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID1);
            if (damageAdvRow.npcID2 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID2);
            if (damageAdvRow.npcID3 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID3);
            if (damageAdvRow.npcID4 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID4);
            if (damageAdvRow.npcID5 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID5);
            if (damageAdvRow.npcID6 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID6);
            if (damageAdvRow.npcID7 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID7);
            if (damageAdvRow.npcID8 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID8);
            if (damageAdvRow.npcID9 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID9);
            if (damageAdvRow.npcID10 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID10);
            if (damageAdvRow.npcID11 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID11);
            if (damageAdvRow.npcID12 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID12);
            if (damageAdvRow.npcID13 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID13);
            if (damageAdvRow.npcID14 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID14);
            if (damageAdvRow.npcID15 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID15);
            if (damageAdvRow.npcID16 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID16);
            if (damageAdvRow.npcID17 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID17);
            if (damageAdvRow.npcID18 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID18);
            if (damageAdvRow.npcID19 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID19);
            if (damageAdvRow.npcID20 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID20);
            if (damageAdvRow.npcID21 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID21);
            if (damageAdvRow.npcID22 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID22);
            if (damageAdvRow.npcID23 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID23);
            if (damageAdvRow.npcID24 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID24);
            if (damageAdvRow.npcID25 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID25);
            if (damageAdvRow.npcID26 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID26);
            if (damageAdvRow.npcID27 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID27);
            if (damageAdvRow.npcID28 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID28);
            if (damageAdvRow.npcID29 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID29);
            if (damageAdvRow.npcID30 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID30);
            if (damageAdvRow.npcID31 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID31);
            if (damageAdvRow.npcID32 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID32);
            if (damageAdvRow.npcID33 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID33);
            if (damageAdvRow.npcID34 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID34);
            if (damageAdvRow.npcID35 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID35);
            if (damageAdvRow.npcID36 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID36);
            if (damageAdvRow.npcID37 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID37);
            if (damageAdvRow.npcID38 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID38);
            if (damageAdvRow.npcID39 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID39);
            if (damageAdvRow.npcID40 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID40);
            if (damageAdvRow.npcID41 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID41);
            if (damageAdvRow.npcID42 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID42);
            if (damageAdvRow.npcID43 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID43);
            if (damageAdvRow.npcID44 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID44);
            if (damageAdvRow.npcID45 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID45);
            if (damageAdvRow.npcID46 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID46);
            if (damageAdvRow.npcID47 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID47);
            if (damageAdvRow.npcID48 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID48);
            if (damageAdvRow.npcID49 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID49);
            if (damageAdvRow.npcID50 != 0)
                this.damageAdvNPCIDList.Add(damageAdvRow.npcID50);
        }
    }

    /// <summary>
    /// Handler for updateHPValueEvent; forwards the HP value to this member's UI slot.
    /// </summary>
    private void UpdateHPBarValueEvent(float hpValue)
    {
        if (teamMemberIndex == -1)
            return;

        if (UIFacade.InGameUI != null)
            UIFacade.InGameUI.UpdateHp(teamMemberIndex, hpValue);
    }

    /// <summary>
    /// Only selection is handled here; deselection leaves the UI and HP bar as they are.
    /// </summary>
    protected override void V_SetSelected(bool showSelected)
    {
        if (showSelected)
        {
            if (UIFacade.InGameUI != null)
                UIFacade.InGameUI.SetCharacterSelecting(teamMemberIndex);

            HPBarMgr.Instance.setHPBarSelecting(hpBar.MyTrans);
        }

    }
    

    /// <summary>
    /// Sends every slot's cooldown to the UI. While the PC is in Skill action each slot reports (1,
    /// 0). Otherwise a slot with a running timer and a positive reload time reports both values,
    /// for example (2.5, 10), and any other slot reports (0, 0).
    /// </summary>
    protected override void V_UpdateSkillReloadTime()
    {
        if (UIFacade.InGameUI != null)
        {
            for (int i = 0; i < reloadSkillTimer.Length; i++)
            {
                if (actionNow == ChaAction.Skill)
                {
                    UIFacade.InGameUI.UpdateSkillCoolDownTime(teamMemberIndex, i, 1f, 0f);
                }
                else
                {
                    if (reloadSkillTimer[i] > 0)
                    {
                        if (skillReloadTime[i] > 0)
                            UIFacade.InGameUI.UpdateSkillCoolDownTime(teamMemberIndex, i, reloadSkillTimer[i], skillReloadTime[i]);
                        else
                            UIFacade.InGameUI.UpdateSkillCoolDownTime(teamMemberIndex, i, 0, 0);
                    }
                    else
                    {
                        UIFacade.InGameUI.UpdateSkillCoolDownTime(teamMemberIndex, i, 0, 0);
                    }
                } 
            }

        }
    }

    /// <summary>
    /// An empty slot keeps whatever icon name was stored before.
    /// </summary>
    protected override void V_SetActiveSkill(int index)
    {
        if (activeSkillData[index] == null)
            return;
        this._skillIconNames[index] = activeSkillData[index].IconName;
        IconLoader.Instance.register(_skillIconNames[index]);
    }

    #endregion

    #region 4Skill

    protected override bool V_ActionSkill(int index)
    {      
        // While a use-skill effect is showing, the trigger is refused and no timer or interval
        // changes.
        if(UseSkillEffect.IsShowing)
            return false;

        if (activeSkillData[index] == null)
            return false;

        // The cooldown starts now, at trigger time, before the slow-motion effect and the skill
        // itself begin.
        reloadSkillTimer[index] = skillReloadTime[index];

        PlayActionSkillSound(index);

        // Real time ignores timeScale, so the slow motion below does not distort the gap. For
        // example, triggers at 10.0s and 12.5s give 2.5, which becomes the minimum if smaller.
        if (lastSkillTriggerTime[index] != 0f)
        {
            float diffTime = Time.realtimeSinceStartup - lastSkillTriggerTime[index];
            if (diffTime < minSkillTriggerTimeInterval[index])
                minSkillTriggerTimeInterval[index] = diffTime;
        }
        lastSkillTriggerTime[index] = Time.realtimeSinceStartup;

        // Returns true at once; the skill itself starts when the coroutine finishes.
        StartCoroutine(ShowUseSkillEffect(index));

        return true;
    }

    /// <summary>
    /// Makes the PC invincible and immobile, then drops the global time scale to 7% of the game
    /// scale while the effect and camera shake play. WaitForSeconds uses scaled time, so 0.05 at
    /// scale 0.07 lasts about 0.71 real seconds when GameTimeScale is 1. It then restores speed,
    /// waits for the effect to finish, restores invincibility and movement, and starts the skill.
    /// </summary>
    public IEnumerator ShowUseSkillEffect(int index)
    {
        isInvincible = true;
        EnableMove = false;
        Time.timeScale = 0.07f*gDefines.GameTimeScale;
        CommonEffectMgr.Instance.ShowUseSkillEffect(curChaPos, TableManager.getActiveSkillName((uint)activeSkillData[index].ID));
        StateControl.Instance.ShakeCamera(0.5f, 0.16f);
        yield return new WaitForSeconds(0.05f);
        Time.timeScale = gDefines.GameTimeScale;
        while (UseSkillEffect.IsShowing)
            yield return 0;
        isInvincible = false;
        EnableMove = true;
        StartActiveSkill(index);
    }

    public override void AfterTriggerSkill(ActiveSkillInfo skillData)
    {
        if (skillData != null)
        {
            // Passes whether the current skill came from a passive trigger, so the hint can
            // reflect it.
            UIFacade.InGameUI.ShowUsingSkillHint(TableManager.getActiveSkillName((uint)skillData.ID), teamMemberIndex, bIsCurSkillTriggerFromPassive);
        }
    }

    /// <summary>
    /// Ignores preCDTimePercent and only clears the last trigger times, so no interval spans a
    /// reset; the recorded minimums are kept.
    /// </summary>
    protected override void V_ResetReloadSkillTimer(float preCDTimePercent)
    {
        for (int i = 0; i < lastSkillTriggerTime.Length; i++)
            lastSkillTriggerTime[i] = 0f;
    }

    #endregion

    #region 6HurtInfo
    
    public override void PushBack(Vector3 totalOffset)
    {
        // A moving PC cannot be pushed back; all other actions use the base behaviour.
        if (ActionNow == ChaAction.Move)
            return;

        base.PushBack(totalOffset);
    }

    #endregion

    #region 7OnChaDead Relive

    /// <summary>
    /// Undoes death: enables the finger colliders, restores the green bar with the 1-based slot
    /// label, leaves the death list and lets the UI reposition the head icons.
    /// </summary>
    public override void V_ActionRelive()
    {
        fingerCollider[0].SetActive(true);
        fingerCollider[1].SetActive(true);

        SetHPBar(Color.green, (teamMemberIndex + 1).ToString());
        SceneChaMgr.RemoveFromDeathPCList(this);

        if (UIFacade.InGameUI != null)
        {
            UIFacade.InGameUI.UpdateHeadIconPos();
        }
    }

    public override void V_ActionDead()
    {
        // Adds this PC to the shared death list and counts the death in the static total.
        SceneChaMgr.AddToDeathPCList(this);
        deadTotalTimes++;

        // A dead selected PC is cleared from finger selection, and its head-select icon and skill
        // buttons are hidden.
        if (IsSelected == true)
        {
            StateControl.Instance.finger.SelectingCha = null;           
        }

        if (UIFacade.InGameUI != null)
        {
            if (IsSelected == true)
            {
                UIFacade.InGameUI.ShowHeadSelectIcon(false);
                UIFacade.InGameUI.SetSkillBtnVisible(false);
            }
            // A dead Priest has its entry in the heal-icon row hidden.
            if (job == JobType.Priest)
            {
                UIFacade.InGameUI.SetSmallHealIconVisible(SceneChaMgr.GetIndexOfPC(this), false);
            }
            UIFacade.InGameUI.UpdateHeadIconPos();
        }

        // A real death reverts the ranger form; a fake death keeps it.
        if (bIsFakeDead == false)
            changeToNormal();
    }

    #endregion

    #region 9 Ranger

    public void changeToRanger()
    {
        // The target legion and appearance change only when the ranger system reports the switch
        // succeeded.
        if (rangerSys.change() == true)
        {
            ResetTargetLegion();
            performer.PerformAppearance();
        }
    }

    public void changeToNormal()
    {
        // The attack target is cleared even if recovery fails.
        attackTarget = null;
        if (rangerSys.recover() == true)
        {
            performer.ReSampleIdle();
            CommonEffectMgr.Instance.Show(CommonEffectType.TransformRanger, trans.position, trans);
            ResetTargetLegion();
        }
    }

    public void ResetTargetLegion()
    {
        // Retargets the AI using the current legion and job, after either form change.
        AI.SetTargetLegion(legion, job);
    }

    #endregion
}
