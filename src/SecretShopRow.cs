using System;

/// <summary>
/// Secret shop package row. The items and time strings are kept raw.
/// </summary>
[Serializable]
public class SecretShopRow
{
	public int id;
	public string iconID; // 图标
	public int packageid; // 礼包ID
	public string items; // 礼包道具
	public int currency; // 货币类型
	public int price; // 礼包价格
	public float discount; // 折扣
	public string startTime; // 开始时间
	public string endTime; // 结束时间
	public int enable;
}
