/*
 * Applies a card experience reply: it finds the card by UID, stores the level and experience the
 * server sent, and notifies observers with the card's previous level and experience plus two
 * further values taken from the reply.
 */
using System;
using System.Collections;
using UnityEngine;
using LitJson;

public class AddCardExpReply : Mars.NetReplyBase
{
	public AddCardExpReply()   
	{
	}
	
	public override void OnNetReply(LitJson.JsonData obj)
    {
		if(obj == null) 
		{
			Debug.LogError("AddCardExpReply::OnNetReply - reply is null");
			return;
		}
		
		if( gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try {
				Debug.Log(string.Format("AddCardExpReply::OnNetReply {0}", obj.ToJson()));
			}
			catch ( System.Exception ex) {
				Debug.LogWarning("AddCardExpReply::OnNetReply Exception:" + ex);
			}
		}
		
		// The number is read as int first and then cast to uint, so a negative value would wrap to
		// a large UID.
		uint uid = (uint)(int)obj["0"];
		
		// If the card is unknown locally, the method returns silently and no notification is sent.
		PC data = PlayerData.instance.pcMgr.GetPC(uid);
		if (data == null)
		{
			return;
		}
		int oldLevel = data.level;
		int oldExp = data.exp;
		// The card takes its level from field 1 and its experience from field 2. Observers are
		// given fields 3 and 4 as the new level and experience.
		data.level = (int)obj["1"];
		data.exp = (int)obj["2"];
		int newLevel = (int)obj["3"];
		int newExp = (int)obj["4"];
		
        SubjectNotify(eSubjectKind.ON_ADD_CARD_EXP_REPLY, new ArrayList() { oldLevel, oldExp, newLevel, newExp }); 
	}

}
