/*
 * Runs the equipment screen. It creates nine nested windows and one shared hero-model object, and
 * routes server replies to the windows that need refreshing. On start it hides the secondary
 * windows, subscribes to seven equipment reply commands and requests the equipment list. The list
 * reply builds the hero grid and, when a hero ID was passed in, opens that hero's detail window.
 * The windows call each other through _parentProc: the list filters heroes or items into two
 * scroll views, a hero click opens UIEquipInfo, a slot click opens UIEquipCombine, and item clicks
 * open UIBagEquipInfo or UIItemSource. Each server action raises a waiting indicator, sends a
 * NetRequest call, and depends on the matching reply case here to refresh pages and clear the
 * indicator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EldaTor;
using ucNetFramework;
using Mars;
using ucTable;
using P31RestKit;

/// <summary>
/// Owns the window instances and the model object. The window classes are nested, so they read
/// these private fields directly through their _parentProc reference instead of going through
/// accessors.
/// </summary>
public class ProcEquipment : ProcBase
{
	/// <summary>
	/// Number of slots a hero must have filled before UIEquipInfo offers a level-up confirmation.
	/// It matches the six slot items that the info window's page builders loop over.
	/// </summary>
	const int MAX_EQUIPMENT = 6;

	//当前起始页从上一个界面 跳转到装备界面时
	int startHero;

	/// <summary>
	/// Shared host for every hero preview, created in V_Proc_Create with a UIModelSetter attached.
	/// UIEquipInfo.LoadModel polls until this is non-null and then drives all previews through that
	/// component.
	/// </summary>
	GameObject objModel;

	//========================================================
	//                        Wnd
	//========================================================
	UIEquipBg _uiEquipBg;
	/// <summary>
	/// Each window field is assigned once in V_Proc_Create and set to null in V_Proc_Destroy. Both
	/// the reply handler and the nested windows use these fields directly.
	/// </summary>
	UIEquipList _uiEquipList;
	UIEquipInfo _uiEquipInfo;
	UIEquipHeroSV _uiEquipHeroSV;
	UIEquipItemSV _uiEquipItemSV;
	UIEquipCombine _uiEquipCombine;
	UIItemSource _uiEquipSource;
	UIBagEquipInfo _uiBagEquipInfo;
	UIEquipRule _uiEquipRule;

	//========================================================
	//                        override func
	//========================================================

	protected override void V_Proc_Create()
	{
		bEnableAddWnd = true;
		//Load wnd here
		_uiEquipBg = new UIEquipBg( this );
        // Each window is registered under a DefWndNameID key. GetWndClass in the reply handler
        // looks windows up by these same keys to test beDestroyed and visible, so a key changed
        // here must also change there.
        AddWnd( DefWndNameID.UI_EQUIP_BG, _uiEquipBg );

		_uiEquipList = new UIEquipList( this );
		AddWnd(DefWndNameID.UI_EQUIP_LIST, _uiEquipList);

		_uiEquipInfo = new UIEquipInfo( this );
        AddWnd( DefWndNameID.UI_EQUIP_INFO, _uiEquipInfo );

		_uiEquipHeroSV = new UIEquipHeroSV( this );
        AddWnd( DefWndNameID.UI_EQUIP_HERO_SV, _uiEquipHeroSV );

		_uiEquipItemSV = new UIEquipItemSV( this );
        AddWnd( DefWndNameID.UI_EQUIP_ITEM_SV, _uiEquipItemSV );

		_uiEquipCombine = new UIEquipCombine( this );
        AddWnd( DefWndNameID.UI_EQUIP_COMBINE, _uiEquipCombine );

		_uiEquipSource = new UIItemSource( this );
        AddWnd( DefWndNameID.UI_ITEM_SOURCE, _uiEquipSource );

		_uiBagEquipInfo = new UIBagEquipInfo( this );
        AddWnd( DefWndNameID.UI_BAG_EQUIP_INFO, _uiBagEquipInfo );

		_uiEquipRule = new UIEquipRule( this );
		AddWnd (DefWndNameID.UI_EQUIP_RULE, _uiEquipRule);

		bEnableAddWnd = false;

		//var
		objModel = UnityEngine.Object.Instantiate(Resources.Load("gui_prefabs/UIHeroEquipListModelSetting"), Vector3.zero, Quaternion.identity) as GameObject;
		// The UIModelSetter is added only when the prefab does not already carry one. This way
		// LoadModel's GetComponent<UIModelSetter> call finds a component on the loaded object.
		if (objModel != null && objModel.GetComponent<UIModelSetter>() == null)
			objModel.AddComponent<UIModelSetter>();
	}
	protected override void V_Create_End()
	{
		// Five secondary windows start hidden. Clicks in the list and detail windows open them
		// later. The list, background and the two scroll windows are left to SetPageByMode.
		_uiEquipInfo.visible = false;
		_uiEquipCombine.visible = false;
		_uiEquipSource.visible = false;
		_uiBagEquipInfo.visible = false;
		_uiEquipRule.visible = false;

		//incoming check
		startHero = 0;

		// Seven reply subjects are observed, and each maps to one case in
		// V_onNetReplySubjectNotify. They are attached before requestUpdateEquipList is sent at
		// the end of this method, so the list reply has an observer when it arrives.
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_EQUIP_LIST_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_USE_EQUIPMENT_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_GET_EQUIPITEMDATA_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_TAKEOFF_EQUIPMENT_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_EQUIPMENT_LEVELUP_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_COMBINE_EQUIPMENT_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_SELL_EQUIPMENT_REPLY).observer);

		// The first process parameter, when present, is a hero ID to open directly. The (int) cast
		// unboxes, so the caller must pass a boxed int. A null or empty parameter list leaves
		// startHero at 0, which the list reply treats as "no hero requested".
		if (_parList != null && _parList.Count > 0)
		{
			startHero = (int)_parList [0];
		}

		// Nothing in the list is filled until this request's reply arrives. The
		// ON_UPDATEEQUIPLIST_REPLY case then builds the hero page and hides the loading indicator.
		NetRequest.instance.requestUpdateEquipList ();
	}
	protected override void V_Proc_Destroy()
	{
		_uiEquipBg = null;
		_uiEquipList = null;
		_uiEquipInfo = null;
		_uiEquipHeroSV = null;
		_uiEquipItemSV = null;
		_uiEquipCombine = null;
		_uiEquipSource = null;
		_uiBagEquipInfo = null;
		_uiEquipRule = null;

		// Stops the model loaders. Destroying the shared model object after that removes every hero
		// preview with it.
		StopRoutines();
		UnityEngine.Object.Destroy (objModel);
	}

	/// <summary>
	/// Dispatches each observed reply. Every case guards its UI work with beDestroyed checks on the
	/// windows it touches. The list is refreshed only when the hero scroll view is both alive and
	/// visible. Each case then clears the indicator its request raised: showLoading for the list
	/// update and showWaiting for all the others.
	/// </summary>
	protected override void V_onNetReplySubjectNotify(Subject suject, eSubjectKind notifyKind, ArrayList args)
	{
		switch (notifyKind) 
		{
		case eSubjectKind.ON_UPDATEEQUIPLIST_REPLY:
			// First load. initPage switches to hero mode with filter 0. With a startHero,
			// SetFilter(classID + 1) picks the class toggle, and toggle k filters by mask 1 << (k
			// - 1). So classID 0 gives toggle 1 and mask 1, and classID 2 gives toggle 3 and mask
			// 4. A hero the player does not own gets a message box instead of the detail window.
			if (!GetWndClass<UIEquipHeroSV>(DefWndNameID.UI_EQUIP_HERO_SV).beDestroyed)
			{
				_uiEquipList.initPage ();
				if (startHero != 0)
				{
					if(PlayerData.instance.equipMgr.hasHero(startHero))
					{
						var row = TableManager.GetItem<GoodGuyTable,GoodGuyRow> ((uint)startHero);
						_uiEquipList.SetFilter (row.classID + 1);
						_uiEquipInfo.showWndWithModel (startHero);
					}
					else
						MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(2278));
				}
			}
			// Loading is cleared even when the hero scroll view is already destroyed, so the
			// indicator does not stay up after the list reply.
			MainBaseBehaviour.procMgr.showLoading(false);
			break;
		// The item data, use and take-off cases run the same refresh. They rebuild the detail
		// pages (refreshPage returns at once while the detail window is hidden). In hero mode they
		// also rebuild the list, so its Show markers and frame colors follow the new equipment
		// state.
		case eSubjectKind.ON_GETEQUIPITEMDATA_REPLY:
			if (!GetWndClass<UIEquipInfo>(DefWndNameID.UI_EQUIP_INFO).beDestroyed)
			{
				_uiEquipInfo.refreshPage ();
			}
			if (!GetWndClass<UIEquipHeroSV>(DefWndNameID.UI_EQUIP_HERO_SV).beDestroyed && GetWndClass<UIEquipHeroSV>(DefWndNameID.UI_EQUIP_HERO_SV).visible)
			{
				_uiEquipList.refreshPage ();
			}
			MainBaseBehaviour.procMgr.showWaiting(false);
			break;
		case eSubjectKind.ON_USEEQUIPMENT_REPLY:
			if (!GetWndClass<UIEquipInfo>(DefWndNameID.UI_EQUIP_INFO).beDestroyed)
			{
				_uiEquipInfo.refreshPage ();
			}
			if (!GetWndClass<UIEquipHeroSV>(DefWndNameID.UI_EQUIP_HERO_SV).beDestroyed && GetWndClass<UIEquipHeroSV>(DefWndNameID.UI_EQUIP_HERO_SV).visible)
			{
				_uiEquipList.refreshPage ();
			}
			MainBaseBehaviour.procMgr.showWaiting(false);
			break;
		case eSubjectKind.ON_TAKEOFFEQUIPMENT_REPLY:
			if (!GetWndClass<UIEquipInfo>(DefWndNameID.UI_EQUIP_INFO).beDestroyed)
			{
				_uiEquipInfo.refreshPage ();
			}
			if (!GetWndClass<UIEquipHeroSV>(DefWndNameID.UI_EQUIP_HERO_SV).beDestroyed && GetWndClass<UIEquipHeroSV>(DefWndNameID.UI_EQUIP_HERO_SV).visible)
			{
				_uiEquipList.refreshPage ();
			}
			MainBaseBehaviour.procMgr.showWaiting(false);
			break;
		// Level-up also plays the fly effect through onLevelUp after the pages show the new tier.
		// Both calls happen only while the detail window still exists.
		case eSubjectKind.ON_EQUIPMENTLEVELUP_REPLY:
			if (!GetWndClass<UIEquipInfo>(DefWndNameID.UI_EQUIP_INFO).beDestroyed)
			{
				_uiEquipInfo.refreshPage ();
                _uiEquipInfo.onLevelUp();
			}
			if (!GetWndClass<UIEquipHeroSV>(DefWndNameID.UI_EQUIP_HERO_SV).beDestroyed && GetWndClass<UIEquipHeroSV>(DefWndNameID.UI_EQUIP_HERO_SV).visible)
			{
				_uiEquipList.refreshPage ();
			}
			MainBaseBehaviour.procMgr.showWaiting(false);
			break;
		// This case is guarded by the combine window, yet it refreshes the detail pages first and
		// then calls onComplete. The animation callback in onComplete redraws the combine panel
		// with the new ingredient counts.
		case eSubjectKind.ON_COMBINEEQUIPMENT_REPLY:
			if (!GetWndClass<UIEquipCombine>(DefWndNameID.UI_EQUIP_COMBINE).beDestroyed)
			{
				_uiEquipInfo.refreshPage ();
                _uiEquipCombine.onComplete();
			}
			if (!GetWndClass<UIEquipHeroSV>(DefWndNameID.UI_EQUIP_HERO_SV).beDestroyed && GetWndClass<UIEquipHeroSV>(DefWndNameID.UI_EQUIP_HERO_SV).visible)
			{
				_uiEquipList.refreshPage ();
			}
			MainBaseBehaviour.procMgr.showWaiting(false);
			break;
		// A sale changes counts shown in item mode. The list is therefore rebuilt with the current
		// filter, and the bag info popup is closed. Both the item scroll view and the bag info
		// window must still exist for this to run.
		case eSubjectKind.ON_SELLEQUIPMENT_REPLY:
			if (!GetWndClass<UIEquipItemSV>(DefWndNameID.UI_EQUIP_ITEM_SV).beDestroyed 
			    && !GetWndClass<UIBagEquipInfo>(DefWndNameID.UI_BAG_EQUIP_INFO).beDestroyed)
			{
				_uiEquipList.refreshPage ();
				_uiBagEquipInfo.visible = false;
			}
			MainBaseBehaviour.procMgr.showWaiting(false);
			break;
		}
	}

	//========================================================
	//                      custom func
	//========================================================

	public bool checkCanCombime(int eqID, bool showMsg  = false)
	{
		// The ingredient rules come from the EquipmentRow, where combineDataID and
		// combineDataCount are parallel lists. Three cases mean the item cannot be combined: a
		// missing row, an empty recipe, or lists of different length.
		var row = TableManager.GetItem<EquipmentTable, EquipmentRow>((uint)eqID);
		if (row == null)
			return false;

		if (row.combineDataID.Count <= 0 || row.combineDataID.Count != row.combineDataCount.Count)
			return false;

		// Each ingredient must be owned with at least the required count. For example, IDs [A, B]
		// with counts [2, 1], when the player owns 3 A and 0 B, fails on B. The first shortfall
		// returns false, and the shortage message appears only when showMsg is set.
		for (int i = 0 ; i < row.combineDataID.Count ; i++)
		{
			if (!PlayerData.instance.equipMgr.hasEquipment (row.combineDataID [i])
				|| PlayerData.instance.equipMgr.getEquipmentCount (row.combineDataID [i]) < row.combineDataCount [i])
			{
				if (showMsg)
					MainBaseBehaviour.procMgr.showMsgBox (TableManager.GetString (2261), TableManager.GetString (2262));
				return false;
			}
		}

		// The money and bag-space checks run only when showMsg is true. A silent call, as in
		// insertPage1Data's slot status, therefore reports true on ingredients alone. The combine
		// button's call also requires combineCost money and one free bag slot.
		if (showMsg && PlayerData.instance.money < row.combineCost)
		{
			MainBaseBehaviour.procMgr.showMsgBox(TableManager.GetString(2261), TableManager.GetString(2263));
			return false;
		}

		if (showMsg && !PlayerData.instance.equipMgr.checkBagSpaceEnough (1))
		{
			MainBaseBehaviour.procMgr.showMsgBox(TableManager.GetString(2261), TableManager.GetString(2275));
			return false;
		}

		return true;
	}

	/// <summary>
	/// Maps a hero level to an RGBA vector with 0..1 components. Level 1 or below is white, and
	/// bands 2-3, 4-6, 7-10 and 11-15 each get their own color, the same bands used by
	/// UIEquipInfo.getColorStr. Levels above 15 log an error and return the initial vector (0, 0,
	/// 0, 255).
	/// </summary>
	public Vector4 getColorByHeroLevel(int level)
	{
		Vector4 color = new Vector4 (0, 0, 0, 255);
		if (level <= 1)
		{
            color = new Vector4(1f , 1f, 1f, 1f);
		}
		else if (level <= 3)
		{
            color = new Vector4(64f/255 , 245f/255, 65f/255, 1f);
        }
        else if (level <= 6)
		{
            color = new Vector4(58f/255 , 214f/255, 248f/255, 1f);
        }
        else if (level <= 10)
		{
            color = new Vector4(1f , 79f/255, 237f/255, 1f);
        }
        else if (level <= 15)
		{
            color = new Vector4(1f , 182f/255, 24f/255, 1f);
        }
		else
		{
            Debug.LogError("unknown level = " + level);
        }
		return color;
	}

	/// <summary>
	/// Restores the detail window after the item source panel closes. With show false,
	/// showWndWithModel keeps the current hero and tab, hides the recipe hint and reloads the
	/// model. LoadModel then re-activates the model because the window is visible. Nothing happens
	/// while the detail window is hidden.
	/// </summary>
	public void onCloseItemSource()
	{
		if (_uiEquipInfo != null && _uiEquipInfo.visible)
		{
			_uiEquipInfo.showWndWithModel (_uiEquipInfo.nowHeroID,false);
		}
	}

	//====================================================
	//
	//====================================================
	sealed class UIEquipCombine : WndBase
	{
		/// <summary>
		/// The combine window shows one required item of a hero slot at the top. Below that it
		/// shows a chain of up to four items the user drilled into, and the recipe of the selected
		/// chain item. The _parentProc reference reaches the item source and detail windows and
		/// checkCanCombime.
		/// </summary>
		ProcEquipment _parentProc;

		//====================================================

		GameObject _closeWnd;
		UISprite _equipFrame;
		UITexture _equipIcon;
		GameObject _equipPuzzle;
		UILabel _equipUID;
		UILabel _equipName;
		UILabel _equipCount;
		UILabel _equipAttr;
		UILabel _equipContent;
		UILabel _equipCondition;
		GameObject _doUseEquip;
		GameObject _showCombineEquip;

		//====================================================

		List<GameObject> _chain = new List<GameObject>();
		/// <summary>
		/// The _chain lists are parallel, with one entry per fixed chain slot filled in V_Create
		/// (four slots). Index i of each list belongs to the same slot GameObject, and
		/// _chain.IndexOf turns a click back into that index.
		/// </summary>
		List<UILabel> _chainUID = new List<UILabel>();
		List<UISprite> _chainFrame = new List<UISprite>();
		List<UITexture> _chainIcon = new List<UITexture>();
		List<GameObject> _chainPuzzle = new List<GameObject>();
		List<GameObject> _chainChoose = new List<GameObject>();
		UILabel _combineEquipUID;
		UISprite _combineEquipFrame;
		UITexture _combineEquipIcon;
		GameObject _combineEquipPuzzle;
		UILabel _combineEquipName;

		//====================================================

		UIHorizontalCenterGrid _combineGrid;
		List<UILabel> _gridUID = new List<UILabel>();
		List<UISprite> _gridFrame = new List<UISprite>();
		List<UITexture> _gridIcon = new List<UITexture>();
		List<GameObject> _gridPuzzle = new List<GameObject>();
		List<GameObject> _gridShow = new List<GameObject>();
		List<UILabel> _gridCount = new List<UILabel>();

		UILabel _price;

		GameObject _doCombine;

        //====================================================

        UISprite _combineComplete;

        //====================================================

		int nowHeroID;
		/// <summary>
		/// nowHeroID and nowPos identify the hero and slot index the window was opened for.
		/// nowEquipID is the required item for that slot and stays fixed while the user browses the
		/// chain.
		/// </summary>
		int nowPos;
		int nowEquipID;//当前显示的ID
		int nowCombineIndex;//当前可能合成
		/// <summary>
		/// Path of equipment IDs, starting with nowEquipID at index 0 and continuing through the
		/// ingredients the user opened. nowCombineIndex selects the entry that the middle panel and
		/// the combine button act on. When a branch changes, the list is replaced by a new one
		/// instead of being edited in place.
		/// </summary>
		List<int> combineChain = new List<int>();

		/// <summary>
		/// Set to false while the completion animation runs. Every click is then swallowed (the
		/// handler returns true) until the tween callback sets it back. Showing the window also
		/// resets it.
		/// </summary>
		bool canCombine = true;

		//====================================================
		//                      override func
		//====================================================
		public UIEquipCombine (ProcBase proc)
			: base(proc)
		{
			_anchor = UIAnchor.Side.Center;
			_prefabName = "UIEquipCombine";

			// The as-cast yields null if this window is hosted by a process of another type. Every
			// later _parentProc access assumes ProcEquipment.
			_parentProc = _proc as ProcEquipment;
			_pixelPerfect = false;
		}

		protected override void V_Create ()
		{
			// The widgets are found by fixed paths inside the prefab. Transform.Find returns null
			// for a missing path, so a renamed node fails at the following GetComponent or
			// gameObject access.
			_closeWnd = _panelTransform.Find ("Main/Button_cancel").gameObject;
			_equipFrame = _panelTransform.Find ("Main/Item_View/frame").GetComponent<UISprite> ();
			_equipIcon = _panelTransform.Find ("Main/Item_View/Icon").GetComponent<UITexture> ();
			_equipPuzzle = _panelTransform.Find ("Main/Item_View/Puzzle").gameObject;
			_equipUID = _panelTransform.Find ("Main/Item_View/Label_UID").GetComponent<UILabel> ();
			_equipName = _panelTransform.Find ("Main/Label_name").GetComponent<UILabel> ();
			_equipCount = _panelTransform.Find ("Main/Label_own").GetComponent<UILabel> ();
			_equipAttr = _panelTransform.Find ("Main/Label_content").GetComponent<UILabel> ();
			_equipContent = _panelTransform.Find ("Main/Label_itemdesc").GetComponent<UILabel> ();
			_equipCondition = _panelTransform.Find ("Main/Label_condition").GetComponent<UILabel> ();
			_doUseEquip = _panelTransform.Find ("Main/Button_equip").gameObject;
			_showCombineEquip = _panelTransform.Find ("Main/Button_combine").gameObject;

			// The slots are named Item_BagView_1 to _4, so i runs from 1 to 4 while the list
			// indices run from 0 to 3. setCombineUp shows only as many slots as combineChain has
			// entries.
			for (int i = 1; i < 5; i++)
			{
				_chain.Add(_panelTransform.Find(string.Format("Combine/Up/Item_BagView_{0}", i)).gameObject);
				_chainUID.Add(_panelTransform.Find(string.Format("Combine/Up/Item_BagView_{0}/Label_UID", i)).GetComponent<UILabel>());
				_chainFrame.Add(_panelTransform.Find(string.Format("Combine/Up/Item_BagView_{0}/frame", i)).GetComponent<UISprite>());
				_chainIcon.Add(_panelTransform.Find(string.Format("Combine/Up/Item_BagView_{0}/Icon", i)).GetComponent<UITexture>());
				_chainPuzzle.Add(_panelTransform.Find(string.Format("Combine/Up/Item_BagView_{0}/Puzzle", i)).gameObject);
				_chainChoose.Add(_panelTransform.Find(string.Format("Combine/Up/Item_BagView_{0}/Chose", i)).gameObject);
			}

			_combineEquipName = _panelTransform.Find ("Combine/Label_itemname").GetComponent<UILabel> ();
			_combineEquipUID = _panelTransform.Find ("Combine/Mid/Item_Main/Label_UID").GetComponent<UILabel> ();
			_combineEquipFrame = _panelTransform.Find ("Combine/Mid/Item_Main/frame").GetComponent<UISprite> ();
			_combineEquipIcon = _panelTransform.Find ("Combine/Mid/Item_Main/Icon").GetComponent<UITexture> ();
			_combineEquipPuzzle = _panelTransform.Find ("Combine/Mid/Item_Main/Puzzle").gameObject;
			_combineGrid = _panelTransform.Find ("Combine/Mid/Detail").GetComponent<UIHorizontalCenterGrid> ();

			_price = _panelTransform.Find ("Combine/Money/ShowMoney_label").GetComponent<UILabel> ();

			_doCombine = _panelTransform.Find ("Combine/Button_combine").gameObject;

            _combineComplete = _panelTransform.Find("Combine/Sprite_AllDone").GetComponent<UISprite>();
		}

		protected override void V_Destroy ()
		{
		}

		protected override void V_ProcessLabel ()
		{
			// Both combine buttons, the one in Main and the one in Combine, get the same string ID
			// as their label.
			SetUILabel ("Main/Button_equip/Label", TableManager.GetString (2241));
			SetUILabel ("Main/Button_combine/Label", TableManager.GetString (2242));

			SetUILabel ("Combine/Money/ShowMoney_title", TableManager.GetString (2243));
			SetUILabel ("Combine/Button_combine/Label", TableManager.GetString (2242));
		}

		/// <summary>
		/// Re-enables clicks on every opening. A window closed during the completion animation
		/// therefore does not reopen with clicks blocked.
		/// </summary>
		protected override void V_postVisible (bool isVisible)
		{
			if (isVisible)
			{
				canCombine = true;
			}
		}

		protected override bool V_OnNguiWndEvent (aNguiEvent e)
		{
			bool ret = false;
			if (e.eventType == NguiEventType.onClick)
			{
				// Checked before the clicked object is identified, so even the close button is
				// ignored while the completion animation plays.
				if (!canCombine)
					return true;
				if (e.fromGameObj.Equals (_closeWnd))
				{
					visible = false;
					ret = true;
				}
				else if(e.fromGameObj.Equals( _doUseEquip))
				{
					// The equip checks run in this order: the hero's slot nowPos is already
					// filled, no copy of nowEquipID is owned, the player level is below the item's
					// level. Each failure shows its own message. Only when all pass does the
					// confirmation dialog appear, with doUseEquipment run on confirm.
					var row = TableManager.GetItem<EquipmentTable, EquipmentRow>((uint)nowEquipID);

					Dictionary<int, int> dic = PlayerData.instance.equipMgr.getHeroEquipment (nowHeroID);
					if (dic.ContainsKey (nowPos))
					{
						MainBaseBehaviour.procMgr.showMsgBox(TableManager.GetString(2256), TableManager.GetString(2280));
					}
					else if (PlayerData.instance.equipMgr.getEquipmentCount(nowEquipID) <= 0)
					{
						MainBaseBehaviour.procMgr.showMsgBox(TableManager.GetString(2256), TableManager.GetString(2257));
					}
					else if (PlayerData.instance.level < row.level)
					{
						MainBaseBehaviour.procMgr.showMsgBox(TableManager.GetString(2256), TableManager.GetString(2258));
					}
					else
						MainBaseBehaviour.procMgr.showMsgBox2(TableManager.GetString(2254), TableManager.GetString(2255), doUseEquipment, new ArrayList());
                	ret = true;
				}
				else if (_chain.Contains (e.fromGameObj))
				{
					// Clicking a chain slot selects that link. Clicking the link that is already
					// selected skips the redraw of the marker and the middle panel.
					if (_chain.IndexOf (e.fromGameObj) != nowCombineIndex)
					{
						nowCombineIndex = _chain.IndexOf (e.fromGameObj);
						setChoose ();
						setCombineMid ();
					}
					ret = true;
				}
				else if (_combineGrid.UsingCridList.Contains (e.fromGameObj.transform))
				{
					// setCombineMid set the grid cell's KeyDataScript key to the ingredient ID. An
					// ingredient with its own recipe becomes the next chain link. One without a
					// recipe opens the item source panel and hides the hero model.
					int equipID = e.fromGameObj.transform.GetComponent<KeyDataScript>().key;
					var row = TableManager.GetItem<EquipmentTable, EquipmentRow>((uint)equipID);
					if (row.combineDataID.Count > 0)
					{
						// The chain is kept when the next entry already holds this ID, so moving
						// back up and down the same path keeps deeper links. Otherwise it is cut
						// after the current link and the ID is appended. For example, with chain
						// [A, B, C] at index 0, clicking B moves to index 1 and keeps [A, B, C],
						// while clicking D instead yields [A, D].
						nowCombineIndex++;
						if (combineChain.Count <= nowCombineIndex || combineChain[nowCombineIndex] != equipID)
						{
							//先multiline再赋值 保证其他引用不会动
							var tmp = combineChain.GetRange(0, nowCombineIndex);
							tmp.Add (equipID);
							combineChain = tmp;
						}
						setCombineUp();
						setCombineMid();
					}
					else
					{
						_parentProc._uiEquipSource.showItemSource(row.itemID);
						_parentProc._uiEquipInfo.setModelVisible(false);
					}
					ret = true;
				}
				else if (e.fromGameObj.Equals(_doCombine))
				{
					// Uses the full check with messages, so money and bag space are verified for
					// the selected link before the confirmation dialog appears.
					if (_parentProc.checkCanCombime (combineChain[nowCombineIndex], true))
					{
						MainBaseBehaviour.procMgr.showMsgBox2(TableManager.GetString(2259), TableManager.GetString(2260), doCombineEquipment, new ArrayList());
					}
					ret = true;
				}
			}
			return ret;
		}

		//====================================================
		//                      custom func
		//====================================================

		private void doUseEquipment(ArrayList args)
		{
			// Raises the waiting indicator that the ON_USEEQUIPMENT_REPLY case clears, then closes
			// this window. The detail window refreshes when that reply arrives.
			MainBaseBehaviour.procMgr.showWaiting(true);
			NetRequest.instance.requestUseEquipment (nowHeroID, nowPos, nowEquipID);
			visible = false;
		}

		private void doCombineEquipment(ArrayList args)
		{
			MainBaseBehaviour.procMgr.showWaiting(true);
			// Combines the selected chain link, which is not necessarily nowEquipID. The reply
			// case then calls onComplete, which steps the chain back toward the root.
			NetRequest.instance.requestCombineEquipment (combineChain[nowCombineIndex]);
		}

		/// <summary>
		/// Opens the window for one hero slot. An unknown reqEquipID only logs an error and leaves
		/// the window as it was. Otherwise the chain restarts as [reqEquipID] at index 0 and the
		/// window is shown before its labels are filled. The top panel, the chain and the recipe
		/// are then drawn from the tables and the player's inventory.
		/// </summary>
		public void ShowWnd(int heroID, int pos, int reqEquipID)
		{
			var row = TableManager.GetItem<EquipmentTable, EquipmentRow>((uint)reqEquipID);
			if (row != null)
			{
				nowHeroID = heroID;
				nowPos = pos;
				nowEquipID = reqEquipID;

				combineChain.Clear();
				combineChain.Add(nowEquipID);
				nowCombineIndex = 0;

				visible = true;

				//
				_equipUID.text = gDefines.GameMode == gDefines.eGameMode.Develop ? reqEquipID.ToString() : string.Empty;
				IconLoader.Instance.loadIcon(row.iconID, _equipIcon);
				_equipFrame.color = PlayerData.instance.equipMgr.getColorByEquipID(nowEquipID);
				var itemRow = TableManager.GetItem<ItemTable, ItemRow>((uint)row.itemID);
				if(itemRow != null)
				{
					_equipName.text = TableManager.getItemName((uint)row.itemID);
					updateEquipmentCount();
					_equipAttr.text = getAttrString(reqEquipID);
					_equipContent.text = TableManager.getItemHelp((uint)row.itemID);
					// The condition label is green with one string when the player level meets
					// row.level. Otherwise it is red, with the required level formatted into
					// another string.
					if (PlayerData.instance.level >= row.level)
					{
						_equipCondition.text = TableManager.GetString(2276);
						_equipCondition.color = new Vector4(54f/255, 1, 56f/255, 1);
					}
					else
					{
						_equipCondition.text = string.Format(TableManager.GetString(2240), row.level);
						_equipCondition.color = new Vector4(1, 0, 0, 1);
					}
				}
				else{
					Debug.LogError("equip row error, heroID = " + heroID + " pos = " + pos + " reqEquipID = " + reqEquipID + " itemID = " + row.itemID);
				}

				//
				setCombineUp();
				setCombineMid();
			}
			else
				Debug.LogError("equip row error, heroID = " + heroID + " pos = " + pos + " reqEquipID = " + reqEquipID);
		}

		/// <summary>
		/// Refreshes only the owned count of nowEquipID. It runs when the window opens and after a
		/// combine at the chain root, where that count has just changed.
		/// </summary>
		void updateEquipmentCount()
		{
			_equipCount.text = string.Format(TableManager.GetString(2239), PlayerData.instance.equipMgr.getEquipmentCount(nowEquipID));
		}

		/// <summary>
		/// Moves the selection marker to nowCombineIndex. Slots past the chain length are left
		/// alone here because setCombineUp hides those slot objects.
		/// </summary>
		private void setChoose()
		{
			for (int i = 0; i < _chain.Count; i++)
			{
				if (i < combineChain.Count)
				{
					_chainChoose[i].SetActive(i == nowCombineIndex);
				}
			}
		}

		/// <summary>
		/// Shows one slot per chain entry, up to the four fixed slots; entries beyond that are not
		/// drawn. Items with itemtype 29 get the Puzzle overlay, tinted with the slot's frame
		/// color. The method ends with setChoose so the marker follows the rebuilt chain.
		/// </summary>
		private void setCombineUp()
		{
			for (int i = 0; i < _chain.Count; i++)
			{
				_chain[i].SetActive(i < combineChain.Count);
				if (i < combineChain.Count)
				{
					var row = TableManager.GetItem<EquipmentTable, EquipmentRow>((uint)combineChain[i]);
					_chainUID[i].text = gDefines.GameMode == gDefines.eGameMode.Develop ? combineChain[i].ToString() : string.Empty;
					IconLoader.Instance.loadIcon(row.iconID, _chainIcon[i]);
					_chainFrame[i].color = PlayerData.instance.equipMgr.getColorByEquipID(combineChain[i]);
					_chainPuzzle[i].SetActive(row.itemtype == 29);
					if (row.itemtype == 29)
					{
						_chainPuzzle[i].transform.Find("Sprite (puzzle)").GetComponent<UISprite>().color = _chainFrame[i].color;
					}
				}
			}

			//choose
			setChoose();
		}

		/// <summary>
		/// Draws the selected link and its recipe. The grid is resized to the ingredient count.
		/// Each cell shows owned/required, red when short, and stores the ingredient ID in a
		/// KeyDataScript that the click handler reads back. For example, owning 1 when 3 are needed
		/// shows 1/3 in red. The price turns red when the player's money is below combineCost.
		/// </summary>
		private void setCombineMid()
		{
			var equipmentRow = TableManager.GetItem<EquipmentTable, EquipmentRow>((uint)combineChain[nowCombineIndex]);
			_combineEquipName.text = TableManager.getItemName((uint)equipmentRow.itemID);
			_combineEquipUID.text = gDefines.GameMode == gDefines.eGameMode.Develop ? combineChain[nowCombineIndex].ToString() : string.Empty;
			IconLoader.Instance.loadIcon(equipmentRow.iconID, _combineEquipIcon);
			_combineEquipFrame.color = PlayerData.instance.equipMgr.getColorByEquipID(combineChain[nowCombineIndex]);
			_combineEquipPuzzle.SetActive(equipmentRow.itemtype == 29);
			if (equipmentRow.itemtype == 29)
			{
				_combineEquipPuzzle.transform.Find("Sprite (puzzle)").GetComponent<UISprite>().color = _combineEquipFrame.color;
			}

			int NeedItemCount = equipmentRow.combineDataID.Count;
			_combineGrid.Reposition(NeedItemCount);
			Transform g = null;
			EquipmentRow resultEquipmentRow = null;
			for (int i = 0; i < NeedItemCount; i++)
			{
				g = _combineGrid.UsingCridList[i];

				g.Find ("Label_UID").GetComponent<UILabel> ().text = gDefines.GameMode == gDefines.eGameMode.Develop ? equipmentRow.combineDataID[i].ToString() : string.Empty;
				g.Find ("Label_Num").GetComponent<UILabel> ().text = string.Format("{0}/{1}"
				                                                       , PlayerData.instance.equipMgr.getEquipmentCount (equipmentRow.combineDataID [i])
				                                                       , equipmentRow.combineDataCount [i]
				                                                       );
				g.Find ("Label_Num").GetComponent<UILabel> ().color 
					= PlayerData.instance.equipMgr.getEquipmentCount (equipmentRow.combineDataID [i])
			            	< equipmentRow.combineDataCount [i] ? new Vector4 (1f, 0, 0, 1f) : new Vector4 (255f/255, 255f/255, 158f/255, 1f);

				// resultEquipmentRow holds the ingredient's own row, which is used only for its
				// icon and item type. The owned/required numbers come from the selected link's
				// row.
				resultEquipmentRow = TableManager.GetItem<EquipmentTable, EquipmentRow>((uint)equipmentRow.combineDataID[i]);
				IconLoader.Instance.loadIcon(resultEquipmentRow.iconID, g.Find ("Icon").GetComponent<UITexture> ());
				g.Find ("frame").GetComponent<UISprite> ().color = PlayerData.instance.equipMgr.getColorByEquipID (equipmentRow.combineDataID [i]);
				g.Find ("Puzzle").gameObject.SetActive (resultEquipmentRow.itemtype == 29);
				if (resultEquipmentRow.itemtype == 29)
				{
					g.Find ("Puzzle/Sprite (puzzle)").GetComponent<UISprite> ().color = g.Find ("frame").GetComponent<UISprite> ().color;
				}

				// The KeyDataScript component is added only when missing. Its key is then
				// overwritten with this ingredient's ID on every draw, so a cell always reports
				// the ingredient it currently shows.
				if (g.GetComponent<KeyDataScript>() == null)
					g.gameObject.AddComponent<KeyDataScript>();
				g.GetComponent<KeyDataScript>().key = equipmentRow.combineDataID[i];
			}

			_price.text = equipmentRow.combineCost.ToString();
			_price.color = PlayerData.instance.money >= equipmentRow.combineCost ? new Vector4(0, 210f/255, 255f/255, 1) : new Vector4(1f, 0, 0, 1);
		}

        /// <summary>
        /// Plays the completion effect after a combine reply, and clicks stay blocked until the
        /// alpha tween finishes. At the root link, the owned count of nowEquipID is refreshed and
        /// OnClick is sent to Combine/Button_cancel. At a deeper link, the chain steps back one
        /// entry so the parent recipe shows its raised count. Both paths then redraw the middle
        /// panel and unblock clicks.
        /// </summary>
        public void onComplete()
        {
            canCombine = false;
            _combineComplete.gameObject.SetActive(true);
            {
                var t = _combineComplete.gameObject.transform.GetComponent<TweenScale>();
                t.ResetToBeginning();
                t.PlayForward();
            }
            {
                var t = _combineComplete.gameObject.transform.GetComponent<TweenAlpha>();
                t.ResetToBeginning();
                t.PlayForward();
                EventDelegate e = new EventDelegate(delegate() {
                    if (nowCombineIndex <= 0)
                    {
                        updateEquipmentCount();
                        _panelTransform.Find("Combine/Button_cancel").gameObject.SendMessage("OnClick");
                    }
                    else
                    {
                        nowCombineIndex--;
                        setChoose();
                    }
                    setCombineMid();
                    canCombine = true;
                });
                // onFinished is cleared before the callback is added. Repeated combines therefore
                // never stack callbacks that would step the chain back more than once.
                t.onFinished.Clear();
                t.onFinished.Add(e);
            }
        }

		/// <summary>
		/// Builds one "label value" line per stat above zero, each ending in a newline; zero or
		/// negative stats are left out. The 13 labels use string IDs 2226 to 2238, in the same
		/// order as insertPage2Data. A missing row logs an error and yields an empty string.
		/// </summary>
		private string getAttrString(int equipID)
		{
			string attr = string.Empty;

			EquipmentRow row = TableManager.GetItem<EquipmentTable, EquipmentRow>((uint)equipID);
			if (row != null)
			{
				if (row.hp > 0)
				{
					attr += string.Format("{0} {1}\n", TableManager.GetString(2226), row.hp);
				}
				if (row.atk > 0)
				{
					attr += string.Format("{0} {1}\n", TableManager.GetString(2227), row.atk);
				}
				if (row.def > 0)
				{
					attr += string.Format("{0} {1}\n", TableManager.GetString(2228), row.def);
				}
				if (row.atkspeed > 0)
				{
					attr += string.Format("{0} {1}\n", TableManager.GetString(2229), row.atkspeed);
				}
				if (row.range > 0)
				{
					attr += string.Format("{0} {1}\n", TableManager.GetString(2230), row.range);
				}
				if (row.movespeed > 0)
				{
					attr += string.Format("{0} {1}\n", TableManager.GetString(2231), row.movespeed);
				}
				if (row.criticalrate > 0)
				{
					attr += string.Format("{0} {1}\n", TableManager.GetString(2232), row.criticalrate);
				}
				if (row.knockback > 0)
				{
					attr += string.Format("{0} {1}\n", TableManager.GetString(2233), row.knockback);
				}
				if (row.antiknockback > 0)
				{
					attr += string.Format("{0} {1}\n", TableManager.GetString(2234), row.antiknockback);
				}
				if (row.restore > 0)
				{
					attr += string.Format("{0} {1}\n", TableManager.GetString(2235), row.restore);
				}
				if (row.criticalpower > 0)
				{
					attr += string.Format("{0} {1}\n", TableManager.GetString(2236), row.criticalpower);
				}
				if (row.steallife > 0)
				{
					attr += string.Format("{0} {1}\n", TableManager.GetString(2237), row.steallife);
				}
				if (row.damagereduce > 0)
				{
					attr += string.Format("{0} {1}\n", TableManager.GetString(2238), row.damagereduce);
				}
			}
			else
			{
				Debug.LogError("equip row error, equipID = " + equipID);
			}

			return attr;
		}
	}

	//====================================================
	//
    //====================================================
	sealed class UIEquipBg : WndBase
	{
		/// <summary>
		/// A static background for the screen; besides construction, it only sets the help label
		/// text.
		/// </summary>
		ProcEquipment _parentProc;

		//====================================================

		//====================================================

		//====================================================
		//                      override func
		//====================================================
		public UIEquipBg (ProcBase proc)
			: base(proc)
		{
			_anchor = UIAnchor.Side.Center;
			_prefabName = "UIHeroEquipList_bg";

			_parentProc = _proc as ProcEquipment;
			_pixelPerfect = false;
		}

		protected override void V_Create ()
		{
		}

		protected override void V_ProcessLabel ()
		{
			SetUILabel("Label_help/Label", TableManager.GetString(2279));
		}
	}

	//====================================================
	//
	//====================================================
	sealed class UIEquipInfo : WndBase
	{
		/// <summary>
		/// Hero detail window with three tabs: equipment slots, attribute totals, and current
		/// versus next tier. It also hosts a recipe hint popup (_showHint) and drives the shared
		/// hero model through uiModelSetter. nowHeroID is set by showWndWithModel and read by every
		/// page builder and button handler.
		/// </summary>
		ProcEquipment _parentProc;

		//====================================================
		GameObject _closeWnd;
		List<GameObject> _pageToggle = new List<GameObject>();

		//====================================================
		GameObject _doLevelUp;
		GameObject _doRemoveEq;
		UILabel _nameStr;
		UILabel _levelStr;
		Animator _lvUpAnime;

		//====================================================
		List<GameObject> _allEqBtn = new List<GameObject>();
		/// <summary>
		/// The _allEq lists and _allFrames are parallel over the six slot items of tab 1. Index i
		/// is equipment slot i, as keyed in getHeroEquipment and as indexed in reqItemList.
		/// </summary>
		List<UISprite> _allFrames = new List<UISprite>();
		List<UILabel> _allEqUIDs = new List<UILabel>();
		List<UISprite> _allEqPlus = new List<UISprite>();
		List<UILabel> _allEqStatusStr = new List<UILabel>();
		List<UISprite> _allEqMask = new List<UISprite>();
		List<UITexture> _allEqIcon = new List<UITexture>();
		List<UITexture> _allEqBg = new List<UITexture>();
		List<UILabel> _allAttribute = new List<UILabel>();

		//====================================================
		UILabel _nowLevelStr;
		UILabel _nextLevelStr;
		/// <summary>
		/// The _now and _next lists are parallel over six items each in tab 3. They hold the
		/// required items of the current and the next advance rows.
		/// </summary>
		List<GameObject> _nowEquips = new List<GameObject>();
		List<UILabel> _nowUIDs = new List<UILabel>();
		List<UITexture> _nowUITextures = new List<UITexture>();
		List<UISprite> _nowFrames = new List<UISprite>();
		
		//====================================================
		List<GameObject> _nextEquips = new List<GameObject>();
		List<UILabel> _nextUIDs = new List<UILabel>();
		List<UITexture> _nextUITextures = new List<UITexture>();
		List<UISprite> _nextFrames = new List<UISprite>();

        //==================================================== material
        GameObject _showHint;
		GameObject _closeHint;
		/// <summary>
		/// _combGrid lives in the hint popup. showCombWnd fills it and tags its cells with
		/// ingredient IDs for the click handler.
		/// </summary>
		UIHorizontalCenterGrid _combGrid;

		//====================================================

		UIModelSetter uiModelSetter;
		/// <summary>
		/// Public so that the process can reopen the same hero in onCloseItemSource.
		/// </summary>
		public int nowHeroID;

		//====================================================
		//                    override func
		//====================================================
		public UIEquipInfo (ProcBase proc)
			: base(proc)
		{
			_anchor = UIAnchor.Side.Center;
			_prefabName = "UIHeroEquipInfo";

			_parentProc = _proc as ProcEquipment;
			_pixelPerfect = false;
		}

		protected override void V_Create ()
		{
			_closeWnd = _panelTransform.Find("Main/Button_Cancel").gameObject;
			// The toggles Toggle_1 to Toggle_3 are stored at indices 0 to 2; index 0 also carries
			// the Show marker set by insertPage1Data.
			for (int i = 1; i < 4; ++i)
			{
				_pageToggle.Add(_panelTransform.Find(string.Format("Main/Toggle/Toggle_{0}", i)).gameObject);
			}
			_nameStr = _panelTransform.Find("Main/Label_title").GetComponent<UILabel>();
			_levelStr = _panelTransform.Find("Main/Panel_EquipToggle_1/Label_title").GetComponent<UILabel>();
			// The six slot items, named Item_1 to Item_6, are stored at indices 0 to 5 to match
			// the hero's slot keys.
			for (int i = 1; i < 7; ++i)
			{
				_allEqBtn.Add(_panelTransform.Find(string.Format("Main/Panel_EquipToggle_1/Equip/Item_{0}", i)).gameObject);
				_allFrames.Add(_panelTransform.Find(string.Format("Main/Panel_EquipToggle_1/Equip/Item_{0}/frame", i)).GetComponent<UISprite>());
				_allEqUIDs.Add(_panelTransform.Find(string.Format("Main/Panel_EquipToggle_1/Equip/Item_{0}/Label_UID", i)).GetComponent<UILabel>());
				_allEqPlus.Add(_panelTransform.Find(string.Format("Main/Panel_EquipToggle_1/Equip/Item_{0}/Sprite_Plus", i)).GetComponent<UISprite>());
				_allEqStatusStr.Add(_panelTransform.Find(string.Format("Main/Panel_EquipToggle_1/Equip/Item_{0}/Label_Status", i)).GetComponent<UILabel>());
				_allEqMask.Add(_panelTransform.Find(string.Format("Main/Panel_EquipToggle_1/Equip/Item_{0}/Sprite_Mask", i)).GetComponent<UISprite>());
				_allEqIcon.Add(_panelTransform.Find(string.Format("Main/Panel_EquipToggle_1/Equip/Item_{0}/Icon", i)).GetComponent<UITexture>());
				_allEqBg.Add(_panelTransform.Find(string.Format("Main/Panel_EquipToggle_1/Equip/Item_{0}/Icon_bg", i)).GetComponent<UITexture>());
			}

			// The Animator is kept disabled until onLevelUp enables it for the fly effect.
			_lvUpAnime = _panelTransform.Find("UIHeroEquipInfo_fly").GetComponent<Animator>(); 
            _lvUpAnime.enabled = false;
				
			_doLevelUp = _panelTransform.Find("Main/Panel_EquipToggle_1/Button/Button_Upgrade").gameObject;
			_doRemoveEq = _panelTransform.Find("Main/Panel_EquipToggle_1/Button/Button_Remove").gameObject;

			// Thirteen attribute labels, one per stat that insertPage2Data writes, in the same
			// order.
			for (int i = 1; i < 14; ++i)
			{
				_allAttribute.Add(_panelTransform.Find(string.Format("Main/Panel_EquipToggle_2/State/Label_{0}", i)).GetComponent<UILabel>());
			}

			_nowLevelStr = _panelTransform.Find("Main/Panel_EquipToggle_3/Label_titleNow").GetComponent<UILabel>();
			_nextLevelStr = _panelTransform.Find("Main/Panel_EquipToggle_3/Label_titleNext").GetComponent<UILabel>();
			for (int i = 1; i < 7; ++i)
			{
				_nowEquips.Add(_panelTransform.Find(string.Format("Main/Panel_EquipToggle_3/Equip_Now/Item_{0}", i)).gameObject);
				_nowUIDs.Add(_panelTransform.Find(string.Format("Main/Panel_EquipToggle_3/Equip_Now/Item_{0}/Label_UID", i)).GetComponent<UILabel>());
				_nowUITextures.Add(_panelTransform.Find(string.Format("Main/Panel_EquipToggle_3/Equip_Now/Item_{0}/Icon", i)).GetComponent<UITexture>());
				_nowFrames.Add(_panelTransform.Find(string.Format("Main/Panel_EquipToggle_3/Equip_Now/Item_{0}/frame", i)).GetComponent<UISprite>());

				_nextEquips.Add(_panelTransform.Find(string.Format("Main/Panel_EquipToggle_3/Equip_Next/Item_{0}", i)).gameObject);
				_nextUIDs.Add(_panelTransform.Find(string.Format("Main/Panel_EquipToggle_3/Equip_Next/Item_{0}/Label_UID", i)).GetComponent<UILabel>());
				_nextUITextures.Add(_panelTransform.Find(string.Format("Main/Panel_EquipToggle_3/Equip_Next/Item_{0}/Icon", i)).GetComponent<UITexture>());
				_nextFrames.Add(_panelTransform.Find(string.Format("Main/Panel_EquipToggle_3/Equip_Next/Item_{0}/frame", i)).GetComponent<UISprite>());
			}

            _showHint = _panelTransform.Find("Panel_EquipToggle_3_help").gameObject;
			_closeHint = _showHint.transform.Find("BGSprite_close").gameObject;
			_combGrid = _showHint.transform.Find("Detail").GetComponent<UIHorizontalCenterGrid>();
		}

		protected override void V_Destroy ()
		{
		}

		protected override void V_ProcessLabel ()
		{
			SetUILabel("Main/Toggle/Toggle_1/Background/Label", TableManager.GetString(2211));
			SetUILabel("Main/Toggle/Toggle_1/Checkmark/Label", TableManager.GetString(2211));
			for (int i = 2; i <= 3; ++i)
			{
				// Tabs 2 and 3 take string IDs 2214 and 2215 (2212 + i), so IDs 2212 and 2213 are
				// not used for tab labels.
				SetUILabel(string.Format("Main/Toggle/Toggle_{0}/Background/Label", i), TableManager.GetString((uint)(2212 + i)));
				SetUILabel(string.Format("Main/Toggle/Toggle_{0}/Checkmark/Label", i), TableManager.GetString((uint)(2212 + i)));
			}

			SetUILabel("Main/Panel_EquipToggle_1/Label_title", TableManager.GetString(2211));
			SetUILabel("Main/Panel_EquipToggle_1/Button/Button_Remove/Label", TableManager.GetString(2219));
			SetUILabel("Main/Panel_EquipToggle_1/Button/Button_Upgrade/Label", TableManager.GetString(2220));

			SetUILabel("Panel_EquipToggle_3_help/Label_title", TableManager.GetString(2266));
			SetUILabel("Panel_EquipToggle_3_help/Label_desc", TableManager.GetString(2267));
		}

		/// <summary>
		/// Opening hides the level-up effect and the hint popup. Closing starts LoadModel without
		/// hero data. That call only sets the shared model's active state to the window's
		/// visibility, which hides the model.
		/// </summary>
		protected override void V_postVisible (bool isVisible)
		{
			if(isVisible)
			{
				_lvUpAnime.gameObject.SetActive(false);

				_showHint.SetActive(false);
			}
			else
			{
				_parentProc.StartRoutine(LoadModel());
			}
		}

		protected override bool V_OnNguiWndEvent (aNguiEvent e)
		{
			bool ret = false;
			if (e.eventType == NguiEventType.onPress&&e.fromGameObj.Equals(_closeHint))//铁匠铺关闭2级界面
			{
				// Handled on press rather than click. showWndWithModel with show false reloads the
				// model that showCombWnd hid when the popup opened.
				showWndWithModel(nowHeroID,false);
				_showHint.SetActive(false);
			}
			if (e.eventType == NguiEventType.onClick)
			{
				if (e.fromGameObj.Equals(_closeWnd))
				{
					visible = false;
				}
				else if(e.fromGameObj.Equals(_doLevelUp))
				{
					// A level-up needs checkCanLevelUp, which shows its own message on failure,
					// and all MAX_EQUIPMENT slots filled. With fewer slots filled, a message
					// appears instead of the confirmation.
					if (checkCanLevelUp (nowHeroID,true))
					{
						if (PlayerData.instance.equipMgr.getHeroEquipment (nowHeroID) != null
						    && PlayerData.instance.equipMgr.getHeroEquipmentCount (nowHeroID) >= MAX_EQUIPMENT)
						{
							MainBaseBehaviour.procMgr.showMsgBox2 (TableManager.GetString (2244), TableManager.GetString (2245), doLevelUpEquipment, new ArrayList());
						}
						else
						{
							MainBaseBehaviour.procMgr.showMsgBox (TableManager.GetString (2246), TableManager.GetString (2247));
						}
					}
				}
				else if (e.fromGameObj.Equals(_doRemoveEq))
				{
					// Removal takes off every equipped item at once. The cost is removeEqCost
					// times the equipped count, so removeEqCost 10 with 4 items needs 40 gold.
					// Gold is checked first, then bag space for all removed items, and then the
					// confirmation showing the cost appears.
					if (PlayerData.instance.equipMgr.getHeroEquipment (nowHeroID) != null
					    && PlayerData.instance.equipMgr.getHeroEquipmentCount (nowHeroID) > 0)
					{
						int realID = PlayerData.instance.equipMgr.getRealID (nowHeroID);
						var row = TableManager.GetItem<EquipmentAdvanceTable, EquipmentAdvanceRow> ((uint)realID);
						int needCost = row.removeEqCost * PlayerData.instance.equipMgr.getHeroEquipmentCount (nowHeroID);
						if (PlayerData.instance.gold >= needCost)
						{
							if (!PlayerData.instance.equipMgr.checkBagSpaceEnough (PlayerData.instance.equipMgr.getHeroEquipmentCount (nowHeroID)))
							{
								MainBaseBehaviour.procMgr.showMsgBox (TableManager.GetString (2251), TableManager.GetString (2275));
								return true;
							}
							MainBaseBehaviour.procMgr.showMsgBox2 (TableManager.GetString (2249), string.Format (TableManager.GetString (2250), needCost), doTakeOffEquipment, new ArrayList());
						}
						else
						{
							MainBaseBehaviour.procMgr.showMsgBox (TableManager.GetString (2251), string.Format (TableManager.GetString (2252), needCost));
						}
					}
					else
					{
						MainBaseBehaviour.procMgr.showMsgBox (TableManager.GetString (2251), TableManager.GetString (2253));
					}
				}
				else
                {
                    // A slot click opens the combine window for that slot's required item from the
                    // current advance row, even when the slot is already filled. This path returns
                    // true right away.
                    if (_allEqBtn.Contains(e.fromGameObj))
                    {
                       int k = _allEqBtn.IndexOf(e.fromGameObj);
                       int real = PlayerData.instance.equipMgr.getRealID(nowHeroID);
                       var row = TableManager.GetItem<EquipmentAdvanceTable, EquipmentAdvanceRow>((uint)real);
                       _parentProc._uiEquipCombine.ShowWnd(nowHeroID, k, row.reqItemList[k]);
                       return true;
                    }
                    else if (_nowEquips.Contains(e.fromGameObj))//当前
                    {
                        // Tab 3 icons open the recipe hint for the item at that position. The
                        // current tier uses getRealID and the next tier uses getRealID + 1; the
                        // next tier is used only when that row exists and is active.
                        int index = _nowEquips.IndexOf(e.fromGameObj);
                        int real = PlayerData.instance.equipMgr.getRealID(nowHeroID);
                        var row = TableManager.GetItem<EquipmentAdvanceTable, EquipmentAdvanceRow>((uint)real);

                        showCombWnd(row.reqItemList[index]);
                    }
                    else if (_nextEquips.Contains(e.fromGameObj))//下一级
                    {
                        int index = _nextEquips.IndexOf(e.fromGameObj);
                        int real = PlayerData.instance.equipMgr.getRealID(nowHeroID) + 1;
                        var row = TableManager.GetItem<EquipmentAdvanceTable, EquipmentAdvanceRow>((uint)real);
                        if (row != null && row.active == 1)
                        {
                            showCombWnd(row.reqItemList[index]);
                        }
                    }
					else if (_combGrid.UsingCridList.Contains (e.fromGameObj.transform))
					{
						// Hint grid cells carry the ingredient ID written by showCombWnd. An
						// ingredient with its own recipe replaces the hint content with that
						// recipe; otherwise the item source panel opens.
						int equipID = e.fromGameObj.transform.GetComponent<KeyDataScript>().key;
						var equipRow = TableManager.GetItem<EquipmentTable, EquipmentRow>((uint)equipID);
						if(equipRow != null)
						{
							if(equipRow.combineDataID.Count > 0)
							{
								showCombWnd(equipID);
							}
							else
							{
								_parentProc._uiEquipSource.showItemSource(equipRow.itemID);
							}
						}
					}
                }
				ret = true;
			}
			return ret;
		}

		//====================================================
		//                    custom func
		//====================================================
		private void doTakeOffEquipment(ArrayList args)
		{
			// Both confirmation callbacks raise the waiting indicator and send one request. The
			// take-off and level-up reply cases clear the indicator and refresh the pages.
			MainBaseBehaviour.procMgr.showWaiting(true);
			NetRequest.instance.requestTakeOffEquipment (nowHeroID);
		}

		private void doLevelUpEquipment(ArrayList args)
		{
			MainBaseBehaviour.procMgr.showWaiting(true);
			NetRequest.instance.requestEquipLevelUp (nowHeroID);
		}

		/// <summary>
		/// With show true, the window is forced visible, switches to hero id, selects tab 1 by
		/// sending OnClick and setting the toggle value, and refreshes all pages. With show false,
		/// only the hint is hidden and the model for id is reloaded. An id without a GoodGuy row
		/// changes no hero state, yet refreshPage still runs when show is true.
		/// </summary>
		public void showWndWithModel(int id , bool show = true)
		{
			var goodguyRow = TableManager.GetItem<GoodGuyTable, GoodGuyRow>((uint)id);
			if (goodguyRow != null)
			{
                if(show)
                {
                    forceVisible = true;
                    nowHeroID = id;

                    _panelTransform.Find("Main/Toggle/Toggle_1").gameObject.SendMessage("OnClick");
                    _panelTransform.Find("Main/Toggle/Toggle_1").GetComponent<UIToggle>().value = true;
                }
                _showHint.SetActive(false);
				_parentProc.StartRoutine(LoadModel( goodguyRow ));
			}
            if(show)
                refreshPage ();
		}

        /// <summary>
        /// Depth-first: sets the layer on obj and then on every descendant through the transform
        /// hierarchy. Null objects and null children are skipped.
        /// </summary>
        private void SetLayerRecursively(GameObject obj, int layer)
        {
            if (obj == null)
                return;
            obj.layer = layer;
            foreach (Transform child in obj.transform)
            {
                if (child == null)
                    continue;
                SetLayerRecursively(child.gameObject, layer);
            }
        }

        /// <summary>
        /// Moves the fly effect to TopGUILayer the first time, judging only by its root object's
        /// layer. It then turns the object off and on and enables the Animator before starting
        /// playback.
        /// </summary>
        public void onLevelUp()
        {
            if (_panelTransform.Find("UIHeroEquipInfo_fly").gameObject.layer != LayerDefines.TopGUILayer)
                SetLayerRecursively(_panelTransform.Find("UIHeroEquipInfo_fly").gameObject, LayerDefines.TopGUILayer);
            {
                _lvUpAnime.gameObject.SetActive(false);
                _lvUpAnime.gameObject.SetActive(true);
                _lvUpAnime.enabled = true;
                _lvUpAnime.Play(0);
            }
        }

		public void refreshPage()//供外部调用，不会有入场动画
		{
			if (!visible)
				return;
			// All three tabs are rebuilt no matter which tab is showing, so switching tabs
			// afterwards needs no further refresh.
			insertPage1Data ();
			insertPage2Data ();
			insertPage3Data ();
		}

        /// <summary>
        /// Shows or hides the shared model object, for example when the hint popup or the item
        /// source panel opens over the window. uiModelSetter must already be cached by LoadModel.
        /// </summary>
        public void setModelVisible(bool isVisible)
        {
            uiModelSetter.gameObject.SetActive(isVisible);
        }

		/// <summary>
		/// A coroutine started through the process's StartRoutine. It waits frame by frame for
		/// objModel, caches its UIModelSetter and matches the model's active state to the window's
		/// visibility; without data it stops there. Otherwise it loads one model per upgrade slot,
		/// waits until UIModelSetter reports FinishLoad, then plays the idle animation on each slot
		/// that has a model.
		/// </summary>
		private IEnumerator LoadModel(GoodGuyRow data = null)
		{
			while (_parentProc.objModel == null )
			{
				yield return 0;
			}
			if( uiModelSetter == null )
				uiModelSetter = _parentProc.objModel.GetComponent<UIModelSetter>();
			uiModelSetter.gameObject.SetActive(visible);
			if (data == null)
				yield break;

            GoodGuyRow tmpData = null;

            bool bHas = PlayerData.instance.equipMgr.hasHero(data.id);
            for (int i = 0; i < data.upgradeLimit; i++)
            {
                // Upgrade rows share the hero ID with its last two decimal digits replaced by the
                // slot index. For example, id 10305 at slot 2 reads row 10302, and slot 0 uses the
                // given row itself. Missing rows are skipped. Slots above 0 are also skipped for
                // heroes the player does not own, so those heroes load only the base model.
                tmpData = i == 0 ? data : TableManager.GetItem<GoodGuyTable, GoodGuyRow>((uint)(data.id / 100 * 100 + i));
                if (tmpData == null)
                    continue;
                if(i > 0 && !bHas)
                    continue;
                // The slot's previous model is hidden before its replacement loads. Loading runs
                // on Main.Instance, not through the process's StartRoutine.
                if (uiModelSetter.GetModelObj(i) != null)
                    uiModelSetter.GetModelObj(i).SetActive(false);
                Main.Instance.StartCoroutine(uiModelSetter.LoadModel(tmpData== null ? 0 : tmpData.modelID, i));
            }

            //如果没有加载reset model overdrive的时候可能报错
            while(!uiModelSetter.FinishLoad)
                yield return 0;

            for (int i = 0; i < data.upgradeLimit; i++)
            {
                if (uiModelSetter.GetModelObj(i) != null)
                    uiModelSetter.PlayAnim(ModelAnim.idle, i);
            }

		}

		/// <summary>
		/// Fills tab 1 from the hero's equipment level and its current advance row, whose
		/// reqItemList gives the required equipment for slots 0 to 5. A filled slot shows its
		/// frame, colored by the equipped ID. An empty slot has three states: an owned copy (string
		/// 2218, green plus), combinable from owned ingredients alone (2217, green plus), or
		/// neither (2216, white, no plus).
		/// </summary>
		private void insertPage1Data()
		{
			int level = PlayerData.instance.equipMgr.equipLvDic [nowHeroID];
			Dictionary<int, int> equips = PlayerData.instance.equipMgr.getHeroEquipment (nowHeroID);
			int realID = PlayerData.instance.equipMgr.getRealID (nowHeroID);
			var row = TableManager.GetItem<EquipmentAdvanceTable, EquipmentAdvanceRow> ((uint)realID);

			_nameStr.text = TableManager.getCardName((uint)nowHeroID);
			_nameStr.color = PlayerData.instance.equipMgr.getColorByHeroLevel (level);
			_levelStr.text = getColorStr(level);
			_levelStr.color = PlayerData.instance.equipMgr.getColorByHeroLevel (level);

			bool showcheck = false;
			for (int i = 0; i < 6; ++i)
			{
				var equipRow = TableManager.GetItem<EquipmentTable, EquipmentRow> ((uint)row.reqItemList[i]);
				IconLoader.Instance.loadIcon (equipRow.iconID, _allEqIcon [i]);
				if (equips.ContainsKey (i))
				{
					_allEqUIDs [i].text = gDefines.GameMode == gDefines.eGameMode.Develop ? equips[i].ToString() : string.Empty;
					_allEqStatusStr [i].gameObject.SetActive (false);
					_allEqMask [i].gameObject.SetActive (false);
					_allEqPlus [i].gameObject.SetActive (false);
					_allFrames [i].gameObject.SetActive (true);
					_allFrames [i].color = PlayerData.instance.equipMgr.getColorByEquipID (equips [i]);
				}
				else
				{
					_allEqUIDs [i].text = string.Empty;
					_allFrames [i].gameObject.SetActive (false);
					if (PlayerData.instance.equipMgr.hasEquipment (row.reqItemList [i])
					    && PlayerData.instance.equipMgr.getEquipmentCount (row.reqItemList [i]) > 0)
					{
						_allEqStatusStr [i].gameObject.SetActive (true);
						_allEqStatusStr [i].text = TableManager.GetString (2218);
						_allEqStatusStr [i].color = new Vector4 (66f/255, 255f/255, 0f/255, 1f);
						_allEqMask [i].gameObject.SetActive (true);
						_allEqPlus [i].gameObject.SetActive (true);
						_allEqPlus [i].color = new Vector4 (66f/255, 255f/255, 0f/255, 1f);
						// The tab 1 Show marker appears only when some empty slot has an owned
						// copy that the player's level allows. Slots that are only combinable do
						// not count.
						if (PlayerData.instance.level >= equipRow.level)
						{
							showcheck = true;
						}

					}
					else if (_parentProc.checkCanCombime (row.reqItemList [i]))
					{
						_allEqStatusStr [i].gameObject.SetActive (true);
						_allEqStatusStr [i].text = TableManager.GetString (2217);
						_allEqStatusStr [i].color = new Vector4 (66f/255, 255f/255, 0f/255, 1f);
						_allEqMask [i].gameObject.SetActive (true);
						_allEqPlus [i].gameObject.SetActive (true);
						_allEqPlus [i].color = new Vector4 (66f/255, 255f/255, 0f/255, 1f);
					}
					else
					{
						_allEqStatusStr [i].gameObject.SetActive (true);
						_allEqStatusStr [i].text = TableManager.GetString (2216);
						_allEqStatusStr [i].color = new Vector4 (1, 1, 1, 1);
						_allEqMask [i].gameObject.SetActive (true);
						_allEqPlus [i].gameObject.SetActive (false);
					}
				}
			}

			_pageToggle[0].transform.Find("Show").gameObject.SetActive(showcheck);
		}

		private void insertPage2Data()
		{
			List<string> strs = new List<string> ();
			// The labels use string IDs 2226 to 2238. The data and diff arrays below list the same
			// 13 stats in this order.
			for (int i = 0; i < 13; ++i)
			{
				strs.Add (TableManager.GetString ((uint)(2226 + i)));
			}
			float[] data = 
			{
				PlayerData.instance.equipMgr.getHpBonus (nowHeroID, 1),
				PlayerData.instance.equipMgr.getAtkBonus (nowHeroID, 1),
				PlayerData.instance.equipMgr.getDefBonus (nowHeroID, 1),
				PlayerData.instance.equipMgr.getAtkSpeedBonus (nowHeroID, 1),
				PlayerData.instance.equipMgr.getRangeBonus (nowHeroID, 1),
				PlayerData.instance.equipMgr.getMoveSpeedBonus (nowHeroID, 1),
				PlayerData.instance.equipMgr.getCriticalRateBonus (nowHeroID, 1),
				PlayerData.instance.equipMgr.getKnockbackBonus (nowHeroID, 1),
				PlayerData.instance.equipMgr.getAntiKnockbackBonus (nowHeroID, 1),
				PlayerData.instance.equipMgr.getRestoreBonus (nowHeroID, 1),
				PlayerData.instance.equipMgr.getCriticalPowerBonus (nowHeroID, 1),
				PlayerData.instance.equipMgr.getStealLifeBonus (nowHeroID, 1),
				PlayerData.instance.equipMgr.getDamageReduceBonus (nowHeroID, 1),
			};
			float[] diff = 
			{
				PlayerData.instance.equipMgr.getHpBonus (nowHeroID, 2),
				PlayerData.instance.equipMgr.getAtkBonus (nowHeroID, 2),
				PlayerData.instance.equipMgr.getDefBonus (nowHeroID, 2),
				PlayerData.instance.equipMgr.getAtkSpeedBonus (nowHeroID, 2),
				PlayerData.instance.equipMgr.getRangeBonus (nowHeroID, 2),
				PlayerData.instance.equipMgr.getMoveSpeedBonus (nowHeroID, 2),
				PlayerData.instance.equipMgr.getCriticalRateBonus (nowHeroID, 2),
				PlayerData.instance.equipMgr.getKnockbackBonus (nowHeroID, 2),
				PlayerData.instance.equipMgr.getAntiKnockbackBonus (nowHeroID, 2),
				PlayerData.instance.equipMgr.getRestoreBonus (nowHeroID, 2),
				PlayerData.instance.equipMgr.getCriticalPowerBonus (nowHeroID, 2),
				PlayerData.instance.equipMgr.getStealLifeBonus (nowHeroID, 2),
				PlayerData.instance.equipMgr.getDamageReduceBonus (nowHeroID, 2),
			};
			for (int i = 0; i < 13; ++i)
			{
				// Each line reads name, base value, then the diff in NGUI color markup, where
				// [66FF00] starts the green text and [-] ends it. The bonus getters take 1 for the
				// base column and 2 for the green plus column.
				_allAttribute [i].text = string.Format("{0} {1} {2}{3}{4}"
				                                       , strs [i]
				                                       , data [i]
				                                       , "[66FF00]+ "
			                                           , diff [i]
			                                           , "[-]");
			}
		}

		/// <summary>
		/// Compares the current advance row (getRealID) with the next one (getRealID + 1). The
		/// level labels run nowLevel and nowLevel + 1 through getColorStr and getColorByHeroLevel.
		/// When no next row exists, the next-tier UID, icon and frame are cleared or hidden.
		/// </summary>
		private void insertPage3Data()
		{
			int nowLevel = PlayerData.instance.equipMgr.equipLvDic [nowHeroID];
			int realID = PlayerData.instance.equipMgr.getRealID (nowHeroID);
			var nowAdvanceRow = TableManager.GetItem<EquipmentAdvanceTable, EquipmentAdvanceRow> ((uint)realID);
			int nextID = realID + 1;
			var nextAdvanceRow = TableManager.GetItem<EquipmentAdvanceTable, EquipmentAdvanceRow> ((uint)nextID);

			_nowLevelStr.text = getColorStr(nowLevel);
			_nowLevelStr.color = PlayerData.instance.equipMgr.getColorByHeroLevel(nowLevel);
			_nextLevelStr.text = getColorStr(nowLevel + 1);
			_nextLevelStr.color = PlayerData.instance.equipMgr.getColorByHeroLevel(nowLevel + 1);

			EquipmentRow equipRow = null;
			for (int i = 0 ; i < 6 ; ++i)
			{
				_nowUIDs [i].text = gDefines.GameMode == gDefines.eGameMode.Develop ? nowAdvanceRow.reqItemList [i].ToString() : string.Empty;
				equipRow = TableManager.GetItem<EquipmentTable, EquipmentRow> ((uint)nowAdvanceRow.reqItemList [i]);
				IconLoader.Instance.loadIcon (equipRow.iconID, _nowUITextures [i]);
				_nowUITextures [i].gameObject.SetActive (true);
				_nowFrames [i].color = PlayerData.instance.equipMgr.getColorByEquipID (nowAdvanceRow.reqItemList [i]);

				if (nextAdvanceRow == null )
				{
					_nextUIDs [i].text = string.Empty;
					_nextUITextures [i].gameObject.SetActive (false);
					_nextFrames [i].gameObject.SetActive (false);
				}
				else
				{
					_nextUIDs [i].text = gDefines.GameMode == gDefines.eGameMode.Develop ? nextAdvanceRow.reqItemList [i].ToString() : string.Empty;
					equipRow = TableManager.GetItem<EquipmentTable, EquipmentRow> ((uint)nextAdvanceRow.reqItemList [i]);
					IconLoader.Instance.loadIcon (equipRow.iconID, _nextUITextures[i]);
					_nextUITextures[i].gameObject.SetActive(true);
					_nextFrames[i].gameObject.SetActive(true);
					_nextFrames [i].color = PlayerData.instance.equipMgr.getColorByEquipID (nextAdvanceRow.reqItemList [i]);
				}
			}
		}

		/// <summary>
		/// Shows the recipe of equipID in the hint popup and hides the hero model. Each cell shows
		/// owned/required, and its Sprite_get marker appears once the owned count meets the
		/// requirement. The KeyDataScript key is set only when the ingredient row exists. An
		/// equipID without a row leaves the popup untouched.
		/// </summary>
		private void showCombWnd(int equipID)
		{
			var row = TableManager.GetItem<EquipmentTable, EquipmentRow> ((uint)equipID);
			if(row != null)
			{
				setModelVisible(false);
				_showHint.SetActive(true);
				int NeedItemCount = row.combineDataID.Count;
                _combGrid.Reposition(NeedItemCount);
				Transform g;
				for (int i = 0; i < NeedItemCount; ++i)
				{
					g = _combGrid.UsingCridList[i];

					g.Find ("Label_UID").GetComponent<UILabel> ().text = gDefines.GameMode == gDefines.eGameMode.Develop ? row.combineDataID [i].ToString() : string.Empty;
					g.Find ("Label_Num").GetComponent<UILabel> ().text = string.Format("{0}/{1}"
					                                                                   , PlayerData.instance.equipMgr.getEquipmentCount (row.combineDataID [i])
					                                                                   , row.combineDataCount [i]);
					g.Find ("Sprite_get").gameObject.SetActive (PlayerData.instance.equipMgr.getEquipmentCount (row.combineDataID [i]) >= row.combineDataCount [i]);
					var itemRow = TableManager.GetItem<EquipmentTable, EquipmentRow> ((uint)row.combineDataID [i]);
					if(itemRow != null)
					{
						IconLoader.Instance.loadIcon(itemRow.iconID, g.Find ("Icon").GetComponent<UITexture>());
						g.Find ("frame").GetComponent<UISprite> ().color = PlayerData.instance.equipMgr.getColorByEquipID (row.combineDataID [i]);
						g.Find ("Puzzle").gameObject.SetActive (itemRow.itemtype == 29);
						if (itemRow.itemtype == 29)
						{
							g.Find ("Puzzle/Sprite (puzzle)").GetComponent<UISprite> ().color = PlayerData.instance.equipMgr.getColorByEquipID (row.combineDataID [i]);
						}
						if (g.GetComponent<KeyDataScript>() == null)
							g.gameObject.AddComponent<KeyDataScript>();
						g.GetComponent<KeyDataScript>().key = row.combineDataID [i];
					}


				}
			}
		}

		//================　custom　logic ====================
		private bool checkCanLevelUp(int heroID, bool showMsg = false)
		{
			// The row keyed by the hero ID itself must exist and be active. The hero must then be
			// owned, and its level is read from equipLvDic. A level-up is possible only when the
			// row after the current real ID exists with active 1; otherwise, when showMsg is set,
			// a message box appears.
			EquipmentAdvanceRow row = TableManager.GetItem<EquipmentAdvanceTable, EquipmentAdvanceRow> ((uint)heroID);
			if (row == null || row.active == 0)//英雄无需强化
			{
				return false;
			}
			int level = PlayerData.instance.equipMgr.hasHero (heroID) ? PlayerData.instance.equipMgr.equipLvDic [heroID] : -1;
			if (level < 0)
			{
				return false;
			}

			int nextID = PlayerData.instance.equipMgr.getRealID (heroID) + 1;
			row = TableManager.GetItem<EquipmentAdvanceTable, EquipmentAdvanceRow> ((uint)nextID);

			var ret = row != null && row.active == 1;
			if (showMsg && !ret)
			{
				MainBaseBehaviour.procMgr.showMsgBox (TableManager.GetString (2246), string.Format (TableManager.GetString (2248)));
			}

			return ret;
		}

		/// <summary>
		/// Returns the step within the current level band. nowNeed runs through 1, 3, 6, 10, 15,
		/// the same band bounds used by getColorStr. plus ends as level, minus the largest bound
		/// below it, minus 1. Examples: level 3 gives 1 (3 - 1 - 1), level 4 gives 0, level 6 gives
		/// 2, and level 9 gives 2 (9 - 6 - 1). Levels 0 and 1 give 0.
		/// </summary>
		private int getPlus(int level)
		{
			int nowLevel = 1;
			int nowNeed = nowLevel;
			int plus = 0;
			while (level > nowNeed)
			{
				plus = level - nowNeed - 1;
				nowLevel ++;
				nowNeed += nowLevel;
			}
			return plus;
		}

		/// <summary>
		/// Combines the band name with a "+n" suffix from getPlus, so level 5 gives string 2223
		/// followed by "+1". Levels above 15 log an error and keep an empty base name, but the
		/// suffix can still be appended.
		/// </summary>
		private string getColorStr(int level)
		{
			string str = "";
			int plus = getPlus (level);
			if (level <= 1)
			{
                str = TableManager.GetString(2221);
			}
			else if (level <= 3)
			{
                str = TableManager.GetString(2222);
            }
			else if (level <= 6)
			{
				str = TableManager.GetString(2223);
            }
			else if (level <= 10)
			{
				str = TableManager.GetString(2224);
            }
			else if (level <= 15)
			{
				str = TableManager.GetString(2225);
            }
			else
			{
				Debug.LogError ("unknown level = " + level);
            }
			if (plus > 0)
			{
				str = string.Format("{0}+{1}", str, plus);
			}
			return str;
		}
	}

	//====================================================
	//
	//====================================================
	sealed class UIEquipList : WndBase
	{
		/// <summary>
		/// _viewMode holds HeroMode or ItemMode. It decides which page and scroll window are shown
		/// and how SetFilter reads the filter index.
		/// </summary>
		const int HeroMode = 0;

		const int ItemMode = 1;

		ProcEquipment _parentProc;

		//====================================================
		GameObject _HeroPage;
		GameObject _ItemPage;
		UILabel _title;
		UILabel _count;
		/// <summary>
		/// Five hero filters and three item filters, indexed by toggle order. For heroes, index 0
		/// is the in-team filter and indices 1 to 4 are class masks.
		/// </summary>
		List<GameObject> _heroToggle = new List<GameObject>();
		List<GameObject> _itemToggle = new List<GameObject>();
		GameObject _goToItemBtn;
		GameObject _goToHeroBtn;
		GameObject _help;

		//====================================================
		public int _viewMode;
		/// <summary>
		/// One filter index is shared by both modes. SetPageByMode resets it to 0 on every mode
		/// switch.
		/// </summary>
		public int _filterMode;

		//====================================================
		//                      override func
		//====================================================
		public UIEquipList (ProcBase proc)
			: base(proc)
		{
			_anchor = UIAnchor.Side.Center;
			_prefabName = "UIHeroEquipList";

			_parentProc = _proc as ProcEquipment;
			_pixelPerfect = false;
		}

		protected override void V_Create ()
		{
			_viewMode = HeroMode;
			_filterMode = 0;
			
			_HeroPage = _panelTransform.Find("HeroEquipList").gameObject;
			_ItemPage = _panelTransform.Find("ItemEquipList").gameObject;
			_title = _panelTransform.Find ("Title/Label_title").GetComponent<UILabel>();
			_count = _panelTransform.Find("CountLabel/Label").GetComponent<UILabel>();
			for (int i = 1; i < 6; i++)
			{
				_heroToggle.Add(_panelTransform.Find(string.Format("HeroEquipList/Sort/Toggle_{0}", i)).gameObject);
			}
			_goToItemBtn = _panelTransform.Find("HeroEquipList/GotoItemEquipList").gameObject;
			for (int i = 1; i < 4; i++)
			{
				_itemToggle.Add(_panelTransform.Find(string.Format("ItemEquipList/Sort/Toggle_{0}", i)).gameObject);
			}
			_goToHeroBtn = _panelTransform.Find("ItemEquipList/GotoHeroEquipList").gameObject;
			_help = _panelTransform.Find("Button_Rule").gameObject;
		}

		protected override void V_Destroy ()
		{
		}

		protected override void V_ProcessLabel ()
		{
			SetUILabel("Title/Label_title", TableManager.GetString(2201));
			SetUILabel("HeroEquipList/GotoItemEquipList/Label", TableManager.GetString(2202));
			SetUILabel("HeroEquipList/SV_Main/Label_help", TableManager.GetString(2203));
			for (uint i = 1; i < 6; i++)
			{
				SetUILabel(string.Format("HeroEquipList/Sort/Toggle_{0}/Background/Label", i), TableManager.GetString(2203 + i));
				SetUILabel(string.Format("HeroEquipList/Sort/Toggle_{0}/Checkmark/Label", i), TableManager.GetString(2203 + i));
			}
			SetUILabel("ItemEquipList/GotoHeroEquipList/Label", TableManager.GetString(2209));
			for (uint i = 1; i < 4; i++)
			{
				SetUILabel(string.Format("ItemEquipList/Sort/Toggle_{0}/Background/Label", i), TableManager.GetString(2210 + i));
				SetUILabel(string.Format("ItemEquipList/Sort/Toggle_{0}/Checkmark/Label", i), TableManager.GetString(2210 + i));
			}

			SetUILabel("Button_Rule/Label", TableManager.GetString(2281));
		}

		protected override void V_postVisible (bool isVisible)
		{
		}

		protected override bool V_OnNguiWndEvent (aNguiEvent e)
		{
			bool ret = false;
			if (e.eventType == NguiEventType.onClick)
			{
				// Toggle clicks call SetFilter only when the index changes, so clicking the active
				// toggle again does not rebuild the list.
				if (_heroToggle.Contains(e.fromGameObj))
				{
					int k = _heroToggle.IndexOf(e.fromGameObj);
					if (_filterMode != k)
					{
						SetFilter(k);
					}
				}
				else if (_itemToggle.Contains(e.fromGameObj))
				{
					int k = _itemToggle.IndexOf(e.fromGameObj);
					if (_filterMode != k)
					{
						SetFilter(k);
					}
				}
				else if (e.fromGameObj.Equals(_goToItemBtn))
				{
					SetPageByMode(ItemMode);
				}
				else if (e.fromGameObj.Equals(_goToHeroBtn))
				{
					SetPageByMode(HeroMode);
				}
				else if (e.fromGameObj.Equals(_help))
				{
					_parentProc._uiEquipRule.visible = true;
				}
				// Every click is reported handled here, including clicks that match no control of
				// this window.
				ret = true;
			}
			return ret;
		}

		//====================================================
		//                      custom func
		//====================================================
		public void initPage()
		{
			// Starts in hero mode with filter 0 each time the equipment list reply arrives.
			SetPageByMode(0);
		}

		/// <summary>
		/// Rebuilds the current page with the current filter; the mode and page stay as they are.
		/// </summary>
		public void refreshPage()
		{
			SetFilter(_filterMode);
		}

		/// <summary>
		/// Shows one page and its scroll window, hides the other, and then applies filter (default
		/// 0). The reply handler tests the hero scroll view's visibility set here before refreshing
		/// the list.
		/// </summary>
		public void SetPageByMode(int view, int filter = 0)
		{
			_viewMode = view;
			_HeroPage.SetActive(view == HeroMode);
			_ItemPage.SetActive(view == ItemMode);
			_parentProc._uiEquipHeroSV.visible = view == HeroMode;
			_parentProc._uiEquipItemSV.visible = view == ItemMode;
			SetFilter (filter);
		}

		/// <summary>
		/// Builds the ID list for the current mode and pushes it to the matching scroll view. It
		/// then checks the toggle at index filter and updates the count label.
		/// </summary>
		public void SetFilter(int filter)
		{
			_filterMode = filter;
			List<uint> list = new List<uint>();
            if (_viewMode == HeroMode)
			{
				if (filter == 0)
				{
					PlayerData.instance.equipMgr.FilterByInTeam(ref list);
				}
				else
				{	// 剑箭矛盾骑
					// Toggle k above 0 filters by class bit k - 1, so toggle 1 gives mask 1 and
					// toggle 4 gives mask 8.
					int mask = (1 << (filter - 1));
					PlayerData.instance.equipMgr.FilterByClass(mask, ref list);
				}
				_panelTransform.Find("HeroEquipList/SV_Main/Label_help").gameObject.SetActive(list.Count <= 0);
				_parentProc._uiEquipHeroSV.updateHeroItem(list);
                foreach(var i in _heroToggle)
                {
                    if(filter == _heroToggle.IndexOf(i))
                    {
                        i.GetComponent<UIToggle>().value = true;
                    }
                }
            }
			else if(_viewMode == ItemMode)
			{
				// Item filters 0, 1 and 2 map to item types 27, 29 and 28, in that order. A filter
				// above 2 leaves the list empty.
				if (filter == 0)
				{
					list = PlayerData.instance.equipMgr.getItemListByType(27);
				}
				else if(filter == 1)
				{
					list = PlayerData.instance.equipMgr.getItemListByType(29);
				}
				else if(filter == 2)
				{
					list = PlayerData.instance.equipMgr.getItemListByType(28);
				}
				// The empty-list help text is formatted with the active toggle's own label text,
				// read from the page.
				string filter_name = _panelTransform.Find(string.Format("ItemEquipList/Sort/Toggle_{0}/Background/Label", filter + 1)).GetComponent<UILabel>().text;
				_panelTransform.Find("ItemEquipList/SV_Main/Label_help").gameObject.SetActive(list.Count <= 0);
				if(list.Count <= 0)
				{
					_panelTransform.Find("ItemEquipList/SV_Main/Label_help").GetComponent<UILabel>().text = string.Format(TableManager.GetString(2210), filter_name);
				}
				_parentProc._uiEquipItemSV.updateEquipItem(list);

                foreach (var i in _itemToggle)
                {
                    if (filter == _itemToggle.IndexOf(i))
                    {
                        i.GetComponent<UIToggle>().value = true;
                    }
                }
            }
			SetItemCount (list);
		}

		/// <summary>
		/// Hero mode shows owned heroes over listed heroes, so 7 owned out of 12 gives 7/12. Item
		/// mode counts every entry and always shows 999 as the denominator.
		/// </summary>
		public void SetItemCount(List<uint> list)
		{
			int ownedCount = 0;
			foreach (uint id in list)
			{
				if (_viewMode == ItemMode || PlayerData.instance.equipMgr.hasHero((int)id))
				{
					ownedCount++;
				}
			}
			_count.text = string.Format("{0}/{1}", ownedCount, _viewMode != HeroMode ? 999 : list.Count);
        }
	}

	//====================================================
	//
	//====================================================
	sealed class UIEquipHeroSV : WndBase
	{
		/// <summary>
		/// A virtual hero list. UjScrollView calls dynamicUpdateItem with a row transform and an
		/// index, and this window fills that row from _idList.
		/// </summary>
		ProcEquipment _parentProc;

		//====================================================
		UjScrollView _scrollView;
		List<uint> _idList = new List<uint>();

		//====================================================
		//                    override func
		//====================================================
		public UIEquipHeroSV (ProcBase proc)
			: base(proc)
		{
			_prefabName = "SV_HeroEquipList";
			_pixelPerfect = false;
			
			_parentProc = _proc as ProcEquipment;
		}

		protected override void V_Create ()
		{
			_scrollView = _panelGameObj.GetComponent<UjScrollView> ();
			_scrollView.InitLink (_panelGameObj, "Item_HeroEquipList");
			_scrollView.Reposition ();
		}

		protected override void V_Destroy ()
		{
		}

		protected override bool V_OnNguiWndEvent (aNguiEvent e)
		{
			bool ret = false;
            // Only clicks on objects that carry a KeyDataScript are handled; the key is the hero
            // ID written by dynamicUpdateItem. Unowned heroes get a message box instead of the
            // detail window.
            if (e.eventType == NguiEventType.onClick && e.fromGameObj.GetComponent<KeyDataScript>() != null)
			{
				int k = (int)e.fromGameObj.GetComponent<KeyDataScript>().key;
				if (PlayerData.instance.equipMgr.hasHero(k))
				{
					_parentProc._uiEquipInfo.showWndWithModel(k);
				}
				else
					MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(2278));
				ret = true;
			}
			return ret;
		}

		//====================================================
		//                      custom func
		//====================================================
		public void updateHeroItem(List<uint> heroIDs)
		{
			// Clear empties the list passed on the previous call before the reference is swapped.
			// The new list is then held as passed, and SetContent sizes the view to its count.
			_idList.Clear();
			_idList = heroIDs;
			if (_scrollView != null && heroIDs != null)
			{
				_scrollView.SetContent(heroIDs.Count, dynamicUpdateItem);
			}
		}

		private void dynamicUpdateItem(Transform obj, int index)
		{
			GameObject item = obj.gameObject;
			// Indices past the end of the list hide the row instead of reading out of range.
			if (index >= _idList.Count)
			{
				item.SetActive(false);
				return;
			}

			item.SetActive(true);
			KeyDataScript keyDataScript = obj.GetComponent<KeyDataScript>();
			if (keyDataScript == null)
				keyDataScript = item.AddComponent<KeyDataScript>();

			uint uid = _idList[index];
			keyDataScript.key = (int)uid;

			InitItem(uid, item);
		}

		/// <summary>
		/// Fills one hero row with the card icon and a mask over unowned heroes. The star sprite is
		/// named "star" plus the star count, so 3 stars gives star3. The frame is colored by
		/// equipment level, and the Show marker appears when canEquip reports true.
		/// </summary>
		private void InitItem(uint UID, GameObject itemObj)
		{
			UILabel UIDLabel = itemObj.transform.Find("Label_UID").GetComponent<UILabel>();
			UITexture Icon = itemObj.transform.Find("Icon").GetComponent<UITexture>();
			UISprite Mask = itemObj.transform.Find("Sprite_Mask").GetComponent<UISprite>();
			UISprite StarIcon = itemObj.transform.Find("Sprite_star").GetComponent<UISprite>();
			GameObject PlusIcon = itemObj.transform.Find("Show").gameObject;
			UISprite frame = itemObj.transform.Find("frame").GetComponent<UISprite>();

			GoodGuyRow Data = TableManager.GetItem<GoodGuyTable, GoodGuyRow>(UID);

			UIDLabel.text = gDefines.GameMode == gDefines.eGameMode.Develop ? UID.ToString() : string.Empty;
			Icon.enabled = true;
			IconLoader.Instance.loadIcon(TableManager.getCardIcon((uint)Data.id), Icon);
			Mask.gameObject.SetActive(!PlayerData.instance.equipMgr.hasHero((int)UID));
			StarIcon.spriteName = string.Format("star{0}", Data.starNumber);
			frame.color = PlayerData.instance.equipMgr.getColorByHeroLevel(PlayerData.instance.equipMgr.getHeroLevel((int)UID));
            PlusIcon.SetActive(PlayerData.instance.equipMgr.canEquip((int)UID));
		}

		/// <summary>
		/// Returns true when the hero is owned, its advance row keyed by the hero ID is active, and
		/// at least one unfilled slot has its required item in stock. Filled slots are skipped.
		/// </summary>
		private bool getCanUseEquipment(uint uid)
		{
			bool ret = false;
			if (!PlayerData.instance.equipMgr.hasHero((int)uid))
			{
				return ret;
			}
			Dictionary<int, int> equips = PlayerData.instance.equipMgr.getHeroEquipment((int)uid);
			var row = TableManager.GetItem<EquipmentAdvanceTable, EquipmentAdvanceRow>(uid);
			if (row != null && row.active == 1)
			{
				for (int i = 0; i < row.reqItemList.Count; i++)
				{
					if (equips.ContainsKey(i))
					{
						continue; //穿上了
					}
					if (PlayerData.instance.equipMgr.getEquipmentCount(row.reqItemList[i]) > 0)
					{
						ret = true;
					}
				}
			}
			return ret;
		}
	}

	//====================================================
	//
    //====================================================
	sealed class UIEquipItemSV : WndBase
	{
		/// <summary>
		/// A virtual equipment list fed by UIEquipList. A click opens UIBagEquipInfo for the item
		/// in the clicked row.
		/// </summary>
		ProcEquipment _parentProc;

		//====================================================
		UjScrollView _scrollView;
		List<uint> _idList = new List<uint>();

		//====================================================
		//                    override func
		//====================================================
		public UIEquipItemSV (ProcBase proc)
			: base(proc)
		{
			_prefabName = "SV_ItemEquipList";
			_pixelPerfect = false;
			
			_parentProc = _proc as ProcEquipment;
		}
		
		protected override void V_Create ()
		{
			_scrollView = _panelGameObj.GetComponent<UjScrollView>();
			_scrollView.InitLink(_panelGameObj, "Item_ItemEquipList");
			_scrollView.Reposition();
		}
		
		protected override void V_Destroy ()
		{
		}
		
		protected override bool V_OnNguiWndEvent (aNguiEvent e)
		{
			bool ret = false;
			if (e.eventType == NguiEventType.onClick)
			{
				// Reads the key that InitItem wrote last. That key is the EquipmentRow's itemID,
				// not the equipment ID from _idList, and SetInfo looks it up in ItemTable. The
				// method returns false even after handling the click.
				int k = e.fromGameObj.GetComponent<KeyDataScript>().key;
				_parentProc._uiBagEquipInfo.SetInfo(k);
			}
			return ret;
		}

		//====================================================
		//                      custom func
		//====================================================
		public void updateEquipItem(List<uint> itemIDs)
		{
			_idList.Clear();
			_idList = itemIDs;
			if (_scrollView != null && itemIDs != null)
			{
				_scrollView.SetContent(itemIDs.Count, dynamicUpdateItem);
			}
		}
		
		private void dynamicUpdateItem(Transform obj, int index)
		{
			GameObject item = obj.gameObject;
			if (index >= _idList.Count)
			{
				item.SetActive(false);
				return;
			}
			
			item.SetActive(true);
			KeyDataScript keyDataScript = obj.GetComponent<KeyDataScript>();
			if (keyDataScript == null)
				keyDataScript = item.AddComponent<KeyDataScript>();
			
			uint uid = _idList[index];
			keyDataScript.key = (int)uid;
			
			InitItem(uid, item);
		}
		
		private void InitItem(uint UID, GameObject itemObj)
		{
			UILabel UIDLabel = itemObj.transform.Find("Label_UID").GetComponent<UILabel>();
			UITexture Icon = itemObj.transform.Find("Icon").GetComponent<UITexture>();
			UILabel Count = itemObj.transform.Find("Label_Num").GetComponent<UILabel>();
			GameObject Puzzle = itemObj.transform.Find("Puzzle").gameObject;
			UISprite frame = itemObj.transform.Find("frame").GetComponent<UISprite>();
            UISprite puzzle = itemObj.transform.Find("Puzzle/Sprite (puzzle)").GetComponent<UISprite>();

            var Data = TableManager.GetItem<EquipmentTable, EquipmentRow>(UID);

            UIDLabel.text = gDefines.GameMode == gDefines.eGameMode.Develop ? UID.ToString() : string.Empty;
			Icon.enabled = true;
			IconLoader.Instance.loadIcon (Data.iconID, Icon);
			// The count label uses the equipment ID, while the key written at the end of this
			// method switches to the item ID.
			Count.text = PlayerData.instance.equipMgr.getEquipmentCount ((int)UID).ToString();
            Puzzle.SetActive(Data.itemtype == 29);
            Vector4 color = PlayerData.instance.equipMgr.getColorByEquipID((int)UID);
            frame.color = color;
            if(Data.itemtype == 29)
            {
                puzzle.color = color;
            }
			if (itemObj.GetComponent<KeyDataScript>() == null)
				itemObj.AddComponent<KeyDataScript>();
			itemObj.GetComponent<KeyDataScript>().key = Data.itemID;
		}
	}

	//
	//  背包装备信息界面
	//============================================================
	sealed class UIBagEquipInfo : WndBase
	{
		/// <summary>
		/// The ItemTable row being shown; its param1 is the equipment ID used for counts. It is
		/// cleared when the window hides.
		/// </summary>
		ItemRow _itemData;

		//====================================================
		GameObject _objMainItem;
		UILabel _descripLabel;
		UILabel _ownLabel;
		UILabel _mainMoney;
        
		GameObject _bgObj;
		GameObject _closeBtn;

		//====================================================
		GameObject _objSellItem;
		UILabel _descripsellLabel;
		UILabel _ownsellLabel;
		UILabel _sellNumLabel;
		UILabel _sellMoneyLabel;

		//====================================================
		GameObject _confirmBtn;
		GameObject _infoBtn;

		//====================================================
		GameObject _btnSellMAX;
		GameObject _btnSellMinus;
		GameObject _btnSellPlus;

		//====================================================
		int _iSellCount;

		//====================================================
		//                  override func  
		//====================================================
		public UIBagEquipInfo (ProcBase proc)
			: base(proc)
		{
			_prefabName = "UIBagItemInfo_all";
			_pixelPerfect = false;
		}
		protected override void V_Create ()
		{
			_objMainItem = _panelTransform.Find("Main/Item_BagView").gameObject;
			_descripLabel = _panelTransform.Find("Main/Label_content").GetComponent<UILabel>();
			_ownLabel = _panelTransform.Find("Main/Label_own").GetComponent<UILabel>();
			//
            _bgObj = _panelTransform.Find("BGSprite").gameObject;
			_closeBtn = _panelTransform.Find("Main/Button_cancel").gameObject;
			_mainMoney = _panelTransform.Find ("Main/sellMoney/ShowMoney_label").GetComponent<UILabel> ();

			_objSellItem = _panelTransform.Find("Sell/Item_BagView").gameObject;
			_descripsellLabel = _panelTransform.Find("Sell/Label_content").GetComponent<UILabel>();
			_ownsellLabel = _panelTransform.Find("Sell/Label_own").GetComponent<UILabel>();
			_sellNumLabel = _panelTransform.Find("Sell/Amount/Label_Num").GetComponent<UILabel>();
			_sellMoneyLabel = _panelTransform.Find ("Sell/getMoney/ShowMoney_label").GetComponent<UILabel>();

			_confirmBtn = _panelTransform.Find("Sell/Button_sell").gameObject;
			_infoBtn = _panelTransform.Find ("Main/1btn/Button_info").gameObject;

			_btnSellMAX = _panelTransform.Find("Sell/Amount/Button_MAX").gameObject;
			_btnSellMinus = _panelTransform.Find("Sell/Amount/Button_Minus").gameObject;
			_btnSellPlus = _panelTransform.Find("Sell/Amount/Button_Plus").gameObject;
		}
		
		protected override void V_ProcessLabel ()
		{
			SetUILabel("Main/1btn/Button_sell/Label", TableManager.GetString(2270));
			SetUILabel("Main/1btn/Button_info/Label", TableManager.GetString(2271));
			SetUILabel("Main/sellMoney/ShowMoney_title", TableManager.GetString(2269));
			SetUILabel("Sell/Button_sell/Label", TableManager.GetString(2274));
			SetUILabel("Sell/Amount/Label_title", TableManager.GetString(2272));
			SetUILabel("Sell/Amount/Button_MAX/Label", TableManager.GetString(738));
			SetUILabel("Sell/getMoney/ShowMoney_title", TableManager.GetString(2273));
		}
		
		protected override bool V_OnNguiWndEvent (aNguiEvent e)
		{
			bool ret = false;
			if (e.eventType == NguiEventType.onClick)
			{
				// The close button is tested in its own if. After forcing the window hidden, the
				// click still falls through the chain below to its final else, and the method
				// returns false.
				if (e.fromGameObj.Equals(_closeBtn))
				{
					forceVisible = false;
				}
				
				if (e.fromGameObj.Equals(_panelTransform.Find("Sell/Button_cancel").gameObject))
				{
					forceVisible = false;
				}
				else if(e.fromGameObj.Equals(_confirmBtn))
				{
					MainBaseBehaviour.procMgr.showMsgBox2(TableManager.GetString(2264), TableManager.GetString(2265), doSellEquipment, new ArrayList());
				}
				else if (e.fromGameObj.Equals(_infoBtn))
				{
					(proc as ProcEquipment)._uiEquipSource.showItemSource(_itemData.id);
					visible = false;
				}
				else if (e.fromGameObj.Equals(_btnSellMAX))
				{
					// SetSellNum steps: -2 selects the whole owned count, while -1 and 1 change
					// the amount by one.
					SetSellNum(-2);
				}
				else if (e.fromGameObj.Equals(_btnSellMinus))
				{
					SetSellNum(-1);
				}
				else if (e.fromGameObj.Equals(_btnSellPlus))
				{
					SetSellNum(1);
				}
				else
				{
					// Clicks that match no control here return false without being marked handled.
					return ret;
				}
				ret = true;
			}
			else if (e.eventType == NguiEventType.onPress)
			{
				if(e.fromGameObj.Equals(_bgObj))
				{
					forceVisible = false;
					ret = true;
				}
			}
			
			return ret;
		}
		
		/// <summary>
		/// On opening, every tweener is reset, but only those on the panel root play forward; the
		/// sell amount is then recomputed from the current count. On closing, the item is dropped
		/// and the amount goes back to 1. The next opening therefore starts at 1 whenever at least
		/// one is owned.
		/// </summary>
		protected override void V_postVisible (bool isVisible)
		{
			if (isVisible)
			{
				UITweener[] twns = _panelTransform.GetComponentsInChildren<UITweener>();
				foreach(UITweener t in twns)
				{
					t.ResetToBeginning();
					if(_panelTransform.Equals(t.transform))
					{
						t.PlayForward();
					}
				}

				SetSellNum(0);
			}
			else
			{
				_itemData = null;
				_iSellCount = 1;
			}
		}

		//====================================================
		//                  custom func  
		//====================================================
		private void doSellEquipment(ArrayList args)
		{
			// Sends the item ID and the chosen amount. The ON_SELLEQUIPMENT_REPLY case refreshes
			// the list, hides this window and clears the waiting indicator.
			NetRequest.instance.requestSellEquipment (_itemData.id, _iSellCount);
			MainBaseBehaviour.procMgr.showWaiting(true);
		}

		/// <summary>
		/// Shows the item in both the main and the sell panel, and an unknown item ID returns
		/// without any change. The description is the item name, followed by its help text after a
		/// blank line when helpStrID is nonzero. The own label is copied to the sell panel, and the
		/// method ends by forcing the window visible.
		/// </summary>
		public void SetInfo(int itemID)
		{
			ItemRow itemrow = TableManager.GetItem<ItemTable, ItemRow> ((uint)itemID);
			if (itemrow == null)
			{
				return;
			}
			int equipID = itemrow.param1;

			_itemData = itemrow;

			//
			string name = TableManager.getItemName((uint)_itemData.id);
			_descripLabel.text = name;
			if (itemrow.helpStrID != 0)
			{
				_descripLabel.text += string.Format("\n\n{0}",TableManager.getItemHelp((uint)itemrow.id));
			}
			
			_ownLabel.text = string.Format (TableManager.GetString(2268), PlayerData.instance.equipMgr.getEquipmentCount (equipID).ToString ());
			
			_mainMoney.text = itemrow.price.ToString();
			
			setupItem(_itemData, _objMainItem);
			//
			_descripsellLabel.text = name;
			_ownsellLabel.text = _ownLabel.text;

			setupItem(_itemData, _objSellItem);
			
			forceVisible = true;
		}

		/// <summary>
		/// The icon is disabled before the null check, so a null item leaves an empty slot. The
		/// frame and, for type1 29, the puzzle overlay take the color derived from the item ID.
		/// </summary>
		private void setupItem(ItemRow itemData, GameObject itemObj = null)
		{
			if (itemObj == null)
			{
				return;
			}
			
			Transform trans = itemObj.transform;
			UITexture icon = trans.Find ("Icon").GetComponent<UITexture> ();
			icon.enabled = false;
			
			if (itemData == null)
			{
				return;
			}
			
			icon.enabled = true;
			IconLoader.Instance.loadIcon (TableManager.getItemIcon ((uint)itemData.id), icon);
			trans.Find ("Label_UID").GetComponent<UILabel>().text = gDefines.GameMode == gDefines.eGameMode.Develop ? itemData.id.ToString() : string.Empty;
            Color color = PlayerData.instance.equipMgr.getEquipColorByItemID(itemData.id);
            trans.Find("frame").GetComponent<UISprite>().color = color;
            var puzzleTrans = trans.Find("Puzzle");
            puzzleTrans.gameObject.SetActive(itemData.type1 == 29);
            if (itemData.type1 == 29)
            {
                puzzleTrans.Find("Sprite (puzzle)").GetComponent<UISprite>().color = PlayerData.instance.equipMgr.getEquipColorByItemID(itemData.id);
            }
		}

		/// <summary>
		/// Keeps the amount between 0 and the owned count. With 5 owned: Plus at 5 gives min(6, 5)
		/// = 5, Minus at 0 fails the non-negative test and leaves 0, and MAX gives 5. With none
		/// owned, every step ends at 0. The money label shows price times amount, and the sell
		/// button is enabled only for an amount above 0.
		/// </summary>
		private void SetSellNum(int step = 0)
		{
			bool canSell = true;
			int total = PlayerData.instance.equipMgr.getEquipmentCount (_itemData.param1);	// Item id == Equip id

			if (step == -2) 
			{	// MAX
				_iSellCount = total;
				canSell = _iSellCount > 0 ? true : false;
			}
			else if (total > 0 && 
			         _iSellCount + step >= 0) 
			{	// -1 or +1
				_iSellCount = Mathf.Min (_iSellCount + step, total);
				canSell = _iSellCount > 0 ? true : false;
			}
			else 
			{	// NO element
				_iSellCount = 0;
				canSell = false;
			}

			_sellNumLabel.text = _iSellCount.ToString();
			_sellMoneyLabel.text = (_itemData.price*_iSellCount).ToString();
			_confirmBtn.GetComponent<UIButton>().SetButton(canSell);
		}
	}

	//====================================================
	//
	//====================================================
	sealed class UIEquipRule : WndBase
	{
		//====================================================
		GameObject _bgObj;
		GameObject _btnClose;
		UjScrollView _rulesView;

		//====================================================
		public UIEquipRule (ProcBase proc)
            : base(proc)
		{
			// A rule help popup whose single text row comes from string 2277. Unlike the other
			// windows here, it sets _bUIRoot to false.
			_prefabName = "UIRuleHelp";
			_bUIRoot = false;
			_pixelPerfect = false;
		}

		protected override void V_Create()
		{
			// The scroll view's template row is hidden after linking. SetContent fills the
			// displayed row each time the window opens.
			_rulesView = _panelTransform.Find("UIRuleList").GetComponent<UjScrollView>();
			_rulesView.InitLink(_rulesView.gameObject);
			_rulesView.Reposition();
			_rulesView.templateObject.SetActive(false);

			_bgObj = _panelTransform.Find("Main/Sprite_bg_black").gameObject;
			_btnClose = _panelTransform.Find("Main/Button_cancel").gameObject;
		}

		protected override void V_ProcessLabel()
		{
			SetUILabel("Main/title/Label", TableManager.GetString(407));
		}
				
		protected override void V_postVisible(bool isVisible)
		{
			if (isVisible)
			{
				// Unlike UIBagEquipInfo, this window replays every tweener in the panel, not only
				// the root one.
				UITweener[] twns = _panelGameObj.GetComponentsInChildren<UITweener>();
				foreach (var t in twns)
				{
					t.ResetToBeginning();
					t.PlayForward();
				}

				// init rule drag
				_rulesView.SetContent(1, SetItemData);
            }
		}
		
		private void SetItemData(Transform item, int nItemIndex)
		{
			item.gameObject.SetActive(true);
			KeyDataScript keyDataScript = item.GetComponent<KeyDataScript>();
			if (keyDataScript == null)
				keyDataScript = item.gameObject.AddComponent<KeyDataScript>();
			keyDataScript.key = nItemIndex;
			
			item.GetComponent<UILabel>().text = TableManager.GetString(2277);
			
			// cellHeight is taken from the BoxCollider height of the item that GetItem<int>(0,
			// true) returns, after that item's text has been set.
			_rulesView.cellHeight = _rulesView.GetItem<int> (0, true).GetComponent<BoxCollider>().size.y;
		}

		protected override bool V_OnNguiWndEvent (aNguiEvent e)
		{
			bool ret = false;
			if (e.eventType == NguiEventType.onClick)
			{
				// Any click with a source object is reported handled, though only the close button
				// hides the window. A press on the dark background also hides it.
				if (e.fromGameObj != null)
				{
					if (e.fromGameObj.Equals(_btnClose))
					{
						forceVisible = false;
					}
					ret = true;
				}
			}
			else if (e.eventType == NguiEventType.onPress)
			{
				if (e.fromGameObj.Equals(_bgObj))
				{
					forceVisible = false;
					ret = true;
				}
			}
			return ret;
		}
	}
}
