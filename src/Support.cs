/// <summary>
/// Support entry that adds card ID, card level and lastTime to the SupportBase fields.
/// </summary>
public class Support : SupportBase
{
	public int cardID;

	public int cardLevel;

	public int lastTime;
}
