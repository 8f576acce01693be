/*
 * Copies the player's PVP win count, loss count and combo from fields 0 to 2 of the record under
 * key "0" into the PVP manager. It then sends ON_UPDATE_PVP_INFO_REPLY carrying the whole reply. A
 * null record returns early with no notification.
 */
using System;
using System.Collections;
using UnityEngine;
using DALMEBEX.MarsNet;
using LitJson;
using Mars;

public class UpdatePVPInfoReply : NetReplyBase
{
    public UpdatePVPInfoReply()
        : base()
    {
    }

    public override void OnNetReply(JsonData obj)
    {
        if (obj == null)
        {
            Debug.LogError("UpdatePVPInfoReply::OnNetReply - reply is null");
            return;
        }

        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                Debug.Log(string.Format("UpdatePVPInfoReply::OnNetReply {0}", obj.ToJson()));
            }
            catch (Exception e)
            {
                Debug.LogWarning("UpdatePVPInfoReply::OnNetReply Exception:" + e);
            }
        }

        JsonData data = obj["0"];
        if (data == null)
        {
            return;
        }

        PlayerData.instance.pvpMgr.winCount = NetDataFunc.getInt(data, 0);
        PlayerData.instance.pvpMgr.loseCount = NetDataFunc.getInt(data, 1);
        PlayerData.instance.pvpMgr.combo = NetDataFunc.getInt(data, 2);

        int mesgID = (int)eSubjectKind.ON_UPDATE_PVP_INFO_REPLY;

        ArrayList al = new ArrayList();
        // Listeners receive the unparsed JsonData as the single list item, not the updated counts.
        al.Add(obj);

        SubjectNotify((eSubjectKind)mesgID, al);
    }
}
