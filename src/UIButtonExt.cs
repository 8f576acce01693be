/// <summary>
/// Turns a button on or off (NGUI greys a disabled button and ignores its clicks).
/// </summary>
public static class UIButtonExt
{
	public static void SetButton(this UIButton button, bool enable)
	{
		if (button == null)
		{
			return;
		}
		button.isEnabled = enable;
	}
}
