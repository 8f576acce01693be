/*
 * Applies a card upgrade to an owned character. Key "0" is the card's UID, key "1" its new
 * character id and key "2" a combine value. The character row and its model row are looked up
 * first. Only if the card and both rows exist are the PC's id, character row, model row and
 * combine1 replaced, followed by ON_UPGRADE_RESULT_REPLY with the UID.
 */
using System;
using System.Collections;
using UnityEngine;
using DALMEBEX.MarsNet;
using LitJson;
using Mars;

public class UpgradeCardReply : NetReplyBase
{
    public UpgradeCardReply()
        : base()
    {
    }

    public override void OnNetReply(JsonData obj)
    {
        if (obj == null)
        {
            Debug.LogError("UpgradeCardReply::OnNetReply - reply is null");
            return;
        }

        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                Debug.Log(string.Format("UpgradeCardReply::OnNetReply {0}", obj.ToJson()));
            }
            catch (Exception e)
            {
                Debug.LogWarning("UpgradeCardReply::OnNetReply Exception:" + e);
            }
        }
        
        // The UID is sent as a signed int and reinterpreted as uint before GetPC.
        uint OriCardUID = (uint)((int)obj["0"]);

        PC pcData = PlayerData.instance.pcMgr.GetPC(OriCardUID);
        if (pcData == null)
        {
            return;
        }

        int chaID = (int)obj["1"];
        GoodGuyRow chaData = TableManager.GetItem<GoodGuyTable, GoodGuyRow>((uint)chaID);
        if (chaData == null)
        {
            return;
        }

        ModelRow modelData = TableManager.GetItem<ModelTable, ModelRow>((uint)chaData.modelID);
        if (modelData == null)
        {
            return;
        }
        pcData.ID = chaID;
        pcData.chaData = chaData;
        pcData.modelData = modelData;
        pcData.combine1 = (int)obj["2"];

        int mesgID = (int)eSubjectKind.ON_UPGRADE_RESULT_REPLY;

        ArrayList al = new ArrayList();
        al.Add(OriCardUID);

        SubjectNotify((eSubjectKind)mesgID, al);
    }
}
