/*
 * Replaces the player's sub zone list with the one in the reply. Each entry is decoded into a
 * SubZone, added, and checked against the zone data controller. A load state bit is then set
 * before observers are notified.
 */
using UnityEngine;
using LitJson;
using Mars;

public class SubZoneListReply : NetReplyBase
{
	public SubZoneListReply() 
	{
	}

	//0:列表
	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("SubZoneListReply::OnNetReply - reply is null");
			return;
		}
		
		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("SubZoneListReply::OnNetReply {0}", obj.ToJson()));
			}
			catch(System.Exception e)
			{
				Debug.LogWarning("SubZoneListReply::OnNetReply Exception:" + e);
			}
		}
		
		JsonData subZoneListData = obj["0"];

		// This is read before the clear, so it records whether any sub zones existed. It is passed
		// negated to the progress check, so on the first list that check gets false.
		bool hasNoSubzone = PlayerData.instance.subZoneMgr.GetSubZoneCount() == 0;
		//0.ClearData
		PlayerData.instance.subZoneMgr.ClearAllSubZone ();

		JsonData subZoneData = null;
		SubZone subZone = null;
		// Field 0 may be null, e.g. when there are no sub zones yet.
		if (subZoneListData != null)
		foreach (string key in subZoneListData.Keys)
		{
			subZoneData = subZoneListData[key];
			if (subZoneData == null)
			{
				continue;
			}
			subZone = new SubZone ();
			// The map key is the sub zone id, so key "1205" gives ID 1205.
			subZone.ID = System.Convert.ToInt32(key);
			//怪攻
			subZone.flags[0] = NetDataFunc.getInt(subZoneData, 0);
			//怪血
			subZone.flags[1] = NetDataFunc.getInt(subZoneData, 1);
			//宝箱
			subZone.flags[2] = NetDataFunc.getInt(subZoneData, 2);
			//特殊
			subZone.flags[3] = NetDataFunc.getInt(subZoneData, 3);
			//c次数
			subZone.passCount = NetDataFunc.getInt(subZoneData, 4);
			//每日可玩次数
			subZone.dailyPassCount = NetDataFunc.getInt(subZoneData, 5);
			//点页 
			subZone.hideEvents = NetDataFunc.getIntList(subZoneData, 6);
			PlayerData.instance.subZoneMgr.AddSubZone(subZone);

			Main.Instance.zoneDataController.CheckSubZoneProgress((uint)subZone.ID, !hasNoSubzone);
		}
		
		// This bit is set even when field 0 was null and no sub zones were added.
		DefConst.loadState |= 0x10;
		
		eSubjectKind ekind = eSubjectKind.ON_SUB_ZONE_LIST_REPLY;
		
		SubjectNotify(ekind);
	}
}
