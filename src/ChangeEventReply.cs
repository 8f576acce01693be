/*
 * Stores the reply's value "1" under the index or key given by value "0" in
 * subZoneMgr.randomEvents, replacing what was there. No notice is sent afterward.
 */
using System;
using LitJson;
using Mars;
using UnityEngine;

public class ChangeEventReply : NetReplyBase
{
	public ChangeEventReply()
	{
	}

	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("ChangeEventReply::OnNetReply - reply is null");
			return;
		}
		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("ChangeEventReply::OnNetReply {0}", obj.ToJson()));
			}
			catch (Exception ex)
			{
				Debug.LogWarning("ChangeEventReply::OnNetReply Exception:" + ex);
			}
		}
		int key = (int)obj["0"];
		int value = (int)obj["1"];
		PlayerData.instance.subZoneMgr.randomEvents[key] = value;
	}
}
