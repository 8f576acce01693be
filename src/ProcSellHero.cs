/*
 * Runs the sell screen from six windows around one shared list, _selectList, which holds the UIDs
 * picked for sale. The list window and the info panel both read it. A tap on a card goes through
 * toggleSelect, which refuses locked heroes and deck members. The info panel then recounts the
 * picks and the price, and the tapped card is redrawn. The sell button asks once, confirmSell may
 * ask a second time, and sell sends every pick in one request. A delete reply clears the picks and
 * rebuilds the list; a deck reply only rebuilds it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EldaTor;
using Mars;

/// <summary>
/// Selling heroes: the owned heroes, sorted and filtered by the sort menu; tapping heroes picks
/// them (not those in a team or locked), the sell panel shows how many and the money they bring,
/// and selling sends them all in one request.
/// </summary>
public class ProcSellHero : ProcBase
{
	private UISortMenu _uiSortMenu;
	private UISortBtn _uiSortBtn;
	private UIHeroListBG _uiHeroListBG;
	private UISellHeroList _uiSellHeroList;
	private UISellHeroInfo _uiSellHeroInfo;
	private UITrainCardList _uiTrainCardList;

	/// <summary>
	/// Picked UIDs as int in tap order; a card's number is its index plus one. It never holds a
	/// duplicate, since toggleSelect removes a UID that is already present.
	/// </summary>
	private List<int> _selectList = new List<int>();

	protected override void V_Proc_Create()
	{
		bEnableAddWnd = true;
		_uiSortMenu = new UISortMenu(this);
		AddWnd(DefWndNameID.UI_SORT_MENU, _uiSortMenu);
		_uiSortBtn = new UISortBtn(this);
		AddWnd(DefWndNameID.UI_SORT_BTN, _uiSortBtn);
		_uiHeroListBG = new UIHeroListBG(this);
		AddWnd(DefWndNameID.UI_HERO_LIST_BG, _uiHeroListBG);
		_uiSellHeroList = new UISellHeroList(this);
		AddWnd(DefWndNameID.UI_SELL_HERO, _uiSellHeroList);
		_uiSellHeroInfo = new UISellHeroInfo(this);
		AddWnd(DefWndNameID.UI_SELL_HERO_INFO, _uiSellHeroInfo);
		_uiTrainCardList = new UITrainCardList(this);
		AddWnd(DefWndNameID.UI_CARD_LIST, _uiTrainCardList);
		bEnableAddWnd = false;
	}

	protected override void V_Create_End()
	{
		// The sort menu starts hidden, and the card-list window is added but not shown here.
		_uiSortMenu.visible = false;
		_uiSortBtn.visible = true;
		_uiHeroListBG.visible = true;
		_uiSellHeroList.visible = true;
		_uiSellHeroInfo.visible = true;

		// These replies arrive through V_onNetReplySubjectNotify.
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_DEL_CARD_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_DEL_MULTI_CARD_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_DECK_REPLY).observer);

		// updateList needs _uiSortMenu, because the hero list reads its sort mode and filters.
		updateList();
		MainBaseBehaviour.procMgr.showLoading(false);
	}

	protected override void V_Proc_Destroy()
	{
		ObserverLinker_Destroy();
		_uiSortMenu = null;
		_uiSortBtn = null;
		_uiHeroListBG = null;
		_uiSellHeroList = null;
		_uiSellHeroInfo = null;
		_uiTrainCardList = null;
		_selectList.Clear();
	}

	protected override void V_onNetReplySubjectNotify(Subject suject, eSubjectKind notifyKind, ArrayList args)
	{
		switch (notifyKind)
		{
			case eSubjectKind.ON_DEL_CARD_REPLY:
			case eSubjectKind.ON_DEL_MULTI_CARD_REPLY:
				// Picks are cleared before the redraw, so no sold UID stays marked or counted.
				MainBaseBehaviour.procMgr.showWaiting(false);
				clearSelect();
				updateList();
				break;
			case eSubjectKind.ON_UPDATE_DECK_REPLY:
				// A deck change can move heroes into or out of teams, so cards are redrawn;
				// current picks are kept.
				updateList();
				break;
		}
	}

	public void clearSelect()
	{
		_selectList.Clear();
		// The null check covers calls made after V_Proc_Destroy has cleared the window fields.
		if (_uiSellHeroInfo != null)
		{
			_uiSellHeroInfo.updateSellInfo();
		}
	}

	public void updateList()
	{
		// The list is rebuilt first, then the count and price are recomputed from _selectList.
		if (_uiSellHeroList == null)
		{
			return;
		}
		_uiSellHeroList.updateHeroList();
		_uiSellHeroInfo.updateSellInfo();
	}

	//! A hero in a team or locked cannot be sold.
	private bool canSell(PC pc)
	{
		// A null PC, meaning an unknown UID, also cannot be sold.
		return pc != null && !pc.isLocked && !PlayerData.instance.deckMgr.CheckInDeck((int)pc.UID);
	}

	private void toggleSelect(int uid)
	{
		// Unpicking is always allowed, but picking needs canSell. Tapping a locked hero leaves the
		// list unchanged and still refreshes the panel.
		if (_selectList.Contains(uid))
		{
			_selectList.Remove(uid);
		}
		else if (canSell(PlayerData.instance.pcMgr.GetPC((uint)uid)))
		{
			_selectList.Add(uid);
		}
		_uiSellHeroInfo.updateSellInfo();
	}

	private int getTotalPrice()
	{
		int total = 0;
		// UIDs whose PC is gone add nothing. Two picks with sellPrice 100 and 250 give 350.
		foreach (int uid in _selectList)
		{
			PC pc = PlayerData.instance.pcMgr.GetPC((uint)uid);
			if (pc != null)
			{
				total += pc.chaData.sellPrice;
			}
		}
		return total;
	}

	/// <summary>
	/// An upgraded hero or one of 3 stars or more among those picked asks once more before the
	/// sale.
	/// </summary>
	private void confirmSell(ArrayList args)
	{
		// upgradeCount above 1 means the hero shows a "+n" label on its card.
		bool isValuable = _selectList.Exists(uid =>
		{
			PC pc = PlayerData.instance.pcMgr.GetPC((uint)uid);
			return pc != null && (pc.chaData.upgradeCount > 1 || pc.chaData.starNumber >= 3);
		});

		if (isValuable)
		{
			// sell ignores its argument, so whatever the box passes back does not matter.
			MainBaseBehaviour.procMgr.showMsgBox2(string.Empty, TableManager.GetString(117), TableManager.GetString(1050), sell);
		}
		else
		{
			sell(args);
		}
	}

	private void sell(ArrayList args)
	{
		// All picks go in one request, and _selectList stays as it is until a delete reply clears
		// it.
		List<uint> uids = _selectList.ConvertAll(uid => (uint)uid);
		NetRequest.instance.requestSellCard(uids);
		MainBaseBehaviour.procMgr.showWaiting(true);
	}

	private sealed class UISellHeroList : WndBase
	{
		private ProcSellHero _procSellHero;
		private UjScrollView _cardSView;
		/// <summary>
		/// UIDs in the order getListByOrder returned them; a scroll-view index is an index into
		/// this list.
		/// </summary>
		private List<int> _itemList = new List<int>();

		public UISellHeroList(ProcBase proc) : base(proc)
		{
			_prefabName = "SV_HeroList_New";
			_pixelPerfect = false;
			_procSellHero = proc as ProcSellHero;
		}

		protected override void V_Create()
		{
			_cardSView = _panelGameObj.GetComponent<UjScrollView>();
			_cardSView.InitLink(_panelGameObj, "Item_HeroView");
			_cardSView.Reposition();
		}

		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			// key carries the card's UID, which dynamicUpdateItem stores on every visible card; it
			// is null for senders without one.
			KeyDataScript key = e.fromGameObj != null ? e.fromGameObj.GetComponent<KeyDataScript>() : null;
			switch (e.eventType)
			{
				case NguiEventType.onPress:
					if (key != null)
					{
						if ((bool)e.value)
						{
							PressPresenter.press(onPress, key.key, 0.3f);
						}
						else
						{
							PressPresenter.cancel();
						}
					}
					// Press events are consumed even when the sender has no key.
					return true;
				case NguiEventType.onClick:
					// The click after a long press belongs to the info popup.
					if (PressPresenter.checkPressed())
					{
						return true;
					}
					if (key != null)
					{
						_procSellHero.toggleSelect(key.key);
						// The tapped card is redrawn at once to show or hide its pick number and
						// mask.
						setupCard((uint)key.key, e.fromGameObj);
						return true;
					}
					break;
			}
			return false;
		}

		private void onPress(object arg)
		{
			// The boxed int key must be unboxed as int before it can be cast to uint.
			MainBaseBehaviour.procMgr.showPressInfo(PlayerData.instance.pcMgr.GetPC((uint)(int)arg));
		}

		public void updateHeroList()
		{
			_itemList.Clear();
			UISortMenu sortMenu = _procSellHero._uiSortMenu;
			// Sort mode and all five filters come from the sort menu, so a change there shows
			// after the next updateHeroList.
			List<PC> list = PlayerData.instance.pcMgr.getListByOrder(sortMenu.getSortMode(), 0, sortMenu.getJobSift(), sortMenu.getStarSift(), sortMenu.getPropSift(), sortMenu.getLockSift(), sortMenu.getRevolutionSift());
			for (int i = 0; i < list.Count; i++)
			{
				// classID 4 heroes are never offered, as in the other hero lists.
				if (list[i].chaData.classID != 4)
				{
					_itemList.Add((int)list[i].UID);
				}
			}
			// The empty label shows when filtering and the classID check leave nothing.
			_procSellHero._uiHeroListBG.setNoneLabel(_itemList.Count == 0);

			if (_cardSView != null)
			{
				_cardSView.SetContent(_itemList.Count, dynamicUpdateItem, false);
			}
		}

		private void dynamicUpdateItem(Transform obj, int index)
		{
			GameObject itemObj = obj.gameObject;
			// Slots past the item count are hidden rather than drawn.
			if (index >= _itemList.Count)
			{
				itemObj.SetActive(false);
				return;
			}
			itemObj.SetActive(true);

			KeyDataScript keyData = itemObj.GetComponent<KeyDataScript>();
			if (keyData == null)
			{
				// Recycled items get a KeyDataScript once and reuse it; its key is what the click
				// handler reads.
				keyData = itemObj.AddComponent<KeyDataScript>();
			}
			keyData.key = _itemList[index];
			setupCard((uint)_itemList[index], itemObj);
		}

		private void setupCard(uint UID, GameObject cardObj)
		{
			// An unknown UID leaves the card showing what it had.
			PC pc = PlayerData.instance.pcMgr.GetPC(UID);
			if (pc == null)
			{
				return;
			}

			HeroListItem item = cardObj.GetComponent<HeroListItem>();
			item.iconProperty.spriteName = "Property_" + pc.force;
			item.starBG.spriteName = "star" + pc.chaData.starNumber;
			item.jobSprite.spriteName = "profession_" + pc.chaData.classID;
			item.upgradeLabel.text = pc.chaData.upgradeCount <= 1 ? string.Empty : "+" + (pc.chaData.upgradeCount - 1);
			item.lockSprite.gameObject.SetActive(pc.isLocked);
			item.lockSprite.enabled = pc.isLocked;
			IconLoader.Instance.loadIcon(pc.faceIcon, item.icon);
			// The UID and table id appear only in Develop mode.
			item.uIDLabel.text = (gDefines.GameMode == gDefines.eGameMode.Develop) ? "NO." + UID + "-" + pc.chaData.id : string.Empty;
			item.setLevel(pc);
			item.lvSprite.enabled = true;

			bool isTeamMember = PlayerData.instance.deckMgr.CheckInDeck((int)UID);
			item.teamTagObj.SetActive(isTeamMember);
			if (isTeamMember)
			{
				item.teamLabel.text = TableManager.GetString(1049u);
			}

			// Picked heroes carry their number in the order picked.
			int selectIndex = _procSellHero._selectList.IndexOf((int)UID);
			// The third UID picked has index 2 and shows "3".
			item.isSelecting = selectIndex >= 0;
			item.checkNumObj.SetActive(item.isSelecting);
			if (item.isSelecting)
			{
				item.checkNumLabel.text = (selectIndex + 1).ToString();
			}
			item.mask.alpha = 0.6f;
			// Team members, locked heroes and picked heroes share the same 0.6 alpha mask; every
			// other card has none.
			item.mask.enabled = isTeamMember || pc.isLocked || item.isSelecting;
		}
	}

	private sealed class UISellHeroInfo : WndBase
	{
		private ProcSellHero _procSellHero;
		private GameObject _sellBtn;
		private UILabel _choseNumLabel;
		private UILabel _priceNumLabel;

		public UISellHeroInfo(ProcBase proc) : base(proc)
		{
			_prefabName = "UISellHeroInfo";
			_pixelPerfect = false;
			_procSellHero = proc as ProcSellHero;
		}

		protected override void V_Create()
		{
			_sellBtn = _panelTransform.Find("Button_sell").gameObject;
			_choseNumLabel = _panelTransform.Find("Chose/Label_Chose_Num").GetComponent<UILabel>();
			_priceNumLabel = _panelTransform.Find("Price/Label_LevelUp_Num").GetComponent<UILabel>();
			// This sets the panel to zero picks and zero price at creation.
			updateSellInfo();
		}

		protected override void V_ProcessLabel()
		{
			SetUILabel("Title/Label_title", TableManager.GetString(755));
			SetUILabel("Chose/Label_Chose", TableManager.GetString(315));
			SetUILabel("Price/Label_LevelUp", TableManager.GetString(758));
			SetUILabel("Button_sell/Label", TableManager.GetString(751));
		}

		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			if (e.eventType == NguiEventType.onClick && e.fromGameObj != null && e.fromGameObj.Equals(_sellBtn))
			{
				// With nothing picked the tap is swallowed and no box appears.
				if (_procSellHero._selectList.Count > 0)
				{
					// This is the first confirmation; confirmSell decides whether a second is
					// needed.
					MainBaseBehaviour.procMgr.showMsgBox2(string.Empty, TableManager.GetString(752), TableManager.GetString(1050), _procSellHero.confirmSell);
				}
				return true;
			}
			return false;
		}

		public void updateSellInfo()
		{
			// Before V_Create the labels do not exist, so calls from the proc are ignored.
			if (_choseNumLabel == null)
			{
				return;
			}
			_choseNumLabel.text = _procSellHero._selectList.Count.ToString();
			_priceNumLabel.text = _procSellHero.getTotalPrice().ToString();
			// The sell button is enabled exactly when at least one hero is picked.
			_sellBtn.GetComponent<UIButton>().SetButton(_procSellHero._selectList.Count > 0);
		}
	}
}
