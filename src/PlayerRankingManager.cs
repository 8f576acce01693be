using System.Collections.Generic;

/// <summary>
/// Ranking boards by ranking type (RankingData.TYPE_*): the rows in order, the player's own score,
/// order and board parameter, the unclaimed reward, and whether the board should be fetched again.
/// </summary>
public class PlayerRankingManager
{
	public enum TYPE
	{
		ACTIVITY = RankingData.TYPE_NORMAL_ACTIVITY_POINT,
	}

	/// <summary>
	/// A fetched board is fetched again when asked for this many seconds later.
	/// </summary>
	const int UPDATE_INTERVAL = 60;

	/// <summary>
	/// The board the ranking screen shows.
	/// </summary>
	public int currType;
	public int warIndex;
	public int warTeamID;
	/// <summary>
	/// Other players' decks, keyed by ranking type and pid, e.g. "6" + pid.
	/// </summary>
	public Dictionary<string, PC[,]> detailDeckCache = new Dictionary<string, PC[,]>();

	Dictionary<int, List<RankingData>> _rankingData = new Dictionary<int, List<RankingData>>();
	Dictionary<int, int> _myScore = new Dictionary<int, int>();
	Dictionary<int, int> _myOrder = new Dictionary<int, int>();
	Dictionary<int, int> _param = new Dictionary<int, int>();
	Dictionary<int, RankingBonusData> _rankingBonus = new Dictionary<int, RankingBonusData>();
	/// <summary>
	/// Seconds since each board was last fetched; a type with no entry counts as stale.
	/// </summary>
	Dictionary<int, int> _fetchedTime = new Dictionary<int, int>();

	public List<RankingData> getRankingDataList(int type)
	{
		List<RankingData> list = null;
		if (!_rankingData.TryGetValue(type, out list))
		{
			list = new List<RankingData>();
			_rankingData[type] = list;
		}
		return list;
	}

	/// <summary>
	/// Rows are kept sorted by order.
	/// </summary>
	public void addRankingData(int type, RankingData data)
	{
		if (data == null)
			return;
		List<RankingData> list = getRankingDataList(type);
		list.Add(data);
		list.Sort((x, y) => x.order.CompareTo(y.order));
	}

	public void clearAllRankingData(int type)
	{
		getRankingDataList(type).Clear();
	}

	public RankingData getRankintData(int type, string pid)
	{
		return getRankingDataList(type).Find(x => x.pid == pid);
	}

	public int getMySore(int type)
	{
		int value = 0;
		_myScore.TryGetValue(type, out value);
		return value;
	}

	public void setMySore(int type, int score)
	{
		_myScore[type] = score;
	}

	/// <summary>
	/// 0 while the player is not on the board.
	/// </summary>
	public int getMyOrder(int type)
	{
		int value = 0;
		_myOrder.TryGetValue(type, out value);
		return value;
	}

	public void setMyOrder(int type, int order)
	{
		_myOrder[type] = order;
	}

	public int getParam(int type)
	{
		int value = 0;
		_param.TryGetValue(type, out value);
		return value;
	}

	public void setParam(int type, int param)
	{
		_param[type] = param;
	}

	public RankingBonusData getRankingBonus(int type)
	{
		RankingBonusData data = null;
		_rankingBonus.TryGetValue(type, out data);
		return data;
	}

	public void setRankingBonus(int type, RankingBonusData data)
	{
		_rankingBonus[type] = data;
	}

	public void clearRankingBonus(int type)
	{
		_rankingBonus.Remove(type);
	}

	/// <summary>
	/// True when the board should be fetched from the server.
	/// </summary>
	public bool getUpdateFlag(int type)
	{
		return !_fetchedTime.ContainsKey(type);
	}

	/// <summary>
	/// false marks the board as just fetched; true marks it stale.
	/// </summary>
	public void setUpdateFlag(int type, bool flag)
	{
		if (flag)
			_fetchedTime.Remove(type);
		else
			_fetchedTime[type] = 0;
	}

	/// <summary>
	/// Called every second by TimeCounter; a board becomes stale UPDATE_INTERVAL seconds after it
	/// was fetched.
	/// </summary>
	public void checkTime()
	{
		List<int> types = new List<int>(_fetchedTime.Keys);
		foreach (int type in types)
		{
			if (++_fetchedTime[type] >= UPDATE_INTERVAL)
				_fetchedTime.Remove(type);
		}
	}
}
