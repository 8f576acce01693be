/*
 * Handles a skill-extraction reply. Key 1 says whether the PC with id at key 0 was destroyed. If
 * it was not, the PC is rebuilt from key 2 and added to the PC manager. If it was, the PC is
 * removed by id. Listeners then receive the id.
 */
using UnityEngine;
using System;
using System.Collections;
using Mars;
using LitJson;

public class ExtractSkillReply : NetReplyBase
{
	public ExtractSkillReply()
	{

	}

	public override void OnNetReply(JsonData obj)
	{
		if(obj == null)
		{
			Debug.LogError("ExtractSkillReply::OnNetReply - reply is null");
			return;
		}
		
		if(gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("ExtractSkillReply::OnNetReply {0}",obj.ToJson()));
			}
			catch(Exception ex)
			{
				Debug.LogWarning("ExtractSkillReply::OnNetReply Exception:"+ex);
			}
		}

		// The id is read as an int, then cast to uint.
		uint id = (uint)(int)obj["0"];
		bool isDestory = (bool)obj["1"];

		if(!isDestory)
		{
			// A missing PC object, or a failed PC build, ends handling before notification.
			JsonData jsonPC = obj["2"];
			if(jsonPC == null)
				return;

			// No final-property data is passed, unlike the rival-deck builds in other replies.
			PC pc = PlayerData.instance.pcMgr.createPCByData(id,jsonPC,null);
			if(pc == null)
				return;

			PlayerData.instance.pcMgr.AddPC(pc);
		}
		else
		{
			PlayerData.instance.pcMgr.RemovePC(id);
		}

		int subjectID = (int) eSubjectKind.ON_EXTRACT_SKILL_REPLY;
		ArrayList args_Listener = new ArrayList();
		// The same id is sent whether the PC was added or removed.
		args_Listener.Add(id);
		SubjectNotify((eSubjectKind)subjectID, args_Listener);
	}	
}
