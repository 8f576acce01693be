/*
 * Serializable mall entry row; icon, times and items stay as raw strings, and this class defines
 * no parsing method.
 */
using System;

[Serializable]
public class MallRow
{
	public int id;
	public int order;
	public int enable;
	public int nameStrID;
	public int contentStrID;
	public string iconID;
	public string startTime;
	public string endTime;
	public int unlockLevel;
	public int unlockSubZone;
	public int limit;
	public int type;
	public string items;
	public int cost;
	public int eventCost;
	public float repeatPurchase;
}
