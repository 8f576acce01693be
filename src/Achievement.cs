/*
 * Keeps a list of Achievement records, finds them by ID or list position, and changes their
 * progress and reward flags. It also tracks, through rewardable, whether any completed achievement
 * still has its reward unclaimed. Only UpdateAchievement and CheckRewardableState recompute that
 * flag. SetReveiveAchievementReward and the progress setters change entries without touching
 * rewardable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AchievementManager
{
	private bool _rewardable = false;
	
	private List<Achievement> _achievementList = new List<Achievement>();
	
	public bool rewardable
	{
		get
		{
			return _rewardable;
		}
		set
		{
			_rewardable = value;
		}
	}

	public void AddAchievement(Achievement achievement) {
		if (achievement == null)
			return;
		
		// Contains compares references, because Achievement does not override Equals. A different
		// object with an ID already in the list is therefore still added, and GetAchievement keeps
		// returning the earlier one.
		if (_achievementList.Contains(achievement)) {
			Debug.LogWarning("some achivement index already exist!"+achievement.ID);
			return;
		}
		_achievementList.Add(achievement);
	}
	
	public Achievement GetAchievement(int ID){
		foreach (Achievement _achievement in _achievementList) {
			if (_achievement == null) continue;
			
			if (_achievement.ID == ID) {
				return _achievement;
			}
		}
		return null;
	}
	
	public List<Achievement> GetAchievementList(){
		return _achievementList;
	}
	
	public Achievement GetAchievementByIndex(int index){
		if (index < 0 || index >= _achievementList.Count)
			return null;
		
		return _achievementList[index];
	}

	/// <summary>
	/// Copies only progress, isReceiveReward and isCompleted onto the stored entry with this ID,
	/// then rescans the whole list. For example, any entry with isCompleted 1 and isReceiveReward 0
	/// sets rewardable true; if no entry qualifies, rewardable is set false.
	/// </summary>
	public void UpdateAchievement(int ID, Achievement achievement)
	{
		if (achievement == null)
			return;

		Achievement _archievement = GetAchievement (ID);
		if (_archievement == null)
			return;
		
		_archievement.progress = achievement.progress;
		_archievement.isReceiveReward = achievement.isReceiveReward;
		_archievement.isCompleted = achievement.isCompleted;

		for(int i = 0; i < _achievementList.Count; i++)
		{
			if (_achievementList [i].isCompleted == 1 && _achievementList [i].isReceiveReward == 0) {
				rewardable = true;
				return;
			}
		}
		rewardable = false;
	}
	
	public void ClearAllAchievement()
	{
		_achievementList.Clear();
	}
	
	public void SetAchievementProgress(int ID, int progress)
	{
		Achievement _archievement = GetAchievement(ID);
		if (_archievement == null)
			return;
		_archievement.progress = progress;
	}
	
	/// <summary>
	/// Amounts of zero or less are ignored, unlike SetAchievementProgress, which stores any value.
	/// </summary>
	public void AddAchievementProgress(int ID, int progress = 1)
	{
		if (progress <= 0)
			return;
		
		Achievement _archievement = GetAchievement(ID);
		if (_archievement == null)
			return;
		_archievement.progress += progress;
	}
	
	public void SetReveiveAchievementReward(int ID, int isReveive)
	{
		Achievement _archievement = GetAchievement(ID);
		if (_archievement == null)
			return;
		_archievement.isReceiveReward = isReveive;
	}
	
	public int IsReveiveAchievementReward(int ID)
	{
		Achievement _archievement = GetAchievement(ID);
		if (_archievement == null)
			return 0;
		return _archievement.isReceiveReward;
	}
	
	/// <summary>
	/// Only ever raises rewardable to true, and once it is true the remaining entries are skipped.
	/// Within this class only UpdateAchievement lowers the flag.
	/// </summary>
	public void CheckRewardableState(){
		for(int i = 0; i < _achievementList.Count; i++)
		{
			if (!rewardable) {
				if (_achievementList [i].isCompleted == 1 && _achievementList [i].isReceiveReward == 0) {
					rewardable = true;
				}
			}
		}
	}
}

public class Achievement
{
	public int ID;
	public int progress;
	public int isCompleted;
	public int isReceiveReward;
	public int sequence;
	
	public List<int> SNList = new List<int>();
}
