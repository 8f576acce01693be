/*
 * Wraps UjAb.abFetcher downloads in tracking objects that register themselves with a singleton
 * manager when they are constructed. The manager's Start coroutine runs once per frame and does
 * three things. It shows one retry-or-fail message box when fetchers are queued for retry. It
 * unloads queued fetchers once their underlying download is done. It measures how long each
 * working fetcher's progress has stalled. A stall over 50 seconds queues an important fetcher for
 * retry, or force-completes an unimportant one. Retry rebuilds the underlying fetcher with the
 * version from AbVersionHolder, while choosing fail restarts game initialization during startup or
 * refreshes otherwise.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DALMEBEXAbFetcher
{
    /// <summary>
    /// Replaced with a new instance by TryAgain, so a reference obtained earlier through AbFetcher
    /// keeps pointing at the old fetcher.
    /// </summary>
    UjAb.abFetcher abFetcher;
    bool	bIsForceDone		= false;	// 强制完成下载
    float	downloadTime		= 0;		// 下载时间，防止死掉的时候等待无限的时间
    float   lastDownloadProcess = 0;		// 上一次下载进度，如果在规定时间内这个（进度）不变化则认为fail
    bool    bIsImportant		= true;		// 是否重要的下载，如果重要的下载超时则排查是否必须要用的资源，如果FAZAbFetcher不存在tryagain列表则报告错误
    
    /// <summary>
    /// Registering here means every instance is watched by the manager's per-frame stall check, and
    /// the first construction also creates the manager's GameObject through Instance.
    /// </summary>
    public DALMEBEXAbFetcher(string url, bool replaceOld = false)
    {
        this.abFetcher = new UjAb.abFetcher(url, -1, replaceOld);
        DALMEBEXAbFetcherMgr.Instance.RegisterDALMEBEXAbFetcher(this);
    }

    public UjAb.abFetcher AbFetcher
    {
        get { return this.abFetcher; }
    }

    public string url
    {
        get { return this.abFetcher.url; }
    }

    public bool IsReady
    {
        get { return this.abFetcher.IsReady; }
    }
 
    /// <summary>
    /// Force-done overrides everything. When the underlying fetch finishes, an important fetcher
    /// with an error is queued for retry and reports not done, and so does one whose stall counter
    /// is over 50 seconds. Unimportant fetchers report done as soon as the underlying fetch does,
    /// error or not.
    /// </summary>
    public bool IsDone()
    {
    	if(bIsForceDone) {
			return true;        
        }
    
        if (this.abFetcher.IsDone())
        {
	        if(bIsImportant)
	        {
	            if (!string.IsNullOrEmpty(this.error))
	            {
	                DALMEBEXAbFetcherMgr.Instance.AddToTryAgainList(this);
	                return false;
	            }
	            else if(DownloadTime > 50 ) {
	            	return false;
	            }
	        }
	        
            return true;
        }
        else
        {
            return false;
        }
    }

    public AssetBundle assetBundle
    {
        get
        {
            return abFetcher.assetBundle;
        }
    }

    public string error
    {
        get
        {
            return abFetcher.error;
        }
    }
    
    public float DownloadTime {
    	set {
    		downloadTime = value;
    	}
    	get {
    		return downloadTime;
    	}    	
    }

	public bool IsImportant {
		set {
			bIsImportant = value;	
		}
		get {
			return bIsImportant;
		}
	}

    public void unload(bool forceUnload = false)
    {
        DALMEBEXAbFetcherMgr.Instance.UnLoadDALMEBEXAbFetcher(this, forceUnload);
    }
    
    public void SetForceDone() {
    	bIsForceDone = true;
    }
    
    /// <summary>
    /// Compares with the stored progress and then stores the new value, so each distinct value
    /// reports a change once: progress 0.3 seen on two frames gives true, then false. The manager
    /// uses this to reset or grow DownloadTime.
    /// </summary>
    public bool IsProcessChange()
    {
    	if(lastDownloadProcess != abFetcher.progress)
    	{
    		lastDownloadProcess = abFetcher.progress;
    		return true;
    	}
    	else {
    		return false;		
    	}
    }
    
    /// <summary>
    /// Stall counters are reset so the rebuilt fetcher gets a fresh 50 seconds. The new fetcher
    /// uses the same url, the version held for it and replaceOld true, and the return value of the
    /// IsDone call on it is ignored.
    /// </summary>
    public void TryAgain()
    {
    	downloadTime 		= 0;
    	lastDownloadProcess = 0;
    	int ver = AbVersionHolder.Instance.GetAbVersion(this.abFetcher.url);
        this.abFetcher = new UjAb.abFetcher(this.abFetcher.url, ver, true);
        this.abFetcher.IsDone();
    }
}

public class DALMEBEXAbFetcherMgr : MonoBehaviour {
		
	List<DALMEBEXAbFetcher> dalmebexAbFetcherList	= new List<DALMEBEXAbFetcher>();
	List<DALMEBEXAbFetcher> unloadList 		= new List<DALMEBEXAbFetcher>();
	List<DALMEBEXAbFetcher> tryAgainList 	= new List<DALMEBEXAbFetcher>();

	bool	bHaveShowTryAgainMsgWindow	= false;
	
	static DALMEBEXAbFetcherMgr instance;

	/// <summary>
	/// Lazily creates a GameObject marked DontDestroyOnLoad, so the manager and its Start loop
	/// survive scene loads.
	/// </summary>
	public static DALMEBEXAbFetcherMgr Instance {
		get {
			if( null == instance) {
				GameObject gobj = new GameObject("AbFetcherMgr");
				DontDestroyOnLoad(gobj);
				instance = gobj.AddComponent<DALMEBEXAbFetcherMgr>();
			}
			return instance;
		}		
	}
	
    public int NeedUnLoadNum
    {
        get
        {
            return unloadList.Count;
        }
    }
    
    public int WorkingFetcherNum
    {
        get
        {
            return dalmebexAbFetcherList.Count;
        }
    }
    
    /// <summary>
    /// Loops forever, yielding once per frame; the three phases share the single index variable i.
    /// </summary>
    IEnumerator Start()
    {
		bool _bHavingUnLoadAbFetcher	= false;
		int i;
    	while(true)
    	{
	    	// The flag keeps only one message box open; both button callbacks clear it, so a later
	    	// failure can show the box again.
	    	if(!bHaveShowTryAgainMsgWindow && tryAgainList.Count > 0) {	
	    		
			    for(i = 0; i < tryAgainList.Count; ++i) {
			    	Debug.LogWarning("url " + tryAgainList[i].url + " error " + tryAgainList[i].error);
			    }    		
	    		//用戶可選擇是否重試
	    		bHaveShowTryAgainMsgWindow = true;

				EldaTor.MainBaseBehaviour.procMgr.showMsgBox2(
							string.Empty,
							TableManager.GetSysString(10022), 
							TableManager.GetSysString(1001),
							TryAgainEvent,
							FailProcessEvent);    		
	    	}
	
			//卸載檔案
			_bHavingUnLoadAbFetcher	= false;
			// Unloaded entries are set to null rather than removed, so indices stay valid during
			// the loop. The list is cleared only when no entry is still downloading: with three
			// entries and one unfinished, two nulls and that entry remain until a later frame.
			for(i = 0 ; i < unloadList.Count ; ++i) {
				if(null == unloadList[i]) {
					continue;
				}
				
				if(unloadList[i].AbFetcher.IsDone()) {
					unloadList[i].AbFetcher.unload();
					unloadList[i]	= null;
				}
				else {
					_bHavingUnLoadAbFetcher	= true;
				}
			}
			
			if(!_bHavingUnLoadAbFetcher && unloadList.Count > 0) {
				unloadList.Clear();
			}
	    	
	    	//檢查是否有下載超時的部分
	    	for(i = 0 ; i < dalmebexAbFetcherList.Count ; ++i) {
	    		// Progress that changed resets the stall time; otherwise Time.deltaTime
	    		// accumulates until it passes 50 seconds.
	    		if(!dalmebexAbFetcherList[i].IsDone()) {
	    			if(dalmebexAbFetcherList[i].IsProcessChange()) {
	    				dalmebexAbFetcherList[i].DownloadTime = 0;
	    			}
	    			else {
	    				dalmebexAbFetcherList[i].DownloadTime += Time.deltaTime;
	    				if(dalmebexAbFetcherList[i].DownloadTime > 50) {
	    					if(dalmebexAbFetcherList[i].IsImportant) {
	    						if(AddToTryAgainList(dalmebexAbFetcherList[i])) {
	    							string log = "DALMEBEXAbFetcher DownloadTime too long " + dalmebexAbFetcherList[i].url;
	    							Debug.LogWarning(log);
	    						}
	    					}
	    					else {
	    						dalmebexAbFetcherList[i].SetForceDone();
	    					}	    					
	    				}
	    			}
	    		}
	    	}
	    	yield return 0;
    	}
    }
   
    public void RegisterDALMEBEXAbFetcher(DALMEBEXAbFetcher dalmebexAbFetcher)
    {
        dalmebexAbFetcherList.Add(dalmebexAbFetcher);
    }
    
    /// <summary>
    /// 直接丟到卸載清單
    /// </summary>
    public void UnLoadDALMEBEXAbFetcher(DALMEBEXAbFetcher dalmebexAbFetcher, bool forceUnload)
    {
        // Only fetchers still in the working list are handled, so a second call for the same
        // fetcher does nothing. forceUnload unloads at once even if unfinished; otherwise the
        // Start loop unloads it after it finishes.
        if(dalmebexAbFetcherList.Remove(dalmebexAbFetcher)) {
        	if(forceUnload) {
        		dalmebexAbFetcher.AbFetcher.unload();
        	}
        	else {
	            unloadList.Add(dalmebexAbFetcher);
	        }
        }
    }
    
    /// <summary>
    /// 緊急下載檢查
    /// </summary>
    public bool AddToTryAgainList(DALMEBEXAbFetcher dalmebexAbFetcher)
    {
        // Returns false for a fetcher already queued, so the stall check logs its warning only on
        // first queueing.
        if(!tryAgainList.Contains(dalmebexAbFetcher)) {
        	tryAgainList.Add(dalmebexAbFetcher);
        	return true;
        }
        return false;
    }
    
    /// <summary>
    /// Retried fetchers stay in the working list, so the stall check keeps watching their new
    /// downloads.
    /// </summary>
    void TryAgainEvent(System.Collections.ArrayList args)
    {
    	bHaveShowTryAgainMsgWindow	= false;
        for(int i = 0; i < tryAgainList.Count; ++i) {
        	tryAgainList[i].TryAgain();
        }
		tryAgainList.Clear();
    }
    
    void FailProcessEvent(System.Collections.ArrayList args)
    {
    	bHaveShowTryAgainMsgWindow = false;
  		//figure out proc id
		if(EldaTor.MainBaseBehaviour.procMgr.getCurProcID() == eProcID.Startup) { 	
			Main.Instance.StopCoroutineAll();
			Main.Instance.ReleaseAllResources();
			EldaTor.MainBaseBehaviour.procMgr.SetPreLoadNotFinish();
			Main.Instance.StartCoroutine(EldaTor.MainBaseBehaviour.procMgr.CoInitGame());
		}
		else if(EldaTor.MainBaseBehaviour.procMgr.getCurProcID() == eProcID.Startup) {
		}		
		else {
			Main.Instance.RefreshUnity(false);
		}
    }

	/// <summary>
	/// 智顯示意緩存的檔案沒有下載完成，須強制清除
	/// </summary>
    public void ForceUnLoadAll()
    {
		// Every working fetcher moves to the deferred unload queue, and pending retries are
		// dropped; IsUnLoadTurlyFinished turns true once the Start loop has emptied that queue.
		for(int i = 0 ; i < dalmebexAbFetcherList.Count ; ++i) {
			unloadList.Add(dalmebexAbFetcherList[i]);
		}
		dalmebexAbFetcherList.Clear();
		tryAgainList.Clear();
    }
    
    public bool IsUnLoadTurlyFinished()
    {
    	return (unloadList.Count == 0);
    }
    
    /// <summary>
    /// Null entries produce "Null"; in the unload list these are fetchers already unloaded but not
    /// yet cleared.
    /// </summary>
    public string[] GetAllWorkingAbFetcherName()
    {
    	string[] allWorkingFetcherName;
    	allWorkingFetcherName = new string[dalmebexAbFetcherList.Count];
    	for(int i = 0 ; i < dalmebexAbFetcherList.Count ; ++i){
    		if(null != dalmebexAbFetcherList[i]){
    			allWorkingFetcherName[i]	= dalmebexAbFetcherList[i].url;
    		}
    		else{
    			allWorkingFetcherName[i]	= "Null";
    		}
    	}
    	return allWorkingFetcherName;
    }
    
    public string[] GetAllUnloadAbFetcherName()
    {
    	string[] allUnloadFetcherName;
    	allUnloadFetcherName = new string[unloadList.Count];
    	for(int i = 0 ; i < unloadList.Count ; ++i){
    		if(null != unloadList[i]){
    			allUnloadFetcherName[i]	= unloadList[i].url;
    		}
    		else{
    			allUnloadFetcherName[i]	= "Null";
    		}
    	}
    	return allUnloadFetcherName;
    }
 }
