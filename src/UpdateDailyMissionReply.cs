/*
 * Adds daily missions from the table under key "0", whose keys are mission ids that must exist in
 * DailyMissionTable. Each mission gets count, received and param from positions 0 to 2 and its
 * type from the design row. canComplete comes from comparing count with the row's param. The
 * manager is not cleared first, and ON_UPDATE_DAILY_MISSION_REPLY is sent with a null list.
 */
using UnityEngine;
using Mars;
using System;
using LitJson;

public class UpdateDailyMissionReply : NetReplyBase
{
    public UpdateDailyMissionReply()
    {
    }

    public override void OnNetReply(JsonData obj)
    {
        if (obj == null)
        {
            UnityEngine.Debug.LogError("UpdateDailyMissionReply::OnNetReply - reply is null");
            return;
        }


        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                UnityEngine.Debug.Log(string.Format("UpdateDailyMissionReply::OnNetReply {0}", obj.ToJson()));
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogWarning("UpdateDailyMissionReply::OnNetReply Exception:" + ex);
            }
        }

        // (0)Table<DailyMission>
        JsonData table = obj["0"];
        if (table == null)
            return;

        int key = 0;
        DailyMissionRow Drow = null;
        DailyMission dm = null;
        JsonData item = null;
        foreach (string _key in table.Keys)
        {
            item = table[_key];
            if (item == null)
                continue;

            // Convert.ToInt32 throws on a non-numeric key, which ends the loop and skips the
            // notify.
            key = Convert.ToInt32(_key);
            Drow = TableManager.GetItem<DailyMissionTable, DailyMissionRow>((uint)key);
            if (Drow == null)                
                continue;

            dm = new DailyMission();
            dm.ID = key;
            dm.count = NetDataFunc.getInt(item, 0); 
            dm.received = NetDataFunc.getBoolean(item, 1);
            dm.param = NetDataFunc.getInt(item, 2);
            dm.type = Drow.type;

            // Types 4 and 5 keep the default canComplete of a new DailyMission. Other types
            // complete once count reaches the row's param: count 3 with param 3 gives true, and
            // count 2 gives false.
            if (Drow.type == 5 || Drow.type == 4)               
            {
            }
            else
            {
                if (dm.count >= Drow.param)              
                {
                    dm.canComplete = true;
                }
                else
                {
                    dm.canComplete = false;
                }
            }
            
            PlayerData.instance.dailyMissionMgr.addDailyMission(dm);
        }

        SubjectNotify(eSubjectKind.ON_UPDATE_DAILY_MISSION_REPLY, null);
    }
}
