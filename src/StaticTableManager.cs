/*
 * Keeps a static cache of design tables keyed by the table type's full name. Each table loads
 * either from a downloaded asset bundle through a coroutine or at once from project assets or
 * Resources. Callers start a load and then poll LoadDesignFinish or GetStaticTable until the table
 * appears. Every loaded object passes through InitializeTable before it is cached.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Reflection;
using System.Collections.Generic;
using UjAb;

public sealed class StaticTableManager
{
	public static string langPath = string.Empty;
	
	#region variables
	/// <summary>
	/// Keyed by typeof(T).ToString(). A value can be null when a load found nothing, and that still
	/// counts as loaded.
	/// </summary>
	private static Dictionary<string, object> tables = new Dictionary<string, object>();

	/// <summary>
	/// Names whose bundle coroutine is running. An entry here stops LoadDesign from starting a
	/// second download.
	/// </summary>
	private static Dictionary<string, bool> _loadings = new Dictionary<string, bool>();
	private static UnityEngine.MonoBehaviour _downloadMono = null;

	private static string _assetPathBase = string.Empty;

	public static MonoBehaviour DownloadMono
	{
		get { return _downloadMono; }
		set { _downloadMono = value; }
	}

	public static string bErrorMsg = string.Empty;
	#endregion

	#region get/set
	public int TableCount { get { return tables.Count; } }
	public static int LoadingCount { get { return _loadings.Count; } }
	#endregion

	#region accessors
	public static string assetPathBase { set { _assetPathBase = value; } }
		 
	public static void DropAll()
	{
		bErrorMsg = string.Empty;
		tables.Clear();
		_loadings.Clear();
	}

	/// <summary>
	/// Removes by the type name with every "Row" stripped, so for ItemRow the entry keyed "Item" is
	/// dropped.
	/// </summary>
	public static void DropTable<T>()
	{
		string sName = typeof(T).ToString();
		string sMainName = GetMainNameByClassName(sName);
		tables.Remove(sMainName);
		
		if (_loadings.ContainsKey(sMainName))
			_loadings.Remove(sMainName);
	}

	public static string GetMainNameByClassName(string className)
	{
		return className.Replace("Row", string.Empty);
	}

	public static Type GetTableClassType(string className)
	{
		var t = System.Type.GetType(className);
		return t;
	}
	#endregion

	#region 查詢偏好設定資料表

	/// <summary>
	/// Gets a loaded static table.
	/// </summary>
	/// <returns>The table, or default if it is not loaded yet.</returns>
	public static T GetStaticTable<T>()
	{
		string sTableName = typeof(T).ToString();
		if (!LoadDesignFinish(sTableName))
			return default(T);

		return (T)tables[sTableName];
	}
	#endregion

	private static T InitializeTable<T>(object aTable, string assetPath)
	{
		if (aTable != null)
		{
			// The order matters: ZipLists fills _data from the serialized lists, InitialItems
			// walks _data, and Initial runs last. T must expose all three as public methods.
			MethodInfo zipMethod = typeof(T).GetMethod("ZipLists");
			zipMethod.Invoke(aTable, new System.Object[0]);

			MethodInfo dbMethod = typeof(T).GetMethod("InitialItems");
			dbMethod.Invoke(aTable, new System.Object[0]);

			MethodInfo method = typeof(T).GetMethod("Initial");
			method.Invoke(aTable, new System.Object[0]);

			return (T)aTable;
		}
		else
		{
			Debug.LogError(string.Format("CANNOT load file[{1}] for table[{0}].", typeof(T), assetPath));
			return default(T);
		}
	}

	public static T CheckAndLoadDesign<T>()
	{
		string sName = typeof(T).ToString();
		bool bFinish = LoadDesignFinish(sName);
		if (bFinish)
			return GetStaticTable<T>();

		// On the local path the table is cached by the time LoadDesign returns, yet this call
		// still returns default. The next call returns the table.
		LoadDesign<T>();

		return default(T);
	}

	public static void LoadDesign<T>()
	{
		string sName = typeof(T).ToString();
		bool isLoadFinished = LoadDesignFinish(sName);
		if (isLoadFinished)
			return;

		if (_loadings.ContainsKey(sName))
			return;

		if (UjApplicationSetting.IsLoadFromAssetBundle)
		{
			string targetAbFile = GetDownloadFilePath(sName);
			int sourceABVersion = AbVersionHolder.Instance.GetAbVersion(targetAbFile);
			// A version of -1 falls through to the local asset path.
			if (sourceABVersion != -1)
			{
				if (_downloadMono == null)
				{
					// The coroutine host is looked up once and then reused. If it is missing,
					// nothing is loaded or cached.
					GameObject downloadGameObj = GameObject.Find("_GameEntry");
					if (downloadGameObj == null)
					{
						Debug.LogError("StaticTableManager::LoadDesign downloadGameObj is null");
						return;
					}

					_downloadMono = downloadGameObj.GetComponent<MonoBehaviour>();
					if (_downloadMono == null)
					{
						Debug.LogError("StaticTableManager::LoadDesign downloadMono is null");
						return;
					}
				}

				_downloadMono.StartCoroutine(Co_loadScriptData<T>(sName));
				return;
			}
		}

		if (_assetPathBase == string.Empty)
			_assetPathBase = "Assets/_design/json_pack/";

		string sAssetPath = string.Empty;
		System.Object oData = null;

		// With langPath "tw/" and a type Skill, this tries Assets/_design/json_pack/tw/Skill.asset
		// first, then json_pack/tw/Skill in Resources.
		sAssetPath = _assetPathBase + langPath + sName + ".asset";
		oData = Resources.LoadAssetAtPath(sAssetPath, typeof(T));
		if (oData == null)
		{
			sAssetPath = "json_pack/" + langPath + sName;
			oData = Resources.Load(sAssetPath, typeof(T));
		}

		// A failed load is cached as default, so LoadDesignFinish turns true and no retry happens
		// until the table is dropped.
		oData = InitializeTable<T>(oData, sAssetPath);
		_addAssetToCache(oData, sName);
	}

	private static string GetDownloadFilePath(string fileName)
	{
		// 因為bundles是多個靜態表資料打包在一起,故檔名都取json pack
		string sPackFile = AssetbundlePath.designJsonPack + langPath + fileName;

		// 取得要下載的bundle完整路徑
		string bundleUrl = sPackFile;
		// The last character of langPath is cut, so with "tw/" and Skill the result is
		// designJsonPack + "tw/Skill_tw".
		if (!string.IsNullOrEmpty(langPath))
		{
			// 多語言時要依語系去抓
			bundleUrl = bundleUrl + "_" + langPath.Substring(0, langPath.Length - 1);
		}

		return bundleUrl;
	}
	
	private static IEnumerator Co_loadScriptData<T>(string fileName)
	{
		// 因為bundles是多個靜態表資料打包在一起,故檔名都取json pack
		string sPackFile = AssetbundlePath.designJsonPack + langPath + fileName;

		// 取得要下載的bundle完整路徑
		string bundleUrl = GetDownloadFilePath(fileName);
		
		abFetcher assetFetcher = new abFetcher(bundleUrl, -1, false);
		
		// Registered before the first yield, so later LoadDesign calls see the download as in
		// progress.
		_loadings.Add(fileName, true);

		while (!assetFetcher.IsReady)
		{
			yield return null;
		}
		
		if (assetFetcher.usable)
		{
			System.Object oData = null;
			// The bundle asset is looked up by the bare table name; sPackFile only appears in the
			// error text.
			oData = (T)(System.Object)assetFetcher.assetBundle.Load(fileName, typeof(T));
			oData = InitializeTable<T>(oData, sPackFile);

			_addAssetToCache(oData, fileName);

			assetFetcher.unload();

			if (_loadings.ContainsKey(fileName))
				_loadings.Remove(fileName);
		}
		else
		{
			// On failure the name stays in _loadings, so the load is not restarted and
			// LoadDesignAllFinish stays false until the entry is dropped.
			UnityEngine.Debug.LogError("[" + fileName + "] " + assetFetcher.error);
			
			bErrorMsg = bErrorMsg + "\n[" + fileName + "] " + assetFetcher.error;
			assetFetcher.unload();
		}
	}

	private static void _addAssetToCache(object obj, string FileName)
	{
		if (!tables.ContainsKey(FileName))
			tables.Add(FileName, obj);
		else
			tables[FileName] = obj;
	}

	public static bool LoadDesignFinish(string designFile)
	{
		return tables.ContainsKey(designFile);
	}

	public static bool LoadDesignAllFinish()
	{
		// Entries are only ever added with true, so this is true exactly when _loadings is empty.
		foreach (var loadStatistics in _loadings)
		{
			if (loadStatistics.Value)
				return false;
		}
		return true;
	}

	public static void PrintWhichTableNotFinish()
	{
		foreach (var loadStatistics in _loadings)
		{
			if (loadStatistics.Value)
				Debug.LogWarning(loadStatistics.Key + " == null !!");
		}
	}
}
