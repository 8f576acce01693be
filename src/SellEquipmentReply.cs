/*
 * Updates the player's equipment counts after a sale, using field 1 as a map of item id to new
 * count, then notifies observers with an empty list.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using Mars;

public class SellEquipmentReply : NetReplyBase
{
	public SellEquipmentReply() 
	{
	}
	
	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("SellEquipmentReply::OnNetReply - reply is null");
			return;
		}
		
		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("SellEquipmentReply::OnNetReply {0}", obj.ToJson()));
			}
			catch(System.Exception e)
			{
				Debug.LogWarning("SellEquipmentReply::OnNetReply Exception:" + e);
			}
		}

		//更新数据
		if (obj ["1"]!=null && obj ["1"].Count > 0) {
			foreach (string key in obj ["1"].Keys) {
				int itemID = System.Convert.ToInt32 (key);
				// Each count overwrites the stored one, and an entry at zero or below is removed.
				// For example, a count of 0 for item 42 drops key 42.
				PlayerData.instance.equipMgr.equipItemDic [itemID] = System.Convert.ToInt32 (obj ["1"] [key].ToString ());
				if (PlayerData.instance.equipMgr.equipItemDic [itemID] <= 0) {
					PlayerData.instance.equipMgr.equipItemDic.Remove (itemID);
				}
			}
		}


		eSubjectKind ekind = eSubjectKind.ON_SELLEQUIPMENT_REPLY;
		ArrayList param = new ArrayList ();
		SubjectNotify(ekind, param);
	}
}
