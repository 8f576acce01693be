/*
 * Stores the two tutorial progress records from the server on the static TutorialSectionRecorder,
 * then notifies observers with an empty parameter list.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using Mars;

public class SaveTutorialReply : NetReplyBase
{
	public SaveTutorialReply() 
	{
	}

	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("SaveTutorialReply::OnNetReply - reply is null");
			return;
		}

		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("SaveTutorialReply::OnNetReply {0}", obj.ToJson()));
			}
			catch(System.Exception e)
			{
				Debug.LogWarning("SaveTutorialReply::OnNetReply Exception:" + e);
			}
		}

		// Both fields are unboxed as int and then converted to uint, so a negative int would wrap
		// to a large value.
		TutorialSectionRecorder.CurRecord = (uint)(int)obj["0"];
		TutorialSectionRecorder.ServerReadyRecord = (uint)(int)obj["1"];

		SubjectNotify(eSubjectKind.ON_SAVE_TUTORIAL_REPLY, new ArrayList());
	}
}
