/*
 * Handles an arena forfeit reply. It parses none of the reply's fields and writes no state, and
 * notifies listeners with the raw reply.
 */
using UnityEngine;
using System;
using System.Collections;
using Mars;
using LitJson;

public class ForfeitArenaReply : NetReplyBase
{
	public ForfeitArenaReply()
	{

	}

	public override void OnNetReply(JsonData obj)
	{
		if(obj == null)
		{
			Debug.LogError("ForfeitArenaReply::OnNetReply - reply is null");
			return;
		}
		
		if(gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("ForfeitArenaReply::OnNetReply {0}",obj.ToJson()));
			}
			catch(Exception ex)
			{
				Debug.LogWarning("ForfeitArenaReply::OnNetReply Exception:"+ex);
			}
		}

		while(true)
		{
			if(PlayerData.instance.arenaMgr.selectedPid == string.Empty || PlayerData.instance.arenaMgr.selectedPid == "0")
				break;			

			break;
		}

		int subjectID = (int) eSubjectKind.ON_FORFEIT_ARENA_REPLY;
		ArrayList args_Listener = new ArrayList();
		// Listeners get the unparsed reply and must read any fields they need from it themselves.
		args_Listener.Add(obj);
		SubjectNotify((eSubjectKind)subjectID, args_Listener);
	}	
}
