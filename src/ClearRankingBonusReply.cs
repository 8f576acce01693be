/*
 * Claims a ranking bonus. Key "0" names the bonus, and keys "1" and "2" hold item IDs and counts
 * matched by position. If either collection is null or the bonus is not known locally, nothing
 * happens. Otherwise the bonus is cleared from the ranking manager, and
 * ON_CLEAR_RANKING_BONUS_REPLY subscribers get the key, its ranking and both lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Mars;
using UnityEngine;

public class ClearRankingBonusReply : NetReplyBase
{
	public ClearRankingBonusReply()
	{
	}

	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("ClearRankingBonusReply::OnNetReply - reply is null");
			return;
		}
		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("ClearRankingBonusReply::OnNetReply {0}", obj.ToJson()));
			}
			catch (Exception ex)
			{
				Debug.LogWarning("ClearRankingBonusReply::OnNetReply Exception:" + ex);
			}
		}
		int key = (int)obj["0"];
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
		RankingBonusData rankingBonus = PlayerData.instance.rankingMgr.getRankingBonus(key);
		if (rankingBonus == null)
		{
			return;
		}
		List<int> itemIDList = new List<int>();
		foreach (string idKey in itemIDs.Keys)
		{
			itemIDList.Add((int)itemIDs[idKey]);
		}
		List<int> itemCountList = new List<int>();
		foreach (string countKey in itemCounts.Keys)
		{
			itemCountList.Add((int)itemCounts[countKey]);
		}
		// The bonus object was fetched before this call, and its ranking is read from that same
		// object for the notice.
		PlayerData.instance.rankingMgr.clearRankingBonus(key);
		ArrayList arrayList = new ArrayList();
		arrayList.Add(key);
		arrayList.Add(rankingBonus.ranking);
		arrayList.Add(itemIDList);
		arrayList.Add(itemCountList);
		base.SubjectNotify(eSubjectKind.ON_CLEAR_RANKING_BONUS_REPLY, arrayList);
	}
}
