/// <summary>
/// The client build: its version (the apk version) and build id, and when it was compiled.
/// </summary>
public class UjBuildInfo
{
	public const string Version = "1.0.0";
	public const string BuildID = "1";

	public static string Time
	{
		get { return System.IO.File.GetLastWriteTime(typeof(UjBuildInfo).Assembly.Location).ToString("yyyy/MM/dd HH:mm"); }
	}
}
