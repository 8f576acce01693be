/*
 * Keeps the player's lottery states and counts how many draws are available without paying. init
 * must run first: until then the list is null, so adds are dropped, lookups return null and
 * queries return empty results or 0. Entries are matched by ID and tied to a LotteryTable row
 * whose type splits them into normal and special groups. The free counts add free draws whose
 * timer has run out to owned cost items.
 */
using UnityEngine;
using System.Collections.Generic;

// 游戏内抽奖信息
public class Lottery 
{
    public int ID = 0;                  // 抽奖ID
    public int buyCount = 0;            // 购买过的次数
    public int freeIntervalTime = 0;    // 免费倒计时
    public int freeCount = 0;           // 当前免费的次数
    public int endTime = 0;             // 结束时间
}

// 奖券管理器
public class LotteryManager
{
    List<Lottery> _lotteryList;
    /// <summary>
    /// Observers of this updater receive ON_UPDATE_LOTTERY_TIME each time checkTime runs.
    /// </summary>
    GameDataUpdater _gameDataUpdater = new GameDataUpdater();

    public GameDataUpdater gameDataUpdater
    {
        get { return _gameDataUpdater; }
    }
    
    // 初始化
    public void init()
    {
        if (_lotteryList == null)
        {
            _lotteryList = new List<Lottery>();
        }
    }

    // 增加一个项目
    public void addLottery(Lottery lottery)
    {
        // Adds made before init are dropped; lottery itself must not be null, since its ID is read
        // directly.
        if (_lotteryList == null)
        {
            return;
        }

        // An existing entry keeps its object and takes the four state fields from the new one.
        Lottery findLottery = getLottery(lottery.ID);
        if(findLottery != null)
        {
            findLottery.buyCount = lottery.buyCount;
            findLottery.freeIntervalTime = lottery.freeIntervalTime;
            findLottery.freeCount = lottery.freeCount;
            findLottery.endTime = lottery.endTime;
            return;
        }

        _lotteryList.Add(lottery);
    }

    // 清除所有项目
    public void clearAllLottery()
    {
        if (_lotteryList == null)
        {
            return;
        }
        _lotteryList.Clear();
    }

    ///////////////////////////////////////////////////////////

    // 获得单个抽奖信息
    public Lottery getLottery(int lotteryID)
    {
        if (_lotteryList == null)
        {
            return null;
        }

        foreach (Lottery lottery in _lotteryList)
        {
            if (lottery == null || lottery.ID != lotteryID)
            {
                continue;
            }
            return lottery;
        }

        return null;
    }

    // 获得某一类别的所有抽奖信息
    public List<Lottery> getLotteryListByType(int type)
    {
        // Entries whose ID has no LotteryTable row are left out; the result is a new list, so
        // changing it does not change the stored one.
        List<Lottery> res = new List<Lottery>();

        if (_lotteryList == null)
        {
            return res;
        }

        LotteryTable table = TableManager.GetTable<LotteryTable>();
        if (table == null)
        {
            return res;
        }

        LotteryRow row = null;
        foreach (Lottery lottery in _lotteryList)
        {
            if (lottery == null)
            {
                continue;
            }

            row = table.GetItem((uint)lottery.ID);
            if (row == null)
            {
                continue;
            }
            if (row.type == type)
            {
                res.Add(lottery);
            }
        }

        return res;
    }

    // 更新时间
    public void checkTime()
    {
        // Passes null as the event data.
        _gameDataUpdater.notify(eGameDataUpdate.ON_UPDATE_LOTTERY_TIME, null);
    }

    // 获得免费的次数
    public int getFreeCount()
    {
        return getNormalFreeCount() + getSpecialFreeCount();
    }

    // 获得免费的次数
    public int getNormalFreeCount()
    {
        LotteryTable table = TableManager.GetTable<LotteryTable>();
        if (table == null)
        {
            return 0;
        }

        int res = 0;
        Lottery lottery = null;
        LotteryRow row = null;
        List<Lottery> list = getLotteryListByType(LotteryType.NORMAL);
        for (int i = 0, iMax = list.Count; i < iMax; ++i)
        {
            lottery = list[i];
            if (lottery == null)
            {
                continue;
            }

            row = table.GetItem((uint)lottery.ID);
            if (row == null)
            {
                continue;
            }

            // Free draws count only once their interval has elapsed, that is, when
            // getServerTimeLeft is at or below 0. Owned cost items count too, so freeCount 1 with
            // an expired timer and 3 cost items owned adds 4.
            if (lottery.freeCount > 0 && TimeCounter.getServerTimeLeft(lottery.freeIntervalTime) <= 0 )
            {
                res += lottery.freeCount;
            }

            if (row.costItemID > 0)
            {
                res += PlayerData.instance.itemMgr.GetItemNum(row.costItemID);
            }
        }

        return res;
    }

    // 获得免费的次数
    public int getSpecialFreeCount()
    {
        LotteryTable table = TableManager.GetTable<LotteryTable>();
        if (table == null)
        {
            return 0;
        }

        int res = 0;
        Lottery lottery = null;
        LotteryRow row = null;
        List<Lottery> list = getLotteryListByType(LotteryType.SPECIAL);
        for (int i = 0, iMax = list.Count; i < iMax; ++i)
        {
            lottery = list[i];
            if (lottery == null)
            {
                continue;
            }

            row = table.GetItem((uint)lottery.ID);
            if (row == null)
            {
                continue;
            }

            // Same rule as the normal group, applied to LotteryType.SPECIAL entries.
            if (lottery.freeCount > 0 && TimeCounter.getServerTimeLeft(lottery.freeIntervalTime) <= 0)
            {
                res += lottery.freeCount;
            }

            if (row.costItemID > 0)
            {
                res += PlayerData.instance.itemMgr.GetItemNum(row.costItemID);
            }
        }

        return res;
    }
}
