/*
 * Extension methods for UjScrollView. InitLink takes the scroll's templateObject, or else loads a
 * prefab by name from an asset path or from Resources. It places a copy under a parent, links the
 * copy's drag component to the scroll, and stores the copy as the new templateObject. GetItem and
 * GetAllKey search every KeyDataScript under the scroll and match or collect either its string key
 * or its int key.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

internal static class UjScrollViewExt
{
	public static void InitLink(this UjScrollView scroll, GameObject parent, string itemPrefabName = null)
	{
		GameObject item = scroll.templateObject;
		if (null == item)
		{
			string item_path = string.Empty;
			// The asset path lookup runs only when not loading from asset bundles; if it yields
			// nothing, Resources.Load is tried next.
			if(!UjApplicationSetting.IsLoadFromAssetBundle)
			{				
				item_path = string.Format("Assets/{0}/gui_prefabs/{1}.prefab", UjApplicationSetting.DefaultNguiPath, itemPrefabName);
				item = UnityEngine.Resources.LoadAssetAtPath(item_path, typeof(GameObject)) as GameObject;
			}		
			if (null == item)
			{
				item_path = string.Format("gui_prefabs/{0}", itemPrefabName);
				item = UnityEngine.Resources.Load(item_path, typeof(GameObject)) as GameObject;
			}
		}

		if (null != item)
		{
			var itemobj = MonoBehaviour.Instantiate(item) as GameObject;
			itemobj.transform.parent = parent.transform;
			itemobj.transform.localScale = parent.transform.localScale;
			itemobj.transform.localPosition = Vector3.zero;
			itemobj.transform.localRotation = parent.transform.localRotation;

			// The source is deactivated after copying, and only the instance becomes the new
			// templateObject.
			item.SetActive(false);
            
			var dragScrollView = itemobj.GetComponent<UIDragScrollView>();
			dragScrollView.scrollView = scroll;

			// A later InitLink call finds this instance as templateObject and copies it instead of
			// loading the prefab.
			scroll.templateObject = itemobj;
		}
	}

	public static void InitLink(this UjScrollView scroll, GameObject panel, GameObject parent, string itemPrefabName = null)
	{
		InitLink(scroll, parent, itemPrefabName);
		scroll.templateObject.GetComponent<UjAddon_ForwardEvents>().panelGameobj = panel;
	}
	
	public static GameObject GetItem<T>(this UjScrollView scroll, T ID, bool includeInactive = true)
	{
		var obj = scroll.gameObject;
		var keys = obj.GetComponentsInChildren<KeyDataScript>(includeInactive);
		foreach (var key in keys)
		{
			// Each child is compared on stringKey first, then on key, so an ID of either type can
			// match; the first match in child order is returned.
			if (ID.Equals(key.stringKey))
			{
				return key.gameObject;
			}
			else if (ID.Equals(key.key))
			{
				return key.gameObject;
			}
		}
		return null;
	}
	
	public static List<T> GetAllKey<T>(this UjScrollView scroll)
	{
		var IDs = new List<T>();
		var obj = scroll.gameObject;
		var keys = obj.GetComponentsInChildren<KeyDataScript>(true);
		foreach (var key in keys)
		{
			// A type other than string or int adds nothing, so such a call returns an empty list.
			var type = typeof(T);
			if (type.Equals(typeof(string)))
			{
				IDs.Add((T)(object)key.stringKey);
			}
			else if (type.Equals(typeof(int)))
			{
				IDs.Add((T)(object)key.key);
			}
		}
		return IDs;
	}
	
}
