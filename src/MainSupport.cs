/// <summary>
/// Support record that adds one PC object, held in pc, to the shared support fields.
/// </summary>
public class MainSupport : SupportBase
{
	public PC pc;
}
