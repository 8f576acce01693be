/// <summary>
/// Panel depths for WndBase.SetOrderWithDepth; TOP is the depth the return buttons use.
/// </summary>
public static class UIScrollViewItemDepth
{
	public const int TOP = 72;
}
