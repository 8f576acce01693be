/*
 * Replaces the gift list in giftMgr with the unexpired gifts from the reply and publishes
 * ON_UPDATE_GIFT_REPLY with the raw reply.
 */
using Mars;
using UnityEngine;
using System.Collections;
using LitJson;
using System;

public class GiftListReply : NetReplyBase
{
	public GiftListReply()
	{
	}
	
	public override void OnNetReply( JsonData obj )
	{
		if( obj == null )
		{
			Debug.LogError( "GiftListReply::OnNetReply - reply is null" );
			return;
		}
		if( gDefines.GameMode == gDefines.eGameMode.Develop )
		{
			try
			{
				Debug.Log( string.Format( "GiftListReply::OnNetReply {0}", obj.ToJson() ) ); 
			}
			catch( Exception e )
			{
				Debug.LogWarning( "GiftListReply::OnNetReply Exception:" + e );
			}
		}
		JsonData infos = obj[ "0" ];
		// A null "0" returns before clearing, so the existing gifts stay and no notification is
		// sent.
		if( infos == null )	
		{
			//no gift
			return;
		}
		
		// clear all gifts
		PlayerData.instance.giftMgr.ClearAllGift();
		
		JsonData item;
		Gift gift = null;
		uint destroyTime = 0;
		
		foreach( string key in infos.Keys )
		{
			item = infos[key];
			if( item == null )
				continue;

			// Expiry is read before any Gift is built, so expired entries are skipped early; any
			// entry with zero or less server time left is dropped. destroyTime is cast to int for
			// the call.
			destroyTime = NetDataFunc.getUint( item, 5 );
			if (TimeCounter.getServerTimeLeft((int)destroyTime) <= 0)
				continue;

			gift = new Gift();
			
			gift.UID 		= NetDataFunc.getUint( item, 0 );
			gift.pid 		= NetDataFunc.getString( item, 1 );
			gift.itemID 	= NetDataFunc.getInt( item, 2 );
			gift.num 	 	= NetDataFunc.getInt( item, 3 );
			gift.title 		= NetDataFunc.getString( item, 4 );
			gift.destroyTime= destroyTime;
			
			PlayerData.instance.giftMgr.AddGift( gift );
		}
		
		SubjectNotify( eSubjectKind.ON_UPDATE_GIFT_REPLY,
			new ArrayList{ obj } );
	}
}
