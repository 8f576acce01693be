/*
 * Preloads asset bundles and keeps selected objects in a static dictionary whose keys have the
 * form "sort/name". LoadPrerequisites queues the nguiLoader bundle when loading from asset
 * bundles, passes a copy of the shared queue to an aPreFetcher, and then clears the queue. The
 * prefetcher registers a repeating callback with Main, keeps up to loadCount abFetcher downloads
 * in flight, and hands finished bundles to AddFetcherToCache in list order. The caller's handler
 * receives progress and a final done message. Font, atlas and panel URLs read from the nguiLoader
 * bundle stay in PreLoadAssets until a later LoadPrerequisites call with reset true copies them
 * into a new prefetcher.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UjAb;
using UnityEngine;

public static class AssetCacher
{
    /// <summary>
    /// updateProgress is sent with a float from 0 to 1 as data and the URL of the fetcher last
    /// examined; done is sent with null data and an empty URL.
    /// </summary>
    public enum HandlerMsg
    {
        updateProgress = 1,
        done = 2
    }

    // callback for LoadPrerequisites()
    public delegate void aLoadPrerequisitesHandler(HandlerMsg msg, object data, string loadUrl);

    /// <summary>
    /// These strings become the key prefix in addToCache; only NguiPanel and Audio objects actually
    /// produce keys, and NguiFont bundles are unloaded without caching anything.
    /// </summary>
    public class CacheSort
    {
        public const string NguiFont = "SortFont";
        public const string NguiAtlas = "SortAtlas";
        public const string NguiPanel = "SortPanel";
        public const string Audio = "audioCache";
    };

    // for sorting the asset-cache
    public struct aAssetSet
    {
        public string url;
        public string sort;
        /// <summary>
        /// Each asset adds 100 * loadWeight to the prefetcher's total steps, so weight sets that
        /// asset's share of the progress bar.
        /// </summary>
        public int loadWeight; // ratio 1~100

        // assigned in the client initial phase
        public aAssetSet(string u, string s, int weight)
        {
            url = u;
            sort = s;
            loadWeight = weight;
        }
    };

    /// <summary>
    /// Shared queue that LoadPrerequisites and the nguiLoader processing both add to; it is copied
    /// into a prefetcher and then emptied.
    /// </summary>
    private static List<aAssetSet> PreLoadAssets = new List<aAssetSet>();

    private static bool _done = false;      // Load 完成.

    /// <summary>
    /// Becomes true once a prefetcher reports done, and is cleared only by LoadPrerequisites with
    /// reset true.
    /// </summary>
    public static bool done
    {
        get
        {
            return _done;
        }
    }

    /// <summary>
    /// Set when a load run starts, so a second call made before done is ignored until reset clears
    /// it.
    /// </summary>
    private static bool _init = false;      // Load initial.

    /// <summary>
    /// Never reset, so the nguiLoader bundle is queued at most once per process, even across calls
    /// with reset true.
    /// </summary>
    private static bool _loadNguiLoader = false;

    /// <summary>
    /// The handler of the run in progress; it is dropped after the done message is forwarded.
    /// </summary>
    private static aLoadPrerequisitesHandler loadPrerequisitesHandler = null;
    public static void LoadPrerequisites(aLoadPrerequisitesHandler handler, int loadCount)
    {
        // Same as the three-argument form with reset false.
        LoadPrerequisites(handler, loadCount, false);
    }

    public static void LoadPrerequisites(aLoadPrerequisitesHandler handler, int loadCount, bool reset)
    {
        // Reset clears only the two flags; the cache dictionary and any URLs still in
        // PreLoadAssets are kept for the new run.
        if (reset)
        {
            _done = false;
            _init = false;
        }

        // A finished run answers at once, calling the new handler with done and starting no
        // prefetcher.
        if (_done)
        {
            loadPrerequisitesHandler = handler;
            loadPrerequisitesHandler(HandlerMsg.done, null, string.Empty);
            return;
        }

        // A run is already going: the call is logged and dropped, and its handler is neither
        // stored nor called.
        if (_init)
        {
            Debug.LogError("AssetCacher::LoadPrerequisites: ");
            return;
        }
        _init = true;

        // 設定必須預先 load 的 asset 列表.
        loadPrerequisitesHandler = handler;

        // 指定必須預先使用到的NGUI元件表
        aAssetSet pss;
        if (!_loadNguiLoader)
        {
            // For example, with guiPath "gui/" the queued URL is "gui/_gui/nguiLoader_gui", with
            // sort "nguiLoader" and weight 100.
            if (UjApplicationSetting.IsLoadFromAssetBundle)
            {
                string dataUrl = AssetbundlePath.guiPath + "_gui" + Path.AltDirectorySeparatorChar + "nguiLoader_gui";
                pss = new aAssetSet(dataUrl, "nguiLoader", 100);
                PreLoadAssets.Add(pss);
                _loadNguiLoader = true;
            }
        }

        // 開始 load.
        aPreFetcher prefetcher = new aPreFetcher(PreLoadAssets, LoadingPrerequisitesProgressHandler, loadCount);
        // The prefetcher's constructor copies the list, so clearing here leaves its queue intact
        // and empties the shared list for the next run.
        PreLoadAssets.Clear();
    }

    /// <summary>
    /// Relays every prefetcher message to the caller's handler and records completion in the static
    /// _done flag before forwarding.
    /// </summary>
    private static void LoadingPrerequisitesProgressHandler(HandlerMsg msg, object data, string loadUrl)
    {
        if (msg == HandlerMsg.done)
        {
            Debug.Log(string.Format("AssetCacher::LoadingPrerequisitesProgressHandler: Done!"));
            _done = true;
        }
        else if (msg == HandlerMsg.updateProgress)
        {
        }

        if (loadPrerequisitesHandler != null)
        {
            loadPrerequisitesHandler(msg, data, loadUrl);
            // After done has been forwarded the handler is dropped, so a later run must supply its
            // own.
            if (_done && msg == HandlerMsg.done)
                loadPrerequisitesHandler = null;
        }
    }

    // cache and return an object from assetDb
    public static void AddFetcherToCache(ref abFetcher fetcher, string sort)
    {
        // A fetcher without a bundle is returned as is: nothing is cached and unload is not
        // called.
        if(fetcher.assetBundle == null)
        {
            Debug.LogWarning(string.Format("AssetCacher::AddFetcherToCache: {0}, assetBundle is null.", fetcher.abFile));
            return;
        }

        // Decides whether the bundle's own objects go into the cache; nguiLoader and font bundles
        // skip this step.
        bool bAddConut = true;

        // The nguiLoader bundle only lists other assets: each font, atlas and panel path is
        // prefixed with gDefines.NguiFilePart and queued with weight 100, in that order.
        if (sort.Equals("nguiLoader"))
        {
            // NGUI Font/Atlas/Panels need to be added 1st, prior to all UiGui Assets.
            UjAbNguiLoader assetData = fetcher.assetBundle.Load("nguiLoader") as UjAbNguiLoader;
            if (assetData != null)
            {
                aAssetSet pss;

                foreach (string fontUrl in assetData.fontLoadList)
                {
                    pss = new aAssetSet(gDefines.NguiFilePart + fontUrl, CacheSort.NguiFont, 100);
                    PreLoadAssets.Add(pss);
                }
                foreach (string AtlasUrl in assetData.atlasLoadList)
                {
                    pss = new aAssetSet(gDefines.NguiFilePart + AtlasUrl, CacheSort.NguiAtlas, 100);
                    PreLoadAssets.Add(pss);
                }

                foreach (string panelUrl in assetData.panelLoadList)
                {
                    pss = new aAssetSet(gDefines.NguiFilePart + panelUrl, CacheSort.NguiPanel, 100);
                    PreLoadAssets.Add(pss);
                }
            }
            else
            {
                Debug.LogError("aPreFetcher::AddFetcherToCache: nguiLoader is null! url=" + fetcher.url);
            }
            bAddConut = false;
        }
        else if (sort == CacheSort.NguiFont)
        {
            bAddConut = false;
        }

        // LoadAll and then mainAsset; if mainAsset is among the LoadAll results, its second
        // addToCache finds the key and returns false.
        if (bAddConut)
        {
            // 執行新增流程.
            UnityEngine.Object[] objs = fetcher.assetBundle.LoadAll();
            foreach (UnityEngine.Object obj in objs)
            {
                addToCache(obj, sort);
            }
            if (fetcher.assetBundle.mainAsset != null)
            {
                UnityEngine.Object mainObj = fetcher.assetBundle.mainAsset;
                addToCache(mainObj, sort);
            }
        }

        // Every path past the null check unloads the fetcher, including nguiLoader and font
        // bundles.
        fetcher.unload();
    }

    // Add Cache
    public static bool addToCache(UnityEngine.Object obj, string sort)
    {
        // The key stays empty unless the object is a panel GameObject carrying a UIPanel or any
        // Audio object; an empty key stores nothing yet still returns true. Example: an Audio
        // object named "click" gets the key "audioCache/click".
        string key = string.Empty;

        if(sort.Equals(CacheSort.NguiAtlas))
        {
            // The check compares exact types, so only objects whose type is exactly GameObject
            // pass.
            if(obj.GetType() == typeof(GameObject))
            {
                GameObject go = obj as GameObject;
                UIAtlas atlas = go.GetComponent<UIAtlas>();
                if(atlas != null)
                {
                }
            }
        }
        else if(sort.Equals(CacheSort.NguiPanel))
        {
            if(obj.GetType() == typeof(GameObject))
            {
                GameObject go = obj as GameObject;
                UIPanel panel = go.GetComponent<UIPanel>();
                if(panel != null)
                {
                    key = string.Format("{0}/{1}", sort, obj.name);
                }
            }
        }
        else if(sort.Equals(CacheSort.Audio))
        {
            key = string.Format("{0}/{1}", sort, obj.name);
        }
        else
        {
            // Any other sort is logged and nothing is cached.
            Debug.LogWarning(string.Format("{0}, {1}, {2}", sort, obj.GetType(), obj.name));
            // don't use AssetCacher to cache:
            //  UITexture
            //  UISprite
        }

        if (key.Length > 0)
        {
            // On a duplicate key the first object is kept and false is returned; the warning is
            // logged only once for each type and key pair.
            if (_cache.ContainsKey(key))
            {
                string dupKey = string.Format("{0}, {1}", obj.GetType(), key);
                if (!_duplicateWarningSet.Contains(dupKey))
                {
                    _duplicateWarningSet.Add(dupKey);
                    Debug.LogWarning(string.Format("AssetCacher::addToCache: duplicate {0}", dupKey));
                }
                return false;
            }

            _cache.Add(key, obj);
        }

        return true;
    }

    /// <summary>
    /// Removes every key that contains sort anywhere, including inside the object name part. Keys
    /// are gathered first because removing entries while enumerating a Dictionary throws
    /// InvalidOperationException.
    /// </summary>
    public static void ReleaseCache(string sort)
    {
        List<string> debugKeys = new List<string>();
        foreach (KeyValuePair<string, UnityEngine.Object> kv in _cache)
        {
            if(kv.Key.Contains(sort))
            {
                debugKeys.Add(kv.Key);
            }
        }

        for (int i = 0; i < debugKeys.Count; ++i)
        {
            _cache.Remove(debugKeys[i]);
        }
    }

    /// <summary>
    /// On a cache miss it falls back to Resources.Load(objName), which ignores sort and returns
    /// null when nothing is found.
    /// </summary>
    public static UnityEngine.Object FindObject(string objName, string sort)
    {
        string key = string.Format("{0}/{1}", sort, objName);
        if (_cache.ContainsKey(key))
        {
            return _cache[key];
        }
        else
        {
            // 发生 资源加载失败, 可能 AssetBundle 中的 object.name 与访求使用不一致 !
            //  1. 项目开发期: 转换成 Asset-Bundle 档之前, 要先 Resources.UnloadUnusedAssets() 资源释放干净, 要不那些资源物件引用是不释放的.
            //  2. 项目开数后: 检查有问题的每个资源 是否都有依赖 (如: 材质没有美化文件), 单独打包 (如: Kyoko_01.TGA)
            Debug.LogWarning(string.Format("AssetCacher::FindObject: Resources.Load {0}", objName));
            return Resources.Load(objName);
        }
    }

    /// <summary>
    /// Uses the same "sort/name" key as FindObject but has no fallback, returning null on a miss.
    /// </summary>
    public static UnityEngine.Object FindObjectInCache(string objName, string sort)
    {
        string key = string.Format("{0}/{1}", sort, objName);
        if (_cache.ContainsKey(key))
        {
            return _cache[key];
        }
        return null;
    }

    /// <summary>
    /// Returns the text after the last '/'; with no slash LastIndexOf gives -1, so the whole string
    /// comes back. Example: "a/b/c_gui" gives "c_gui". A null url throws on Equals.
    /// </summary>
    public static string getUrlName(string url)
    {
        if (!url.Equals(string.Empty))
        {
            return url.Substring(url.LastIndexOf("/") + 1, url.Length - url.LastIndexOf("/") - 1);
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// A polling loader: each registered callback tick starts downloads, caches finished bundles in
    /// list order and reports progress until it unregisters itself.
    /// </summary>
    private class aPreFetcher
    {
        private aLoadPrerequisitesHandler _LoadPrerequisitesHandler;
        /// <summary>
        /// Holds the sum of 100 * loadWeight over all queued assets and is the divisor of
        /// _progress.
        /// </summary>
        private float _progress_total_step;    // 全部流程共有幾步.
        private float _progress_cur_step;      // 進度. (已全部完成的步數)
        private float _progress;               // 進度 %.

        private float _progress_async_total;
        private float _progress_async_cur;
        private float _progress_async;

        private DateTime _download_spend;
        /// <summary>
        /// An instance flag, separate from the static one, that makes any tick arriving after
        /// completion return at once.
        /// </summary>
        private bool _done;

        public aPreFetcher(List<aAssetSet> assets, aLoadPrerequisitesHandler handler, int loadCount)
        {
            _loadCount = loadCount;
            _loadContents = new List<aAssetSet>(assets);
            _LoadPrerequisitesHandler = handler;
            // The static _ID counter gives each prefetcher its own invoke name, so unregistering
            // one does not remove another.
            _regInvokeName = "AssetCacher/aPreFetcher/cbUntilDone_" + _ID;
            Main.Instance.IkRegInvoke(new Mars.NetLibBehaviour.RegInvokeData(_regInvokeName, 0.05f, cbUntilDone));
            for (int ii = 0; ii < _loadContents.Count; ++ii)
            {
                // Example: weights 100 and 50 give a total of 10000 + 5000 = 15000.
                _progress_total_step += 100f * _loadContents[ii].loadWeight;
            }
            ++_ID;
        }

        private static int _ID = 1;
        private const string InvokeKey = "AssetCacher/aPreFetcher/cbUntilDone";
        private string _regInvokeName = string.Empty;
        private int _loadCount = 1; // 同時並行加載資源的數量
        private int _curIdx;     // 指向即將加载資源的idx, 指向的內容不一定還沒開始

        /// <summary>
        /// In-flight fetchers keyed by the whole aAssetSet value; two equal entries in the list
        /// would make Dictionary.Add throw ArgumentException.
        /// </summary>
        private Dictionary<aAssetSet, abFetcher> _fetchId = new Dictionary<aAssetSet, abFetcher>();
        private aAssetSet _curAssetSet;
        private List<aAssetSet> _loadContents;
        /// <summary>
        /// Sets already cached; entries are skipped on later ticks so each bundle is cached once.
        /// </summary>
        private List<aAssetSet> fetchFini = new List<aAssetSet>();

        private void cbUntilDone( object args )
        {
            if (_done)
                return;

            bool loadAllDone = false;
            int ii;

            // Tops up to loadCount downloads, for example starting two more when loadCount is 3
            // and one is in flight. With loadCount 0 the loop never runs, so nothing starts and
            // done is never sent.
            if (_fetchId.Count < _loadCount)
            {
                for (ii = 0; ii < (_loadCount - _fetchId.Count); ++ii)
                {
                    // loadAllDone is set only when the top-up reaches the end of the list; on a
                    // tick where all slots are full it stays false and completion is seen on a
                    // later tick. An empty list reports done on the first tick.
                    if (_curIdx >= _loadContents.Count)
                    {
                        loadAllDone = true;
                        break;
                    }

                    // 加载开始..
                    _fetchId.Add(_loadContents[_curIdx], new abFetcher(_loadContents[_curIdx].url));
                    ++_curIdx;
                }
            }

            // check load all
            if (loadAllDone && _fetchId.Count == 0)
            {
                // done success.
                if (_LoadPrerequisitesHandler != null)
                {
                    _LoadPrerequisitesHandler(HandlerMsg.done, null, string.Empty);
                    _LoadPrerequisitesHandler = null;
                }
                // Unregistering stops further ticks, and _done guards against a tick that has
                // already been queued.
                Main.Instance.IkUnRegInvoke(_regInvokeName);
                _done = true;
                return;
            }
            
            #region update progress
            abFetcher currAbLoadIdx = null;
            // Walks in list order and stops at the first asset that has not started or is not
            // ready, so bundles are cached in list order even if a later one finishes first.
            // currAbLoadIdx ends as the last fetcher examined.
            foreach (aAssetSet set in _loadContents)
            {
                if (fetchFini.Contains(set))
                {
                    continue;
                }
                if (!_fetchId.ContainsKey(set))
                {
                    break;
                }

                currAbLoadIdx = _fetchId[set];

                if (!currAbLoadIdx.IsReady)
                {
                    break;
                }

                if (currAbLoadIdx.IsReady && !fetchFini.Contains(set))
                {
                    // done 1.
                    bool add = true;
                    AddFetcherToCache(ref currAbLoadIdx, set.sort);

                    // 取消添加加载缓存：为了切换内存时，资源由保留转变为释放，因为不会缓存
                    if (add)
                    {
                        // cache & services are done
                        // add done loading step of sum.
                        _progress_cur_step = 0f;
                        // Progress counts every asset started so far, not only finished ones.
                        // Example: three assets of weight 100, loadCount 2, first one cached:
                        // _curIdx is 2, giving 20000 out of 30000.
                        for (ii = 0; ii < _curIdx; ++ii)
                        {
                            _progress_cur_step += 100f * _loadContents[ii].loadWeight;
                        }

                        fetchFini.Add(set);
                        _fetchId.Remove(set);
                    }
                    else
                    {
                        // cache is NOT done 
                        _progress_cur_step = 0f;
                        for (ii = 0; ii < _curIdx; ++ii)
                        {
                            _progress_cur_step += 100f * _loadContents[ii].loadWeight;
                        }

                        _progress_async = _progress_async_cur / _progress_async_total;
                        _progress_async = Mathf.Clamp(_progress_async, _progress_async, 1f);
                        _progress_cur_step += _progress_async * _loadContents[_curIdx].loadWeight * 90f +
                                                  _loadContents[_curIdx].loadWeight * 10f;
                    }
                }
            }

            // 計算可笑出來的百分比.
            _progress = _progress_cur_step / _progress_total_step;
            _progress = Mathf.Clamp(_progress, _progress, 1f);

            if( _LoadPrerequisitesHandler != null)
            {
                // The reported URL is that of the last fetcher examined in the walk, or empty when
                // the walk examined none.
                if(currAbLoadIdx != null)
                {
                    _LoadPrerequisitesHandler(HandlerMsg.updateProgress, _progress, currAbLoadIdx.url);
                }
                else
                {
                    _LoadPrerequisitesHandler(HandlerMsg.updateProgress, _progress, string.Empty);
                }
            }
            #endregion

        }
    }

    private static Dictionary<string, UnityEngine.Object> _cache = new Dictionary<string, UnityEngine.Object>();
    private static HashSet<string> _duplicateWarningSet = new HashSet<string>();
}
