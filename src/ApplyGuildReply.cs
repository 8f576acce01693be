/*
 * Reads booleans at positions 0 and 1 of the reply and sends them, in that order, in an ArrayList
 * to ON_APPLY_GUILD_REPLY subscribers. A null reply is logged as an error and dropped, and Develop
 * mode logs the raw JSON first.
 */
using System;
using System.Collections;
using LitJson;
using Mars;
using UnityEngine;

public class ApplyGuildReply : NetReplyBase
{
	public ApplyGuildReply()
	{
	}

	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("ApplyGuildReply::OnNetReply - reply is null");
			return;
		}
		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("ApplyGuildReply::OnNetReply {0}", obj.ToJson()));
			}
			catch (Exception ex)
			{
				Debug.LogWarning("ApplyGuildReply::OnNetReply Exception:" + ex);
			}
		}
		bool success = NetDataFunc.getBoolean(obj, 0);
		bool joined = NetDataFunc.getBoolean(obj, 1);
		eSubjectKind eSubjectKind = eSubjectKind.ON_APPLY_GUILD_REPLY;
		ArrayList arrayList = new ArrayList();
		arrayList.Add(success);
		arrayList.Add(joined);
		base.SubjectNotify(eSubjectKind, arrayList);
	}
}
