using System;
using System.Collections;
using LitJson;
using Mars;
using UnityEngine;

public class ChatReply : NetReplyBase
{
	public ChatReply()
	{
	}

	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("ChatReply::OnNetReply - reply is null");
			return;
		}
		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("ChatReply::OnNetReply {0}", obj.ToJson()));
			}
			catch (Exception ex)
			{
				Debug.LogWarning("ChatReply::OnNetReply Exception:" + ex);
			}
		}
		int num = Convert.ToInt32(obj["0"].ToString());
		// Only code 2 carries chat messages; any other code is ignored.
		if (num == 2)
		{
			this.LoadChatMessage(obj["message"]);
		}
	}

	public void LoadChatMessage(JsonData obj)
	{
		// A value of "-1" means there is nothing to load, so no notifications are sent.
		if (obj.ToString() == "-1")
		{
			return;
		}
		int num = 0;
		ArrayList arrayList = null;
		ArrayList arrayList2 = null;
		ArrayList arrayList3 = null;
		if (obj.ContainsKey("public") && obj["public"].Count > 0)
		{
			num++;
			this.SettingPublicData(obj["public"], ref arrayList);
		}
		if (obj.ContainsKey("guild") && obj["guild"].Count > 0)
		{
			num++;
			this.SettingGuildData(obj["guild"], ref arrayList2);
		}
		if (obj.ContainsKey("private") && obj["private"].Count > 0)
		{
			num++;
			this.SettingPrivateData(obj["private"], ref arrayList3);
		}
		// Only the presence of the "kicked" key matters; its value is never read.
		string text = string.Empty;
		if (obj.ContainsKey("kicked"))
		{
			text = "kicked";
		}
		// The first notification carries how many channels had messages, from 0 to 3. The second
		// carries the three lists, each null if that channel was empty, plus the kick marker.
		eSubjectKind eSubjectKind = eSubjectKind.ON_CHAT_HOME_REPLY;
		ArrayList arrayList4 = new ArrayList();
		arrayList4.Add(num);
		base.SubjectNotify(eSubjectKind, arrayList4);
		eSubjectKind = eSubjectKind.ON_CHAT_ROOM_REPLY;
		arrayList4 = new ArrayList();
		arrayList4.Add(arrayList);
		arrayList4.Add(arrayList2);
		arrayList4.Add(arrayList3);
		arrayList4.Add(text);
		base.SubjectNotify(eSubjectKind, arrayList4);
	}

	public void SettingPublicData(JsonData obj, ref ArrayList mData)
	{
		int count = obj.Count;
		// Throws if the "ChatTimeStamp" pref is missing or not a number.
		int num = int.Parse(PlayerPrefs.GetString("ChatTimeStamp"));
		int num2 = 0;
		string text = string.Empty;
		mData = new ArrayList();
		mData.Clear();
		// Entries must be keyed "0" to Count-1; a gap makes the lookup null and the access below
		// throws.
		for (int i = 0; i < count; i++)
		{
			JsonData jsonData = obj[i.ToString()];
			text = jsonData["time"] + "_" + jsonData["data"].ToString() + "_" + jsonData["msg"];
			mData.Add(text);
			num2 = int.Parse(jsonData["time"].ToString());
			if (num2 > num)
			{
				num = num2;
			}
		}
		// Ordinal string sort, so times with different digit counts do not order numerically: "9_"
		// sorts after "10_".
		mData.Sort();
		// Stores one past the newest time seen, so the saved timestamp only ever increases.
		PlayerPrefs.SetString("ChatTimeStamp", (num + 1).ToString());
	}

	public void SettingGuildData(JsonData obj, ref ArrayList mData)
	{
		int count = obj.Count;
		int num = int.Parse(PlayerPrefs.GetString("ChatTimeStamp"));
		int num2 = 0;
		string text = string.Empty;
		mData = new ArrayList();
		mData.Clear();
		for (int i = 0; i < count; i++)
		{
			JsonData jsonData = obj[i.ToString()];
			text = jsonData["time"] + "_" + jsonData["data"].ToString() + "_" + jsonData["msg"];
			mData.Add(text);
			num2 = int.Parse(jsonData["time"].ToString());
			if (num2 > num)
			{
				num = num2;
			}
		}
		mData.Sort();
		PlayerPrefs.SetString("ChatTimeStamp", (num + 1).ToString());
	}

	public void SettingPrivateData(JsonData obj, ref ArrayList mData)
	{
		int count = obj.Count;
		int num = int.Parse(PlayerPrefs.GetString("ChatTimeStamp"));
		int num2 = 0;
		string text = string.Empty;
		mData = new ArrayList();
		mData.Clear();
		for (int i = 0; i < count; i++)
		{
			JsonData jsonData = obj[i.ToString()];
			// The data field must hold two parts split by ';', otherwise array[1] throws. Each
			// message becomes two records joined by ';'.
			string[] array = jsonData["data"].ToString().Split(new char[] { ';' });
			text = string.Concat(new object[]
			{
				jsonData["time"],
				"_",
				array[0],
				"_",
				jsonData["msg"],
				";",
				jsonData["time"],
				"_",
				array[1],
				"_",
				jsonData["msg"]
			});
			mData.Add(text);
			num2 = int.Parse(jsonData["time"].ToString());
			if (num2 > num)
			{
				num = num2;
			}
		}
		mData.Sort();
		PlayerPrefs.SetString("ChatTimeStamp", (num + 1).ToString());
	}
}
