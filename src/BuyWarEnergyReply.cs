/*
 * Sends ON_BUY_WAR_ENERGY_REPLY with an empty list; apart from the null check and the Develop-mode
 * log, the reply's contents are not read here.
 */
using System;
using System.Collections;
using LitJson;
using Mars;
using UnityEngine;

public class BuyWarEnergyReply : NetReplyBase
{
	public BuyWarEnergyReply()
	{
	}

	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("BuyWarEnergyReply::OnNetReply - reply is null");
			return;
		}
		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("BuyWarEnergyReply::OnNetReply {0}", obj.ToJson()));
			}
			catch (Exception ex)
			{
				Debug.LogWarning("BuyWarEnergyReply::OnNetReply Exception:" + ex);
			}
		}
		base.SubjectNotify(eSubjectKind.ON_BUY_WAR_ENERGY_REPLY, new ArrayList());
	}
}
