/*
 * Manages keyed items inside an NGUI scroll view. Init loads a default item prefab and finds the
 * scroll object's Grid child and its components. addItemWithKey clones a template, or revives a
 * pooled copy of it, under the grid and files it by an int key. removeItem hides items in
 * _standbyItems instead of destroying them, and _itemBase remembers each item's template so it can
 * be reused. Only destroy actually destroys item objects.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace EldaTor
{
	public class ScrollUI
	{
		// 生成したオブジェクトの打ち込まれているオブジェクト
		private GameObject _scrollObj = null;
		// アイテムの打ち込まれるオブジェクト
		private GameObject _gridObj = null;
		// Gridのコンポーネント
		private UIGrid _uiGrid = null;
		// ScrollViewのコンポーネント
		private UIScrollView _uiScrollView = null;
		// Panelのコンポーネント
		private UIPanel _uiPanel = null;
		// GridのTransform
		private Transform _gridObjTrans = null;
		// アイテム
		private GameObject _itemObj = null;
		// アイテムの名前
		private string _itemPrefabName = string.Empty;
		// アイテム上限(-1なら上限無し)
		private int _limitItem = -1;
		// 生成したアイテム
		private Dictionary<int, GameObject> _itemList = null;
		// 準備済みのアイテム(isActive=falseのアイテム)
		private List<GameObject> _standbyItems = null;
		// 生成したアイテムとそのクローン元
		private Dictionary<GameObject, GameObject> _itemBase = new Dictionary<GameObject, GameObject>();

		// drag可能なアイテム
		private int _dragableItemCount = 0; // アイテム数以下なら全部可能
		// 生成したアイテム数
		private int _itemCount = 111;

		/// <summary>
		/// Init runs last, so the name and limit must be stored first. A limit of zero or below
		/// means no cap, because addItemWithKey checks the cap only when it is positive.
		/// </summary>
		public ScrollUI(GameObject scrollObj, string itemPrefabName, int limitItem = -1)
		{
			_scrollObj = scrollObj;
			_itemPrefabName = itemPrefabName;
			_limitItem = limitItem;
			Init();
		}

		// オブジェクトを消してもいいタイミングで呼ぶ
		public void destroy()
		{
			// Destroys pooled and active items alike, then empties all three maps so none keeps
			// references to destroyed objects.
			foreach (GameObject ojb in _standbyItems)
			{
				UnityEngine.Object.Destroy(ojb);
			}
			_standbyItems.Clear();

			foreach (KeyValuePair<int,GameObject> item in _itemList)
			{
				UnityEngine.Object.Destroy(item.Value);
			}
			_itemList.Clear();
			_itemBase.Clear();

		}

		// baseObjからクローンされたアイテムをGridにつめる
		// repositionNow = true なら即時repositionが走る
		public GameObject addItemWithKey(GameObject baseObj,int key, bool repositionNow = false)
		{
			if(baseObj == null)
			{
				return null;
			}

			if(_limitItem > 0 && _itemList.Count >= _limitItem)
			{
				Debug.LogError("ScrollUI.addItem() error : item is too much!");
				return null;
			}

			if(_itemList.ContainsKey(key))
			{
				Debug.LogError("ScrollUI.addItem() error : key already inUse!");
				return null;
			}

			if(_gridObj == null)
			{
				return null;
			}

			GameObject target = null;

			// 使い回し可能なアイテムがあったら再活用
			int standbyIndex = _standbyItems.FindLastIndex(delegate (GameObject obj)
			{
				GameObject src;
				// Only hidden items cloned from this same template match, so a pooled copy of one
				// prefab is never handed out for another.
				return _itemBase.TryGetValue(obj, out src) && src == baseObj;
			});
			if(standbyIndex >= 0)
			{
				// Reuses the most recently hidden item of the same template first; a reused item keeps the
				// KeyDataScript it got when first cloned, so no new component is added here.
				target = _standbyItems[standbyIndex];
				_standbyItems.RemoveAt(standbyIndex);
				target.SetActive(true);
			}
			else
			{
				//アイテム生成
				target = UnityEngine.Object.Instantiate(baseObj) as GameObject;
				_itemBase[target] = baseObj;
				// Each clone gets its KeyDataScript here, disabled, only to carry the key set
				// below.
				KeyDataScript comp = target.AddComponent<KeyDataScript>();
				comp.enabled = false;
			}
			_itemList.Add(key,target);

			// 生成したアイテムがGridに入るように　位置調整
			Transform trans = target.transform;
			trans.parent = _gridObjTrans;
			trans.localScale = _gridObjTrans.localScale;
			target.transform.localPosition = Vector3.zero;
			target.transform.localRotation = _gridObjTrans.localRotation;
			// The name takes a running counter that starts at 111, so two adds from a template
			// named Row yield Row111 then Row112. Reused items are renamed too.
			target.name = baseObj.name + _itemCount;
			++_itemCount;

			//UIDragScrollView にScrollViewをセットしておく(スクロールできるように)
			UIDragScrollView scrl = target.GetComponent("UIDragScrollView") as UIDragScrollView;
			if(scrl)
			{
				scrl.scrollView = _uiScrollView;
			}

			// Itemにキーを設定
			KeyDataScript keyData = target.GetComponent<KeyDataScript>();
			keyData.key = key;

			// ドラッグ担当のアイテムを順次有効化
			if(_itemList.Count < _dragableItemCount)
			{
				// With _dragableItemCount 3, the first two items keep drag off and the third add
				// turns it on for all three. Each later item is enabled on its own. With a
				// threshold of 0, every add takes the last branch.
				if(scrl)
				{
					scrl.enabled = false;
				}
			}
			else if(_itemList.Count == _dragableItemCount)
			{
				foreach(KeyValuePair<int,GameObject> item in _itemList)
				{
					scrl = item.Value.GetComponent<UIDragScrollView>();
					if(scrl)
					{
						scrl.enabled = true;
					}
				}
			}
			else if(_itemList.Count > _dragableItemCount)
			{
				if(scrl)
				{
					scrl.enabled = true;
				}
			}

			// 即時Reposition
			if(repositionNow)
			{
				reposition(repositionNow);
			}

			return target;
		}

		// デフォルトアイテムをGridに入れる
		public GameObject addItemWithKey(int key, bool repositionNow = false)
		{
			return addItemWithKey(_itemObj, key, repositionNow);
		}

		// 削除
		public void removeItem(GameObject obj, int key)
		{
			// A missing key only logs an error. The object is still pooled and hidden, so callers
			// must pass the object that belongs to the key.
			if(!_itemList.Remove(key))
			{
				Debug.LogError("ScrollUI.addItem() error : no this Item");
			}

			_standbyItems.Add(obj);
			obj.SetActive(false);

			// ドラッグ可能なアイテムの調整
			UIDragScrollView scrl = null;
			// Mirrors the threshold in addItemWithKey: once the count falls below it, dragging is
			// turned off on every remaining item.
			if(_itemList.Count< _dragableItemCount)
			{
				foreach(KeyValuePair<int,GameObject> item in _itemList)
				{
					scrl = item.Value.GetComponent<UIDragScrollView>();
					if(scrl)
					{
						scrl.enabled = false;
					}
				}
			}
		}

		// keyからItemを取得
		public GameObject getItem(int key)
		{
			if(!_itemList.ContainsKey(key))
			{
				Debug.LogError("ScrollUI.getItem error : no this key : " + key);
				return null;
			}
			GameObject item = _itemList[key] as GameObject;
			return item;
		}

		// 全消し
		public void removeAll()
		{
			// The keys are copied first because removeItem removes from _itemList, and changing
			// that dictionary while enumerating it throws InvalidOperationException.
			Dictionary<int, GameObject> temp = new Dictionary<int, GameObject>();
			foreach(KeyValuePair<int, GameObject> item in _itemList)
			{
				temp.Add(item.Key, item.Value);
			}

			foreach(KeyValuePair<int, GameObject> item in temp)
			{
				removeItem(item.Value,item.Key);
			}
		}

		// 手動reposition
		public void reposition(bool bReposPanel = false)
		{
			if(_uiGrid != null)
			{
				_uiGrid.Reposition();
				_gridObj.SetActive(false);
				_gridObj.SetActive(true);
			}
			if(!bReposPanel && _uiScrollView != null)
			{
			}
		}

		// リスト数
		public int getListCount()
		{
			if(_itemList == null)
			{
				return 0;
			}
			return _itemList.Count;
		}

		// リストに入っているキーを全取得
		public Dictionary<int, GameObject>.KeyCollection getAllKey()
		{
			// This is the dictionary's live key view, so it reflects later adds and removes, and
			// it throws if the list changes while a caller enumerates it.
			return _itemList.Keys;
		}

		//ソーティング
		public UIGrid.Sorting sorting 
		{
			set
			{
				if(_uiGrid != null)
				{
					_uiGrid.sorting = value;				

				}
			}
		}

		void Init ()
		{
			_itemList = new Dictionary<int, GameObject>();
			_standbyItems = new List<GameObject>();

			// アイテムの取得
			string prefabPath = string.Empty;
			// Outside asset-bundle mode, the prefab is first looked up by its asset path. If that
			// fails, or in bundle mode, Resources.Load under gui_prefabs is tried next.
			if(!UjApplicationSetting.IsLoadFromAssetBundle)
			{
				prefabPath = string.Format("Assets/{0}/gui_prefabs/{1}.prefab", UjApplicationSetting.DefaultNguiPath, _itemPrefabName);
				_itemObj = UnityEngine.Resources.LoadAssetAtPath(prefabPath, typeof(GameObject)) as GameObject;
			}

			if(_itemObj == null)
			{
				prefabPath = string.Format("gui_prefabs/{0}", _itemPrefabName);
				_itemObj =  UnityEngine.Resources.Load(prefabPath,typeof(GameObject)) as GameObject;
			}
			
			
			UIMgr.Panel panelInfo = null;
			// The panel pool is searched by exact object name only when both loads came back
			// empty.
			if(UIMgr.Instance.PanelPool!=null && UIMgr.Instance.PanelPool.Count>0 && _itemObj == null)		
			{				
				panelInfo = UIMgr.Instance.PanelPool.Find(delegate (UIMgr.Panel pl) 				
				{					
					return (pl.Panelobj!=null&&pl.Panelobj.name.Equals(_itemPrefabName));				
				});			
			}			
			if(panelInfo!=null)				
			{	
				_itemObj=panelInfo.Panelobj as GameObject;	// useOldPanel						
			}
			
			if(_itemObj == null)
			{
				Debug.LogError(string.Format("scroll item={0} is miss", _itemPrefabName));
			}

			// 表示用のオブジェクトの取得
			_gridObjTrans = _scrollObj.transform.FindChild("Grid");
			_gridObj = _gridObjTrans.gameObject;

			// 各種コンポーネントの取得
			_uiGrid = _gridObj.GetComponent<UIGrid>();
			_uiScrollView = _scrollObj.GetComponent<UIScrollView>();
			_uiPanel = _scrollObj.GetComponent<UIPanel>();

			_uiPanel.cullWhileDragging = true;

			// スクリプトの自動設定( ボタンは　他のスクリプトで対応)
			if(_itemObj != null)
			{
				UjAddon_ForwardEvents comp = _itemObj.GetComponent<UjAddon_ForwardEvents>();
				if(comp != null)
				{
					// The default prefab's event forwarder targets the scroll object only when
					// that object carries UjAddon_UIPanel; otherwise it is cleared.
					if(_scrollObj.GetComponent<UjAddon_UIPanel>() != null)
					{
						comp.panelGameobj = _scrollObj;
					}
					else
					{
						comp.panelGameobj = null;
					}
				}
			}
		}

	}
}
