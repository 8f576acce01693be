/*
 * Removes a skill item from the player's skill item manager once the server confirms it, then
 * notifies observers with the removed id.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using Mars;

public class RemoveSkillItemReply : NetReplyBase
{
	public RemoveSkillItemReply() 
	{
	}

	// 0: mat_id
	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("RemoveSkillItemReply::OnNetReply - reply is null");
			return;
		}

		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("RemoveSkillItemReply::OnNetReply {0}", obj.ToJson()));
			}
			catch(System.Exception e)
			{
				Debug.LogWarning("RemoveSkillItemReply::OnNetReply Exception:" + e);
			}
		}
		uint mat_id = (uint)(int)obj["0"];
		PlayerData.instance.skillItemMgr.RemoveSkillItem(mat_id);

		eSubjectKind ekind = eSubjectKind.ON_REMOVE_SKILL_ITEM_REPLY;
		ArrayList param = new ArrayList();
		// Observers get the id as a boxed uint rather than the raw reply, and it is the same value
		// that was just removed.
		param.Add(mat_id);
		SubjectNotify(ekind, param);
	}
}
