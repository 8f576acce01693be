/*
 * When "0" is non-null, resets subZoneMgr's current sub zone, area and random events, then
 * publishes ON_LEAVE_SUB_ZONE_REPLY with the raw reply.
 */
using Mars;
using UnityEngine;
using System.Collections;
using LitJson;
using System;

public class LeaveSubZoneReply : NetReplyBase
{
	public LeaveSubZoneReply()
	{
	}
	
	public override void OnNetReply( JsonData obj )
	{
		if( obj == null )
		{
			Debug.LogError( "LeaveSubZoneReply::OnNetReply - reply is null" );
			return;
		}
		
		if( gDefines.GameMode == gDefines.eGameMode.Develop )
		{
			try
			{
				Debug.Log( string.Format( "LeaveSubZoneReply::OnNetReply {0}", obj.ToJson() ) ); 
			}
			catch( Exception e )
			{
				Debug.LogWarning( "LeaveSubZoneReply::OnNetReply Exception:" + e );
			}
		}
		
		JsonData item = obj[ "0" ];
		// A null "0" leaves sub zone state as it is and sends no notification.
		if( item == null )
			return;
		
		PlayerData.instance.subZoneMgr.currSubZone = 0;
		PlayerData.instance.subZoneMgr.currArea = 0;
		PlayerData.instance.subZoneMgr.randomEvents.Clear();
		
		SubjectNotify( eSubjectKind.ON_LEAVE_SUB_ZONE_REPLY,
			new ArrayList{ obj } );
	}
}
