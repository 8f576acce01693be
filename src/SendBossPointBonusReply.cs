/*
 * Copies the boss point bonus figures from the reply onto the boss manager and raises a
 * notification with no parameters.
 */
using UnityEngine;
using LitJson;
using Mars;

public class SendBossPointBonusReply : NetReplyBase
{
	public SendBossPointBonusReply() 
	{
	}

	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("SendBossPointBonusReply::OnNetReply - reply is null");
			return;
		}

		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("SendBossPointBonusReply::OnNetReply {0}", obj.ToJson()));
			}
			catch(System.Exception e)
			{
				Debug.LogWarning("SendBossPointBonusReply::OnNetReply Exception:" + e);
			}
		}

		// Fields 0, 1 and 2 map to point, item and count in that order, and each cast needs a JSON
		// int.
		PlayerData.instance.bossMgr.pointOfBonus = (int)obj["0"];
		PlayerData.instance.bossMgr.itemOfBonus = (int)obj["1"];
		PlayerData.instance.bossMgr.cntOfBonus = (int)obj["2"];

		eSubjectKind ekind = eSubjectKind.ON_SEND_BOSS_POINT_BONUS_REPLY;
		SubjectNotify(ekind);

	}
}
