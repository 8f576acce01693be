/*
 * Runs the game's process objects (ProcBase), of which one is current at a time. A set of regular
 * procs is updated and drawn alongside the current one. Each switch request (direct, push or pop)
 * records its type, target ID and parameters, then starts the current proc's scene-out transition.
 * finishTransformSceneOut then carries out the real switch. A newly created proc is finished by
 * the Co_Check_Proc coroutine. This waits for bCreateFinish, shows the proc, calls
 * post_SwitchProcess and starts the scene-in. The host MonoBehaviour drives the perform_* methods,
 * which also draw the FPS and build-version overlay and pass window-size changes to the procs.
 */
namespace EldaTor
{
	using UnityEngine;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	
	/// <summary>
	/// 游戏流程管理器
	/// </summary>
	public abstract class GameProcMgrBase
	{
		//==============
		// スクリーン自作適切
		//==============================
		//! SetPerfectSize() 関数の参照
		public static bool _bScreenAdjust = false;
		
		//! 手動調整した
		public static float fManualHeightScale = 0f;
		
		//! システムで調整したターリエ
		public static int nCurrentManualHeight = 0;

		//============
		private bool _ShowGUI = true;
		
		//============
		private Dictionary<eProcID, ProcBase> _Procs = new Dictionary<eProcID, ProcBase>();
		/// <summary>
		/// A SortedList keeps the regular procs in ascending eProcID order for every update, GUI
		/// and resize pass.
		/// </summary>
		private SortedList<eProcID, ProcBase> _regularProcList = new SortedList<eProcID, ProcBase>();
		
		//============
		private MonoBehaviour _host;
		
		private eProcID _curProcID;
		private ProcBase _curProc;
		
		private Camera  _uiCamera;
		/// <summary>
		/// -1 selects every layer until perform_Awake copies the mask from the UI camera.
		/// </summary>
		private LayerMask _cameraEventReceiverMask = -1;

		//==============
		// Update版本情報の描画
		//==============================
		private bool            _showFPS;
		private GuiDrawHelper.aTextStyle _fpsStyle;
		private Rect           _fpsRect;
		
		private bool            _showBuildVersion;
		private GuiDrawHelper.aTextStyle _buildVersionStyle;
		private Rect           _buildVersionRect;
		
		/// Constructor
		public GameProcMgrBase(MonoBehaviour host)
		{
			_host = host;
			// reset
			fManualHeightScale = 0;
			_bScreenAdjust = false;
		}
		
		//============
		public bool showFPS
		{
			get 
			{
				return _showFPS;
			}
			set
			{
				// The rect is rebuilt only when the overlay is turned on, so turning it on always
				// uses the current screen size.
				_showFPS = value;
				if (_showFPS)
				{
					validate_fpsRect();
				}
			}
		}
		
		//============
		public bool showBuildVersion
		{
			get 
			{
				return _showBuildVersion;
			}
			set
			{
				_showBuildVersion = value;
				if (_showBuildVersion)
				{
					validate_buildVersionRect();
				}
			}
		}

		//============
		private void validate_fpsRect()
		{
			// A 70x32 box at the top-right corner. For a 1280-wide screen, it starts at x=1210.
			_fpsRect = new Rect(Screen.width - 70, 1, 70, 32);
		}
		
		//============
		private void validate_buildVersionRect()
		{
			// A 70x32 box at the bottom-right corner. For a 720-high screen, it starts at y=688.
			_buildVersionRect = new Rect(Screen.width - 70, Screen.height - 32, 70, 32);
		}
		
		//============
		public MonoBehaviour host
		{
			get
			{
				return _host;
			}
		}

		/// 現在のアクティブなプロセスを取得
		public ProcBase curProc
		{
			get 
			{
				return _curProc;
			}
		}
		
		/// 現アクティブなプロセスのIDの取得
		public eProcID curProcID
		{
			get 
			{
				return _curProcID;
			}
		}
		
		//============
		private eProcID _preProcID;
		public eProcID preProcID
		{
			get 
			{
				return _preProcID;
			}
		}
		
		//============
		private eProcID _nextProcID;
		public eProcID nextProcID
		{
			get 
			{
				return _nextProcID;
			}
		}
		
		//============
		public eProcID getCurProcID()
		{
			return this.curProcID;
		}
		
		
		//============
		public ProcBase getCurProc()
		{
			return this.curProc;
		}
		
		//============
		public ProcBase getProc(eProcID procID)
		{
			// Looks only at procs created by direct switches. Pushed procs and regular procs are
			// kept in other collections, and an unknown ID returns null.
			return _Procs.ContainsKey(procID) ? _Procs[procID] : null;
		}

		/// UI描画カメラ
		public Camera UICamera
		{
			get 
			{
				return _uiCamera;
			}
		}
		
		/// CircusCameraが使うeventReceiverMask
		public LayerMask cameraEventReceiverMask 
		{ 
			get
			{
				return _cameraEventReceiverMask;
			}
		}

		//==============
		// プロジェクトごとに、プロセスは個別に作成しました
		//==============================
		/// プロセスの作成
		/// StackでもRegularでもない
		protected ProcBase createProc(eProcID procID){ return V_createProc(procID); }
		protected abstract ProcBase V_createProc(eProcID procID);
		
		/// プロセスゲームの初期化後、シーンの初期化を実行する
		/// たとえば、プロセスゲーム初期化時に音楽を再生し、シーンで再生してください
		protected abstract void post_SwitchProcess(eProcID fromProcID, eProcID toProcID);
		
		//==============
		// Regularプロセス取得
		//==============================
		
		//============
		protected void AddRegularProc(eProcID procID, ProcBase proc)
		{
			// A duplicate ID is rejected with an error log, and the proc registered first is kept.
			if(_regularProcList.ContainsKey(procID)){
				Debug.LogError("NG!");
				return ;
			}
			_regularProcList.Add(procID, proc);
		}
		
		//============
		public ProcBase GetRegularProc(eProcID procID)
		{
			if(_regularProcList.ContainsKey(procID)){
				return _regularProcList[procID];
			}
			return null;
		}
		
		//============
		public T  GetRegularProcCalss<T>(eProcID procID)
		{
			if(_regularProcList.ContainsKey(procID)){
				// The cast goes through object so that any T compiles. A T that does not match the
				// stored proc throws InvalidCastException. An unknown ID returns default(T).
				return (T)(object)_regularProcList[procID];
			}
			return default(T);
		}

        //==============
        // プロセス追加リストを作成(すべての作成)
        //==============================
        
		//============
		public bool pushAndSwitchToProc(eProcID procID, ArrayList parList = null)
		{

			// プッシュタイプを設定
			_switchType = SwitchType.SWITCH_TYPE_PUSH;

			// 次のプロセスIDを保存
			_nextProcID = procID;
			
			// 次のプロセスで受けたパラメータを保存
			nextProcParList = parList;
			
			// シーンのオフを開始
			startTransformSceneOut();
			
			// Always returns true. Any failure occurs later, in reallyPushAndSwitchToProc, once
			// the scene-out has finished.
			return true;
		}
		
		//============
		public bool popAndSwitchToProc(ArrayList parList = null, bool bDoDestroy=false)
		{

			// ポップに設定
			_switchType = SwitchType.SWITCH_TYPE_POP;

			// Stackから次のプロセスIDを取り、保存
			_nextProcID = _StackProcs.Peek().procID;
			
			// 次のプロセスで受けたパラメータを保存
			nextProcParList = parList;

			// スタック内のプロセスの記録を破壊するか
			popSwitchFlag_DoDestroy = bDoDestroy;

			// シーンを開始オフ
			startTransformSceneOut();
			
			return true;
		}
		
		//============
		private bool reallyPushAndSwitchToProc(eProcID procID, ArrayList parList = null)
		{
			bool bNot_exist_in_pushMgr = false;

			if (curProc == null)
			{
				Debug.LogError("Error! no curProc but Use PushProc().");
				return false;
			}

			// 流れスタックに現在のプロセスを追加
			_StackProcs.Push(curProc);
			
			// 現在は隠されたプロセス
			_curProc.Hide();
			
			// ポストプロセスIDを保存
			_preProcID = _curProcID;
			
			// 現在のプロセスIDを次のプロセスIDに変更
			_curProcID = procID;
			
			ProcBase preProc = _curProc;
			
			// Procs entered by push are cached by ID. Pushing an ID that is already cached reuses
			// that instance: it skips creation and is shown directly below.
			if (!_ProcsInStackSystem.ContainsKey(procID))
			{
				// プロセスインスタンスの作成
				ProcBase procNew = createProc(procID);
				_curProc = procNew;
				
				if (procNew == null)
				{
					return false;
				}
				
				// プロセス開始処理関数の呼び出し
				procNew.Proc_Create(parList);
				// For a new proc, the coroutine started here reads nextProcParList, shows the proc
				// and starts the scene-in.
				Proc_CreateEnd();

				_ProcsInStackSystem.Add(procID, procNew);
				bNot_exist_in_pushMgr = true;
			}
			
			// curProcに新しく作成されたプロセスを割り当てる
			_curProc = _ProcsInStackSystem[procID];
			curProc.parentProc = preProc;
			
			// The early return hands the rest to Co_Check_Proc. Only the reused-instance path
			// shows the proc and starts the scene-in inline.
			if(bNot_exist_in_pushMgr)
			{
				return true;
			}

			if (parList != null)
			{
				_curProc.ReadParamater(parList);
			}

			// 画面の表示
			_curProc.InitSetting();
			_curProc.Show();
			
			post_SwitchProcess(_preProcID, _curProcID);
			startTransformSceneIn();
			
			return true;
		}
		
		//============
		private bool reallyPopAndSwitchToProc(ArrayList parList = null, bool bDoDestroy=false)
		{
			// Stackから次のプロセスIDを取り、保存
			ProcBase procNext = _StackProcs.Pop();
			eProcID nextProcID = procNext.procID;
			
			// 現在は隠されたプロセス
			_curProc.Hide();
			
			// When bDoDestroy is set, the proc being left is destroyed and removed from the cache,
			// so the next push of its ID creates a new instance.
			if (bDoDestroy)
			{
				_curProc.Proc_Destroy();
				_ProcsInStackSystem.Remove(_curProc.procID);
			}
			
			// ポストプロセスIDを保存
			_preProcID = _curProcID;
			
			// 現在のプロセスIDを次のプロセスIDに変更
			_curProcID = nextProcID;
			
			// 次のプロセスを現在のプロセスに変更
			_curProc = procNext;
			
			// The restored proc is not created again. It only receives the new parameters before
			// InitSetting and Show.
			if (parList != null)
			{
				_curProc.ReadParamater(parList);
			}

			// 画面の表示
			_curProc.InitSetting();
			_curProc.Show();
			
			// シーンの切替はプロセスごとの実装
			post_SwitchProcess(_preProcID, _curProcID);
			startTransformSceneIn();
			
			return true;
		}
		
		//============
		private bool reallySwitchToProc(eProcID procID, ArrayList parList = null)
		{
			// 未開のプロセスをインスタンス化して新規保存
			if (!_Procs.ContainsKey(procID))
			{
				ProcBase procNew = createProc(procID);
				if (procNew == null)
				{
					return false;
				}
				
				_Procs.Add(procID, procNew);
			}
			
			// 現行プロセスがある場合
			if (curProc != null)
			{
				// 同一プロセスへの切換えされる場合は、スルーする。
				if (_curProcID == procID)
				{
					return false;
				}
				// Music stops unless DefMusic maps the target ID to the track that is already
				// playing. In that case the music carries over into the next proc.
				if (!DefMusic.MusicOnProc.ContainsKey(procID) || AudioMgr.Instance.GetMusicName(AudioMgr.eMusic.music) != DefMusic.MusicOnProc[procID])
				{
					AudioMgr.Instance.StopMusic(AudioMgr.eMusic.music);
				}
				// 次のため現行プロセスの刪除
				_curProc.Proc_Destroy();
				
				// ストーリースタックマネージャー内のデータの削除
				if(_ProcsInStackSystem.ContainsKey(_curProc.procID))
				{
					_ProcsInStackSystem.Remove(_curProc.procID);
				}
			}

			// スタックを削除
			while (_StackProcs.Count != 0)
			{
				ProcBase tempProc = _StackProcs.Pop();
				tempProc.Proc_Destroy();
				
				// ストーリースタックマネージャー内のデータの削除
				if(_ProcsInStackSystem.ContainsKey(tempProc.procID))
				{
					_ProcsInStackSystem.Remove(tempProc.procID);
				}
			}
			_StackProcs.Clear();
			

			// ストーリースタックマネージャー内のプロセス
			foreach(KeyValuePair<eProcID,ProcBase > kvp in _ProcsInStackSystem)
			{
				ProcBase procto = kvp.Value;
				procto.Proc_Destroy();
			}
			_ProcsInStackSystem.Clear();
			
			// ポストプロセスIDを保存
			_preProcID = _curProcID;
			
			// 次のプロセスを作成したプロセスIDへ変更
			_curProcID = procID;
			
			// 作成された次のプロセスを現在のプロセスに変更
			_curProc = _Procs[procID];

			// 次のプロセス開始
			_curProc.Proc_Create(parList);
			
			// プロセス作成後のチェック開始
			Proc_CreateEnd();
			
			return true;
		}
		
		//============
		private SwitchType _switchType;
		private bool popSwitchFlag_DoDestroy=false;
		
		private enum SwitchType
		{
			SWITCH_TYPE_DIRECT = 0,
			SWITCH_TYPE_PUSH,
			SWITCH_TYPE_POP,
		}
		
		//============
		public void Proc_CreateEnd()
		{
			// The coroutine runs on Main.Instance, so that component must exist and be active for
			// a new proc to be shown.
			Main.Instance.StartCoroutine(Co_Check_Proc());
		}

		//============
		/// @brief プロセスが作成された後のチェック<br>
		private IEnumerator Co_Check_Proc()
		{	

			// --------------------------
			// プロセスのオープンは、原則同期操作が許可されています（非同期操作は許可されていません）。
			while (!_curProc.bCreateFinish) // プロセスは何らかの作業が完了したかどうか
			{
				yield return 0; // 作成完了まで待つ
			}

			if(null != nextProcParList){
				_curProc.ReadParamater( nextProcParList );
			}
			
			// --------------------------
			// 背景ダウンロードなどで遅れても大丈夫
			// 設置が終わったら、次のシーンをやめることを許可します
			_curProc.bBackgroundSettingFinish=true;
			_curProc.InitSetting();
			_curProc.Show();
			
			// --------------------------
			// /待つ
			while (!_curProc.bBackgroundSettingFinish)
			{
				yield return 0; // 背景設定完了まで待つ
			}
			
			
			// nextProcID still holds the target of this switch, so it matches _curProcID here.
			post_SwitchProcess(_preProcID, nextProcID);
			startTransformSceneIn();
		}
		
		//============
		public bool switchToProc(eProcID procID, ArrayList parList = null)
		{
			// 切り替え方法を設定する
			_switchType = SwitchType.SWITCH_TYPE_DIRECT;
			
			// 次のプロセスIDを保存する
			_nextProcID = procID;
			
			// 次のプロセスが受けたパラメータを保存する
			nextProcParList = parList;
			
			// シーン演出開始。
			// テストを省略して演出を開始し、
			// シーン演出終了で成否をテストする 
			startTransformSceneOut();
			
			// Always returns true. Whether the switch succeeds is decided only after the scene-out
			// has finished.
			return true;
		}
		
		//============
		public virtual void startTransformSceneOut()
		{
			// 現在のプロセスがない場合は即終了処理
			if (curProc == null)
			{
				finishTransformSceneOut();
			}
			else
			{
				// Nothing here calls finishTransformSceneOut, so the switch waits until that
				// method is invoked after the proc's out-transition.
				curProc.TransformSceneOut();
			}
		}
		
		//============
		protected ArrayList nextProcParList;
		
		
		//============
		public virtual void finishTransformSceneOut()
		{
			// 切り替え方法を設定する
			switch (_switchType)
			{
			case SwitchType.SWITCH_TYPE_DIRECT:
				// 真のプロセス間の切り替え処理関数
				reallySwitchToProc(nextProcID, nextProcParList);
				break;
			case SwitchType.SWITCH_TYPE_PUSH:
				// 真のプロセスの間にプッシュ関数を切り替える
				reallyPushAndSwitchToProc(nextProcID, nextProcParList);
				break;
			case SwitchType.SWITCH_TYPE_POP:
				// プロセス間の実際の切り替え関数
				reallyPopAndSwitchToProc(nextProcParList, popSwitchFlag_DoDestroy);
				break;
			}
		}
		
		//============
		public virtual void startTransformSceneIn()
		{
			// Requires a current proc. Every caller in this class sets one first.
			curProc.TransformSceneIn();
		}
		
		//============
		public virtual void finishTransformSceneIn()
		{
		}

		//============
		public void perform_Awake()
		{
			// The camera path must exist and carry a UICamera component, or perform_Awake throws.
			_uiCamera = GameObject.Find("_GameEntry/2dGUIRoot/2dGUI_Camera").GetComponent<Camera>();
			
			// CircusCameraが使うeventReceiverMask
			UICamera ui_camera = _uiCamera.GetComponent<UICamera>();
			_cameraEventReceiverMask = ui_camera.eventReceiverMask;
		}
		
		//============
		public void perform_Start()
		{
			showFPS = true;
			showBuildVersion = true;
			
			// The build-version label is hidden when the configured client build version equals
			// the installed build's version.
			if (gDefines.ClientBuildVer.Length > 0)
			{
				string ApkClientVer = UjBuildInfo.Version.ToString();
				if (gDefines.ClientBuildVer == ApkClientVer)
				{
					MainBaseBehaviour.procMgr.showBuildVersion = false;
				}
			}
		}
		
		//============
		public int perform_Update()
		{
			int retParam = 0;
			
			//============
			// onWindowSizeChange
			GameProcMgrBase.WindowSizeWatchdog.Instance.tick();
			
			// The debug keys work only in the editor or for GM users. Holding BackQuote with U
			// toggles the GUI and the UI camera. Holding BackQuote with 1 toggles both overlays.
			if (UjApplicationSetting.isEditor || gDefines.IsGM)
			{
				// GUIを表示/非表示にする
				if (Input.GetKey(KeyCode.BackQuote) && Input.GetKeyDown(KeyCode.U))
				{
					_ShowGUI = !_ShowGUI;
					_uiCamera.enabled = _ShowGUI;
					
					retParam = 1;
				}
				
				// Update version/FPS表示切替
				if (Input.GetKey(KeyCode.BackQuote) && Input.GetKeyDown(KeyCode.Alpha1))
				{
					showFPS = !showFPS;
					showBuildVersion = !showBuildVersion;
				}
			}
			
			retParam = V_perform_Update();
			
			// A nonzero result from V_perform_Update skips the update of the current proc and of
			// every regular proc for that frame.
			if (retParam == 0)
			{
				if (_curProc != null)
				{
					_curProc.onProcUpdate();
				}
				
				foreach (ProcBase proc in _regularProcList.Values)
				{
					proc.onProcUpdate();
				}
			}
			
			return retParam;
		}
		
		//============
		protected virtual int V_perform_Update()
		{
			return 0;
		}

		//============
		public void perform_OnGUI()
		{
			// With the GUI hidden, procs get no onProcGUI call and neither overlay is drawn.
			if (!_ShowGUI)
			{
				return;
			}

			if (_curProc != null)
			{
				_curProc.onProcGUI();
			}
			
			foreach (ProcBase proc in _regularProcList.Values)
			{
				proc.onProcGUI();
			}
			
			//==============
			// FPS描画
			if (_showFPS)
			{
				// The styles are built lazily on first draw and then reused.
				if (_fpsStyle == null)
				{
					_fpsStyle = new GuiDrawHelper.aTextStyle();
					_fpsStyle.fontSize = 24;
					_fpsStyle.fontStyle = FontStyle.Normal;
					_fpsStyle.fontColor = Color.yellow;
					_fpsStyle.fontAlignment = TextAnchor.UpperRight;
				}
				
				// Shows DebugWatcherMgr's FPS string, which is empty until DebugWatcherMgr.tick
				// has run.
				GuiDrawHelper.TextOut(_fpsRect, DebugWatcherMgr.fps, _fpsStyle);
			}
			
			//==============
			// Update Version描画
			if (_showBuildVersion)
			{
				if (_buildVersionStyle == null)
				{
					_buildVersionStyle = new GuiDrawHelper.aTextStyle();
					_buildVersionStyle.fontSize = 16;
					_buildVersionStyle.fontStyle = FontStyle.Normal;
					_buildVersionStyle.fontColor = Color.white;
					_buildVersionStyle.fontAlignment = TextAnchor.LowerRight;
				}

				GuiDrawHelper.TextOut(_buildVersionRect, string.Format("APK:{0} Bundle:{1}", AbVersionHolder.Apk_Version, AbVersionHolder.VerHolder_Version), _buildVersionStyle);
			}
		}
		
		//============
		public void perform_onWindowSizeChange()
		{
			// Notifies the direct-switch procs and the regular procs, and then recomputes the
			// visible overlay rects for the new screen size.
			foreach (ProcBase proc in _Procs.Values)
			{
				proc.Proc_onWindowSizeChange();
			}
			
			foreach (ProcBase proc in _regularProcList.Values)
			{
				proc.Proc_onWindowSizeChange();
			}
			
			//============
			if (_showFPS)
			{
				validate_fpsRect();
			}
			
			//============
			if (_showBuildVersion)
			{
				validate_buildVersionRect();
			}
		}

		//==============================
		// プッシュ処理のスタックと実体
		private Stack<ProcBase> _StackProcs = new Stack<ProcBase>();
		/// <summary>
		/// Maps each pushed proc's ID to its instance, so a repeated push reuses it and a pop with
		/// bDoDestroy can remove it.
		/// </summary>
		private Dictionary<eProcID, ProcBase> _ProcsInStackSystem = new Dictionary<eProcID, ProcBase>();

		//==============================
		private class WindowSizeWatchdog
		{
			private int _lastWidth;
			private int _lastHeight;
			private bool _lastFullscreen;
			/// <summary>
			/// Starts at 0, so the first comparison happens only after frame 30.
			/// </summary>
			private int _lastFrameCount;
			
			private static WindowSizeWatchdog _instance;
			
			/// <summary>
			/// Captures the starting screen state, so the first check does not report a change.
			/// </summary>
			private WindowSizeWatchdog()
			{
				_lastWidth = Screen.width;
				_lastHeight = Screen.height;
				_lastFullscreen = Screen.fullScreen;
			}
			
			public void tick()
			{
				if (Time.frameCount - _lastFrameCount > 30)
				{
					_lastFrameCount = Time.frameCount;
					// Toggling fullscreen counts as a change even when the width and height stay
					// the same.
					bool changed = _lastWidth != Screen.width || _lastHeight != Screen.height || _lastFullscreen != Screen.fullScreen;
					if (changed)
					{
						_lastWidth = Screen.width;
						_lastHeight = Screen.height;
						_lastFullscreen = Screen.fullScreen;
						
						Main.Instance.SendMessage("onWindowSizeChange");
					}
				}
			}
			
			public static GameProcMgrBase.WindowSizeWatchdog Instance
			{
				get
				{
					if (_instance == null)
					{
						_instance = new GameProcMgrBase.WindowSizeWatchdog();
					}
					return _instance;
				}
			}
		}
	}

}
