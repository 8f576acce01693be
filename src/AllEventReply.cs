using System;
using LitJson;
using Mars;
using UnityEngine;

public class AllEventReply : NetReplyBase
{
	public AllEventReply()
	{
	}

	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("AllEventReply::OnNetReply - reply is null");
			return;
		}
		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("AllEventReply::OnNetReply {0}", obj.ToJson()));
			}
			catch (Exception ex)
			{
				Debug.LogWarning("AllEventReply::OnNetReply Exception:" + ex);
			}
		}
		// Key "0" holds a map of event entries; each entry's own key "0" is an event table ID.
		JsonData jsonData = obj["0"];
		if (jsonData == null)
		{
			return;
		}
		int num = 0;
		EventRow banner = null;
		// Entries that are null, or whose ID has no row in the event table, are skipped without
		// error.
		foreach (string key in jsonData.Keys)
		{
			JsonData jsonData2 = jsonData[key];
			if (!(jsonData2 == null))
			{
				num = (int)jsonData2["0"];
				banner = TableManager.GetItem<EventTable, EventRow>((uint)num);
				if (banner != null)
				{
					// Event types not listed here are ignored. ADD_MONEY, ADD_EP, ADD_BP, BOX and
					// ADD_ITEM all share AddSomethingPara and differ only by the type passed in.
					switch ((GameEventType)banner.eventType)
					{
					case GameEventType.DEFAULT:
					{
						NormalPara normalPara = new NormalPara();
						normalPara.ProcessNetReply(GameEventType.DEFAULT, jsonData2);
						break;
					}
					case GameEventType.INVITE_FRIEND:
					{
						InviteFriendPara inviteFriendPara = new InviteFriendPara();
						inviteFriendPara.ProcessNetReply(GameEventType.INVITE_FRIEND, jsonData2);
						break;
					}
					case GameEventType.BUY_ITEM:
					{
						BuyItemPara buyItemPara = new BuyItemPara();
						buyItemPara.ProcessNetReply(GameEventType.BUY_ITEM, jsonData2);
						break;
					}
					case GameEventType.ADD_MONEY:
					{
						AddSomethingPara addSomethingPara = new AddSomethingPara();
						addSomethingPara.ProcessNetReply(GameEventType.ADD_MONEY, jsonData2);
						break;
					}
					case GameEventType.ADD_EP:
					{
						AddSomethingPara addSomethingPara2 = new AddSomethingPara();
						addSomethingPara2.ProcessNetReply(GameEventType.ADD_EP, jsonData2);
						break;
					}
					case GameEventType.ADD_BP:
					{
						AddSomethingPara addSomethingPara3 = new AddSomethingPara();
						addSomethingPara3.ProcessNetReply(GameEventType.ADD_BP, jsonData2);
						break;
					}
					case GameEventType.BOX:
					{
						AddSomethingPara addSomethingPara4 = new AddSomethingPara();
						addSomethingPara4.ProcessNetReply(GameEventType.BOX, jsonData2);
						break;
					}
					case GameEventType.ADD_ITEM:
					{
						AddSomethingPara addSomethingPara5 = new AddSomethingPara();
						addSomethingPara5.ProcessNetReply(GameEventType.ADD_ITEM, jsonData2);
						break;
					}
					}
				}
			}
		}
	}
}
