/*
 * Reads a general event reward reply from JSON: event ID, exp, money, a map of item IDs and a map
 * of counts. It queues the icon of each item found in the item table. It then adds itself to the
 * event manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

//圖鑑(解任務，打倒敵人，抽簽等一般行事曆出現的)
public class NormalPara : EventParaBase
{
    public List<ItemRow> itemDataList = new List<ItemRow>();
    public List<int> countList = new List<int>();
    public int exp = 0;
    public int money = 0;

    public override void ProcessNetReply(GameEventType eventType, JsonData obj)
    {
        eventID = (int)obj["0"];
        exp = (int)obj["1"];
        money = (int)obj["2"];

        IDictionary itemDictionary = (IDictionary)obj["3"];
        int itemID = 0;
        string itemIconPath = string.Empty;
        // Unknown item IDs are logged and skipped, so itemDataList can hold fewer entries than the
        // item map.
        foreach (string k in itemDictionary.Keys)
        {
            itemID = (int)obj["3"][k];
            ItemRow itemData = TableManager.GetItem<ItemTable, ItemRow>((uint)itemID);

            if (itemData != null)
            {
                itemIconPath = TableManager.getItemIcon((uint)itemData.id);
                IconLoader.Instance.register(itemIconPath);

                itemDataList.Add(itemData);
            }
            else
            {
                Debug.LogWarning("itemData == null in OnNetReply() Reply_EventDefault.cs " + itemID);
                continue;
            }
        }

        // Loading starts only when at least one item icon was registered.
        if(itemDataList.Count > 0)
        {
            IconLoader.Instance.startLoad();
        }

        // Counts are read from their own map and are not matched against skipped items.
        IDictionary countDictionary = (IDictionary)obj["4"];
        foreach (string k in countDictionary.Keys)
        {
            countList.Add((int)obj["4"][k]);
        }

        EventParaMgr.Instance.AddEventPara(this);
    }
}
