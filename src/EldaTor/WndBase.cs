namespace EldaTor
{
	using UnityEngine;
	using System.Collections;
	using Mars;

	/// <summary>
	/// One window of a proc: the panel made from the prefab _prefabName, placed under the UI root's
	/// anchor _anchor (or under the UI root itself when _bUIRoot), and the NGUI events of the
	/// objects on it.
	/// </summary>
	public abstract class WndBase : NetObserverLinker
	{
		public enum eCreateState
		{
			Create_None,
			Create_Loading,
			Create_Layout,
		}

		public static bool DebugShowWndCreate = false;

		protected ProcBase _proc;
		protected string _prefabName = string.Empty;
		// UI_ShortCut sets no anchor and is found under 2dGUI_Anchor-Right.
		protected UIAnchor.Side _anchor = UIAnchor.Side.Right;
		protected bool _bUIRoot = false;
		protected bool _pixelPerfect = true;
		protected GameObject _panelGameObj;
		protected Transform _panelTransform;

		private eCreateState _createstate = eCreateState.Create_None;
		private bool _visible = true;
		private bool _beDestroyed = false;

		public WndBase(ProcBase proc)
		{
			_proc = proc;
		}

		//============
		public ProcBase proc
		{
			get { return _proc; }
		}

		protected GameProcMgr procMgr
		{
			get { return MainBaseBehaviour.procMgr; }
		}

		public eCreateState createstate
		{
			get { return _createstate; }
		}

		public bool beDestroyed
		{
			get { return _beDestroyed; }
		}

		public bool IsVisibleQueue { get; set; }

		//! Shows or hides the panel when the state changes; V_postVisible follows.
		public bool visible
		{
			get { return _visible; }
			set
			{
				if (_visible != value)
				{
					ApplyVisible(value);
				}
			}
		}

		//! Like visible, but applied (and V_postVisible run) even when the state is the same.
		public bool forceVisible
		{
			set { ApplyVisible(value); }
		}

		public GameObject GetPanelGameObj()
		{
			return _panelGameObj;
		}

		//==============
		// creation
		//==============================
		internal void Create()
		{
			if (DebugShowWndCreate)
			{
				Debug.Log(string.Format("WndBase::Create: {0}", _prefabName));
			}

			_createstate = eCreateState.Create_Loading;
			if (UjApplicationSetting.IsLoadFromAssetBundle)
			{
				// UIMgr downloads the panel and then calls DoCreate_End.
				UIMgr.Instance.AddUIPanel(_prefabName, !_visible, this);
			}
			else
			{
				DoCreate_End(FindObjectDynamic(_prefabName, string.Empty), !_visible);
			}
		}

		public void DoCreate_End(GameObject prefab, bool hide)
		{
			if (_beDestroyed)
			{
				return;
			}
			if (prefab == null)
			{
				Debug.LogError(string.Format("WndBase::DoCreate_End: prefab {0} is missing", _prefabName));
				return;
			}

			_panelGameObj = GameObject.Instantiate(prefab) as GameObject;
			_panelTransform = _panelGameObj.transform;
			_panelTransform.parent = GetParentTransform();
			_panelTransform.localPosition = Vector3.zero;
			_panelTransform.localScale = Vector3.one;

			UjAddon_UIPanel uiPanel = _panelGameObj.GetComponent<UjAddon_UIPanel>();
			if (uiPanel == null)
			{
				uiPanel = _panelGameObj.AddComponent<UjAddon_UIPanel>();
			}
			uiPanel.wnd = this;

			_visible = !hide;
			_createstate = eCreateState.Create_Layout;

			V_Create();
			V_Create_End();
			V_ProcessLabel();

			_panelGameObj.SetActive(_visible);
			AddForwardEvents();

			_proc.CheckCreateFinish();
		}

		private Transform GetParentTransform()
		{
			Transform camera = procMgr.UICamera.transform;
			if (_bUIRoot)
			{
				return camera.parent;
			}

			string anchorName = "2dGUI_Anchor-" + _anchor;
			Transform anchor = camera.Find(anchorName);
			if (anchor == null)
			{
				anchor = new GameObject(anchorName).transform;
				anchor.parent = camera;
				anchor.localScale = Vector3.one;
			}
			return anchor;
		}

		/// <summary>
		/// The prefab's objects carry no forwarders here (prefabs are not on disk), so every object
		/// on the panel that has none gets one pointing at the panel, as the prefab's buttons would.
		/// Run when the panel is made, each time it is shown and after each frame (UjAddon_UIPanel),
		/// so objects found or made since (list rows) are covered.
		/// </summary>
		internal void AddForwardEvents()
		{
			foreach (Transform t in _panelGameObj.GetComponentsInChildren<Transform>(true))
			{
				if (t.GetComponents<UjAddon_ForwardEvents>().Length == 0)
				{
					t.gameObject.AddComponent<UjAddon_ForwardEvents>().panelGameobj = _panelGameObj;
				}
			}
		}

		/// <summary>
		/// A prefab under gui_prefabs: by its asset path when not loading from bundles, then from
		/// Resources, then among the panels UIMgr has loaded.
		/// </summary>
		public static GameObject FindObjectDynamic(string objName, string objPath)
		{
			GameObject obj = null;
			if (!UjApplicationSetting.IsLoadFromAssetBundle)
			{
				string folder = string.IsNullOrEmpty(objPath) ? UjApplicationSetting.DefaultNguiPath + "/gui_prefabs" : objPath.TrimEnd('/');
				obj = Resources.LoadAssetAtPath(string.Format("Assets/{0}/{1}.prefab", folder, objName), typeof(GameObject)) as GameObject;
			}

			if (obj == null)
			{
				obj = Resources.Load(string.Format("gui_prefabs/{0}", objName), typeof(GameObject)) as GameObject;
			}

			if (obj == null)
			{
				UIMgr.Panel panel = UIMgr.Instance.PanelPool.Find(pl => pl.Panelobj != null && pl.Panelobj.name.Equals(objName));
				if (panel != null)
				{
					obj = panel.Panelobj as GameObject;
				}
			}
			return obj;
		}

		public void Destroy()
		{
			if (_beDestroyed)
			{
				return;
			}
			_beDestroyed = true;

			if (_createstate == eCreateState.Create_Layout)
			{
				V_Destroy();
				GameObject.Destroy(_panelGameObj);
			}
			_createstate = eCreateState.Create_None;

			ObserverLinker_Destroy();
		}

		//==============
		// state
		//==============================
		public void ApplyVisible(bool bVisible)
		{
			_visible = bVisible;
			if (_createstate != eCreateState.Create_Layout || _beDestroyed)
			{
				return;
			}

			_panelGameObj.SetActive(bVisible);
			V_postVisible(bVisible);
			if (bVisible)
			{
				AddForwardEvents();
			}
		}

		internal void ProcessLabel()
		{
			if (_createstate == eCreateState.Create_Layout && !_beDestroyed)
			{
				V_ProcessLabel();
			}
		}

		//! Finds the object at path under the panel and sets its UILabel's text.
		public void SetUILabel(string path, string text)
		{
			if (_panelTransform == null)
			{
				return;
			}

			Transform labelTrans = _panelTransform.Find(path);
			UILabel label = labelTrans != null ? labelTrans.GetComponent<UILabel>() : null;
			if (label == null)
			{
				Debug.LogWarning(string.Format("WndBase::SetUILabel: no label at {0}/{1}", _prefabName, path));
				return;
			}
			label.text = text;
		}

		//! Puts the panel at the given NGUI depth.
		public void SetOrderWithDepth(int depth)
		{
			if (_panelGameObj == null)
			{
				return;
			}

			UIPanel panel = _panelGameObj.GetComponent<UIPanel>();
			if (panel != null)
			{
				panel.depth = depth;
			}
		}

		//==============
		// events
		//==============================
		/// The sound first (the window's own, else the proc's default), then the window; what the
		/// window does not handle goes to its proc.
		internal void OnNguiWndEvent(aNguiEvent e)
		{
			if (_beDestroyed)
			{
				return;
			}

			if (!V_OnPlaySound(e) && _proc.playDefaultSoundHandler != null)
			{
				_proc.playDefaultSoundHandler(e);
			}

			if (!V_OnNguiWndEvent(e))
			{
				_proc.OnNguiEvent(e);
			}
		}

		protected override void onNetReplySubjectNotify(Subject suject, eSubjectKind notifyKind, ArrayList args)
		{
			V_onNetReplySubjectNotify(suject, notifyKind, args);
		}

		//==============
		// for the windows
		//==============================
		protected virtual void V_Create() { }
		protected virtual void V_Create_End() { }
		protected virtual void V_Destroy() { }
		protected virtual void V_ProcessLabel() { }
		protected virtual void V_postVisible(bool bVisible) { }
		protected virtual bool V_OnNguiWndEvent(aNguiEvent e) { return false; }
		protected virtual bool V_OnPlaySound(aNguiEvent e) { return false; }
		protected virtual void V_onNetReplySubjectNotify(Subject suject, eSubjectKind notifyKind, ArrayList args) { }
		public virtual void Wnd_onWindowSizeChange() { }
	}
}
