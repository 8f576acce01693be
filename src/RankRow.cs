/*
 * Serializable rank row with a point threshold, a next-rank id and weighted stat factors.
 */
using System;

[Serializable]
public class RankRow
{
	public int id;
	public int nameStrID;
	public int grade;
	public int needPoint;
	public int nextID;
	public float weightedRank;
	public float weightedHp;
	public float weightedAtk;
	public float weightedDef;
	public float weightedCrit;
	public float weightedReg;
	public string iconID;
}
