/*
 * Updates one secret shop slot from a server reply. Key "0" is the slot index, and key "1" a
 * record whose field 0 is the shop id and field 1 whether it has been bought. The mall manager's
 * Shop at that index is updated in place, or created and added under the index.
 * ON_UPDATE_SHOP_REPLY is then sent with the index.
 */
using System;
using System.Collections;
using UnityEngine;
using DALMEBEX.MarsNet;
using LitJson;
using Mars;

public class UpdateSecretShopReply : NetReplyBase
{
    public UpdateSecretShopReply()
        : base()
    {
    }

    public override void OnNetReply(JsonData obj)
    {
        if (obj == null)
        {
            Debug.LogError("UpdateSecretShopReply::OnNetReply - reply is null");
            return;
        }

        if (gDefines.GameMode == gDefines.eGameMode.Develop)
        {
            try
            {
                Debug.Log(string.Format("UpdateSecretShopReply::OnNetReply {0}", obj.ToJson()));
            }
            catch (Exception e)
            {
                Debug.LogWarning("UpdateSecretShopReply::OnNetReply Exception:" + e);
            }
        }

        int shopIndex = (int)obj["0"];

        JsonData data = obj["1"];
        if (data == null)
        {
            return;
        }

        Shop shop = PlayerData.instance.mallMgr.getShopByIndex(shopIndex);
        if (shop == null)
        {
            shop = new Shop();
            // The Shop's ID comes from the record, not the index, so the index only locates the
            // slot.
            shop.ID = NetDataFunc.getInt(data, 0);
            shop.bHasBought = NetDataFunc.getBoolean(data, 1);

            PlayerData.instance.mallMgr.addShop(shop, shopIndex);
        }
        else
        {
            shop.ID = NetDataFunc.getInt(data, 0);
            shop.bHasBought = NetDataFunc.getBoolean(data, 1);
        }

        int mesgID = (int)eSubjectKind.ON_UPDATE_SHOP_REPLY;

        ArrayList al = new ArrayList();
        al.Add(shopIndex);

        SubjectNotify((eSubjectKind)mesgID, al);
    }
}
