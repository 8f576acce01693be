/*
 * Loads the player's achievement list from key "0", a collection indexed "0", "1" and so on. Each
 * entry holds an ID, progress, a completed flag, a reward-taken flag and an SN list, at keys "0"
 * to "4". An entry is kept only if its AchievementTable row exists and unlocks at or below the
 * player's level; hidden rows are logged and skipped. Afterward the manager rechecks which rewards
 * are claimable, and ON_CHECK_ACHIEVEMENT_REPLY is sent.
 */
using System;
using System.Collections;
using LitJson;
using Mars;
using UnityEngine;

public class CheckAchievementInfoReply : NetReplyBase
{
	public CheckAchievementInfoReply()
	{
	}

	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("CheckAchievementInfoReply::OnNetReply - reply is null");
			return;
		}
		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("CheckAchievementInfoReply::OnNetReply {0}", obj.ToJson()));
			}
			catch (Exception ex)
			{
				Debug.LogWarning("CheckAchievementInfoReply::OnNetReply Exception:" + ex);
			}
		}
		JsonData achievements = obj["0"];
		if (achievements == null)
		{
			return;
		}
		// Ensures the table is loaded before GetTable reads it.
		TableManager.CheckAndLoadDesign<AchievementTable>();
		AchievementTable table = TableManager.GetTable<AchievementTable>();
		for (int i = 0; i < achievements.Count; i++)
		{
			if (achievements[i.ToString()] != null)
			{
				Achievement achievement = new Achievement();
				achievement.ID = (int)achievements[i.ToString()]["0"];
				achievement.progress = (int)achievements[i.ToString()]["1"];
				achievement.isCompleted = (int)achievements[i.ToString()]["2"];
				achievement.isReceiveReward = (int)achievements[i.ToString()]["3"];
				AchievementRow item = table.GetItem((uint)achievement.ID);
				// With levelon 10, the entry is ignored for a level-9 player and accepted at level
				// 10.
				if (item != null && item.levelon <= PlayerData.instance.level)
				{
					achievement.sequence = item.sequence;
					JsonData snData = achievements[i.ToString()]["4"];
					for (int j = 0; j < snData.Count; j++)
					{
						achievement.SNList.Add((int)achievements[i.ToString()]["4"][j.ToString()]);
					}
					if (item.isHide != 1)
					{
						PlayerData.instance.achievementMgr.UpdateAchievement(achievement.ID, achievement);
					}
					else
					{
						Debug.LogWarning(achievement.ID + "is excluded.");
					}
				}
			}
		}
		PlayerData.instance.achievementMgr.CheckRewardableState();
		base.SubjectNotify(eSubjectKind.ON_CHECK_ACHIEVEMENT_REPLY, new ArrayList());
	}
}
