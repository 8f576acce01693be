/*
 * Serializable legend card row whose flat columns describe fourteen material slots (ID, level,
 * count) and four step rewards (ID, count). Initial must run after the columns are filled: it
 * copies those values into two dictionaries keyed from 0, so later column changes are not seen
 * until Initial runs again.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LegendCardRow
{
	public int id;
	public int sort;
	public int rewardID;
	public int condition;
	public int cooldown;
	public int active;
	public int costType1;
	public int costCount1;
	public int rewardType1;
	public int levelType1;
	public int countType1;
	public int costType2;
	public int costCount2;
	public int rewardType2;
	public int levelType2;
	public int countType2;
	/// <summary>
	/// Material columns are declared in runs of 5, 4, 3 and 2, each run followed by one step
	/// reward; Initial ignores these runs and numbers the materials 0 to 13 straight through.
	/// </summary>
	public int stuffID1;
	public int stuffLv1;
	public int stuffCount1;
	public int stuffID2;
	public int stuffLv2;
	public int stuffCount2;
	public int stuffID3;
	public int stuffLv3;
	public int stuffCount3;
	public int stuffID4;
	public int stuffLv4;
	public int stuffCount4;
	public int stuffID5;
	public int stuffLv5;
	public int stuffCount5;
	public int stepRewardID1;
	public int stepRewardCount1;
	public int stuffID6;
	public int stuffLv6;
	public int stuffCount6;
	public int stuffID7;
	public int stuffLv7;
	public int stuffCount7;
	public int stuffID8;
	public int stuffLv8;
	public int stuffCount8;
	public int stuffID9;
	public int stuffLv9;
	public int stuffCount9;
	public int stepRewardID2;
	public int stepRewardCount2;
	public int stuffID10;
	public int stuffLv10;
	public int stuffCount10;
	public int stuffID11;
	public int stuffLv11;
	public int stuffCount11;
	public int stuffID12;
	public int stuffLv12;
	public int stuffCount12;
	public int stepRewardID3;
	public int stepRewardCount3;
	public int stuffID13;
	public int stuffLv13;
	public int stuffCount13;
	public int stuffID14;
	public int stuffLv14;
	public int stuffCount14;
	public int stepRewardID4;
	public int stepRewardCount4;

	/// <summary>
	/// Key k holds [stuffID(k+1), stuffLv(k+1), stuffCount(k+1)], so for example key 5 is built
	/// from stuffID6, stuffLv6 and stuffCount6.
	/// </summary>
	public Dictionary<int, List<int>> sacrificeList = new Dictionary<int, List<int>>();
	/// <summary>
	/// Key k holds [stepRewardID(k+1), stepRewardCount(k+1)], so key 3 comes from stepRewardID4 and
	/// stepRewardCount4.
	/// </summary>
	public Dictionary<int, List<int>> rewardList = new Dictionary<int, List<int>>();

	public void Initial()
	{
		// Clearing first lets Initial run more than once; without it, Dictionary.Add would throw
		// on the keys already present.
		this.sacrificeList.Clear();
		// Every slot is added, including ones whose columns are all zero, so the dictionary always
		// ends with 14 entries.
		this.sacrificeList.Add(0, new List<int> { this.stuffID1, this.stuffLv1, this.stuffCount1 });
		this.sacrificeList.Add(1, new List<int> { this.stuffID2, this.stuffLv2, this.stuffCount2 });
		this.sacrificeList.Add(2, new List<int> { this.stuffID3, this.stuffLv3, this.stuffCount3 });
		this.sacrificeList.Add(3, new List<int> { this.stuffID4, this.stuffLv4, this.stuffCount4 });
		this.sacrificeList.Add(4, new List<int> { this.stuffID5, this.stuffLv5, this.stuffCount5 });
		this.sacrificeList.Add(5, new List<int> { this.stuffID6, this.stuffLv6, this.stuffCount6 });
		this.sacrificeList.Add(6, new List<int> { this.stuffID7, this.stuffLv7, this.stuffCount7 });
		this.sacrificeList.Add(7, new List<int> { this.stuffID8, this.stuffLv8, this.stuffCount8 });
		this.sacrificeList.Add(8, new List<int> { this.stuffID9, this.stuffLv9, this.stuffCount9 });
		this.sacrificeList.Add(9, new List<int> { this.stuffID10, this.stuffLv10, this.stuffCount10 });
		this.sacrificeList.Add(10, new List<int> { this.stuffID11, this.stuffLv11, this.stuffCount11 });
		this.sacrificeList.Add(11, new List<int> { this.stuffID12, this.stuffLv12, this.stuffCount12 });
		this.sacrificeList.Add(12, new List<int> { this.stuffID13, this.stuffLv13, this.stuffCount13 });
		this.sacrificeList.Add(13, new List<int> { this.stuffID14, this.stuffLv14, this.stuffCount14 });

		this.rewardList.Clear();
		// All four reward steps are added the same way, zeros included.
		this.rewardList.Add(0, new List<int> { this.stepRewardID1, this.stepRewardCount1 });
		this.rewardList.Add(1, new List<int> { this.stepRewardID2, this.stepRewardCount2 });
		this.rewardList.Add(2, new List<int> { this.stepRewardID3, this.stepRewardCount3 });
		this.rewardList.Add(3, new List<int> { this.stepRewardID4, this.stepRewardCount4 });
	}
}
