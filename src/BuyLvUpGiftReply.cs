/*
 * Reports a level-up gift purchase. Key "0" holds the level, and keys "1" and "2" hold item IDs
 * and item counts matched by position. Both are copied into int lists in key order and sent with
 * the level to ON_BUYLVUPGIFT_REPLY; if either is null, nothing is sent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Mars;
using UnityEngine;

public class BuyLvUpGiftReply : NetReplyBase
{
	public BuyLvUpGiftReply()
	{
	}

	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("BuyLvUpGiftReply::OnNetReply - reply is null");
			return;
		}
		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("BuyLvUpGiftReply::OnNetReply {0}", obj.ToJson()));
			}
			catch (Exception ex)
			{
				Debug.LogWarning("BuyLvUpGiftReply::OnNetReply Exception:" + ex);
			}
		}
		// The level goes through ToString and then Convert.ToInt32, so a node holding either a
		// number or numeric text gives the same int.
		int level = Convert.ToInt32(obj["0"].ToString());
		JsonData itemIDs = obj["1"];
		JsonData itemCounts = obj["2"];
		if (itemIDs == null)
		{
			return;
		}
		if (itemCounts == null)
		{
			return;
		}
		List<int> itemIDList = new List<int>();
		foreach (string key in itemIDs.Keys)
		{
			itemIDList.Add((int)itemIDs[key]);
		}
		List<int> itemCountList = new List<int>();
		foreach (string key in itemCounts.Keys)
		{
			itemCountList.Add((int)itemCounts[key]);
		}
		ArrayList arrayList = new ArrayList();
		arrayList.Add(level);
		arrayList.Add(itemIDList);
		arrayList.Add(itemCountList);
		base.SubjectNotify(eSubjectKind.ON_BUYLVUPGIFT_REPLY, arrayList);
	}
}
