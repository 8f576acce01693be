using System.Collections.Generic;

/// <summary>
/// Progress of one daily mission (NetDataKey_DailyMission); type is the DailyMissionTable row's.
/// </summary>
public class DailyMission
{
	/// <summary>
	/// Mission types whose completion the server decides, so the client does not set canComplete.
	/// </summary>
	public enum enuType
	{
		enumType_Pvp = 4,
		enumType_Dungeon = 5,
	}

	public int ID;
	public int type;
	public int count;
	public int param;
	public bool received;
	public bool canComplete;
}

/// <summary>
/// Daily missions by mission ID.
/// </summary>
public class DailyMissionManager
{
	Dictionary<int, DailyMission> _missionList = new Dictionary<int, DailyMission>();

	/// <summary>
	/// A mission ID already held is overwritten.
	/// </summary>
	public void addDailyMission(DailyMission mission)
	{
		if (mission == null)
			return;
		_missionList[mission.ID] = mission;
	}

	public void clearAllDailMission()
	{
		_missionList.Clear();
	}

	public DailyMission getDailyMission(int ID)
	{
		DailyMission mission = null;
		_missionList.TryGetValue(ID, out mission);
		return mission;
	}

	/// <summary>
	/// True when some mission's reward can be claimed now.
	/// </summary>
	public bool haveAnyCompleteMission()
	{
		foreach (DailyMission mission in _missionList.Values)
		{
			if (mission.canComplete && !mission.received)
				return true;
		}
		return false;
	}
}
