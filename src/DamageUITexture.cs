/*
 * Two plain value structs. One carries a character's display fields; the other carries hit and
 * hurt damage totals with their percentages.
 */
using UnityEngine;

public struct DamageUIChaData
{
    public string iconName;

    public int forceID;

    public int level;

    public int starNum;

    public string chaName;

    public int jobID;
}

public struct DamageInfo
{
    public int hitDamage;
    public int hurtDamage;
    public float hitPercent;
    public float hurtPercent;
}
