/*
 * Handles entering a boss fight. It records the fight type on the boss manager and the single
 * random event on the subzone manager. Listeners then receive the boss state id, pid and boss
 * type.
 */
using UnityEngine;
using System;
using System.Collections;
using Mars;
using LitJson;

public class EnterBossReply : NetReplyBase
{
	public EnterBossReply()
	{

	}

	public override void OnNetReply(JsonData obj)
	{
		if(obj == null)
		{
			Debug.LogError("EnterBossReply::OnNetReply - reply is null");
			return;
		}
		
		if(gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("EnterBossReply::OnNetReply {0}",obj.ToJson()));
			}
			catch(Exception ex)
			{
				Debug.LogWarning("EnterBossReply::OnNetReply Exception:"+ex);
			}
		}
		
		// The state id is read as a long, then narrowed to uint.
		uint bossStateID = (uint)(long)obj["0"];
		int randomEvent = (int)obj["1"];
		string pid = (string)obj["2"];
		int bossType = (int)obj["3"];

		// Replaces any earlier random events with just this one.
		PlayerData.instance.subZoneMgr.randomEvents.Clear();
		PlayerData.instance.subZoneMgr.randomEvents.Add(randomEvent);
		PlayerData.instance.bossMgr.selectedFightType = (BOSSFightType)bossType;

		int subjectID = (int) eSubjectKind.ON_ENTER_BOSS_REPLY;
		ArrayList args_Listener = new ArrayList();
		// Listeners read these by position: state id, then pid, then boss type.
		args_Listener.Add(bossStateID);
		args_Listener.Add(pid);
		args_Listener.Add(bossType);
		SubjectNotify((eSubjectKind)subjectID, args_Listener);
	}	
}
