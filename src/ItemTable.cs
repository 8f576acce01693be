/*
 * StaticTable of ItemRow records; Init stamps each item with the star number of the card it leads
 * to. The lookup chain runs through ExchangeTable and GoodGuyTable, which must already be loaded.
 */
using System.Collections.Generic;

public class ItemTable : StaticTable<ItemRow>
{
	/// <summary>
	/// EQUIP is another name for ItemIncludeType.ALL_CHIP.
	/// </summary>
	public static class eBagMainKind { public const int EQUIP = ItemIncludeType.ALL_CHIP; }

	private void dummy( )
	{
		Dictionary<uint, ItemRow> temp = new Dictionary<uint, ItemRow>();
		temp.Clear();
	}

	public void Init()
	{
		// Visits every loaded row once; a second call recomputes the same values.
		_data.ForEach (kvp => GenerateStar ( kvp));
	}

	/// <summary>
	/// 뽑기료에 의해 생성된 아이템들의 스타정보계산.
	/// </summary>
	/// <param name="itemData">Item data.</param>
	private void GenerateStar( KeyValuePair<uint, ItemRow> itemData )
	{
		int star = 0;
		if (itemData.Value.IsChip(PackType_Chip.CT_CARD) == true)
		{
			ExchangeRow exchangeData = TableManager.GetItem<ExchangeTable, ExchangeRow> ((uint)itemData.Value.param1);
			// A broken link anywhere in the chain returns early and leaves iStarNumber unchanged,
			// while an item that is neither kind gets 0.
			if(exchangeData == null)	return;
			ItemRow rewardItemdata = GetItem ((uint)exchangeData.rewardID);
			if(rewardItemdata == null)	return;
			GoodGuyRow goodGuyData = TableManager.GetItem<GoodGuyTable, GoodGuyRow> ((uint)rewardItemdata.param1);
			if(goodGuyData == null)		return;
			star = goodGuyData.starNumber;
		}
		else if (itemData.Value.IsChip(PackType_Chip.CT_CHIP) == true)
		{
			GoodGuyRow goodGuyData = TableManager.GetItem<GoodGuyTable, GoodGuyRow> ((uint)itemData.Value.param1);
			if( goodGuyData == null)	return;
			star = goodGuyData.starNumber;
		}
		itemData.Value.iStarNumber = star;
	}

}
