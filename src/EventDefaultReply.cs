/*
 * Passes a default event reply to a new NormalPara, tagged as DEFAULT.
 */
using UnityEngine;
using System;
using Mars;
using LitJson;

public class EventDefaultReply : NetReplyBase
{
	public EventDefaultReply()
	{

	}

	public override void OnNetReply(JsonData obj)
	{
		if(obj == null)
		{
			Debug.LogError("EventDefaultReply::OnNetReply - reply is null");
			return;
		}
		
		// The dump runs only in Develop mode. If ToJson throws, a warning is logged and handling
		// goes on.
		if(gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("EventDefaultReply::OnNetReply {0}",obj.ToJson()));
			}
			catch(Exception ex)
			{
				Debug.LogWarning("EventDefaultReply::OnNetReply Exception:"+ex);
			}
		}
		
		NormalPara para = new NormalPara();
		para.ProcessNetReply(GameEventType.DEFAULT,obj);
	}	
}
