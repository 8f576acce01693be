/*
 * Builds a Friend from a search reply, stores it as the friend manager's search result, and
 * notifies observers with the raw reply.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using Mars;

public class SearchFriendReply : NetReplyBase
{
	public SearchFriendReply() 
	{
	}

	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("SearchFriendReply::OnNetReply - reply is null");
			return;
		}

		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("SearchFriendReply::OnNetReply {0}", obj.ToJson()));
			}
			catch(System.Exception e)
			{
				Debug.LogWarning("SearchFriendReply::OnNetReply Exception:" + e);
			}
		}

		JsonData data = obj["1"];
		if (data == null)
		{
			// Without the detail record in field 1, nothing is stored and no notification is sent.
			return;
		}

		Friend friend = new Friend();

		// The pid comes from field 0 of the reply, while the other fields are read by index from
		// field 1. Index 2 of that record is not read.
		friend.pid = System.Convert.ToString(obj["0"]);
		friend.nickname = NetDataFunc.getString(data, 0);
		friend.level = NetDataFunc.getInt(data, 1);
		friend.cardID = NetDataFunc.getInt(data, 3);
		friend.cardLevel = NetDataFunc.getInt(data, 4);
		friend.lastTime = NetDataFunc.getInt(data, 5);
		friend.cardForce = NetDataFunc.getInt(data, 6);

		PlayerData.instance.friendMgr.SetSearchResult(friend);

		eSubjectKind ekind = eSubjectKind.ON_SEARCH_FRIEND_REPLY;
		ArrayList param = new ArrayList();
		param.Add(obj);
		SubjectNotify(ekind, param);
	}
}
