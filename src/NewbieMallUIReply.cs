/*
 * Handles gift and level-up gift replies. The gift-item and level-up-gift handlers only turn
 * sections "1" and "2" into integer lists for listeners. The level-up-gift handler also forwards
 * the level. The three data handlers instead take the keys of their sections as integer ids and
 * replace PlayerData.giftData, PlayerData.buyData, or both. Each one then raises its own
 * notification so listeners can read the new lists.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class GetGiftItemReply : Mars.NetReplyBase
{
    public GetGiftItemReply() { }

    public override void OnNetReply(LitJson.JsonData obj)
    {
        if (obj == null)
        {
            UnityEngine.Debug.LogError("GetGiftItemReply::OnNetReply - reply is null");
            return;
        }
        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try { UnityEngine.Debug.Log(string.Format("GetGiftItemReply::OnNetReply {0}", obj.ToJson())); }
            catch (Exception ex) { UnityEngine.Debug.LogWarning("GetGiftItemReply::OnNetReply Exception:" + ex); }
        }


        // droplist
        JsonData itemDrops = obj["1"];
        JsonData reserveDrops = obj["2"];
        // A missing drop object ends the handler silently, and ON_GET_GIFT_ITEM_REPLY is not raised.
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
        SubjectNotify(eSubjectKind.ON_GET_GIFT_ITEM_REPLY, parms);
    }
}
public class GetLvUpGiftDataReply : Mars.NetReplyBase
{
    public GetLvUpGiftDataReply() { }

    public override void OnNetReply(LitJson.JsonData obj)
    {
        if (obj == null)
        {
            UnityEngine.Debug.LogError("GetLvUpGiftDataReply::OnNetReply - reply is null");
            return;
        }
        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try { UnityEngine.Debug.Log(string.Format("GetLvUpGiftDataReply::OnNetReply {0}", obj.ToJson())); }
            catch (Exception ex) { UnityEngine.Debug.LogWarning("GetLvUpGiftDataReply::OnNetReply Exception:" + ex); }
        }
        List<int> giftData = new List<int>();
        // Only the keys of section "0" are kept, parsed as integer gift ids; its values are
        // ignored.
        if (obj["0"].Count > 0)
        {
            foreach (string key in obj["0"].Keys)
            {
                giftData.Add(Convert.ToInt32(key));
            }
        }
        // The new list replaces giftData, so ids absent from this reply are dropped.
        PlayerData.instance.giftData = giftData;
        // This overload of SubjectNotify is called without a parameter list.
        this.SubjectNotify(eSubjectKind.ON_GETLVUPGIFTDATA_REPLY);
    }
}
public class GetLvUpGiftReply : Mars.NetReplyBase
{
    public GetLvUpGiftReply() { }

    public override void OnNetReply(LitJson.JsonData obj)
    {
        if (obj == null)
        {
            UnityEngine.Debug.LogError("GetLvUpGiftReply::OnNetReply - reply is null");
            return;
        }
        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try { UnityEngine.Debug.Log(string.Format("GetLvUpGiftReply::OnNetReply {0}", obj.ToJson())); }
            catch (Exception ex) { UnityEngine.Debug.LogWarning("GetLvUpGiftReply::OnNetReply Exception:" + ex); }
        }

        // The level is read first. If a drop section is then missing, the level is discarded and
        // no notification is raised.
        int level = Convert.ToInt32(obj["0"].ToString());
        // droplist
        JsonData itemDrops = obj["1"];
        JsonData reserveDrops = obj["2"];
        if (itemDrops == null)
            return;
        if (reserveDrops == null)
            return;

        int temdrops = 0;
        List<int> itemDropList = new List<int>();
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
        ArrayList parms = new ArrayList();
        // Listeners read the level at index 0, the list from section "1" at 1 and the list from
        // section "2" at 2.
        parms.Add(level);
        parms.Add(itemDropList);
        parms.Add(reserveDropList);
        SubjectNotify(eSubjectKind.ON_GETLVUPGIFT_REPLY, parms);
    }
}


public class GetLvUpAllDataReply : Mars.NetReplyBase
{
    public GetLvUpAllDataReply() { }

    public override void OnNetReply(LitJson.JsonData obj)
    {
        if (obj == null)
        {
            UnityEngine.Debug.LogError("GetLvUpAllDataReply::OnNetReply - reply is null");
            return;
        }
        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try { UnityEngine.Debug.Log(string.Format("GetLvUpAllDataReply::OnNetReply {0}", obj.ToJson())); }
            catch (Exception ex) { UnityEngine.Debug.LogWarning("GetLvUpAllDataReply::OnNetReply Exception:" + ex); }
        }
        List<int> giftData = new List<int>();
        List<int> buyData = new List<int>();
        // Each section is optional. A missing or empty one gives an empty list, which still
        // replaces the stored data.
        if (obj["0"] != null && obj["0"].Count > 0)
        {
            foreach (string key in obj["0"].Keys)
            {
                giftData.Add(Convert.ToInt32(key));
            }
        }

        if (obj["1"] != null && obj["1"].Count > 0)
        {
            foreach (string key in obj["1"].Keys)
            {
                buyData.Add(Convert.ToInt32(key));
            }
        }
        // Both lists are replaced together, so gift and buy state always come from the same reply.
        PlayerData.instance.giftData = giftData;
        PlayerData.instance.buyData = buyData;
        this.SubjectNotify(eSubjectKind.ON_GETLVUPALLDATA_REPLY);
    }
}


public class GetLvUpBuyDataReply : Mars.NetReplyBase
{
    public GetLvUpBuyDataReply() { }

    public override void OnNetReply(LitJson.JsonData obj)
    {
        if (obj == null)
        {
            UnityEngine.Debug.LogError("GetLvUpBuyDataReply::OnNetReply - reply is null");
            return;
        }
        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try { UnityEngine.Debug.Log(string.Format("GetLvUpBuyDataReply::OnNetReply {0}", obj.ToJson())); }
            catch (Exception ex) { UnityEngine.Debug.LogWarning("GetLvUpBuyDataReply::OnNetReply Exception:" + ex); }
        }
        List<int> buyData = new List<int>();
        // Only the keys of section "0" are kept, parsed as integer buy ids; its values are
        // ignored.
        if (obj["0"].Count > 0)
        {
            foreach (string key in obj["0"].Keys)
            {
                buyData.Add(Convert.ToInt32(key));
            }
        }
        // The new list replaces buyData, so ids absent from this reply are dropped.
        PlayerData.instance.buyData = buyData;
        this.SubjectNotify(eSubjectKind.ON_GETLVUPBUYDATA_REPLY);
    }
}
