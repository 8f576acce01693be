/*
 * Holds the current Activity records, unique by ID, and answers queries by joining each ID to its
 * ActivityTable row for type and display order. checkTime pushes a time-update notice through the
 * manager's own GameDataUpdater.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActivityManager
{
	public int			currActivity;
	
	private GameDataUpdater _gameDataUpdater = new GameDataUpdater();
	
	private List<Activity> _activityList = new List<Activity>();
	
	public GameDataUpdater gameDataUpdater
	{
		get
		{
			return _gameDataUpdater;
		}
	}
	
	/// <summary>
	/// A duplicate ID is dropped and the first entry is kept. activity must be non-null, since its
	/// ID is read before the check.
	/// </summary>
	public void addActivity(Activity activity)
	{
		Activity _activity = getActivity(activity.ID);
		if (_activity != null)
			return;
		_activityList.Add(activity);
	}
	
	public Activity getActivity(int ID){
		foreach (Activity _activity in _activityList) {
			if (_activity == null) continue;
		
			if (_activity.ID == ID) {
				return _activity;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Activities with no table row are left out. A missing table gives an empty list rather than
	/// null.
	/// </summary>
	public List<Activity> getActivityListByType(int type){
		List<Activity> _list = new List<Activity>();
		ActivityTable activityTable = TableManager.GetTable<ActivityTable>();
		if (activityTable == null)
		{
			return _list;
		}
		ActivityRow _activityData = null;
		foreach (Activity _activity in _activityList) {
			if (_activity == null)
				continue;
			_activityData = activityTable.GetItem((uint)_activity.ID);
			if (_activityData == null)
				continue;
			
			
			if (_activityData.type == type) {
				_list.Add(_activity);
			}
		}
		
		return _list;
	}
	
	public List<int> getActivityIDList(){
		List<int> _list = new List<int>();
		foreach (Activity _activity in _activityList) {
			if (_activity == null) continue;
			
			_list.Add(_activity.ID);
		}
		
		if(_list.Count > 1)
		{
			_list.Sort(SortActivity);
		}
		
		return _list;
	}
	
	/// <summary>
	/// Orders by ascending table order, and if either ID has no row the pair counts as equal.
	/// List.Sort is not stable, so tied entries may come back in any order.
	/// </summary>
	public int SortActivity(int former, int latter)
	{
		ActivityRow a = TableManager.GetItem<ActivityTable, ActivityRow>((uint)former);
		ActivityRow b = TableManager.GetItem<ActivityTable, ActivityRow>((uint)latter);
		if(a == null || b == null)
		{
			return 0;
		}
		
		if(a.order > b.order)
		{
			return 1;
		}
		else if(a.order < b.order)
		{
			return -1;
		}
		
		return 0;
	}

	public void clearAll(){
		_activityList.Clear();
	}

	public void checkTime() {
		_gameDataUpdater.notify(eGameDataUpdate.ON_UPDATE_ACTIVITY_TIME, new ArrayList ());
	}
}

public class Activity{
	public int ID;
	public int endTime;
	public int daily;
	public int count;
	public int cooldown;
}
