/// <summary>
/// Ids of the common phrases that Main.GetDefString looks up (system text ids).
/// </summary>
public class DefStringsMap
{
	public const int UI_COMMON_PHRASE_OK = 1001;
	public const int UI_COMMON_PHRASE_FOR_RESTART = 10024;
}
