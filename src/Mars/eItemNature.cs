namespace Mars
{
	/// <summary>
	/// Item kinds as bits of an item's type1, for masks such as ItemRow.IsChip's; the three temp
	/// kinds make its default chip mask.
	/// </summary>
	public class eItemNature
	{
		public const int IT_TEMP_03 = 1 << 13;

		public const int IT_TEMP_04 = 1 << 14;

		public const int IT_TEMP_05 = 1 << 15;
	}
}
