/*
 * Passes an item-add event reply to a new AddSomethingPara, tagged as ADD_ITEM.
 */
using UnityEngine;
using System;
using Mars;
using LitJson;

public class EventAddItemReply : NetReplyBase
{
	public EventAddItemReply()
	{

	}

	public override void OnNetReply(JsonData obj)
	{
		if(obj == null)
		{
			Debug.LogError("EventAddItemReply::OnNetReply - reply is null");
			return;
		}
		
		if(gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("EventAddItemReply::OnNetReply {0}",obj.ToJson()));
			}
			catch(Exception ex)
			{
				Debug.LogWarning("EventAddItemReply::OnNetReply Exception:"+ex);
			}
		}
		
		// Logged in every game mode, unlike the dump above, which runs only in Develop mode.
		Debug.LogWarning("OnNetReply GameEventType.ADD_ITEM");
		AddSomethingPara para = new AddSomethingPara();
		para.ProcessNetReply(GameEventType.ADD_ITEM,obj);
	}	
}
