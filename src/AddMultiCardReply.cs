/*
 * Adds several cards at once from the data in field "0". It raises the same ON_ADD_CARD_REPLY
 * event as the single-card reply, so listeners on that event handle both cases with the raw reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class AddMultiCardReply : Mars.NetReplyBase
{
	public AddMultiCardReply()   
	{
	}
	
	public override void OnNetReply(LitJson.JsonData obj)
    {
		if(obj == null) 
		{
			Debug.LogError("AddCardReply::OnNetReply - reply is null");
			return;
		}
		
		if( gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try {
				Debug.Log(string.Format("AddCardReply::OnNetReply {0}", obj.ToJson()));
			}
			catch ( System.Exception ex) {
				Debug.LogWarning("AddCardReply::OnNetReply Exception:" + ex);
			}
		}
		
		JsonData data = obj["0"];
		if (data == null)
		{
			return;
		}
		
		// createPCsByData does all the parsing here. Each card in the list it returns is added one
		// at a time.
		List<PC> PCs = PlayerData.instance.pcMgr.createPCsByData(data); 
		foreach (PC tmp in PCs)
		{
			PlayerData.instance.pcMgr.AddPC(tmp);
		}
		
        SubjectNotify(eSubjectKind.ON_ADD_CARD_REPLY, new ArrayList() { obj}); 
	}

}
