/// <summary>
/// Keys the reply handlers index server data with; the numbers are those of the NetDataKey_*
/// classes in _NetData.cs.
/// </summary>
public enum ePlayerSet
{
	/// <summary>
	/// Each member takes its number from a NetDataKey_Info constant, so indexing reply data by
	/// ePlayerSet.LV reads the same key as NetDataKey_Info.LEVEL; renaming a member here leaves the
	/// key unchanged, while changing the right-hand constant changes which key is read.
	/// </summary>
	LAST_LOGIN					= NetDataKey_Info.LAST_LOGIN,
	LV							= NetDataKey_Info.LEVEL,
	EXP							= NetDataKey_Info.EXP,
	HEAD_ID						= NetDataKey_Info.HEAD_ID,
	EP							= NetDataKey_Info.EP,
	EP_LAST						= NetDataKey_Info.EP_LAST_UPDATE,
	BP							= NetDataKey_Info.BP,
	BP_LAST						= NetDataKey_Info.BP_LAST_UPDATE,
	MONEY						= NetDataKey_Info.MONEY,
	TICKET						= NetDataKey_Info.TICKET,
	EP_LIMIT					= NetDataKey_Info.EP_LIMIT,
	BP_LIMIT					= NetDataKey_Info.BP_LIMIT,
	FRIEND_LIMIT				= NetDataKey_Info.FRIEND_LIMIT,
	SUPPORT_LIMIT				= NetDataKey_Info.SUPPORT_LIMIT,
	CARD_LIMIT					= NetDataKey_Info.CARD_LIMIT,
	DECK_LIMIT					= NetDataKey_Info.DECK_LIMIT,
	ITEM_LIMIT					= NetDataKey_Info.ITEM_LIMIT,
	CHIP_LIMIT					= NetDataKey_Info.CHIP_LIMIT,
	SKILL_LIMIT					= NetDataKey_Info.SKILL_LIMIT,
	BUY_CARD_LIMIT_COUNT		= NetDataKey_Info.BUY_CARD_LIMIT_COUNT,
	BUY_DECK_LIMIT_COUNT		= NetDataKey_Info.BUY_DECK_LIMIT_COUNT,
	BUY_ITEM_LIMIT_COUNT		= NetDataKey_Info.BUY_ITEM_LIMIT_COUNT,
	BUY_SKILL_LIMIT_COUNT		= NetDataKey_Info.BUY_SKILL_LIMIT_COUNT,
	RANK						= NetDataKey_Info.RANK,
	POINT						= NetDataKey_Info.POINT,
	/// <summary>
	/// Several members here are named apart from their keys (VIP_DUE_DATE takes VIP_TIME,
	/// TUTORIAL_NUM takes TUTORIAL, SELECTED_SUPPORT takes CURRENT_SUPPORT), so trace a value to
	/// the server by the right-hand name.
	/// </summary>
	VIP_DUE_DATE				= NetDataKey_Info.VIP_TIME,
	TUTORIAL_NUM				= NetDataKey_Info.TUTORIAL,
	SELECTED_SUPPORT			= NetDataKey_Info.CURRENT_SUPPORT,
	PROGRESS_SUB_ZONE			= NetDataKey_Info.CURRENT_SUB_ZONE,
	PROGRESS_SUB_ZONE_AREA		= NetDataKey_Info.CURRENT_AREA,
	AVAILABLE_ZONE				= NetDataKey_Info.AVAILABLE_ZONE,
	AVAILABLE_SUB_ZONE			= NetDataKey_Info.AVAILABLE_SUB_ZONE,
	RECOMMENDER					= NetDataKey_Info.RECOMMENDER,
	PRESENTEE_COUNT				= NetDataKey_Info.PRESENTEE_COUNT,
	IP							= NetDataKey_Info.IP,
	IP_LAST						= NetDataKey_Info.IP_LAST_UPDATE,
	PROGRESS_DUNGEON			= NetDataKey_Info.CURRENT_DUNGEON,
	PROGRESS_DUNGEON_AREA		= NetDataKey_Info.CURRENT_DUNGEON_AREA,
	AVAILABLE_MAP				= NetDataKey_Info.AVAILABLE_MAP,
	AVAILABLE_DUNGEON			= NetDataKey_Info.AVAILABLE_DUNGEON,
	BUY_MONEY_COUNT				= NetDataKey_Info.BUY_MONEY_COUNT,
	AP							= NetDataKey_Info.AP,
	AP_LAST						= NetDataKey_Info.AP_LAST_UPDATE,
	AP_LIMIT					= NetDataKey_Info.AP_LIMIT,
	CP							= NetDataKey_Info.CP,
	CP_LAST						= NetDataKey_Info.CP_LAST_UPDATE,
	CP_LIMIT					= NetDataKey_Info.CP_LIMIT,
	HONOR						= NetDataKey_Info.HONOR,
	RECOMMENDER_BONUS			= NetDataKey_Info.RECOMMENDERBONUS,
	GUILDCOIN					= NetDataKey_Info.GUILDCOIN,
	/// <summary>
	/// GUILD takes the GUILDID key, so reading it gives the guild's id.
	/// </summary>
	GUILD						= NetDataKey_Info.GUILDID,
}

public enum eMailType
{
	/// <summary>
	/// Mail keys come from NetDataKey_Mail; UID is the mail's ID key and CONTENT its TEXT key.
	/// </summary>
	UID							= NetDataKey_Mail.ID,
	SEND_PID					= NetDataKey_Mail.SENDER_PID,
	SEND_NICKNAME				= NetDataKey_Mail.SENDER_NICKNAME,
	TITLE						= NetDataKey_Mail.TITLE,
	CONTENT						= NetDataKey_Mail.TEXT,
	DESTROY_TIME				= NetDataKey_Mail.DESTROY_TIME,
}

public enum eNoticeType
{
	UID							= NetDataKey_Notice.ID,
	SEND_PID					= NetDataKey_Notice.PID,
	ITEM_ID						= NetDataKey_Notice.ITEM_ID,
	/// <summary>
	/// NUM reads the notice's ITEM_COUNT key, the count of the item named by ITEM_ID.
	/// </summary>
	NUM							= NetDataKey_Notice.ITEM_COUNT,
	TITLE						= NetDataKey_Notice.TITLE,
	DESTROY_TIME				= NetDataKey_Notice.DESTROY_TIME,
}

public enum eMall
{
	BUY_COUNT					= NetDataKey_Mall.BUY_COUNT,
	END_TIME					= NetDataKey_Mall.END_TIME,
}

public enum eLottery
{
	BUY_COUNT					= NetDataKey_Lottery.BUY_COUNT,
	/// <summary>
	/// FREE_TIME takes the FREE_INTERVAL_TIME key.
	/// </summary>
	FREE_TIME					= NetDataKey_Lottery.FREE_INTERVAL_TIME,
	FREE_COUNT					= NetDataKey_Lottery.FREE_COUNT,
	END_TIME					= NetDataKey_Lottery.END_TIME,
}

/// <summary>
/// Positions in a hero-book entry, as PCBookListReply reads them: 0 id, 1 new flag, 2 rated flag.
/// </summary>
public enum ePCBookSet
{
	/// <summary>
	/// These are fixed positions in an entry's array rather than NetDataKey constants, so a change
	/// in the entry's field order on the server needs a change here.
	/// </summary>
	UID							= 0,
	ISNEW						= 1,
	ISEVALUATE					= 2,
}

/// <summary>
/// Bits of DefConst.loadState.
/// </summary>
public enum eLoadState
{
	/// <summary>
	/// The cast to int lets DefConst's constant serve as this member's value; PLAYER names the
	/// loadState bit for the player info.
	/// </summary>
	PLAYER						= (int)DefConst.LOAD_STATE_INFO,
}
