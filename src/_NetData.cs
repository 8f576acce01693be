/*
 * Reads typed fields out of LitJson objects whose keys are decimal integer strings, and gives
 * those integer keys names for each kind of record. NetDataFunc turns an int key into its string
 * form and checks the object's Keys. When the key is absent it returns a default (0, empty string,
 * false, null or an empty list); otherwise it converts the stored value. The NetDataKey_ classes
 * hold only constants, and each constant is the key passed to those helpers, so LEVEL = 1 is read
 * as getInt(obj, 1), which looks up "1". Many classes reuse the same numbers for different fields,
 * so the class used must match the record being read.
 */
using System;
using System.Collections.Generic;
using LitJson;

//------------------------------------------------------------------------------

public class NetDataFunc
{
	/// <summary>
	/// A missing key yields 0, so a caller cannot tell an absent field from a stored zero. The cast
	/// goes through LitJson's explicit int conversion, so the stored value must be an integer JSON
	/// value.
	/// </summary>
	public static int getInt(JsonData obj, int key)
	{
		if(!obj.Keys.Contains(key.ToString())) return 0;
		return (int)obj[key.ToString()];
	}

	/// <summary>
	/// Converts through int first, so the server value must fit in int range. Under C#'s default
	/// unchecked arithmetic a negative number wraps, e.g. -1 becomes 4294967295.
	/// </summary>
	public static uint getUint(JsonData obj, int key)
	{
		if(!obj.Keys.Contains(key.ToString())) return 0;
		return (uint)(int)obj[key.ToString()];
	}

	public static float getFloat(JsonData obj, int key)
	{
		if(!obj.Keys.Contains(key.ToString())) return 0;
		return (float)Convert.ToDouble(obj[key.ToString()].ToString());
	}

	/// <summary>
	/// A present key must hold a JSON string for the cast to succeed.
	/// </summary>
	public static string getString(JsonData obj, int key)
	{
		if(!obj.Keys.Contains(key.ToString())) return string.Empty;
		return (string)obj[key.ToString()];
	}

	/// <summary>
	/// The flag is stored as an integer, not a JSON boolean: any value above zero is true, so 1 or
	/// 5 give true and 0 or -1 give false.
	/// </summary>
	public static bool getBoolean(JsonData obj, int key)
	{
		if(!obj.Keys.Contains(key.ToString())) return false;
		return ((int)obj[key.ToString()] > 0) ? true : false;
	}

	/// <summary>
	/// Returns the nested node itself, so it can be passed back into these helpers to read nested
	/// records.
	/// </summary>
	public static JsonData getJsonData(JsonData obj, int key)
	{
		if(!obj.Keys.Contains(key.ToString())) return null;
		return obj[key.ToString()];
	}

	/// <summary>
	/// Always returns a list and never null, so callers can iterate the result without checking it.
	/// </summary>
	public static List<int> getIntList(JsonData obj, int key)
	{
		List<int> ret = new List<int>();
		if(!obj.Keys.Contains(key.ToString())) return ret;
		int item = 0;
		JsonData data = obj[key.ToString()];
		// A node that is null or has no children also gives the empty list.
		if (data == null || data.Count <= 0) return ret;
		// The node is walked by its Keys, so it must be a JSON object, not an array. Values come
		// out in key enumeration order, e.g. {"0":7,"1":9} gives [7, 9].
		foreach(string k in data.Keys)
		{
			item = (int)data[k];
			ret.Add(item);
		}		
		return ret;
	}
}

//------------------------------------------------------------------------------

public class NetDataKey_Info
{
	//用户属性
	public const int LAST_LOGIN					= 0;   
	public const int LEVEL						= 1;   
	public const int EXP						= 2;   
	public const int HEAD_ID					= 3;   
	public const int EP							= 4;   
	/// <summary>
	/// Each *_LAST_UPDATE key sits right after the value it timestamps, as with EP 4 and
	/// EP_LAST_UPDATE 5. The AP and CP groups at 44–49 follow the same pattern and add their LIMIT
	/// as the third key.
	/// </summary>
	public const int EP_LAST_UPDATE				= 5;   
	public const int BP							= 6;   
	public const int BP_LAST_UPDATE				= 7;    
	public const int MONEY						= 8;   
	public const int TICKET						= 9;   
	
	/// <summary>
	/// Limits 10–18 cover the resources in the order EP, BP, friend, support, card, deck, item,
	/// chip, skill.
	/// </summary>
	public const int EP_LIMIT					= 10;  
	public const int BP_LIMIT					= 11;  
	public const int FRIEND_LIMIT				= 12;  
	public const int SUPPORT_LIMIT				= 13;  
	public const int CARD_LIMIT					= 14;  
	public const int DECK_LIMIT					= 15;  
	public const int ITEM_LIMIT					= 16;  
	public const int CHIP_LIMIT					= 17;
	public const int SKILL_LIMIT				= 18;

	/// <summary>
	/// Purchase counters 19–22 follow the card, deck, item, skill order of the limits above, with
	/// no chip entry.
	/// </summary>
	public const int BUY_CARD_LIMIT_COUNT		= 19; 
	public const int BUY_DECK_LIMIT_COUNT		= 20; 
	public const int BUY_ITEM_LIMIT_COUNT		= 21; 
	public const int BUY_SKILL_LIMIT_COUNT		= 22;   
	
	public const int RANK						= 23;   
	public const int RANK_VALID_TIME			= 24;
	public const int POINT						= 25;
	public const int VIP_TIME					= 26;

	public const int TUTORIAL					= 27;
	public const int TUTORIAL_REGISTER			= 28;
	
	public const int CURRENT_SUPPORT			= 29;
	public const int CURRENT_DECK				= 30;
	public const int CURRENT_SUB_ZONE			= 31;
	public const int CURRENT_AREA				= 32;
	
	public const int AVAILABLE_ZONE				= 33;
	public const int AVAILABLE_SUB_ZONE			= 34;
	
	public const int RECOMMENDER				= 35;   
	public const int PRESENTEE_COUNT			= 36;

	public const int IP							= 37; 
	public const int IP_LAST_UPDATE				= 38;

	public const int CURRENT_DUNGEON			= 39; 
	public const int CURRENT_DUNGEON_AREA		= 40;  
	public const int AVAILABLE_MAP				= 41; 
	public const int AVAILABLE_DUNGEON			= 42;
	
	public const int BUY_MONEY_COUNT			= 43;
	
	public const int AP							= 44;
	public const int AP_LAST_UPDATE				= 45;
	public const int AP_LIMIT					= 46;
	
	public const int CP							= 47;
	public const int CP_LAST_UPDATE				= 48;
	public const int CP_LIMIT					= 49;
	
	public const int HONOR						= 50;
	public const int RECOMMENDERBONUS			= 51;   
	public const int GUILDCOIN					= 52;	
	public const int GUILDID					= 53;
}

//------------------------------------------------------------------------------

public class NetDataKey_SubZone
{
	//子場景属性 
	public const int FLAG1						= 0;
	/// <summary>
	/// FLAG1–FLAG4 occupy keys 0–3, ahead of the pass counters at 4 and 5.
	/// </summary>
	public const int FLAG2						= 1;
	public const int FLAG3						= 2;
	public const int FLAG4						= 3;
	public const int PASS_COUNTS				= 4;
	public const int DAILY_PASS_COUNTS			= 5;
	public const int HIDE_EVENTS				= 6;
}

//------------------------------------------------------------------------------

public class NetDataKey_Item
{
	//道具属性
	public const int COUNT						= 0; 
}

//------------------------------------------------------------------------------

public class NetDataKey_Card
{
	//英雄属性 
	public const int TYPE						= 0; 
public const int LV							= 1;   
public const int EXP						= 2;   
	/// <summary>
	/// COMBINE1–COMBINE5 are the consecutive keys 3–7.
	/// </summary>
	public const int COMBINE1					= 3; 
	public const int COMBINE2					= 4; 
	public const int COMBINE3					= 5; 
	public const int COMBINE4					= 6; 
	public const int COMBINE5					= 7; 
public const int CATEGORY1					= 8;   
public const int CATEGORY2					= 9;   
public const int CATEGORY3					= 10;   
public const int CATEGORY4					= 11;   
/// <summary>
/// Modifier fields run 12–22, between the categories and the skill triples.
/// </summary>
public const int MOD_HP						= 12;   
public const int MOD_ATK					= 13;   
public const int MOD_DEF					= 14;   
public const int MOD_ATK_SPD				= 15;   
public const int MOD_RANGE					= 16;   
public const int MOD_MOVE					= 17;   
public const int MOD_COMBO					= 18;   
public const int MOD_COMBO_DMG				= 19;   
public const int MOD_SHOCK					= 20;   
public const int MOD_ANTI_SHOCK				= 21;   
public const int MOD_RECOVER				= 22; 
/// <summary>
/// Active skills A_SKILL01–03 and passive skills P_SKILL01–03 each take three consecutive keys in
/// ID, LEVEL, EXP order. Active slot n starts at 23 + 3·(n−1), so slot 2 starts at 26; the passive
/// set starts at 32.
/// </summary>
public const int A_SKILL01_ID				= 23;   
public const int A_SKILL01_LEVEL			= 24;   
public const int A_SKILL01_EXP				= 25;   
public const int A_SKILL02_ID				= 26;   
public const int A_SKILL02_LEVEL			= 27;   
public const int A_SKILL02_EXP				= 28;   
public const int A_SKILL03_ID				= 29;   
public const int A_SKILL03_LEVEL			= 30;   
public const int A_SKILL03_EXP				= 31;   
public const int P_SKILL01_ID				= 32;   
public const int P_SKILL01_LEVEL			= 33;   
public const int P_SKILL01_EXP				= 34;   
public const int P_SKILL02_ID				= 35;   
public const int P_SKILL02_LEVEL			= 36;   
public const int P_SKILL02_EXP				= 37;   
public const int P_SKILL03_ID				= 38;   
public const int P_SKILL03_LEVEL			= 39;   
public const int P_SKILL03_EXP				= 40;  
	public const int FORCE						= 41;
	public const int LOCKED						= 42;
}

//------------------------------------------------------------------------------

public class NetDataKey_Deck
{
	//牌組属性 
	public const int CARD01_UID					= 0; 
	/// <summary>
	/// The four card slots are keys 0–3, so deck position n uses key n−1.
	/// </summary>
	public const int CARD02_UID					= 1; 
	public const int CARD03_UID					= 2; 
	public const int CARD04_UID					= 3; 
}

//------------------------------------------------------------------------------

public class NetDataKey_Mail
{
	//信箱属性
	public const int ID							= 0;
	public const int SENDER_PID					= 1;
	public const int SENDER_NICKNAME			= 2;
	public const int TITLE						= 3;
	/// <summary>
	/// The invite record shares ID 0 with mail but shifts its later fields, e.g. TEXT is 4 here and
	/// 3 in NetDataKey_Invite.
	/// </summary>
	public const int TEXT						= 4;
	public const int DESTROY_TIME				= 5;
}

//------------------------------------------------------------------------------

public class NetDataKey_Invite
{
	//邀請信箱属性
	public const int ID							= 0;
	public const int TYPE						= 1;
	public const int SENDER_PID					= 2;
	public const int TEXT						= 3;
	public const int DESTROY_TIME				= 4;
}

//------------------------------------------------------------------------------

public class NetDataKey_Notice
{
	//系統票包信箱属性
	public const int ID							= 0;
	/// <summary>
	/// Notice, Temporary and Gift records use the same six keys 0–5 with the same meanings.
	/// </summary>
	public const int PID						= 1;
	public const int ITEM_ID					= 2;
	public const int ITEM_COUNT					= 3;
	public const int TITLE						= 4;
	public const int DESTROY_TIME				= 5;
}

//------------------------------------------------------------------------------

public class NetDataKey_Temporary
{
	//暂存1信箱属性
	public const int ID							= 0;
	public const int PID						= 1;
	public const int ITEM_ID					= 2;
	public const int ITEM_COUNT					= 3;
	public const int TITLE						= 4;
	public const int DESTROY_TIME				= 5;
}

/// <summary>
/// Same key layout as the notice and temporary records above.
/// </summary>
public class NetDataKey_Gift
{
	public const int ID							= 0;
	public const int PID						= 1;
	public const int ITEM_ID					= 2;
	public const int ITEM_COUNT					= 3;
	public const int TITLE						= 4;
	public const int DESTROY_TIME				= 5;
}

//------------------------------------------------------------------------------

public class NetDataKey_FriendInvite
{
	//好友邀請結算属性
	public const int LIFE_TIME					= 0;	
}

//------------------------------------------------------------------------------

public class NetDataKey_RedisInfo
{
	/// <summary>
	/// Keys 0–7 of a player summary. LEVEL and RANK use keys 1 and 2, as in the PVP, arena and war
	/// rival records.
	/// </summary>
	public const int NICKNAME					= 0;
	public const int LEVEL						= 1;
	public const int RANK						= 2;
	public const int CARD_ID					= 3;
	public const int CARD_LEVEL					= 4;
	public const int LAST_TIME					= 5;
	public const int CARD_FORCE					= 6;
	public const int PLATFORM_ID				= 7;
}

//------------------------------------------------------------------------------

public class NetDataKey_PVPRival
{
	/// <summary>
	/// NICKNAME, LEVEL, RANK and POINT use keys 0–3, as in the arena and war rival records.
	/// </summary>
	public const int NICKNAME					= 0;
	public const int LEVEL						= 1;
	public const int RANK						= 2;
	public const int POINT						= 3;
	public const int LEADER_ID					= 4;
	public const int LEADER_LEVEL				= 5;
}

//------------------------------------------------------------------------------

public class NetDataKey_PVPInfo
{
	public const int WIN_COUNT					= 0;
	public const int LOSE_COUNT					= 1;
	public const int COMBO						= 2;
}

//------------------------------------------------------------------------------

public class NetDataKey_ArenaRival
{
	public const int NICKNAME					= 0;
	public const int LEVEL						= 1;		
	public const int RANK						= 2;		
	public const int POINT						= 3;
		
	/// <summary>
	/// Leader ids and leader levels come in groups of four ordered ALL, SUN, STAR, MOON. A leader
	/// level's key is its id key plus 4, e.g. the SUN id is 5 and the SUN level is 9.
	/// </summary>
	public const int LEADER_ID_ALL				= 4;		
	public const int LEADER_ID_SUN				= 5;		
	public const int LEADER_ID_STAR				= 6;		
	public const int LEADER_ID_MOON				= 7;
		
	public const int LEADER_LEVEL_ALL			= 8;		
	public const int LEADER_LEVEL_SUN			= 9;		
	public const int LEADER_LEVEL_STAR			= 10;		
	public const int LEADER_LEVEL_MOON			= 11;
		
	public const int ADJUST_POINT				= 12;
}

//------------------------------------------------------------------------------

public class NetDataKey_ArenaInfo
{
	/// <summary>
	/// Keys 0–2 match NetDataKey_PVPInfo for win, lose and combo; the arena-only fields start at 3.
	/// </summary>
	public const int WIN_COUNT					= 0;
	public const int LOSE_COUNT					= 1;
	public const int COMBO						= 2;
	
	public const int CUR_RIVAL					= 3;
	public const int ARENA_STATE				= 4;
	public const int POINT						= 5;
	public const int RANK						= 6;
	
	/// <summary>
	/// One result key per camp, in the same SUN, STAR, MOON order as the rival leader keys.
	/// </summary>
	public const int SUN_BATTLE_RESULT			= 7;
	public const int STAR_BATTLE_RESULT			= 8;
	public const int MOON_BATTLE_RESULT			= 9;
}

//------------------------------------------------------------------------------

public class NetDataKey_WarRival
{
	public const int NICKNAME					= 0;
	public const int LEVEL						= 1;		
	public const int RANK						= 2;		
	public const int POINT						= 3;
	
	/// <summary>
	/// Member n's team id is at 3+n and its matching entry at 7+n, e.g. member 2 uses keys 5 and 9.
	/// </summary>
	public const int TEAM_ID_MEMBER1			= 4;	
	public const int TEAM_ID_MEMBER2			= 5;	
	public const int TEAM_ID_MEMBER3			= 6;	
	public const int TEAM_ID_MEMBER4			= 7;	
	
	public const int TEAM_IV_MEMBER1			= 8;	
	public const int TEAM_IV_MEMBER2			= 9;	
	public const int TEAM_IV_MEMBER3			= 10;	
	public const int TEAM_IV_MEMBER4			= 11;	
	
	/// <summary>
	/// ADJUST_POINT is 12 in both the arena and war rival records.
	/// </summary>
	public const int ADJUST_POINT				= 12;			
}

//------------------------------------------------------------------------------

public class NetDataKey_Ranking
{
	public const int NICKNAME					= 0;		
	public const int LEVEL						= 1;		
	public const int RANK						= 2;		
	public const int ORDER						= 3;		
	public const int CARD						= 4;
	public const int POINT						= 5;
	/// <summary>
	/// PID is the last key, 6, after the ranking values.
	/// </summary>
	public const int PID						= 6;
}

//------------------------------------------------------------------------------

public class NetDataKey_Lottery
{
	/// <summary>
	/// Lottery and Mall both keep BUY_COUNT at 0, but END_TIME differs: 3 here and 1 in
	/// NetDataKey_Mall.
	/// </summary>
	public const int BUY_COUNT					= 0;
	public const int FREE_INTERVAL_TIME			= 1;
	public const int FREE_COUNT					= 2;
	public const int END_TIME					= 3;
}
//------------------------------------------------------------------------------

//------------------------------------------------------------------------------

public class NetDataKey_Mall
{
	public const int BUY_COUNT					= 0;
	public const int END_TIME					= 1;
}
//------------------------------------------------------------------------------

//------------------------------------------------------------------------------

public class NetDataKey_Shop
{
	/// <summary>
	/// Keys 0–2 of the shop record.
	/// </summary>
	public const int REFRESHTIME				= 0;
	public const int REFRESHCOST				= 1;
	public const int SHOPITEMLIST				= 2;
}
//------------------------------------------------------------------------------

//------------------------------------------------------------------------------

public class NetDataKey_Boss
{
	/// <summary>
	/// The owner's pid and nickname come first, then the boss id and level, then the timing and
	/// count fields.
	/// </summary>
	public const int OWNERPID					= 0;
	public const int OWNERNICKNAME				= 1;

	public const int BOSSID						= 2;
	public const int BOSSLEVEL					= 3;

	public const int REMAINHP					= 4;
	public const int VALIDTIME					= 5;

	public const int DESTROYTIME				= 6;
	public const int CREATETIME					= 7;
	public const int CONQUERNUM					= 8;
}
//------------------------------------------------------------------------------
//------------------------------------------------------------------------------

public class NetDataKey_BossReward
{
	/// <summary>
	/// Reward amounts take keys 0–5, followed by the top-three entries.
	/// </summary>
	public const int REWARDDMG					= 0;
	public const int REWARDHELPERS				= 1;
	public const int REWARDLAST					= 2;
	public const int REWARDFRD					= 3;
	public const int REWARDTRIGGER				= 4;
	public const int REWARDDEFEAT				= 5;
	/// <summary>
	/// Each of the top three places takes four keys in name, card, level, point order starting at
	/// 6. Place n begins at 6 + 4·(n−1), so third place begins at 14.
	/// </summary>
	public const int NAME1ST					= 6;
	public const int CARD1ST					= 7;
	public const int LEVEL1ST					= 8;
	public const int POINT1ST					= 9;
	public const int NAME2ND					= 10;
	public const int CARD2ND					= 11;
	public const int LEVEL2ND					= 12;
	public const int POINT2ND					= 13;
	public const int NAME3RD					= 14;
	public const int CARD3RD					= 15;
	public const int LEVEL3RD					= 16;
	public const int POINT3RD					= 17;
}

//------------------------------------------------------------------------------

public class NetDataKey_Activity
{
	/// <summary>
	/// Keys 0–3 of an activity record.
	/// </summary>
	public const int END_TIME					= 0;
	public const int RESET_TIME					= 1;
	public const int COUNT						= 2;
	public const int COOLDOWN					= 3;
}

//------------------------------------------------------------------------------

public class NetDataKey_RankingBonus
{
	public const int RANKING					= 0;
	public const int POINT						= 1;
	public const int ITEM_ID					= 2;
	public const int ITEM_COUNT					= 3;
	public const int RANK						= 4;
	public const int ACTIVITY					= 5;
}

//------------------------------------------------------------------------------

public class NetDataKey_DailyMission
{
	/// <summary>
	/// Keys 0–2 of a daily mission entry, read with the NetDataFunc helpers above.
	/// </summary>
	public const int COUNT						= 0;
	public const int RECEIVED					= 1;
	public const int PARAM						= 2;
}
