/*
 * Reads booleans at positions 0 and 1 of the reply and sends them, in that order, to
 * ON_APPROVAL_GUILD_REPLY subscribers. A null reply is logged as an error and dropped, and Develop
 * mode logs the raw JSON first.
 */
using System;
using System.Collections;
using LitJson;
using Mars;
using UnityEngine;

public class ApprovalGuildReply : NetReplyBase
{
	public ApprovalGuildReply()
	{
	}

	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("ApprovalGuildReply::OnNetReply - reply is null");
			return;
		}
		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("ApprovalGuildReply::OnNetReply {0}", obj.ToJson()));
			}
			catch (Exception ex)
			{
				Debug.LogWarning("ApprovalGuildReply::OnNetReply Exception:" + ex);
			}
		}
		ArrayList arrayList = new ArrayList();
		arrayList.Add(NetDataFunc.getBoolean(obj, 0));
		arrayList.Add(NetDataFunc.getBoolean(obj, 1));
		base.SubjectNotify(eSubjectKind.ON_APPROVAL_GUILD_REPLY, arrayList);
	}
}
