/*
 * Passes a PVP event reply to a new NormalPara, tagged as PVP.
 */
using UnityEngine;
using System;
using Mars;
using LitJson;

public class EventPVPReply : NetReplyBase
{
	public EventPVPReply()
	{

	}

	public override void OnNetReply(JsonData obj)
	{
		if(obj == null)
		{
			Debug.LogError("EventPVPReply::OnNetReply - reply is null");
			return;
		}
		
		// The dump runs only in Develop mode. If ToJson throws, a warning is logged and handling
		// goes on.
		if(gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("EventPVPReply::OnNetReply {0}",obj.ToJson()));
			}
			catch(Exception ex)
			{
				Debug.LogWarning("EventPVPReply::OnNetReply Exception:"+ex);
			}
		}
		
		NormalPara para = new NormalPara();
		para.ProcessNetReply(GameEventType.PVP,obj);
	}	
}
