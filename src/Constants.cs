// Small constant sets the screens compare with; values from ErrorCodeType, ItemType, RankingType and the callers.

// String table ids of the Facebook texts.
public enum ERROR_CODE
{
	FACEBOOK_ACCOUNT_USED_TIP = 9308,	// as LineFunctions for bind result 36003
	ACCOUNT_BIND_FAILED = 10019,		// as LineFunctions for other bind failures
	INVITE_TO_EARN_ERROR_CODE_WAIT_SHARING = 70002,
	INVITE_TO_EARN_ERROR_CODE_TAGGED_POST_TITLE = 70003,
	INVITE_TO_EARN_ERROR_CODE_TEXT_TO_SUCCESS = 70004,
	FB_POST_ACHIEVEMENT_TITLE = 70005,
	FB_POST_ACHIEVEMENT_TEXT = 70006,
}

public enum ERROR_ID { LessCoin = ErrorCodeType.EC_GOLD_NOT_ENOUGH }

public class NetEroStr
{
	public enum CODE
	{
		NET_ERO_MONEY_MIN = ErrorCodeType.EC_MONEY_NOT_ENOUGH,
		NET_ERO_GOLD_MIN = ErrorCodeType.EC_GOLD_NOT_ENOUGH,
		NET_ERO_VIP_MIN = ErrorCodeType.EC_NEED_VIP,
	}
}

public enum Result { AP_NOT_ENOUGH = ErrorCodeType.EC_AP_NOT_ENOUGH }

public static class ReturnCode
{
	public const int NEED_MONEY = ErrorCodeType.EC_GOLD_NOT_ENOUGH;
	public const int NOT_ENOUGH_POINT = ErrorCodeType.EC_AP_NOT_ENOUGH;
}

public enum eMsgBoxErrorType { Error_BP = ErrorCodeType.EC_BP_NOT_ENOUGH }

public enum eNetError { NE_NO_GOLD = ErrorCodeType.EC_GOLD_NOT_ENOUGH }

public static class errorType { public const int gold = ErrorCodeType.EC_GOLD_NOT_ENOUGH; }

// "status" of the billing server's replies.
public enum eServerStatus { NO_ERROR = 0 }

// Currency of a shop row (ProcSecretShop: 2 gold, 3 honor, 4 guild coin, else money).
public enum eShopCurrency { SC_SHOPBASE = 0, SC_MONEY = 1, SC_GOLD = 2, SC_HONOR = 3, SC_GUILDCOIN = 4 }

// Parameter of CommandType.GET_ACTIVITY_LIST; the other callers send 0.
public enum eActivityModelReq { MODE_NORMAL_ACTIVITY = 0 }

// type1 of the item table (the numbers of ItemType).
public enum eET_Item
{
	ET_UNSOLD = ItemType.TOKEN,
	ET_FRAGMENT = ItemType.MATERIAL,
	ET_CONSUME = ItemType.EP,
	ET_OTHER_ITEM = ItemType.BP,
	ET_GOODGUY = ItemType.CARD_ID,
	ET_MIXED_PART_CLASS = ItemType.CHIP_HERO,
	ET_MIXED_PART_IN = ItemType.CHIP_SKILL,
	ET_MIXED_PART_OUT = ItemType.CHIP_ITEM,
}

public enum eCLASSIFY
{
	PBox = ItemType.CARD_ID,
	ItemDropbox = ItemType.DROP_ID,
	ItemEquip = ItemType.EQUIPMENT,
	ItemStone = ItemType.CHIP_ITEM,
	ItemEquipChip = ItemType.CHIP_EQUIPMENT,
}

public enum ItemDetailType { GUILD_DONATION = ItemType.GUILDCOIN }

public class ITEM
{
	public enum type1 { PC_CARD = ItemType.CARD_ID, ST_COUP = ItemType.CHIP_HERO }
}

public class BaseType
{
	public enum BASE_TYPE { MONEY = ItemType.MONEY, STONE = ItemType.GOLD }
}

public static class eCardStar
{
	public const int STAR_4 = 4;
	public const int STAR_5 = 5;
}

// PC.force: 0..3 (strings 174..177).
public class CharacterEnum
{
	public static class Force
	{
		public const int NONE = 0;
		public const int SUN = 1;
		public const int STAR = 2;
		public const int MOON = 3;
	}
}

public class SUB_ZONE
{
	public enum force { ALL = 0, STR = 1, DEX = 2, MAN = 3 }
	public enum type
	{
		NORMAL = SubZoneType.ZT_MAIN,
		BRANCH = SubZoneType.ZT_BRANCH,
		TRAINING = SubZoneType.ZT_DAILY,
		SPECIAL = SubZoneType.ZT_ACTIVITY,
		DUNGEON = SubZoneType.ZT_DUNGEON,
	}
}

public class PlayerPC
{
	public enum EquipStoneType { Hp = InlayType.HP, Atk = InlayType.ATK, Def = InlayType.DEF, Recover = InlayType.REG, CriticalHit = InlayType.CRIT }
	public enum eClassType { Warrior = 0, Mage = 1, Lord = 2, Priest = 3, Enemy = 4 }	// chaData.classID (strings 145..148, 151)
	public enum eForceType { Fire = 0, Water = 1, Wood = 2, Light = 3 }	// PC.force (strings 174..177)
}

// Index of SceneChaMgr.ChaRoot.
public enum ChaType { PC = 0, NPC = 1, Monster = 2 }

// Formula rows.
public enum FormulaKeys { max_ep = 401 }	// param1 is the EP cap, as GameEventClip reads it
public enum eFormulaConstID { CARD_LIMIT_COST = 300 }	// as ProcTeam's slot purchase

public static class Define
{
	public enum FormulaTableShareID { PVPConsumeStamina = 302, PVPChallengeCD = 304 }
}

namespace Message
{
	public enum DEFINE { SWEEP_ITEM_ID = 550 }

	public class UPDATE_DATA
	{
		public enum dataType { ACTIVITY = CommandType.GET_ACTIVITY_LIST }
	}
}
