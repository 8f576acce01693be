/// <summary>
/// Switches read from the project settings at start (gDefines).
/// </summary>
public class AppConfig
{
	/// <summary>
	/// 1: table loading waits for Unity's bundle cache to be ready.
	/// </summary>
	public static int Use_Unity_Cache = 0;
}
