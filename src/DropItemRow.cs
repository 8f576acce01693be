/*
 * Serializable drop row with seventy numbered item slots, each made of an item ID, Count and Rate
 * field. Three lazily grown int arrays cache slots 1 to 30. Callers read them by zero-based index
 * through itemIDs, itemCOUNTs and itemRates; each accessor grows only its own cache and copies the
 * matching numbered fields into it. GetRewardStr forces the id and count caches to all 30 entries.
 * It then joins every slot with a positive id into one text of id,count pairs separated by
 * underscores.
 */
using UnityEngine;

[System.Serializable]
public class DropItemRow
{
	public int id;
	public int loopTime;
	/// <summary>
	/// Slot n uses fields itemnID, itemnCount and itemnRate; cache index n-1 maps to slot n, so
	/// index 0 is item1 and index 29 is item30.
	/// </summary>
	public int item1ID;
	public int item1Count;
	public int item1Rate;
	public int item2ID;
	public int item2Count;
	public int item2Rate;
	public int item3ID;
	public int item3Count;
	public int item3Rate;
	public int item4ID;
	public int item4Count;
	public int item4Rate;
	public int item5ID;
	public int item5Count;
	public int item5Rate;
	public int item6ID;
	public int item6Count;
	public int item6Rate;
	public int item7ID;
	public int item7Count;
	public int item7Rate;
	public int item8ID;
	public int item8Count;
	public int item8Rate;
	public int item9ID;
	public int item9Count;
	public int item9Rate;
	public int item10ID;
	public int item10Count;
	public int item10Rate;
	public int item11ID;
	public int item11Count;
	public int item11Rate;
	public int item12ID;
	public int item12Count;
	public int item12Rate;
	public int item13ID;
	public int item13Count;
	public int item13Rate;
	public int item14ID;
	public int item14Count;
	public int item14Rate;
	public int item15ID;
	public int item15Count;
	public int item15Rate;
	public int item16ID;
	public int item16Count;
	public int item16Rate;
	public int item17ID;
	public int item17Count;
	public int item17Rate;
	public int item18ID;
	public int item18Count;
	public int item18Rate;
	public int item19ID;
	public int item19Count;
	public int item19Rate;
	public int item20ID;
	public int item20Count;
	public int item20Rate;
	public int item21ID;
	public int item21Count;
	public int item21Rate;
	public int item22ID;
	public int item22Count;
	public int item22Rate;
	public int item23ID;
	public int item23Count;
	public int item23Rate;
	public int item24ID;
	public int item24Count;
	public int item24Rate;
	public int item25ID;
	public int item25Count;
	public int item25Rate;
	public int item26ID;
	public int item26Count;
	public int item26Rate;
	public int item27ID;
	public int item27Count;
	public int item27Rate;
	public int item28ID;
	public int item28Count;
	public int item28Rate;
	public int item29ID;
	public int item29Count;
	public int item29Rate;
	public int item30ID;
	public int item30Count;
	public int item30Rate;
	public int item31ID;
	public int item31Count;
	public int item31Rate;
	public int item32ID;
	public int item32Count;
	public int item32Rate;
	public int item33ID;
	public int item33Count;
	public int item33Rate;
	public int item34ID;
	public int item34Count;
	public int item34Rate;
	public int item35ID;
	public int item35Count;
	public int item35Rate;
	public int item36ID;
	public int item36Count;
	public int item36Rate;
	public int item37ID;
	public int item37Count;
	public int item37Rate;
	public int item38ID;
	public int item38Count;
	public int item38Rate;
	public int item39ID;
	public int item39Count;
	public int item39Rate;
	public int item40ID;
	public int item40Count;
	public int item40Rate;
	public int item41ID;
	public int item41Count;
	public int item41Rate;
	public int item42ID;
	public int item42Count;
	public int item42Rate;
	public int item43ID;
	public int item43Count;
	public int item43Rate;
	public int item44ID;
	public int item44Count;
	public int item44Rate;
	public int item45ID;
	public int item45Count;
	public int item45Rate;
	public int item46ID;
	public int item46Count;
	public int item46Rate;
	public int item47ID;
	public int item47Count;
	public int item47Rate;
	public int item48ID;
	public int item48Count;
	public int item48Rate;
	public int item49ID;
	public int item49Count;
	public int item49Rate;
	public int item50ID;
	public int item50Count;
	public int item50Rate;
	public int item51ID;
	public int item51Count;
	public int item51Rate;
	public int item52ID;
	public int item52Count;
	public int item52Rate;
	public int item53ID;
	public int item53Count;
	public int item53Rate;
	public int item54ID;
	public int item54Count;
	public int item54Rate;
	public int item55ID;
	public int item55Count;
	public int item55Rate;
	public int item56ID;
	public int item56Count;
	public int item56Rate;
	public int item57ID;
	public int item57Count;
	public int item57Rate;
	public int item58ID;
	public int item58Count;
	public int item58Rate;
	public int item59ID;
	public int item59Count;
	public int item59Rate;
	public int item60ID;
	public int item60Count;
	public int item60Rate;
	public int item61ID;
	public int item61Count;
	public int item61Rate;
	public int item62ID;
	public int item62Count;
	public int item62Rate;
	public int item63ID;
	public int item63Count;
	public int item63Rate;
	public int item64ID;
	public int item64Count;
	public int item64Rate;
	public int item65ID;
	public int item65Count;
	public int item65Rate;
	public int item66ID;
	public int item66Count;
	public int item66Rate;
	public int item67ID;
	public int item67Count;
	public int item67Rate;
	public int item68ID;
	public int item68Count;
	public int item68Rate;
	public int item69ID;
	public int item69Count;
	public int item69Rate;
	public int item70ID;
	public int item70Count;
	public int item70Rate;

	/// <summary>
	/// The three caches start null and are created on first access. Each grows separately, so their
	/// lengths can differ until all three are asked for index -1.
	/// </summary>
	private int[] _itemIDs = null;
	private int[] _itemCounts = null;
	private int[] _itemRates = null;

    public void Initial()
    {
    }

    /// <summary>
    /// Returns the cached item id at a zero-based index and grows the cache first if needed. Index
    /// -1, the default, fills all 30 entries and returns entry 0. Trace: on a fresh row, itemIDs(5)
    /// resizes to 6, fills indexes 0 to 5 and returns item6ID. A later itemIDs(2) does not resize;
    /// it refills only index 5 and returns item3ID from the cache.
    /// </summary>
    public int itemIDs(int index = -1)
    {
		if(_itemIDs == null)
		{
			// An empty int array stands in for "nothing cached yet", so the length checks below
			// work the same way on the first call.
			_itemIDs = System.Array.CreateInstance(typeof(int), 0) as int[];
		}
		// The old length is kept so that only new entries, plus the last old one, are copied from
		// the fields after a resize.
		int tOldSize = _itemIDs.Length;
		// Growing to index + 1 makes exactly the asked-for index valid. Array.Resize keeps the
		// values already cached.
		if (index >= _itemIDs.Length && index < 30)
		{
			System.Array.Resize(ref _itemIDs, index + 1);
		}
		else if (index < 0)
		{
			// A negative index means the whole range, so the cache grows straight to 30. Resizing
			// to the same length leaves the values as they are.
			System.Array.Resize(ref _itemIDs, 30);
		}

		// The loop starts at tOldSize - 1, so on a fresh cache it starts at -1, which no case
		// matches. Once an entry is copied it is not read from its field again, except the last
		// old entry, which each call refills. A field changed after the first read can therefore
		// still show its old value.
		for (int i = tOldSize - 1; i < _itemIDs.Length; i++)
		{
			switch (i)
			{
				case 0:
					_itemIDs[i] = item1ID;
					break;
				case 1:
					_itemIDs[i] = item2ID;
					break;
				case 2:
					_itemIDs[i] = item3ID;
					break;
				case 3:
					_itemIDs[i] = item4ID;
					break;
				case 4:
					_itemIDs[i] = item5ID;
					break;
				case 5:
					_itemIDs[i] = item6ID;
					break;
				case 6:
					_itemIDs[i] = item7ID;
					break;
				case 7:
					_itemIDs[i] = item8ID;
					break;
				case 8:
					_itemIDs[i] = item9ID;
					break;
				case 9:
					_itemIDs[i] = item10ID;
					break;
				case 10:
					_itemIDs[i] = item11ID;
					break;
				case 11:
					_itemIDs[i] = item12ID;
					break;
				case 12:
					_itemIDs[i] = item13ID;
					break;
				case 13:
					_itemIDs[i] = item14ID;
					break;
				case 14:
					_itemIDs[i] = item15ID;
					break;
				case 15:
					_itemIDs[i] = item16ID;
					break;
				case 16:
					_itemIDs[i] = item17ID;
					break;
				case 17:
					_itemIDs[i] = item18ID;
					break;
				case 18:
					_itemIDs[i] = item19ID;
					break;
				case 19:
					_itemIDs[i] = item20ID;
					break;
				case 20:
					_itemIDs[i] = item21ID;
					break;
				case 21:
					_itemIDs[i] = item22ID;
					break;
				case 22:
					_itemIDs[i] = item23ID;
					break;
				case 23:
					_itemIDs[i] = item24ID;
					break;
				case 24:
					_itemIDs[i] = item25ID;
					break;
				case 25:
					_itemIDs[i] = item26ID;
					break;
				case 26:
					_itemIDs[i] = item27ID;
					break;
				case 27:
					_itemIDs[i] = item28ID;
					break;
				case 28:
					_itemIDs[i] = item29ID;
					break;
				case 29:
					_itemIDs[i] = item30ID;
					break;
			}
		}
		// A negative index reads entry 0, which the resize to 30 above has filled.
		return _itemIDs[index >= 0 ? index : 0];
    }

	/// <summary>
	/// Works like itemIDs over the count fields, but the index must be passed in: -1 fills all 30
	/// entries and returns item1Count.
	/// </summary>
	public int itemCOUNTs(int index)
	{
		if(_itemCounts == null)
		{
			_itemCounts = System.Array.CreateInstance(typeof(int), 0) as int[];
		}
		int tOldSize = _itemCounts.Length;
		if (index >= _itemCounts.Length && index < 30)
		{
			System.Array.Resize(ref _itemCounts, index + 1);
		}
		else if (index < 0)
		{
			System.Array.Resize(ref _itemCounts, 30);
		}

		for (int i = tOldSize - 1; i < _itemCounts.Length; i++)
		{
			switch (i)
			{
				case 0:
					_itemCounts[i] = item1Count;
					break;
				case 1:
					_itemCounts[i] = item2Count;
					break;
				case 2:
					_itemCounts[i] = item3Count;
					break;
				case 3:
					_itemCounts[i] = item4Count;
					break;
				case 4:
					_itemCounts[i] = item5Count;
					break;
				case 5:
					_itemCounts[i] = item6Count;
					break;
				case 6:
					_itemCounts[i] = item7Count;
					break;
				case 7:
					_itemCounts[i] = item8Count;
					break;
				case 8:
					_itemCounts[i] = item9Count;
					break;
				case 9:
					_itemCounts[i] = item10Count;
					break;
				case 10:
					_itemCounts[i] = item11Count;
					break;
				case 11:
					_itemCounts[i] = item12Count;
					break;
				case 12:
					_itemCounts[i] = item13Count;
					break;
				case 13:
					_itemCounts[i] = item14Count;
					break;
				case 14:
					_itemCounts[i] = item15Count;
					break;
				case 15:
					_itemCounts[i] = item16Count;
					break;
				case 16:
					_itemCounts[i] = item17Count;
					break;
				case 17:
					_itemCounts[i] = item18Count;
					break;
				case 18:
					_itemCounts[i] = item19Count;
					break;
				case 19:
					_itemCounts[i] = item20Count;
					break;
				case 20:
					_itemCounts[i] = item21Count;
					break;
				case 21:
					_itemCounts[i] = item22Count;
					break;
				case 22:
					_itemCounts[i] = item23Count;
					break;
				case 23:
					_itemCounts[i] = item24Count;
					break;
				case 24:
					_itemCounts[i] = item25Count;
					break;
				case 25:
					_itemCounts[i] = item26Count;
					break;
				case 26:
					_itemCounts[i] = item27Count;
					break;
				case 27:
					_itemCounts[i] = item28Count;
					break;
				case 28:
					_itemCounts[i] = item29Count;
					break;
				case 29:
					_itemCounts[i] = item30Count;
					break;
			}
		}
		return _itemCounts[index >= 0 ? index : 0];
	}

	/// <summary>
	/// Works like itemIDs over the rate fields, with a required index; -1 fills all 30 entries and
	/// returns item1Rate. GetRewardStr does not use this cache.
	/// </summary>
	public int itemRates(int index)
	{
		if(_itemRates == null)
		{
			_itemRates = System.Array.CreateInstance(typeof(int), 0) as int[];
		}
		int tOldSize = _itemRates.Length;
		if (index >= _itemRates.Length && index < 30)
		{
			System.Array.Resize(ref _itemRates, index + 1);
		}
		else if (index < 0)
		{
			System.Array.Resize(ref _itemRates, 30);
		}

		for (int i = tOldSize - 1; i < _itemRates.Length; i++)
		{
			switch (i)
			{
				case 0:
					_itemRates[i] = item1Rate;
					break;
				case 1:
					_itemRates[i] = item2Rate;
					break;
				case 2:
					_itemRates[i] = item3Rate;
					break;
				case 3:
					_itemRates[i] = item4Rate;
					break;
				case 4:
					_itemRates[i] = item5Rate;
					break;
				case 5:
					_itemRates[i] = item6Rate;
					break;
				case 6:
					_itemRates[i] = item7Rate;
					break;
				case 7:
					_itemRates[i] = item8Rate;
					break;
				case 8:
					_itemRates[i] = item9Rate;
					break;
				case 9:
					_itemRates[i] = item10Rate;
					break;
				case 10:
					_itemRates[i] = item11Rate;
					break;
				case 11:
					_itemRates[i] = item12Rate;
					break;
				case 12:
					_itemRates[i] = item13Rate;
					break;
				case 13:
					_itemRates[i] = item14Rate;
					break;
				case 14:
					_itemRates[i] = item15Rate;
					break;
				case 15:
					_itemRates[i] = item16Rate;
					break;
				case 16:
					_itemRates[i] = item17Rate;
					break;
				case 17:
					_itemRates[i] = item18Rate;
					break;
				case 18:
					_itemRates[i] = item19Rate;
					break;
				case 19:
					_itemRates[i] = item20Rate;
					break;
				case 20:
					_itemRates[i] = item21Rate;
					break;
				case 21:
					_itemRates[i] = item22Rate;
					break;
				case 22:
					_itemRates[i] = item23Rate;
					break;
				case 23:
					_itemRates[i] = item24Rate;
					break;
				case 24:
					_itemRates[i] = item25Rate;
					break;
				case 25:
					_itemRates[i] = item26Rate;
					break;
				case 26:
					_itemRates[i] = item27Rate;
					break;
				case 27:
					_itemRates[i] = item28Rate;
					break;
				case 28:
					_itemRates[i] = item29Rate;
					break;
				case 29:
					_itemRates[i] = item30Rate;
					break;
			}
		}
		return _itemRates[index >= 0 ? index : 0];
	}

    /// <summary>
    /// Builds the reward text from cached slots 1 to 30 only. Example: item1ID=101 with count 2 and
    /// item3ID=205 with count 1, with no other positive ids, give "101,2_205,1". With no positive
    /// ids it returns an empty string.
    /// </summary>
    public string GetRewardStr()
    {
        string result = string.Empty;
        // Both calls pass -1 only to grow the caches to 30 entries before the loop indexes them
        // directly; the returned values are ignored.
        itemIDs();
        itemCOUNTs(-1);
        for (int i = 0; i < 30; i++)
        {
            // Slots with an id of 0 or below are skipped, so their counts never appear in the
            // text.
            if (_itemIDs[i] > 0)
            {
                // Every pair is written with a trailing underscore, and the last underscore is
                // removed after the loop.
                result = string.Format("{0}{1},{2}_", result, _itemIDs[i], _itemCounts[i]);
            }
        }
        // The trailing underscore is removed only when text was built; an empty result is returned
        // as it is.
        return result.Length > 0 ? result.Remove(result.Length - 1) : result;
    }
};
