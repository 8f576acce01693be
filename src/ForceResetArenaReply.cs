/*
 * Handles a forced arena reset reply. It reads a success flag from key 0 and notifies listeners
 * with it. It writes no arena manager state.
 */
using UnityEngine;
using System;
using System.Collections;
using Mars;
using LitJson;

public class ForceResetArenaReply : NetReplyBase
{
	public ForceResetArenaReply()
	{

	}

	public override void OnNetReply(JsonData obj)
	{
		if(obj == null)
		{
			Debug.LogError("ForceResetArenaReply::OnNetReply - reply is null");
			return;
		}
		
		if(gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("ForceResetArenaReply::OnNetReply {0}",obj.ToJson()));
			}
			catch(Exception ex)
			{
				Debug.LogWarning("ForceResetArenaReply::OnNetReply Exception:"+ex);
			}
		}
		
		while(true)
		{
			if(PlayerData.instance.arenaMgr.selectedPid == string.Empty || PlayerData.instance.arenaMgr.selectedPid == "0")
				break;			

			break;
		}
		// LitJson's bool cast expects a JSON boolean at key 0.
		bool isSuccess = (bool)obj["0"];

		int subjectID = (int) eSubjectKind.ON_FORCE_RESET_ARENA_REPLY;
		ArrayList args_Listener = new ArrayList();
		// The flag is the only argument listeners receive.
		args_Listener.Add(isSuccess);
		SubjectNotify((eSubjectKind)subjectID, args_Listener);
	}	
}
