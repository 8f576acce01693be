/*
 * Receives the gift reply, logs it in develop mode, and returns early when field "0" is null. No
 * player state is changed and no observers are notified.
 */
using System;
using UnityEngine;
using LitJson;

public class AddGiftReply : Mars.NetReplyBase
{
	public AddGiftReply()   
	{
	}
	
	public override void OnNetReply(LitJson.JsonData obj)
    {
		if(obj == null) 
		{
			Debug.LogError("AddGiftReply::OnNetReply - reply is null");
			return;
		}
		
		if( gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try {
				Debug.Log(string.Format("AddGiftReply::OnNetReply {0}", obj.ToJson()));
			}
			catch ( System.Exception ex) {
				Debug.LogWarning("AddGiftReply::OnNetReply Exception:" + ex);
			}
		}
		
		JsonData data = obj["0"];
		if (data == null)
		{
			return;
		}
	}

}
