/*
 * Stores the purchase-activity id and count and the gold-spend activity id and count from a
 * four-value reply into PlayerData. It then raises ON_PURCHASE_ACTIVITY_REPLY, so screens can read
 * the new values.
 */
using System;
using System.Diagnostics;
using System.Collections;
using LitJson;

public class GetPurchaseActivityReply : Mars.NetReplyBase
{
    public GetPurchaseActivityReply() { }

    public override void OnNetReply(LitJson.JsonData obj)
    {
        if (obj == null)
        {
            UnityEngine.Debug.LogError("GetPurchaseActivityReply::OnNetReply - reply is null");
            return;
        }
        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try { UnityEngine.Debug.Log(string.Format("GetPurchaseActivityReply::OnNetReply {0}", obj.ToJson())); }
            catch (Exception ex) { UnityEngine.Debug.LogWarning("GetPurchaseActivityReply::OnNetReply Exception:" + ex); }
        }
        // Each value is converted through its string form, so either a JSON number or a numeric
        // string is accepted. A missing section throws before any field is stored.
        int id = Convert.ToInt32(obj["0"].ToString());
        int purchaseNum = Convert.ToInt32(obj["1"].ToString());
        int expendId = Convert.ToInt32(obj["2"].ToString());
        int expendNum = Convert.ToInt32(obj["3"].ToString());
        PlayerData.instance.activityID = id;
        PlayerData.instance.purchaseCount = purchaseNum;

        PlayerData.instance.expendGoldActivityID = expendId;
        PlayerData.instance.expendCount = expendNum;
        UnityEngine.Debug.LogWarning("PlayerData.instance.expendGoldActivityID = "+ PlayerData.instance.expendGoldActivityID);
        // The notification carries an empty list; listeners read the updated values from
        // PlayerData.
        SubjectNotify(eSubjectKind.ON_PURCHASE_ACTIVITY_REPLY, new ArrayList());


    }
}
