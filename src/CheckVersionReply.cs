/*
 * Reads a code and a message from keys "0" and "1" and hands both to
 * NetResend.instance.onCheckVersion. This class keeps no state of its own and sends no notice.
 */
using System;
using LitJson;
using Mars;
using UnityEngine;

public class CheckVersionReply : NetReplyBase
{
	public CheckVersionReply()
	{
	}

	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("CheckVersionReply::OnNetReply - reply is null");
			return;
		}
		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("CheckVersionReply::OnNetReply {0}", obj.ToJson()));
			}
			catch (Exception ex)
			{
				Debug.LogWarning("CheckVersionReply::OnNetReply Exception:" + ex);
			}
		}
		int code = (int)obj["0"];
		string message = (string)obj["1"];
		NetResend.instance.onCheckVersion(code, message);
	}
}
