/*
 * Reads the secret shop state from field 0 of the reply. The refresh time and cost go to the mall
 * manager, and each entry of the nested list becomes a Shop registered under its key.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using Mars;

public class SecretShopListReply : NetReplyBase
{
	public SecretShopListReply() 
	{
	}

	public override void OnNetReply(JsonData obj)
	{
		if (obj == null)
		{
			Debug.LogError("SecretShopListReply::OnNetReply - reply is null");
			return;
		}
		
		if (gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			try
			{
				Debug.Log(string.Format("SecretShopListReply::OnNetReply {0}", obj.ToJson()));
			}
			catch(System.Exception e)
			{
				Debug.LogWarning("SecretShopListReply::OnNetReply Exception:" + e);
			}
		}
		PlayerData.instance.mallMgr.RefreshTime = NetDataFunc.getInt (obj ["0"], 0);
		PlayerData.instance.mallMgr.RefreshCost = NetDataFunc.getInt (obj ["0"], 1);


		// The refresh values are stored before this check, so they update even when the item list
		// is missing. In that case no notification is sent.
		JsonData secretData = obj["0"]["2"];
		if (secretData == null)
		{
			return;
		}
		Shop shop = null;
		
		JsonData skillItemData = null;
		foreach (string key in secretData.Keys)
		{
			skillItemData = secretData[key];
			if (skillItemData == null)
			{
				continue;
			}
			shop = new Shop ();
			shop.ID = NetDataFunc.getInt(skillItemData, 0);
			shop.bHasBought = NetDataFunc.getBoolean(skillItemData, 1);
			// The string key is parsed as the int passed with the shop, so key "3" goes in as 3.
			PlayerData.instance.mallMgr.addShop (shop,System.Convert.ToInt32(key));
		}
		
		eSubjectKind ekind = eSubjectKind.ON_SHOP_LIST_REPLY;
		ArrayList param = new ArrayList();
		param.Add(obj);
		SubjectNotify(ekind, param);

	}
}
