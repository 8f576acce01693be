/*
 * Keeps sub-zones in a dictionary keyed by ID, together with the current area, the current
 * sub-zone and the random event ID for each area. AddSubZone inserts an unknown ID. For a known ID
 * it copies the incoming values into the stored object through UpdateSubZone, so the object
 * already in the dictionary stays in place. Every flag and pass-count accessor looks up the ID
 * first. When the ID is missing, it does nothing or returns 0.
 */
using System;
using System.Collections.Generic;

public class SubZoneManager
{
	public int currSubZone;

	public int currArea;

	public int availableZone;

	public int availableSubZone;

	public int bookSubZone = 1;

	public List<int> randomEvents = new List<int>();

	public List<int> newcompleteSubZones = new List<int>();

	private Dictionary<int, SubZone> _subZoneList = new Dictionary<int, SubZone>();

	public int GetSubZoneCount()
	{
		return _subZoneList.Count;
	}

	/// <summary>
	/// Indexes randomEvents by currArea and returns 0 when currArea is past the end: currArea 3
	/// with two events gives 0.
	/// </summary>
	public int currEvent
	{
		get
		{
			if (currArea >= randomEvents.Count)
			{
				return 0;
			}
			return randomEvents[currArea];
		}
	}

	public void AddSubZone(SubZone subZone)
	{
		if (subZone == null)
		{
			return;
		}
		SubZone subZone2 = GetSubZone(subZone.ID);
		if (subZone2 != null)
		{
			UpdateSubZone(subZone.ID, subZone);
		}
		else
		{
			_subZoneList.Add(subZone.ID, subZone);
		}
	}

	public void UpdateSubZone(int ID, SubZone subZone)
	{
		if (subZone == null)
		{
			return;
		}
		SubZone subZone2 = GetSubZone(ID);
		if (subZone2 == null)
		{
			return;
		}
		// Flags are copied element by element into the stored array. hideEvents below is assigned
		// by reference, so both objects then share one list.
		for (int i = 0; i < 4; i++)
		{
			subZone2.flags[i] = subZone.flags[i];
		}
		subZone2.passCount = subZone.passCount;
		subZone2.dailyPassCount = subZone.dailyPassCount;
		subZone2.hideEvents = subZone.hideEvents;
	}

	public SubZone GetSubZone(int ID)
	{
		if (!_subZoneList.ContainsKey(ID))
		{
			return null;
		}
		return _subZoneList[ID];
	}

	/// <summary>
	/// Reads the IDs from the values, skipping null entries, in dictionary enumeration order.
	/// </summary>
	public List<int> getIDList()
	{
		List<int> list = new List<int>();
		foreach (KeyValuePair<int, SubZone> subZone in _subZoneList)
		{
			if (subZone.Value != null)
			{
				list.Add(subZone.Value.ID);
			}
		}
		return list;
	}

	public void ClearAllSubZone()
	{
		_subZoneList.Clear();
	}

	public void SetFlag1(int ID, int flag)
	{
		SetFlag(ID, SubZone.eFlagType.FLAG_1, flag);
	}

	public int GetFlag1(int ID)
	{
		return GetFlag(ID, SubZone.eFlagType.FLAG_1);
	}

	public void SetFlag2(int ID, int flag)
	{
		SetFlag(ID, SubZone.eFlagType.FLAG_2, flag);
	}

	public int GetFlag2(int ID)
	{
		return GetFlag(ID, SubZone.eFlagType.FLAG_2);
	}

	public void SetFlag3(int ID, int flag)
	{
		SetFlag(ID, SubZone.eFlagType.FLAG_3, flag);
	}

	public int GetFlag3(int ID)
	{
		return GetFlag(ID, SubZone.eFlagType.FLAG_3);
	}

	public void SetFlag4(int ID, int flag)
	{
		SetFlag(ID, SubZone.eFlagType.FLAG_4, flag);
	}

	public int GetFlag4(int ID)
	{
		return GetFlag(ID, SubZone.eFlagType.FLAG_4);
	}

	/// <summary>
	/// Counts of zero or less are ignored, so this method only ever raises passCount.
	/// </summary>
	public void AddPassCount(int ID, int count = 1)
	{
		if (count <= 0)
		{
			return;
		}
		SubZone subZone = GetSubZone(ID);
		if (subZone != null)
		{
			subZone.passCount += count;
		}
	}

	public int GetPassCount(int ID)
	{
		SubZone subZone = GetSubZone(ID);
		if (subZone == null)
		{
			return 0;
		}
		return subZone.passCount;
	}

	public bool IsPassed(int ID)
	{
		if (GetPassCount(ID) > 0)
		{
			return true;
		}
		return false;
	}

	private void SetFlag(int ID, SubZone.eFlagType type, int flag)
	{
		SubZone subZone = GetSubZone(ID);
		if (subZone != null)
		{
			// The enum value is the array index: FLAG_1 is 0 and FLAG_4 is 3.
			subZone.flags[(int)type] = flag;
		}
	}

	private int GetFlag(int ID, SubZone.eFlagType type)
	{
		SubZone subZone = GetSubZone(ID);
		if (subZone == null)
		{
			return 0;
		}
		return subZone.flags[(int)type];
	}
}
