/*
 * Rebuilds the achievement list from the server table under key "0" and the design
 * AchievementTable. Server entries are read by consecutive string indices and dropped when their
 * design row is missing or needs a higher level than the player's; hidden rows are never added. A
 * second pass adds a zero-progress achievement for every design id still absent.
 * CheckRewardableState then runs, and the flag under key "1" goes to ON_UPDATE_ACHIEVEMENT_REPLY
 * subscribers.
 */
using UnityEngine;
using System.Collections;
using Mars;
using System;
using LitJson;

public class UpdateAchievementInfoReply : NetReplyBase
{
    public UpdateAchievementInfoReply()
    {
    }

    public override void OnNetReply(JsonData obj)
    {
        if (obj == null)
        {
            UnityEngine.Debug.LogError("UpdateAchievementInfoReply::OnNetReply - reply is null");
            return;
        }
      
  
        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                UnityEngine.Debug.Log(string.Format("UpdateAchievementInfoReply::OnNetReply {0}", obj.ToJson()));
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogWarning("UpdateAchievementInfoReply::OnNetReply Exception:" + ex);
            }
        }
        
        // (0)Table<Achievement>
        JsonData resultTable = obj["0"];
        // The flag is read before the null check, so key "1" must hold a boolean even when the
        // table is absent.
        bool refresh = (bool)obj["1"];
        if (resultTable == null)
            return;
        // The design table is loaded here because every GetItem below needs levelon, sequence and
        // isHide.
        TableManager.CheckAndLoadDesign<AchievementTable>();
        var achievementTable = TableManager.GetTable<AchievementTable>();
        PlayerData.instance.achievementMgr.ClearAllAchievement();
        PlayerData.instance.achievementMgr.rewardable = false;
        AchievementRow row;
        Achievement achievement;
        int i;
        JsonData data;
        int j;
        // Entries are looked up as "0", "1", and so on up to Count-1, so the server keys must run
        // consecutively from "0".
        for (i = 0; i < resultTable.Count; i++)
        {
            if (resultTable[i.ToString()] != null)
            {
                achievement = new Achievement();
                achievement.ID = (int)resultTable[i.ToString()]["0"];
                achievement.progress = (int)resultTable[i.ToString()]["1"];
                achievement.isCompleted = (int)resultTable[i.ToString()]["2"];
                achievement.isReceiveReward = (int)resultTable[i.ToString()]["3"];
                row = achievementTable.GetItem((uint)achievement.ID);
                // An entry skipped here is not dropped for good: the second pass adds any id that
                // GetAchievement does not find, so a level-locked achievement comes back with zero
                // progress.
                if (row == null || row.levelon > PlayerData.instance.level)
                {
                    continue;
                }
                achievement.sequence = row.sequence;

                data = resultTable[i.ToString()]["4"];
                // Field "4" follows the same consecutive-key rule, and each value is appended to
                // SNList.
                for (j = 0; j < data.Count; ++j)
                {
                    achievement.SNList.Add((int)resultTable[i.ToString()]["4"][j.ToString()]);

                }
                if (row.isHide != 1)
                { 
                  PlayerData.instance.achievementMgr.AddAchievement(achievement);
                }
            }
        }

        var allKeys = achievementTable._idKeys;
        int k;
        for (k = 0; k < allKeys.Count; k++)
        {
            row = achievementTable.GetItem((uint)allKeys[k]);
            if (PlayerData.instance.achievementMgr.GetAchievement(allKeys[k]) == null)
            {
                achievement = new Achievement();
                achievement.ID = row.id;
                achievement.progress = 0;
                achievement.isCompleted = 0;
                achievement.isReceiveReward = 0;
                row = achievementTable.GetItem((uint)achievement.ID);
                achievement.sequence = row.sequence;
                if (row.isHide != 1)
                { 
                    PlayerData.instance.achievementMgr.AddAchievement(achievement);
                }
            }
        }
        PlayerData.instance.achievementMgr.CheckRewardableState();

        base.SubjectNotify(eSubjectKind.ON_UPDATE_ACHIEVEMENT_REPLY, new ArrayList { refresh});
    }
}
