using UnityEngine;

/// <summary>
/// Battle formulas: the damage (or heal) of one hit and the knock-back force.
/// </summary>
public static class FuncData
{
    /// <summary>
    /// Power of one hit from attacker on defender; a negative result heals. The attacker's Atk is
    /// scaled by the skill's AddPower, and by CritDamage on a critical hit. A hit from the
    /// defender's own side (a priest's attack or a heal skill, AddPowerType 1) heals that much.
    /// Otherwise Def is taken off, but never below the share of formula row 437 (param1); then the
    /// class advantage (rows 409..412 for an attacking Tank, NearDPS, FarDPS and Priest; param1..4
    /// against the same four jobs), the attacker's bonus against the NPC ids of its damage
    /// advantage row, and the defender's DamageReducePCT apply.
    /// </summary>
    public static float GetFinalAtkPower(CharaControl defender, IChaControl attacker, ActiveSkillInfo skillData, bool isCritHit)
    {
        ChaAtrribute atkAttri = attacker.CurAttri;
        ChaAtrribute defAttri = defender.CurAttri;

        float power = atkAttri.Atk;
        if (skillData != null)
            power *= skillData.AddPower;
        if (isCritHit && atkAttri.CritDamage > 0)
            power *= atkAttri.CritDamage;

        bool isHeal = (skillData != null && skillData.AddPowerType == 1)
            || (skillData == null && attacker.Job == JobType.Priest);
        if (isHeal && defender.AI != null && defender.AI.IsMyFriendLegion(attacker.Legion))
            return -power;

        float minPower = 0;
        StateControl state = StateControl.Instance;
        if (state != null && state.MinDPSAdvantageFormula != null)
            minPower = power * state.MinDPSAdvantageFormula.param1;
        power = Mathf.Max(power - defAttri.Def, minPower);

        if (atkAttri.UseClassAdvantage && state != null)
            power *= GetClassAdvantage(state, attacker.Job, defender.Job);

        if (defender is NPCControl && attacker.DamageAdvNPCIDList != null
            && defender.CurChaSetting != null && attacker.DamageAdvNPCIDList.Contains(defender.CurChaSetting.TableID))
            power *= attacker.DamageAdvValue;

        power *= Mathf.Max(0f, 1f - defAttri.DamageReducePCT);
        return power;
    }

    static float GetClassAdvantage(StateControl state, JobType atkJob, JobType defJob)
    {
        FormulaRow row = null;
        switch (atkJob)
        {
            case JobType.Tank: row = state.TankAdvantageFormula; break;
            case JobType.NearDPS: row = state.NearDPSAdvantageFormula; break;
            case JobType.FarDPS: row = state.FarDPSAdvantageFormula; break;
            case JobType.Priest: row = state.PriestDPSAdvantageFormula; break;
        }
        if (row == null)
            return 1f;

        float value = 0;
        switch (defJob)
        {
            case JobType.Tank: value = row.param1; break;
            case JobType.NearDPS: value = row.param2; break;
            case JobType.FarDPS: value = row.param3; break;
            case JobType.Priest: value = row.param4; break;
        }
        return value > 0 ? value : 1f;
    }

    /// <summary>
    /// Knock-back force along dir (flattened to the ground): the attacker's Pow less the defender's
    /// weight, or none when the weight is as large.
    /// </summary>
    public static Vector3 GetPushRange(float pow, float wgt, Vector3 dir)
    {
        dir.y = 0;
        if (pow <= wgt || dir == Vector3.zero)
            return Vector3.zero;
        return dir.normalized * (pow - wgt);
    }
}
