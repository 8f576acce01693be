/*
 * Records a gift as sent to the one player named in the reply, then notifies observers with the
 * raw reply.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using Mars;

public class SendFriendGiftReply : NetReplyBase
{
	public SendFriendGiftReply() 
	{
	}

	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("SendFriendGiftReply::OnNetReply - reply is null");
			return;
		}

		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("SendFriendGiftReply::OnNetReply {0}", obj.ToJson()));
			}
			catch(System.Exception e)
			{
				Debug.LogWarning("SendFriendGiftReply::OnNetReply Exception:" + e);
			}
		}

		// Field 0 must be a JSON string. This is the single-player form of the loop in the
		// send-all gift reply.
		string pid = (string)obj["0"];
		PlayerData.instance.friendMgr.addSentGift(pid);

		eSubjectKind ekind = eSubjectKind.ON_SEND_FRIEND_GIFT_REPLY;
		ArrayList param = new ArrayList();
		param.Add(obj);
		SubjectNotify(ekind, param);
	}
}
