using UnityEngine;

/// <summary>
/// Item row. Types and params come in five pairs, and procs in three groups.
/// </summary>
[System.Serializable]
public class ItemRow
{
    public int id;
    public int nameStrID;
    public int helpStrID;
    public string iconID;
    public int isShow;
    public int price;
    public int type1;
    public int param1;
    public int type2;
    public int param2;
    public int type3;
    public int param3;
    public int type4;
    public int param4;
    public int type5;
    public int param5;
    public int procID1;
    public int linkName1;
    public int procParam11;
    public int procParam12;
    public int procID2;
    public int linkName2;
    public int procParam21;
    public int procParam22;
    public int procID3;
    public int linkName3;
    public int procParam31;
    public int procParam32;
    public int iStarNumber;

   /// <summary>
   /// type is a bitmask over type1 values. 57344 sets bits 13, 14 and 15, so type1 of 13 to 15, or
   /// exactly 29, counts as a chip. C# masks the shift count to 5 bits, so a type1 of 32 or more
   /// wraps around.
   /// </summary>
   public bool IsChip(int type = 57344)
    {
        return ((1 << type1) & type) != 0 || type1 == 29;
    }
};
