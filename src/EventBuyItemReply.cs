/*
 * Passes a buy-item event reply to a new BuyItemPara, tagged as BUY_ITEM.
 */
using UnityEngine;
using System;
using Mars;
using LitJson;

public class EventBuyItemReply : NetReplyBase
{
	public EventBuyItemReply()
	{

	}

	public override void OnNetReply(JsonData obj)
	{
		if(obj == null)
		{
			Debug.LogError("EventBuyItemReply::OnNetReply - reply is null");
			return;
		}
		
		// The dump runs only in Develop mode. If ToJson throws, a warning is logged and handling
		// goes on.
		if(gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("EventBuyItemReply::OnNetReply {0}",obj.ToJson()));
			}
			catch(Exception ex)
			{
				Debug.LogWarning("EventBuyItemReply::OnNetReply Exception:"+ex);
			}
		}
		

		BuyItemPara para = new BuyItemPara();
		para.ProcessNetReply(GameEventType.BUY_ITEM,obj);
	}	
}
