/*
 * Applies a server update to lotteries the player already has. Key "0" holds a map from lottery id
 * to a record, and each id known to the lottery manager gets its buy count, free interval, free
 * count and end time overwritten from fields 0 to 3. Unknown ids and null records are skipped.
 * ON_UPDATE_LOTTERY_REPLY is sent with an empty list after all entries, but not when the map
 * itself is null.
 */
using System;
using System.Collections;
using UnityEngine;
using DALMEBEX.MarsNet;
using LitJson;
using Mars;

public class UpdateLotteryReply : NetReplyBase
{
    public UpdateLotteryReply()
        : base()
    {
    }

    public override void OnNetReply(JsonData obj)
    {
        if (obj == null)
        {
            Debug.LogError("UpdateLotteryReply::OnNetReply - reply is null");
            return;
        }

        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                Debug.Log(string.Format("UpdateLotteryReply::OnNetReply {0}", obj.ToJson()));
            }
            catch (Exception e)
            {
                Debug.LogWarning("UpdateLotteryReply::OnNetReply Exception:" + e);
            }
        }

        JsonData data = obj["0"];
        if (data == null)
        {
            return;
        }

        Lottery lottery = null;
        JsonData lotteryJsonData = null;
        foreach (string key in data.Keys)
        {
            // JSON object keys are strings, so each is parsed as an integer id with
            // Convert.ToInt32, which throws on a non-numeric key.
            lottery = PlayerData.instance.lotteryMgr.getLottery(Convert.ToInt32(key));
            if (lottery == null)
            {
                continue;
            }

            lotteryJsonData = data[key];
            if (lotteryJsonData == null)
            {
                continue;
            }

            lottery.buyCount = NetDataFunc.getInt(lotteryJsonData, 0);
            lottery.freeIntervalTime = NetDataFunc.getInt(lotteryJsonData, 1);
            lottery.freeCount = NetDataFunc.getInt(lotteryJsonData, 2);
            lottery.endTime = NetDataFunc.getInt(lotteryJsonData, 3);
        }
        
        SubjectNotify(eSubjectKind.ON_UPDATE_LOTTERY_REPLY, new ArrayList());
    }
}
