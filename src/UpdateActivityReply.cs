/*
 * Updates or creates one activity. Key "0" is the id, and key "1" holds end time, daily, count and
 * cooldown at positions 0 to 3. An unknown id gets a new Activity passed to addActivity before its
 * fields are written on that same object. No subject notification is sent.
 */
using UnityEngine;
using Mars;
using System;
using LitJson;

public class UpdateActivityReply : NetReplyBase
{
    public UpdateActivityReply()
    {
    }

    public override void OnNetReply(JsonData obj)
    {
        if (obj == null)
        {
            UnityEngine.Debug.LogError("UpdateActivityReply::OnNetReply - reply is null");
            return;
        }
      
  
        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                UnityEngine.Debug.Log(string.Format("UpdateActivityReply::OnNetReply {0}", obj.ToJson()));
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogWarning("UpdateActivityReply::OnNetReply Exception:" + ex);
            }
        }
        
        // (0)(int)ID
        int id = (int)obj["0"];
        
        // (1)(Activity)activity
        JsonData activity = obj["1"];

        Activity a = PlayerData.instance.activityMgr.getActivity(id);
        if( a == null )
        {
            a = new Activity();
            PlayerData.instance.activityMgr.addActivity(a);
        }

        
        a.ID = id;
        a.endTime = NetDataFunc.getInt(activity, 0);
        a.daily = NetDataFunc.getInt(activity, 1);
        a.count = NetDataFunc.getInt(activity, 2);
        a.cooldown = NetDataFunc.getInt(activity, 3);
    }
}
