/*
 * ランキング分類
 */
public class RankingType {
	/// <summary>
	/// Ranking type IDs start at 1. The values are compared as plain ints.
	/// </summary>
	public const int LEVEL = 1;	// 提督レベル
	public const int MONEY = 2;	// 提督金貨数
	public const int TIME = 3;	// イベント到達時間
	public const int POINT = 4;	// 提督イベントポイント
	public const int BOSS_POINT	= 5;	//ボスダメージポイント
	public const int PVP_POINT	= 6;	//PVPポイント
	public const int STAR_SUM = 7;	// 星を獲得数
	public const int ACTIVITY = 8; 	// 日替りイベント
	public const int ARENA_POINT = 9;		// アリーナポイント
	public const int WAR = 10;		// 対人戦
}
