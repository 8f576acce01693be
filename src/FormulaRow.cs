using UnityEngine;

/// <summary>
/// Formula row of 18 float parameters; what each one means is decided by the callers.
/// </summary>
[System.Serializable]
public class FormulaRow
{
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
