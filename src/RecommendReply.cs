/*
 * Records the recommender id from a recommend reply on PlayerData, then passes the raw reply to
 * observers.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using Mars;

public class RecommendReply : NetReplyBase
{
	public RecommendReply() 
	{
	}

	//0:pid
	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("RecommendReply::OnNetReply - reply is null");
			return;
		}

		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("RecommendReply::OnNetReply {0}", obj.ToJson()));
			}
			catch(System.Exception e)
			{
				Debug.LogWarning("RecommendReply::OnNetReply Exception:" + e);
			}
		}
		// The cast needs field 0 to be a JSON string, and the value replaces any earlier
		// recommender.
		string pid = (string)obj["0"];
		PlayerData.instance.recommender = pid;
		eSubjectKind ekind = eSubjectKind.ON_RECOMMEND_REPLY;
		ArrayList param = new ArrayList();
		param.Add(obj);
		SubjectNotify(ekind, param);
	}
}
