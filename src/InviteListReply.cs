/*
 * Rebuilds inviteMgr from two parts of the reply: "0" holds the invite entries and "1" holds
 * sender details keyed by sender pid. Each invite is joined to its sender's details, then
 * ON_UPDATE_INVITE_REPLY is published with the raw reply.
 */
using Mars;
using UnityEngine;
using System.Collections;
using LitJson;
using System;

public class InviteListReply : NetReplyBase
{
	public InviteListReply()
	{
	}
	
	public override void OnNetReply( JsonData obj )
	{
		if( obj == null )
		{
			Debug.LogError( "InviteListReply::OnNetReply - reply is null" );
			return;
		}
		
		if( gDefines.GameMode == gDefines.eGameMode.Develop )
		{
			try
			{
				Debug.Log( string.Format( "InviteListReply::OnNetReply {0}", obj.ToJson() ) ); 
			}
			catch( Exception e )
			{
				Debug.LogWarning( "InviteListReply::OnNetReply Exception:" + e );
			}
		}
		
		JsonData infos = obj[ "0" ];
		if( infos == null )	
		{
			//no invite
			return;
		}
		
		JsonData detailInfos = obj[ "1" ];
		// Both parts must be non-null before the list is cleared; otherwise the old invites stay
		// and nothing is published.
		if( detailInfos == null )	
		{
			//no invite
			return;
		}
		
		PlayerData.instance.inviteMgr.ClearAllInvite();
		
		JsonData item;
		JsonData detail;
		string sendPid;
		Invite invite = null;
		
		foreach( string key in infos.Keys )
		{
			item = infos[ key ];
			if( item == null )
				continue;
			
			// Position 2 of the invite is the sender pid used to look up details; an invite whose
			// details are null is skipped entirely.
			sendPid = NetDataFunc.getString( item, 2 );
			detail = detailInfos[ sendPid ];
			if( detail == null )
				continue;
			
			invite = new Invite();
			
			invite.UID			= NetDataFunc.getUint( item, 0 );
			// Position 1 maps directly onto eInviteType.
			invite.type			= (eInviteType)NetDataFunc.getInt( item, 1 );
			invite.sendPid 		= sendPid;
			invite.content		= NetDataFunc.getString( item, 3 );
			invite.sendNickname = NetDataFunc.getString( detail, 0 );
			invite.level		= NetDataFunc.getInt( detail, 1 );
			invite.rank			= NetDataFunc.getInt( detail, 2 );
			invite.cardID		= NetDataFunc.getInt( detail, 3 );
			invite.cardLevel	= NetDataFunc.getInt( detail, 4 );
			invite.lastTime		= NetDataFunc.getInt( detail, 5 );
			invite.cardForce	= NetDataFunc.getInt( detail, 6 );
			
			// A card ID of 0 is replaced by a fixed default card ID.
			if( invite.cardID == 0 )
				invite.cardID = 11000100;
			
			PlayerData.instance.inviteMgr.AddInvite( invite );
		}
		
		SubjectNotify( eSubjectKind.ON_UPDATE_INVITE_REPLY,
			new ArrayList{ obj } );
	}
}
