/*
 * Forwards the success flag of a guild promotion reply to observers and stores no local state.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using Mars;

public class PromoteGuildReply : NetReplyBase
{
	public PromoteGuildReply() 
	{
	}

	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("PromoteGuildReply::OnNetReply - reply is null");
			return;
		}

		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("PromoteGuildReply::OnNetReply {0}", obj.ToJson()));
			}
			catch(System.Exception e)
			{
				Debug.LogWarning("PromoteGuildReply::OnNetReply Exception:" + e);
			}
		}

		//0: bSuccess
		eSubjectKind ekind = eSubjectKind.ON_PROMOTE_GUILD_MEMBER_REPLY;
		ArrayList param = new ArrayList();
		param.Add(NetDataFunc.getBoolean(obj, 0));
		// Observers read the boolean as element 0 of the list, and no guild data is kept here.
		SubjectNotify(ekind, param);
	}
}
