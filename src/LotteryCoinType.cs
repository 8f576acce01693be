/*
 * 募集通貨タイプ
 */

public class LotteryCoinType {
	public const int MONEY = 1;			//金貨
	public const int GOLD = 2;			//ダイヤ
}
