/// <summary>
/// IsChip masks of the items whose star ItemTable.GenerateStar works out: CT_CARD the hero chips
/// (type 13, exchanged for an item that holds the card), CT_CHIP the cards (type 10, param1 is
/// the card), as TableManager.getItemIcon reads the same types.
/// </summary>
public static class PackType_Chip
{
	public const int CT_CARD = ItemIncludeType.ALL_CHIP_HERO;
	public const int CT_CHIP = ItemIncludeType.ALL_CARD;
}
