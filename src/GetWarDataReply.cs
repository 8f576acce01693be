/*
 * Parses the war status reply into PlayerData.instance.warMgr, then publishes
 * ON_GET_WAR_DATA_REPLY with a single result flag. Positional keys "1" to "8" carry the war IDs,
 * team data, win counts, daily scores, daily properties and score. Each collection is built as a
 * new dictionary and assigned whole, so references to the old dictionary held elsewhere keep the
 * old contents.
 */
using Mars;
using UnityEngine;
using System.Collections;
using LitJson;
using System;
using System.Collections.Generic;

public class GetWarDataReply : NetReplyBase
{
	public GetWarDataReply()
	{
	}
	
	public override void OnNetReply( JsonData obj )
	{
		if( obj == null )
		{
			Debug.LogError( "GetWarDataReply::OnNetReply - reply is null" );
			return;
		}
		
		// The reply is dumped only in Develop mode; the try turns a serialization failure into a
		// warning so parsing still runs.
		if( gDefines.GameMode == gDefines.eGameMode.Develop )
		{
			try
			{
				Debug.Log( string.Format( "GetWarDataReply::OnNetReply {0}", obj.ToJson() ) ); 
			}
			catch( Exception e )
			{
				Debug.LogWarning( "GetWarDataReply::OnNetReply Exception:" + e );
			}
		}
		
		// The result is 1 unless field "0" is the string "NG"; on "NG" warMgr is left untouched
		// but the notification still fires with 0.
		int result = 1;
		if (obj["0"].ToString() == "NG")
		{
			result = 0;
		}
		else
		{
			PlayerData.instance.warMgr.nowWarID = Convert.ToInt32(obj["1"].ToString());
			PlayerData.instance.warMgr.nowDailyWarID = Convert.ToInt32(obj["2"].ToString());
			PlayerData.instance.warMgr.teamCount = Convert.ToInt32(obj["3"].ToString());
			PlayerData.instance.warMgr.teamID = Convert.ToInt32(obj["4"].ToString());
			
			Dictionary<int, List<int>> winCount = new Dictionary<int, List<int>>();
			if (obj["5"].Count > 0)
			{
				// Inner keys are dropped and only values are kept, in key enumeration order:
				// {"3":{"a":2,"b":1}} gives winCount[3] = [2, 1].
				foreach (string key in obj["5"].Keys)
				{
					var temp = new List<int>();
					
					foreach (string tempKey in obj["5"][key].Keys)
					{
						temp.Add(Convert.ToInt32(obj["5"][key][tempKey].ToString()));
					}
					
					winCount.Add(Convert.ToInt32(key), temp);
				}
			}
			
			PlayerData.instance.warMgr.winCount = winCount;
			
			Dictionary<int, Dictionary<int, int>> dailyScore = new Dictionary<int, Dictionary<int, int>>();
			if (obj["6"].Count > 0)
			{
				foreach (string key in obj["6"].Keys)
				{
					var tempDic = new Dictionary<int, int>();
					
					// Unlike winCount, inner keys are kept as ints: {"1":{"4":7}} gives
					// dailyScore[1][4] = 7.
					foreach (string temp in obj["6"][key].Keys)
					{
						tempDic.Add(Convert.ToInt32(temp), Convert.ToInt32(obj["6"][key][temp].ToString()));
					}
					
					dailyScore.Add(Convert.ToInt32(key), tempDic);
				}
			}
			
			PlayerData.instance.warMgr.dailyScore = dailyScore;
			
			Dictionary<int, int> dailyProperty = new Dictionary<int, int>();
			if (obj["7"].Count > 0)
			{
				foreach (string key in obj["7"].Keys)
				{
					dailyProperty.Add(Convert.ToInt32(key), Convert.ToInt32(obj["7"][key].ToString()));
				}
			}
			
			PlayerData.instance.warMgr.dailyProperty = dailyProperty;

			PlayerData.instance.warMgr.score = Convert.ToInt32(obj["8"].ToString());
		}
		
		SubjectNotify( eSubjectKind.ON_GET_WAR_DATA_REPLY, new ArrayList{ result } );
	}
}
