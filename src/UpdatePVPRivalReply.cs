/*
 * Replaces the PVP manager's rivals with those in a server reply. All PVP data is cleared first.
 * Each entry of the map under key "0", keyed by player id, then becomes a PVPData with nickname,
 * level, rank, point and leader hero, unless the manager reports that id as already in its queue.
 * ON_UPDATE_PVP_RIVAL_REPLY is sent with the raw reply.
 */
using System;
using System.Collections;
using UnityEngine;
using DALMEBEX.MarsNet;
using LitJson;
using Mars;

public class UpdatePVPRivalReply : NetReplyBase
{
    public UpdatePVPRivalReply()
        : base()
    {
    }

    public override void OnNetReply(JsonData obj)
    {
        if (obj == null)
        {
            Debug.LogError("UpdatePVPRivalReply::OnNetReply - reply is null");
            return;
        }

        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                Debug.Log(string.Format("UpdatePVPRivalReply::OnNetReply {0}", obj.ToJson()));
            }
            catch (Exception e)
            {
                Debug.LogWarning("UpdatePVPRivalReply::OnNetReply Exception:" + e);
            }
        }

        // Clearing happens before the null check, so a null rival map leaves the list empty and
        // sends no notification.
        PlayerData.instance.pvpMgr.clearAllPVPData();

        PVPData pvpData = null;

        JsonData data = obj["0"];
        if (data == null)
        {
            return;
        }

        JsonData pvp = null;

        Debug.Log("count of random rivals = " + data.Keys.Count);

        foreach (string key in data.Keys)
        {
            pvp = data[key];
            if (pvp == null)
            {
                continue;
            }

            pvpData = new PVPData();
            pvpData.pid = key;
            pvpData.nickname = NetDataFunc.getString(pvp, 0);
            pvpData.level = NetDataFunc.getInt(pvp, 1);
            pvpData.rank = NetDataFunc.getInt(pvp, 2);
            pvpData.point = NetDataFunc.getInt(pvp, 3);
            pvpData.leaderID = NetDataFunc.getInt(pvp, 4);
            pvpData.leaderLv = NetDataFunc.getInt(pvp, 5);
            // A leader id of 0 is replaced by the first default character's hero at level 1, so no
            // stored rival keeps leader 0.
            if (pvpData.leaderID == 0)
            {
                pvpData.leaderID = gDefines.DefaultCha[0].heroID;
                pvpData.leaderLv = 1;
            }

            if (!PlayerData.instance.pvpMgr.isInPvpQueue(key))
            {
                PlayerData.instance.pvpMgr.addPVPData(pvpData);
            }
        }

        int mesgID = (int)eSubjectKind.ON_UPDATE_PVP_RIVAL_REPLY;

        ArrayList al = new ArrayList();
        al.Add(obj);
        
        SubjectNotify((eSubjectKind)mesgID, al);
    }
}
