/*
 * Passes a boss event reply to a new NormalPara, tagged as BOSS.
 */
using UnityEngine;
using System;
using Mars;
using LitJson;

public class EventBossReply : NetReplyBase
{
	public EventBossReply()
	{

	}

	public override void OnNetReply(JsonData obj)
	{
		if(obj == null)
		{
			Debug.LogError("EventBossReply::OnNetReply - reply is null");
			return;
		}
		
		// The dump runs only in Develop mode. If ToJson throws, a warning is logged and handling
		// goes on.
		if(gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("EventBossReply::OnNetReply {0}",obj.ToJson()));
			}
			catch(Exception ex)
			{
				Debug.LogWarning("EventBossReply::OnNetReply Exception:"+ex);
			}
		}
		
		NormalPara para = new NormalPara();
		para.ProcessNetReply(GameEventType.BOSS,obj);
	}	
}
