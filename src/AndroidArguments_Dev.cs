/// <summary>
/// Development switches of the "AndroidArguments" section of the project settings.
/// </summary>
public class AndroidArguments_Dev
{
	/// <summary>
	/// Mouse input stands in for touches on a device build.
	/// </summary>
	public static bool MobileEditorMouse
	{
		get { return ProjSettingReader.Instance.getValue<int>("AndroidArguments", "MobileEditorMouse", 0) != 0; }
	}
}
