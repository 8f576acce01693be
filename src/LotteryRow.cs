/*
 * Serializable lottery row whose string columns stay raw, except cumulativeAddedItem, which
 * Initial splits into ArgumentData entries.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LotteryRow
{
	public int id;
	public int nameID;
	public int contentID;
	public string iconID;
	public int type;
	public string startTime;
	public string endTime;
	public int resetType;
	public int freeIntervalTime;
	public int freeCount;
	public int costItemID;
	public int costCoinType;
	public int minCount;
	public int minCost;
	public int maxCount;
	public int maxCost;
	public string addedItem;
	public string cumulativeAddedItem;
	public int limitCount;
	public string items;
	public int dropID;
	public int vip;
	public string rareList;

	/// <summary>
	/// Filled only by Initial, and empty until it runs.
	/// </summary>
	public List<ArgumentData> cumulativeAddedItemList = new List<ArgumentData>(); 

    public void Initial()
    {
		// Cleared first so a repeat call does not duplicate entries.
		this.cumulativeAddedItemList.Clear();
		ArgumentDataGroup _argumentDataGroup = new ArgumentDataGroup();
		_argumentDataGroup.SplitArgumentData(this.cumulativeAddedItem);
		ArgumentData _argumentData = null;
		int _count = _argumentDataGroup.Count;
		// ArgumentDataGroup is read with indices 1 through Count inclusive.
		for (int i = 1; i <= _count; i++)
		{
			_argumentData = _argumentDataGroup.GetArgumentData(i);
			// Entries with no parameters are dropped.
			if (_argumentData.Params.Count > 0)
			{
				this.cumulativeAddedItemList.Add(_argumentData);
			}
		}
    }
}
