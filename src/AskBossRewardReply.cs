/*
 * Fills in reward details for one boss. Key "0" names the boss UID, and key "1" holds an 18-slot
 * block of point parts and top-three ranking data. If the boss is known locally, its fields are
 * overwritten and its total is recomputed. Subscribers of ON_ASK_BOSS_REWARD_REPLY then receive
 * the UID, but a missing block returns before any notice.
 */
using System;
using System.Collections;
using LitJson;
using Mars;
using UnityEngine;

public class AskBossRewardReply : NetReplyBase
{
	public AskBossRewardReply()
	{
	}

	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("AskBossRewardReply::OnNetReply - reply is null");
			return;
		}
		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("AskBossRewardReply::OnNetReply {0}", obj.ToJson()));
			}
			catch (Exception ex)
			{
				Debug.LogWarning("AskBossRewardReply::OnNetReply Exception:" + ex);
			}
		}
		string bossUID = (string)obj["0"];
		JsonData rewardData = obj["1"];
		if (rewardData == null)
		{
			return;
		}
		// An unknown UID skips the update but still notifies, so the listed boss may carry reward
		// fields this reply did not refresh.
		Boss boss = PlayerData.instance.bossMgr.getBoss(bossUID);
		if (boss != null)
		{
			boss.pointdmg = NetDataFunc.getInt(rewardData, 0);
			boss.pointhelpers = NetDataFunc.getInt(rewardData, 1);
			boss.pointlast = NetDataFunc.getInt(rewardData, 2);
			boss.pointfrd = NetDataFunc.getInt(rewardData, 3);
			boss.pointtrigger = NetDataFunc.getInt(rewardData, 4);
			boss.pointdefeat = NetDataFunc.getInt(rewardData, 5);
			// The total is the sum of the six parts just read, not a value from the reply:
			// 100+20+0+5+0+50 gives 175.
			boss.point = boss.pointdmg + boss.pointhelpers + boss.pointlast + boss.pointfrd + boss.pointtrigger + boss.pointdefeat;
			// Slots 6 to 17 repeat a name, card, level and point group for first, second and third
			// place.
			boss.name1st = NetDataFunc.getString(rewardData, 6);
			boss.card1st = NetDataFunc.getUint(rewardData, 7);
			boss.level1st = NetDataFunc.getInt(rewardData, 8);
			boss.point1st = NetDataFunc.getInt(rewardData, 9);
			boss.name2nd = NetDataFunc.getString(rewardData, 10);
			boss.card2nd = NetDataFunc.getUint(rewardData, 11);
			boss.level2nd = NetDataFunc.getInt(rewardData, 12);
			boss.point2nd = NetDataFunc.getInt(rewardData, 13);
			boss.name3rd = NetDataFunc.getString(rewardData, 14);
			boss.card3rd = NetDataFunc.getUint(rewardData, 15);
			boss.level3rd = NetDataFunc.getInt(rewardData, 16);
			boss.point3rd = NetDataFunc.getInt(rewardData, 17);
		}
		eSubjectKind eSubjectKind = eSubjectKind.ON_ASK_BOSS_REWARD_REPLY;
		ArrayList arrayList = new ArrayList();
		arrayList.Add(bossUID);
		base.SubjectNotify(eSubjectKind, arrayList);
	}
}
