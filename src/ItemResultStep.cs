/*
 * Shows reward items in a centered grid. The grid is sized to ItemDataList, then each active
 * slot's Item_BattleResult gets the matching item's icon, count, chip flag, star count and
 * equipment color. Starting and skipping do the same synchronous work.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemResultStep : ResultStep
{
	public UIHorizontalCenterGrid itemSlotCenter;
	List<ItemRow> itemDataList = new List<ItemRow>();
	List<int> countList;
	
	public List<ItemRow> ItemDataList
	{
		get { return itemDataList;}
		set { itemDataList = value;}
	}
	public List<int> CountList
	{
		get { return countList;}
		set { countList = value;}
	}
	
	//====================// 초기화

	public override void StartProcessResult()
	{	
		ProcessItemData();
	}
	
	protected override void V_DirectDoneResultProcess()
	{
		ProcessItemData();
	}
	
	//====================// 작업관련

	void ProcessItemData()
	{
		isResultProcessFinished = false;
		// If either list is missing, the step ends at once with nothing shown.
		if(itemDataList == null)
		{
			Debug.LogWarning("itemDataList == null in StartProcessResult()");
			isResultProcessFinished = true;
			return;
		}
		if(countList == null)
		{
			Debug.LogWarning("countList == null in StartProcessResult()");
			isResultProcessFinished = true;
			return;
		}
		itemSlotCenter.Reposition(itemDataList.Count);
		
		int usingSlotMax = itemSlotCenter.UsingCridList.Count;
		string itemIconStr = string.Empty;
		// Slot ii reads entry ii of both lists, so each list must hold at least as many entries as
		// there are slots in use. Slots without the component, or with a null item, are skipped.
		for(int ii = 0 ; ii <usingSlotMax ; ++ii)
		{
			Item_BattleResult temp = itemSlotCenter.UsingCridList[ii].GetComponent<Item_BattleResult>();
			if(temp != null)
			{
				if(itemDataList[ii] != null)
				{
					itemIconStr = TableManager.getItemIcon( (uint)itemDataList[ii].id);
					temp.SetContent(itemIconStr, countList[ii].ToString(), itemDataList[ii].IsChip(), GetHeroStarNum(itemDataList[ii]), PlayerData.instance.equipMgr.getEquipColorByItemID(itemDataList[ii].id));
				}
				else
				{
					Debug.LogWarning("itemDataList[a] = null " + ii);
				}
			}
		}

		isResultProcessFinished = true;
	}
	
	/// <summary>
	/// Rows with type1 of 10 take their star count from the GoodGuy row named by param1, and other
	/// rows use their own iStarNumber. Null or unfound rows give 0.
	/// </summary>
	public static int GetHeroStarNum(ItemRow itemData)
	{
		if(itemData == null)
		{
			Debug.LogWarning("itemData = null");
			return 0;
		}
		
		if(itemData.type1 == 10)
		{
			GoodGuyRow goodGuy = TableManager.GetItem<GoodGuyTable, GoodGuyRow>((uint)itemData.param1);
			if(goodGuy != null)
			{
				return goodGuy.starNumber;
			}
		}
		else
		{
			return itemData.iStarNumber;
		}
		
		return 0;
	}
}
