/*
 * Removes every PC listed in a multi-card deletion reply from the card manager, then notifies
 * observers with the raw reply.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using Mars;

public class RemoveMultiCardReply : NetReplyBase
{
	public RemoveMultiCardReply() 
	{
	}

	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("RemoveMultiCardReply::OnNetReply - reply is null");
			return;
		}

		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("RemoveMultiCardReply::OnNetReply {0}", obj.ToJson()));
			}
			catch(System.Exception e)
			{
				Debug.LogWarning("RemoveMultiCardReply::OnNetReply Exception:" + e);
			}
		}

		JsonData pidlist = obj["0"];
		// Only the values under field 0 are PC ids, and its keys serve only for iteration. Each
		// value is unboxed as a long, then narrowed to uint.
		foreach (string key in pidlist.Keys)
		{
			uint pc_id = (uint)(long)pidlist[key];
			PlayerData.instance.pcMgr.RemovePC(pc_id);
		}

		eSubjectKind ekind = eSubjectKind.ON_DEL_MULTI_CARD_REPLY;
		ArrayList param = new ArrayList();
		param.Add(obj);
		SubjectNotify(ekind, param);
	}
}
