/*
 * Builds a SubZone from a server reply and hands it to the sub-zone manager. Key "0" is the id,
 * and key "1" a record with four flags in fields 0 to 3, total and daily pass counts in fields 4
 * and 5, and hidden event ids as a list in field 6. No notification is sent.
 */
using System;
using UnityEngine;
using DALMEBEX.MarsNet;
using LitJson;
using Mars;

public class UpdateSubZoneReply : NetReplyBase
{
    public UpdateSubZoneReply()
        : base()
    {

    }

    public override void OnNetReply(JsonData obj)
    {
        if (obj == null)
        {
            Debug.LogError("UpdateSubZoneReply::OnNetReply - reply is null");
            return;
        }

        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                Debug.Log(string.Format("UpdateSubZoneReply::OnNetReply {0}", obj.ToJson()));
            }
            catch (Exception e)
            {
                Debug.LogWarning("UpdateSubZoneReply::OnNetReply Exception:" + e);
            }
        }

        int subZoneID = (int)obj["0"];

        JsonData data = obj["1"];
        if (data == null)
        {
            return;
        }

        // A new SubZone is built on every reply and passed to AddSubZone, rather than an existing
        // one being changed in place.
        SubZone subZone = new SubZone();
        subZone.ID = subZoneID;
        subZone.flags[0] = NetDataFunc.getInt(data, 0);
        subZone.flags[1] = NetDataFunc.getInt(data, 1);
        subZone.flags[2] = NetDataFunc.getInt(data, 2);
        subZone.flags[3] = NetDataFunc.getInt(data, 3);
        subZone.passCount = NetDataFunc.getInt(data, 4);
        subZone.dailyPassCount = NetDataFunc.getInt(data, 5);
        subZone.hideEvents = NetDataFunc.getIntList(data, 6);

        PlayerData.instance.subZoneMgr.AddSubZone(subZone);
    }
}
