/*
 * When "0" is non-null, clears the current dungeon, its area and the pending random events in
 * dungeonMgr, then publishes ON_GIVE_UP_DUNGEON_REPLY with the raw reply.
 */
using Mars;
using UnityEngine;
using System.Collections;
using LitJson;
using System;

public class GiveUpDungeonReply : NetReplyBase
{
	public GiveUpDungeonReply()
	{
	}
	
	public override void OnNetReply( JsonData obj )
	{
		if( obj == null )
		{
			Debug.LogError( "GiveUpDungeonReply::OnNetReply - reply is null" );
			return;
		}
		
		if( gDefines.GameMode == gDefines.eGameMode.Develop )
		{
			try
			{
				Debug.Log( string.Format( "GiveUpDungeonReply::OnNetReply {0}", obj.ToJson() ) ); 
			}
			catch( Exception e )
			{
				Debug.LogWarning( "GiveUpDungeonReply::OnNetReply Exception:" + e );
			}
		}
		
		JsonData item = obj[ "0" ];
		// A null "0" leaves dungeon state as it is and sends no notification.
		if( item == null )
			return;
		
		PlayerData.instance.dungeonMgr.currDungeon = 0;
		PlayerData.instance.dungeonMgr.currDungeonArea = 0;
		PlayerData.instance.dungeonMgr.randomEvents.Clear();
		
		SubjectNotify( eSubjectKind.ON_GIVE_UP_DUNGEON_REPLY,
			new ArrayList{ obj } );
	}
}
