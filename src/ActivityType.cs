/// <summary>
/// Two holders of integer constants with no behaviour. ActivityType numbers activity kinds from 0
/// to 19 in sequence; PointBonusID holds a separate, non-contiguous set of ids.
/// </summary>
public class ActivityType
{
	public const int NONE = 0;
	public const int ZONE = 1;
	public const int DAILY = 2;
	public const int DROP_UP = 3;
	public const int EVENT = 4;
	public const int KILL_MOB = 5;
	public const int CARD_STORY = 6;
	public const int MALL_GOLD = 7;
	public const int CHANGE_NPC = 8;
	public const int ROULETTE = 9;
	public const int EXP_UP = 10;
	public const int ADD_MONEY_UP = 11;
	public const int EP_EVENT = 12;
	public const int EXPEND_GOLD = 13;
	public const int PVP_RANK = 14;
	public const int BOSS_RANK = 15;
	public const int ARENA_RANK = 16;
    public const int WAR_ALL = 17;      //戰場排名：符咒 + 武器
    public const int WAR_DAILY = 18;    //戰場排名：一般排名
    public const int TEAM_ACTIVITY = 19;
}

/// <summary>
/// Its values form their own id space and do not line up with the ActivityType numbers.
/// </summary>
public class PointBonusID 
{
    public const int BOSS = 1;
    public const int PVP = 2;
    public const int ARENA = 7;
    public const int LEVELUP = 17;
    public const int FB = 18;
    public const int LINE = 19;
    public const int WAR_DAILY = 1;
}
