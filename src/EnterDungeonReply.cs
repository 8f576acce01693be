/*
 * Handles entering a dungeon. It stores the dungeon and area on the dungeon manager and replaces
 * its random-event list with the ints found under key 2. It then notifies listeners with the whole
 * reply.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Mars;
using LitJson;

public class EnterDungeonReply : NetReplyBase
{
	public EnterDungeonReply()
	{

	}

	public override void OnNetReply(JsonData obj)
	{
		if(obj == null)
		{
			Debug.LogError("EnterDungeonReply::OnNetReply - reply is null");
			return;
		}
		
		if(gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("EnterDungeonReply::OnNetReply {0}",obj.ToJson()));
			}
			catch(Exception ex)
			{
				Debug.LogWarning("EnterDungeonReply::OnNetReply Exception:"+ex);
			}
		}
		
		int dungeon = (int)obj["0"];
		int dungeonArea = (int)obj["1"];
		JsonData jsonEvents = obj["2"];

		// With no event object, it returns before changing any manager state and sends no
		// notification. Keys 0 and 1 have already been read and cast.
		if(jsonEvents == null)
			return;

		PlayerData.instance.dungeonMgr.currDungeon = dungeon;
		PlayerData.instance.dungeonMgr.currDungeonArea = dungeonArea;

		// A new list is built in key order and then assigned, replacing the old list rather than
		// adding to it.
		List<int> randomEvents = new List<int>();
		foreach(string key in jsonEvents.Keys)
		{
			randomEvents.Add((int)jsonEvents[key]);
		}
		PlayerData.instance.dungeonMgr.randomEvents = randomEvents;

		int subjectID = (int) eSubjectKind.ON_ENTER_DUNGEON_REPLY;
		ArrayList args_Listener = new ArrayList();
		args_Listener.Add(obj);
		SubjectNotify((eSubjectKind)subjectID, args_Listener);
	}	
}
