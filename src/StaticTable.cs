using UnityEngine;
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using Object = UnityEngine.Object;

using LitJson;

/// <summary>
/// Table of design rows keyed by id. Rows load into the parallel lists _idKeys/_values, and lookups
/// only see them once ZipLists copies them into _data.
/// </summary>
public abstract class StaticTable<T> : ScriptableObject
{
	protected JsonData _jsonData;                      //json data from reading json file 
	protected Dictionary<uint, T> _data = new Dictionary<uint, T>();	// current objects table

	//---- These 2 lists are to match the ScriptableObject serializing requirement -------
	//		 (only List can be serialized on ScriptableObject )
	public List<int> _idKeys = new List<int>();	// keys
	public List<T> _values = new List<T>();	// values
	//-------------------------------------------------------------------------------------

	/// <summary>
	/// 初始化無參數
	/// </summary>
	public StaticTable()
	{ }

	/// <summary>
	/// 初始化參數為讀取檔案的路徑
	/// </summary>
	/// <param name="filename"></param>
	public StaticTable(string filename)
	{
		// Only fills the lists; GetItem and GetCount stay empty until ZipLists runs.
		LoadFile(filename);
	}

	/// <summary>
	/// 依條件來讀取對應的table裡的資料
	/// </summary>
	/// <typeparam name="TValue"></typeparam>
	/// <param name="field"></param>
	/// <param name="inValue"></param>
	/// <returns></returns>
	public List<T> GetItemsByCondition<TValue>(string field, TValue inValue)
	{
		// field must name a public property of T; returns null, not an empty list, when it does
		// not.
		PropertyInfo info = typeof(T).GetProperty(field);
		if (info == null)
		{
			Debug.LogError(string.Format("try to get invalid field: {0} (in class {1})", field, typeof(T).Name));
			return null;
		}

		List<T> retList = new List<T>();
		foreach (var item in _data)
		{
			var curItem = item.Value;
			// The cast throws if TValue differs from the property's type, and Equals throws on a
			// null property value.
			TValue value = (TValue)info.GetValue(curItem, null);
			if (value.Equals(inValue))
			{
				retList.Add(curItem);
			}
		}

		return retList;
	}

	/// <summary>
	/// 讀取json 檔取得資料
	/// </summary>
	/// <param name="filename"></param>
	public void LoadFile(string filename)
	{
		if (!System.IO.File.Exists(filename))
		{
			Debug.LogWarning("LoadFile Fail!!  cannot find file: " + filename + "\n\t maybe something wrong??");
			return;
		}

		// Reads the whole file; a missing file only logs a warning and leaves the table unchanged.
		StreamReader sr = new StreamReader(filename);
		string jsCont = sr.ReadToEnd();
		sr.Close();

		_jsonData = JsonMapper.ToObject(jsCont);

		JsonData itemListData = _jsonData["data"];
		for (int i = 0; i < itemListData.Count; ++i)
		{
			JsonData itemData = itemListData[i];

			//check key value
			int key = (int)itemData["id"];
			// Negative ids are skipped because ZipLists casts keys to uint.
			if (key < (int)0)
			{
				Debug.LogWarning(string.Format("Key value less than 0[{0}] in file: {1}", key, filename));
				continue;
			}

			int newKey = key;
			// The first row with an id wins; later duplicates are skipped. Contains is a linear
			// scan per row.
			if (_idKeys.Contains(newKey))
			{
				Debug.LogWarning(string.Format("Dublicated key[{0}] exists in file: {1}", newKey, filename));
				continue;
			}

			//map data to typeof(T)
			T item = JsonMapper.ToObject<T>(itemData.ToJson());
			// A row's Initial() runs here and again in InitialItems, so it should tolerate being
			// called twice.
			var itemInitial = item.GetType().GetMethod("Initial");
			if (itemInitial != null)
			{
				itemInitial.Invoke(item, null);
			}

			_idKeys.Add(newKey);
			_values.Add(item);
		}
	}

	/// <summary>
	/// 取得目前這批物件的件數
	/// </summary>
	/// <returns></returns>
	public int GetCount()
	{
		return _data.Count;
	}

	/// <summary>
	/// 回傳所有ID的集合
	/// </summary>
	/// <returns></returns>
	public Dictionary<uint, T>.KeyCollection GetAllID()
	{
		return _data.Keys;
	}

	/// <summary>
	/// 用Key值取得該物件
	/// </summary>
	/// <param name="itemId"></param>
	/// <returns></returns>
	public T GetItem(uint itemId)
	{
		// Missing ids give default(T), which is null for class rows.
		if (!_data.ContainsKey(itemId))
		{
			return default(T);
		}

		return _data[itemId];
	}

	/// <summary>
	/// 依id是否存在回傳布林值
	/// </summary>
	/// <param name="itemId"></param>
	/// <returns></returns>
	public bool IsExistId(uint itemId)
	{
		return _data.ContainsKey(itemId);
	}

	/// <summary>
	/// 把_idKeys 和 _values 存到Dictionary<uint, T> _data裡
	/// </summary>
	public void ZipLists()
	{
		// Rebuilds from the lists each call; Add throws if the lists hold duplicate keys or differ
		// in length.
		_data.Clear();
		for (int i = 0; i < _idKeys.Count; ++i)
		{
			// convert key type if needed
			_data.Add((uint)_idKeys[i], _values[i]);
		}
	}

	//------------------- virtual funcitons ----------------------

	// 初始化 子類別wiil 覆蓋實作
	virtual public void Initial()
	{}

	// 為每一個Table物件執行初始化
	virtual public void InitialItems()
	{
		foreach (var item in _data)
		{
			// call item's Initial() if it has one
			var itemInitial = item.Value.GetType().GetMethod("Initial");
			if (itemInitial != null)
			{
				itemInitial.Invoke(item.Value, null);
			}
		}
	}
}
