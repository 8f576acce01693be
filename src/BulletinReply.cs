/*
 * Passes the bulletin data under key "0" unchanged to ON_UPDATE_BULLETIN_REPLY subscribers. Unlike
 * its siblings, it returns silently on a null reply and does not check the bulletin value before
 * sending.
 */
using System;
using System.Collections;
using LitJson;
using Mars;
using UnityEngine;

public class BulletinReply : NetReplyBase
{
	public BulletinReply()
	{
	}

	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			return;
		}
		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("BulletinReply::OnNetReply {0}", obj.ToJson()));
			}
			catch (Exception ex)
			{
				Debug.LogWarning("BulletinReply::OnNetReply Exception:" + ex);
			}
		}
		JsonData bulletins = obj["0"];
		eSubjectKind eSubjectKind = eSubjectKind.ON_UPDATE_BULLETIN_REPLY;
		ArrayList arrayList = new ArrayList();
		arrayList.Add(bulletins);
		base.SubjectNotify(eSubjectKind, arrayList);
	}
}
