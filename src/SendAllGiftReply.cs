/*
 * Marks a gift as sent for every player id listed in field 0 of the reply, then notifies observers
 * with the raw reply.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using Mars;

public class SendAllGiftReply : NetReplyBase
{
	public SendAllGiftReply() 
	{
	}

	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("SendAllGiftReply::OnNetReply - reply is null");
			return;
		}

		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("SendAllGiftReply::OnNetReply {0}", obj.ToJson()));
			}
			catch(System.Exception e)
			{
				Debug.LogWarning("SendAllGiftReply::OnNetReply Exception:" + e);
			}
		}

		JsonData data = obj["0"];
		foreach (string key in data.Keys)
		{
			// Only the values are used, and each must be a JSON string holding a player id.
			string pid = (string)data[key];
			PlayerData.instance.friendMgr.addSentGift(pid);
		}

		eSubjectKind ekind = eSubjectKind.ON_SEND_ALL_GIFT_REPLY;
		ArrayList param = new ArrayList();
		param.Add(obj);
		SubjectNotify(ekind, param);

	}
}
