/*
 * Parses chat history from the server. OnNetReply acts only when status "0" equals 2, handing the
 * "message" node to LoadChatMessage. That method builds one sorted list of time_data_msg strings
 * for each non-empty channel: public, guild and private. It then sends ON_CHAT_HOME_REPLY with the
 * count of non-empty channels, followed by ON_CHAT_ROOM_REPLY with the three lists and a kick
 * marker. Each channel parser also moves the ChatTimeStamp preference to one past the newest
 * message time it saw.
 */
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
		int code = Convert.ToInt32(obj["0"].ToString());
		if (code == 2)
		{
			this.LoadChatMessage(obj["message"]);
		}
	}

	public void LoadChatMessage(JsonData obj)
	{
		// A "-1" message node stops here, before either notice is sent.
		if (obj.ToString() == "-1")
		{
			return;
		}
		int channelCount = 0;
		// A list stays null for an absent or empty channel, and subscribers receive that null in
		// its slot.
		ArrayList publicLines = null;
		ArrayList guildLines = null;
		ArrayList privateLines = null;
		if (obj.ContainsKey("public") && obj["public"].Count > 0)
		{
			channelCount++;
			this.SettingPublicData(obj["public"], ref publicLines);
		}
		if (obj.ContainsKey("guild") && obj["guild"].Count > 0)
		{
			channelCount++;
			this.SettingGuildData(obj["guild"], ref guildLines);
		}
		if (obj.ContainsKey("private") && obj["private"].Count > 0)
		{
			channelCount++;
			this.SettingPrivateData(obj["private"], ref privateLines);
		}
		// Only the presence of the "kicked" key matters, not its value.
		string kickMarker = string.Empty;
		if (obj.ContainsKey("kicked"))
		{
			kickMarker = "kicked";
		}
		ArrayList notifyArgs = new ArrayList();
		notifyArgs.Add(channelCount);
		base.SubjectNotify(eSubjectKind.ON_CHAT_HOME_REPLY, notifyArgs);
		notifyArgs = new ArrayList();
		notifyArgs.Add(publicLines);
		notifyArgs.Add(guildLines);
		notifyArgs.Add(privateLines);
		notifyArgs.Add(kickMarker);
		base.SubjectNotify(eSubjectKind.ON_CHAT_ROOM_REPLY, notifyArgs);
	}

	public void SettingPublicData(JsonData obj, ref ArrayList mData)
	{
		int count = obj.Count;
		// Starts from the saved stamp, so the stored value never goes down: with 500 stored and
		// messages at 480 and 520, 521 is saved.
		int newestTime = int.Parse(PlayerPrefs.GetString("ChatTimeStamp"));
		int lineTime = 0;
		mData = new ArrayList();
		mData.Clear();
		for (int i = 0; i < count; i++)
		{
			JsonData message = obj[i.ToString()];
			// Sort compares these strings as text, so lines are ordered by time when the times
			// have the same digit count.
			mData.Add(message["time"] + "_" + message["data"].ToString() + "_" + message["msg"]);
			lineTime = int.Parse(message["time"].ToString());
			if (lineTime > newestTime)
			{
				newestTime = lineTime;
			}
		}
		mData.Sort();
		PlayerPrefs.SetString("ChatTimeStamp", (newestTime + 1).ToString());
	}

	public void SettingGuildData(JsonData obj, ref ArrayList mData)
	{
		int count = obj.Count;
		// Each channel reads and writes the same stamp, so after all three run it holds one past
		// the highest time across channels.
		int newestTime = int.Parse(PlayerPrefs.GetString("ChatTimeStamp"));
		int lineTime = 0;
		mData = new ArrayList();
		mData.Clear();
		for (int i = 0; i < count; i++)
		{
			JsonData message = obj[i.ToString()];
			mData.Add(message["time"] + "_" + message["data"].ToString() + "_" + message["msg"]);
			lineTime = int.Parse(message["time"].ToString());
			if (lineTime > newestTime)
			{
				newestTime = lineTime;
			}
		}
		mData.Sort();
		PlayerPrefs.SetString("ChatTimeStamp", (newestTime + 1).ToString());
	}

	public void SettingPrivateData(JsonData obj, ref ArrayList mData)
	{
		int count = obj.Count;
		int newestTime = int.Parse(PlayerPrefs.GetString("ChatTimeStamp"));
		int lineTime = 0;
		mData = new ArrayList();
		mData.Clear();
		for (int i = 0; i < count; i++)
		{
			JsonData message = obj[i.ToString()];
			// The data field must hold two parts split by ';', otherwise dataParts[1] throws. Each
			// message becomes two records joined by ';'.
			string[] dataParts = message["data"].ToString().Split(new char[] { ';' });
			mData.Add(string.Concat(new object[]
			{
				message["time"],
				"_",
				dataParts[0],
				"_",
				message["msg"],
				";",
				message["time"],
				"_",
				dataParts[1],
				"_",
				message["msg"]
			}));
			lineTime = int.Parse(message["time"].ToString());
			if (lineTime > newestTime)
			{
				newestTime = lineTime;
			}
		}
		mData.Sort();
		PlayerPrefs.SetString("ChatTimeStamp", (newestTime + 1).ToString());
	}
}
