/*
 * Holds PVP session state: win/lose counters, bonus values, the current zone, event and fight
 * selection, the rival deck, candidate opponents, and a short queue of recent opponent IDs.
 * Opponents in _pvpList have at most one entry per pid, and selectedPid picks which one
 * getCurPVPData returns.
 */
using System.Collections.Generic;

public class PVPManager
{
	int _winCount = 0;
	int _loseCount = 0;
	int _combo = 0;
	int _pointOfBonus = 0;
	int _itemOfBonus = 0;
	int _cntOfBonus = 0;
	int _currSubZoneID = 0;
	int _currEventID = 0;
	int _currFightType = 0;
	int _point = 0;
	string _selectedPid = string.Empty;
	
	List<PVPData> _pvpList = new List<PVPData>();
	Dictionary<int, PC> _rivalDeck = new Dictionary<int, PC>();
	List<string> _pvpQueue = new List<string>();
	
	public int point
	{
	set{_point = value;}
	get{return _point;}
	}

	public string selectedPid
	{
	set{_selectedPid = value;}
	get{return _selectedPid;}
	}
	
	public int winCount
	{
		set{_winCount = value;}
		get{return _winCount;}
	}
	
	public int loseCount
	{
		set{_loseCount = value;}
		get{return _loseCount;}
	}
	
	public int combo
	{
		set{_combo = value;}
		get{return _combo;}
	}
	
	public int pointOfBonus
	{
		set{_pointOfBonus = value;}
		get{return _pointOfBonus;}
	}
	
	public int itemOfBonus
	{
		set{_itemOfBonus = value;}
		get{return _itemOfBonus;}
	}
	
	public int cntOfBonus
	{
		set{_cntOfBonus = value;}
		get{return _cntOfBonus;}
	}
	
	public int currSubZoneID
	{
		set{_currSubZoneID = value;}
		get{return _currSubZoneID;}
	}

	public int currEventID
	{
		set{_currEventID = value;}
		get{return _currEventID;}
	}
	
	public int currFightType
	{
		set{_currFightType = value;}
		get{return _currFightType;}
	}
	
	public Dictionary<int, PC> rivalDeck
	{
		set{_rivalDeck = value;}
		get{return _rivalDeck;}
	}
	
	/// <summary>
	/// Null data and a pid already present are both ignored, so the first entry for a pid is kept;
	/// to replace one, call removePVPData first.
	/// </summary>
	public void addPVPData(PVPData data)
	{
		if(data == null)
			return;
			
		PVPData oriData = getPVPData(data.pid);
		if(oriData != null)
		{
			return;
		}
		
		_pvpList.Add(data);
	}
	
	/// <summary>
	/// Linear search by pid that skips null slots; returns null when nothing matches.
	/// </summary>
	public PVPData getPVPData(string pid)
	{
		for(int i = 0; i < _pvpList.Count; i++)
		{
			if(_pvpList[i] == null)
				continue;
			
			if(_pvpList[i].pid == pid)
				return _pvpList[i];
		}
		
		return null;
	}
	
	public PVPData getCurPVPData()
	{
		return getPVPData(_selectedPid);
	}
	
	public void clearAllPVPData()
	{
		_pvpList.Clear();
	}
	
	public void removePVPData(string pid)
	{
		PVPData data = getPVPData(pid);
		if(data == null)
			return;
			
		_pvpList.Remove(data);
	}
	
	public List<string> getPVPPids()
	{
		List<string> result = new List<string>();
		foreach(PVPData data in _pvpList)
		{
			if(data == null)
				continue;
				
			result.Add(data.pid);
		}
		
		return result;
	}
	
	/// <summary>
	/// Keeps the newest five pids with the latest at index 0: adding f to [e,d,c,b,a] drops a,
	/// giving [f,e,d,c,b]. A pid already in the queue is added again, not moved.
	/// </summary>
	public void addIntoPvpQueue(string pid)
	{
		if(pid == null)
			return;
			
		if(_pvpQueue.Count >= 5)
		{
			_pvpQueue.RemoveAt(4);
			_pvpQueue.Insert(0, pid);
		}
		else
			_pvpQueue.Insert(0, pid);
	}
	
	public bool isInPvpQueue(string pid)
	{
		if(pid == null)
			return false;
			
		return _pvpQueue.Contains(pid);
	}
	
	public void PrintAllpvpList()
	{
		for(int i = 0; i < _pvpList.Count; i++)
		{
			if(_pvpList[i] == null)
			{
				UnityEngine.Debug.LogWarning("_pvpList[a] == null " + i);
				continue;
			}
			UnityEngine.Debug.LogWarning(_pvpList[i].pid.ToString() + i.ToString());
		}
	}
}

public class PVPData
{
	public string pid = string.Empty;
	public string nickname = string.Empty;
	public int level = 0;
	public int rank = 0;
	public Dictionary<int, PC> deck;
	public int point = 0;
	public int leaderID = 0;
	public int leaderLv = 0;
}
