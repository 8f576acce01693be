/*
 * Keeps a display catalogue of characters alongside the owned subset, with new and evaluation
 * flags for each entry. The constructor fills _PCList from GoodGuyTable as (showOrder, id) pairs
 * and sorts it. Index lookups, removal and class filtering all work on that list. Owned entries
 * live separately in _PCData, keyed by ID, and good/bad counts live in _PCEvaData.
 */
using System.Collections.Generic;

public sealed class PCBookData {
	public uint uintID;
	public bool bHasEvaluated;
	
	/// <summary>
	/// Sets the flag field directly, so building an entry never sends a network request.
	/// </summary>
	public PCBookData(uint ID, bool bNew, bool bHasEva) {
		uintID = ID;
		_bIsNew = bNew;
		bHasEvaluated = bHasEva;
	}

	private bool _bIsNew = true;
	public bool bIsNew {
		get { return _bIsNew; }
		set
		{
			// The flag only moves from true to false. Setting true, or false again, does nothing,
			// and each true-to-false change sends requestSetPCBook for this entry.
			if(true == _bIsNew && _bIsNew != value)
			{
				_bIsNew = value;
				NetRequest.instance.requestSetPCBook(this);
			}
		}
	}
}


public class PCBook {

	Dictionary<uint, PCBookData> _PCData = new Dictionary<uint, PCBookData>();
	List<KeyValuePair<int, uint> > _PCList = new List<KeyValuePair<int, uint> >();
	/// <summary>
	/// Each array holds two counts: index 0 is good and index 1 is bad; SetGood and SetBad create
	/// it on first use.
	/// </summary>
	Dictionary<uint, int[] > _PCEvaData = new Dictionary<uint, int[] >();


	public int TotalCount {
		get { return _PCList.Count; }
	}

	public PCBook ()
	{
		GoodGuyTable pcTable = TableManager.GetTable<GoodGuyTable>();
		
		GoodGuyRow row = null;
		
		if (pcTable != null) {
			
			foreach (uint id in pcTable.GetAllID())
			{
				row = pcTable.GetItem(id);
				
				// Only rank-1 rows with a positive showOrder enter the catalogue.
				if(row == null || row.rankID != 1 || row.showOrder <= 0)
					continue;
				KeyValuePair<int, uint> pck = new KeyValuePair<int, uint>(row.showOrder, id);
				
				if(true != _PCList.Contains(pck))
					_PCList.Add(pck);

			}
		}
		
		Sort ();
	}

	public uint GetPCByIndex(int index)
	{
		if (index < 0 || index >= _PCList.Count)
			return 0;
		
		return _PCList[index].Value;
	}
	/// <summary>
	/// GetPCByIndex returns 0 for a bad index, so entries whose ID is 0 are never removed either.
	/// </summary>
	public void RemovePcByIndex(int index)
	{
		if (GetPCByIndex(index) <= 0)
			return;
		
		_PCList.RemoveAt(index);
	}
	public void ClearAllPC()
	{
		_PCList.Clear();
	}
	
	
	public void Sort()
	{
		_PCList.Sort(SortRule);
	}

	
	/// <summary>
	/// Orders by showOrder ascending; List.Sort is unstable, so entries that share a showOrder may
	/// come out in any order.
	/// </summary>
	int SortRule(KeyValuePair<int, uint > PCPair_1, KeyValuePair<int, uint > PCPair_2)
	{
		return PCPair_1.Key.CompareTo(PCPair_2.Key);
	}
	
	/// <summary>
	/// iJob is a bitmask with bit classID set for each wanted class: classID 2 is 1 &lt;&lt; 2 = 4,
	/// so iJob 6 accepts classes 1 and 2. With filterStar above 0, only characters with more stars
	/// pass. Matches are appended without clearing returnList.
	/// </summary>
	public void FilterByClass(int iJob, ref List<uint > returnList, int filterStar = 0)
	{
		if (null == returnList)
			return;
	
		GoodGuyRow chaData = null;

		for (int i = 0; i < _PCList.Count; ++i) {
			KeyValuePair<int, uint > pc = _PCList[i];
		
			chaData = TableManager.GetItem<GoodGuyTable, GoodGuyRow>(pc.Value);
			if (0 == ((1 << chaData.classID) & iJob))
				continue;
		
			if (filterStar > 0 && chaData.starNumber <= filterStar)
				continue;
		
			returnList.Add(_PCList[i].Value);
		}
	}


	public void AddPC(PCBookData data)
	{
		if(false == HavePC(data.uintID))
			_PCData.Add (data.uintID, data);
	}
	
	public bool HavePC(uint ID)
	{
		return _PCData.ContainsKey(ID);
	}
	
	public void RemovePC(uint ID)
	{
		if(false == HavePC(ID))
			return;
		_PCData.Remove(ID);
	}
	
	public void ClearAllPCData()
	{
		_PCData.Clear();
	}
	
	public PCBookData GetPCBookData(uint id)
	{
		if (HavePC(id))
			return _PCData[id];
		return null;
	}
	
	public int GetPCBookDataCount(List<uint> list)
	{
		int count = 0;
		foreach(uint id in list)
		{
			if(_PCData.ContainsKey(id))
				++ count;
		}
		return count;
	}
	
	public void SetOld(uint uID)
	{
		if(false == HavePC(uID))
			return ;
		
		_PCData[uID].bIsNew = false;
	}
	
	public void SetOldAll()
	{
		foreach(KeyValuePair<uint, PCBookData> data in _PCData)
		{data.Value.bIsNew = false;}
	}
	

	public int GetGood(uint uID)
	{
		if(true == _PCEvaData.ContainsKey(uID))
			return _PCEvaData[uID] == null ? 0 : _PCEvaData[uID][0];
		return 0;
	}
	
	public void SetGood(uint uID, int iNum)
	{
		if(false == _PCEvaData.ContainsKey(uID))
			_PCEvaData.Add(uID, new int[2]);
		_PCEvaData[uID][0] = iNum;
	}
	
	
	public int GetBad(uint uID)
	{
		if(true == _PCEvaData.ContainsKey(uID))
			return _PCEvaData[uID] == null ? 0 : _PCEvaData[uID][1];
		return 0;
	}
	
	public void SetBad(uint uID, int iNum)
	{
		if(false == _PCEvaData.ContainsKey(uID))
			_PCEvaData.Add(uID, new int[2]);
		_PCEvaData[uID][1] = iNum;
	}
}
