/*
 * Applies equipment counts after combining. Each key under "1" is an equipment ID, and its value
 * is written as the new count in equipItemDic. A count of zero or below removes the entry, so this
 * update leaves only positive counts. ON_COMBINEEQUIPMENT_REPLY is sent even when nothing changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Mars;
using UnityEngine;

public class CombineEquipmentReply : NetReplyBase
{
	public CombineEquipmentReply()
	{
	}

	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("CombineEquipmentReply::OnNetReply - reply is null");
			return;
		}
		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("CombineEquipmentReply::OnNetReply {0}", obj.ToJson()));
			}
			catch (Exception ex)
			{
				Debug.LogWarning("CombineEquipmentReply::OnNetReply Exception:" + ex);
			}
		}
		if (obj["1"] != null && obj["1"].Count > 0)
		{
			foreach (string key in obj["1"].Keys)
			{
				int equipId = Convert.ToInt32(key);
				PlayerData.instance.equipMgr.equipItemDic[equipId] = Convert.ToInt32(obj["1"][key].ToString());
				if (PlayerData.instance.equipMgr.equipItemDic[equipId] <= 0)
				{
					PlayerData.instance.equipMgr.equipItemDic.Remove(equipId);
				}
			}
		}
		base.SubjectNotify(eSubjectKind.ON_COMBINEEQUIPMENT_REPLY, new ArrayList());
	}
}
