/*
 * Applies a server verdict on one PC book entry. The reply code picks good or bad, the shared
 * PlayerData book is updated, and observers are notified.
 */
using UnityEngine;
using LitJson;
using Mars;

public class PCBookEvaluationReply : NetReplyBase
{
	public PCBookEvaluationReply() 
	{
	}

	//0: pc ID
	//1: chageVal
	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("PCBookEvaluationReply::OnNetReply - reply is null");
			return;
		}

		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("PCBookEvaluationReply::OnNetReply {0}", obj.ToJson()));
			}
			catch(System.Exception e)
			{
				Debug.LogWarning("PCBookEvaluationReply::OnNetReply Exception:" + e);
			}
		}

		int reply = (int)obj["reply"];
		// Field 0 is unboxed as an int and then converted to uint, so the PC id must arrive as a
		// JSON int.
		uint pcid = (uint)(int)obj["0"];
		int val = (int)obj["1"];
		// A reply code that matches neither case leaves the book untouched, but the notification
		// below is still sent.
		switch((eNetCmd)reply)
		{
		case eNetCmd.NC_SEND_PCBOOK_GOOD_REPLY:
			PlayerData.instance.pcBook.SetGood(pcid, val);
			break;
		case eNetCmd.NC_SEND_PCBOOK_BAD_REPLY:
			PlayerData.instance.pcBook.SetBad(pcid, val);
			break;
		}

		SubjectNotify(eSubjectKind.ON_SEND_PCBOOK_EVALUATION_REPLY);
	}
}
