/*
 * アイテム取得分類、包括アイテムタイプ
 */
public class ItemIncludeType {
	public const int ALL_OTHER = 0x6C000D8;	// チップを除いた全てのアイテムを示し
	public const int ALL_SKILL = 0x300;		// 全てのスキルを示し
	public const int ALL_CHIP_ITEM = 0x8000;	// 全てのアイテムチップを示し
	public const int ALL_CHIP_HERO = 0x2000;	// 全てのキャラクターチップを示し
	public const int ALL_CHIP_SKILL = 0x4000;	// 全てのスキルチップを示し
	/// <summary>
	/// ALL_CHIP is the OR of the three chip masks: 0x2000 | 0x4000 | 0x8000 = 0xE000.
	/// </summary>
	public const int ALL_CHIP = 0xE000;	// 全てのチップを示し
	public const int ALL_CARD = 0x400;	// 全てのカードを示し
	/// <summary>
	/// ALL_OTHER | ALL_CHIP | ALL_SKILL | ALL_CARD equals exactly 0x6C0E7D8.
	/// </summary>
	public const int ALL = 0x6C0E7D8;	// 全てのアイテムを示し
}
