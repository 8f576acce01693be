/*
 * Shows the player's hero collection as a scrolling, filtered and sorted card list, with a
 * background, a sort button, a sort menu and a card list window. ProcHeroListAll builds the
 * windows, then subscribes to card and deck network replies. Each of those replies, and each
 * updateSort call, rebuilds the list. The nested UIHeroListAll reads the filter and sort settings
 * from the sort menu, asks PCManager for the matching heroes and fills recycled scroll items by
 * UID. A tap opens the hero's info screen and a long press shows quick info.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using EldaTor;
using Mars;

public class ProcHeroListAll : ProcBase {
	private UIHeroListBG _uiHeroListBG = null;
	private UIHeroListAll _uiHeroListAll = null;
	private UITrainCardList _uiTrainCardList = null;	
	private UISortMenu _uiSortMenu = null;
	private UISortBtn _uiSortBtn = null;

	public ProcHeroListAll () {
	}

	/// <summary>
	/// The order of creation matters: the UIHeroListAll constructor calls updateHeroListData, which
	/// reads _uiSortMenu and _uiHeroListBG, so both must exist before it.
	/// </summary>
	protected override void V_Proc_Create () {
		bEnableAddWnd = true;
		_uiSortMenu = new UISortMenu (this);
		AddWnd (DefWndNameID.UI_SORT_MENU, _uiSortMenu);
		_uiSortBtn = new UISortBtn (this);
		AddWnd (DefWndNameID.UI_SORT_BTN, _uiSortBtn);
		_uiHeroListBG = new UIHeroListBG (this);
		AddWnd (DefWndNameID.UI_HERO_LIST_BG, _uiHeroListBG);
		_uiHeroListAll = new UIHeroListAll (this);
		AddWnd (DefWndNameID.UI_HERO_LIST_ALL, _uiHeroListAll);
		_uiTrainCardList = new UITrainCardList(this);
		AddWnd( DefWndNameID.UI_CARD_LIST,   _uiTrainCardList);
		bEnableAddWnd = false;
	}

	protected override void V_Create_End () {
		_uiHeroListBG.visible = true;
		_uiHeroListAll.visible = true;
		_uiSortBtn.visible = true;
		_uiSortMenu.visible = false;

		// These five reply subjects are the same five kinds that V_onNetReplySubjectNotify
		// handles, and each of them triggers a rebuild.
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_CARD_LIST_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_ADD_CARD_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_DEL_CARD_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_DEL_MULTI_CARD_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_DECK_REPLY).observer);

		// The constructor has already loaded the data, but _cardSView only exists once V_Create
		// has run, so this call is the first one that fills the scroll view.
		_uiHeroListAll.updateHeroList();
		MainBaseBehaviour.procMgr.showLoading (false);
	}

	protected override void V_Proc_Destroy () {
		ObserverLinker_Destroy();
		_uiHeroListBG = null;
		_uiHeroListAll = null;
		_uiTrainCardList = null;		
		_uiSortMenu = null;
		_uiSortBtn = null;
		UjUtils.MemFree(UjUtils.eMemFree.MEM_3);
	}

	/// <summary>
	/// Any change to the card list or the deck can add, remove or re-badge entries, so the whole
	/// list is rebuilt rather than patched. Other notify kinds are ignored.
	/// </summary>
	protected override void V_onNetReplySubjectNotify(Subject suject, eSubjectKind notifyKind, ArrayList args) {
		switch(notifyKind) {
			case eSubjectKind.ON_CARD_LIST_REPLY:
			case eSubjectKind.ON_ADD_CARD_REPLY:
			case eSubjectKind.ON_DEL_CARD_REPLY:
			case eSubjectKind.ON_DEL_MULTI_CARD_REPLY:			
			case eSubjectKind.ON_UPDATE_DECK_REPLY:
				_uiHeroListAll.updateHeroList();
				break;
		}
	}

	/// <summary>
	/// Returns without doing anything when _uiHeroListAll is null, for example after V_Proc_Destroy
	/// has cleared it.
	/// </summary>
	public void updateSort(){
		if (_uiHeroListAll == null) {
			return;
		}
		_uiHeroListAll.updateHeroList();
	}

	/// <summary>
	/// Keeps _itemList as the ordered hero UIDs for the current filters. Scroll items are bound to
	/// it by index and store the UID in a KeyDataScript, which the event handlers read back.
	/// </summary>
	private sealed class UIHeroListAll : WndBase {
		private ProcHeroListAll _procHeroListAll = null;
		private UjScrollView _cardSView;
		private List<int> _itemList;
		private PCManager.JobSiftType _jobSift;
		private PCManager.StarSiftType _starSift;
		private PCManager.PropertySiftType _propertySift;
		private PCManager.LockSiftType _lockSift;
		private PCManager.RevolutionSiftType _revolutionSift;
		/// <summary>
		/// Starts as STAR_ADV, but updateHeroListData overwrites it with the sort menu's mode
		/// before any card is set up.
		/// </summary>
		private PCManager.ListOrderType _sortMode = PCManager.ListOrderType.LIST_ORDER_TYPE_STAR_ADV;

		public UIHeroListAll(ProcBase proc): base(proc) {
			_prefabName = "SV_HeroList_All";
			_bUIRoot = false;
			_pixelPerfect = false;

			_procHeroListAll = proc as ProcHeroListAll;
			_itemList = new List<int>();

			updateHeroListData();
		}
		protected override void V_Create() {
			_cardSView = _panelGameObj.GetComponent<UjScrollView>();
			_cardSView.InitLink(_panelGameObj, "Item_HeroView");
			_cardSView.Reposition(null);
		}
		protected override void V_Destroy() {

		}

		protected override bool V_OnNguiWndEvent(aNguiEvent e) {
			switch (e.eventType)  {
				// A press down starts PressPresenter's hold with onPress as its callback, and a
				// release cancels it. The event is consumed either way.
				case NguiEventType.onPress: {
					GameObject pressObj = e.fromGameObj.gameObject;
					KeyDataScript key = pressObj.GetComponent<KeyDataScript>();
					if (key != null) {
						if ((bool)e.value) {
							PressPresenter.press(onPress, key.key, 0.3f);
						} else {
							PressPresenter.cancel();
						}
					}
					return true;
				}

				case NguiEventType.onClick: {
					// If the hold already fired onPress, the click that follows the release is
					// swallowed so the info screen does not open as well.
					if (PressPresenter.checkPressed()) {
						return true;
					}

					GameObject obj = e.fromGameObj.gameObject;
					KeyDataScript key = obj.GetComponent<KeyDataScript>();
					if (key != null) {
						PC pc = PlayerData.instance.pcMgr.GetPC((uint)key.key);
						// Heroes whose classID is 4 do not open HeroInfo. The event falls through
						// and returns false, which matches setupCard masking those cards and
						// clearing isSelecting.
						if (pc.chaData.classID != 4) {
							PlayerData.instance.passID = (int)key.key;
							// The upgrade and revolution material UIDs are reset so that HeroInfo
							// opens with none chosen.
							PlayerData.instance.upgradeMatUID = 0;
							PlayerData.instance.revolutionMatUID = 0;
							MainBaseBehaviour.procMgr.switchToProc(eProcID.HeroInfo, null);
							return true;
						}
					}
					break;
				}
			}

			return false;
		}

		private void onPress(object arg) {
			int uid = (int)arg;
			PC pc = PlayerData.instance.pcMgr.GetPC((uint)uid);
			MainBaseBehaviour.procMgr.showPressInfo(pc);
		}

		public void updateHeroListData() {
			_itemList.Clear();

			_jobSift = _procHeroListAll._uiSortMenu.getJobSift();
			_starSift = _procHeroListAll._uiSortMenu.getStarSift();
			_propertySift = _procHeroListAll._uiSortMenu.getPropSift();
			_lockSift = _procHeroListAll._uiSortMenu.getLockSift();
			_revolutionSift = _procHeroListAll._uiSortMenu.getRevolutionSift();

			// 排序方式
			_sortMode = _procHeroListAll._uiSortMenu.getSortMode();

			// 所有人物
			List<PC> list = PlayerData.instance.pcMgr.getListByOrder(_sortMode, 0, _jobSift, _starSift, _propertySift, _lockSift, _revolutionSift);
			for (int i=0; i<list.Count; ++i) {
				_itemList.Add((int)list[i].UID);
			}

			// When no hero passes the filters, the background is told to show its empty-list
			// label.
			_procHeroListAll._uiHeroListBG.setNoneLabel(_itemList.Count == 0);
		}

		/// <summary>
		/// The null check on _cardSView covers calls made before V_Create has run. The data is
		/// still refreshed in that case.
		/// </summary>
		public void updateHeroList() {
			updateHeroListData();
			if (_cardSView != null && _itemList != null) {
				_cardSView.SetContent(_itemList.Count, dynamicUpdateItem, false);
			}
		}

		private void dynamicUpdateItem(Transform obj, int index) {
			GameObject itemObj = obj.gameObject;
			// The scroll view can hand over more pooled items than there are entries, so any item
			// past the list end is hidden.
			if (index >= _itemList.Count) {
				itemObj.SetActive(false);
				return;
			}

			itemObj.SetActive(true);
			KeyDataScript itemKeyData = obj.GetComponent<KeyDataScript>() as KeyDataScript;
			// KeyDataScript is added lazily the first time an item is bound, and later bindings
			// reuse it.
			if (itemKeyData == null) {
				itemKeyData = itemObj.AddComponent<KeyDataScript>();
			}
			uint uid = (uint)_itemList[index];
			itemKeyData.key = (int)uid;
			
			setupCard(uid, itemObj);
		}

		private void setupCard( uint UID, GameObject cardObj ){
			PC pc = PlayerData.instance.pcMgr.GetPC (UID);
			if (pc == null) {
				return;
			}
			HeroListItem item = cardObj.GetComponent<HeroListItem>();
			item.mask.alpha = 0.6f;
			item.iconProperty.spriteName = "Property_" + pc.force;
			item.starBG.spriteName = "star" + pc.chaData.starNumber;
			item.jobSprite.spriteName = "profession_" + pc.chaData.classID;
			// upgradeCount 1 or less shows nothing. Otherwise the label shows one less than the
			// count, so a count of 3 shows "+2".
			item.upgradeLabel.text = pc.chaData.upgradeCount <= 1 ? String.Empty : "+" + (pc.chaData.upgradeCount-1);
			item.lockSprite.gameObject.SetActive(pc.isLocked );
			item.lockSprite.enabled = pc.isLocked;

			// Icon
			IconLoader.Instance.loadIcon( pc.faceIcon, item.icon );
			item.mask.enabled = (pc.chaData.classID == 4);
			item.isSelecting = (pc.chaData.classID != 4);

			// UID
			if( gDefines.GameMode == gDefines.eGameMode.Develop ){
				item.uIDLabel.text = "NO." + UID + "-" + pc.chaData.id;
			}else{
				item.uIDLabel.text = String.Empty;
			}

			// 陣容人物判定
			bool isSelect = false;
			isSelect = PlayerData.instance.deckMgr.CheckInDeck( (int)UID );
			// The team tag is set on every item, because items are recycled and the tag could
			// otherwise be left over from an earlier hero.
			item.teamTagObj.SetActive( isSelect );
			if (isSelect) {
				item.teamLabel.text = TableManager.GetString( 1049u );
			}

			// Level, star and upgrade orders show the level with its sprite. Each stat order shows
			// that stat's value in the same tint with the level sprite hidden. The normal and ADV
			// variants of a mode behave alike here.
			switch (_sortMode) {
				// 顯示等級數值
				case PCManager.ListOrderType.LIST_ORDER_TYPE_STAR:
				case PCManager.ListOrderType.LIST_ORDER_TYPE_LEVEL:
				case PCManager.ListOrderType.LIST_ORDER_TYPE_UPGRADE:
				case PCManager.ListOrderType.LIST_ORDER_TYPE_STAR_ADV:
				case PCManager.ListOrderType.LIST_ORDER_TYPE_LEVEL_ADV:
				case PCManager.ListOrderType.LIST_ORDER_TYPE_UPGRADE_ADV:
					item.setLevel( pc );
					item.lvSprite.enabled = true;
					break;
				// 顯示數值 (體力)
				case PCManager.ListOrderType.LIST_ORDER_TYPE_HP:
				case PCManager.ListOrderType.LIST_ORDER_TYPE_HP_ADV:
					item.levelLabel.text = pc.realHp.ToString();
					item.levelLabel.color = new Color( 1f, 1f, 0.827f );
					item.lvSprite.enabled = false;
					break;
				// 顯示數值 (攻擊力)
				case PCManager.ListOrderType.LIST_ORDER_TYPE_ATK:
				case PCManager.ListOrderType.LIST_ORDER_TYPE_ATK_ADV:
					item.levelLabel.text = pc.realAtk.ToString();
					item.levelLabel.color = new Color( 1f, 1f, 0.827f );
					item.lvSprite.enabled = false;
					break;
				// 顯示數值 (防禦力)
				case PCManager.ListOrderType.LIST_ORDER_TYPE_DEF:
				case PCManager.ListOrderType.LIST_ORDER_TYPE_DEF_ADV:
					item.levelLabel.text = pc.realDef.ToString();
					item.levelLabel.color = new Color( 1f, 1f, 0.827f );
					item.lvSprite.enabled = false;
					break;
				// 顯示數值 (復原)
				case PCManager.ListOrderType.LIST_ORDER_TYPE_REG:
				case PCManager.ListOrderType.LIST_ORDER_TYPE_REG_ADV:
					item.levelLabel.text = pc.realRecover.ToString();
					item.levelLabel.color = new Color( 1f, 1f, 0.827f );
					item.lvSprite.enabled = false;
					break;
				// 顯示數值 (爆擊)
				case PCManager.ListOrderType.LIST_ORDER_TYPE_CRIT:
				case PCManager.ListOrderType.LIST_ORDER_TYPE_CRIT_ADV:
					item.levelLabel.text = pc.realComboDmg.ToString();
					item.levelLabel.color = new Color( 1f, 1f, 0.827f );
					item.lvSprite.enabled = false;
					break;
			}
		}

		public int getListCount() {
			return _itemList.Count;
		}
	}
}
