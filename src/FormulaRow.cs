using UnityEngine;

/// <summary>
/// Formula row of 18 float parameters; what each one means is decided by the callers.
/// </summary>
[System.Serializable]
public class FormulaRow
{
    /// <summary>
    /// Ids of rows read by name. The recycle rows are consecutive, one per star tier.
    /// </summary>
    public enum ENUM_ID
    {
        Formula_ID_RecycleStar3 = 187,
    }

    public int id;
    public float param1;
    public float param2;
    public float param3;
    public float param4;
    public float param5;
    public float param6;
    public float param7;
    public float param8;
    public float param9;
    public float param10;
    public float param11;
    public float param12;
    public float param13;
    public float param14;
    public float param15;
    public float param16;
    public float param17;
    public float param18;
};
