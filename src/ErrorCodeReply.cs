/*
 * Handles an error-code reply. It gathers the argument values under key 1, shows the error message
 * box for the code at key 0, then notifies listeners with the code.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Mars;
using LitJson;

public class ErrorCodeReply : NetReplyBase
{
	public ErrorCodeReply()
	{

	}

	public override void OnNetReply(JsonData obj)
	{
		if(obj == null)
		{
			Debug.LogError("ErrorCodeReply::OnNetReply - reply is null");
			return;
		}
		
		if(gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("ErrorCodeReply::OnNetReply {0}",obj.ToJson()));
			}
			catch(Exception ex)
			{
				Debug.LogWarning("ErrorCodeReply::OnNetReply Exception:"+ex);
			}
		}
		
		int errorCode = (int)obj["0"];
		JsonData args = obj["1"];

		// Without an argument object, no message box is shown and no notification is sent.
		if(args == null)
			return;

		List<object> procArgs = new List<object>();
		// The JsonData values themselves are passed in key order, not converted to strings.
		foreach(string key in args.Keys)
		{
			procArgs.Add(args[key]);
		}
		EldaTor.MainBaseBehaviour.procMgr.showErrorMsgBox(errorCode,procArgs.ToArray(),null);

		int subjectID = (int) eSubjectKind.ON_ERROR_CODE_REPLY;
		ArrayList args_Listener = new ArrayList();
		// Listeners get only the code, not its arguments.
		args_Listener.Add(errorCode);
		SubjectNotify((eSubjectKind)subjectID, args_Listener);
	}	
}
