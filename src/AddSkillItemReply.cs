/*
 * Builds a skill item from the reply and adds it to the skill item manager. Observers are given
 * the new SkillItem object itself rather than the raw JSON.
 */
using System;
using System.Collections;
using UnityEngine;
using LitJson;

public class AddSkillItemReply : Mars.NetReplyBase
{
	public AddSkillItemReply()   
	{
	}
	
	public override void OnNetReply(LitJson.JsonData obj)
    {
		if(obj == null) 
		{
			Debug.LogError("AddSkillItemReply::OnNetReply - reply is null");
			return;
		}
		
		if( gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try {
				Debug.Log(string.Format("AddSkillItemReply::OnNetReply {0}", obj.ToJson()));
			}
			catch ( System.Exception ex) {
				Debug.LogWarning("AddSkillItemReply::OnNetReply Exception:" + ex);
			}
		}
		
		SkillItem tmp = new SkillItem();
		// Field 0 is the UID, read as int and cast to uint, so a negative value wraps. Field 1 is
		// the skill ID and field 2 the active flag.
		tmp.UID = (uint)(int)obj["0"];
		tmp.skillID = (int)obj["1"];
		tmp.isActive = (bool)obj["2"];
		// Field "3" is a nested object holding the level under key "0" and the experience under
		// key "1".
		tmp.level = (int)obj["3"]["0"];
		tmp.exp = (int)obj["3"]["1"];
		
		PlayerData.instance.skillItemMgr.AddSkillItem(tmp);
		
        SubjectNotify(eSubjectKind.ON_ADD_SKILL_ITEM_REPLY, new ArrayList() { tmp}); 
	}

}
