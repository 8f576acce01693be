/*
 * Applies a money purchase result. It reads the amount received, stores a success type on the
 * regular Addmoney process and records the player's updated purchase count. Subscribers of
 * ON_BUY_MONEY_REPLY then get the amount.
 */
using System;
using System.Collections;
using LitJson;
using Mars;
using EldaTor;
using UnityEngine;

public class BuyMoneyReply : NetReplyBase
{
	public BuyMoneyReply()
	{
	}

	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("BuyMoneyReply::OnNetReply - reply is null");
			return;
		}
		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("BuyMoneyReply::OnNetReply {0}", obj.ToJson()));
			}
			catch (Exception ex)
			{
				Debug.LogWarning("BuyMoneyReply::OnNetReply Exception:" + ex);
			}
		}
		int receivedMoney = (int)obj["0"];
		// The success type is stored on the process object before the notice goes out, so handlers
		// of that notice find it already set.
		ProcAddmoney procAddmoney = MainBaseBehaviour.procMgr.GetRegularProcCalss<ProcAddmoney>(eProcID.Addmoney);
		procAddmoney.successType = (int)obj["1"];
		PlayerData.instance.buyMoneyCount = (int)obj["2"];
		eSubjectKind eSubjectKind = eSubjectKind.ON_BUY_MONEY_REPLY;
		ArrayList arrayList = new ArrayList();
		arrayList.Add(receivedMoney);
		base.SubjectNotify(eSubjectKind, arrayList);
	}
}
