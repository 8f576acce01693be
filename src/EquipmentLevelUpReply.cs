/*
 * Handles an equipment level-up reply. When keys 1 and 2 are present, it stores the new level for
 * that hero and clears the hero's equipment. It always notifies listeners with an empty list.
 */
using UnityEngine;
using System;
using System.Collections;
using Mars;
using LitJson;

public class EquipmentLevelUpReply : NetReplyBase
{
	public EquipmentLevelUpReply()
	{

	}

	public override void OnNetReply(JsonData obj)
	{
		if(obj == null)
		{
			Debug.LogError("EquipmentLevelUpReply::OnNetReply - reply is null");
			return;
		}
		
		if(gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("EquipmentLevelUpReply::OnNetReply {0}",obj.ToJson()));
			}
			catch(Exception ex)
			{
				Debug.LogWarning("EquipmentLevelUpReply::OnNetReply Exception:"+ex);
			}
		}
		
			// Both keys must be present. Otherwise only the notification below runs.
			if(obj["1"] != null && obj["2"] != null)
			{
				int hero = Convert.ToInt32(obj["1"].ToString());
				// The level is stored before the hero's equipment is cleared.
				PlayerData.instance.equipMgr.equipLvDic[hero] = Convert.ToInt32(obj["2"].ToString());
				PlayerData.instance.equipMgr.clearHeroEquipment(hero);
			}
		// Sent even when no level was updated.
		SubjectNotify(eSubjectKind.ON_EQUIPMENTLEVELUP_REPLY,new ArrayList());
	}	
}
