/*
 * Holds per-design legend card progress and answers whether step and final rewards can be claimed.
 * The constructor indexes active LegendCardTable rows by their sort value. combineData, rewardData
 * and legendCardCD are filled from outside and read by the check methods. canGetStepReward
 * compares combineData amounts with the row's sacrificeList for one step's slots.
 * canGetFinalReward requires every configured step index in rewardData and any cooldown to have
 * run out.
 */
using UnityEngine;
using System.Collections.Generic;

public class LegendCardManager
{
    /// <summary>
    /// The key is the row's sort value, so two active rows sharing one make Dictionary.Add in the
    /// constructor throw ArgumentException.
    /// </summary>
    public Dictionary<int, uint> legendCardDic = new Dictionary<int, uint>();
    /// <summary>
    /// Per design ID, a map from sacrificeList slot index to the amount held, checked against
    /// sacrificeList[slot][2].
    /// </summary>
    public Dictionary<int, Dictionary<int, int>> combineData = new Dictionary<int, Dictionary<int, int>>();
    public Dictionary<int, List<int>> rewardData = new Dictionary<int, List<int>>();
    public Dictionary<int, int> legendCardCD = new Dictionary<int, int>();

    public LegendCardManager()
    {
        LegendCardTable legendCardTable = TableManager.GetTable<LegendCardTable>();
        LegendCardRow legendCardRow = null;
        if(legendCardTable != null)
        {
            foreach (uint legendCardItemID in legendCardTable.GetAllID())
            {
                legendCardRow = legendCardTable.GetItem(legendCardItemID);
                if (legendCardRow != null && legendCardRow.active == 1)
                {
                    legendCardDic.Add(legendCardRow.sort, legendCardItemID);
                }
            }                
        }
    }

    /// <summary>
    /// Counts designs whose legendCardCD value is above zero, whether or not that time has already
    /// passed.
    /// </summary>
    public int getExchangeTimes()
    {
        int times = 0;

        foreach(int designID in legendCardCD.Keys)
        {
            if(legendCardCD[designID] > 0)
            {
                ++times;
            }
        }

        return times;
    }

    /// <summary>
    /// Returns [reward ID, count] for step index 0 to 3 of an active row; any other index, or a
    /// missing or inactive row, gives an empty list.
    /// </summary>
    public List<int> getStepRewardData(int designID, int index)
    {
        List<int> rewardList = new List<int>();
        LegendCardRow row = TableManager.GetItem<LegendCardTable, LegendCardRow>((uint)designID);
        if (row != null && row.active == 1)
        {
            switch(index)
            {
                case 0:
                    rewardList.Add(row.stepRewardID1);
                    rewardList.Add(row.stepRewardCount1);
                    break;
                case 1:
                    rewardList.Add(row.stepRewardID2);
                    rewardList.Add(row.stepRewardCount2);
                    break;
                case 2:
                    rewardList.Add(row.stepRewardID3);
                    rewardList.Add(row.stepRewardCount3);
                    break;
                case 3:
                    rewardList.Add(row.stepRewardID4);
                    rewardList.Add(row.stepRewardCount4);
                    break;
                default:
                    break;
            }
        }

        return rewardList;
    }

    /// <summary>
    /// Type 1 or 2 yields [cost count, level type, count type] from the matching columns; other
    /// types give an empty list, and _row must be non-null for types 1 and 2.
    /// </summary>
    public List<int> getFinalRewardData(LegendCardRow _row, int type)
    {
        List<int> rewardList = new List<int>();
        switch (type)
        {
            case 1:
                rewardList.Add(_row.costCount1);
                rewardList.Add(_row.levelType1);
                rewardList.Add(_row.countType1);
                break;
            case 2:
                rewardList.Add(_row.costCount2);
                rewardList.Add(_row.levelType2);
                rewardList.Add(_row.countType2);
                break;
        }

        return rewardList;
    }

    public bool canGetStepReward(int designID, int index)
    {
        bool result = false;

        if(!combineData.ContainsKey(designID))
        {
            return result;
        }

        if(rewardData.ContainsKey(designID) && rewardData[designID].Contains(index))
        {
            return result;
        }

        LegendCardRow row = TableManager.GetItem<LegendCardTable, LegendCardRow>((uint)designID);
        if(row != null)
        {
            // count and count1 are the sums index(index-1)/2 and index(index+1)/2. Step k
            // therefore covers slots from 5k - k(k-1)/2 up to, but not including, 5(k+1) -
            // k(k+1)/2: step 0 is slots 0-4, step 1 is 5-8, step 2 is 9-11 and step 3 is 12-13.
            int count = 0;
            for (int i = 0; i < index; ++i)
            {
                count += i;
            }

            int count1 = 0;
            for (int i = 0; i < index + 1; ++i)
            {
                count1 += i;
            }

            for (int i = 5 * index - count; i < 5 * (index + 1) - count1; ++i )
            {
                // Slots whose first value is zero or below are skipped; if every slot of the step
                // is skipped, the step counts as met.
                if(row.sacrificeList[i][0] <= 0)
                {
                    continue;
                }
                
                if (!combineData[designID].ContainsKey(i) || combineData[designID][i] < row.sacrificeList[i][2])
                {
                    return result;
                }
            }

            result = true;
        }

        return result;
    }

    public bool canGetFinalReward(int designID, bool checkCD = true)
    {
        bool result = false;

        if(!combineData.ContainsKey(designID) || !rewardData.ContainsKey(designID))
        {
            return result;
        }

        if (checkCD && legendCardCD.ContainsKey(designID) && legendCardCD[designID] > 0)
        {
            int left = TimeCounter.getServerTimeLeft(legendCardCD[designID]);
            if (left > 0)
            {
                return result;
            }
        }

        LegendCardRow row = TableManager.GetItem<LegendCardTable, LegendCardRow>((uint)designID);
        if (row != null)
        {
            // Each step with a positive reward ID must have its index in rewardData; every branch
            // returns, so the else-if chain still checks all four.
            if(row.stepRewardID1 > 0 && !rewardData[designID].Contains(0))
            {
                return result;
            }
            else if (row.stepRewardID2 > 0 && !rewardData[designID].Contains(1))
            {
                return result;
            }
            else if (row.stepRewardID3 > 0 && !rewardData[designID].Contains(2))
            {
                return result;
            }
            else if (row.stepRewardID4 > 0 && !rewardData[designID].Contains(3))
            {
                return result;
            }

            result = true;
        }

        return result;
    }
}
