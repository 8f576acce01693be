/*
 * Stores the reply's value "1" under the index or key given by value "0" in
 * dungeonMgr.randomEvents, replacing what was there. No notice is sent, and a null reply is logged
 * and dropped.
 */
using System;
using LitJson;
using Mars;
using UnityEngine;

public class ChangeDungeonEventReply : NetReplyBase
{
	public ChangeDungeonEventReply()
	{
	}

	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("ChangeDungeonEventReply::OnNetReply - reply is null");
			return;
		}
		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("ChangeDungeonEventReply::OnNetReply {0}", obj.ToJson()));
			}
			catch (Exception ex)
			{
				Debug.LogWarning("ChangeDungeonEventReply::OnNetReply Exception:" + ex);
			}
		}
		int key = (int)obj["0"];
		int value = (int)obj["1"];
		PlayerData.instance.dungeonMgr.randomEvents[key] = value;
	}
}
