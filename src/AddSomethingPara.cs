/*
 * Parses a server reply for a reward event into an amount and, for item and box rewards, an item
 * table row whose icon is queued for loading. It then registers itself with EventParaMgr. Key "0"
 * is always the event ID, but where the amount and item ID sit depends on the event type.
 */
using UnityEngine;
using LitJson;

public class AddSomethingPara : EventParaBase 
{
	public ItemRow itemData;
	public int addNum;
	
	public override void ProcessNetReply(GameEventType eventType, JsonData obj)
	{
		this.eventID = (int)obj["0"];
		
		if (eventType == GameEventType.ADD_BP || eventType == GameEventType.ADD_EP || eventType == GameEventType.ADD_MONEY)
		{
			this.addNum = (int)obj["1"];
		}
		else if (eventType == GameEventType.ADD_ITEM)
		{
			this.addNum = (int)obj["1"];
			int itemDataID = (int)obj["2"];
			SetItemData(itemDataID);
		}
		else if (eventType == GameEventType.BOX)
		{
			// BOX replies nest both values one level deeper, under key "0" of keys "1" and "2".
			int itemDataID = (int)obj["1"]["0"];
			SetItemData(itemDataID);
			
			this.addNum = (int)obj["2"]["0"];
		}

		EventParaMgr.Instance.AddEventPara(this);
	}
	
	private void SetItemData(int itemDataID)
	{
		itemData = TableManager.GetItem<ItemTable,ItemRow>((uint)itemDataID);
		
		if (itemData != null)
		{
			string iconPath = TableManager.getItemIcon((uint)itemData.id);
			IconLoader.Instance.register(iconPath);
			IconLoader.Instance.startLoad();
		}
		else
		{
			Debug.LogWarning("itemData == null in ProcessNetReply() AddSomethingPara.cs " + itemDataID);
		}
	}
}
