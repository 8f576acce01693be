/*
 * Dispatches each event in the reply's key "0" collection to a handler class. Each entry holds its
 * event row ID at its own key "0". That row is looked up in EventTable, and its eventType picks
 * which parameter class processes the entry. DEFAULT, INVITE_FRIEND and BUY_ITEM each get their
 * own class, while ADD_MONEY, ADD_EP, ADD_BP, BOX and ADD_ITEM share AddSomethingPara and pass
 * their type along. An entry is skipped with no notice if it is null, its row is missing or its
 * type matches no case.
 */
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
		JsonData entries = obj["0"];
		if (entries == null)
		{
			return;
		}
		EventRow banner = null;
		foreach (string key in entries.Keys)
		{
			JsonData entry = entries[key];
			if (!(entry == null))
			{
				// The ID node is converted to int and then to uint for the table lookup, so an
				// entry whose "0" is 1201 looks up EventRow 1201.
				banner = TableManager.GetItem<EventTable, EventRow>((uint)(int)entry["0"]);
				if (banner != null)
				{
					switch ((GameEventType)banner.eventType)
					{
					case GameEventType.DEFAULT:
					{
						NormalPara normalPara = new NormalPara();
						normalPara.ProcessNetReply(GameEventType.DEFAULT, entry);
						break;
					}
					case GameEventType.INVITE_FRIEND:
					{
						InviteFriendPara inviteFriendPara = new InviteFriendPara();
						inviteFriendPara.ProcessNetReply(GameEventType.INVITE_FRIEND, entry);
						break;
					}
					case GameEventType.BUY_ITEM:
					{
						BuyItemPara buyItemPara = new BuyItemPara();
						buyItemPara.ProcessNetReply(GameEventType.BUY_ITEM, entry);
						break;
					}
					case GameEventType.ADD_MONEY:
					{
						// Each entry gets a new instance; in these five cases, the event type
						// passed in is the only thing that differs.
						AddSomethingPara addSomethingPara = new AddSomethingPara();
						addSomethingPara.ProcessNetReply(GameEventType.ADD_MONEY, entry);
						break;
					}
					case GameEventType.ADD_EP:
					{
						AddSomethingPara addSomethingPara = new AddSomethingPara();
						addSomethingPara.ProcessNetReply(GameEventType.ADD_EP, entry);
						break;
					}
					case GameEventType.ADD_BP:
					{
						AddSomethingPara addSomethingPara = new AddSomethingPara();
						addSomethingPara.ProcessNetReply(GameEventType.ADD_BP, entry);
						break;
					}
					case GameEventType.BOX:
					{
						AddSomethingPara addSomethingPara = new AddSomethingPara();
						addSomethingPara.ProcessNetReply(GameEventType.BOX, entry);
						break;
					}
					case GameEventType.ADD_ITEM:
					{
						AddSomethingPara addSomethingPara = new AddSomethingPara();
						addSomethingPara.ProcessNetReply(GameEventType.ADD_ITEM, entry);
						break;
					}
					}
				}
			}
		}
	}
}
