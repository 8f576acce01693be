/*
 * Receives a notice reply, logs it in develop mode, and returns early when field "0" is null.
 * Nothing is stored and no observers are notified.
 */
using System;
using UnityEngine;
using LitJson;

public class AddNoticeReply : Mars.NetReplyBase
{
	public AddNoticeReply()   
	{
	}
	
	public override void OnNetReply(LitJson.JsonData obj)
    {
		if(obj == null) 
		{
			Debug.LogError("AddNoticeReply::OnNetReply - reply is null");
			return;
		}
		
		if( gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try {
				Debug.Log(string.Format("AddNoticeReply::OnNetReply {0}", obj.ToJson()));
			}
			catch ( System.Exception ex) {
				Debug.LogWarning("AddNoticeReply::OnNetReply Exception:" + ex);
			}
		}
		
		JsonData data = obj["0"];
		if (data == null)
		{
			return;
		}
	}

}
