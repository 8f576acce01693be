/*
 * Copies the PVP point bonus figures from the reply onto the PVP manager and raises a notification
 * with no parameters.
 */
using UnityEngine;
using LitJson;
using Mars;

public class SendPVPPointBonusReply : NetReplyBase
{
	public SendPVPPointBonusReply() 
	{
	}

	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("SendPVPPointBonusReply::OnNetReply - reply is null");
			return;
		}

		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("SendPVPPointBonusReply::OnNetReply {0}", obj.ToJson()));
			}
			catch(System.Exception e)
			{
				Debug.LogWarning("SendPVPPointBonusReply::OnNetReply Exception:" + e);
			}
		}

		// Fields 0, 1 and 2 fill point, item and count, the same layout as the boss bonus reply,
		// and each needs a JSON int.
		PlayerData.instance.pvpMgr.pointOfBonus = (int)obj["0"];
		PlayerData.instance.pvpMgr.itemOfBonus = (int)obj["1"];
		PlayerData.instance.pvpMgr.cntOfBonus = (int)obj["2"];

		eSubjectKind ekind = eSubjectKind.ON_SEND_PVP_POINT_BONUS_REPLY;
		SubjectNotify(ekind);

	}
}
