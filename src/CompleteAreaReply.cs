/*
 * Records the player's current sub-zone and area from keys "0" and "1" in subZoneMgr. It then
 * passes the whole reply to ON_COMPLETE_AREA_REPLY subscribers; the values are set first, so
 * handlers see the new position.
 */
using System;
using System.Collections;
using LitJson;
using Mars;
using UnityEngine;

public class CompleteAreaReply : NetReplyBase
{
	public CompleteAreaReply()
	{
	}

	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("CompleteAreaReply::OnNetReply - reply is null");
			return;
		}
		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("CompleteAreaReply::OnNetReply {0}", obj.ToJson()));
			}
			catch (Exception ex)
			{
				Debug.LogWarning("CompleteAreaReply::OnNetReply Exception:" + ex);
			}
		}
		int subZone = (int)obj["0"];
		int area = (int)obj["1"];
		PlayerData.instance.subZoneMgr.currSubZone = subZone;
		PlayerData.instance.subZoneMgr.currArea = area;
		eSubjectKind eSubjectKind = eSubjectKind.ON_COMPLETE_AREA_REPLY;
		ArrayList arrayList = new ArrayList();
		arrayList.Add(obj);
		base.SubjectNotify(eSubjectKind, arrayList);
	}
}
