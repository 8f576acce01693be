/*
 * Holds one sub-zone's ID, its pass counters, four integer flags indexed by eFlagType, and a list
 * of hidden event IDs.
 */
using System.Collections.Generic;

public class SubZone
{
	public enum eFlagType
	{
		FLAG_1,
		FLAG_2,
		FLAG_3,
		FLAG_4,
		FLAG_MAX
	}

	public int ID;

	public int passCount;

	public int dailyPassCount;

	public int[] flags = new int[4];

	public List<int> hideEvents = new List<int>();

	public SubZone()
	{
		for (int i = 0; i < 4; i++)
		{
			flags[i] = 0;
		}
	}
}
