/// <summary>
/// State of the platform plugin layer.
/// </summary>
public class UJPlugin
{
	/// <summary>
	/// True when the game runs on the LINE platform (gDefines sets it from the settings).
	/// </summary>
	public static bool LineMode = false;
}
