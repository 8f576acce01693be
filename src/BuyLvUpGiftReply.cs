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
		// Parsed through ToString, so both numeric and string values are accepted.
		int num = Convert.ToInt32(obj["0"].ToString());
		JsonData jsonData = obj["1"];
		JsonData jsonData2 = obj["2"];
		// If either list is missing, no notification is sent at all.
		if (jsonData == null)
		{
			return;
		}
		if (jsonData2 == null)
		{
			return;
		}
		int num2 = 0;
		List<int> list = new List<int>();
		// Values are collected in key order; each one must be an int or the cast throws.
		foreach (string key in jsonData.Keys)
		{
			num2 = (int)jsonData[key];
			list.Add(num2);
		}
		int num3 = 0;
		List<int> list2 = new List<int>();
		foreach (string key2 in jsonData2.Keys)
		{
			num3 = (int)jsonData2[key2];
			list2.Add(num3);
		}
		eSubjectKind eSubjectKind = eSubjectKind.ON_BUYLVUPGIFT_REPLY;
		ArrayList arrayList = new ArrayList();
		arrayList.Add(num);
		arrayList.Add(list);
		arrayList.Add(list2);
		base.SubjectNotify(eSubjectKind, arrayList);
	}
}
