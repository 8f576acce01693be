/*
 * Serializable exchange row that pairs a reward with chip costs and a fee. GetRewardName turns
 * groupID into an ExchangeType and returns a display name from TableManager lookups, or an empty
 * string when no case applies.
 */
using UnityEngine;

[System.Serializable]
public class ExchangeRow
{
    public int id;
    public int groupID;
    public int rewardID;
    public int rewardNum;
    public int chipID;
    public int chipNum;
    public int fee;
    public int omnichipID;
    public int maxomniperexchange;

    public void Initial()
    {

    }

    public string GetRewardName()
    {
        string str = string.Empty;
        switch ((ExchangeType)groupID)
        {
            // For a hero reward, rewardID names an item row. That row's param1 is then used as the
            // card id for the name, and a missing item row leaves the result empty.
            case ExchangeType.HERO:
                ItemRow itemData = TableManager.GetItem<ItemTable, ItemRow>((uint)rewardID);
                if (itemData != null)
                {
                    str = TableManager.getCardName((uint)itemData.param1);
                }
                break;
            // Skill and item rewards share one path: the name comes straight from the item with id
            // rewardID.
            case ExchangeType.SKILL:
            case ExchangeType.ITEM:
                str = TableManager.getItemName((uint)rewardID);
                break;
        }
        return str;
    }
}
