/*
 * Queues asset requests, loads each from Resources or else from an asset bundle, and keeps results
 * in a name-keyed cache that subclasses read. Callers register entries, then call startLoad or
 * poll IsLoadFinish, which also moves deferred entries forward and starts the next batch. The
 * loadAsset coroutine opens one fetcher per distinct bundle name, waits frame by frame until all
 * finish, and hands each bundle to ProcessCache. disposeResource stops loading, drops queued work
 * and trims or clears the cache.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public abstract class DALMEBEXAssetLoaderBase : MonoBehaviour 
{
	// how many objs to cache, default (no cache)
	protected int keepCacheNum;

	/// <summary>
	/// One queued request; each source is tried by joining its path and name, and either name may
	/// be empty.
	/// </summary>
	public struct DALMEBEXAssetInfo 
	{
		public string bundlePath;
		public string bundleFileName;
		public string resourcePath;
		public string resourceFileName;
	}

	private bool bFetcherAllDone;
	/// <summary>
	/// Set for the whole run of loadAsset; while it is set, register sends new entries to
	/// nextLoadList instead of the batch being walked.
	/// </summary>
	private bool isLoading;

	private List<DALMEBEXAssetInfo> nextLoadList = new List<DALMEBEXAssetInfo>();
	private List<DALMEBEXAssetInfo> curLoadList = new List<DALMEBEXAssetInfo>();

	protected Dictionary<string, UnityEngine.Object> cacheDic = new Dictionary<string, UnityEngine.Object>();
	/// <summary>
	/// Cache keys from least to most recently used, kept only when keepCacheNum &gt; 0;
	/// disposeResource evicts from the front.
	/// </summary>
	private List<string> lastUseObjNameList = new List<string>();

	public System.Type loadType = typeof(UnityEngine.Object);
	protected bool bDebug = false;
	protected bool bIsImportant = true; // the download is  important ?  default = true
	private List<DALMEBEXAbFetcher> fetcherList = new List<DALMEBEXAbFetcher>();
	private List<string> fetcherNameList = new List<string>();

	protected string loaderName = string.Empty;

	public int KeepCacheNum
	{
		set
		{
			keepCacheNum = value;
		}
		get
		{
			return keepCacheNum;
		}
	}

	/// <summary>
	/// Returns true only when an entry was queued. When both names are given, the resource-name
	/// check decides, because its result replaces the bundle-name one. A name already cached or
	/// already queued is refused.
	/// </summary>
	public bool register (
		string bundleFileName,
		string bundlePath,
		string resourceFileName,
		string resourcePath
		)
	{
		if (string.IsNullOrEmpty(bundleFileName) && string.IsNullOrEmpty(resourceFileName))
		{
			return false;
		}

		if (resourcePath == null && bundlePath == null)
		{
			Debug.LogWarning("resourcePath == null && bundlePath == null " + bundleFileName);
			return false;
		}

		bool bResult = false;
		if (!string.IsNullOrEmpty(bundleFileName))
		{
			bResult = CheckNeedLoad(bundleFileName) && CheckEnableRegister(bundleFileName);
		}

		if (!string.IsNullOrEmpty(resourceFileName))
		{
			bResult = CheckNeedLoad(resourceFileName) && CheckEnableRegister(resourceFileName);
		}

		if (bResult)
		{
			DALMEBEXAssetInfo resInfo;
			resInfo.resourcePath = resourcePath;
			resInfo.resourceFileName = resourceFileName;
			resInfo.bundlePath = bundlePath;
			resInfo.bundleFileName = bundleFileName;
			if (isLoading == false)
			{
				curLoadList.Add(resInfo);
			}
			else
			{
				nextLoadList.Add(resInfo);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// When keepCacheNum &gt; 0, a hit moves the name to the end of lastUseObjNameList, marking it
	/// most recently used.
	/// </summary>
	protected UnityEngine.Object getCacheData (string fileName)
	{
		if (string.IsNullOrEmpty(fileName))
		{
			return null;
		}
			
		if (cacheDic.ContainsKey(fileName))
		{
			if (keepCacheNum > 0)
			{
				if (lastUseObjNameList.Contains(fileName))
				{
					lastUseObjNameList.Remove(fileName);
				}
				lastUseObjNameList.Add(fileName);
			}
			return cacheDic[fileName];
		}
		return null;
	}

	protected IEnumerator loadAsset () 
	{
		isLoading = true;

        while (!this.CheckDependenceLoadFinished())
        {
            yield return 0;
        }

        for (int i = 0; i < fetcherList.Count; i++)
        {
            fetcherList[i].unload(false);
        }

		fetcherList.Clear();
		fetcherNameList.Clear();
		bool bLoadedFromResource = false;
		int downloadCount = curLoadList.Count;
		for (int i = 0; i < downloadCount; i ++) 
		{
			bLoadedFromResource = false;
			if (curLoadList[i].resourcePath != string.Empty) 
			{
				UnityEngine.Object objFromResource = Resources.Load (curLoadList[i].resourcePath + curLoadList[i].resourceFileName);
				if (objFromResource != null) 
				{
					AddToCache (objFromResource, curLoadList[i].resourceFileName);
					bLoadedFromResource = true;
				}
			}

			if (curLoadList[i].bundlePath != string.Empty && bLoadedFromResource == false) 
			{
				// load from assetbundle
				if (fetcherNameList.Contains(curLoadList[i].bundleFileName) == false)
				{
					DALMEBEXAbFetcher curABFetcher = new DALMEBEXAbFetcher(curLoadList[i].bundlePath + curLoadList[i].bundleFileName, false);
					curABFetcher.IsImportant = bIsImportant;
					curABFetcher.IsDone();

					fetcherNameList.Add(curLoadList[i].bundleFileName);
					fetcherList.Add(curABFetcher);
				}
			}
		}
		if (fetcherList.Count > 0)
		{
			bFetcherAllDone = false;
			int j = 0;
			// The inner scan stops at the first unfinished fetcher; the outer loop ends only after
			// a full scan finds all of them done, yielding one frame per pass.
			while(bFetcherAllDone == false)
			{
				bFetcherAllDone = true;
				j = 0;
				while (j < fetcherList.Count)
				{
					if (fetcherList[j].IsDone() == false)
					{
						bFetcherAllDone = false;
						break;
					}
					j ++;
				}
				yield return 0;
			}

			j = 0;
			while (j < fetcherList.Count)
			{
                // A failed bundle is logged and skipped, leaving its names uncached; the run still
                // ends normally.
                if (fetcherList[j].assetBundle == null)
                {
                    Debug.LogWarning("assetBundle == null " + fetcherNameList[j] + " err " + fetcherList[j].error);
                }
                else
                {
                    // ProcessCache gets the bundle name, not asset names; subclasses map it back
                    // to the names registered under it.
                    ProcessCache(fetcherNameList[j],fetcherList[j]);
                }
				fetcherList[j].unload(false);
				j ++;
			}
			fetcherNameList.Clear();
			fetcherList.Clear();
		}

		curLoadList.Clear();
        isLoading = false;

	}

    /// <summary>
    /// Returning false holds loadAsset back, one frame at a time, before it touches any list.
    /// </summary>
    public virtual bool CheckDependenceLoadFinished()
    {
        return true;
    }

	protected virtual void ProcessCache(string fileName, DALMEBEXAbFetcher abFetcher) 
	{
		UnityEngine.Object prefab = null;
		prefab = abFetcher.assetBundle.Load(fileName, loadType);
		if (prefab == null)
		{
			Debug.LogWarning("obj == null " + fileName);
		}
		AddToCache(prefab, fileName);
	}

	public void AddToCache (UnityEngine.Object obj, string fileName) 
	{
		if (obj == null)
		{
			Debug.LogWarning("obj == null " + fileName);
			return;
		}
		
		if (cacheDic.ContainsKey(fileName) == false)
		{
			cacheDic.Add(fileName, obj);
			if (keepCacheNum > 0)
			{
				lastUseObjNameList.Add(fileName);
			}

		}
	}

    public void RemoveFromCache(string fileName)
    {
        if (cacheDic.ContainsKey(fileName))
        {
            cacheDic.Remove(fileName);
        }
    }

	protected bool CheckNeedLoad (string fileName) 
	{
		if (cacheDic.ContainsKey(fileName) == false)
		{
			return true;
		}
		return false;
	}

	protected bool CheckEnableRegister (string fileName) 
	{
		// check current load list
		for (int i = 0; i < curLoadList.Count; i ++) 
		{
			if (fileName == curLoadList[i].bundleFileName || fileName == curLoadList[i].resourceFileName) 
			{
				return false;
			}
		}
		// check next load list
		for (int i = 0; i < nextLoadList.Count; i ++) 
		{
			if (fileName == nextLoadList[i].bundleFileName || fileName == nextLoadList[i].resourceFileName) 
			{
				return false;
			}
		}
		return true;
	}

	public void startLoad () 
	{
		if (curLoadList.Count == 0 || isLoading)
		{
			return;
		}

		StartCoroutine(loadAsset());
	}

	/// <summary>
	/// Reading this starts a waiting batch, or, if the batch is empty, moves deferred entries in
	/// and starts them. It is true only when both lists are empty, so callers poll it to drive the
	/// queue.
	/// </summary>
	public bool IsLoadFinish 
	{
		get 
		{
			if (curLoadList.Count == 0)
			{
				

				if (nextLoadList.Count > 0)
				{
					for (int i = 0; i < nextLoadList.Count; i ++)
					{
						// An entry moves on only if each of its non-empty names is still uncached;
						// the rest are dropped.
						if ((string.IsNullOrEmpty(nextLoadList[i].bundleFileName) || CheckNeedLoad(nextLoadList[i].bundleFileName))
							&& (string.IsNullOrEmpty(nextLoadList[i].resourceFileName) || CheckNeedLoad(nextLoadList[i].resourceFileName)))
						{
							curLoadList.Add(nextLoadList[i]);
						}
					}
					nextLoadList.Clear();
					startLoad();
                    return false;
				}
                else
                {
                    return true;
                }
			}
			startLoad();

			return false;
		}
	}

	public void disposeResource () 
	{
		if (isLoading)
		{
			// StopAllCoroutines halts every coroutine on this component, subclass ones included,
			// so such state must be reset in V_disposeResource.
			StopAllCoroutines();
		}

		curLoadList.Clear();
		nextLoadList.Clear();

		for (int i = 0; i < fetcherList.Count; i ++)
		{
			fetcherList[i].unload(false);
		}
		fetcherList.Clear();

		fetcherNameList.Clear();

		if (keepCacheNum > 0)
		{
			// Example: keepCacheNum 2 with A, B, C, D in use order keeps only C and D.
			while (lastUseObjNameList.Count > keepCacheNum)
			{
				cacheDic.Remove(lastUseObjNameList[0]);
				lastUseObjNameList.RemoveAt(0);
			}
		}
		else
		{
			cacheDic.Clear();
		}
		
		V_disposeResource();
		isLoading = false;
	}

	protected virtual void V_disposeResource()
	{

	}

    public string[] GetAllCacheObjNames()
    {
        string[] names = new string[cacheDic.Count];
        cacheDic.Keys.CopyTo(names, 0);
        return names;
    }

	public string[] GetDownloadNames()
	{
		string[] names = new string[curLoadList.Count];
		for (int i = 0; i < names.Length; i ++)
		{
			names[i] = curLoadList[i].bundleFileName + "_" + curLoadList[i].resourceFileName;
		}
		return names;


	}
}
