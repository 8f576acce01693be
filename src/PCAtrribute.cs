/*
 * Fills a player character's battle stats from its PC record. HP, attack, defense, crit damage and
 * regeneration are multiplied by bonus factors, the other stats are copied, and identity fields
 * come from the record's chaData. Each factor starts at 1. It adds the sub-zone's weighted bonus
 * when the character's force is in that zone's list, and in Boss explore mode it also adds a boss
 * formula parameter.
 */
using System;
using System.Linq;
using UnityEngine;

public class PCAtrribute : ChaAtrribute
{
    public void SetPCAtrribute(PC pcData,int rankID)
    {
        var playerChaData =pcData.chaData;
        SubZoneRow zoneData = StateControl.Instance.SubZoneData;
        // Stays null outside Boss mode, so every bonus skips the formula term.
        FormulaRow formulaData = null;
        if (gDefines.GameExploreMode == InGameExploreMode.Boss)
            formulaData = StateControl.Instance.BossBonusFormula;
        
        // Example: realHp 1000, with this force listed, a zone weighted HP of 0.2 and a boss
        // param2 of 0.1, gives a factor of 1.3 and MaxHp 1300.
        MaxHp = pcData.realHp * GetBonusHPPCT(zoneData,formulaData, pcData.force);
        Atk = pcData.realAtk * GetBonusAtkPCT(zoneData, formulaData, pcData.force);
        Def = pcData.realDef * GetBonusDefPCT(zoneData, formulaData, pcData.force);
        CritDamage = pcData.realComboDmg * GetBonusCritDamagePCT(zoneData, formulaData, pcData.force);
        Reg = pcData.realRecover * GetBonusReg(zoneData, formulaData, pcData.force);
        // Crit, attack speed, range, shock and antishock get no zone or boss bonus.
        Crit = pcData.realCombo; 
        ASpd = pcData.realAtkSpd;
        ARange = pcData.realRange;
        // Movement is rescaled by 0.0125, so a realMove of 80 becomes 1.
        MSpd = pcData.realMove * 0.0125f;
        Pow = pcData.realShock;
        Wgt = pcData.realAntishock;

        Level = pcData.level;
        AutoAIRadius = playerChaData.autoAIRadius;
        ForceID = pcData.force;
        RegUp = playerChaData.regUp;
        HpUp = playerChaData.hpUp;
        AtkUp = playerChaData.atkUp;
        DefUp = playerChaData.defUp;
        job = (JobType)playerChaData.classID;
        useClassAdvantage = playerChaData.useClassAdvantage;

        // The name comes from the card string table through nameID, not from the PC record.
        chaName = TableManager.GetCardString((uint)playerChaData.nameID);
        starNum = playerChaData.starNumber;
    }

    /// <summary>
    /// The bonuses are added, not multiplied, so zone 0.2 and boss 0.1 give 1.3 rather than 1.32; a
    /// null zone or formula simply drops its term.
    /// </summary>
    private float GetBonusHPPCT(SubZoneRow zoneData, FormulaRow formulaData, int forceID)
    {
        float bonus = 1;
        if (zoneData != null && zoneData.forceWeightedList.Contains(forceID))
            bonus += zoneData.forceWeightedHp;
        if (formulaData != null)
            bonus += formulaData.param2;
            
        return bonus;
    }
    private float GetBonusAtkPCT(SubZoneRow zoneData, FormulaRow formulaData, int forceID)
    {
        float bonus = 1;
        if (zoneData != null && zoneData.forceWeightedList.Contains(forceID))
            bonus += zoneData.forceWeightedAtk;
        if (formulaData != null)
            bonus += formulaData.param3;
            
        return bonus;
    }
    private float GetBonusDefPCT(SubZoneRow zoneData, FormulaRow formulaData, int forceID)
    {
        float bonus = 1;
        if (zoneData != null && zoneData.forceWeightedList.Contains(forceID))
            bonus += zoneData.forceWeightedDef;
        if (formulaData != null)
            bonus += formulaData.param4;
            
        return bonus;
    }
    private float GetBonusCritDamagePCT(SubZoneRow zoneData, FormulaRow formulaData, int forceID)
    {
        float bonus = 1;
        if (zoneData != null && zoneData.forceWeightedList.Contains(forceID))
            bonus += zoneData.forceWeightedCrit;
        if (formulaData != null)
            bonus += formulaData.param5;
            
        return bonus;
    }
    private float GetBonusReg(SubZoneRow zoneData, FormulaRow formulaData, int forceID)
    {
        float bonus = 1;
        if (zoneData != null && zoneData.forceWeightedList.Contains(forceID))
            bonus += zoneData.forceWeightedReg;
        if (formulaData != null)
            bonus += formulaData.param6;
            
        return bonus;
    }

    
}
