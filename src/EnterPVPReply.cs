/*
 * Handles entering a PVP fight. It stores the subzone, event and fight type on the PVP manager and
 * looks up the rival's PVPData by pid. It rebuilds the PVP rival deck from key 5, writes the new
 * point value and notifies listeners with the whole reply.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Mars;
using LitJson;

public class EnterPVPReply : NetReplyBase
{
	public EnterPVPReply()
	{

	}

	public override void OnNetReply(JsonData obj)
	{
		if(obj == null)
		{
			Debug.LogError("EnterPVPReply::OnNetReply - reply is null");
			return;
		}
		
		if(gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("EnterPVPReply::OnNetReply {0}",obj.ToJson()));
			}
			catch(Exception ex)
			{
				Debug.LogWarning("EnterPVPReply::OnNetReply Exception:"+ex);
			}
		}

		// Written before the rival lookup, so these values stay even if that lookup fails.
		PlayerData.instance.pvpMgr.currSubZoneID = (int)obj["0"];
		PlayerData.instance.pvpMgr.currEventID = (int)obj["1"];
		string pvpPid = (string)obj["2"];
		int point = (int)obj["3"];

		PlayerData.instance.pvpMgr.currFightType = (int)obj["4"];

		// Unlike the arena reply, there is one lookup whatever the fight type.
		PVPData arenaData = PlayerData.instance.pvpMgr.getPVPData(pvpPid);

		// If the pid is unknown, it logs all known PVP pids joined with commas, then returns
		// without touching the deck or point and without notifying.
		if(null == arenaData)
		{	
			List<string> arenaPids = PlayerData.instance.pvpMgr.getPVPPids();
			string strArenaPids = string.Empty;
			foreach(var pid in arenaPids)
			{
				strArenaPids += pid + ",";
			}
			
			Debug.LogError("StartPVPReply::OnNetReply not have pvp data:target-"+ pvpPid + " all pid-" + strArenaPids);			
			return;
		}

		JsonData jsonDecks = null;
		JsonData nowDeck = null;
		JsonData finalProp = null;
		uint fromState;
		PC pc = null;
		
		jsonDecks = obj["5"];
		// Cleared and rebuilt. Entries with null deck data, or whose PC cannot be created, are
		// skipped.
		PlayerData.instance.pvpMgr.rivalDeck.Clear();
		foreach(string key in jsonDecks.Keys)
		{
			fromState = (uint)(int)jsonDecks[key]["0"];
			nowDeck = jsonDecks[key]["1"];
			finalProp = jsonDecks[key]["2"];
			
			if(nowDeck == null)
				continue;
			
			pc = PlayerData.instance.pcMgr.createPCByData(fromState,nowDeck, finalProp);
			if(pc == null)
				continue;
			
			PlayerData.instance.pvpMgr.rivalDeck.Add(Convert.ToInt32(key),pc);
		}

		// The point is written only after the deck has been rebuilt.
		arenaData.point = point;

		int subjectID = (int) eSubjectKind.ON_ENTER_PVP_REPLY;
		ArrayList args_Listener = new ArrayList();
		args_Listener.Add(obj);
		SubjectNotify((eSubjectKind)subjectID, args_Listener);
	}	
}
