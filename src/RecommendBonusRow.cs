/*
 * Serializable recommend bonus row with two parameters and one reward item.
 */
using System;

[Serializable]
public class RecommendBonusRow
{
	public int id;
	public int type;
	public int contentID;
	public int param1;
	public int param2;
	public int rewardItemID;
	public int rewardItemCount;
}
