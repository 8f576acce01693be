/*
 * Describes one war rival: identity, level, rank, a deck keyed by int, points, and four member ID
 * and level pairs.
 */
using System.Collections.Generic;

public class WarData
{
	public string pid = string.Empty;

	public string nickname = string.Empty;

	public int level;

	public int rank;

	public Dictionary<int, PC> deck;

	public int point;

	public int adjustPoint;

	public int member1ID;

	public int member2ID;

	public int member3ID;

	public int member4ID;

	public int member1Lv;

	public int member2Lv;

	public int member3Lv;

	public int member4Lv;
}
