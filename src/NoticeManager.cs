/*
 * Keeps an in-memory list of Notice records in which each UID appears at most once, because
 * AddNotice overwrites the fields of a record already stored under that UID instead of appending a
 * second one. Callers look notices up by UID or by list position. They can also read item IDs,
 * counts and UIDs as separate lists in the same order, and ask whether any notice's destroyTime
 * has passed on the server clock. checkTime sends an ON_UPDATE_NOTICE_TIME event through the owned
 * GameDataUpdater.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class NoticeManager
{
	GameDataUpdater _gameDataUpdater = new GameDataUpdater();
	public GameDataUpdater gameDataUpdater { get{ return _gameDataUpdater; } }
	
	List<Notice> _noticeList = new List<Notice>();
	
	public void AddNotice(Notice notice)
	{
		if(null == notice)
			return;
		// An existing record is updated in place, so it keeps its object reference and its
		// position in the list.
		Notice temp = GetNotice(notice.UID);
		if(null != temp)
			UpdateNotice(notice.UID, notice);
		else
			_noticeList.Add(notice);
	}
	
	public void UpdateNotice(uint UID, Notice notice)
	{
		if(null == notice)
			return ;
		Notice temp = GetNotice(UID);
		if(null == temp)
			return;
		// Only these four fields are copied; UID and pid of the stored record stay as they were.
		temp.itemID		= notice.itemID;
		temp.num		= notice.num;
		temp.title		= notice.title;
		temp.destroyTime	= notice.destroyTime;
	}
	
	public void RemoveNotice(uint UID)
	{
		foreach(Notice item in _noticeList)
		{
			if(null == item
			|| item.UID != UID)
				continue;
			// Returning right after Remove stops the foreach from advancing over a list it has
			// just changed, which would throw InvalidOperationException. An unknown UID leaves the
			// list untouched.
			_noticeList.Remove(item);
			return;
		}
		return;
	}
	
	public void ClearAllNotice()
	{
		_noticeList.Clear();
	}
	
	public Notice GetNotice(uint UID)
	{
		// Linear search that skips null entries and returns the first match, or null if no UID
		// matches.
		foreach(Notice item in _noticeList)
		{
			if(null == item
			|| item.UID != UID)
				continue;
			return item;
		}
		return null;
	}

	public Notice GetNoticeByIndex(int index)
	{
		// An out-of-range index gives null rather than throwing.
		if(index < 0 || index >= _noticeList.Count)
			return null;
		return _noticeList[index];
	}

	public List<int> getItemIDList()
	{
		List<int> idList = new List<int>();

		int count = _noticeList.Count;
		for(int i = 0; i < count; i++)
		{
			// Index i in this list, in getItemCountList and in getIDList refers to the same
			// notice.
			idList.Add(_noticeList[i].itemID);
		}

		return idList;
	}

	public List<int> getItemCountList()
	{
		List<int> countList = new List<int>();
		
		int count = _noticeList.Count;
		for(int i = 0; i < count; i++)
		{
			countList.Add(_noticeList[i].num);
		}
		
		return countList;
	}

	public bool haveOvertimeNotice()
	{
		Notice notice = null;
		int count = _noticeList.Count;
		for(int i = 0; i < count; i++)
		{
			notice = _noticeList[i];
			// Returns true as soon as any notice has zero or less time left; an empty list gives
			// false.
			if(TimeCounter.getServerTimeLeft((int)notice.destroyTime) <= 0)
				return true;
		}

		return false;
	}

	public int GetNoticeCount()
	{
		return _noticeList.Count;
	}

	public List<uint> getIDList()
	{
		List<uint> idList = new List<uint>();
		
		int count = _noticeList.Count;
		for(int i = 0; i < count; i++)
		{
			idList.Add(_noticeList[i].UID);
		}
		
		return idList;
	}

	public void checkTime()
	{
		_gameDataUpdater.notify(eGameDataUpdate.ON_UPDATE_NOTICE_TIME, null);
	}
}

public class Notice
{
	public uint UID;
	public int itemID;
	public int num;
	public string pid = string.Empty;
	public string title = string.Empty;
	public uint destroyTime;
}
