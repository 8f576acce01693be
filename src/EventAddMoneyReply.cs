/*
 * Passes a money-add event reply to a new AddSomethingPara, tagged as ADD_MONEY.
 */
using UnityEngine;
using System;
using Mars;
using LitJson;

public class EventAddMoneyReply : NetReplyBase
{
	public EventAddMoneyReply()
	{

	}

	public override void OnNetReply(JsonData obj)
	{
		if(obj == null)
		{
			Debug.LogError("EventAddMoneyReply::OnNetReply - reply is null");
			return;
		}
		
		// The dump runs only in Develop mode. If ToJson throws, a warning is logged and handling
		// goes on.
		if(gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("EventAddMoneyReply::OnNetReply {0}",obj.ToJson()));
			}
			catch(Exception ex)
			{
				Debug.LogWarning("EventAddMoneyReply::OnNetReply Exception:"+ex);
			}
		}
		

		AddSomethingPara para = new AddSomethingPara();
		para.ProcessNetReply(GameEventType.ADD_MONEY,obj);
	}	
}
