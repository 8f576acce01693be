/*
 * Unpacks a roulette start reply into five typed values and passes them to observers in reply
 * field order, storing nothing.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using Mars;

public class StartRouletteReply : NetReplyBase
{
	public StartRouletteReply() 
	{
	}
	
	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			// A null reply returns silently here, with no error log.
			return;
		}
		
		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("StartRouletteReply::OnNetReply {0}", obj.ToJson()));
			}
			catch(System.Exception e)
			{
				Debug.LogWarning("StartRouletteReply::OnNetReply Exception:" + e);
			}
		}
		
		// Fields 0 and 1 must be JSON booleans and fields 2 to 4 must be JSON ints, or the casts
		// throw.
		bool can = (bool)obj ["0"];
		bool plus = (bool)obj ["1"];
		int count = (int)obj ["2"];
		int item = (int)obj ["3"];
		int cnt = (int)obj ["4"];
		
		eSubjectKind ekind = eSubjectKind.ON_START_ROULETTE_REPLY;
		ArrayList param = new ArrayList();
		param.Add(can);
		param.Add(plus);
		param.Add(count);
		param.Add(item);
		param.Add(cnt);
		SubjectNotify(ekind, param);
	}
}
