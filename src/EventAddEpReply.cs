/*
 * Passes an EP-add event reply to a new AddSomethingPara, tagged as ADD_EP.
 */
using UnityEngine;
using System;
using Mars;
using LitJson;

public class EventAddEpReply : NetReplyBase
{
	public EventAddEpReply()
	{

	}

	public override void OnNetReply(JsonData obj)
	{
		if(obj == null)
		{
			Debug.LogError("EventAddEpReply::OnNetReply - reply is null");
			return;
		}
		
		// The dump runs only in Develop mode. If ToJson throws, a warning is logged and handling
		// goes on.
		if(gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("EventAddEpReply::OnNetReply {0}",obj.ToJson()));
			}
			catch(Exception ex)
			{
				Debug.LogWarning("EventAddEpReply::OnNetReply Exception:"+ex);
			}
		}

		AddSomethingPara para = new AddSomethingPara();
		para.ProcessNetReply(GameEventType.ADD_EP,obj);
	}	
}
