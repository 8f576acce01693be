/*
 * Applies a card skill change from the server. The PC is looked up by id, and slot 0 of its active
 * or passive skills gets the new skill, level and experience. Observers are then told which skill
 * changed and whether it was active.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using Mars;

public class RevolutionCardReply : NetReplyBase
{
	public RevolutionCardReply() 
	{
	}

	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("RevolutionCardReply::OnNetReply - reply is null");
			return;
		}

		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("AddCardSkillExpReply::OnNetReply {0}", obj.ToJson()));
			}
			catch(System.Exception e)
			{
				Debug.LogWarning("AddCardSkillExpReply::OnNetReply Exception:" + e);
			}
		}

		uint card_id = (uint)(int)obj["0"];
		bool bActive = (bool)obj["1"];
		int skill_id = (int)obj["2"];
		int newLvl = (int)obj["3"];
		int newExp = (int)obj["4"];
		
		PC pc = PlayerData.instance.pcMgr.GetPC (card_id);
		// An unknown card id returns early, so nothing is written and no notification goes out.
		if (pc == null)
		{
			return;
		}

		//1.set data
		if (bActive)
		{
			//主动
			pc.SetActiveSkill(0, skill_id);
			pc.SetActiveSkillLevel(0, newLvl);
			pc.SetActiveSkillExp(0, newExp);
		}
		else
		{
			//被动
			pc.SetPassiveSkill(0, skill_id);
			pc.SetPassiveSkillLevel(0, newLvl);
			pc.SetPassiveSkillExp(0, newExp);
		}
	
		// This is called after either branch, once slot 0 holds its new values.
		pc.UpdateActiveSkillReloadTimel();

		eSubjectKind ekind = eSubjectKind.ON_REVOLUTION_CARD_REPLY;
		ArrayList param = new ArrayList();
		param.Add(skill_id);
		param.Add(bActive);
		SubjectNotify(ekind, param);
	}
}
