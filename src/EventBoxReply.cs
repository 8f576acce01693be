/*
 * Passes a box event reply to a new AddSomethingPara, tagged as BOX.
 */
using UnityEngine;
using System;
using Mars;
using LitJson;

public class EventBoxReply : NetReplyBase
{
	public EventBoxReply()
	{

	}

	public override void OnNetReply(JsonData obj)
	{
		if(obj == null)
		{
			Debug.LogError("EventBoxReply::OnNetReply - reply is null");
			return;
		}
		
		// The dump runs only in Develop mode. If ToJson throws, a warning is logged and handling
		// goes on.
		if(gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("EventBoxReply::OnNetReply {0}",obj.ToJson()));
			}
			catch(Exception ex)
			{
				Debug.LogWarning("EventBoxReply::OnNetReply Exception:"+ex);
			}
		}
		

		AddSomethingPara para = new AddSomethingPara();
		para.ProcessNetReply(GameEventType.BOX,obj);
	}	
}
