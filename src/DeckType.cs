/*
 * デッキState
 */
public class DeckType
{
	/// <summary>
	/// Deck type values are compared as plain ints, so existing numbers must not be reused.
	/// </summary>
	public const int NORMAL = 0;	// 通常デッキ
	public const int ZONE = 1;	// サブゾーン攻略デッキ
	public const int BOSS = 2;	// ボスデッキ
	public const int PVP = 3;	// PVPデッキ
	public const int WAR = 4;
}
