/*
 * Removes one PC from the player's card manager when the server confirms a card deletion, then
 * notifies observers with the raw reply.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using Mars;

public class RemoveCardReply : NetReplyBase
{
	public RemoveCardReply() 
	{
	}

	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("RemoveCardReply::OnNetReply - reply is null");
			return;
		}

		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("RemoveCardReply::OnNetReply {0}", obj.ToJson()));
			}
			catch(System.Exception e)
			{
				Debug.LogWarning("RemoveCardReply::OnNetReply Exception:" + e);
			}
		}

		// Field 0 is unboxed as a long and narrowed to uint before the removal.
		uint pc_id = (uint)(long)obj["0"];
		PlayerData.instance.pcMgr.RemovePC(pc_id);

		eSubjectKind ekind = eSubjectKind.ON_DEL_CARD_REPLY;
		ArrayList param = new ArrayList();
		param.Add(obj);
		SubjectNotify(ekind, param);
	}
}
