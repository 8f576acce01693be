/*
 * Rebuilds one sub-zone's progress record from a pushed reply and hands it to the dungeon manager.
 */
using System;
using LitJson;
using UnityEngine;
using SN;
using Mars;

public class UpdateDungeonReply : NetReplyBase
{
    public UpdateDungeonReply()
    {
    }

    public override void OnNetReply(JsonData obj)
    {
        // This log runs in every mode and before the null check.
        Debug.Log("UpdateDungeonReply");
        if (obj == null)
        {
            Debug.LogError("UpdateDungeonReply::OnNetReply - reply is null");
            return;
        }

        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                Debug.Log( string.Format( "UpdateDungeonReply::OnNetReply {0}", obj.ToJson() ) );
            }
            catch (Exception ex)
            {
                Debug.LogWarning( "UpdateDungeonReply::OnNetReply Exception:" + ex );
            }
        }

        // Key "0" is the sub-zone ID. The array under "1" supplies four flags at positions 0 to 3,
        // then the pass count, daily pass count and hide-event list at positions 4 to 6.
        int _zoneID = (int)obj["0"];
        JsonData _subZoneData = obj["1"];
        if (_subZoneData == null) return;

        // A new SubZone is built on each call and passed to AddSubZone; no notice is sent
        // afterwards.
        SubZone subZoneData = new SubZone();
        subZoneData.ID = _zoneID;
        subZoneData.flags[0] = NetDataFunc.getInt( _subZoneData, 0 );
        subZoneData.flags[1] = NetDataFunc.getInt( _subZoneData, 1 );
        subZoneData.flags[2] = NetDataFunc.getInt( _subZoneData, 2 );
        subZoneData.flags[3] = NetDataFunc.getInt( _subZoneData, 3 );
        subZoneData.passCount = NetDataFunc.getInt( _subZoneData, 4 );
        subZoneData.dailyPassCount = NetDataFunc.getInt( _subZoneData, 5 );
        subZoneData.hideEvents = NetDataFunc.getIntList( _subZoneData, 6 );
        PlayerData.instance.dungeonMgr.AddSubZone( subZoneData );
    }
}
