/*
 * Resets the run counts of each dungeon listed under field 0 of the reply, then forwards the raw
 * reply to observers.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using Mars;

public class ResetDungeonTimesReply : NetReplyBase
{

	public ResetDungeonTimesReply() 
	{
	}

	
	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("SweepSubZoneReply::OnNetReply - reply is null");
			return;
		}
		
		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("SweepSubZoneReply::OnNetReply {0}", obj.ToJson()));
			}
			catch(System.Exception e)
			{
				Debug.LogWarning("SweepSubZoneReply::OnNetReply Exception:" + e);
			}
		}
		foreach (string key in obj["0"].Keys)
		{
			// Each value is turned into text and parsed, so it must read as a decimal int. The
			// keys are ignored.
			PlayerData.instance.dungeonMgr.resetTimes(System.Convert.ToInt32(obj["0"][key].ToString()));
		}
		
		eSubjectKind ekind = eSubjectKind.ON_RESET_DUNGEON_TIMES_REPLY;
		ArrayList param = new ArrayList();
		param.Add(obj);
		
		SubjectNotify(ekind, param);
	}
}
