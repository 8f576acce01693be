/*
 * Handles entering a subzone. It stores the subzone and area on the subzone manager and replaces
 * its random-event list with the ints under key 2. It then notifies listeners with the whole
 * reply.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Mars;
using LitJson;

public class EnterSubZoneReply : NetReplyBase
{
	public EnterSubZoneReply()
	{

	}

	public override void OnNetReply(JsonData obj)
	{
		if(obj == null)
		{
			Debug.LogError("EnterSubZoneReply::OnNetReply - reply is null");
			return;
		}
		
		if(gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("EnterSubZoneReply::OnNetReply {0}",obj.ToJson()));
			}
			catch(Exception ex)
			{
				Debug.LogWarning("EnterSubZoneReply::OnNetReply Exception:"+ex);
			}
		}
		
		int subZone = (int)obj["0"];
		int area = (int)obj["1"];
		JsonData jsonEvents = obj["2"];

		// A missing event object ends handling before any manager field changes, and listeners are
		// not notified.
		if(jsonEvents == null)
			return;

		PlayerData.instance.subZoneMgr.currSubZone = subZone;
		PlayerData.instance.subZoneMgr.currArea = area;

		// Events are collected in key order into a fresh list that replaces the old one.
		List<int> randomEvents = new List<int>();
		foreach(string key in jsonEvents.Keys)
		{
			randomEvents.Add((int)jsonEvents[key]);
		}
		PlayerData.instance.subZoneMgr.randomEvents = randomEvents;

		int subjectID = (int) eSubjectKind.ON_ENTER_SUB_ZONE_REPLY;
		ArrayList args_Listener = new ArrayList();
		args_Listener.Add(obj);
		SubjectNotify((eSubjectKind)subjectID, args_Listener);
	}	
}
