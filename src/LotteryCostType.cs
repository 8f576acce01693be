/*
 * 募集料金種類
 */

public class LotteryCostType {
	public const int FREE = 0;			//フリー
	public const int ITEM = 1;			//アイテム
	public const int GOLD = 2;			//ダイヤ
	public const int MONEY = 3;			//金貨
}
