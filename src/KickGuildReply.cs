/*
 * Reads a success flag from position 0 of the reply and publishes ON_KICK_GUILD_MEMBER_REPLY with
 * it; no local guild state changes here.
 */
using Mars;
using UnityEngine;
using System.Collections;
using LitJson;
using System;

public class KickGuildReply : NetReplyBase
{
	public KickGuildReply()
	{
	}
	
	public override void OnNetReply( JsonData obj )
	{
		if( obj == null )
		{
			Debug.LogError( "KickGuildReply::OnNetReply - reply is null" );
			return;
		}
		
		if( gDefines.GameMode == gDefines.eGameMode.Develop )
		{
			try
			{
				Debug.Log( string.Format( "KickGuildReply::OnNetReply {0}", obj.ToJson() ) ); 
			}
			catch( Exception e )
			{
				Debug.LogWarning( "KickGuildReply::OnNetReply Exception:" + e );
			}
		}
		
		// The flag is passed on as it is, so listeners decide what to refresh.
		bool isOK = NetDataFunc.getBoolean( obj, 0 );
		
		SubjectNotify( eSubjectKind.ON_KICK_GUILD_MEMBER_REPLY,
			new ArrayList{ isOK } );
	}
}
