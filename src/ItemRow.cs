using UnityEngine;

/// <summary>
/// Item row. Types and params come in five pairs, and procs in three groups.
/// </summary>
[System.Serializable]
public class ItemRow
{
    /// <summary>
    /// type1 values, the same numbers as ItemType.
    /// </summary>
    public enum Type { SEED = ItemType.TOKEN }
    public enum TYPE1 { ITEM_DROP = ItemType.DROP_ID }
    /// <summary>
    /// Masks for IsChip(uint): every chip type.
    /// </summary>
    public enum TYPE2 : uint { CHIP_BEGIN = ItemIncludeType.ALL_CHIP }
    public static class ItemFlag { public const int PUZZLE = ItemIncludeType.ALL_CHIP; }

    /// <summary>
    /// One bit per type1 (1 &lt;&lt; type1). Each group that shares a bag limit covers one
    /// ItemIncludeType mask: Card is ALL_CARD, the three chips ALL_CHIP, and the six general
    /// kinds together ALL_OTHER.
    /// </summary>
    [System.Flags]
    public enum Include
    {
        SEED = 1 << ItemType.TOKEN,
        BOX = 1 << ItemType.MATERIAL,
        MEDICINEBOTTLE = 1 << ItemType.EP,
        GIVECARD = 1 << ItemType.BP,
        RESEARCHCOUNT = (1 << ItemType.AP) | (1 << ItemType.CP),
        EXERCISECOUNT = (1 << ItemType.GUILDCOIN) | (1 << ItemType.ACCESSORY),
        Card = 1 << ItemType.CARD_ID,
        CHIP = 1 << ItemType.CHIP_HERO,
        CHIPHIGH = 1 << ItemType.CHIP_SKILL,
        CHIPLOW = 1 << ItemType.CHIP_ITEM,
    }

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

    public bool IsChip(uint type)
    {
        return IsChip((int)type);
    }
};
