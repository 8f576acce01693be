/*
 * Syncs the local boss list with the server's list under key "1", keyed by boss UID. Each listed
 * boss is created or updated in place from nine positional fields. Any UID the manager held that
 * the reply no longer lists is then removed. The list is sorted last, and ON_UPDATE_BOSSLIST_REPLY
 * is sent with no payload.
 */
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
		JsonData bosses = obj["1"];
		if (bosses == null)
		{
			return;
		}
		// Snapshot of the UIDs held before this reply; each UID seen below is struck from it, so
		// what remains are the bosses to drop.
		List<string> allUID = PlayerData.instance.bossMgr.getAllUID();
		foreach (string key in bosses.Keys)
		{
			// Same node as bosses[key], looked up again from the root.
			JsonData bossData = obj["1"][key];
			if (!(bossData == null))
			{
				bool isNew = false;
				Boss boss = PlayerData.instance.bossMgr.getBoss(key);
				if (boss == null)
				{
					boss = new Boss();
					isNew = true;
				}
				boss.bossUID = key;
				boss.ownerPID = NetDataFunc.getString(bossData, 0);
				boss.ownerNickname = NetDataFunc.getString(bossData, 1);
				boss.bossID = NetDataFunc.getInt(bossData, 2);
				boss.level = NetDataFunc.getInt(bossData, 3);
				boss.remainHp = NetDataFunc.getInt(bossData, 4);
				boss.validTime = NetDataFunc.getUint(bossData, 5);
				boss.destroyTime = NetDataFunc.getUint(bossData, 6);
				boss.createTime = NetDataFunc.getUint(bossData, 7);
				boss.conquernum = NetDataFunc.getInt(bossData, 8);
				// Only new bosses are added; an existing one was already changed through the
				// reference getBoss returned.
				if (isNew)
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
		PlayerData.instance.bossMgr.Sort();
		base.SubjectNotify(eSubjectKind.ON_UPDATE_BOSSLIST_REPLY, null);
	}
}
