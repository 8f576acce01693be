/// <summary>
/// Integer codes that identify a command, numbered 1 to 47 with no gaps or repeats, so each number
/// maps to exactly one command.
/// </summary>
public static class CommandType
{
	/// <summary>
	/// These are plain int constants, so a new command needs an unused number such as 48 to stay
	/// unique.
	/// </summary>
	public const int AUTO_ADD_EP = 1 ;
	public const int AUTO_ADD_BP = 2;
	public const int MALL_GOLD_ACTIVITY = 3;
	public const int REMOVE_BOSS_CD = 4;
	public const int GET_INVITE_LIST = 5;
	public const int READ_INVITE = 6;
	public const int DELETE_INVITE = 7;
	public const int GET_NOTICE_LIST = 8;
	public const int GET_NOTICE_ITEM = 9;
	public const int GET_ALL_NOTICE_ITEM = 10;
	/// <summary>
	/// The notice, temporary and gift groups each use three consecutive codes in list, single item,
	/// all items order, covering 8 to 16.
	/// </summary>
	public const int GET_TEMPORARY_LIST = 11;
	public const int GET_TEMPORARY_ITEM = 12;
	public const int GET_ALL_TEMPORARY_ITEM = 13;
	public const int GET_GIFT_LIST = 14;
	public const int GET_GIFT_ITEM = 15;
	public const int GET_ALL_GIFT_ITEM = 16;
	public const int GET_SUPPORT_LIST = 17;
	public const int GET_BOSS_LIST = 18;
	public const int GET_LOTTERY_LIST = 19;
	public const int GET_ACTIVITY_LIST = 20;
	public const int GET_MALL_LIST = 21;
	/// <summary>
	/// The four buy-limit codes run from 22 to 25 in card, deck, item, skill order.
	/// </summary>
	public const int BUY_CARD_LIMIT = 22;
	public const int BUY_DECK_LIMIT = 23;
	public const int BUY_ITEM_LIMIT = 24;
	public const int BUY_SKILL_LIMIT = 25;
	public const int AWARD_RANKING_BONUS = 26;
	public const int GET_DAILY_MISSION = 27;
	public const int GET_FRIEND_LIST = 28;
	public const int CLEAR_PVP_COOLDOWN = 29;
	public const int REVIVAL = 30;
	public const int RETRIEVE_POINT = 31;
	public const int PRESENTEE_COUNT = 32;
	public const int SELLITEMLIST= 33;
	public const int RETGUILDDETAIL= 34;
	/// <summary>
	/// The auto-add codes are not contiguous: EP is 1, BP is 2, IP is 35, AP is 43 and CP is 44.
	/// </summary>
	public const int AUTO_ADD_IP = 35;
    public const int RECEIVE_LOGIN_BONUS = 36;
    public const int RECOVER_IP = 37;
    public const int MY_CARD = 38;
    public const int ADJUST_TIME = 39;
    public const int GET_SHOP_LIST = 40;
    public const int REFRESH_SHOP_LIST = 41;
    public const int BUY_MONEY = 42;
    public const int AUTO_ADD_AP = 43;
    public const int AUTO_ADD_CP = 44 ;
    public const int DELETEGUILDMSG = 45 ;
    public const int REPORTCHEATER = 46 ;
    public const int REWARD_VIDEO = 47;
}
