/*
 * Loads a guild's details into guildMgr: scalar fields come from fixed positions in entry "0",
 * followed by three keyed collections for events, members and join applications. Each collection
 * is cleared and rebuilt even when its sub-object is absent. guildMgr.Sort runs once after all
 * three are filled, and ON_UPDATE_GUILD_DETAIL_REPLY is published with no payload.
 */
using Mars;
using UnityEngine;
using LitJson;
using System;

public class GuildDetailReply : NetReplyBase
{
	public GuildDetailReply()
	{
	}
	
	public override void OnNetReply( JsonData obj )
	{
		if( obj == null )
		{
			Debug.LogError( "GuildDetailReply::OnNetReply - reply is null" );
			return;
		}
		if( gDefines.GameMode == gDefines.eGameMode.Develop )
		{
			try
			{
				Debug.Log( string.Format( "GuildDetailReply::OnNetReply {0}", obj.ToJson() ) ); 
			}
			catch( Exception e )
			{
				Debug.LogWarning( "GuildDetailReply::OnNetReply Exception:" + e );
			}
		}
		// Positions 2 and 6 of the detail entry are not read here.
		JsonData item = obj[ "0" ];
		PlayerData.instance.guildMgr.guildID = NetDataFunc.getString( item, 0 );
		PlayerData.instance.guildMgr.guildname = NetDataFunc.getString( item, 1 );
		PlayerData.instance.guildMgr.maxmember = NetDataFunc.getInt( item, 3 );
		PlayerData.instance.guildMgr.minlevel = NetDataFunc.getInt( item, 4 );
		PlayerData.instance.guildMgr.picindex = NetDataFunc.getInt( item, 5 );
		PlayerData.instance.guildMgr.contribution = NetDataFunc.getInt( item, 7 );
		PlayerData.instance.guildMgr.guildmsg = NetDataFunc.getString( item, 8 );

		// Clearing before the null check means a reply without events leaves an empty list rather
		// than the previous events.
		PlayerData.instance.guildMgr._events.Clear();

		JsonData events = NetDataFunc.getJsonData(item, 9);

		if (events != null)
		{
			foreach (string key in events.Keys)
			{
				JsonData ev = events[key];
				if (ev == null)
					continue;

				GuildEvent guildEvent = new GuildEvent();
				// The event's object key is stored as its index; null entries are skipped.
				guildEvent.index = key;
				guildEvent.iType = NetDataFunc.getInt( ev, 0 );
				guildEvent.nicknametarget = NetDataFunc.getString( ev, 1 );
				guildEvent.nicknameaction = NetDataFunc.getString( ev, 2 );
				guildEvent.iValue = NetDataFunc.getInt( ev, 3 );
				guildEvent.iTime = NetDataFunc.getInt( ev, 4 );

				PlayerData.instance.guildMgr._events.Add(guildEvent);
			}
		}
		
		PlayerData.instance.guildMgr._members.Clear();
		
		JsonData members = NetDataFunc.getJsonData(item, 10);

		if (members != null)
		{
			foreach (string key in members.Keys)
			{
				JsonData member = members[key];
				if (member == null)
					continue;

				GuildMember gMember = new GuildMember();
				// Member entries are keyed by player ID, so the key becomes PID.
				gMember.PID = key;
				gMember.nickname = NetDataFunc.getString( member, 0 );
				gMember.level = NetDataFunc.getInt( member, 1 );
				gMember.rank = NetDataFunc.getInt( member, 2 );
				gMember.cardForce = NetDataFunc.getInt( member, 3 );
				gMember.cardID = NetDataFunc.getInt( member, 4 );
				gMember.cardLevel = NetDataFunc.getInt( member, 5 );
				gMember.lastloginTime = NetDataFunc.getInt( member, 6 );
				gMember.iType = NetDataFunc.getInt( member, 7 );
				gMember.iContribution = NetDataFunc.getInt( member, 8 );

				PlayerData.instance.guildMgr._members.Add(gMember);
			}
		}
		
		PlayerData.instance.guildMgr._applys.Clear();

		JsonData applys = NetDataFunc.getJsonData(item, 11);

		if (applys != null)
		{
			foreach (string key in applys.Keys)
			{
				JsonData apply = applys[key];
				if (apply == null)
					continue;

				GuildApply gApply = new GuildApply();
				// Applications share the member layout for positions 0 to 5, but position 6 holds
				// the apply time.
				gApply.PID = key;
				gApply.nickname = NetDataFunc.getString( apply, 0 );
				gApply.level = NetDataFunc.getInt( apply, 1 );
				gApply.rank = NetDataFunc.getInt( apply, 2 );
				gApply.cardForce = NetDataFunc.getInt( apply, 3 );
				gApply.cardID = NetDataFunc.getInt( apply, 4 );
				gApply.cardLevel = NetDataFunc.getInt( apply, 5 );
				gApply.applyTime = NetDataFunc.getInt( apply, 6 );

				PlayerData.instance.guildMgr._applys.Add(gApply);
			}
		}

		// Sort runs after all three lists are rebuilt, so it sees the complete new data.
		PlayerData.instance.guildMgr.Sort();
		
		// The payload is null, so listeners read the new data from guildMgr.
		base.SubjectNotify( eSubjectKind.ON_UPDATE_GUILD_DETAIL_REPLY, null );
	}
}
