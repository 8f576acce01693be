/*
 * Passes an invite-friend event reply to a new InviteFriendPara, tagged as INVITE_FRIEND.
 */
using UnityEngine;
using System;
using Mars;
using LitJson;

public class EventInviteFriendReply : NetReplyBase
{
	public EventInviteFriendReply()
	{

	}

	public override void OnNetReply(JsonData obj)
	{
		if(obj == null)
		{
			Debug.LogError("EventInviteFriendReply::OnNetReply - reply is null");
			return;
		}
		
		// The dump runs only in Develop mode. If ToJson throws, a warning is logged and handling
		// goes on.
		if(gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("EventInviteFriendReply::OnNetReply {0}",obj.ToJson()));
			}
			catch(Exception ex)
			{
				Debug.LogWarning("EventInviteFriendReply::OnNetReply Exception:"+ex);
			}
		}
		

		InviteFriendPara para = new InviteFriendPara();
		para.ProcessNetReply(GameEventType.INVITE_FRIEND,obj);
	}	
}
