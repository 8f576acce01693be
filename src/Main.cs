using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EldaTor;

/// <summary>
/// The behaviour on the start scene's _GameEntry. It builds the proc manager and the network
/// manager, drives the proc manager every frame, hosts the game's coroutines and runs the named
/// timers (IkRegInvoke).
/// </summary>
public class Main : MainBaseBehaviour
{
	/// <summary>
	/// Mars.NetLibBehaviour.RegInvokeData under the name some callers use (Main.RegInvokeData).
	/// </summary>
	public class RegInvokeData : Mars.NetLibBehaviour.RegInvokeData
	{
		public RegInvokeData(string name, float time, Mars.NetLibBehaviour.IK_Func func)
			: base(name, time, func)
		{
		}
	}

	private static Main _instance;
	public static Main Instance
	{
		get { return _instance; }
	}

	public static SceneMgr sceneMgr;

	public bool IsClientTesting { get; set; }

	private ZoneDataController _zoneDataController;
	/// Built on first use, which comes once the player's data is being loaded (SubZoneListReply).
	public ZoneDataController zoneDataController
	{
		get
		{
			if (_zoneDataController == null)
			{
				_zoneDataController = new ZoneDataController();
			}
			return _zoneDataController;
		}
	}

	private Dictionary<string, Mars.NetLibBehaviour.RegInvokeData> _regInvokes = new Dictionary<string, Mars.NetLibBehaviour.RegInvokeData>();
	private Dictionary<string, float> _regInvokeNextTime = new Dictionary<string, float>();

	//==============
	// Unity
	//==============================
	void Awake()
	{
		_instance = this;
		// The scenes loaded later (FlippingBook, GameLoad, Game) replace the start scene.
		DontDestroyOnLoad(gameObject);

		sceneMgr = new SceneMgr();
		DebugWatcherMgr.init();

		netMgr = new Mars.NetManager();
		procMgr = new GameProcMgr(this);
		procMgr.perform_Awake();

		StaticTableManager.DownloadMono = this;

		procMgr.onAwakeGame();
	}

	void Start()
	{
		procMgr.perform_Start();
	}

	void Update()
	{
		DebugWatcherMgr.tick();
		TickRegInvokes();
		procMgr.perform_Update();
		// The device's back key (Android's back button reaches Unity as Escape).
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			procMgr.HandleRetureInputFromAndroidButton();
		}
	}

	void OnGUI()
	{
		procMgr.perform_OnGUI();
	}

	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	//! Sent by GameProcMgrBase's window size watchdog.
	void onWindowSizeChange()
	{
		procMgr.perform_onWindowSizeChange();
	}

	//==============
	// coroutines and timers
	//==============================
	public void StopCoroutineAll()
	{
		StopAllCoroutines();
	}

	//! Registering a name again replaces its timer.
	public void IkRegInvoke(Mars.NetLibBehaviour.RegInvokeData data)
	{
		_regInvokes[data.name] = data;
		_regInvokeNextTime[data.name] = Time.realtimeSinceStartup + data.time;
	}

	public void IkUnRegInvoke(string name)
	{
		_regInvokes.Remove(name);
		_regInvokeNextTime.Remove(name);
	}

	public bool IkContain(string name)
	{
		return _regInvokes.ContainsKey(name);
	}

	private void TickRegInvokes()
	{
		// A callback may register or unregister timers, so the names are copied first.
		foreach (string name in new List<string>(_regInvokes.Keys))
		{
			Mars.NetLibBehaviour.RegInvokeData data;
			if (!_regInvokes.TryGetValue(name, out data) || Time.realtimeSinceStartup < _regInvokeNextTime[name])
			{
				continue;
			}
			if (data.repeat)
			{
				_regInvokeNextTime[name] = Time.realtimeSinceStartup + data.time;
			}
			else
			{
				IkUnRegInvoke(name);
			}

			// As with Unity's own invokes, a failing callback does not stop the others.
			try
			{
				data.func(data.args);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}

	//==============
	// game
	//==============================
	public static string GetDefString(int id)
	{
		return TableManager.GetString((uint)id);
	}

	/// <summary>
	/// Starts the game over from the start scene: the procs and the network manager are dropped,
	/// this object goes and the start scene builds a new one.
	/// </summary>
	public void RefreshUnity(bool bClearPlayerPrefs)
	{
		StopCoroutineAll();
		_regInvokes.Clear();
		_regInvokeNextTime.Clear();

		foreach (eProcID id in Enum.GetValues(typeof(eProcID)))
		{
			ProcBase proc = procMgr.getProc(id) ?? procMgr.GetRegularProc(id);
			if (proc != null)
			{
				proc.Proc_Destroy();
			}
		}
		netMgr.Dispose();
		DefConst.loadState = DefConst.LOAD_STATE_NONE;

		if (bClearPlayerPrefs)
		{
			ClearPlayerPrefs();
		}

		Destroy(gameObject);
		Application.LoadLevel(0);
	}

	public void ClearPlayerPrefs()
	{
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
	}

	public void ReleaseAllResources()
	{
		procMgr.ForceUnloadPreloadFetcher();
		Mars.UjUtils.MemFree(Mars.UjUtils.eMemFree.All);
	}

	public void ChangeVersion()
	{
		procMgr.onChangeVersion();
	}

	//! Back from the background: what was scheduled on the device meanwhile is cleared.
	public void OnApplicationResume()
	{
		NotificationManager.LoadAndCleanNotification();
	}

	//! Closes what the player info bar opens over a screen: the EP/BP panel and the gold mall.
	public void closeRegularWinFromPlayerInfoUI()
	{
		procMgr.showMallEp(false);
		procMgr.showMallGold(false);
	}

	public void HideUIAnnounce()
	{
		ProcHome procHome = procMgr.getProc(eProcID.Home) as ProcHome;
		if (procHome != null)
		{
			procHome.hideUIAnnounce();
		}
	}

	/// <summary>
	/// The VERSION step with asset bundles: loads the bundles every screen needs first, then goes
	/// on to DESIGN.
	/// </summary>
	public IEnumerator AssignMgrProcess(object args)
	{
		bool done = false;
		AssetCacher.LoadPrerequisites(delegate(AssetCacher.HandlerMsg msg, object data, string loadUrl)
		{
			if (msg == AssetCacher.HandlerMsg.done)
			{
				done = true;
			}
		}, 1);

		while (!done)
		{
			yield return 0;
		}

		procMgr.onStartGame();
	}
}
