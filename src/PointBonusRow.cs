/*
 * Serializable bonus row holding two raw strings that Initial splits into ArgumentData lists, one
 * for ranking bonuses and one for point bonuses.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PointBonusRow
{
	/// <summary>
	/// Ids of rows that are read by name rather than through an activity.
	/// </summary>
	public enum Type
	{
		LevelGift = 17,
	}

	public int id;
	public string rankingBonus;
	public string pointBonus;

	public List<ArgumentData> pointBonusList = new List<ArgumentData>();
	public List<ArgumentData> rankingBonusList = new List<ArgumentData>();
	
    public void Initial()
    {
		// Both lists are cleared first so repeated calls do not accumulate entries.
		this.pointBonusList.Clear();
		this.rankingBonusList.Clear();
		ArgumentDataGroup _argumentDataGroup = null;
		ArgumentData _argumentData = null;
		int _count = 0;

		// Each string gets its own fresh ArgumentDataGroup, read with indices 1 through Count, and
		// entries without parameters are skipped.
		_argumentDataGroup = new ArgumentDataGroup();
		_argumentDataGroup.SplitArgumentData(this.rankingBonus);
		_argumentData = null;
		_count = _argumentDataGroup.Count;
		for (int i = 1; i <= _count; i++)
		{
			_argumentData = _argumentDataGroup.GetArgumentData(i);
			if (_argumentData.Params.Count > 0)
			{
				this.rankingBonusList.Add(_argumentData);
			}
		}

		// Same steps for pointBonus; ranking is parsed first, but the two lists are independent.
		_argumentDataGroup = new ArgumentDataGroup();
		_argumentDataGroup.SplitArgumentData(this.pointBonus);
		_argumentData = null;
		_count = _argumentDataGroup.Count;
		for (int i = 1; i <= _count; i++)
		{
			_argumentData = _argumentDataGroup.GetArgumentData(i);
			if (_argumentData.Params.Count > 0)
			{
				this.pointBonusList.Add(_argumentData);
			}
		}
    }
}
