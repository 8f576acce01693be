/*
 * Keeps a static registry of watchers that sample runtime data and publish it into WatchType
 * values for the debug console. init must run before addWatcher or tick, because it creates both
 * lists and registers the six built-in watchers, and it does this only once. addWatcher sorts each
 * watcher by IsJustShowInConsole. tick runs every frame and updates the always-on list on each
 * call. It updates the console-only list just while the console is in WatchVars mode, so the
 * costlier samplers stay idle otherwise. Each watcher throttles itself by time or frame count.
 */
namespace EldaTor
{
	using UnityEngine;
	using System.Collections.Generic;

    /// <summary>
	/// GUI上で動的データを表示するためのクラス
	/// </summary>
    /// 
    /// ## 使い方
    /// 1. DebugWatcherMgr.addWatcherでデータ監視対処クラスを追加する
    /// 2. DebugWatcherMgr.tick()毎フレーム呼び出す
    /// 3. DebugConsoleBaseBehaviour.DebugConsoleのストアでWatchVarsを表示する
    public class DebugWatcherMgr
    {
		/// <summary>
		/// Stops repeated init calls from recreating the lists and registering the built-in
		/// watchers twice.
		/// </summary>
		private static bool st_is_initialized = false;

		/// <summary>
		/// Holds watchers updated only while the console shows WatchVars. st_watchers holds those
		/// updated on every tick.
		/// </summary>
		private static List<WatcherBase> st_watchers_in_console;
        private static List<WatcherBase> st_watchers;

		static public void init()
        {   
            if (!st_is_initialized)
            {
                st_is_initialized = true;

				st_watchers_in_console = new List<WatcherBase>();
				st_watchers = new List<WatcherBase>();

				addWatcher(new WatchFramesPerSecond());
				addWatcher(new WatchMemAlloc());
				addWatcher(new WatchDetectLeaks());
				addWatcher(new WatchApplicationStats());
				addWatcher(new WatchUIRoot());
                addWatcher(new WatchCaching());
            }
        }

		static public void addWatcher(WatcherBase watcher)
		{
			// The base class returns true, so only watchers that override it to return false go to
			// the always-updated list. In the built-in set these are the FPS and UI root watchers.
			if(watcher.IsJustShowInConsole()){
				st_watchers_in_console.Add(watcher);
			}else{
            	st_watchers.Add(watcher);
            }
		}

        static public void tick()
        {
			foreach (WatcherBase watcher in st_watchers)
            {
                watcher.update();
            }

			if(DebugConsoleBaseBehaviour.DisplayMode == DebugConsoleBaseBehaviour.Mode.WatchVars)
			{
				foreach(WatcherBase watcher in st_watchers_in_console)
				{
					watcher.update();
				}
			}
        }

		/// <summary>
		/// Reads the string formatted by WatchFramesPerSecond. It stays null until that watcher has
		/// updated at least once.
		/// </summary>
		public static string fps { get { return WatchFramesPerSecond.fps; } }

        
        private class WatchFramesPerSecond : WatcherBase
        {
            /// <summary>
            /// Holds the realtimeSinceStartup reading from the previous update. Real time is used,
            /// so the measurement ignores Time.timeScale.
            /// </summary>
            private float _lastSample;
            private float _timeleft;
            private int _frames;
            
            /// <summary>
            /// The length of the averaging window in seconds. _timeleft counts down from this
            /// value.
            /// </summary>
            private float _updateInterval = 1f;
            private float _fps = 15f;
			private static string st_fps;

            public static string fps { get { return st_fps; } }

            private float _accum = 0f;

            //============
            /// 更新
            public override void update()
            {
                // _timeleft starts at 0, so the first update closes a window at once. After that,
                // each window lasts about one second of real time.
                _frames++;
                float our_sample = Time.realtimeSinceStartup;
                float our_deltaTime = our_sample - _lastSample;
                _lastSample = our_sample;

                _timeleft -= our_deltaTime;
                // Sums the instantaneous rate of each frame. The result is the mean of per-frame
                // fps, not frames divided by elapsed time. For frames of 0.02, 0.02 and 0.04 s,
                // the sum is 50+50+25=125, and 125/3 gives 41.7.
                _accum += 1f / our_deltaTime;

                if (_timeleft <= 0f)
                {
                    _fps = _accum / _frames;
					// The "00.0" format pads to two integer digits and one decimal, so 9.46
					// becomes "09.5".
					st_fps = string.Format("{0:00.0}", _fps);

                    _timeleft = _updateInterval;
                    _accum = 0f;
                    _frames = 0;
                }
            }

			/// <summary>
			/// Returning false keeps this watcher in the always-updated list, so the FPS overlay
			/// drawn by GameProcMgrBase stays current with the console closed.
			/// </summary>
			public override bool IsJustShowInConsole(){return false;}
        }

        /// <summary>
        /// Console-only watcher that samples managed memory about every 3 seconds of scaled game
        /// time and publishes the values in KB.
        /// </summary>
        private class WatchMemAlloc : WatcherBase
        {
            private float lastTime_ = 0;

            private int lastCollectNum_ = 0;
            private int allocRate_ = 0;
            private int lastAllocMemory_ = 0;
            private int allocMem_ = 0;
            private int peakAlloc_ = 0;

			private WatchType<uint> watchUsedHeapSize_ = new WatchType<uint>("7.Profiler usedHeapSize", 0);
			private WatchType<int> watchAllocated_ = new WatchType<int>("7.MemAlloc.Currently allocated(KB)", 0);
			private WatchType<int> watchPeak_ = new WatchType<int>("7.MemAlloc.Peak allocated(KB)", 0);
			private WatchType<int> watchLastAllocationRate_ = new WatchType<int>("7.MemAlloc.Allocation rate(KB)", 0);
			private WatchType<int> watchLastCollect_ = new WatchType<int>("7.MemAlloc.Last collect", 0);

            // 更新
            public override void update()
            {
                // 每3秒检查一次
                if (Time.time - lastTime_ > 3)
                {
                    lastTime_ = Time.time;
                    // The count of generation-0 collections since start. It is cumulative, not a
                    // per-interval figure.
                    lastCollectNum_ = System.GC.CollectionCount(0);
                    // Reads the managed heap size in bytes without forcing a collection, then
                    // casts it to int.
                    allocMem_ = (int)System.GC.GetTotalMemory(false);
                    peakAlloc_ = allocMem_ > peakAlloc_ ? allocMem_ : peakAlloc_;
                    int deltaMemory = allocMem_ - lastAllocMemory_;
                    lastAllocMemory_ = allocMem_;
                    // A drop in memory, usually after a collection, keeps the previous rate. The
                    // new baseline is still stored. For example, going from 10 MB to 12 MB gives a
                    // rate of 2 MB. Then going from 12 MB to 5 MB leaves the rate at 2 MB, and 5
                    // MB becomes the baseline.
                    if (deltaMemory >= 0)
                    {
                        allocRate_ = deltaMemory;
                    }
                    
                    // Integer division truncates to whole KB, so 1500 bytes shows as 1.
                    watchAllocated_.Value = allocMem_ / 1024;
                    watchPeak_.Value = peakAlloc_ / 1024;
                    watchLastAllocationRate_.Value = allocRate_ / 1024;
                    watchLastCollect_.Value = lastCollectNum_;

                    watchUsedHeapSize_.Value = UnityEngine.Profiler.usedHeapSize;
                }
            }
        }

        /// <summary>
        /// Console-only watcher that counts the loaded instances of each Unity object type every 10
        /// seconds. A steady rise in a count suggests objects that are never released.
        /// Resources.FindObjectsOfTypeAll also returns assets and hidden objects, and it is costly,
        /// which is why it is throttled.
        /// </summary>
        private class WatchDetectLeaks : WatcherBase
        {
            private float lastTime_ = 0;

	        private WatchType<int> watchDetectLeakAll_ = new WatchType<int>("6.DetectLeaks.All", 0);
	        private WatchType<int> watchDetectLeakTexture_ = new WatchType<int>("6.DetectLeaks.Texture", 0);
	        private WatchType<int> watchDetectLeakMeshe_ = new WatchType<int>("6.DetectLeaks.Mesh", 0);
	        private WatchType<int> watchDetectLeakMaterial_ = new WatchType<int>("6.DetectLeaks.Material", 0);
	        private WatchType<int> watchDetectLeakGameObject_ = new WatchType<int>("6.DetectLeaks.GameObject", 0);
	        private WatchType<int> watchDetectLeakComponent_ = new WatchType<int>("6.DetectLeaks.Component", 0);
	        private WatchType<int> watchDetectLeakAudioClip_ = new WatchType<int>("6.DetectLeaks.AudioClip", 0);

            public override void update()
            {
                // 每10秒检查一次
                if (Time.time - lastTime_ > 10)
                {
                    lastTime_ = Time.time;
                    // With no using System in this file, Object here is UnityEngine.Object. The
                    // "All" value therefore counts every loaded Unity object, including those in
                    // the other categories.
                    watchDetectLeakAll_.Value = Resources.FindObjectsOfTypeAll(typeof(Object)).Length;
                    watchDetectLeakTexture_.Value = Resources.FindObjectsOfTypeAll(typeof(Texture)).Length;
                    watchDetectLeakMeshe_.Value = Resources.FindObjectsOfTypeAll(typeof(Mesh)).Length;
                    watchDetectLeakMaterial_.Value = Resources.FindObjectsOfTypeAll(typeof(Material)).Length;
                    watchDetectLeakGameObject_.Value = Resources.FindObjectsOfTypeAll(typeof(GameObject)).Length;
                    watchDetectLeakComponent_.Value = Resources.FindObjectsOfTypeAll(typeof(Component)).Length;
                    watchDetectLeakAudioClip_.Value = Resources.FindObjectsOfTypeAll(typeof(AudioClip)).Length;
                }
            }
        }

        /// <summary>
        /// Console-only watcher that refreshes build mode, the current proc ID, and the main
        /// camera's name and rendering path every 30 frames.
        /// </summary>
        private class WatchApplicationStats : WatcherBase
        {
			private float lastFrameCount_ = 0;

            private WatchType<string> watchBuildConfig_ = new WatchType<string>("1.Build Conf", string.Empty);
            private WatchType<string> watchRenderPath_ = new WatchType<string>("1.Render Path", string.Empty);
            private WatchType<string> watchProcID_ = new WatchType<string>("1.eProcID", string.Empty);
	        private WatchType<string> watchCameraName_ = new WatchType<string>("1.Camera Name", string.Empty);

			// 更新
            public override void update()
            {
                // 30帧检查一次
				if (Time.frameCount - lastFrameCount_ >= 30)
                {
                    lastFrameCount_ = Time.frameCount;
                    watchBuildConfig_.Value = gDefines.GameMode == gDefines.eGameMode.Develop ? "Develop" : "Game";
                    // Depends on MainBaseBehaviour.procMgr being set before the console is opened
                    // in WatchVars mode.
                    watchProcID_.Value = MainBaseBehaviour.procMgr.getCurProcID().ToString();

                    // Camera.main is null when no enabled camera is tagged MainCamera. In that
                    // case both fields show "UnKnown!".
                    if (null != Camera.main)
                    {
                        watchCameraName_.Value = Camera.main.name;
                        watchRenderPath_.Value = Camera.main.actualRenderingPath.ToString();
                    }
                    else
                    {
                        watchCameraName_.Value = "UnKnown!";
                        watchRenderPath_.Value = "UnKnown!";
                    }
                }
            }
        }

        /// <summary>
        /// Watches the 2D GUI root's scale, its camera's clip planes and the z position of one
        /// panel, and rebuilds each string only when the value changes.
        /// </summary>
        private class WatchUIRoot : WatcherBase
        {
			private Vector3 _rootScale =  new Vector3(0f, 0f, 0f);
			private float _cameraNear;
			private float _cameraFar;
			private float _objPositionZ;
			private int _screenH;
			
			/// <summary>
			/// These field initializers run GameObject.Find during construction, which happens
			/// inside init. Both paths must therefore exist when init is called, or init throws.
			/// </summary>
			private Transform _guiRoot = GameObject.Find("_GameEntry/2dGUIRoot").transform;
			private Camera _camera = GameObject.Find("_GameEntry/2dGUIRoot/2dGUI_Camera").GetComponent<Camera>();
			private Transform _gameObject;
			private string _outputScale = string.Empty;
			private string _outputNearFar = string.Empty;
			private string _outputPositionZ = string.Empty;
			
			private WatchType<string> _outputScaleWr = new WatchType<string>("8.2dGUIRoot scale", string.Empty);
			private WatchType<string> _outputNearFarWr = new WatchType<string>("8.2dGUI_Camera near/far", string.Empty);
			private WatchType<string> _outputPositionZWr = new WatchType<string>("8.GameObject positionZ", string.Empty);
			
            public override void update()
            {
				try
				{
					if(_screenH != Screen.height)
					{
						_screenH = Screen.height;
					}
					
					// Scales are stored multiplied by 1000, so a localScale of 0.0025 appears as
					// 2.5 in the compare and in the output. Mathf.Approximately avoids rebuilding
					// the string every frame because of float noise.
					if(!Mathf.Approximately(_rootScale.x, _guiRoot.localScale.x*1000f) 
						|| !Mathf.Approximately(_rootScale.y, _guiRoot.localScale.y*1000f)
						|| !Mathf.Approximately(_rootScale.z, _guiRoot.localScale.z*1000f))
					{
						_outputScale = "[2dGUIRoot.localScale]" + (_guiRoot.localScale*1000f);
						_outputScaleWr.Value = _outputScale;
						_rootScale.Set(_guiRoot.localScale.x*1000f, _guiRoot.localScale.y*1000f, _guiRoot.localScale.z*1000f);
					}
					
					if(!Mathf.Approximately(_cameraNear, _camera.nearClipPlane)
						|| !Mathf.Approximately(_cameraFar, _camera.farClipPlane))
					{
						_outputNearFar = "[2dGUI_Camera] near:" + _camera.nearClipPlane + "far:" + _camera.farClipPlane;
						_outputNearFarWr.Value = _outputNearFar;
						_cameraNear = _camera.nearClipPlane;
						_cameraFar = _camera.farClipPlane;
					}
					
					// Looks up the panel by its full path each frame. Once it has been found, the
					// last transform is kept, and Unity's overloaded null check below skips it
					// after it is destroyed.
					if(GameObject.Find("_GameEntry/2dGUIRoot/2dGUI_Camera/2dGUI_Anchor-Center/Panel_Advertise(Clone)") != null)
					{
						_gameObject = GameObject.Find("_GameEntry/2dGUIRoot/2dGUI_Camera/2dGUI_Anchor-Center/Panel_Advertise(Clone)").transform;					
					}
					
					if(_gameObject != null)
					{
						if(!Mathf.Approximately(_objPositionZ, _gameObject.localPosition.z))
						{
							_outputPositionZ = "[Panel_Advertise(Clone)]" + _gameObject.localPosition.z;
							_outputPositionZWr.Value = _outputPositionZ;
							_objPositionZ = _gameObject.localPosition.z;
						}
					}
				} catch(System.Exception e) {
					Debug.LogError(e);
				}
            }
			
			public override bool IsJustShowInConsole(){return false;}
        }

        /// Applicationキャッシュの情報
        private class WatchCaching : WatcherBase
        {
			private int lastFrameCount_ = 0;

			private WatchType<int>  _watchEnabled  = new WatchType<int>("Caching/enabled",0);
			private WatchType<int>  _watchReady  = new WatchType<int>("Caching/ready",0);
			private WatchType<long>  _spaceOccupied  = new WatchType<long>("Caching/spaceOccupied",0);
			private WatchType<long>  _spaceFree  = new WatchType<long>("Caching/spaceFree",0);

			// 更新
            public override void update()
            {
                // 75フレーム毎に情報を取得して、情報ウィンドウに出力
				if (Time.frameCount - lastFrameCount_ >= 75)
                {
                    lastFrameCount_ = Time.frameCount;

					_watchEnabled.Value = Caching.enabled ? 1 : 0;
					_watchReady.Value   = Caching.ready   ? 1 : 0;
					_spaceOccupied.Value = Caching.spaceOccupied;
					_spaceFree.Value     = Caching.spaceFree;
                }
            }
        }

		//============
		/// 監視対処クラスの基本クラス
		public abstract class WatcherBase
		{
			public abstract void update();
			/// <summary>
			/// Defaults to console-only, so a new watcher runs only while WatchVars is displayed
			/// unless it overrides this method.
			/// </summary>
			public virtual bool IsJustShowInConsole(){return true;}
		}

    }
}
