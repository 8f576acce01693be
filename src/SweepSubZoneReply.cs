/*
 * Passes a sub zone sweep reply to observers as its single parameter, then calls showWaiting with
 * false.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using Mars;
using EldaTor;

public class SweepSubZoneReply : NetReplyBase
{
	public SweepSubZoneReply() 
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

		eSubjectKind ekind = eSubjectKind.ON_SWEEP_SUB_ZONE_REPLY;
		ArrayList param = new ArrayList();
		param.Add(obj);
		
		SubjectNotify(ekind, param);
		// This call follows the notification, so observers run first. A null reply returns before
		// reaching it.
		MainBaseBehaviour.procMgr.showWaiting(false);
	}
}
