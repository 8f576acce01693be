// Stand-in for NGUI: NGUITools and NGUIMath helpers.
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	// The children a grid or table lays out, in their order (the active ones only when hideInactive).
	internal static List<Transform> ChildList(Transform parent, bool hideInactive)
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < parent.childCount; ++i)
		{
			Transform t = parent.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		return list;
	}

	public static GameObject AddChild(GameObject parent) { return AddChild(parent, (GameObject)null); }

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = prefab != null ? (GameObject)Object.Instantiate(prefab) : new GameObject();
		if (prefab != null) go.name = prefab.name;
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static T AddChild<T>(GameObject parent) where T : Component
	{
		GameObject go = AddChild(parent);
		go.name = typeof(T).Name;
		return go.AddComponent<T>();
	}

	public static T AddWidget<T>(GameObject go) where T : UIWidget
	{
		int depth = 0;
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true)) if (w.depth >= depth) depth = w.depth + 1;
		T widget = AddChild<T>(go);
		widget.depth = depth;
		return widget;
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
			foreach (T comp in t.gameObject.GetComponents<T>()) return comp;
		return null;
	}

	public static T FindInParents<T>(Transform trans) where T : Component
	{
		return trans != null ? FindInParents<T>(trans.gameObject) : null;
	}

	public static GameObject GetRoot(GameObject go)
	{
		Transform t = go.transform;
		while (t.parent != null) t = t.parent;
		return t.gameObject;
	}

	public static Camera FindCameraForLayer(int layer)
	{
		int mask = 1 << layer;
		foreach (UICamera cam in UICamera.list)
			if (cam != null && (cam.eventReceiverMask.value & mask) != 0 && cam.cachedCamera != null) return cam.cachedCamera;
		return null;
	}

	public static bool GetActive(Behaviour mb) { return mb != null && mb.enabled && mb.gameObject.activeInHierarchy; }
	public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }

	public static void SetActive(GameObject go, bool state) { SetActive(go, state, true); }
	public static void SetActive(GameObject go, bool state, bool compatibilityMode)
	{
		if (go != null) go.SetActive(state);
	}

	public static void SetActiveSelf(GameObject go, bool state)
	{
		if (go != null && go.activeSelf != state) go.SetActive(state);
	}

	public static void SetActiveChildren(GameObject go, bool state)
	{
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i) t.GetChild(i).gameObject.SetActive(state);
	}

	// No sound is played.
	public static AudioSource PlaySound(AudioClip clip) { return null; }
	/// <summary>
	/// Both overloads, like the one above, return null and play nothing in this stub, while NGUI's
	/// PlaySound plays the clip on an AudioSource and returns that source.
	/// </summary>
	public static AudioSource PlaySound(AudioClip clip, float volume) { return null; }
	public static AudioSource PlaySound(AudioClip clip, float volume, float pitch) { return null; }

	/// <summary>
	/// Does nothing in this stub, while NGUI tells the widgets under go that their parent changed
	/// so that they look up their panel again.
	/// </summary>
	public static void MarkParentAsChanged(GameObject go) { }
}

public static class NGUIMath
{
	// The box around every widget under `content`, in the space of `relativeTo` (positions and scales only).
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		bool any = false;
		Bounds result = new Bounds(Vector3.zero, Vector3.zero);
		foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>(false))
		{
			Bounds b = w.CalculateBounds();
			Vector3 min = b.min, max = b.max;
			for (Transform t = w.transform; t != null && t != relativeTo; t = t.parent)
			{
				min = Vector3.Scale(min, t.localScale) + t.localPosition;
				max = Vector3.Scale(max, t.localScale) + t.localPosition;
			}
			Bounds wb = new Bounds((min + max) * 0.5f, Vector3.zero);
			wb.Encapsulate(min);
			wb.Encapsulate(max);
			if (any) result.Encapsulate(wb);
			else { result = wb; any = true; }
		}
		return result;
	}
}
