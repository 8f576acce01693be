/*
 * 募集アイテムタイプ
 */
public class LotteryItemType {
	public const int CARD = 1;			//カード
	public const int ITEM = 2;			//アイテム
}
