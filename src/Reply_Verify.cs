/*
 * Handles the server's answer to an attribute check. It logs the raw reply in develop mode, reads
 * a boolean from key "0" and, when the in-game UI exists, marks the result as received and stores
 * whether it passed.
 */
using System;
using UnityEngine;
using DALMEBEX.MarsNet;
using LitJson;
using Mars;

public class Reply_Verify : NetReplyBase
{
    public Reply_Verify()
        : base()
    {
    }

    public override void OnNetReply(JsonData obj)
    {
        if (obj == null)
        {
            Debug.LogError("ActivityReply::OnNetReply - reply is null");
            return;
        }

        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                Debug.Log(string.Format("ActivityReply::OnNetReply {0}", obj.ToJson()));
            }
            catch (Exception e)
            {
                Debug.LogWarning("ActivityReply::OnNetReply Exception:" + e);
            }
        }

        bool result = (bool)obj["0"];
        // If no in-game UI exists yet, the result is dropped, not kept for later.
        if (UIFacade.InGameUI != null)
        {
            UIFacade.InGameUI.HaveReceiveServerVarifyResult = true;
            UIFacade.InGameUI.ServerVarifyAttributeOK = result;
        }
    }
}
