/*
 * Rebuilds the dungeon manager's subzone list from a reply. It clears all subzones, adds one
 * SubZone per key of the object at key 0, sets a bit in the global load state and notifies
 * listeners.
 */
using UnityEngine;
using System;
using Mars;
using LitJson;

public class DungeonListReply : NetReplyBase
{
	public DungeonListReply()
	{

	}

	public override void OnNetReply(JsonData obj)
	{
		if(obj == null)
		{
			Debug.LogError("DungeonListReply::OnNetReply - reply is null");
			return;
		}

		if(gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("DungeonListReply::OnNetReply {0}",obj.ToJson()));
			}
			catch(Exception ex)
			{
				Debug.LogWarning("DungeonListReply::OnNetReply Exception:"+ex);
			}
		}

		JsonData jsonSubzones = obj["0"];
		// Cleared before the null check, so a reply with no key 0 leaves the manager with no
		// subzones.
		PlayerData.instance.dungeonMgr.ClearAllSubZone();

		JsonData jsonSubzone = null;
		SubZone subzone = null;

		if(jsonSubzones != null)
		foreach(string key in jsonSubzones.Keys)
		{
			jsonSubzone = jsonSubzones[key];
			if(jsonSubzone == null)
				continue;

			subzone = new SubZone();
			// Subzone keys must be numeric strings, or Convert.ToInt32 throws.
			subzone.ID = Convert.ToInt32(key);
			// Indices 0 to 3 are flags, 4 is the pass count, 5 is the daily pass count and 6 is
			// the hidden-event list.
			subzone.flags[0] = NetDataFunc.getInt(jsonSubzone, 0);
			subzone.flags[1] = NetDataFunc.getInt(jsonSubzone, 1);
			subzone.flags[2] = NetDataFunc.getInt(jsonSubzone, 2);
			subzone.flags[3] = NetDataFunc.getInt(jsonSubzone, 3);
			subzone.passCount = NetDataFunc.getInt(jsonSubzone, 4);
			subzone.dailyPassCount = NetDataFunc.getInt(jsonSubzone, 5);
			subzone.hideEvents = NetDataFunc.getIntList(jsonSubzone, 6);

			PlayerData.instance.dungeonMgr.AddSubZone(subzone);
		}

		// ORs in the 32 bit and leaves the other bits untouched, so repeated replies keep it set.
		DefConst.loadState |= 32u;

		SubjectNotify(eSubjectKind.ON_DUNGEON_LIST_REPLY,null);
	}
}
