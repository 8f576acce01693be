using System;
using System.Collections.Generic;
using LitJson;
using Mars;
using UnityEngine;

public class BossListReply : NetReplyBase
{
	public BossListReply()
	{
	}

	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("BossListReply::OnNetReply - reply is null");
			return;
		}
		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("BossListReply::OnNetReply {0}", obj.ToJson()));
			}
			catch (Exception ex)
			{
				Debug.LogWarning("BossListReply::OnNetReply Exception:" + ex);
			}
		}
		JsonData jsonData = obj["1"];
		if (jsonData == null)
		{
			return;
		}
		// Starts with every known UID; each UID present in the reply is struck off, and whatever
		// is left is removed below.
		List<string> allUID = PlayerData.instance.bossMgr.getAllUID();
		foreach (string key in jsonData.Keys)
		{
			// Same node as jsonData[key], looked up again from the root.
			JsonData jsonData2 = obj["1"][key];
			if (!(jsonData2 == null))
			{
				bool flag = false;
				Boss boss = PlayerData.instance.bossMgr.getBoss(key);
				if (boss == null)
				{
					boss = new Boss();
					flag = true;
				}
				boss.bossUID = key;
				boss.ownerPID = NetDataFunc.getString(jsonData2, 0);
				boss.ownerNickname = NetDataFunc.getString(jsonData2, 1);
				boss.bossID = NetDataFunc.getInt(jsonData2, 2);
				boss.level = NetDataFunc.getInt(jsonData2, 3);
				boss.remainHp = NetDataFunc.getInt(jsonData2, 4);
				boss.validTime = NetDataFunc.getUint(jsonData2, 5);
				boss.destroyTime = NetDataFunc.getUint(jsonData2, 6);
				boss.createTime = NetDataFunc.getUint(jsonData2, 7);
				boss.conquernum = NetDataFunc.getInt(jsonData2, 8);
				// Existing bosses are updated in place and only new ones are added, so references
				// held elsewhere stay valid.
				if (flag)
				{
					PlayerData.instance.bossMgr.addBoss(boss);
				}
				if (allUID.Contains(key))
				{
					allUID.Remove(key);
				}
			}
		}
		int i = 0;
		int count = allUID.Count;
		while (i < count)
		{
			string uid = allUID[i];
			PlayerData.instance.bossMgr.removeBoss(uid);
			i++;
		}
		// Sorting comes after all adds and removals so listeners see the final order.
		PlayerData.instance.bossMgr.Sort();
		base.SubjectNotify(eSubjectKind.ON_UPDATE_BOSSLIST_REPLY, null);
	}
}
