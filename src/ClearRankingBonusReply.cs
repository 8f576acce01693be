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
		JsonData jsonData = obj["1"];
		JsonData jsonData2 = obj["2"];
		if (jsonData == null)
		{
			return;
		}
		if (jsonData2 == null)
		{
			return;
		}
		// An unknown ranking key returns without clearing anything or notifying anyone.
		RankingBonusData rankingBonus = PlayerData.instance.rankingMgr.getRankingBonus(key);
		if (rankingBonus == null)
		{
			return;
		}
		int num = 0;
		List<int> list = new List<int>();
		foreach (string key2 in jsonData.Keys)
		{
			num = (int)jsonData[key2];
			list.Add(num);
		}
		int num2 = 0;
		List<int> list2 = new List<int>();
		foreach (string key3 in jsonData2.Keys)
		{
			num2 = (int)jsonData2[key3];
			list2.Add(num2);
		}
		// The ranking value is read before clearing, and listeners still get it from the object
		// kept here.
		PlayerData.instance.rankingMgr.clearRankingBonus(key);
		eSubjectKind eSubjectKind = eSubjectKind.ON_CLEAR_RANKING_BONUS_REPLY;
		ArrayList arrayList = new ArrayList();
		arrayList.Add(key);
		arrayList.Add(rankingBonus.ranking);
		arrayList.Add(list);
		arrayList.Add(list2);
		base.SubjectNotify(eSubjectKind, arrayList);
	}
}
