/*
 * Replaces itemMgr's items with the item counts from the reply, sorts them, and sets the 8 bit in
 * DefConst.loadState. No notification is published.
 */
using Mars;
using UnityEngine;
using LitJson;
using System;

public class ItemListReply : NetReplyBase
{
	public ItemListReply()
	{
	}
	
	public override void OnNetReply( JsonData obj )
	{
		if( obj == null )
		{
			Debug.LogError( "ItemListReply::OnNetReply - reply is null" );
			return;
		}
		
		if( gDefines.GameMode == gDefines.eGameMode.Develop )
		{
			try
			{
				Debug.Log( string.Format( "ItemListReply::OnNetReply {0}", obj.ToJson() ) ); 
			}
			catch( Exception e )
			{
				Debug.LogWarning( "ItemListReply::OnNetReply Exception:" + e );
			}
		}
		
		JsonData infos = obj[ "0" ];
		if( infos == null )	
		{
			//no item
			return;
		}
		
		// clear all items
		PlayerData.instance.itemMgr.ClearAllItem();
		
		JsonData item;
		int itemID = 0;
		
		foreach( string key in infos.Keys )
		{
			item = infos[ key ];
			if( item == null )
				continue;
			// The object key is the item ID and position 0 of its entry is the count: key "501"
			// with 3 at position 0 adds item 501 with count 3.
			itemID = Convert.ToInt32( key );
			
			PlayerData.instance.itemMgr.AddItem( itemID, NetDataFunc.getInt( item, 0 ) );
		}
		
		PlayerData.instance.itemMgr.Sort();

		// The OR leaves the other loadState bits unchanged.
		DefConst.loadState |= 8u;
	}
}
