/*
 * Rebuilds the lottery list in lotteryMgr from field "0" of the reply, a map from lottery ID keys
 * to records indexed by eLottery. A missing field "0" ends the handler before any reset or
 * notification. Otherwise the manager is initialized and cleared, each non-null record becomes a
 * Lottery that is added to it, and ON_LOTTERY_LIST_REPLY listeners get the raw reply.
 */
using UnityEngine;
using System.Collections;
using Mars;

public class LotteryListReply : NetReplyBase
{
    public LotteryListReply()
    {
    }

    override public void OnNetReply(LitJson.JsonData obj)
    {
        if (obj == null)
        {
            Debug.LogError("LotteryListReply::OnNetReply - reply is null");
            return;
        }

        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                Debug.Log(string.Format("LotteryListReply::OnNetReply {0}", obj.ToJson()));
            }
            catch (System.Exception e)
            {
                Debug.LogWarning("LotteryListReply::OnNetReply Exception:" + e);
            }
        }

        //////////////////////////////////////////////////////////////////////////

        LitJson.JsonData lotteryListObj = obj["0"];
        if (lotteryListObj == null)
            return;


        // init runs before clearAllLottery on every reply that passes the null check.
        PlayerData.instance.lotteryMgr.init();
        PlayerData.instance.lotteryMgr.clearAllLottery();
        Lottery lottery = null;
        LitJson.JsonData lotteryObj = null;
        foreach (string key in lotteryListObj.Keys)
        {
            lotteryObj = lotteryListObj[key];

            // Null records are skipped, so the manager can end up with fewer lotteries than the
            // reply has keys.
            if (lotteryObj == null)
                continue;

            lottery = new Lottery();
            // The ID comes from the map key, not from the record, and Convert.ToInt32 throws if
            // the key is not numeric.
            lottery.ID = System.Convert.ToInt32(key);
            lottery.buyCount = NetDataFunc.getInt(lotteryObj, (int)eLottery.BUY_COUNT);
            lottery.freeIntervalTime = NetDataFunc.getInt(lotteryObj, (int)eLottery.FREE_TIME);
            lottery.freeCount = NetDataFunc.getInt(lotteryObj, (int)eLottery.FREE_COUNT);
            lottery.endTime = NetDataFunc.getInt(lotteryObj, (int)eLottery.END_TIME);
            PlayerData.instance.lotteryMgr.addLottery(lottery);
        }

        SubjectNotify(eSubjectKind.ON_LOTTERY_LIST_REPLY,
                      new ArrayList() { obj }
                      );
    }
}
