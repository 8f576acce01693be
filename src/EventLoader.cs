/*
 * Singleton loader for the Events bundle that gathers requested asset names and, when the base
 * class hands over the fetched bundle, loads each name as a GameObject into the cache, from which
 * prefabs are read by name.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventLoader : DALMEBEXAssetLoaderBase {

	public const string EventBundleName = "Events";
	
	private static EventLoader _instance;
	
	private List<string> registNameList = new List<string>();

	public static EventLoader Instance {
		get {
			if(_instance == null) {
				string gameObjName = "EventLoader";
				GameObject go = new GameObject(gameObjName);
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<EventLoader>();
				_instance.loaderName = gameObjName;
				_instance.loadType = typeof(GameObject);
				
				//不必要保存在快取
				_instance.keepCacheNum = 0;			
			}		
			return _instance;
		}		
	}
	
    protected override void V_disposeResource()
    {
    	registNameList.Clear();
    }
    
    /// <summary>
    /// Names that fail to load are skipped. The pending list is emptied after every pass, so later
    /// requests must register their names again.
    /// </summary>
    protected override void ProcessCache(string fileName, DALMEBEXAbFetcher abFetcher)
    {
		Object tmpObject = null;
		//處理緩存檔資料
		for(int i = 0 ; i < registNameList.Count ; ++i)
		{
		       	tmpObject = abFetcher.assetBundle.Load(registNameList[i], loadType);
		       	if(tmpObject != null) {
	               	AddToCache(tmpObject, registNameList[i]);
		       	}
		}
		registNameList.Clear();
    }
    
    /// <summary>
    /// A name is queued once however often it is requested, but each call still registers the
    /// bundle with the base loader.
    /// </summary>
    public bool register(string fileName)
    {
    	if(!registNameList.Contains(fileName)) {
    		registNameList.Add(fileName);
    	}  	
    	return register(EventBundleName, AssetbundlePath.GameEventPath, string.Empty, string.Empty);
    }
    
    public Object GetEventClipPrefab(string fileName)
    {
    	return getCacheData(fileName);
    }
}
