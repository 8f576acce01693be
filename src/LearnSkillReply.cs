/*
 * Writes a learned skill into one slot of a PC. Fields "1" to "5" give the skill ID, the active or
 * passive choice, the slot index, the level and the exp. The reload time is then recomputed and
 * ON_LEARN_SKILL_REPLY is published with the skill ID, the active flag and the index.
 */
using Mars;
using UnityEngine;
using System.Collections;
using LitJson;
using System;

public class LearnSkillReply : NetReplyBase
{
	public LearnSkillReply()
	{
	}
	
	public override void OnNetReply( JsonData obj )
	{
		if( obj == null )
		{
			Debug.LogError( "LearnSkillReply::OnNetReply - reply is null" );
			return;
		}
		
		if( gDefines.GameMode == gDefines.eGameMode.Develop )
		{
			try
			{
				Debug.Log( string.Format( "LearnSkillReply::OnNetReply {0}", obj.ToJson() ) ); 
			}
			catch( Exception e )
			{
				Debug.LogWarning( "LearnSkillReply::OnNetReply Exception:" + e );
			}
		}
		
		
		uint uid = (uint)(int)obj["0"];
		PC pc = PlayerData.instance.pcMgr.GetPC(uid);
		// An unknown uid returns before the rest of the reply is read, so no notification is sent.
		if (pc == null)
			return;

		int skillID = (int)obj["1"];
		bool isActive = (bool)obj["2"];
		int index = (int)obj["3"];
		int skillLv = (int)obj["4"];
		int skillExp = (int)obj["5"];

		// isActive picks the active or the passive slot table; both are written at the same index
		// with ID, then exp, then level.
		if (isActive)
		{
			pc.SetActiveSkill(index, skillID);
			pc.SetActiveSkillExp(index, skillExp);
			pc.SetActiveSkillLevel(index, skillLv);
		}
		else
		{
			pc.SetPassiveSkill(index, skillID);
			pc.SetPassiveSkillExp(index, skillExp);
			pc.SetPassiveSkillLevel(index, skillLv);
		}
		
		// Runs after both the active and the passive updates.
		pc.UpdateActiveSkillReloadTimel();

		SubjectNotify( eSubjectKind.ON_LEARN_SKILL_REPLY,
			new ArrayList{ skillID, isActive, index } );
	}
}
