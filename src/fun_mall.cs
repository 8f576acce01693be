/*
 * Holds two shop states: exchange mall entries matched by ID with purchase counts, and secret shop
 * slots kept by position. Changing Currency to a new value empties the slot list and resets
 * RefreshTime. Price helpers derive current costs from table rows: repeat purchases raise a mall
 * price geometrically, and a dated discount lowers a shop price.
 */
using UnityEngine;
using System.Collections.Generic;

// 玩家兑换商店信息
public class Mall
{
    public int ID = 0;              // 表格中的ID
    public int buyCount = 0;        // 玩家已经购买的次数
    public int endTime = 0;         // 结束时间
}

// 神秘商城信息
public class Shop
{
    public int ID = 0;              // 表格中的ID
    public bool bHasBought = false; // 是否被购买过
}

// 商场管理器
public class MallManager
{
    ShopCurrencyType _currency;
    GameDataUpdater _gameDataUpdater = new GameDataUpdater();

    // 获得刷新价格 
    public int RefreshCost { get; set; }
    
    // 获得刷新时间
    public int RefreshTime { get; set; }
    
    // 获取商店道具类型
    public int Currency
    {
        get { return (int)_currency; }
        set
        {
            // Setting the same currency again keeps the current slots and refresh time.
            if ((int)_currency != value)
            {
                _shopList.Clear();
                RefreshTime = 0;
            }
            _currency = (ShopCurrencyType)value;
        }
    }

    // 是否是新列表
    public bool NewList { get; set; }
    
    // 更新器
    public GameDataUpdater gameDataUpdater
    {
        get { return _gameDataUpdater; }
    }

    // 兑换商店道具列表
    List<Mall> _mallList = new List<Mall>();
    // 神秘商城商店列表
    List<Shop> _shopList = new List<Shop>();

    ///////////////////////////////////////////////////////////////////
    
    // 商品添加
    public void addMall(Mall mall)
    {
        if (mall == null)
        {
            return;
        }

        // An existing entry keeps its object and takes the new buyCount and endTime.
        Mall tmpMall = getMall(mall.ID);
        if(tmpMall != null)
        {
            tmpMall.buyCount = mall.buyCount;
            tmpMall.endTime = mall.endTime;
            return;
        }
        _mallList.Add(mall);
    }

    // 商品添加
    public void addShop(Shop shop, int index)
    {
        if (shop == null)
        {
            return;
        }

        // index must lie between 0 and the list size: an occupied slot is overwritten in place, an
        // index equal to Count appends, and a larger index makes List.Insert throw
        // ArgumentOutOfRangeException.
        Shop tmpShop = getShopByIndex(index);
        if (tmpShop != null)
        {
            tmpShop.ID = shop.ID;
            tmpShop.bHasBought = shop.bHasBought;
            return;
        }
        _shopList.Insert(index, shop);
    }

    // 商品移除
    public void removeMall(int ID)
    {
        Mall tmpMall = getMall(ID);
        if(tmpMall == null)
        {
            return;
        }
        _mallList.Remove(tmpMall);
    }

    // 清空所有的商品
    public void clearAllMall()
    {
        _mallList.Clear();
    }

    ////////////////////////////////////////////////////////////
    
    // 通过ID获得商品
    public Mall getMall(int ID)
    {
        foreach (Mall mall in _mallList)
        {
            if (mall == null || mall.ID != ID)
            {
                continue;
            }

            return mall;
        }

        return null;
    }

    // 获得商品
    public Mall getMallByIndex(int index)
    {
        if (index < 0 || index >= _mallList.Count)
        {
            return null;
        }

        return _mallList[index];
    }

    // 获得商品
    public Shop getShopByIndex(int index)
    {
        if (index < 0 || index >= _shopList.Count)
        {
            return null;
        }

        return _shopList[index];
    }

    ///////////////////////////////////////////////////////////

    // 商品购买
    public void addBuyCount(int ID, int count = 1)
    {
        Mall tmpMall = getMall(ID);
        if(tmpMall == null)
        {
            return;
        }
        tmpMall.buyCount += count;
    }

    ////////////////////////////////////
    // 获得当前的价格
    public int getNowCost(int ID)
    {
        MallRow row = TableManager.GetItem<MallTable, MallRow>((uint)ID);
        Mall tmpMall = getMall(ID);
        // The price grows by a factor of repeatPurchase per earlier purchase and is truncated:
        // cost 100, repeatPurchase 1.5 and 2 purchases give 100 * 2.25 = 225. The ID must have a
        // MallTable row, since row is used without a null check.
        return (int)(row.cost * Mathf.Pow(row.repeatPurchase, tmpMall != null ? tmpMall.buyCount : 0));
    }

    // 获得当前的价格
    public int getNowShopCost(SecretShopRow shopData)
    {
        int price = shopData.price;
        if (ToolsHelp.CheckDateTimeValid(shopData.startTime, shopData.endTime, "Mall_商城表"))
        {
            // The discount applies only while CheckDateTimeValid accepts the row's dates; the
            // amount removed is truncated, so price 199 at discount 0.25 loses 49, leaving 150.
            price -= (int)(shopData.price * shopData.discount);
        }
        return price;
    }

    // 获得折扣
    public float getShopDiscount(SecretShopRow shopData)
    {
        // Scales the stored fraction to a percentage, e.g. 0.25 becomes 25, whatever the date.
        return shopData.discount * 100;
    }

    // 获得购买的次数
    public int getBuyCount(int ID)
    {
        Mall tmpMall = getMall(ID);
        if (tmpMall == null)
        {
            return 0;
        }
        return tmpMall.buyCount;
    }
    ////////////////////////////////////

    // 获得兑换商品列表
    public List<Mall> getMallList()
    {
        // Returns the stored list itself; callers that change it change this manager's state.
        return _mallList;
    }

    // 获得神秘商城商品列表
    public List<Shop> getShopList()
    {
        return _shopList;
    }

    // 更新时间
    public void checkTime()
    {
        _gameDataUpdater.notify(eGameDataUpdate.ON_UPDATE_MALL_TIME, null);
    }
}
