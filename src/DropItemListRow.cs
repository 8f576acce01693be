/// <summary>
/// An entry of a bonus drop list: Params[0] is its mode, then the item id, the count and a flag.
/// </summary>
public class DropItemListRow
{
	public enum Mode
	{
		PuzzlePercent = 1,
	}
}
