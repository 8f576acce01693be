/*
 * PVPResult
 */
public class PVPResultType
{
	/// <summary>
	/// Result values are compared as plain ints.
	/// </summary>
	public const int EVEN = 0;	// 引き分け
	public const int LOSE = 1;	// 負け
	public const int WIN = 2;	// 勝ち
}
