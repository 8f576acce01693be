/*
 * Marks the achievement whose ID is in key "0" as completed and stores it back in the achievement
 * manager. It then rechecks claimable rewards and sends the ID to ON_COMPLETE_ACHIEVEMENT_REPLY
 * subscribers. A null key "0" returns without any change.
 */
using System;
using System.Collections;
using LitJson;
using Mars;
using UnityEngine;

public class CompleteAchievementReply : NetReplyBase
{
	public CompleteAchievementReply()
	{
	}

	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("CompleteAchievementReply::OnNetReply - reply is null");
			return;
		}
		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("CompleteAchievementReply::OnNetReply {0}", obj.ToJson()));
			}
			catch (Exception ex)
			{
				Debug.LogWarning("CompleteAchievementReply::OnNetReply Exception:" + ex);
			}
		}
		JsonData jsonData = obj["0"];
		if (jsonData == null)
		{
			return;
		}
		int achievementID = (int)obj["0"];
		Achievement achievement = PlayerData.instance.achievementMgr.GetAchievement(achievementID);
		achievement.isCompleted = 1;
		PlayerData.instance.achievementMgr.UpdateAchievement(achievementID, achievement);
		// The recheck runs after the update so that the newly completed flag is counted.
		PlayerData.instance.achievementMgr.CheckRewardableState();
		ArrayList arrayList = new ArrayList();
		arrayList.Add(achievementID);
		base.SubjectNotify(eSubjectKind.ON_COMPLETE_ACHIEVEMENT_REPLY, arrayList);
	}
}
