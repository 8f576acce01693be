/*
 * Holds the player's arena state: counters and results, the opponent list keyed by pid, revenge
 * entries keyed by a time string, fight history, and four fixed slots of detailed opponent decks.
 * The properties are plain stores with no checks. Consistency between them, such as whether the
 * selected pid is in the opponent list, is left to callers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArenaManager
{
	private int _winCount = 0;
	private int _loseCount = 0;
	private int _combo = 0;
	private int _arenaState = 0;

	private int _point = 0;
	private int _rank = 0;
	private int _resultType = -2;
	private String _selectedPid = String.Empty;
	private int _sunResult = 0;
	private int _starResult = 0;
	private int _moonResult = 0;
	private int _ingameDeckIndex = 0;
	private bool _isWaitingData = false;

	private int _resultPoint = 0;
	private int _pointOfBonus = 0;
	private int _itemOfBonus = 0;
	private int _cntOfBonus = 0;

	public int revengeKey = -1;

	//Parameters for pop up deck!!!!!!!!!!!!!!!!
	private int _currSubZoneID = 0;
	private int _currEventID = 0;
	private int _currFightType = -1;
	//Parameters for pop up deck!!!!!!!!!!!!!!!!

	ArenaDeck[] _detailDeck = new ArenaDeck[4];

	private List<ArenaData> _arenaList = new List<ArenaData>();
	private Dictionary<int, PC> _rivalDeck = new Dictionary<int, PC>();

	private Dictionary<string, ArenaData> _revengeList = new Dictionary<string, ArenaData>();
	public Dictionary<string, List<Dictionary<string, string>>> arenaHistory = new Dictionary<string, List<Dictionary<string, string>>>();

	/// <summary>
	/// Returns the first of the four slots whose pid matches, skipping empty slots, or null if none
	/// match.
	/// </summary>
	public ArenaDeck GetDetailDeck(string pid)
	{
		for (int i = 0; i < 4; i++)
		{
			if (_detailDeck[i] != null && _detailDeck[i].pid == pid)
			{
				return _detailDeck[i];
			}
		}

		return null;
	}

	public ArenaDeck GetDetailDeckByIndex(int index)
	{
		if (index < 0 || index >= 4)
		{
			return null;
		}
		return _detailDeck[index];
	}

	/// <summary>
	/// Unlike GetDetailDeckByIndex, this has no bounds check, so an index outside 0 to 3 throws
	/// IndexOutOfRangeException.
	/// </summary>
	public void SetDetailDeckByIndex(int index, ArenaDeck arenaDeck)
	{
		_detailDeck[index] = arenaDeck;
	}

	/// <summary>
	/// Swaps in a new empty array rather than clearing in place. Decks fetched earlier stay usable
	/// by their holders but are no longer stored here.
	/// </summary>
	public void ClearDetailDeck()
	{
		_detailDeck = new ArenaDeck[4];
	}

	public int point
	{
		get
		{
			return _point;
		}
		set
		{
			_point = value;
		}
	}

	public int rank
	{
		get
		{
			return _rank;
		}
		set
		{
			_rank = value;
		}
	}
	
	public int sunResult
	{
		get
		{
			return _sunResult;
		}
		set
		{
			_sunResult = value;
		}
	}
	
	public int starResult
	{
		get
		{
			return _starResult;
		}
		set
		{
			_starResult = value;
		}
	}
	
	public int moonResult
	{
		get
		{
			return _moonResult;
		}
		set
		{
			_moonResult = value;
		}
	}

	public int ingameDeckIndex
	{
		get
		{
			return _ingameDeckIndex;
		}
		set
		{
			_ingameDeckIndex = value;
		}
	}

	public bool isWaitingData
	{
		get
		{
			return _isWaitingData;
		}
		set
		{
			_isWaitingData = value;
		}
	}

	public int resultType
	{
		get
		{
			return _resultType;
		}
		set
		{
			_resultType = value;
		}
	}

	public int resultPoint
	{
		get
		{
			return _resultPoint;
		}
		set
		{
			_resultPoint = value;
		}
	}

	public String selectedPid
	{
		get
		{
			return _selectedPid;
		}
		set
		{
			_selectedPid = value;
		}
	}

	public int winCount
	{
		get
		{
			return _winCount;
		}
		set
		{
			_winCount = value;
		}
	}

	public int loseCount
	{
		get
		{
			return _loseCount;
		}
		set
		{
			_loseCount = value;
		}
	}
	
	public int combo
	{
		get
		{
			return _combo;
		}
		set
		{
			_combo = value;
		}
	}

	public int arenaState
	{
		get
		{
			return _arenaState;
		}
		set
		{
			_arenaState = value;
		}
	}

	public int pointOfBonus
	{
		get
		{
			return _pointOfBonus;
		}
		set
		{
			_pointOfBonus = value;
		}
	}
	public int itemOfBonus
	{
		get
		{
			return _itemOfBonus;
		}
		set
		{
			_itemOfBonus = value;
		}
	}
	public int cntOfBonus
	{
		get
		{
			return _cntOfBonus;
		}
		set
		{
			_cntOfBonus = value;
		}
	}

	//Parameters for pop up deck!!!!!!!!!!!!!!!!
	public int currSubZoneID
	{
		get
		{
			return _currSubZoneID;
		}
		set
		{
			_currSubZoneID = value;
		}
	}

	public int currEventID
	{
		get
		{
			return _currEventID;
		}
		set
		{
			_currEventID = value;
		}
	}

	public int currFightType
	{
		get
		{
			return _currFightType;
		}
		set
		{
			_currFightType = value;
		}
	}

	public Dictionary<int, PC> rivalDeck
	{
		get
		{
			return _rivalDeck;
		}
		set
		{
			_rivalDeck = value;
		}
	}
	
	/// <summary>
	/// Null and an already present pid are ignored, so the first entry for a pid stays until
	/// removeArenaData drops it.
	/// </summary>
	public void addArenaData(ArenaData data)
	{
		if (data == null)
			return;
		
		ArenaData _data = getArenaData(data.pid);
		if (_data != null)
			return;
		_arenaList.Add(data);
	}
	
	public ArenaData getArenaData(String pid){
		for(int i = 0; i < _arenaList.Count; i++) 
		{
			if (_arenaList[i] == null) continue;
			if (_arenaList[i].pid == pid)
			{
				return _arenaList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Looks up selectedPid, which starts as an empty string. That also matches any ArenaData whose
	/// pid was never set, since that field defaults to empty too.
	/// </summary>
	public ArenaData getCurArenaData(){
		return getArenaData(_selectedPid);
	}

	public void clearAllArenaData(){
		_arenaList.Clear();
	}

	public void removeArenaData(String pid){
		ArenaData data = getArenaData(pid);
		if(data == null){
			return;
		}

		_arenaList.Remove(data);
	}
	
	public List<String> getArenaPids(){
		List<String> _list = new List<String>();
		foreach (ArenaData _data in _arenaList) {
			if (_data == null) continue;
			
			_list.Add(_data.pid);
		}
		
		return _list;
	}

	/// <summary>
	/// Logs each pid with its index appended, so pid "ab" at index 2 prints "ab2".
	/// </summary>
	public void PrintAllarenaList(){
		for (int i = 0; i < _arenaList.Count; i++) {
			if (_arenaList[i] == null) {
				Debug.LogWarning ("_arenaList[a] == null "+i);
			} else {
				Debug.LogWarning(_arenaList[i].pid.ToString()+i);
			}
		}
	}

	/// <summary>
	/// The first entry for a time key is kept and later ones are dropped; because null is rejected,
	/// stored values are never null.
	/// </summary>
	public void addRevengeData(string time ,ArenaData _data)
	{
		if (_data == null)
			return;
		
		if (_revengeList.ContainsKey(time))
			return;
		_revengeList[time] = _data;
	}

	public ArenaData getRevengeData(string time)
	{
		if (!_revengeList.ContainsKey(time))
			return null;
		else
			return _revengeList[time];
	}

	/// <summary>
	/// Scans in dictionary enumeration order and returns the first entry with this pid.
	/// </summary>
	public ArenaData getRevengeDataByPID(string pid)
	{
		foreach (string _id in _revengeList.Keys) {
			if (_revengeList[_id].pid == pid) {
				return _revengeList[_id];
			}
		}
		return null;
	}

	/// <summary>
	/// Finds the first history key whose first record has a "revenge" value of "2". It returns a
	/// new dictionary holding just that key and its list, or null if none match. Every history list
	/// must be non-empty and its first record must contain "revenge", otherwise indexing throws.
	/// </summary>
	public Dictionary<string, List<Dictionary<string, string>>> getRevengeData()
	{
		foreach (string keyTime in arenaHistory.Keys) {
			if(arenaHistory[keyTime][0]["revenge"] == "2")
			{
				Dictionary<string, List<Dictionary<string, string>>> hisDic = new Dictionary<string, List<Dictionary<string, string>>>();
				hisDic.Add(keyTime, arenaHistory[keyTime]);
				return hisDic;
			}
		}
		return null;
	}

	/// <summary>
	/// Uses the same test and order as getRevengeData() but returns the matching key, or an empty
	/// string if none match. While arenaHistory is unchanged, both calls pick the same entry.
	/// </summary>
	public string getRevengeTime()
	{
		foreach (string keyTime in arenaHistory.Keys) {
			if(arenaHistory[keyTime][0]["revenge"] != "2")
			{
				continue;
			}
			else
			{
				return keyTime;
			}
		}
		return string.Empty;
	}

	public void clearAllRevengeData(){
		_revengeList.Clear();
	}

	/// <summary>
	/// Sorts in place by ascending point, so 300, 100, 200 becomes 100, 200, 300. Indices read
	/// before the sort no longer line up.
	/// </summary>
	public void sortDataByPoint(){
		_arenaList.Sort((ArenaData x, ArenaData y) => {
			return x.point.CompareTo(y.point);
		});
	}
}

public class ArenaData
{
	public int level;
	public int rank;
	public Dictionary<int, PC> deck;
	public int point;
	public int adjustPoint;
	
	public String pid = String.Empty;
	public String nickname = String.Empty;
	public int allLeaderID;
	public int sunLeaderID;
	public int starLeaderID;
	public int moonLeaderID;
	public int allLeaderLv;
	public int sunLeaderLv;
	public int starLeaderLv;
	public int moonLeaderLv;
}

/// <summary>
/// Three decks of four slots each, with an ID array and a level array that correspond by index;
/// dataFilled starts false.
/// </summary>
public class ArenaDeck
{
	public bool dataFilled = false;
	public String pid = String.Empty;
	public int[] sunDeckID = new int[4];
	public int[] starDeckID = new int[4];
	public int[] moonDeckID = new int[4];
	public int[] sunDeckLv = new int[4];
	public int[] starDeckLv = new int[4];
	public int[] moonDeckLv = new int[4];
}
