/*
 * Records where a sacrificed card sits in the legend card combine table, then passes the card id,
 * position and cycle position to observers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Mars;

public class SetSacrificeReply : NetReplyBase
{
	public SetSacrificeReply() 
	{
	}
	
	//0: 玩家输入的 牺牲卡id
	//1: 坑位
	//2: 圈子
	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("SetSacrificeReply::OnNetReply - reply is null");
			return;
		}
		
		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("SetSacrificeReply::OnNetReply {0}", obj.ToJson()));
			}
			catch(System.Exception e)
			{
				Debug.LogWarning("SetSacrificeReply::OnNetReply Exception:" + e);
			}
		}

		// Each field is converted through its text form, so it only needs to read as a decimal
		// int.
		int inputCardID = System.Convert.ToInt32 (obj["0"].ToString());
		int position = System.Convert.ToInt32 (obj["1"].ToString());
		int cyclePosition = System.Convert.ToInt32 (obj["2"].ToString());

		// The inner map is created the first time a card id appears. A repeated position
		// overwrites its earlier value, so card 7 at position 2 can change from 1 to 3.
		if (!PlayerData.instance.legendCardMgr.combineData.ContainsKey(inputCardID)) {
			PlayerData.instance.legendCardMgr.combineData [inputCardID] = new Dictionary<int, int > ();
		}
		PlayerData.instance.legendCardMgr.combineData[inputCardID][position] = cyclePosition;

		eSubjectKind ekind = eSubjectKind.ON_SETSACRIFICE_REPLY;
		ArrayList param = new ArrayList ();
		param.Add(inputCardID);
		param.Add(position);
		param.Add(cyclePosition);
		SubjectNotify(ekind, param);
	}
}
