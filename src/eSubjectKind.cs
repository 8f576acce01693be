/// <summary>
/// Internal event kinds raised on the client; these are not wire codes. A value can match an
/// eNetCmd value while meaning something else, for example 104 here is the error reply but in
/// eNetCmd it is NC_UPDATE_DATA_REPLY.
/// </summary>
public enum eSubjectKind
{
	/// <summary>
	/// The numbering runs densely from 101 to 280 with no gaps, so inserting a member in the middle
	/// with the next number would collide with an existing one.
	/// </summary>
	// Raised by the Mars network layer for its shared commands: login, bind-platform, token, billing.
	second = 2,
	third = 3,
	update = 4,
	NETWORK_REPLY_CATCH_REPLY = 5,
	NC_GET_GOODS_INFO_REPLY = 6,
	NC_BILLINGACTION_REPLY = 7,
	ON_SEND_LOG_TO_CLIENT = 101,
	ON_LOAD_INFO_REPLY = 102,			// 17.1    Event
	ON_UPDATE_INFO_REPLY = 103,			// 17.2    Event
	ON_ERROR_CODE_REPLY = 104,			// 17.3    Event
	ON_CONTROL_GUI_BY_SERVER_REPLY = 105,	// 18.2    Event
	ON_UPDATE_MONEY_REPLY = 106,		// 17.4    Event
	ON_UPDATE_GOLD_REPLY = 107,			// 17.5    Event
	ON_UPDATE_EP_REPLY = 108,			// 17.6    Event
	ON_UPDATE_BP_REPLY = 109,			// 17.7    Event
	ON_UPDATE_LEVEL_REPLY = 110,		// 17.8    Event
	ON_UPDATE_EXP_REPLY = 111,			// 17.9    Event
	ON_UPDATE_NAME_REPLY = 112,			// 17.10   Event
	ON_UPDATE_DAILY_EP_FLAG_REPLY = 113,	// 17.11   Event
	ON_UPDATE_BOSSCREATE_REPLY = 114,	// 17.12   Event
	ON_UPDATE_EXCHANGE_OK = 115,		// 17.13   Event
	ON_UPDATE_REVIVAL = 116,			// 17.14   Event
	ON_UPDATE_POINT = 117,				// 17.15   Event
	/// <summary>
	/// Trailing notes give a section number and whether the kind is raised as an Event or a
	/// Subscribe; several entries share a section number.
	/// </summary>
	ON_SAVE_TUTORIAL_REPLY = 118,		// 17.21   Subscribe
	ON_UPDATE_IP_REPLY = 119,			// 17.23   Event
	ON_BUY_MONEY_REPLY = 120,			// 17.24   Event
	ON_UPDATE_PURCHASEBONUS = 121,		// 17.25   Event
	ON_UPDATE_AP_REPLY = 122,			// 17.26   Event
	ON_UPDATE_CP_REPLY = 123,			// 17.26   Event
	ON_UPDATE_HONOR_REPLY = 124,	//榮譽獎券更新        // 17.26   Event
	ON_UPDATE_GUILDCOIN_REPLY = 125,      //公會幣更新
	ON_UPDATE_ROULETTE_COUNT_REPLY = 126,	// 17.26   Event
	ON_ENTER_SUB_ZONE_REPLY = 127,		// 20.2    Event
	ON_LEAVE_SUB_ZONE_REPLY = 128,		// 20.4    Subscribe
	ON_COMPLETE_AREA_REPLY = 129, 		// 20.6    Subscribe
	ON_COMPLETE_SUB_ZONE_REPLY = 130,	// 20.10   Subscribe
	ON_SUB_ZONE_LIST_REPLY = 131,		// 20.14   Subscribe
	ON_GIVE_UP_SUB_ZONE_REPLY = 132,	// 20.16   Subscribe
	ON_SWEEP_SUB_ZONE_REPLY = 133,		// 20.18   Subscribe
	ON_UPDATE_ITEM_REPLY = 134,			// 21.2    Event
	ON_ADD_ITEM_REPLY = 135,			// 21.4    Event
	ON_MALL_LIST_REPLY = 136,			// 22.2    Event
	ON_ADD_MALL_REPLY = 137,			// 22.6    Event
	ON_UPDATE_MALL_REPLY = 138,			// 22.8    Event
	ON_SHOP_LIST_REPLY = 139, 			// 22.10   Event
	ON_UPDATE_SHOP_REPLY = 140,			// 22.14   Event
	ON_NEW_SHOP_LIST_REPLY = 141,		// 22.16   Event
	ON_CARD_LIST_REPLY = 142,			// 23.2    Event
	ON_ADD_CARD_REPLY = 143,			// 23.4    Event
	ON_DEL_CARD_REPLY = 144,			// 23.6    Event
	ON_DEL_MULTI_CARD_REPLY = 145,		// 23.8    Event
	ON_UPDATE_CARD_REPLY = 146,			// 23.10   Event
	ON_DECK_LIST_REPLY = 147,			// 23.20   Event
	ON_UPDATE_DECK_REPLY = 148,			// 23.22   Event
	ON_ADD_DECK_REPLY = 149,			// 23.24   Event
	/// <summary>
	/// The notice, temp and gift groups each follow the same add, update, delete, get one, get all
	/// sequence.
	/// </summary>
	ON_ADD_NOTICE_REPLY 	= 150, 		// 24.6     Event
	ON_UPDATE_NOTICE_REPLY = 151, 	        // 24.8     Event
	ON_DELETE_NOTICE_REPLY 	= 152,		// 24.10    Event
	ON_GET_NOTICE_ITEM_REPLY =  153,	//24.12     Event
	ON_GET_ALL_NOTICE_ITEM_REPLY =  154,	//24.12     Event
	ON_ADD_TEMP_REPLY 	= 155, 		// 25.6     Event
	ON_UPDATE_TEMP_REPLY 	= 156, 		// 25.8     Event
	ON_DELETE_TEMP_REPLY 	= 157,		// 25.10    Event
	/// <summary>
	/// Temp and gift item replies have no section note; they pair with the single and bulk get
	/// replies for their group.
	/// </summary>
	ON_GET_TEMP_ITEM_REPLY 	= 158,
	ON_GET_ALL_TEMP_ITEM_REPLY = 159,
	ON_ADD_GIFT_REPLY 	= 160, 		// 25.6     Event
	ON_UPDATE_GIFT_REPLY 	= 161, 		// 25.8     Event
	ON_DELETE_GIFT_REPLY 	= 162,		// 25.10    Event
	ON_GET_GIFT_ITEM_REPLY 	= 163,
	ON_GET_ALL_GIFT_ITEM_REPLY = 164,
	ON_UPDATE_FRIEND_REPLY = 165, 		// 26.2 	Event
	ON_ADD_FRIEND_REPLY = 166, 		// 26.4 	Event
	ON_DELETE_FRIEND_REPLY = 167, 		// 26.6 	Event
	ON_SEARCH_FRIEND_REPLY = 168, 		// 26.12 	Event
	ON_SEARCH_FRIEND_FAIL_REPLY = 169, 	// 26.14 	Event
	ON_SEND_FRIEND_GIFT_REPLY = 170,	// 26.18 	Event
	ON_SEND_ALL_GIFT_REPLY = 171, 		// 26.20 	Event
	ON_RECOMMEND_REPLY = 172,			// 26.20 	Event
	ON_PRESENTEE_COUNT_REPLY = 173, 	// 26.23 	Event
	ON_INVITE_SOCIAL_REPLY = 174, 		// 24.20 	Event
	ON_UPDATE_INVITE_REPLY = 175, 		// 24.20 	Event
	ON_DELETE_INVITE_REPLY = 176, 		// 24.20 	Event
	ON_READ_INVITE_REPLY = 177, 		// 24.20 	Event
	ON_INVITE_COUNT_REPLY = 178, 		// 26.23 	Event
	ON_LOTTERY_LIST_REPLY   = 179,		// 24.2    Event
	
	ON_UPDATE_LOTTERY_REPLY = 180,		//24.6     Event

	ON_LOTTERY_RESULT_REPLY = 181,		// 24.8    Event

	ON_UPDATE_LOGIN_BONUS_REPLY = 182,	// 27  	   Event
	ON_ENTER_PVP_REPLY = 183,			// 28.4    Event
	ON_UPDATE_PVP_INFO_REPLY = 184,		// 28.8    Event
	ON_UPDATE_PVP_RIVAL_REPLY = 185,	// 28.12    Event
	ON_SEND_PVP_POINT_BONUS_REPLY = 186, // 28.14    Event
	ON_COMPLETE_PVP_REPLY = 187,		// 28.10   Event
	ON_UPDATE_SUPPORT_REPLY = 188, 		// 26.8    Event
	ON_UPDATE_BOSSLIST_REPLY = 189,		// 29.8    Event
	ON_ENTER_BOSS_REPLY = 190,		// 29.4    Event
	ON_CREATE_BOSS_REPLY = 191,		// 29.2    Event
	ON_UPDATE_BOSS_REPLY = 192,		// 29.10   Event
	ON_ASK_BOSS_REWARD_REPLY = 193,		// 29.12   Event
	ON_DELETE_BOSS_REPLY = 194,		// 29.14   Event
	ON_SEND_BOSS_POINT_BONUS_REPLY = 195,	// 29.16   Event
	ON_COMPLETE_BOSS_REPLY = 196,		// 29.6   Event
	ON_ACTIVITY_REPLY = 197,		// 30.2   Event
	ON_MALL_GOLD_ACTIVITY_REPLY = 198,	// 30.4   Event
	ON_MALL_GOLD_ACTIVITY_2_REPLY = 199,	// 30.6   Event
	ON_PURCHASE_ACTIVITY_REPLY = 200,	// 30.12   Event
	ON_UPDATE_ACHIEVEMENT_REPLY = 201,		// 31.8    Event
	ON_COMPLETE_ACHIEVEMENT_REPLY = 202,		// 31.10   Event
	ON_GET_ACHIEVEMENT_REWARD_REPLY = 203,	// 31.10   Event
	ON_CHECK_ACHIEVEMENT_REPLY = 204,		// 31.16   Event
	ON_ADD_CARD_EXP_REPLY = 205, 		// 36.4    Event
	ON_ADD_SKILL_EXP_REPLY = 206,		// 37.12   Event
	ON_INLAY_RESULT_REPLY = 207,		// 37.6    Event
	ON_UPGRADE_RESULT_REPLY = 208,		// 37.2    Event
	ON_EXTRACT_SKILL_REPLY = 209,		// 37.14   Event
	ON_LEARN_SKILL_REPLY = 210,		// 37.16   Event
	ON_REVOLUTION_CARD_REPLY = 211,		// 36.6    Event
	ON_LOCK_CARD_REPLY = 212,		// 36.10    Event
	ON_UPDATE_RANKING_REPLY = 213,		// 33.4    Event
	ON_UPDATE_RANKING_BONUS_REPLY = 214,		// 33.6    Event
	ON_CLEAR_RANKING_BONUS_REPLY = 215,		// 33.12    Event
	ON_GET_DETAIL_BY_RANKING_REPLY = 216,	// 33.18    Event
	ON_ADD_SKILL_ITEM_REPLY = 217, 		// 37.4    Event
	ON_REMOVE_SKILL_ITEM_REPLY = 218,	// 37.8    Event
	ON_UPDATE_SKILL_ITEM_REPLY = 219,	// 37.10    Event
	ON_DAILY_MISSION_LIST_REPLY = 220,	// 38.2    Event
	ON_UPDATE_DAILY_MISSION_REPLY = 221,	// 38.4    Event
	ON_GET_DAILY_MISSION_REPLY = 222,	// 38.4    Event
	ON_UPDATE_PCBOOK_LIST_REPLY = 223,	// 39.4    Event
	ON_UPDATE_PCBOOK_REPLY = 224,	// 39.10    Event
	ON_SEND_PCBOOK_EVALUATION_REPLY = 225,	// 39.12    Event
	ON_EXCHANGE_OMNI_REPLY = 226,	// 40.24    Event
	ON_ENTER_DUNGEON_REPLY = 227,		// 42.2    Event
	ON_LEAVE_DUNGEON_REPLY = 228,		// 42.4    Subscribe
	ON_COMPLETE_DUNGEON_AREA_REPLY = 229, 		// 43.6    Subscribe
	ON_COMPLETE_DUNGEON_REPLY = 230,	// 40.10   Subscribe
	ON_DUNGEON_LIST_REPLY = 231,		// 40.14   Subscribe
	ON_GIVE_UP_DUNGEON_REPLY = 232,	// 40.16   Subscribe
	ON_SWEEP_DUNGEON_REPLY = 233,		// 40.18   Subscribe
	ON_RESET_DUNGEON_TIMES_REPLY = 234,		// 40.18   Subscribe
	ON_UPDATE_ARENA_INFO_REPLY = 235, // 28.8    Event
	ON_ENTER_ARENA_REPLY = 236,	// 28.4    Event
	ON_FORFEIT_ARENA_REPLY = 237, // 28.10   Event
	ON_LOCK_ARENA_REPLY = 238,
	ON_FORCE_RESET_ARENA_REPLY = 239,
	ON_TOTAL_COMPLETE_ARENA_REPLY = 240,
	ON_COMPLETE_ARENA_REPLY = 241,
	ON_DETAIL_DECK_REPLY = 242,
	ON_UPDATE_BULLETIN_REPLY = 243,
	ON_GETLVUPALLDATA_REPLY = 244,
	ON_GETLVUPGIFTDATA_REPLY = 245,
	ON_GETLVUPBUYDATA_REPLY = 246,
	ON_GETLVUPGIFT_REPLY = 247,
	ON_BUYLVUPGIFT_REPLY = 248,
    /// <summary>
    /// The guild and later groups have no section or kind notes.
    /// </summary>
    ON_UPDATE_GUILD_LIST_REPLY = 249,
    ON_UPDATE_GUILD_DETAIL_REPLY = 250,
    ON_CREATE_GUILD_REPLY = 251,
    ON_DEMOLISH_GUILD_REPLY = 252,
    ON_APPLY_GUILD_REPLY = 253,
    ON_APPROVAL_GUILD_REPLY = 254,
    ON_LEAVE_GUILD_REPLY = 255,
    ON_KICK_GUILD_MEMBER_REPLY = 256,
    ON_PROMOTE_GUILD_MEMBER_REPLY = 257,
    ON_DEMOTE_GUILD_MEMBER_REPLY = 258,
	ON_GETEQUIPHERODATA_REPLY = 259,
	ON_GETEQUIPITEMDATA_REPLY = 260,
	ON_UPDATEEQUIPLIST_REPLY = 261,
	ON_USEEQUIPMENT_REPLY = 262,
	ON_EQUIPMENTLEVELUP_REPLY = 263,
	ON_COMBINEEQUIPMENT_REPLY = 264,
	ON_TAKEOFFEQUIPMENT_REPLY = 265,
	ON_SELLEQUIPMENT_REPLY = 266,
	/// <summary>
	/// Chat replies are split by destination screen, home or room, both arising from one
	/// NC_CHAT_REPLY code.
	/// </summary>
	ON_CHAT_HOME_REPLY = 267,
	ON_CHAT_ROOM_REPLY = 268,
	ON_START_ROULETTE_REPLY = 269,
	ON_UPDATE_ROULETTE_REPLY = 270,
	ON_UPDATE_REWARD_VIDEO_REPLY = 271,
	ON_GETLEGENDCARDDATA_REPLY = 272,
	ON_SETSACRIFICE_REPLY = 273,
	ON_GETSTEPREWARD_REPLY = 274,
	ON_GETFINALREWARD_REPLY = 275,
	ON_GET_WAR_DATA_REPLY = 276,
	ON_GET_WAR_RIVAL_REPLY = 277,
	ON_ENTER_WAR_REPLY = 278,
	ON_COMPLETE_WAR_REPLY = 279,
	ON_BUY_WAR_ENERGY_REPLY = 280,
};
