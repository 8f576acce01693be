using System.Collections.Generic;

/// <summary>
/// Dungeon progress, kept as SubZone entries by dungeon ID, plus the dungeon being played.
/// </summary>
public class DungeonManager
{
	public int currDungeon;
	public int currDungeonArea;
	/// <summary>
	/// The dungeon just cleared, so the dungeon list can open at it; 0 when none.
	/// </summary>
	public int currCompleteDungeon;
	public int availableMap;
	public int availableDungeon;
	/// <summary>
	/// Event per area of the dungeon being played.
	/// </summary>
	public List<int> randomEvents = new List<int>();
	/// <summary>
	/// Runs allowed for each dungeon per day. No table or reply carries it; 5 is the count in
	/// ProcSelectZone's example.
	/// </summary>
	public int maxTimesPerDay = 5;

	Dictionary<int, SubZone> _dungeonList = new Dictionary<int, SubZone>();

	/// <summary>
	/// An ID already held is overwritten.
	/// </summary>
	public void AddSubZone(SubZone subZone)
	{
		if (subZone == null)
			return;
		_dungeonList[subZone.ID] = subZone;
	}

	public void ClearAllSubZone()
	{
		_dungeonList.Clear();
	}

	public SubZone GetSubZone(int ID)
	{
		SubZone subZone = null;
		_dungeonList.TryGetValue(ID, out subZone);
		return subZone;
	}

	public int GetPassCount(int ID)
	{
		SubZone subZone = GetSubZone(ID);
		return subZone == null ? 0 : subZone.passCount;
	}

	public int GetPlayerTimesToday(int ID)
	{
		SubZone subZone = GetSubZone(ID);
		return subZone == null ? 0 : subZone.dailyPassCount;
	}

	public void resetTimes(int ID)
	{
		SubZone subZone = GetSubZone(ID);
		if (subZone != null)
			subZone.dailyPassCount = 0;
	}
}
