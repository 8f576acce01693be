/*
 * Handles the server's activity-list reply. When the status in field "0" is 1, it rebuilds the
 * player's activity manager from the object in field "1". Observers of ON_ACTIVITY_REPLY are then
 * notified with the raw reply, whatever the status was.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class ActivityReply : Mars.NetReplyBase
{
	public ActivityReply()   
	{
	}
	
	public override void OnNetReply(LitJson.JsonData obj)
    {
		if(obj == null) 
		{
			Debug.LogError("ActivityReply::OnNetReply - reply is null");
			return;
		}
		
		if( gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try {
				Debug.Log(string.Format("ActivityReply::OnNetReply {0}", obj.ToJson()));
			}
			catch ( System.Exception ex) {
				Debug.LogWarning("ActivityReply::OnNetReply Exception:" + ex);
			}
		}
		

		// Any status other than 1 leaves the current activities untouched, but the notification at
		// the end is still sent.
		int status = (int)obj["0"];
		if (status == 1)
		{
			JsonData activityData = obj["1"];
			List<int> updateID = new List<int>();
			List<int> ownerIDs = PlayerData.instance.activityMgr.getActivityIDList();
			
			// Clearing before adding makes this reply a full replacement: an activity missing from
			// the reply is gone afterwards.
			PlayerData.instance.activityMgr.clearAll();

			JsonData tempData = null;
			Activity temp = null;
			// Each key is an activity ID written as a decimal string, so Convert.ToInt32 throws on
			// a non-numeric key. Null entries are skipped.
			foreach (string key in activityData.Keys)
			{
				tempData = activityData[key];
				if (tempData == null)
				{
					continue;
				}
				
				temp = new Activity();
				temp.ID = System.Convert.ToInt32(key);
				// Values are read by position in each entry: 0 end time, 1 daily, 2 count, 3
				// cooldown.
				temp.endTime = NetDataFunc.getInt(tempData, 0);
				temp.daily = NetDataFunc.getInt(tempData, 1);
				temp.count = NetDataFunc.getInt(tempData, 2);				
				temp.cooldown = NetDataFunc.getInt(tempData, 3);
				
				PlayerData.instance.activityMgr.addActivity(temp);
				updateID.Add(temp.ID);
			}
			
		}
			
        SubjectNotify(eSubjectKind.ON_ACTIVITY_REPLY, new ArrayList() { obj}); 
	}

}
