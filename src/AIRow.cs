/*
 * Serializable data row of AI settings with no logic, read as plain public fields. Fields cover
 * target selection percentages, a hate value per role, a hate reduction value, two HP-linked skill
 * id and percent pairs, and three random skill ids.
 */
using UnityEngine;

[System.Serializable]
public class AIRow
{
    public int id;
    public float aiChangeHP;
    public int aiChangeID;
    public int aiTargetType;
    public float selectTargetPercent;
    public float selectRandomPercent;	
    public float autoSearchByTime;
    public int hateByTank;
    public int hateByNearDPS;
    public int hateByFarDPS;
    public int hateByPriest;
    public float hateReducesByS;
    public int hpSkill1ID;
    public float hpSkill1Percent;
    public int hpSkill2ID;
    public float hpSkill2Percent;
    public int randomSkill1ID;
    public int randomSkill2ID;
    public int randomSkill3ID;
};
