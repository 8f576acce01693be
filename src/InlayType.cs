/*
 * インレイタイプ
 */
public class InlayType
{
	/// <summary>
	/// Stat slots are numbered 0 to 4 in this fixed order.
	/// </summary>
	public const int HP = 0;
	public const int ATK = 1;
	public const int DEF = 2;
	public const int REG = 3;
	public const int CRIT = 4;
}
