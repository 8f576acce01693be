/*
 * Handles entering the daily war. It always sets the war id and clears the rival deck and daily
 * properties. If key 0 is not "NG", it rebuilds the rival deck, daily properties, subzone, event
 * and selected pid from keys 2 to 6. If it is "NG", it may read only daily properties. Listeners
 * receive 1 or 0 to show which path ran.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Mars;
using LitJson;

public class EnterWarReply : NetReplyBase
{
	public EnterWarReply()
	{
		
	}
	
	public override void OnNetReply(JsonData obj)
	{
		if(obj == null)
		{
			Debug.LogError("EnterWarReply::OnNetReply - reply is null");
			return;
		}
		
		if(gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("EnterWarReply::OnNetReply {0}",obj.ToJson()));
			}
			catch(Exception ex)
			{
				Debug.LogWarning("EnterWarReply::OnNetReply Exception:"+ex);
			}
		}

		// Stays 0 on the "NG" path and becomes 1 only after the full rival data has been read.
		int containPVPRaidArmy = 0;
		// Parsed through ToString, so a numeric string or a number both work.
		PlayerData.instance.warMgr.nowDailyWarID = Convert.ToInt32(obj["1"].ToString());
		// Both are cleared before branching, so an "NG" reply leaves no rival cards behind.
		PlayerData.instance.warMgr.rivalDeck.Clear();
		PlayerData.instance.warMgr.dailyProperty.Clear();

		if(obj["0"].ToString() != "NG")
		{
			LitJson.JsonData jsonDecks = null;
			LitJson.JsonData nowDeck = null;
			LitJson.JsonData finalProp = null;
			uint fromState;
			PC pc = null;
			
			jsonDecks = obj["2"];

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

				// Logs each added card in every game mode.
				Debug.LogWarning("add deck index = " + key + " pc.carddata = " + pc.chaData.id);
				PlayerData.instance.warMgr.rivalDeck.Add(Convert.ToInt32(key),pc);
			}
				
			// Keys and values are both parsed as ints. For example, {"7":"120"} becomes 7→120.
			Dictionary<int,int> dailyProperty = new Dictionary<int, int>();			
			if(obj["3"].Count > 0)
			{
				foreach(string key in obj["3"].Keys)
				{
					dailyProperty.Add(Convert.ToInt32(key),Convert.ToInt32(obj["3"][key].ToString()));
				}
			}
			PlayerData.instance.warMgr.dailyProperty = dailyProperty;

			PlayerData.instance.warMgr.currSubZoneID = (int)obj["4"];
			PlayerData.instance.warMgr.currEventID = (int)obj["5"];
			PlayerData.instance.warMgr.selectedPid = obj["6"].ToString();

			containPVPRaidArmy = 1;
		}
		else
		{
			// Daily properties are read only when the reply has more than two entries and key 3
			// exists. Otherwise the cleared collection from above stays in place.
			if(obj.Count > 2)
			{
				Dictionary<int,int> dailyProperty = new Dictionary<int, int>();

				if(obj.ContainsKey("3"))
				{
					if(obj["3"].Count > 0)
					{
						foreach(string key in obj["3"].Keys)
						{
							dailyProperty.Add(Convert.ToInt32(key),Convert.ToInt32(obj["3"][key].ToString()));
						}
					}
				}
				PlayerData.instance.warMgr.dailyProperty = dailyProperty;
			}
		}

		int subjectID = (int) eSubjectKind.ON_ENTER_WAR_REPLY;
		ArrayList args_Listener = new ArrayList();
		args_Listener.Add(containPVPRaidArmy);
		SubjectNotify((eSubjectKind)subjectID, args_Listener);
	}	
}
