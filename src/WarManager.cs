/*
 * Holds the state of the current war activity: the war, daily war, deck and team the player is in,
 * plus scores, daily properties and rival data. Daily war IDs come from the activity table row for
 * nowWarID. Its strParam1 is a comma-separated list of IDs that getDailyWarIndex and
 * getDailyWarIDbyIndex walk. isWarTime compares the activity's end time with server time through
 * TimeCounter.
 */
using System;
using System.Collections.Generic;

public class WarManager
{
	private int _currSubZoneID;

	private int _currEventID;

	public int nowWarID;

	public int nowDailyWarID;

	public int nowDeckID;

	public int teamID;

	public int teamCount;

	public int score;

	public int teamProperty;

	public int enemyProperty;

	public string selectedPid = string.Empty;

	public Dictionary<int, List<int>> winCount = new Dictionary<int, List<int>>();

	public Dictionary<int, Dictionary<int, int>> dailyScore = new Dictionary<int, Dictionary<int, int>>();

	public Dictionary<int, int> dailyProperty = new Dictionary<int, int>();

	public List<WarData> _rivalData = new List<WarData>();

	private Dictionary<int, PC> _rivalDeck = new Dictionary<int, PC>();

	public Dictionary<int, PC> rivalDeck
	{
		get
		{
			return _rivalDeck;
		}
		set
		{
			_rivalDeck = value;
		}
	}

	public int currSubZoneID
	{
		get
		{
			return _currSubZoneID;
		}
		set
		{
			_currSubZoneID = value;
		}
	}

	public int currEventID
	{
		get
		{
			return _currEventID;
		}
		set
		{
			_currEventID = value;
		}
	}

	public bool isWarTime()
	{
		if (nowWarID <= 0)
		{
			return false;
		}
		Activity activity = PlayerData.instance.activityMgr.getActivity(nowWarID);
		if (activity != null && TimeCounter.getServerTimeLeft(activity.endTime) > 0)
		{
			return true;
		}
		return false;
	}

	public WarData getWarData(string pid)
	{
		for (int i = 0; i < _rivalData.Count; i++)
		{
			if (_rivalData[i] != null && _rivalData[i].pid == pid)
			{
				return _rivalData[i];
			}
		}
		return null;
	}

	public int getSelfProperty()
	{
		if (dailyProperty.Count <= 0)
		{
			return 1;
		}
		// An empty map defaults to 1. Once the map has any entry, teamID must be a key, or the
		// indexer throws.
		return dailyProperty[teamID];
	}

	public int getEnemyProperty()
	{
		if (dailyProperty.Count <= 0)
		{
			return 1;
		}
		// Teams are 1 and 2. The enemy of team 1 is 2, and any other teamID maps to 1.
		int key = ((teamID != 1) ? 1 : 2);
		return dailyProperty[key];
	}

	public int getRivalCount()
	{
		return _rivalData.Count;
	}

	public int getDailyWarIndex()
	{
		int result = -1;
		ActivityRow item = TableManager.GetItem<ActivityTable, ActivityRow>((uint)nowWarID);
		if (item != null)
		{
			// For strParam1 "3,7,9" and nowDailyWarID 7 the result is 1. The result is -1 when the
			// ID is absent or there is no row. Convert.ToInt32 throws on a non-numeric entry.
			string[] dailyWarIDs = item.strParam1.Split(',');
			int position = 0;
			foreach (string dailyWarID in dailyWarIDs)
			{
				if (Convert.ToInt32(dailyWarID) == nowDailyWarID)
				{
					return position;
				}
				position++;
			}
		}
		return result;
	}

	public int getDailyWarIDbyIndex(int index)
	{
		ActivityRow item = TableManager.GetItem<ActivityTable, ActivityRow>((uint)nowWarID);
		if (item != null)
		{
			string[] dailyWarIDs = item.strParam1.Split(',');
			int position = 0;
			foreach (string dailyWarID in dailyWarIDs)
			{
				if (position == index)
				{
					return Convert.ToInt32(dailyWarID);
				}
				position++;
			}
		}
		return 0;
	}

	/// <summary>
	/// Sums every value in the inner dictionary for subActivityID. Returns 0 when the key is
	/// missing or the dictionary is empty.
	/// </summary>
	public int getAllScoreByActivity(int subActivityID)
	{
		int total = 0;
		if (dailyScore.ContainsKey(subActivityID) && dailyScore[subActivityID].Count > 0)
		{
			foreach (int key in dailyScore[subActivityID].Keys)
			{
				total += dailyScore[subActivityID][key];
			}
		}
		return total;
	}

	/// <summary>
	/// Returns the name for team 1 or 2, and an empty string for any other ID.
	/// </summary>
	public string getTeamName(int teamID)
	{
		string result = string.Empty;
		switch (teamID)
		{
		case 1:
			result = "冥神界";
			break;
		case 2:
			result = "帝國界";
			break;
		}
		return result;
	}
}
