/*
 * Replaces socialMgr's invite records with the friend IDs in "0", stores the total and daily
 * invite counts from "1" and "2", then publishes ON_INVITE_SOCIAL_REPLY with no payload.
 */
using Mars;
using UnityEngine;
using LitJson;
using System;

public class InviteSocialListReply : NetReplyBase
{
	public InviteSocialListReply()
	{
	}
	
	public override void OnNetReply( JsonData obj )
	{
		if( obj == null )
		{
			Debug.LogError( "InviteSocialListReply::OnNetReply - reply is null" );
			return;
		}
		
		if( gDefines.GameMode == gDefines.eGameMode.Develop )
		{
			try
			{
				Debug.Log( string.Format( "InviteSocialListReply::OnNetReply {0}", obj.ToJson() ) ); 
			}
			catch( Exception e )
			{
				Debug.LogWarning( "InviteSocialListReply::OnNetReply Exception:" + e );
			}
		}
		
		JsonData infos = obj[ "0" ];
		if( infos == null )	
		{
			//no invite
			return;
		}
		
		// The counts are read before the records are cleared, so a cast failure here leaves the
		// old records intact.
		int totalCount = (int)obj[ "1" ];
		int dailyCount = (int)obj[ "2" ];
		
		PlayerData.instance.socialMgr.clearAllRecord();
		foreach( string key in infos.Keys )
		{
			// Each value must be a JSON string; only the values are kept and the keys are ignored.
			string fid = (string)infos[ key ];
			PlayerData.instance.socialMgr.addRecord( fid );
		}
		
		PlayerData.instance.socialMgr.totalInviteCount = totalCount;
		PlayerData.instance.socialMgr.dailyInviteCount = dailyCount;
		
		base.SubjectNotify( eSubjectKind.ON_INVITE_SOCIAL_REPLY, null );
	}
}
