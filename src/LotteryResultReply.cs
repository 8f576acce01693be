/*
 * Copies a lottery draw result into HeroDoorOpener's static fields and then notifies
 * ON_LOTTERY_RESULT_REPLY listeners with an empty list, so listeners read the result from
 * HeroDoorOpener. Fields "0" to "7" hold the lottery ID, type, typed item list, count list, added
 * and cumulative maps, a difference value and a notice flag.
 */
using UnityEngine;
using System.Collections;
using Mars;

public class LotteryResultReply : NetReplyBase
{
    public LotteryResultReply()
    {
    }
    
    override public void OnNetReply(LitJson.JsonData obj)
    {
        if (obj == null)
        {
            Debug.LogError("LotteryResultReply::OnNetReply - reply is null");
            return;
        }

        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                Debug.Log(string.Format("LotteryResultReply::OnNetReply {0}", obj.ToJson()));
            }
            catch (System.Exception e)
            {
                Debug.LogWarning("LotteryResultReply::OnNetReply Exception:" + e);
            }
        }

        int lotteryID = (int)obj["0"];
        int type = (int)obj["1"];
        LitJson.JsonData typedList = obj["2"];
        LitJson.JsonData cntList = obj["3"];
        LitJson.JsonData addedDict = obj["4"];
        LitJson.JsonData cumulativeDict = obj["5"];
        int difference = (int)obj["6"];
        // The notice flag is true only when field "7" equals 1.
        bool isCreateNotice = (((int)obj["7"]) == 1) ? true : false;
                
        HeroDoorOpener.lotteryID = lotteryID;

        // Type 1 reads nothing from field "2". Only type 2 fills itemList from it, and any other
        // type skips it as well.
        if (1 == type)
        { }
        else if (2 == type)
        {
            foreach (string key in typedList.Keys)
                HeroDoorOpener.itemList.Add((int)typedList[key]);
        }

        // Entries are added to whatever the collections already hold; this handler does not empty
        // them.
        foreach (string key in cntList.Keys)
            HeroDoorOpener.cntList.Add((int)cntList[key]);

        // The map keys become int keys through Convert.ToInt32, and the values are read as ints.
        foreach (string key in addedDict.Keys)
            HeroDoorOpener.addedDict.Add(System.Convert.ToInt32(key), (int)addedDict[key]);

        foreach (string key in cumulativeDict.Keys)
            HeroDoorOpener.cumulativeDict.Add(System.Convert.ToInt32(key), (int)cumulativeDict[key]);

        // The single values are set after the collections are filled, and the notification comes
        // last.
        HeroDoorOpener.difference = difference;
        HeroDoorOpener.isCreateNotice = isCreateNotice;
        HeroDoorOpener.type = type;

        SubjectNotify(eSubjectKind.ON_LOTTERY_RESULT_REPLY, new ArrayList());                      
    }
}
