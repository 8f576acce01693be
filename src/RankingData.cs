/// <summary>
/// One row of a ranking board. The TYPE_* numbers are the ranking types of the ranking requests.
/// </summary>
public class RankingData
{
	public const int TYPE_BOSS_POINT = 5;
	public const int TYPE_PVP_POINT = 6;
	public const int TYPE_NORMAL_ACTIVITY_POINT = 8;
	public const int TYPE_LEAGUE_POINT = 9;
	public const int TYPE_CRITICALITY_WAR_POINT = 10;

	public string nickname = string.Empty;
	public int level;
	public int rank;
	public int order;
	public int leaderID;
	public string pid = string.Empty;
}

public class BossPointRankingData : RankingData
{
	public int point;
}

public class PVPPointRankingData : RankingData
{
	public int point;
}

public class ActivityRankingData : RankingData
{
	public int point;
}

public class ArenaPointRankingData : RankingData
{
	public int point;
}

public class WarRankingData : RankingData
{
	public int point;
}

/// <summary>
/// A ranking reward waiting to be claimed.
/// </summary>
public class RankingBonusData
{
	public int ranking;
	public int point;
	public int itemID;
	public int itemCount;
}

public class BossRankingBonusData : RankingBonusData
{
}

public class PVPRankingBonusData : RankingBonusData
{
	public int rank;
}

public class ActivityRankingBonusData : RankingBonusData
{
	public int activity;
}
