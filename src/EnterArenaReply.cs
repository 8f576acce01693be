/*
 * Handles entering an arena fight. It stores the subzone, event and fight type on the arena
 * manager, then finds the rival's ArenaData by pid. Fight type 1 looks in the arena list and type
 * 2 in the revenge list. It rebuilds the rival deck from key 5, writes the new point value and
 * notifies listeners with the whole reply.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Mars;
using LitJson;

public class EnterArenaReply : NetReplyBase
{
	public EnterArenaReply()
	{

	}

	public override void OnNetReply(JsonData obj)
	{
		if(obj == null)
		{
			Debug.LogError("EnterArenaReply::OnNetReply - reply is null");
			return;
		}
		
		if(gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("EnterArenaReply::OnNetReply {0}",obj.ToJson()));
			}
			catch(Exception ex)
			{
				Debug.LogWarning("EnterArenaReply::OnNetReply Exception:"+ex);
			}
		}

		// These fields are written before the rival lookup, so they stay set even if the lookup
		// fails below.
		PlayerData.instance.arenaMgr.currSubZoneID = (int)obj["0"];
		PlayerData.instance.arenaMgr.currEventID = (int)obj["1"];
		string arenaPid = (string)obj["2"];
		int point = (int)obj["3"];

		PlayerData.instance.arenaMgr.currFightType = (int)obj["4"];

		ArenaData arenaData = null;

		// Any fight type other than 1 or 2 leaves arenaData null and takes the error path.
		if(PlayerData.instance.arenaMgr.currFightType == 1)
			arenaData = PlayerData.instance.arenaMgr.getArenaData(arenaPid);
		else if(PlayerData.instance.arenaMgr.currFightType == 2)
			arenaData = PlayerData.instance.arenaMgr.getRevengeDataByPID(arenaPid);

		// On a failed lookup it logs every known arena pid, each followed by a comma (for example
		// "a,b,"). It returns before the rival deck or point is touched and sends no notification.
		if(null == arenaData)
		{	
			List<string> arenaPids = PlayerData.instance.arenaMgr.getArenaPids();
			string strArenaPids = string.Empty;
			foreach(var pid in arenaPids)
			{
				strArenaPids += pid + ",";
			}
			
			Debug.LogError("StartArenaReply::OnNetReply not have arena data:target-"+ arenaPid + " all pid-" + strArenaPids);			
			return;
		}

		JsonData jsonDecks = null;
		JsonData nowDeck = null;
		JsonData finalProp = null;
		uint fromState;
		PC pc = null;

		jsonDecks = obj["5"];
		
		// The rival deck is cleared and rebuilt. Entries with no deck data, or whose PC cannot be
		// created, are skipped, so the slot keys can have gaps.
		PlayerData.instance.arenaMgr.rivalDeck.Clear();
		foreach(string key in jsonDecks.Keys)
		{
			// Each entry holds a state value at "0", the deck at "1" and final properties at "2".
			// The state is cast through int to uint.
			fromState = (uint)(int)jsonDecks[key]["0"];
			nowDeck = jsonDecks[key]["1"];
			finalProp = jsonDecks[key]["2"];
			
			if(nowDeck == null)
				continue;

			pc = PlayerData.instance.pcMgr.createPCByData(fromState,nowDeck, finalProp);
			if(pc == null)
				continue;

			PlayerData.instance.arenaMgr.rivalDeck.Add(Convert.ToInt32(key),pc);
		}
		
		arenaData.point = point;

		int subjectID = (int) eSubjectKind.ON_ENTER_ARENA_REPLY;
		ArrayList args_Listener = new ArrayList();
		args_Listener.Add(obj);
		SubjectNotify((eSubjectKind)subjectID, args_Listener);
	}	
}
