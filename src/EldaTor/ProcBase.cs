namespace EldaTor
{
	using UnityEngine;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using Mars;

	/// <summary>
	/// One screen of the game ("proc"). GameProcMgrBase creates, shows and destroys it; the proc
	/// owns its windows and hears the net replies it attaches to.
	/// </summary>
	/// Creation: Proc_Create runs V_Proc_Create, which adds the windows between
	/// bEnableAddWnd = true and bEnableAddWnd = false (at once or later, from a coroutine). Once the
	/// adding is closed and every window has loaded its prefab, V_Create_End runs and bCreateFinish
	/// turns true.
	public abstract class ProcBase : NetObserverLinker
	{
		//! Unity's suffix for an instantiated object's name
		public const string CLONE_STR = "(Clone)";

		public static bool DebugShowProcCreate = false;

		public eProcID procID;
		public ProcBase parentProc;
		public Action<aNguiEvent> playDefaultSoundHandler;
		public bool bBackgroundSettingFinish = false;

		protected ArrayList _parList;

		private Dictionary<string, WndBase> _wndList = new Dictionary<string, WndBase>();
		private bool _bEnableAddWnd = false;
		private bool _bAddWndClosed = false;
		private bool _bInProcCreate = false;
		private bool _bCreateFinish = false;
		private bool _bDestroyed = false;
		private bool _visible = false;
		// Routines this proc started on Main through StartRoutine.
		private List<IEnumerator> _routines = new List<IEnumerator>();

		//============
		public ArrayList parList
		{
			get { return _parList; }
			set { _parList = value; }
		}

		public bool bCreateFinish
		{
			get { return _bCreateFinish; }
		}

		protected GameProcMgr procMgr
		{
			get { return MainBaseBehaviour.procMgr; }
		}

		/// Windows may be added only while this is true; setting it back to false closes the adding.
		protected bool bEnableAddWnd
		{
			get { return _bEnableAddWnd; }
			set
			{
				_bEnableAddWnd = value;
				if (!value)
				{
					_bAddWndClosed = true;
					if (!_bInProcCreate)
					{
						CheckCreateFinish();
					}
				}
			}
		}

		public bool visible
		{
			get { return _visible; }
			set
			{
				_visible = value;
				// A proc destroyed meanwhile (a callback that restarted the game) has no windows left to show or hide.
				if (!_bDestroyed)
				{
					V_postVisible(value);
				}
			}
		}

		//==============
		// life cycle
		//==============================
		public void Proc_Create(ArrayList parList)
		{
			if (DebugShowProcCreate)
			{
				Debug.Log(string.Format("ProcBase::Proc_Create: {0}", procID));
			}

			// A proc kept by the manager is created again after an earlier Proc_Destroy.
			_parList = parList;
			_bAddWndClosed = false;
			_bCreateFinish = false;
			_bDestroyed = false;
			bBackgroundSettingFinish = false;

			_bInProcCreate = true;
			V_Proc_Create();
			_bInProcCreate = false;

			CheckCreateFinish();
		}

		internal void CheckCreateFinish()
		{
			if (_bCreateFinish || !_bAddWndClosed || _bDestroyed)
			{
				return;
			}

			foreach (WndBase wnd in _wndList.Values)
			{
				if (wnd.createstate != WndBase.eCreateState.Create_Layout)
				{
					return;
				}
			}

			_bCreateFinish = true;
			V_Create_End();
		}

		/// Starts a routine on Main and keeps it, so that StopRoutines can end it; Main's coroutines
		/// outlive the proc.
		public void StartRoutine(IEnumerator routine)
		{
			_routines.Add(routine);
			Main.Instance.StartCoroutine(routine);
		}

		public void StopRoutines()
		{
			foreach (IEnumerator routine in _routines)
			{
				Main.Instance.StopCoroutine(routine);
			}
			_routines.Clear();
		}

		public void Proc_Destroy()
		{
			if (_bDestroyed)
			{
				return;
			}
			_bDestroyed = true;

			V_Proc_Destroy();

			foreach (WndBase wnd in new List<WndBase>(_wndList.Values))
			{
				wnd.Destroy();
			}
			_wndList.Clear();

			ObserverLinker_Destroy();
		}

		public virtual void ReadParamater(ArrayList tmpParList)
		{
			_parList = tmpParList;
		}

		public void InitSetting()
		{
		}

		public void Show()
		{
			visible = true;
		}

		public void Hide()
		{
			visible = false;
		}

		//! No transition effect: the manager is told at once that the scene has gone out.
		public void TransformSceneOut()
		{
			procMgr.finishTransformSceneOut();
		}

		public void TransformSceneIn()
		{
			V_TransformSceneIn();
			procMgr.finishTransformSceneIn();
		}

		public void ProcessLabel()
		{
			foreach (WndBase wnd in _wndList.Values)
			{
				wnd.ProcessLabel();
			}
		}

		public void onProcUpdate()
		{
			if (_bCreateFinish && !_bDestroyed)
			{
				V_onProcUpdate();
			}
		}

		public void onProcGUI()
		{
		}

		public void Proc_onWindowSizeChange()
		{
			foreach (WndBase wnd in _wndList.Values)
			{
				if (wnd.createstate == WndBase.eCreateState.Create_Layout)
				{
					wnd.Wnd_onWindowSizeChange();
				}
			}
		}

		//==============
		// windows
		//==============================
		public void AddWnd(string wndName, WndBase wnd)
		{
			// After the creation has finished, a window may still be added later (opened on demand).
			if (!_bEnableAddWnd && !_bCreateFinish)
			{
				Debug.LogError(string.Format("ProcBase::AddWnd: {0} added while bEnableAddWnd is false", wndName));
				return;
			}

			_wndList[wndName] = wnd;
			wnd.Create();
		}

		public void RemoveWnd(string wndName)
		{
			WndBase wnd = GetWnd(wndName);
			if (wnd != null)
			{
				wnd.Destroy();
				_wndList.Remove(wndName);
			}
		}

		public bool HasWnd(string wndName)
		{
			return _wndList.ContainsKey(wndName);
		}

		public WndBase GetWnd(string wndName)
		{
			WndBase wnd = null;
			_wndList.TryGetValue(wndName, out wnd);
			return wnd;
		}

		public T GetWndClass<T>(string wndName) where T : WndBase
		{
			return GetWnd(wndName) as T;
		}

		//==============
		// events
		//==============================
		internal void OnNguiEvent(aNguiEvent e)
		{
			V_OnNguiEvent(e);
		}

		protected override void onNetReplySubjectNotify(Subject suject, eSubjectKind notifyKind, ArrayList args)
		{
			V_onNetReplySubjectNotify(suject, notifyKind, args);
		}

		//==============
		// for the procs
		//==============================
		protected virtual void V_Proc_Create() { }
		protected virtual void V_Create_End() { }
		protected virtual void V_Proc_Destroy() { }
		protected virtual void V_postVisible(bool bVisible) { }
		protected virtual void V_TransformSceneIn() { }
		protected virtual void V_onProcUpdate() { }
		protected virtual void V_OnNguiEvent(aNguiEvent e) { }
		protected virtual void V_onNetReplySubjectNotify(Subject suject, eSubjectKind notifyKind, ArrayList args) { }
	}
}
