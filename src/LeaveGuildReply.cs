/*
 * Reads a success flag from position 0 of the reply and publishes ON_LEAVE_GUILD_REPLY with it;
 * guildMgr is not changed here.
 */
using Mars;
using UnityEngine;
using System.Collections;
using LitJson;
using System;

public class LeaveGuildReply : NetReplyBase
{
	public LeaveGuildReply()
	{
	}
	
	public override void OnNetReply( JsonData obj )
	{
		if( obj == null )
		{
			Debug.LogError( "LeaveGuildReply::OnNetReply - reply is null" );
			return;
		}
		
		if( gDefines.GameMode == gDefines.eGameMode.Develop )
		{
			try
			{
				Debug.Log( string.Format( "LeaveGuildReply::OnNetReply {0}", obj.ToJson() ) ); 
			}
			catch( Exception e )
			{
				Debug.LogWarning( "LeaveGuildReply::OnNetReply Exception:" + e );
			}
		}
		
		// The flag is forwarded as it is, so listeners act on success or failure.
		bool isOK = NetDataFunc.getBoolean( obj, 0 );
		
		SubjectNotify( eSubjectKind.ON_LEAVE_GUILD_REPLY,
			new ArrayList{ isOK } );
	}
}
