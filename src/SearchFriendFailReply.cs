/*
 * Tells observers that a friend search failed. The reply is logged only in develop mode, and no
 * state changes.
 */
using UnityEngine;
using LitJson;
using Mars;

public class SearchFriendFailReply : NetReplyBase
{
	public SearchFriendFailReply() 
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
				Debug.Log(string.Format("SearchFriendFailReply::OnNetReply {0}", obj.ToJson()));
			}
			catch(System.Exception e)
			{
				Debug.LogWarning("SearchFriendFailReply::OnNetReply Exception:" + e);
			}
		}		
		// The notification carries no parameters.
		SubjectNotify(eSubjectKind.ON_SEARCH_FRIEND_FAIL_REPLY);
	}
}
