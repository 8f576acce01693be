/*
 * Passes a BP-add event reply to a new AddSomethingPara, tagged as ADD_BP.
 */
using UnityEngine;
using System;
using Mars;
using LitJson;

public class EventAddBpReply : NetReplyBase
{
	public EventAddBpReply()
	{

	}

	public override void OnNetReply(JsonData obj)
	{
		if(obj == null)
		{
			Debug.LogError("EventAddBpReply::OnNetReply - reply is null");
			return;
		}
		
		// The dump runs only in Develop mode. If ToJson throws, a warning is logged and handling
		// goes on.
		if(gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("EventAddBpReply::OnNetReply {0}",obj.ToJson()));
			}
			catch(Exception ex)
			{
				Debug.LogWarning("EventAddBpReply::OnNetReply Exception:"+ex);
			}
		}
		

		AddSomethingPara para = new AddSomethingPara();
		para.ProcessNetReply(GameEventType.ADD_BP,obj);
	}	
}
