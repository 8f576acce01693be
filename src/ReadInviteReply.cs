/*
 * Relays the whole invite reply to observers as the single list parameter and stores nothing
 * itself.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using Mars;

public class ReadInviteReply : NetReplyBase
{
	public ReadInviteReply() 
	{
	}

	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("MailGetListReply::OnNetReply - reply is null");
			return;
		}

		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("ReadInviteReply::OnNetReply {0}", obj.ToJson()));
			}
			catch(System.Exception e)
			{
				Debug.LogWarning("ReadInviteReply::OnNetReply Exception:" + e);
			}
		}

		eSubjectKind ekind = eSubjectKind.ON_READ_INVITE_REPLY;
		ArrayList param = new ArrayList();
		// The raw JsonData object goes out undecoded, so this handler places no requirements on
		// its fields.
		param.Add(obj);
		SubjectNotify(ekind, param);
	}
}
