using System.Collections.Generic;

/// <summary>
/// A gold pack sold in the store.
/// </summary>
public class StoreGoodsData
{
	public int id;
	public int amount;
	public string icon;
	public string productId;
	public int itemId;
	public int itemAmount;
	public int itemParam1;
	public int itemParam2;
	public double price;

	public StoreGoodsData(int id, int amount, string icon, string productId, int itemId, int itemAmount, int itemParam1, int itemParam2, double price)
	{
		this.id = id;
		this.amount = amount;
		this.icon = icon;
		this.productId = productId;
		this.itemId = itemId;
		this.itemAmount = itemAmount;
		this.itemParam1 = itemParam1;
		this.itemParam2 = itemParam2;
		this.price = price;
	}
}

/// <summary>
/// The store's gold packs in the order the server lists them, and the pack being bought.
/// </summary>
public class StoreGoodsDataManager
{
	List<StoreGoodsData> _storeGoodsList = new List<StoreGoodsData>();

	public string selectedItemName = string.Empty;
	public double selectedItemPrice;

	public void AddStoreGoodsData(StoreGoodsData data)
	{
		if (data != null)
			_storeGoodsList.Add(data);
	}

	public void ClearAllStoreGoodsData()
	{
		_storeGoodsList.Clear();
	}

	public List<StoreGoodsData> getStoreGoodsList()
	{
		return new List<StoreGoodsData>(_storeGoodsList);
	}
}
