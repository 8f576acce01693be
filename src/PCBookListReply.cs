/*
 * Rebuilds the player's PC book from a server list. When field 0 is present, the book is emptied,
 * each entry is decoded and added, and observers are told the list changed.
 */
using UnityEngine;
using LitJson;
using Mars;

public class PCBookListReply : NetReplyBase
{
	public PCBookListReply() 
	{
	}

	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("PCBookListReply::OnNetReply - reply is null");
			return;
		}

		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("PCBookListReply::OnNetReply {0}", obj.ToJson()));
			}
			catch(System.Exception e)
			{
				Debug.LogWarning("PCBookListReply::OnNetReply Exception:" + e);
			}
		}

		JsonData pcList = obj["0"];
		if (pcList == null)
		{
			// A null list returns before the book is cleared, so the old entries stay and no
			// notification is sent.
			return;
		}
		PlayerData.instance.pcBook.ClearAllPCData();

		JsonData pcData = null;
		PCBookData pcbd = null;
		foreach (string key in pcList.Keys)
		{
			pcData = pcList[key];
			if (pcData == null)
			{
				continue;
			}
			// The id is then rounded down to a multiple of 100, so 10523 becomes 10500.
			uint key_id = NetDataFunc.getUint(pcData, 0);
			//适应EVO前的老版本
			key_id = key_id - key_id % 100;
			bool good = NetDataFunc.getBoolean(pcData, 1);
			bool bad = NetDataFunc.getBoolean(pcData, 2);

			pcbd = new PCBookData(key_id, good, bad);

			PlayerData.instance.pcBook.AddPC(pcbd);
		}
		
		SubjectNotify(eSubjectKind.ON_UPDATE_PCBOOK_LIST_REPLY);
	}
}
