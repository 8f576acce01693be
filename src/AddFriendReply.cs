/*
 * Adds a friend from the reply. The player ID comes from field "0" and the profile array from
 * field "2"; field "1" is not read. The friend is then removed from the pending invites and
 * ON_ADD_FRIEND_REPLY observers are notified.
 */
using System;
using System.Collections;
using UnityEngine;
using LitJson;

public class AddFriendReply : Mars.NetReplyBase
{
	public AddFriendReply()   
	{
	}
	
	public override void OnNetReply(LitJson.JsonData obj)
    {
		if(obj == null) 
		{
			Debug.LogError("AddFriendReply::OnNetReply - reply is null");
			return;
		}
		
		if( gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try {
				Debug.Log(string.Format("AddFriendReply::OnNetReply {0}", obj.ToJson()));
			}
			catch ( System.Exception ex) {
				Debug.LogWarning("AddFriendReply::OnNetReply Exception:" + ex);
			}
		}
		
		// status
		Friend friend = new Friend();
		// Convert.ToString turns a numeric or string ID into text, so later calls such as
		// RemoveInvite compare it as a string.
		friend.pid = System.Convert.ToString( obj["0"] );

		// data
		JsonData data = obj["2"];
		// A missing profile ends the method before the friend is added or the invite removed.
		if (data == null)
		{
			return;
		}
		
		// Profile values by position: 0 nickname, 1 level, 2 rank, 3 card ID, 4 card level, 5 last
		// time, 6 card force.
		friend.nickname = NetDataFunc.getString(data, 0);
		friend.level = NetDataFunc.getInt(data, 1);
		friend.rank = NetDataFunc.getInt(data, 2);
		friend.cardID = NetDataFunc.getInt(data, 3);
		friend.cardLevel = NetDataFunc.getInt(data, 4);
		friend.lastTime = NetDataFunc.getInt(data, 5);
		friend.cardForce = NetDataFunc.getInt(data, 6);
		
		PlayerData.instance.friendMgr.AddFriend(friend);
		PlayerData.instance.friendMgr.RemoveInvite(friend.pid);

        SubjectNotify(eSubjectKind.ON_ADD_FRIEND_REPLY, new ArrayList() { obj}); 
	}

}
