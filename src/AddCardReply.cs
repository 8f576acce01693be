/*
 * Builds a card from the reply's data in field "1" and the UID in field "0", adds it to the card
 * manager, and notifies ON_ADD_CARD_REPLY observers with the raw reply.
 */
using System;
using System.Collections;
using UnityEngine;
using LitJson;

public class AddCardReply : Mars.NetReplyBase
{
	public AddCardReply()   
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
		
		uint uid = (uint)(int)obj["0"];
		JsonData data = obj["1"];
		if (data == null)
		{
			return;
		}
		
		// When the data can't be turned into a card, the method returns before AddPC, so neither
		// the manager nor the observers see anything.
		PC tmp = PlayerData.instance.pcMgr.createPCByData(uid, data, null); 
		if (tmp == null)
		{
			return;
		}
		
		PlayerData.instance.pcMgr.AddPC(tmp);
        SubjectNotify(eSubjectKind.ON_ADD_CARD_REPLY, new ArrayList() { obj}); 
	}

}
