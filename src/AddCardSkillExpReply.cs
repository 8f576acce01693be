/*
 * Applies a skill experience reply to one card. Field "1" chooses active or passive skills and
 * field "2" gives the slot. The slot's level and experience are written from fields 6 and 7, then
 * the reload time is recomputed. Observers receive fields 3 to 5 together with the skill ID of
 * that slot.
 */
using System;
using System.Collections;
using UnityEngine;
using LitJson;

public class AddCardSkillExpReply : Mars.NetReplyBase
{
	public AddCardSkillExpReply()   
	{
	}
	
	public override void OnNetReply(LitJson.JsonData obj)
    {
		if(obj == null) 
		{
			Debug.LogError("AddCardSkillExpReply::OnNetReply - reply is null");
			return;
		}
		
		if( gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try {
				Debug.Log(string.Format("AddCardSkillExpReply::OnNetReply {0}", obj.ToJson()));
			}
			catch ( System.Exception ex) {
				Debug.LogWarning("AddCardSkillExpReply::OnNetReply Exception:" + ex);
			}
		}
		
		uint uid = (uint)(int)obj["0"];
		
		PC data = PlayerData.instance.pcMgr.GetPC(uid);
		if (data == null)
		{
			return;
		}
		bool isActiveSkill = (bool)obj["1"];
		int skillNumber = (int)obj["2"];
		int skillID = 0;
		// A negative slot number stops the method before any state changes and before the
		// notification.
		if (skillNumber < 0)
		{
			return;
		}
		if (isActiveSkill)
		{
			// Fields 6 and 7 are stored on the card. Fields 3 to 5 below are only passed on to
			// observers.
			data.SetActiveSkillLevel(skillNumber, (int)obj["6"]);
			data.SetActiveSkillExp(skillNumber, (int)obj["7"]);
			skillID = data.GetActiveSkillID(skillNumber);
		}
		else 
		{
			data.SetPassiveSkillLevel(skillNumber, (int)obj["6"]);
			data.SetPassiveSkillExp(skillNumber, (int)obj["7"]);
			skillID = data.GetPassiveSkillID(skillNumber);
		}
		
		// This runs for passive skills as well, so the reload time reflects the levels just
		// written whichever list changed.
		data.UpdateActiveSkillReloadTimel();
		
		int newLevel = (int)obj["3"];
		int newExp = (int)obj["4"];
		int requireExp = (int)obj["5"];
		
        SubjectNotify(eSubjectKind.ON_ADD_SKILL_EXP_REPLY, new ArrayList() { newLevel, newExp, requireExp, skillID}); 
	}

}
