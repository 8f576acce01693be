/*
 * Loads assets of one type from asset bundles in batches. regist turns a file name into an
 * abFetcher built from downLoadPath plus the name, or parks the name while a batch runs. load
 * waits for every fetcher, stores each usable bundle's asset in loadedDataDic, optionally writes
 * the bundle bytes under the persistent data path, and unloads and clears the fetchers. It then
 * turns parked names into fetchers for the next load call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using UjAb;

public abstract class IAssetLoader<ValueType> 
{
	private bool _isLoading = false;
	private List<string> dataNextLoadList = new List<string>();
	private Dictionary<string, abFetcher> dataDownloaderDic = new Dictionary<string, abFetcher>();
	private Dictionary<string, ValueType> loadedDataDic = new Dictionary<string, ValueType>();
	private string downLoadPath = string.Empty;
    protected string _strSavePathName = string.Empty;

    protected IAssetLoader( string strSavePathName )
    {
        // Only the last non-empty path segment is kept: "a/b/cache/" yields persistentDataPath +
        // "/cache/". An empty or separator-only argument leaves just persistentDataPath and one
        // separator.
        string[] strTemSplit = strSavePathName.Split(new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar }, System.StringSplitOptions.RemoveEmptyEntries );
        _strSavePathName = Application.persistentDataPath + Path.DirectorySeparatorChar;

        if (strTemSplit.Length > 0)
            _strSavePathName += strTemSplit[strTemSplit.Length - 1] + Path.DirectorySeparatorChar;
    }

	/// <summary>
	/// Each fetcher copies downLoadPath when it is created, so this call must come before regist.
	/// resourcePath is not stored.
	/// </summary>
	protected void Initialize(string resourcePath, string downLoadPath)
	{
		this.downLoadPath = downLoadPath;
	}
	
	private void AddDataToDownload(string fileName)
	{
		if (dataDownloaderDic.ContainsKey(fileName) || loadedDataDic.ContainsKey(fileName))
		{
			return;
		}

		abFetcher fetcher = new abFetcher(downLoadPath + fileName);
		dataDownloaderDic.Add(fileName, fetcher);
	}
	
	protected ValueType getData(string fileName)
	{
		if (loadedDataDic.ContainsKey(fileName))
		{
			return loadedDataDic[fileName];			
		}
		else
		{
			Debug.Log("Data queried does not exist! " + fileName);
		}
		
		return default(ValueType);
	}

    public void SaveAssetbundle( bool bSave = false )
    {
        if (!Directory.Exists(_strSavePathName))
            Directory.CreateDirectory(_strSavePathName);

        foreach (var item in dataDownloaderDic)
        {
            if (bSave)
            {
                // The old file is deleted before the bytes are read, so when GetBundleByte returns
                // null, no file remains for that bundle.
                File.Delete(_strSavePathName+item.Value.abFile + ".abd");
                byte[] bAssetBundle = item.Value.GetBundleByte();

                if (bAssetBundle != null)
                    File.WriteAllBytes(_strSavePathName + item.Value.abFile + ".abd", bAssetBundle );
            }

            // Every fetcher is unloaded, whether or not its bundle was saved.
            item.Value.unload();
        }
    }

	protected bool isRegistered(string fileName)
	{
		return dataDownloaderDic.ContainsKey(fileName) || loadedDataDic.ContainsKey(fileName) || dataNextLoadList.Contains(fileName);
	}
	
	public IEnumerator load(bool bSave = false)
	{
		if (Caching.enabled)
		{
		}

		if (dataDownloaderDic.Count == 0)
		{
			yield break;
		}
		
		if (_isLoading)
		{
			yield break;
		}
		
		_isLoading = true;

		foreach(KeyValuePair<string, abFetcher> pair in dataDownloaderDic)
		{
			// Waits one frame at a time on each fetcher in turn, so assets are extracted only
			// after all fetchers are ready.
			while(!pair.Value.IsReady)
				yield return 0;			
		}

		foreach(KeyValuePair<string, abFetcher> pair in dataDownloaderDic)
		{
			// An unusable fetcher gets no entry, so getData later returns default for its name.
			if (pair.Value.usable == false)
				continue;

			if (!loadedDataDic.ContainsKey(pair.Key))
			{
				object asset = null;

				// If the bundle has a main asset, a copy of it is instantiated; otherwise the
				// asset named by the key is loaded as ValueType.
				if( pair.Value.assetBundle.mainAsset == null )
				{
					AssetBundleRequest assetRequest = pair.Value.assetBundle.LoadAsync(pair.Key, typeof(ValueType));
					while( assetRequest.isDone == false )
						yield return 0;

					asset = assetRequest.asset;
				}
				else
					asset = GameObject.Instantiate( pair.Value.assetBundle.mainAsset );

				loadedDataDic.Add(pair.Key, (ValueType) asset );
			}
			else
			{
				Debug.LogWarning("IAssetLoader::An element with the same key already exists in the dictionary.! : " + pair.Key);
			}
		}
		
		// Called before this coroutine clears dataDownloaderDic, so the save step sees every
		// fetcher.
		SaveAssetbundle(bSave);

		dataDownloaderDic.Clear();
		_isLoading = false;

		// Names parked during this batch become fetchers now, but they are fetched only by the
		// next load call.
		foreach (string nextName in dataNextLoadList)
			AddDataToDownload(nextName);
		dataNextLoadList.Clear();
	}
	
	public void regist(string fileName)
	{
		if (!loadedDataDic.ContainsKey(fileName))
		{
			if (!_isLoading)
			{
				AddDataToDownload(fileName);
			}
			else
			{
				dataNextLoadList.Add(fileName);
			}
		}
	}
	
	/// <summary>
	/// Returns the in-progress flag, which is true from the start of a batch until it ends.
	/// </summary>
	public bool IsLoadFinish {get{ return _isLoading;} }

	public void disposeResource()
	{
		foreach(KeyValuePair<string, abFetcher> pair in dataDownloaderDic)
		{
			pair.Value.unload();
		}

		foreach( KeyValuePair<string, ValueType> pair in loadedDataDic )
		{
			// The cast requires each value to be a UnityEngine.Object; any other type throws
			// InvalidCastException.
			UnityEngine.Resources.UnloadAsset( (UnityEngine.Object)(object)pair.Value );
		}

        loadedDataDic.ForEach(UnloadLoadedAsset);
        UnityEngine.Resources.UnloadUnusedAssets();

        dataDownloaderDic.Clear();
		loadedDataDic.Clear();
		dataNextLoadList.Clear();
		
		_isLoading = false;
	}
    private void UnloadLoadedAsset(KeyValuePair<string, ValueType> pair)
    {
        UnityEngine.Resources.UnloadAsset((UnityEngine.Object)(object)pair.Value);
    }
}
