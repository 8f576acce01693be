/*
 * Rebuilds the support list from the reply. Each entry under field 0 becomes a Support keyed by
 * its player id and is added to the support manager.
 */
using UnityEngine;
using LitJson;
using Mars;

public class SupportListReply : NetReplyBase
{
	public SupportListReply() 
	{
	}

	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("SupportListReply::OnNetReply - reply is null");
			return;
		}
		
		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("SupportListReply::OnNetReply {0}", obj.ToJson()));
			}
			catch(System.Exception e)
			{
				Debug.LogWarning("SupportListReply::OnNetReply Exception:" + e);
			}
		}
		
		JsonData data = obj["0"];
		if (data == null)
		{
			// A missing list returns before the clear, so the old supports stay.
			return;
		}

		// The clear happens only once the list is known to exist, and no notification follows the
		// rebuild.
		PlayerData.instance.supportMgr.ClearAllSupport();

		JsonData userData = null;
		Support support = null;
		foreach (string key in data.Keys)
		{
			userData = data[key];
			if (userData == null)
			{
				continue;
			}

			support = new Support();
			// The map key is the player id, and the other values are read by index from each entry
			// record.
			support.pid = key;
			support.nickname = NetDataFunc.getString(userData, 0);
			support.level = NetDataFunc.getInt(userData, 1);
			support.rank =NetDataFunc.getInt(userData, 2);
			support.cardID = NetDataFunc.getInt(userData, 3);
			support.cardLevel = NetDataFunc.getInt(userData, 4);
			support.lastTime = NetDataFunc.getInt(userData, 5);
			support.cardForce = NetDataFunc.getInt(userData, 6);
			
			PlayerData.instance.supportMgr.AddSupport(support);
			
		}
	}
}
