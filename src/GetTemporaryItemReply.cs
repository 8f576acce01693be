/*
 * Turns a temporary-item reply into two lists of integer ids, one from section "1" and one from
 * section "2", and raises ON_GET_TEMP_ITEM_REPLY with both. No player data is changed; the lists
 * only go to listeners.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class GetTemporaryItemReply : Mars.NetReplyBase
{
    public GetTemporaryItemReply() { }

    public override void OnNetReply(LitJson.JsonData obj)
    {
        if (obj == null)
        {
            UnityEngine.Debug.LogError("GetTemporaryItemReply::OnNetReply - reply is null");
            return;
        }
        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try { UnityEngine.Debug.Log(string.Format("GetTemporaryItemReply::OnNetReply {0}", obj.ToJson())); }
            catch (Exception ex) { UnityEngine.Debug.LogWarning("GetTemporaryItemReply::OnNetReply Exception:" + ex); }
        }

        // droplist
        JsonData itemDrops = obj["1"];
        JsonData reserveDrops = obj["2"];
        // If either section is missing, the handler returns without notifying anyone.
        if (itemDrops == null)
            return;
        if (reserveDrops == null)
            return;

        int temdrops = 0;
        List<int> itemDropList = new List<int>();
        // Each value is cast to int in the order the keys are enumerated; the keys themselves are
        // not kept.
        foreach (string key in itemDrops.Keys)
        {
            temdrops = (int)itemDrops[key];
            itemDropList.Add(temdrops);
        }


        List<int> reserveDropList = new List<int>();
        foreach (string key in reserveDrops.Keys)
        {
            temdrops = (int)reserveDrops[key];
            reserveDropList.Add(temdrops);
        }
        // Listeners read the list from section "1" at index 0 and the list from section "2" at
        // index 1.
        ArrayList parms = new ArrayList();
        parms.Add(itemDropList);
        parms.Add(reserveDropList);
        SubjectNotify(eSubjectKind.ON_GET_TEMP_ITEM_REPLY, parms);
    }
}
