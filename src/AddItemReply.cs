/*
 * Adds an item to the player's inventory, with the ID taken from field "0" and the count from
 * position 0 of field "1". Observers receive the ID and the count.
 */
using System;
using System.Collections;
using UnityEngine;
using LitJson;

public class AddItemReply : Mars.NetReplyBase
{
	public AddItemReply()   
	{
	}
	
	public override void OnNetReply(LitJson.JsonData obj)
    {
		if(obj == null) 
		{
			Debug.LogError("AddItemReply::OnNetReply - reply is null");
			return;
		}
		
		if( gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try {
				Debug.Log(string.Format("AddItemReply::OnNetReply {0}", obj.ToJson()));
			}
			catch ( System.Exception ex) {
				Debug.LogWarning("AddItemReply::OnNetReply Exception:" + ex);
			}
		}
		
		int itemID = (int)obj["0"];
		JsonData data = obj["1"];
		if (data == null)
		{
			return;
		}
		
		// The count is handed to AddItem as it is. Observers get the same value, not the resulting
		// total.
		int itemCount = NetDataFunc.getInt(data, 0);
		PlayerData.instance.itemMgr.AddItem(itemID, itemCount);
		
        SubjectNotify(eSubjectKind.ON_ADD_ITEM_REPLY, new ArrayList() { itemID, itemCount}); 
	}

}
