/*
 * Rebuilds the mall entries in mallMgr from field "0" of the reply, a map from mall ID keys to
 * records indexed by eMall. Each record supplies a buy count and an end time. A missing field
 * leaves the entries unchanged and sends no notification. Otherwise ON_MALL_LIST_REPLY listeners
 * get the raw reply after the rebuild.
 */
using UnityEngine;
using System.Collections;
using Mars;

public class MallListReply : NetReplyBase
{
    public MallListReply()
    {
    }

    override public void OnNetReply(LitJson.JsonData obj)
    {
        if (obj == null)
        {
            Debug.LogError("MallListReply::OnNetReply - reply is null");
            return;
        }

        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                Debug.Log(string.Format("MallListReply::OnNetReply {0}", obj.ToJson()));
            }
            catch (System.Exception e)
            {
                Debug.LogWarning("MallListReply::OnNetReply Exception:" + e);
            }
        }

        //////////////////////////////////////////////////////////////////////////

        LitJson.JsonData mallListObj = obj["0"];
        if (mallListObj == null)
            return;


        // The entries are cleared only after the null check, so a reply without the map keeps the
        // old entries.
        PlayerData.instance.mallMgr.clearAllMall();
        Mall mall = null;
        LitJson.JsonData mallObj = null;
        foreach (string key in mallListObj.Keys)
        {
            mallObj = mallListObj[key];

            // Null records are skipped, so the manager can hold fewer entries than the reply has
            // keys.
            if (mallObj == null)
                continue;

            mall = new Mall();
            // The ID comes from the key through Convert.ToInt32, which throws on non-numeric keys.
            mall.ID = System.Convert.ToInt32(key);
            mall.buyCount = NetDataFunc.getInt(mallObj, (int)eMall.BUY_COUNT);
            mall.endTime = NetDataFunc.getInt(mallObj, (int)eMall.END_TIME);
            PlayerData.instance.mallMgr.addMall(mall);
        }
        
         
        SubjectNotify(eSubjectKind.ON_MALL_LIST_REPLY,
                      new ArrayList() { obj }
                      );
    }
}
