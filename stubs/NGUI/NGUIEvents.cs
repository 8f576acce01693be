// Stand-in for NGUI: EventDelegate, UICamera (event messages), UIEventListener, UIForwardEvents.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	MonoBehaviour mTarget;
	string mMethodName;
	Callback mCallback;
	public bool oneShot;

	public EventDelegate() { }
	public EventDelegate(Callback call) { Set(call); }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	public MonoBehaviour target { get { return mTarget; } set { mTarget = value; mCallback = null; } }
	public string methodName { get { return mMethodName; } set { mMethodName = value; mCallback = null; } }
	public bool isValid { get { return mCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); } }
	public bool isEnabled { get { return isValid && (mTarget == null || mTarget.enabled); } }

	public void Set(Callback call)
	{
		mCallback = call;
		mTarget = call != null ? call.Target as MonoBehaviour : null;
		mMethodName = call != null ? call.Method.Name : null;
	}

	public void Set(MonoBehaviour target, string methodName)
	{
		mCallback = null;
		mTarget = target;
		mMethodName = methodName;
	}

	public bool Execute()
	{
		if (mCallback != null) { mCallback(); return true; }
		if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
		for (Type t = mTarget.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (m != null) { m.Invoke(mTarget, null); return true; }
		}
		return false;
	}

	public void Clear() { mTarget = null; mMethodName = null; mCallback = null; }

	public override bool Equals(object obj)
	{
		if (obj == null) return !isValid;
		Callback cb = obj as Callback;
		if (cb != null)
			return cb.Equals(mCallback) || (mTarget != null && ReferenceEquals(mTarget, cb.Target) && mMethodName == cb.Method.Name);
		EventDelegate del = obj as EventDelegate;
		if (del != null)
		{
			if (mCallback != null || del.mCallback != null) return mCallback != null && mCallback.Equals(del.mCallback);
			return ReferenceEquals(mTarget, del.mTarget) && mMethodName == del.mMethodName;
		}
		return false;
	}

	public override int GetHashCode() { return mMethodName != null ? mMethodName.GetHashCode() : 0; }

	public override string ToString() { return mTarget != null ? mTarget.GetType() + "/" + mMethodName : mMethodName; }

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				del.Execute();
				if (i >= list.Count) break;
				if (list[i] != del) continue;
				if (del.oneShot) { list.RemoveAt(i); continue; }
			}
			++i;
		}
	}

	public static bool IsValid(List<EventDelegate> list)
	{
		if (list == null) return false;
		foreach (EventDelegate del in list) if (del != null && del.isValid) return true;
		return false;
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		EventDelegate del = new EventDelegate(callback);
		list.Clear();
		list.Add(del);
		return del;
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		if (list == null) return;
		list.Clear();
		list.Add(del);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (EventDelegate d in list) if (d != null && d.Equals(callback)) return d;
		EventDelegate del = new EventDelegate(callback);
		del.oneShot = oneShot;
		list.Add(del);
		return del;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev.oneShot); }

	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || ev == null) return;
		foreach (EventDelegate d in list) if (d != null && d.Equals(ev)) return;
		EventDelegate copy = new EventDelegate();
		copy.mTarget = ev.mTarget;
		copy.mMethodName = ev.mMethodName;
		copy.mCallback = ev.mCallback;
		copy.oneShot = oneShot;
		list.Add(copy);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i)
			if (list[i] != null && list[i].Equals(callback)) { list.RemoveAt(i); return true; }
		return false;
	}

	public static bool Remove(List<EventDelegate> list, EventDelegate ev)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i)
			if (list[i] != null && list[i].Equals(ev)) { list.RemoveAt(i); return true; }
		return false;
	}
}

// No rendering or input here: the host chooses the object that is tapped and calls Notify with
// NGUI's messages (OnPress true/false, OnClick, ...).
public class UICamera : MonoBehaviour
{
	public enum ClickNotification { None, Always, BasedOnDelta }

	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public GameObject current;
		public GameObject pressed;
		public GameObject dragged;
		public float clickTime;
		public ClickNotification clickNotification = ClickNotification.Always;
		public bool touchBegan = true;
		public bool dragStarted;
	}

	public static List<UICamera> list = new List<UICamera>();
	public static UICamera current;
	public static Camera currentCamera;
	public static MouseOrTouch currentTouch;
	public static int currentTouchID = -100;
	public static RaycastHit lastHit;
	public static Vector2 lastTouchPosition = Vector2.zero;
	public static GameObject genericEventHandler;
	public static GameObject fallThrough;
	public static GameObject hoveredObject;
	static GameObject mSelected;

	public LayerMask eventReceiverMask = -1;
	public bool useMouse = true;
	public bool useTouch = true;
	public bool useKeyboard = true;
	Camera mCam;

	// The modified copy's flag: a touch is over the user interface.
	public static bool isOverUI { get { return hoveredObject != null && hoveredObject != fallThrough; } }

	public static UICamera eventHandler
	{
		get
		{
			foreach (UICamera cam in list) if (cam != null && cam.enabled && cam.gameObject.activeInHierarchy) return cam;
			return null;
		}
	}

	public static Camera mainCamera { get { UICamera h = eventHandler; return h != null ? h.cachedCamera : null; } }

	public Camera cachedCamera { get { if (mCam == null) mCam = GetComponent<Camera>(); return mCam; } }

	public static GameObject selectedObject
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			GameObject old = mSelected;
			mSelected = null;
			if (old != null) Notify(old, "OnSelect", false);
			mSelected = value;
			if (value != null) Notify(value, "OnSelect", true);
		}
	}

	// Nothing is drawn, but colliders keep their bounds: the hit is the enabled collider of an active object under
	// the event camera that the screen point falls on, on the topmost panel (the highest depth; of equal ones, the later).
	public static bool Raycast(Vector3 inPos)
	{
		hoveredObject = null;
		UICamera cam = eventHandler;
		if (cam == null || cam.cachedCamera == null) return false;
		Vector3 p = cam.cachedCamera.ScreenToWorldPoint(inPos);
		int top = int.MinValue;
		foreach (Collider c in cam.GetComponentsInChildren<Collider>())
		{
			Bounds b = c.bounds;
			if (!c.enabled || Mathf.Abs(p.x - b.center.x) > b.extents.x || Mathf.Abs(p.y - b.center.y) > b.extents.y) continue;
			UIPanel panel = NGUITools.FindInParents<UIPanel>(c.gameObject);
			int depth = panel != null ? panel.depth : 0;
			if (depth >= top) { top = depth; hoveredObject = c.gameObject; }
		}
		return hoveredObject != null;
	}

	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy) return;
		if (funcName == "OnPress" || funcName == "OnClick" || funcName == "OnDoubleClick")
		{
			// Stands for the disabled collider that NGUI's raycast would miss.
			foreach (UIButton b in go.GetComponents<UIButton>()) if (!b.isEnabled) return;
		}
		// NGUI's Notify only sends the message to the object and to genericEventHandler. This one
		// also fills in the touch state that handlers read: a press-down starts a fresh
		// currentTouch with ID -1, and every message sets the touch's current object, the current
		// camera and hoveredObject.
		if (funcName == "OnPress" && obj is bool && (bool)obj)
		{
			currentTouch = new MouseOrTouch();
			currentTouch.pressed = go;
			currentTouchID = -1;
		}
		if (currentTouch == null) currentTouch = new MouseOrTouch();
		currentTouch.current = go;
		if (current == null) current = eventHandler;
		currentCamera = current != null ? current.cachedCamera : null;
		hoveredObject = go;

		go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		if (genericEventHandler != null && genericEventHandler != go)
			genericEventHandler.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	protected virtual void Awake() { if (!list.Contains(this)) list.Add(this); }
	protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	protected virtual void OnDisable() { list.Remove(this); }
	protected virtual void OnDestroy() { list.Remove(this); }
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void FloatDelegate(GameObject go, float delta);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);
	public delegate void ObjectDelegate(GameObject go, GameObject obj);
	public delegate void KeyCodeDelegate(GameObject go, KeyCode key);

	public object parameter;
	public VoidDelegate onSubmit;
	public VoidDelegate onClick;
	public VoidDelegate onDoubleClick;
	public BoolDelegate onHover;
	public BoolDelegate onPress;
	public BoolDelegate onSelect;
	public FloatDelegate onScroll;
	public VectorDelegate onDrag;
	public ObjectDelegate onDrop;
	public KeyCodeDelegate onKey;

	void OnSubmit() { if (onSubmit != null) onSubmit(gameObject); }
	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnDoubleClick() { if (onDoubleClick != null) onDoubleClick(gameObject); }
	void OnHover(bool isOver) { if (onHover != null) onHover(gameObject, isOver); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
	void OnSelect(bool selected) { if (onSelect != null) onSelect(gameObject, selected); }
	void OnScroll(float delta) { if (onScroll != null) onScroll(gameObject, delta); }
	void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }
	void OnDrop(GameObject go) { if (onDrop != null) onDrop(gameObject, go); }
	void OnKey(KeyCode key) { if (onKey != null) onKey(gameObject, key); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = null;
		foreach (UIEventListener l in go.GetComponents<UIEventListener>()) { listener = l; break; }
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

public class UIForwardEvents : MonoBehaviour
{
	public GameObject target;
	public bool onHover;
	public bool onPress;
	public bool onClick;
	public bool onDoubleClick;
	public bool onSelect;
	public bool onDrag;
	public bool onDrop;
	public bool onSubmit;
	public bool onScroll;

	void Forward(bool on, string funcName, object obj)
	{
		if (on && target != null) target.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	void OnHover(bool isOver) { Forward(onHover, "OnHover", isOver); }
	void OnPress(bool pressed) { Forward(onPress, "OnPress", pressed); }
	void OnClick() { Forward(onClick, "OnClick", null); }
	void OnDoubleClick() { Forward(onDoubleClick, "OnDoubleClick", null); }
	void OnSelect(bool selected) { Forward(onSelect, "OnSelect", selected); }
	void OnDrag(Vector2 delta) { Forward(onDrag, "OnDrag", delta); }
	void OnDrop(GameObject go) { Forward(onDrop, "OnDrop", go); }
	void OnSubmit() { Forward(onSubmit, "OnSubmit", null); }
	void OnScroll(float delta) { Forward(onScroll, "OnScroll", delta); }
}
