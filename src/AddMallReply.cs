/*
 * Records a mall entry, with the ID in field "0" and buy count and end time in field "1". The
 * entry goes into the mall manager and ON_ADD_MALL_REPLY observers receive only the ID.
 */
using System;
using System.Collections;
using UnityEngine;
using LitJson;

public class AddMallReply : Mars.NetReplyBase
{
	public AddMallReply() {}
	
	public override void OnNetReply(LitJson.JsonData obj)
    {
		if(obj == null) 
		{
			Debug.LogError("AddMallReply::OnNetReply - reply is null");
			return;
		}
		if( gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try {
				Debug.Log(string.Format("AddMallReply::OnNetReply {0}", obj.ToJson()));
			}
			catch ( System.Exception ex) {
				Debug.LogWarning("AddMallReply::OnNetReply Exception:" + ex);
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
		
        Mall mall = new Mall();
        mall.ID = ID;
		// Position 0 is the buy count and position 1 the end time.
		mall.buyCount = NetDataFunc.getInt(data, 0);
		mall.endTime = NetDataFunc.getInt(data, 1);
		
		PlayerData.instance.mallMgr.addMall(mall);
		
        SubjectNotify(eSubjectKind.ON_ADD_MALL_REPLY, new ArrayList() { ID}); 
	}
}
