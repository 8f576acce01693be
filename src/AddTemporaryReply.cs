/*
 * Logs an error and stops on a null payload; otherwise, in Develop mode only, logs the payload as
 * JSON, with a warning instead if serializing throws. Nothing else is read or changed.
 */
using System;
using LitJson;
using Mars;
using UnityEngine;

public class AddTemporaryReply : NetReplyBase
{
	public AddTemporaryReply()
	{
	}

	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("AddTemporaryReply::OnNetReply - reply is null");
			return;
		}
		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("AddTemporaryReply::OnNetReply {0}", obj.ToJson()));
			}
			catch (Exception ex)
			{
				Debug.LogWarning("AddTemporaryReply::OnNetReply Exception:" + ex);
			}
		}
	}
}
