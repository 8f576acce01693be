/*
 * Rebuilds the rival list in warMgr._rivalData from a war rival reply, sorted by adjustPoint,
 * together with the daily war ID and the daily property table. It then publishes
 * ON_GET_WAR_RIVAL_REPLY. The list is cleared and refilled in place, so anything holding that list
 * sees the new contents.
 */
using Mars;
using UnityEngine;
using System.Collections;
using LitJson;
using System;
using System.Collections.Generic;

public class GetWarRivalReply : NetReplyBase
{
	public GetWarRivalReply()
	{
	}
	
	public override void OnNetReply( JsonData obj )
	{
		if( obj == null )
		{
			Debug.LogError( "GetWarRivalReply::OnNetReply - reply is null" );
			return;
		}
		
		if( gDefines.GameMode == gDefines.eGameMode.Develop )
		{
			try
			{
				Debug.Log( string.Format( "GetWarRivalReply::OnNetReply {0}", obj.ToJson() ) ); 
			}
			catch( Exception e )
			{
				Debug.LogWarning( "GetWarRivalReply::OnNetReply Exception:" + e );
			}
		}
		
		// The result starts at 0 and becomes 1 only when at least one rival entry is read; "NG", a
		// missing "2" and an empty "2" all report 0.
		int result = 0;
		if (obj["0"].ToString() == "NG")
		{
		}
		else
		{
			PlayerData.instance.warMgr.nowDailyWarID = Convert.ToInt32(obj["1"].ToString());

			var _rivalData = PlayerData.instance.warMgr._rivalData;

			// The list is cleared before rivals are checked, so a reply with no rivals leaves it
			// empty rather than stale.
			_rivalData.Clear();

			if (obj.ContainsKey("2"))
			{
				if (obj["2"].Count > 0)
				{
					result = 1;

					foreach (string key in obj["2"].Keys)
					{
						var data = new WarData();
						
						// Each rival is keyed by its pid; field positions inside the entry are
						// fixed, and position 3 is not read.
						data.pid = key;
						data.nickname = NetDataFunc.getString(obj["2"][key], 0);
						data.level = NetDataFunc.getInt(obj["2"][key], 1);
						data.rank = NetDataFunc.getInt(obj["2"][key], 2);
						data.member1ID = NetDataFunc.getInt(obj["2"][key], 4);
						data.member2ID = NetDataFunc.getInt(obj["2"][key], 5);
						data.member3ID = NetDataFunc.getInt(obj["2"][key], 6);
						data.member4ID = NetDataFunc.getInt(obj["2"][key], 7);
						data.member1Lv = NetDataFunc.getInt(obj["2"][key], 8);
						data.member2Lv = NetDataFunc.getInt(obj["2"][key], 9);
						data.member3Lv = NetDataFunc.getInt(obj["2"][key], 10);
						data.member4Lv = NetDataFunc.getInt(obj["2"][key], 11);
						data.adjustPoint = NetDataFunc.getInt(obj["2"][key], 12);

						_rivalData.Add(data);
					}
					
					// Ascending by adjustPoint: points 30, 10, 20 come out as 10, 20, 30.
					_rivalData.Sort((WarData x, WarData y) =>
						{
							return (x.adjustPoint).CompareTo(y.adjustPoint);
						}
					);
				}	
			}

			Dictionary<int, int> dailyProperty = new Dictionary<int, int>();

			// Key "3" is optional; when it is missing, dailyProperty is still replaced, with an
			// empty table.
			if (obj.ContainsKey("3"))
			{
				if (obj["3"].Count > 0)
				{
					foreach (string key in obj["3"].Keys)
					{
						dailyProperty.Add(Convert.ToInt32(key), Convert.ToInt32(obj["3"][key].ToString()));
					}	
				}
			}
			
			PlayerData.instance.warMgr.dailyProperty = dailyProperty;
		}
		
		SubjectNotify( eSubjectKind.ON_GET_WAR_RIVAL_REPLY, new ArrayList{ result } );
	}
}
