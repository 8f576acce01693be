/*
 * Fills the support manager's current support record from the reply. Profile fields come from
 * field 1, a PC is built from field 2, and the player id comes from field 0. Observers are then
 * notified.
 */
using UnityEngine;
using LitJson;
using Mars;

public class SupportReply : NetReplyBase
{
	public SupportReply() 
	{
	}

	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("SupportReply::OnNetReply - reply is null");
			return;
		}
		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("SupportReply::OnNetReply {0}", obj.ToJson()));
			}
			catch(System.Exception e)
			{
				Debug.LogWarning("SupportReply::OnNetReply Exception:" + e);
			}
		}
		
		JsonData rankData = obj["1"];
		if (rankData == null)
		{
			// Both nested records are checked before any write, so a missing one leaves the
			// current record untouched and sends no notification.
			return;
		}

		JsonData pcData = obj["2"];
		if (pcData == null)
		{
			return;
		}

		PlayerData.instance.supportMgr.currSupportData.pid = (string)obj["0"];
		PlayerData.instance.supportMgr.currSupportData.nickname =NetDataFunc.getString(rankData, 0);
		PlayerData.instance.supportMgr.currSupportData.level =NetDataFunc.getInt(rankData, 1);
		PlayerData.instance.supportMgr.currSupportData.rank =NetDataFunc.getInt(rankData, 2);
		PlayerData.instance.supportMgr.currSupportData.cardForce = NetDataFunc.getInt(rankData, 6);
		// The PC is created from the raw field 2 data with 0 as its first argument and stored
		// directly on the current record.
		PlayerData.instance.supportMgr.currSupportData.pc = PlayerData.instance.pcMgr.createPCByData(0,pcData);

		SubjectNotify(eSubjectKind.ON_UPDATE_SUPPORT_REPLY);
	}
}
