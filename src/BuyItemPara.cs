/*
 * Parses a server reply for a mall purchase. The mall row ID in key "1" is looked up, its items
 * string is split into argument data, and one entry gives the item ID and count; that item's icon
 * is then queued for loading. The fields are filled only if the mall row, the argument entry and
 * the item row are all found; otherwise they are left untouched. The object is registered with
 * EventParaMgr either way.
 */
using UnityEngine;
using LitJson;

public class BuyItemPara : EventParaBase 
{
    public int mallID;
    public int itemID;
    public int count;
    public int fakeCost;//假的价格  就是配置里面的
    public int trueCost;//真的价格
	
	public override void ProcessNetReply(GameEventType eventType, JsonData obj)
	{
        int eId = (int)obj["0"];
        int mID = (int)obj["1"];
        MallRow mallRow = TableManager.GetItem<MallTable, MallRow>((uint)mID);
        if (mallRow != null)
        {
            ArgumentDataGroup argGroup = new ArgumentDataGroup();
            argGroup.SplitArgumentData(mallRow.items);
            ArgumentData arg = argGroup.GetArgumentData(1);
            if (arg != null)
            {
                ItemRow itemData = TableManager.GetItem<ItemTable, ItemRow>((uint)arg.ID);
                if (itemData != null)
                {
                    eventID = eId;
                    mallID = mID;
                    itemID = arg.ID;
                    // The first parameter of the argument entry is read as the item count, and
                    // both the configured and the event price come from the mall row.
                    count = (int)arg.Params[0];
                    fakeCost = mallRow.cost;
                    trueCost = mallRow.eventCost;

                    string iconPath = TableManager.getItemIcon((uint)itemData.id);
                    IconLoader.Instance.register(iconPath);
                    IconLoader.Instance.startLoad();
                }
                else
                {
                    Debug.LogWarning("itemData == null " + arg.ID);
                }
            }
            else
            {
                Debug.LogWarning("arg == null BuyItemPara");
            }
        }
        
		EventParaMgr.Instance.AddEventPara(this);
	}
}
