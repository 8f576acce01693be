/*
 * Rebuilds the player's card list from the data under key "0". The manager is cleared, new PCs are
 * created from the data and added one by one, and the 2u flag is OR-ed into DefConst.loadState.
 * The whole reply is then sent to ON_CARD_LIST_REPLY subscribers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Mars;
using UnityEngine;

public class CardListReply : NetReplyBase
{
	public CardListReply()
	{
	}

	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("CardListReply::OnNetReply - reply is null");
			return;
		}
		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("CardListReply::OnNetReply {0}", obj.ToJson()));
			}
			catch (Exception ex)
			{
				Debug.LogWarning("CardListReply::OnNetReply Exception:" + ex);
			}
		}
		JsonData cardData = obj["0"];
		if (cardData == null)
		{
			return;
		}
		// Clearing first means cards absent from this reply are dropped rather than kept.
		PlayerData.instance.pcMgr.ClearAllPC();
		List<PC> pcList = PlayerData.instance.pcMgr.createPCsByData(cardData);
		for (int i = 0; i < pcList.Count; i++)
		{
			PlayerData.instance.pcMgr.AddPC(pcList[i]);
		}
		DefConst.loadState |= 2u;
		ArrayList arrayList = new ArrayList();
		arrayList.Add(obj);
		base.SubjectNotify(eSubjectKind.ON_CARD_LIST_REPLY, arrayList);
	}
}
