/*
 * Keeps temporary item records in a list that is unique by UID. AddTemporary updates the stored
 * record in place when its UID is already known and appends otherwise. The list getters build
 * parallel lists of UIDs, item IDs and counts in list order, so index i refers to the same record
 * in each. checkTime only broadcasts ON_UPDATE_TEMP_TIME through the GameDataUpdater this manager
 * owns.
 */
using System;
using System.Collections.Generic;

public class TemporaryManager
{
	private GameDataUpdater _gameDataUpdater = new GameDataUpdater();

	private List<Temporary> _temporaryList = new List<Temporary>();

	public GameDataUpdater gameDataUpdater
	{
		get
		{
			return _gameDataUpdater;
		}
	}

	public void AddTemporary(Temporary temporary)
	{
		if (temporary == null)
		{
			return;
		}
		Temporary existing = GetTemporary(temporary.UID);
		if (existing != null)
		{
			UpdateTemporary(temporary.UID, temporary);
		}
		else
		{
			_temporaryList.Add(temporary);
		}
	}

	private void UpdateTemporary(uint UID, Temporary temporary)
	{
		if (temporary != null)
		{
			Temporary existing = GetTemporary(UID);
			if (existing != null)
			{
				// pid and UID are kept. Only item, count, title and destroy time are overwritten.
				existing.itemID = temporary.itemID;
				existing.num = temporary.num;
				existing.title = temporary.title;
				existing.destroyTime = temporary.destroyTime;
			}
		}
	}

	public void RemoveTemporary(uint UID)
	{
		foreach (Temporary temporary in _temporaryList)
		{
			if (temporary != null && temporary.UID == UID)
			{
				// The break right after Remove is required: changing the list while the foreach
				// continues would throw on the next step.
				_temporaryList.Remove(temporary);
				break;
			}
		}
	}

	public void ClearAllTemporary()
	{
		_temporaryList.Clear();
	}

	public Temporary GetTemporary(uint UID)
	{
		foreach (Temporary temporary in _temporaryList)
		{
			if (temporary != null && temporary.UID == UID)
			{
				return temporary;
			}
		}
		return null;
	}

	public Temporary GetTemporaryByIndex(int index)
	{
		if (index < 0 || index >= _temporaryList.Count)
		{
			return null;
		}
		return _temporaryList[index];
	}

	public List<int> getItemIDList()
	{
		List<int> list = new List<int>();
		int count = _temporaryList.Count;
		for (int i = 0; i < count; i++)
		{
			list.Add(_temporaryList[i].itemID);
		}
		return list;
	}

	public List<int> getItemCountList()
	{
		List<int> list = new List<int>();
		int count = _temporaryList.Count;
		for (int i = 0; i < count; i++)
		{
			list.Add(_temporaryList[i].num);
		}
		return list;
	}

	public bool haveOvertimeTemporary()
	{
		Temporary temporary = null;
		int count = _temporaryList.Count;
		for (int i = 0; i < count; i++)
		{
			temporary = _temporaryList[i];
			// destroyTime is a server timestamp. A time left of 0 or less means the record has
			// expired, and one expired record is enough to return true.
			if (TimeCounter.getServerTimeLeft((int)temporary.destroyTime) <= 0)
			{
				return true;
			}
		}
		return false;
	}

	public int GetTemporaryCount()
	{
		return _temporaryList.Count;
	}

	public List<uint> getIDList()
	{
		List<uint> list = new List<uint>();
		int count = _temporaryList.Count;
		for (int i = 0; i < count; i++)
		{
			list.Add(_temporaryList[i].UID);
		}
		return list;
	}

	public void checkTime()
	{
		_gameDataUpdater.notify(eGameDataUpdate.ON_UPDATE_TEMP_TIME, null);
	}
}
