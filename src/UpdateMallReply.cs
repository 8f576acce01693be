/*
 * Stores one mall tab's purchase state from a server reply. Key "0" is the tab index, and key "1"
 * a record whose fields 0 and 1 are the buy count and end time. The tab's Mall is updated in
 * place, or created and added when the mall manager has none. ON_UPDATE_MALL_REPLY is then sent
 * with the tab index as its only item.
 */
using System;
using System.Collections;
using UnityEngine;
using DALMEBEX.MarsNet;
using LitJson;
using Mars;

public class UpdateMallReply : NetReplyBase
{
    public UpdateMallReply()
        : base()
    {
    }

    public override void OnNetReply(JsonData obj)
    {
        if (obj == null)
        {
            Debug.LogError("UpdateMallReply::OnNetReply - reply is null");
            return;
        }

        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                Debug.Log(string.Format("UpdateMallReply::OnNetReply {0}", obj.ToJson()));
            }
            catch (Exception e)
            {
                Debug.LogWarning("UpdateMallReply::OnNetReply Exception:" + e);
            }
        }

        int tabIndex = (int)obj["0"];

        JsonData data = obj["1"];
        // A null record returns before any change or notification.
        if (data == null)
        {
            return;
        }

        Mall mall = PlayerData.instance.mallMgr.getMall(tabIndex);
        if (mall == null)
        {
            mall = new Mall();

            mall.ID = tabIndex;
            mall.buyCount = NetDataFunc.getInt(data, 0);
            mall.endTime = NetDataFunc.getInt(data, 1);

            PlayerData.instance.mallMgr.addMall(mall);
        }
        else
        {
            mall.ID = tabIndex;
            mall.buyCount = NetDataFunc.getInt(data, 0);
            mall.endTime = NetDataFunc.getInt(data, 1);
        }

        int mesgID = (int)eSubjectKind.ON_UPDATE_MALL_REPLY;

        ArrayList al = new ArrayList();
        al.Add(tabIndex);

        SubjectNotify((eSubjectKind)mesgID, al);
    }
}
