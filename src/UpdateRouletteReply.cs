/*
 * Forwards a roulette update without storing it. The integers under keys "0", "1" and "2" are read
 * and sent, in that order, as the three items of an ON_UPDATE_ROULETTE_REPLY notification.
 */
using System;
using System.Collections;
using UnityEngine;
using DALMEBEX.MarsNet;
using LitJson;
using Mars;

public class UpdateRouletteReply : NetReplyBase
{
    public UpdateRouletteReply()
        : base()
    {
    }

    public override void OnNetReply(JsonData obj)
    {
        // Unlike the other replies, a null reply returns here without logging an error.
        if (obj == null)
        {
            return;
        }

        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                Debug.Log(string.Format("UpdateRouletteReply::OnNetReply {0}", obj.ToJson()));
            }
            catch (Exception e)
            {
                Debug.LogWarning("UpdateRouletteReply::OnNetReply Exception:" + e);
            }
        }

        int param_0 = (int)obj["0"];
        int param_1 = (int)obj["1"];
        int param_2 = (int)obj["2"];

        int mesgID = (int)eSubjectKind.ON_UPDATE_ROULETTE_REPLY;

        ArrayList al = new ArrayList();
        al.Add(param_0);
        al.Add(param_1);
        al.Add(param_2);

        SubjectNotify((eSubjectKind)mesgID, al);
    }
}
