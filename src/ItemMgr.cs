/*
 * Tracks the player's item stacks as a list of Item entries, one per item ID, plus a per-type
 * index of item IDs that drives capacity checks. AddItem and RemoveItem change counts, keep the
 * type index in step, and mark the list dirty so the next Sort reorders it with SortItem. IsFull
 * maps an item type to a capacity group through convertItemTypeToItemIncludeType and compares that
 * group's count with a limit held in PlayerData. With bNeedMsg set, it also queues a warning that
 * strFullMsg hands out once.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemManager
{
    /// <summary>
    /// II_NORMAL is the same six-flag union that convertItemTypeToItemIncludeType returns for the
    /// general group and that IsFull switches on.
    /// </summary>
    public enum eItemIncludeType { II_NONE = 0, II_NORMAL = (int)(ItemRow.Include.SEED | ItemRow.Include.BOX | ItemRow.Include.RESEARCHCOUNT | ItemRow.Include.EXERCISECOUNT | ItemRow.Include.MEDICINEBOTTLE | ItemRow.Include.GIVECARD) }
    /// <summary>
    /// Set by AddItem and RemoveItem and cleared only by Sort, so repeated Sort calls without
    /// changes do no work.
    /// </summary>
    bool bNeedSort = false;
    List<Item> _itemList = new List<Item>();
    //保存每个种类（type）下ItemID的List
    Dictionary<int, List<int>> _typeCntDict = new Dictionary<int, List<int>>();
    private string _strFullMsg = string.Empty;

    public int TotalItemDataCount
    {
        get { return _itemList.Count; }
    }

    public string strFullMsg
    {
        // Reading the property returns the queued text and empties it, so a second read right
        // after yields an empty string.
        get { string strFullMsg = _strFullMsg; _strFullMsg = string.Empty; return strFullMsg; }
    }

    public void AddItem(int itemID, int num = 1)
    {
        // Zero or negative amounts are ignored without marking the list for sorting.
        if (num <= 0)
        {
            return;
        }

        //此物品是否已经存在玩家的道具列表中
        bool bExist = false;
        foreach (Item item in _itemList)
        {
            if (item == null || item.itemID != itemID)
            {
                continue;
            }

            item.num += num;
            bExist = true;
            break;
        }

        if (!bExist)
        {
            Item newItem = new Item();
            newItem.itemID = itemID;
            newItem.num = num;

            _itemList.Add(newItem);

            // Only a newly created stack is indexed, under its row's type1 bucket, which is
            // created on first use; growing an existing stack leaves the buckets alone.
            ItemRow row = TableManager.GetItem<ItemTable, ItemRow>((uint)itemID);
            if (row != null)
            {
                if (!_typeCntDict.ContainsKey(row.type1))
                {
                    _typeCntDict[row.type1] = new List<int>();
                }
                if (!_typeCntDict[row.type1].Contains(itemID))
                {
                    _typeCntDict[row.type1].Add(itemID);
                }
            }
        }

        bNeedSort = true;
    }

    /// <summary>
    /// Subtracts num from the first stack with this ID and drops the stack and its bucket entry
    /// once the count reaches zero or below. With the default num of 0 the count is unchanged, so
    /// the stack is dropped only if it already held zero or less. Unknown IDs change nothing but
    /// still mark the list for sorting.
    /// </summary>
    public void RemoveItem(int itemID, int num = 0)
    {
        foreach (Item item in _itemList)
        {
            if (item == null || item.itemID != itemID)
            {
                continue;
            }

            item.num -= num;
            if (item.num <= 0)
            {
                // Removing while enumerating works only because the loop breaks right after;
                // continuing the foreach over the changed list would throw
                // InvalidOperationException.
                _itemList.Remove(item);

                ItemRow row = TableManager.GetItem<ItemTable, ItemRow>((uint)itemID);
                if (row != null)
                {
                    if (_typeCntDict.ContainsKey(row.type1) && _typeCntDict[row.type1].Contains(itemID))
                    {
                        _typeCntDict[row.type1].Remove(itemID);
                    }
                }
            }
            break;
        }

        bNeedSort = true;
    }
    
    public void ClearAllItem()
    {
        _itemList.Clear();
        _typeCntDict.Clear();
    }
    
    public Item GetItem(int itemID)
    {
        foreach (Item item in _itemList)
        {
            if (item == null || item.itemID != itemID)
            {
                continue;
            }
            return item;
        }
        return null;
    }

    /// <summary>
    /// The index follows the list's current order, which is insertion order until Sort runs;
    /// out-of-range indexes give null.
    /// </summary>
    public Item GetItemByIndex(int index)
    {
        if (index < 0 || index >= _itemList.Count)
        {
            return null;
        }

        return _itemList[index];
    }

    /// <summary>
    /// The GOLD and MONEY types are read from the player's balances, not from the item list.
    /// </summary>
    public int GetItemNum(int itemID)
    {
        // An ID with no ItemTable row yields 0 even if a stack for it exists in the list.
        ItemRow row = TableManager.GetItem<ItemTable, ItemRow>((uint)itemID);
        if (row == null)
        {
            return 0;
        }

        if (row.type1 == (int)ItemType.GOLD)
        {
            return PlayerData.instance.gold;
        }

        if (row.type1 == (int)ItemType.MONEY)
        {
            return PlayerData.instance.money;
        }
        Item item = GetItem(itemID);
        if (item == null)
        {
            return 0;
        }
        
        return item.num;
    }

    /// <summary>
    /// Counts distinct item IDs in the Seed, Food, Box, Other, MedicineBottle and GiveCard buckets;
    /// for example, stacks of 3 of one seed ID and 5 of another add 2, not 8.
    /// </summary>
    public int getGeneralItemCount()
    {
        int iCount = 0;
        if (_typeCntDict.ContainsKey((int)ItemType.Seed))
        {
            iCount += _typeCntDict[(int)ItemType.Seed].Count;
        }
        if (_typeCntDict.ContainsKey((int)ItemType.Food))
        {
            iCount += _typeCntDict[(int)ItemType.Food].Count;
        }
        if (_typeCntDict.ContainsKey((int)ItemType.Box))
        {
            iCount += _typeCntDict[(int)ItemType.Box].Count;
        }
        if (_typeCntDict.ContainsKey((int)ItemType.Other))
        {
            iCount += _typeCntDict[(int)ItemType.Other].Count;
        }
        if (_typeCntDict.ContainsKey((int)ItemType.MedicineBottle))
        {
            iCount += _typeCntDict[(int)ItemType.MedicineBottle].Count;
        }
        if (_typeCntDict.ContainsKey((int)ItemType.GiveCard))
        {
            iCount += _typeCntDict[(int)ItemType.GiveCard].Count;
        }

        return iCount;
    }

    public int getAccessoryItemCount()
    {
        int iCount = 0;
        if (_typeCntDict.ContainsKey((int)ItemType.ACCESSORY))
        {
            iCount += _typeCntDict[(int)ItemType.ACCESSORY].Count;
        }

        return iCount;
    }

    /// <summary>
    /// Sums distinct IDs across the three chip buckets; this is the count IsFull compares with
    /// chipLimit.
    /// </summary>
    public int getChipItemCount()
    {
        int iCount = 0;
        if (_typeCntDict.ContainsKey((int)ItemType.CHIP_ITEM))
        {
            iCount += _typeCntDict[(int)ItemType.CHIP_ITEM].Count;
        }
        if (_typeCntDict.ContainsKey((int)ItemType.CHIP_HERO))
        {
            iCount += _typeCntDict[(int)ItemType.CHIP_HERO].Count;
        }
        if (_typeCntDict.ContainsKey((int)ItemType.CHIP_SKILL))
        {
            iCount += _typeCntDict[(int)ItemType.CHIP_SKILL].Count;
        }

        return iCount;
    }

    /// <summary>
    /// Turns the type number into the bit 1 &lt;&lt; iType and maps it to a capacity group: the
    /// Card flag alone, the union of the three chip flags, or the union of the six general flags. A
    /// bit matching none of these returns iType itself, unshifted, and IsFull then reports not full
    /// unless that number equals one of its group values. C# uses only the low five bits of the
    /// shift count.
    /// </summary>
    public static int convertItemTypeToItemIncludeType(int iType = (int)ItemRow.Type.SEED)
    {
        int iItemIncludeType = iType;
        switch(1 << iType)
        {
            case (int)ItemRow.Include.Card:
                {
                    iItemIncludeType = (int)ItemRow.Include.Card;
                }
                break;
            case (int)ItemRow.Include.CHIP:
            case (int)ItemRow.Include.CHIPHIGH:
            case (int)ItemRow.Include.CHIPLOW:
                {
                    iItemIncludeType = (int)ItemRow.Include.CHIPHIGH | (int)ItemRow.Include.CHIPLOW | (int)ItemRow.Include.CHIP;
                }
                break;
            case (int)ItemRow.Include.SEED:
            case (int)ItemRow.Include.BOX:
            case (int)ItemRow.Include.RESEARCHCOUNT:
            case (int)ItemRow.Include.EXERCISECOUNT:
            case (int)ItemRow.Include.MEDICINEBOTTLE:
            case (int)ItemRow.Include.GIVECARD:
                {
                    iItemIncludeType = (int)ItemRow.Include.SEED | (int)ItemRow.Include.BOX | (int)ItemRow.Include.RESEARCHCOUNT |
                        (int)ItemRow.Include.EXERCISECOUNT | (int)ItemRow.Include.MEDICINEBOTTLE | (int)ItemRow.Include.GIVECARD;
                }
                break;
            default:
                break;
        }

        return iItemIncludeType;
    }

    /// <summary>
    /// Returns whether iCount more entries would exceed the group's limit, counting cards through
    /// pcMgr and items as distinct IDs. For example, with itemLimit 100, 98 general IDs and iCount
    /// 3, 101 &gt; 100 gives true, and with bNeedMsg a line formatted with the 2 free slots is
    /// queued. Groups other than the three handled return false.
    /// </summary>
    public bool IsFull(int iType = (int)ItemRow.Type.SEED, int iCount = 0, bool bNeedMsg = false)
    {
        bool bResult = false;
        int iItemIncludeType = convertItemTypeToItemIncludeType(iType);
        switch (iItemIncludeType)
        {
            case (int)ItemRow.Include.Card:
                bResult = PlayerData.instance.pcMgr.GetPCCount() + iCount > PlayerData.instance.cardLimit;
                if (bResult)
                {
                    if (bNeedMsg)
                    {
                        // The free-slot figure is clamped to at least 0, so an already overfull
                        // group reports 0 rather than a negative number.
                        _strFullMsg += string.Format(TableManager.GetString(1184) + "\n", Mathf.Clamp(PlayerData.instance.cardLimit- PlayerData.instance.pcMgr.GetPCCount(), 0, int.MaxValue));
                    }
                }
                break;
            case ((int)ItemRow.Include.CHIP | (int)ItemRow.Include.CHIPHIGH | (int)ItemRow.Include.CHIPLOW):
                bResult = getChipItemCount() + iCount > PlayerData.instance.chipLimit;
                if (bResult)
                {
                    if (bNeedMsg)
                    {
                        _strFullMsg += string.Format(TableManager.GetString(1185) + "\n", Mathf.Clamp(PlayerData.instance.chipLimit - getChipItemCount(), 0, int.MaxValue));
                    }
                }
                break;
            case ((int)ItemRow.Include.SEED | (int)ItemRow.Include.BOX | (int)ItemRow.Include.RESEARCHCOUNT |
                (int)ItemRow.Include.EXERCISECOUNT | (int)ItemRow.Include.MEDICINEBOTTLE | (int)ItemRow.Include.GIVECARD):
                bResult = getGeneralItemCount() + iCount > PlayerData.instance.itemLimit;
                if (bResult)
                {
                    if (bNeedMsg)
                    {
                        _strFullMsg += string.Format(TableManager.GetString(1183) + "\n", Mathf.Clamp(PlayerData.instance.itemLimit - getGeneralItemCount(), 0, int.MaxValue));
                    }
                }
                break;
            default:
                break;
        }

        return bResult;
    }

    /// <summary>
    /// List.Sort is not stable, but SortItem ends every path on itemID, so entries still settle
    /// into one fixed order.
    /// </summary>
    public void Sort()
    {
        if (bNeedSort)
        {
            _itemList.Sort(SortItem);
            bNeedSort = false;
        }
    }
    
    //排序：可兑换的排在最前面，其次按碎片种类，
    //同类中数量多的排在前面，高级碎片再按星级从高到低，最后按道具ID升序排列
    public int SortItem(Item former, Item latter)
    {
        // A negative result puts former first. Stacks CanChange accepts come first, then stacks
        // with a table row before those without. Next come rows IsChip matches for CHIP, then
        // CHIPHIGH, then CHIPLOW, then the rest. Within each tier the larger num comes first,
        // CHIPHIGH ties go to the higher iStarNumber, and ascending itemID settles the remaining
        // ties.
        ItemRow former_row = TableManager.GetItem<ItemTable, ItemRow>((uint)former.itemID);
        ItemRow latter_row = TableManager.GetItem<ItemTable, ItemRow>((uint)latter.itemID);

        int iIncludeType = 0;

        if(!former.CanChange(former_row) && latter.CanChange(latter_row))
        {
            return 1;
        }
        else if(former.CanChange(former_row) && !latter.CanChange(latter_row))
        {
            return -1;
        }

        // Two stacks without rows are ordered by itemID alone.
        if (former_row == null || latter_row == null)
        {
            if (former_row != null)
            {
                return -1;
            }
            if (latter_row != null)
            {
                return 1;
            }
            return former.itemID.CompareTo(latter.itemID);
        }

        //先看是否是碎片
        iIncludeType = (int)ItemRow.Include.CHIP;
        if(!former_row.IsChip(iIncludeType) && latter_row.IsChip(iIncludeType))
        {
            return 1;
        }
        else if(former_row.IsChip(iIncludeType) && !latter_row.IsChip(iIncludeType))
        {
            return -1;
        }
        else if (!former_row.IsChip(iIncludeType) && !latter_row.IsChip(iIncludeType))
        {
            // Reached only when neither row matches CHIP; the same pattern then repeats for
            // CHIPHIGH and after that for CHIPLOW.
            iIncludeType = (int)ItemRow.Include.CHIPHIGH;
            if (!former_row.IsChip(iIncludeType) && latter_row.IsChip(iIncludeType))
            {
                return 1;
            }
            else if (former_row.IsChip(iIncludeType) && !latter_row.IsChip(iIncludeType))
            {
                return -1;
            }
            else if (!former_row.IsChip(iIncludeType) && !latter_row.IsChip(iIncludeType))
            {
                iIncludeType = (int)ItemRow.Include.CHIPLOW;
                if (!former_row.IsChip(iIncludeType) && latter_row.IsChip(iIncludeType))
                {
                    return 1;
                }
                else if (former_row.IsChip(iIncludeType) && !latter_row.IsChip(iIncludeType))
                {
                    return -1;
                }

                // Both CHIPLOW or neither a chip: the larger count goes first, e.g. num 5 before
                // num 2, then the lower itemID.
                if (former.num < latter.num)
                {
                    return 1;
                }
                else if (former.num > latter.num)
                {
                    return -1;
                }
                else
                {
                    if (former.itemID > latter.itemID)
                    {
                        return 1;
                    }
                    else if (former.itemID < latter.itemID)
                    {
                        return -1;
                    }
                    return 0;
                }
            }
            else
            {
                if (former.num < latter.num)
                {
                    return 1;
                }
                else if (former.num > latter.num)
                {
                    return -1;
                }
                else
                {
                    // Both CHIPHIGH with equal counts: more stars first.
                    if (former_row.iStarNumber < latter_row.iStarNumber)
                    {
                        return 1;
                    }
                    else if (former_row.iStarNumber > latter_row.iStarNumber)
                    {
                        return -1;
                    }
                    else
                    {
                        if (former.itemID > latter.itemID)
                        {
                            return 1;
                        }
                        else if (former.itemID < latter.itemID)
                        {
                            return -1;
                        }
                        return 0;
                    }
                }
            }
        }
        else
        {
            // Both CHIP: the larger count goes first, then the lower itemID; star number is not
            // consulted here.
            if (former.num < latter.num)
            {
                return 1;
            }
            else if (former.num > latter.num)
            {
                return -1;
            }
            else
            {
                if (former.itemID > latter.itemID)
                {
                    return 1;
                }
                else if (former.itemID < latter.itemID)
                {
                    return -1;
                }
                return 0;
            }
        }
    }
}

public class Item
{
    public int itemID = 0;
    public int num = 0;

    /// <summary>
    /// True when the stack plus usable omnichipID items reaches the exchange's chipNum, with the
    /// usable part capped by maxomniperexchange. For example, num 7, cap 5 and 10 owned give 7 + 5
    /// = 12 &gt;= chipNum 10. The exchange row is found through the item row's param1, and a
    /// missing item or exchange row gives false. The owned count comes from
    /// PlayerData.instance.itemMgr.
    /// </summary>
    public bool CanChange(ItemRow itemData = null)
    {
        if(itemData == null)
        {
            itemData = TableManager.GetItem<ItemTable, ItemRow>((uint)itemID);
        }

        if(itemData == null)
        {
            return false;
        }

        ExchangeRow row = TableManager.GetItem<ExchangeTable, ExchangeRow>((uint)itemData.param1);

        if (row == null)
        {
            return false;
        }

        return (num + Mathf.Min(row.maxomniperexchange, PlayerData.instance.itemMgr.GetItemNum(row.omnichipID)) >= row.chipNum);
    }
}
