/// <summary>
/// Global font settings: an encoding number and a monospaced flag, off by default.
/// </summary>
public static class guiDefine
{
	public static int FONT_ENCODE;
	public static bool MonospacedFont = false;
}
