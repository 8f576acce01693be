/*
 * Records a lottery entry from the reply, with the ID in field "0" and the values in field "1",
 * and adds it to the lottery manager. Unlike most replies here, it sends no notification.
 */
using System;
using UnityEngine;
using LitJson;

public class AddLotteryReply : Mars.NetReplyBase
{
	public AddLotteryReply() {}
	
	public override void OnNetReply(LitJson.JsonData obj)
    {
		if(obj == null) 
		{
			Debug.LogError("AddLotteryReply::OnNetReply - reply is null");
			return;
		}
		if( gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try {
				Debug.Log(string.Format("AddLotteryReply::OnNetReply {0}", obj.ToJson()));
			}
			catch ( System.Exception ex) {
				Debug.LogWarning("AddLotteryReply::OnNetReply Exception:" + ex);
			}
		}
		
		// status
		int ID = (int)obj["0"];

		// data
		JsonData data = obj["1"];
		if (data == null)
		{
			return;
		}
		
        Lottery lottery = new Lottery();
        lottery.ID = ID;
		// Values by position: 0 buy count, 1 free interval, 2 free count, 3 end time.
		lottery.buyCount =  NetDataFunc.getInt(data, 0);
		lottery.freeIntervalTime = NetDataFunc.getInt(data, 1);
		lottery.freeCount = NetDataFunc.getInt(data, 2);
		lottery.endTime = NetDataFunc.getInt(data, 3);
		
		PlayerData.instance.lotteryMgr.addLottery(lottery);
	}
}
