/*
 * Defines string identifiers, mostly prefixed with "UI", as public static fields grouped by
 * feature area: login and home, zones and activities, battle, team and heroes, mail, friends, bag,
 * shop, PVP and boss, rank, achievements, skill items, guild, equipment, chat, legend cards and
 * war. The class has no methods. Every value is a literal set by its static initializer, and no
 * field reads another, so editing one value never changes a different one.
 */
using UnityEngine;

/// <summary>
/// None of the fields is const or readonly, so each is an ordinary static string. It cannot serve
/// as a case label in a switch, and any assignment at run time changes the value that every later
/// reader sees.
/// </summary>
public class DefWndNameID {
	/// <summary>
	/// Strings compared with == or Equals match only when spelling and case agree exactly, so the
	/// value, not the field name, is what any comparison sees.
	/// </summary>
	public static string UI_LOADING = "UILoading";
	public static string WARNING_WND = "WarningWnd";
	public static string BLOCK_WND = "BlockWnd";
	public static string UI_MSG_BOX = "UIMsgBox";
	public static string UI_PLAYER_INFO = "UIPlayerInfo";
	public static string UI_PLAYER_ADD = "UIPlayerAdd";
	public static string UI_LEVELUP = "UILevelUp";
	public static string UI_RETURN = "UIReturn";
	public static string UI_WAITING = "UIWaiting";
	public static string UI_MALL_GOLD = "UIMallGold";
	public static string UI_LOGO = "UILogo";
	/// <summary>
	/// The value writes "money" in lower case, unlike the field name, so "UIAddMoney" would not
	/// match it.
	/// </summary>
	public static string UI_ADD_MONEY = "UIAddmoney";
	public static string START_GAME_BTN = "StartGameBtn";
	public static string LOGIN_WND = "LoginWnd";
	/// <summary>
	/// Here the value repeats the field name in upper case with underscores, rather than following
	/// the "UI" prefix pattern around it.
	/// </summary>
	public static string LINE_COPYRIGHT_WND = "LINE_COPYRIGHT_WND";
	public static string UI_NAME = "UIName";
	/// <summary>
	/// The value's spelling differs from the field name. Searching for "CONTROL_PANEL" finds users
	/// of the field, while searching for "ControlPannle" finds literal uses of the string. The same
	/// holds for DASH_PANEL below.
	/// </summary>
	public static string CONTROL_PANEL = "ControlPannle";
	public static string DASH_PANEL = "DashPannle";
	public static string UI_HOME_INFO = "UIHomeInfo";
	public static string UI_HOME_BTN = "UIHomeBtn";
	public static string UI_HOME_SHOW = "UIHomeShow";
	public static string UI_HOME_BANNER = "UIHomeBanner";
	public static string UI_MAIL_BTN = "UIMailBtn";
	public static string UI_ACHIEVEMENT_BTN = "UIAchievementBtn";
	public static string UI_DAILY_QUEST_BTN = "UIDailyQuestBtn";
	public static string UI_INVITE_CODE_BTN = "UIInviteCodeBtn";
	public static string UI_BONUS_BTN = "UIBonusBtn";
	
	public static string UI_LOGIN_COMBO = "UILoginCombo";    
	public static string UI_SUB_PLAYERINFO = "UISubPlayerInfo";
	public static string UI_DAILY_QUEST = "UIDailyQuest";
	public static string UI_PLAYER_DETAIL = "UIPlayerDetail";
	public static string UI_PLAYER_NAME = "UIPlayerName";
	public static string UI_PLAYER_PASSWORD = "UIPlayerPassword";
	public static string UI_ANNOUNCE = "UIAnnounce";
	public static string UI_CRAZY_MONEY_BTN = "UICrazyMoneyBtn";
	public static string UI_CRAZY_MONEY = "UICrazyMoney";
	public static string UI_CRAZY_MONEY_ITEM_INFO = "UICrazyMoneyItemInfo";	
	
	public static string UI_ROULETTE = "UIRoulette";
	public static string UI_ROULETTE_PACKAGE = "UIRoulettePackage";
	
	/// <summary>
	/// The field and the value use different words, bulletin versus broadcast, so a text search for
	/// one will not find the other.
	/// </summary>
	public static string UI_BULLETIN = "UIBroadcast";

	/// <summary>
	/// Like LINE_COPYRIGHT_WND, the value is identical to the field name.
	/// </summary>
	public static string UILINEAPI_WND = "UILINEAPI_WND";
	
	public static string UI_AD_BTN = "UIAdBtn";

	public static string UI_HERO_DOOR = "UIHeroDoor";
	public static string UI_HERO_DOOR_BG = "UIHeroDoorBG";
	public static string UI_HERO_DOOR_TYPE = "UIHeroDoorType";
	/// <summary>
	/// The field name mixes case ("List"), but the value "UIHeroDoorList" follows the usual
	/// pattern.
	/// </summary>
	public static string UI_HERO_DOOR_List = "UIHeroDoorList";
	public static string UI_HERO_DOOR_HERORESULT = "UIHeroDoorHeroResult";
	public static string UI_HERO_DOOR_DOORWND = "UIHeroDoorDoorWnd";
	public static string UI_HERO_DOOR_NAMEINFO = "UIHeroDoorNameInfo";
	/// <summary>
	/// Unlike its siblings, this value drops the "HeroDoor" part and reads "UIRareHeroList", so a
	/// search for the hero-door prefix does not find it.
	/// </summary>
	public static string UI_HERO_DOOR_RARELIST = "UIRareHeroList";
	public static string UI_HERO_DOOR_ITEMINFO = "UIHeroDoorItemInfo";
	
	public static string UI_SUB_ZONE = "UISubZone";
	public static string UI_ZONETITLE = "UIZoneTitle";
	public static string UI_SUB_ZONE_INFO = "UISubZoneInfo";
	
	public static string UI_CHOOSE_FRIEND = "UIChooseFriend";
	public static string UI_SUB_ZONE_FRIEND = "UISubZoneFriend";
	
	public static string UI_ACTIVITY_ZONE = "UIActivityZone";
	public static string UI_ACTIVITY_LIST = "UIActivityList";
	public static string UI_ACTIVITY_LEVEL = "UIActivityLevel";
	public static string UI_DROPITEMLIST = "UIDropItemList";
	public static string UI_DROPITEMINFO = "UIDropItemInfo";
	
	public static string UI_SUB_ZONE_SWEEP = "UISubZoneSweep";
	public static string UI_SWEEP_REWARD_LIST = "UISweepRewardList";

	public static string UI_DUNGEON_LIST = "UIDungeonList";
		
	/// <summary>
	/// The doubled "UI" exists only in the field name; the value is "UIExplore".
	/// </summary>
	public static string UI_UIEXPLORE = "UIExplore";
	public static string UI_SKILL_BTN = "UISkillBtn";
	public static string UI_SP_BAR = "UISPBar";	


	public static string UI_BATTLE = "UIBattle";
	public static string UI_DIALOG = "UIDialog";
	public static string UI_BUYITEM = "UIBuyItem";
	public static string UI_ADDSOMETHINGGROUP = "UIAddSomethingGroup";
	public static string UI_EXPLORE_RESULT = "UIExploreResult";
	public static string UI_BATTLE_RESULT = "UIBattleResult";
	public static string UI_EXPLORE_GM = "UIExploreGM";
	/// <summary>
	/// The value is upper case after the prefix, "UIGAMEOVER", so it does not equal "UIGameOver".
	/// </summary>
	public static string UI_GAMEOVER = "UIGAMEOVER";
	public static string UI_PVP_RESULT = "UIPVPResult";
	public static string UI_BOSS_RESULT = "UIBossResult";
	public static string UI_PAUSE = "UIPause";
	public static string UI_SKIPMASK = "UISkipMask";	//SKip
	public static string UI_ACTIVITYLOSE = "UIActivityLose";
	
	public static string UI_DAMAGEINFO = "UIDamageInfo";
	/// <summary>
	/// The train-menu values join words with underscores and use a lower-case "_bg" suffix, unlike
	/// the "BG" suffix in values such as "UITeamBG".
	/// </summary>
	public static string UI_TRAIN_MENU = "UITrain_Menu";
	public static string UI_TRAIN_MENU_BG = "UITrain_Menu_bg";
	public static string UI_TRAIN_BG = "UITrain_bg";
	public static string UI_EAT_HERO_INFO = "UIEatHeroInfo";
	
	public static string UI_FAKE_RETURN = "UIFakeReturn";
	
	public static string UI_RULE_TIP = "UIRuleTip";
	
	public static string UI_ITEM_SOURCE = "UIItemSource";
	
	public static string UI_BAG_EQUIP_INFO = "UIBagEquipInfo";
	
	public static string UI_TEAM = "UITeam";
	/// <summary>
	/// This value has no "UI" prefix and a lower-case "i": "Assemblyinfo".
	/// </summary>
	public static string UI_ASSEMBLY_INFO = "Assemblyinfo";
	public static string UI_TEAMBG = "UITeamBG";
	public static string UI_CARD_LIST = "UICardList";
	public static string UI_CARD_LIST_SV = "UICardList_SV";
	public static string UI_CARD_REPLACE = "UICardReplace";
	public static string UI_CARD_REPLACE_SINGLE = "UICardReplaceSingle";
	
	/// <summary>
	/// UI_CARD_LIST, UI_CARD_LIST_SV and this field are three distinct strings; only the suffix
	/// after the underscore separates them.
	/// </summary>
	public static string UI_CARD_LIST_SCROLL = "UICardList_Scroll";
	
	public static string UI_HERO_LIST_BG = "UIHeroList_bg";

	public static string UI_SORT_BTN = "UISortBtn";
	public static string UI_SORT_MENU = "UISortMenu";
	
	public static string UI_HERO_INFO = "UIHeroInfo";
	public static string UI_HERO_INFOBG = "UIHeroInfoBG";
	public static string UI_SKILL_INFO = "UISkillInfo";
	public static string UI_UPGRADE_INFO = "UIUpgradeInfo";
	public static string UI_SKILL_LEVEL_UP = "UISkillLevelUp";
	public static string UI_INFO_COLLIDER = "UIInfoCollider";
	
	public static string UI_REVOLUTION = "UIRevolution";
	public static string UI_REVOLUTION_DETAIL = "UIRevolutionDetail";
	
	public static string UI_MAIL = "UIMail";
	public static string UI_MAIL_LIST = "UIMailList";
	public static string UI_MAIL_BG = "UIMail_bg";
	/// <summary>
	/// Word order and case differ from the field name: the value is "UI_Btn_getall".
	/// </summary>
	public static string UI_GET_ALL_BTN = "UI_Btn_getall";

	
	/// <summary>
	/// The friend values use the plural "UIFriends" as a base and add underscore suffixes.
	/// UI_RECOMMEND stands apart and shares no base with them.
	/// </summary>
	public static string UI_FRIEND_BASE = "UIFriends";
	public static string UI_FRIEND_BG = "UIFriends_bg";
	public static string UI_FRIEND_LIST = "UIFriends_List";
	public static string UI_FRIEND_INVITE = "UIFriends_invite";
	public static string UI_FRIEND_SEARCH = "UIFriends_search";
	public static string UI_FRIEND_SEARCH_MSG = "UIFriends_search_Msg";
	public static string UI_RECOMMEND = "UIRecommend";

	
	public static string UI_BAGLIST = "UIBagList";
	public static string UI_BAGBG = "UIBagBG";
	public static string UI_BAGITEMINFO = "UIBagItemInfo";
	
	public static string UI_BAGLIST_SCROLL = "UIBagList_Scroll";

	public static string UI_EXCHANGE = "UIExchange";
	public static string UI_EXCHANGEOMNI = "UIExchangeOmni";
	public static string UI_SELL_HERO = "UISellHero";

	public static string UI_SELL_HERO_INFO = "UISellHeroInfo";
	public static string UI_SELL_CHECK_MSG = "UISellCheckMsg";
	
	/// <summary>
	/// The value reverses the words of the field name and lower-cases the second:
	/// "UIShoppingsecret".
	/// </summary>
	public static string UI_SECRETSHOP = "UIShoppingsecret";
	
	public static string UI_MALLLIST = "UIMallList";
	public static string UI_MALLBG = "UIMallBG";
	public static string UI_MALLTABLIST = "UIMallTabList";
	public static string UI_MALLITEMINFO = "UIMallItemInfo";

	//PVP
	public static string UI_PVPBG = "UIPvp_bg";
	public static string UI_PVP_FIGHT = "UIPVP_Fight";
	public static string UI_PVP_INDEX = "UIPVP_Index";
	/// <summary>
	/// The value is the same string as UI_BOSS_BONUS_BTN, and it carries the BOSS prefix although
	/// the field sits in the PVP group. The two fields compare equal and cannot be told apart by
	/// value; editing one literal separates them again.
	/// </summary>
	public static string UI_PVP_BONUS_BTN = "UIBOSS_BonusBtn";
	
	public static string UI_ARENA_BG = "UIArena_bg";
	public static string UI_ARENA_INDEX = "UIArena_Index";
	public static string UI_HISTORY = "UIHistory";
	public static string UI_ARENA_ADD = "UIArena_Add";
	
	//BOSS
	public static string UI_BOSSBG = "UIBOSS_bg";
	public static string UI_BOSS_FIGHT = "UIBOSS_Fight";
	public static string UI_BOSS_LIST = "UIBOSS_LIST";
	public static string UI_BOSS_CHOOSE = "UIBOSS_Choose";
	public static string UI_BOSS_INDEX = "UIBOSS_Index";
	public static string UI_BOSS_REWARD = "UIBOSS_Reward";
	public static string UI_BOSS_BONUS_BTN = "UIBOSS_BonusBtn";	
	public static string UI_BOSS_RULE = "UIBOSS_Rule";
	public static string UI_BOSS_ADD = "UIBOSS_Add";
	
	public static string UI_RANK_BG = "UIRankBG";							
	public static string UI_RANK = "UIRank";
	public static string UI_RANK_LIST = "UIRankList";
	public static string UI_RANK_REWARDLIST = "UIRankRewardList";
	public static string UI_RANK_REWARDLIST_ITEMINFO = "UIRankRewardListItemInfo";
	
	public static string UI_ACHIEVEMENT = "UIAchievement";
	public static string UI_ACHIEVEMENT_LIST = "UIAchievementList";
	public static string UI_ACHIEVEMENT_BG = "UIAchievement_bg";
	public static string UI_ACHIEVEMENT_REWARD = "UIAchievementReward";
	public static string UI_ACHIEVEMENT_SHOW = "UIAchievementShow";
	public static string UI_ACHIEVEMENT_ASK_SNS = "UIAchievementAskSns";

	public static string UI_HERO_LIST_ALL = "UIHeroListAll";
	public static string UI_HERO_LIST_HALF = "UIHeroListHalf";
	
	public static string UI_SKILL_ITEM = "UISkillItem";
	public static string UI_SKILL_ITEM_LIST = "UISkillItemList";
	public static string UI_SKILL_ITEM_SORT = "UISkillItemSort";
	public static string UI_SKILL_ITEM_INFO = "UISkillItemInfo";	
	public static string UI_SKILL_ITEM_BG = "UISkillItemBG";	
	
	public static string UI_SETTING = "UISetting";

	public static string UI_OPENING = "UIOpening";
	
	public static string UI_PCBOOKLIST = "UIPCBOOKList";
	public static string UI_PCBOOKBG = "UIPCBOOKbg";
	public static string UI_PCBOOKVIEWINFO = "UIPCBOOKViewInfo";	
	
	/// <summary>
	/// This value has an underscore after "UI", so it does not share the "UIPCBOOK" prefix used by
	/// the neighbouring values.
	/// </summary>
	public static string UI_PCBOOK = "UI_PCBOOK";

	/// <summary>
	/// The value extends UI_PCBOOKVIEWINFO's string with "_Skill", but it is a separate literal, so
	/// renaming the base value leaves this one unchanged. UI_PRESS_INFO_SKILL relates to
	/// UI_PRESS_INFO the same way.
	/// </summary>
	public static string UI_PCBOOK_SKILLINFO = "UIPCBOOKViewInfo_Skill";

	public static string UI_SHORTCUT = "UIShortcut";
	public static string UI_WAR_PANEL = "UIWarPanel";

	public static string UI_PRESS_INFO = "UIPressInfo";
	public static string UI_PRESS_INFO_SKILL = "UIPressInfo_Skill";
	
	public static string UI_GIFT_BG = "UIGiftBg";
	public static string UI_GIFT_TOGGLE = "UIGiftToggle";
	public static string UI_GIFT_MONEY = "UIGiftMoney";
	public static string UI_GIFT_EXPEND = "UIGiftExpend";
	/// <summary>
	/// The field name is mixed case, while the value "UIGiftLevel" follows the usual pattern.
	/// </summary>
	public static string UI_Gift_LEVEL = "UIGiftLevel";

	/// <summary>
	/// Guild values mix two forms: an underscore suffix such as "UIGuild_Member", and a joined form
	/// such as "UIGuildList" and "UIGuildRule".
	/// </summary>
	public static string UI_GUILD_BG = "UIGuild_bg";
	public static string UI_GUILD = "UIGuild";
	public static string UI_GUILD_LIST = "UIGuildList";
	public static string UI_GUILD_BUILD = "UIGuild_Build";
	public static string UI_GUILD_MEMBER = "UIGuild_Member";
	public static string UI_GUILD_VIEW = "UIGuild_View";
	public static string UI_GUILD_MSGBOX = "UIGuild_MsgBox";
	public static string UI_GUILD_RULE = "UIGuildRule";							
	
	/// <summary>
	/// Field names say EQUIP, while most values say "Equipment". UI_EQUIP_COMBINE and UI_EQUIP_RULE
	/// are the exceptions and use "UIEquip".
	/// </summary>
	public static string UI_EQUIP_BG = "UIEquipment_bg";
	public static string UI_EQUIP_LIST = "UIEquipmentList";
	public static string UI_EQUIP_INFO = "UIEquipmentInfo";							
	public static string UI_EQUIP_COMBINE = "UIEquipCombine";							
	public static string UI_EQUIP_HERO_SV = "UIEquipmentHeroSV";				
	public static string UI_EQUIP_ITEM_SV = "UIEquipmentItemSV";	
	public static string UI_EQUIP_RULE = "UIEquipRule";
	
	public static string UI_CHAT_ROOM = "UIChatRoom";
	/// <summary>
	/// The field says view, but the value is "UIChatRoomList".
	/// </summary>
	public static string UI_CHAT_VIEW = "UIChatRoomList";
	public static string UI_CHAT_ROOM_BTN = "UIChatRoomBtn";
	
	public static string UI_LEGENDCARD_BG = "UILegendCard_bg";							
	public static string UI_LEGENDCARD_TITLE = "UILegendCard_Title";							
	public static string UI_LEGENDCARD_MAIN = "UILegendCard_Main";
	public static string UI_LEGENDCARD_SV = "UILegendCard_SV";
	public static string UI_LEGENDCARD_CHOOSE = "UILegendCard_Choose";
	public static string UI_LEGENDCARD_EXCHANGE = "UILegendCard_Exchange";
	public static string UI_LEGENDCARD_RULE = "UILegendCard_Rule";
	
	/// <summary>
	/// The field name is mixed case, and the value ends in "Bg", not "BG" or "_bg".
	/// </summary>
	public static string UI_War_BG = "UIWarBg";
	public static string UI_WAR_INFOPAGE = "UIWarInfoPage";							
	public static string UI_WAR_SELECTPAGE = "UIWarSelectPage";	
	public static string UI_WAR_RETURN = "UIWarReturn";							
	public static string UI_WAR_RULE = "UIWarRule";	
	public static string UI_WAR_REWARD = "UIWarReward";									
	public static string UI_WAR_ITEMINFO = "UIWarItemInfo";	
	
}
