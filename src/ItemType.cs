/*
 * アイテムタイプ
 */
public class ItemType
{
	public const int NONE = 0;	// なし
	public const int MONEY = 1;	// 金貨
	public const int GOLD = 2;	// ダイヤ
	public const int TOKEN = 3;	// 交換チケット
	public const int MATERIAL = 4;	// 強化分​​
	public const int REIN_RATE = 5;	// 向上達成率
	public const int EP = 6;	// EP
	public const int BP = 7;	// BP
	public const int A_SKILL_ID = 8;	// アクティブスキル
	public const int P_SKILL_ID = 9;	// パッシブスキル
	public const int CARD_ID = 10;	// カード
	public const int DROP_ID = 11;	// 保持できないアイテム
	public const int EXP = 12;	// 名声
	public const int CHIP_HERO = 13;	// チップ(キャラ)
	public const int CHIP_SKILL = 14;	// チップ(スキル)
	public const int CHIP_ITEM = 15;	// チップ(アイテム)
	public const int CHIP_HERO_OMNI = 16;	// チップ(キャラ)(オムニ)
	public const int CHIP_SKILL_OMNI = 17;	// チップ(スキル)(オムニ)
	public const int CHIP_ITEM_OMNI = 18;	// チップ(アイテム)(オムニ)
	public const int ADD_EP = 19;	// EP
	public const int ADD_BP = 20;	// BP
	public const int CARD_EXP = 21;	// カード経験値
	public const int AP = 22;	// AP
	public const int CP = 23;	// CP
	public const int HONOR = 24;	// 名誉
	public const int GUILDCOIN = 25;	// ギルドコイン
	public const int ACCESSORY = 26;	// アクセサリー
	public const int EQUIPMENT = 27;	// 装備
	public const int SCROLL = 28;	// 巻物
	public const int CHIP_EQUIPMENT = 29;	// チップ(装備)
	public const int VIP = 30;	// VIP
	// The general kinds ItemManager counts against the item limit (the bag's item and box tabs).
	public const int Seed = 3, Food = 4, MedicineBottle = 6, GiveCard = 7, Box = 8, Other = 9;
}
