using System.Collections.Generic;

/// <summary>
/// The player's state: the reply handlers write it and the screens read it. Setting a value that
/// screens watch raises its eGameDataUpdate event on gameDataUpdater (with no arguments); the
/// screens then read the value back from here.
/// </summary>
public class PlayerData
{
	private static PlayerData _playerData;

	public static PlayerData instance
	{
		get
		{
			if (_playerData == null)
			{
				_playerData = new PlayerData();
			}
			return _playerData;
		}
	}

	/// <summary>
	/// Which hero flow the hero screens are in.
	/// </summary>
	public enum FlowType
	{
		None,
		AddExp,
		Upgrade,
		Revolution,
	}

	GameDataUpdater _gameDataUpdater = new GameDataUpdater();
	public GameDataUpdater gameDataUpdater { get { return _gameDataUpdater; } }

	// managers
	public PCManager pcMgr = new PCManager();
	public DeckManager deckMgr = new DeckManager();
	public ItemManager itemMgr = new ItemManager();
	public EquipManager equipMgr = new EquipManager();
	public SkillItemManager skillItemMgr = new SkillItemManager();
	public PCBook pcBook = new PCBook();
	public LegendCardManager legendCardMgr = new LegendCardManager();
	public SubZoneManager subZoneMgr = new SubZoneManager();
	public DungeonManager dungeonMgr = new DungeonManager();
	public SupportManager supportMgr = new SupportManager();
	public ArenaManager arenaMgr = new ArenaManager();
	public PVPManager pvpMgr = new PVPManager();
	public WarManager warMgr = new WarManager();
	public BossManager bossMgr = new BossManager();
	public PlayerRankingManager rankingMgr = new PlayerRankingManager();
	public ActivityManager activityMgr = new ActivityManager();
	public AchievementManager achievementMgr = new AchievementManager();
	public DailyMissionManager dailyMissionMgr = new DailyMissionManager();
	public LoginBonusManager loginBonusMgr = new LoginBonusManager();
	public MallManager mallMgr = new MallManager();
	public LotteryManager lotteryMgr = new LotteryManager();
	public StoreGoodsDataManager storeGoodsDataManager = new StoreGoodsDataManager();
	public GuildManager guildMgr = new GuildManager();
	public FriendManager friendMgr = new FriendManager();
	public InviteManager inviteMgr = new InviteManager();
	public SocialManager socialMgr = new SocialManager();
	public MailManager mailMgr = new MailManager();
	public NoticeManager noticeMgr = new NoticeManager();
	public TemporaryManager temporaryMgr = new TemporaryManager();
	public GiftManager giftMgr = new GiftManager();
	public AdManager adMgr = new AdManager();

	// profile
	string _pid = string.Empty;
	public string pid { get { return _pid; } set { _pid = value; notify(eGameDataUpdate.ON_UPDATE_PID); } }
	string _nickname = string.Empty;
	public string nickname { get { return _nickname; } set { _nickname = value; notify(eGameDataUpdate.ON_UPDATE_NICKNAME); } }
	public int lastLoginTime;
	/// <summary>
	/// Each write keeps the level it replaces here, so a screen can tell a level-up.
	/// </summary>
	public int oldLevel;
	int _level;
	public int level { get { return _level; } set { oldLevel = _level; _level = value; notify(eGameDataUpdate.ON_UPDATE_LEVEL); } }
	int _exp;
	public int exp { get { return _exp; } set { _exp = value; notify(eGameDataUpdate.ON_UPDATE_EXP); } }
	int _headID;
	public int headID { get { return _headID; } set { _headID = value; notify(eGameDataUpdate.ON_UPDATE_HEAD); } }
	int _rank;
	public int rank { get { return _rank; } set { _rank = value; notify(eGameDataUpdate.ON_UPDATE_RANK); } }
	public int point;
	/// <summary>
	/// Server time at which VIP ends.
	/// </summary>
	int _vipTime;
	public int vipTime { get { return _vipTime; } set { _vipTime = value; notify(eGameDataUpdate.ON_UPDATE_VIP_TIME); } }
	public bool isVip { get { return TimeCounter.getServerTimeLeft(_vipTime) > 0; } }

	// currencies
	int _money;
	public int money { get { return _money; } set { _money = value; notify(eGameDataUpdate.ON_UPDATE_MONEY); } }
	int _gold;
	public int gold { get { return _gold; } set { _gold = value; notify(eGameDataUpdate.ON_UPDATE_GOLD); } }
	int _buyMoneyCount;
	public int buyMoneyCount { get { return _buyMoneyCount; } set { _buyMoneyCount = value; notify(eGameDataUpdate.ON_UPDATE_BUY_MONEY_COUNT); } }
	public int ticket;
	int _honor;
	public int honor { get { return _honor; } set { _honor = value; notify(eGameDataUpdate.ON_UPDATE_HONOR); } }
	public int guildcoin;

	// stamina points: value, limit, seconds to the next point (CDTime) and server time of the last point
	int _ep;
	public int ep { get { return _ep; } set { _ep = value; notify(eGameDataUpdate.ON_UPDATE_EP); } }
	int _epLimit;
	public int epLimit { get { return _epLimit; } set { _epLimit = value; notify(eGameDataUpdate.ON_UPDATE_EP_MAX); } }
	int _epCDTime;
	public int epCDTime { get { return _epCDTime; } set { _epCDTime = value; notify(eGameDataUpdate.ON_UPDATE_EP_TIME); } }
	public int epLastUpdate;

	int _bp;
	public int bp { get { return _bp; } set { _bp = value; notify(eGameDataUpdate.ON_UPDATE_BP); } }
	int _bpLimit;
	public int bpLimit { get { return _bpLimit; } set { _bpLimit = value; notify(eGameDataUpdate.ON_UPDATE_BP_MAX); } }
	int _bpCDTime;
	public int bpCDTime { get { return _bpCDTime; } set { _bpCDTime = value; notify(eGameDataUpdate.ON_UPDATE_BP_TIME); } }
	public int bpLastUpdate;

	int _ip;
	public int ip { get { return _ip; } set { _ip = value; notify(eGameDataUpdate.ON_UPDATE_IP); } }
	/// <summary>
	/// The login info carries no IP limit; it is param1 of formula row 180, whose param2 is the
	/// refill interval and param3 the price.
	/// </summary>
	public int ipLimit
	{
		get
		{
			FormulaRow row = TableManager.GetItem<FormulaTable, FormulaRow>(180u);
			return row == null ? 0 : (int)row.param1;
		}
	}
	int _ipCDTime;
	public int ipCDTime { get { return _ipCDTime; } set { _ipCDTime = value; notify(eGameDataUpdate.ON_UPDATE_IP_TIME); } }
	public int ipLastUpdate;

	int _ap;
	public int ap { get { return _ap; } set { _ap = value; notify(eGameDataUpdate.ON_UPDATE_AP); } }
	int _apLimit;
	public int apLimit { get { return _apLimit; } set { _apLimit = value; notify(eGameDataUpdate.ON_UPDATE_AP_MAX); } }
	int _apCDTime;
	public int apCDTime { get { return _apCDTime; } set { _apCDTime = value; notify(eGameDataUpdate.ON_UPDATE_AP_TIME); } }
	public int apLastUpdate;

	int _cp;
	public int cp { get { return _cp; } set { _cp = value; notify(eGameDataUpdate.ON_UPDATE_CP); } }
	int _cpLimit;
	public int cpLimit { get { return _cpLimit; } set { _cpLimit = value; notify(eGameDataUpdate.ON_UPDATE_CP_MAX); } }
	int _cpCDTime;
	public int cpCDTime { get { return _cpCDTime; } set { _cpCDTime = value; notify(eGameDataUpdate.ON_UPDATE_CP_TIME); } }
	public int cpLastUpdate;

	// limits and bought limit counts
	int _friendLimit;
	public int friendLimit { get { return _friendLimit; } set { _friendLimit = value; notify(eGameDataUpdate.ON_UPDATE_FRIEND_LIMIT); } }
	int _supportLimit;
	public int supportLimit { get { return _supportLimit; } set { _supportLimit = value; notify(eGameDataUpdate.ON_UPDATE_SUPPORT_LIMIT); } }
	int _cardLimit;
	public int cardLimit { get { return _cardLimit; } set { _cardLimit = value; notify(eGameDataUpdate.ON_UPDATE_CARD_LIMIT); } }
	int _deckLimit;
	public int deckLimit { get { return _deckLimit; } set { _deckLimit = value; notify(eGameDataUpdate.ON_UPDATE_DECK_LIMIT); } }
	int _itemLimit;
	public int itemLimit { get { return _itemLimit; } set { _itemLimit = value; notify(eGameDataUpdate.ON_UPDATE_ITEM_LIMIT); } }
	int _chipLimit;
	public int chipLimit { get { return _chipLimit; } set { _chipLimit = value; notify(eGameDataUpdate.ON_UPDATE_CHIP_LIMIT); } }
	int _skillLimit;
	public int skillLimit { get { return _skillLimit; } set { _skillLimit = value; notify(eGameDataUpdate.ON_UPDATE_SKILL_LIMIT); } }
	int _buyCardLimitCount;
	public int buyCardLimitCount { get { return _buyCardLimitCount; } set { _buyCardLimitCount = value; notify(eGameDataUpdate.ON_UPDATE_BUY_CARD_LIMIT_COUNT); } }
	int _buyDeckLimitCount;
	public int buyDeckLimitCount { get { return _buyDeckLimitCount; } set { _buyDeckLimitCount = value; notify(eGameDataUpdate.ON_UPDATE_BUY_DECK_LIMIT_COUNT); } }
	int _buyItemLimitCount;
	public int buyItemLimitCount { get { return _buyItemLimitCount; } set { _buyItemLimitCount = value; notify(eGameDataUpdate.ON_UPDATE_BUY_ITEM_LIMIT_COUNT); } }
	int _buySkillLimitCount;
	public int buySkillLimitCount { get { return _buySkillLimitCount; } set { _buySkillLimitCount = value; notify(eGameDataUpdate.ON_UPDATE_BUY_SKILL_LIMIT_COUNT); } }

	// recommend and purchase activities
	public string recommender = string.Empty;
	public List<int> recommenderBonus = new List<int>();
	public int presenteeCount;
	/// <summary>
	/// Counts up to 180 seconds between recommend refreshes; it starts full so the first visit
	/// asks the server.
	/// </summary>
	public int recommendTimer = 180;
	public int activityID;
	public int purchaseCount;
	public int expendGoldActivityID;
	public int expendCount;
	/// <summary>
	/// Keyed by pack amount; null until the server sends it.
	/// </summary>
	public Dictionary<int, int> purchaseBonus;
	/// <summary>
	/// Level-up gift IDs already claimed (giftData) and already bought (buyData).
	/// </summary>
	public List<int> giftData = new List<int>();
	public List<int> buyData = new List<int>();

	// hero screens
	public int passID;
	public int passSkillIndex;
	public FlowType flowType = FlowType.None;
	public uint upgradeMatUID;
	public uint revolutionMatUID;
	public bool tweenResetState;

	void notify(eGameDataUpdate eventName)
	{
		_gameDataUpdater.notify(eventName, null);
	}

	public bool alreadyGetLvUpGift(int id)
	{
		return giftData != null && giftData.Contains(id);
	}

	public bool alreadyBuyLvUpGift(int id)
	{
		return buyData != null && buyData.Contains(id);
	}

	/// <summary>
	/// Seconds until a point is full: the time to the next point plus one refill interval (param1
	/// to param4 of formula row 400 for EP, BP, AP and CP) for each further missing point; 0 when
	/// full.
	/// </summary>
	int getFullTime(int value, int limit, int cdTime, int interval)
	{
		if (value >= limit)
			return 0;
		return cdTime + (limit - value - 1) * interval;
	}

	FormulaRow refillRow
	{
		get { return TableManager.GetItem<FormulaTable, FormulaRow>(400u); }
	}

	public int getEpFullTime()
	{
		FormulaRow row = refillRow;
		return getFullTime(ep, epLimit, epCDTime, row == null ? 0 : (int)row.param1);
	}

	public int getBpFullTime()
	{
		FormulaRow row = refillRow;
		return getFullTime(bp, bpLimit, bpCDTime, row == null ? 0 : (int)row.param2);
	}

	public int getApFullTime()
	{
		FormulaRow row = refillRow;
		return getFullTime(ap, apLimit, apCDTime, row == null ? 0 : (int)row.param3);
	}

	public int getCpFullTime()
	{
		FormulaRow row = refillRow;
		return getFullTime(cp, cpLimit, cpCDTime, row == null ? 0 : (int)row.param4);
	}
}
