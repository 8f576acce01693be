/*
 * Lists the player's heroes as material to feed the hero whose UID is PlayerData.passID, lets the
 * player pick up to twenty, and previews the experience, level and cost of that pick.
 * V_Proc_Create builds six windows. V_Create_End sets their visibility, subscribes to card and
 * experience network replies and fills the list, and later replies refresh the list and labels.
 * UIHeroListHalf filters PCManager's sorted list by the current proc ID and flow type and keeps
 * the ordered selection. Each click passes that selection to UIEatHeroInfo, which sums experience
 * and cost and writes back the overFeed flag the list checks before accepting another pick. The
 * confirm button can send the selection as an add-experience request, and its reply switches to
 * the hero info screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EldaTor;
using Mars;

/// <summary>
/// Owns the windows and the network observers for the screen; the nested window classes reach each
/// other through their reference to this proc.
/// </summary>
public class ProcHeroListHalf : ProcBase
{
	/// <summary>
	/// These window fields are assigned in V_Proc_Create and read by the nested windows (sort menu
	/// filters, background label, eat info), so they must exist before the list is first built in
	/// V_Create_End.
	/// </summary>
	private UIHeroListBG _uiHeroListBG;
	private UITrainCardList _uiTrainCardList;
	private UIHeroListHalf _uiHeroListHalf;
	private UIEatHeroInfo _uiEatHeroInfo;
	private UISortMenu _uiSortMenu;
	private UISortBtn _uiSortBtn;

	//舊code註解筆記：呼叫狀態值
	public PlayerData.FlowType flowType = PlayerData.instance.flowType;

	#region override
	/// <summary>
	/// Each window is created with this proc as owner and registered under its window ID while
	/// bEnableAddWnd is true, and the flag is turned off again once all six are added.
	/// </summary>
	protected override void V_Proc_Create()
	{
		bEnableAddWnd = true;

		_uiSortMenu = new UISortMenu(this);
		AddWnd(DefWndNameID.UI_SORT_MENU, _uiSortMenu);

		_uiSortBtn = new UISortBtn(this);
		AddWnd(DefWndNameID.UI_SORT_BTN, _uiSortBtn);

		_uiHeroListBG = new UIHeroListBG(this);
		AddWnd(DefWndNameID.UI_HERO_LIST_BG, _uiHeroListBG);

		_uiHeroListHalf = new UIHeroListHalf(this);
		AddWnd(DefWndNameID.UI_HERO_LIST_HALF, _uiHeroListHalf);

		_uiEatHeroInfo = new UIEatHeroInfo(this);
		AddWnd(DefWndNameID.UI_EAT_HERO_INFO, _uiEatHeroInfo);

		_uiTrainCardList = new UITrainCardList(this);
		AddWnd(DefWndNameID.UI_CARD_LIST, _uiTrainCardList);

		bEnableAddWnd = false;
	}
	/// <summary>
	/// Runs after the windows exist, so the list can be built here from the sort menu's current
	/// filters.
	/// </summary>
	protected override void V_Create_End()
	{
		_uiHeroListBG.visible = true;
		_uiSortBtn.visible = true;
		_uiSortMenu.visible = false;
		// In the Upgrade and Revolution flows a click picks a single material and leaves the
		// screen, so the experience summary panel is hidden there.
		if (PlayerData.instance.flowType == PlayerData.FlowType.Upgrade || PlayerData.instance.flowType == PlayerData.FlowType.Revolution)
		{
			_uiEatHeroInfo.visible = false;
		}
		else
		{
			_uiEatHeroInfo.visible = true;
		}

		// The list only reacts to these replies once they are attached here; V_Proc_Destroy
		// detaches them again through ObserverLinker_Destroy.
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_CARD_LIST_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_ADD_CARD_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_DEL_CARD_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_DEL_MULTI_CARD_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_DECK_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_DATA_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_DATA_2_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_ADD_CARD_EXP_REPLY).observer);

		// The list data must be built before labels and eat info are refreshed; updateEatInfo gets
		// the list's own selection, which is normally empty at this point.
		_uiHeroListHalf.updateTrainCardList();
		_uiTrainCardList.updateLabel();
		_uiEatHeroInfo.updateEatInfo(_uiHeroListHalf._selectList);

	}
	/// <summary>
	/// Observers are detached before the window fields are cleared, so a reply arriving during
	/// teardown does not reach a nulled window.
	/// </summary>
	protected override void V_Proc_Destroy()
	{
		ObserverLinker_Destroy();

		_uiHeroListBG = null;
		_uiTrainCardList = null;
		_uiHeroListHalf = null;
		_uiEatHeroInfo = null;
		_uiSortMenu = null;
		_uiSortBtn = null;

		UjUtils.MemFree(UjUtils.eMemFree.LEVEL_SIX);
	}

	/// <summary>
	/// Card list, add, delete and deck replies all rebuild the visible list, because any of them
	/// can change which heroes qualify or are in a deck.
	/// </summary>
	protected override void V_onNetReplySubjectNotify(Subject suject, eSubjectKind notifyKind, ArrayList args)
	{
		switch (notifyKind)
		{
			case eSubjectKind.ON_CARD_LIST_REPLY:
			case eSubjectKind.ON_ADD_CARD_REPLY:
			case eSubjectKind.ON_DEL_CARD_REPLY:
			case eSubjectKind.ON_DEL_MULTI_CARD_REPLY:
			case eSubjectKind.ON_UPDATE_DECK_REPLY:
				_uiHeroListHalf.updateTrainCardList();
				_uiTrainCardList.updateLabel();
				break;
			// The add-experience reply switches straight to the hero's info, whose leading 0 plays
			// the level-experience effect from the four reply values, and the waiting overlay
			// opened by sendAddCardExp is closed here.
			case eSubjectKind.ON_ADD_CARD_EXP_REPLY:
				// Unboxing args[0] to args[3] as int throws if the reply carries fewer than four
				// values or values that are not boxed ints.
				PlayerData.instance.tweenResetState = true;
				MainBaseBehaviour.procMgr.switchToProc(eProcID.HeroInfo, new ArrayList() { 0, (int)args[0], (int)args[1], (int)args[2], (int)args[3] });
				MainBaseBehaviour.procMgr.showWaiting(false);
				break;
			// Only the cost label is redrawn; the stored total cost is compared again against the
			// current money.
			case eSubjectKind.ON_UPDATE_MONEY_REPLY:
				_uiEatHeroInfo.updateCostLabel();
				break;
		}
	}

	/// <summary>
	/// Called after the sort menu changes. The first clear makes setupCard draw every card
	/// unselected during the rebuild, and the second sends an empty selection to the eat info panel
	/// again.
	/// </summary>
	public void updateSort()
	{
		if (_uiHeroListHalf == null)
		{
			return;
		}

		_uiHeroListHalf.clearSelected();
		_uiHeroListHalf.updateTrainCardList();
		_uiHeroListHalf.clearSelected();
	}

	/// <summary>
	/// Locks or unlocks a button and greys or whitens its label. The button object must have a
	/// child named "Label" with a UILabel, otherwise Find returns null and the colour line throws.
	/// </summary>
	public void setBtnLock(GameObject btnObj, bool isLocked)
	{
		UIButton btn = btnObj.GetComponent<UIButton>();
		if (isLocked)
		{
			btn.isEnabled = false;
			btn.state = UIButtonColor.State.Disabled;
			btn.UpdateColor(true);
			((UILabel)(btnObj.transform.Find("Label").GetComponent<UILabel>())).color = Color.grey;
		}
		else
		{
			btn.isEnabled = true;
			btn.state = UIButtonColor.State.Normal;
			btn.UpdateColor(true);
			((UILabel)(btnObj.transform.Find("Label").GetComponent<UILabel>())).color = Color.white;
		}
	}
	#endregion

	//舊code註解筆記：左邊的右上角的卡的List，可以選擇
	public class UIHeroListHalf : WndBase
	{
		/// <summary>
		/// Link back to the owning proc, used to reach the sort menu, background and eat info
		/// windows.
		/// </summary>
		private ProcHeroListHalf _procHeroLIstHalf;
		private UjScrollView _cardSView;
		/// <summary>
		/// Captured once in V_Create from passID; updateListData uses it to always keep the main
		/// hero in the list.
		/// </summary>
		private uint _mainHeroUID;
		private PCManager.JobSiftType _jobSift;
		private PCManager.StarSiftType _starSift;
		private PCManager.PropertySiftType _propertySift;
		private PCManager.LockSiftType _lockSift;
		private PCManager.RevolutionSiftType _revolutionSift;
		/// <summary>
		/// Written by UIEatHeroInfo.updateEatInfo when the projected level reaches the hero's
		/// levelMax; while true, buttonProcess refuses new picks with a message.
		/// </summary>
		public bool overFeed;

		/// <summary>
		/// UIDs shown in the scroll view, in display order; slot index n in dynamicUpdateItem shows
		/// _itemList[n].
		/// </summary>
		private List<int> _itemList = new List<int>();
		/// <summary>
		/// Picked UIDs in pick order; a card's shown number is its position plus one. UIEatHeroInfo
		/// stores this same list object when updateEatInfo is called with it.
		/// </summary>
		public List<int> _selectList = new List<int>();
		private PCManager.ListOrderType _sortMode = PCManager.ListOrderType.LIST_ORDER_TYPE_STAR_ADV;

		/// <summary>
		/// The eat info panel writes " / 20" as a fixed text, so that label does not follow a
		/// change to this limit.
		/// </summary>
		private static int MAX_MAT_COUNT = 20;

		/// <summary>
		/// The prefab depends on the flow type, so the window must be constructed after
		/// PlayerData.flowType is set.
		/// </summary>
		public UIHeroListHalf(ProcBase proc) : base(proc)
		{
			if (PlayerData.instance.flowType == PlayerData.FlowType.Upgrade || PlayerData.instance.flowType == PlayerData.FlowType.Revolution)
			{
				_prefabName = "SV_HeroList_All";
			}
			else
			{
				_prefabName = "SV_HeroList_New";
			}
			_bUIRoot = false;
			_pixelPerfect = false;

			_procHeroLIstHalf = proc as ProcHeroListHalf;
		}

		#region override
		protected override void V_Create()
		{
			// Binds the scroll view to its "Item_HeroView" item template before any content is
			// set.
			_cardSView = _panelGameObj.GetComponent<UjScrollView>();
			_cardSView.InitLink(_panelGameObj, "Item_HeroView");
			_cardSView.Reposition();

			// 取得主卡號
			_mainHeroUID = (uint)PlayerData.instance.passID;
		}

		protected override void V_Destroy()
		{
		}

		/// <summary>
		/// Press and click both read the hero UID from the KeyDataScript that dynamicUpdateItem
		/// attached to the card.
		/// </summary>
		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			bool res = false;
			switch (e.eventType)
			{
				//舊code註解筆記：當英雄圖示長按時觸發
				case NguiEventType.onPress:
					{
						GameObject clickMoveObj = null;
						KeyDataScript keyData = null;
						clickMoveObj = e.fromGameObj.gameObject;
						keyData = clickMoveObj.GetComponent<KeyDataScript>();
						if (keyData != null)
						{
							// Holding for 0.3 seconds calls onPress with the UID; releasing before
							// that cancels the timer.
							if ((bool)e.value)
							{
								// 長按在 Hero 上

								//舊code註解筆記：使用此方法可重覆計時
								PressPresenter.press(onPress, keyData.key, 0.3f);
							}
							else
							{
								// 手指放開時

								//舊code註解筆記：取消Press的動作
								PressPresenter.cancel();
							}
						}
						// Press events are always reported as handled, whether or not the object
						// carried a key.
						return true;
					}

				case NguiEventType.onClick:
					{
						// When the press timer already fired, the click that ends it is swallowed
						// so a long-press does not also toggle the selection.
						if (PressPresenter.checkPressed() == true)
						{
							return true;
						}

						GameObject clickGameObj = e.fromGameObj.gameObject;
						KeyDataScript keyData = clickGameObj.GetComponent<KeyDataScript>();
						if (keyData != null)
						{
							//舊code註解筆記：強化畫面的進入牌組
							if(PlayerData.instance.flowType == PlayerData.FlowType.Upgrade)
							{
								// In the Upgrade flow a click on a card outside the deck and not
								// the main hero stores it as the upgrade material and opens the
								// hero info; any other card click is consumed with no effect.
								if(!PlayerData.instance.deckMgr.CheckInDeck(keyData.key) && keyData.key != PlayerData.instance.passID)
								{
									PlayerData.instance.upgradeMatUID = (uint)keyData.key;
									MainBaseBehaviour.procMgr.switchToProc(eProcID.HeroInfo);
								}
								return true;
							}
							//舊code註解筆記：突破畫面進入牌組
							else if(PlayerData.instance.flowType == PlayerData.FlowType.Revolution)
							{
								// Same rule as the Upgrade flow, but the chosen card is stored as
								// the revolution material.
								if(!PlayerData.instance.deckMgr.CheckInDeck(keyData.key) && keyData.key != PlayerData.instance.passID)
								{
									PlayerData.instance.revolutionMatUID = (uint)keyData.key;
									MainBaseBehaviour.procMgr.switchToProc(eProcID.HeroInfo);
								}
								return true;
							}

							// In the other flows the click toggles the card and the eat info is
							// recalculated at once, which also refreshes overFeed for the next
							// pick.
							buttonProcess(keyData.key);
							_procHeroLIstHalf._uiEatHeroInfo.updateEatInfo(_selectList);
							return true;
						}
					}
					// Clicks on objects without a KeyDataScript, and all other event types, return
					// false.
					break;
			}
			return res;
		}
		/// <summary>
		/// The selection is emptied each time the list is shown.
		/// </summary>
		protected override void V_postVisible(bool isVisible)
		{
			if (isVisible)
				_selectList.Clear();
		}
		#endregion

		/// <summary>
		/// arg is the boxed int key from KeyDataScript, so it is unboxed to int before the uint
		/// cast.
		/// </summary>
		private void onPress(object arg)
		{
			PC pc = PlayerData.instance.pcMgr.GetPC((uint)(int)arg);
			MainBaseBehaviour.procMgr.showPressInfo(pc);
		}

		/// <summary>
		/// Toggles a card's selection. With init set, an unselected card stays unselected. A new
		/// pick needs fewer than twenty picks, a hidden team tag (not in a deck and not the main
		/// hero) and overFeed false. setupCard at the end redraws the card from _selectList, so the
		/// mask set here is replaced by the final state.
		/// </summary>
		public void buttonProcess(int UID, bool init = false)
		{
			HeroListItem item = _cardSView.GetItem<int>(UID).GetComponent<HeroListItem>();
			if (item.isSelecting == false)
			{
				//開始時的選中 不做動作
				if (init)
				{
				}
				else if (init == false)
				{
					if (_selectList.Count < MAX_MAT_COUNT && item.teamTagObj.activeSelf == false)
					{
						if (item.mask != null)
						{
							item.mask.enabled = (true);
						}

						// overFeed reflects the selection before this click: if the current picks
						// already reach levelMax, this pick is refused with message string 181.
						if (overFeed == false)
						{
							item.isSelecting = true;
							_selectList.Add(UID);
							refreshCountLabel();
						}
						else
						{
							MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(Convert.ToUInt32(181)));
						}
					}
				}
			}
			else
			{
				if (item.mask != null)
				{
					item.mask.enabled = (false);
				}

				item.isSelecting = false;
				// Removing shifts later picks down, so refreshCountLabel renumbers them; with
				// picks A, B, C, removing B turns C's number from 3 into 2.
				_selectList.Remove(UID);
				refreshCountLabel();
			}

			setupCard((uint)UID, item.gameObject);
		}

		/// <summary>
		/// Only cards currently present in the scroll view get a new number; cards scrolled into
		/// view later get theirs from setupCard.
		/// </summary>
		public void refreshCountLabel()
		{
			GameObject itemObj = null;
			for (int i = 0; i < _selectList.Count; i++)
			{
				if (_cardSView.GetAllKey<int>().Contains(_selectList[i]))
				{
					itemObj = _cardSView.GetItem<int>(_selectList[i], false);
					if (itemObj != null)
						itemObj.GetComponent<HeroListItem>().checkNumLabel.text = (i + 1).ToString();
				}
			}
		}

		/// <summary>
		/// Empties the selection and shows the empty totals in the eat info panel.
		/// </summary>
		public void clearSelected()
		{
			_selectList.Clear();
			_procHeroLIstHalf._uiEatHeroInfo.updateEatInfo(_selectList);
		}
		//列表的資料處理 Start
		private void updateListData()
		{
			// Rebuilt from scratch, so filters or sort changes take effect on every call.
			_itemList.Clear();

			// Filters and sort mode come from the sort menu; _sortMode also selects which stat
			// setupCard shows on each card.
			_jobSift = _procHeroLIstHalf._uiSortMenu.getJobSift();
			_starSift = _procHeroLIstHalf._uiSortMenu.getStarSift();
			_propertySift = _procHeroLIstHalf._uiSortMenu.getPropSift();
			_lockSift = _procHeroLIstHalf._uiSortMenu.getLockSift();
			_revolutionSift = _procHeroLIstHalf._uiSortMenu.getRevolutionSift();
			_sortMode = _procHeroLIstHalf._uiSortMenu.getSortMode();

			List<PC> fromList = PlayerData.instance.pcMgr.getListByOrder(_sortMode, (uint)PlayerData.instance.passID, _jobSift, _starSift, _propertySift, _lockSift, _revolutionSift);
			for (int i = 0; i < fromList.Count; i++)
			{
				// The rule depends on the current proc ID; a proc ID not listed here adds no
				// cards.
				switch (MainBaseBehaviour.procMgr.getCurProcID())
				{
					case eProcID.HeroListHalfByLevel:
						// Level flow: the main hero is always listed, other heroes only when
						// outside every deck and not locked.
						if (fromList[i].UID == _mainHeroUID)
						{
							_itemList.Add((int)fromList[i].UID);
						}
						else if (PlayerData.instance.deckMgr.CheckInDeck((int)fromList[i].UID) == false && fromList[i].isLocked == false)
						{
							_itemList.Add((int)fromList[i].UID);
						}
						break;
					case eProcID.HeroListHalfByUpgrade:
						// Upgrade flow: a candidate needs the main hero's star count, a classID
						// other than 4, an upgradeCount of at least the requirement, and must be
						// unlocked and outside every deck.
						if(PlayerData.instance.flowType == PlayerData.FlowType.Upgrade)
						{
							if(fromList[i].UID == _mainHeroUID)
							{
								_itemList.Add((int)fromList[i].UID);
							}
							else
							{
								if(PlayerData.instance.deckMgr.CheckInDeck((int)fromList[i].UID) == false)
								{
									// passID must resolve to a PC here, otherwise reading chaData
									// throws.
									PC _mainHero = PlayerData.instance.pcMgr.GetPC((uint)PlayerData.instance.passID);
									int _compareUpgradeCount = getUpgradeCountRequirement(_mainHero);
									if( _mainHero.chaData.starNumber == fromList[i].chaData.starNumber &&
										fromList[i].chaData.classID != 4 &&
										fromList[i].chaData.upgradeCount >= _compareUpgradeCount &&
										fromList[i].isLocked == false)
									{
										_itemList.Add((int)fromList[i].UID);
									}
								}
							}
						}
						break;
					case eProcID.HeroListHalfByRevo:
						// Revolution flow: IDs are compared after integer division by 100, so
						// 12345 and 12399 match (both 123) while 12345 and 12400 do not.
						if(PlayerData.instance.flowType == PlayerData.FlowType.Revolution)
						{
							if(fromList[i].UID == _mainHeroUID)
							{
								_itemList.Add((int)fromList[i].UID);
							}
							else
							{
								if(PlayerData.instance.deckMgr.CheckInDeck((int)fromList[i].UID) == false)
								{
									PC _mainHero = PlayerData.instance.pcMgr.GetPC((uint)PlayerData.instance.passID);
									if(_mainHero.ID/100 == fromList[i].ID/100 && fromList[i].isLocked == false)
									{
										_itemList.Add((int)fromList[i].UID);
									}
								}
							}
						}
						break;
				}
			}

			// The background shows its empty-list label exactly when no card qualified.
			_procHeroLIstHalf._uiHeroListBG.setNoneLabel(_itemList.Count == 0);
		}

		/// <summary>
		/// The star count picks FormulaTable row 181 to 185, falling back to 181 outside 1 to 5;
		/// upgradeCount then picks param1 to param10, with 10 and any value outside 1 to 9 taking
		/// param10. For example, star 3 with upgradeCount 2 reads param2 of row 183.
		/// </summary>
		public int getUpgradeCountRequirement(PC pc)
		{
			FormulaRow _item;
			int _count = 0;
			switch(pc.chaData.starNumber)
			{
				case 1:
					_item = TableManager.GetItem<FormulaTable, FormulaRow>(181);
					break;
				case 2:
					_item = TableManager.GetItem<FormulaTable, FormulaRow>(182);
					break;
				case 3:
					_item = TableManager.GetItem<FormulaTable, FormulaRow>(183);
					break;
				case 4:
					_item = TableManager.GetItem<FormulaTable, FormulaRow>(184);
					break;
				case 5:
					_item = TableManager.GetItem<FormulaTable, FormulaRow>(185);
					break;
				default:
					_item = TableManager.GetItem<FormulaTable, FormulaRow>(181);
					break;
			}
			switch(pc.chaData.upgradeCount)
			{
				case 1:
					_count = (int)_item.param1;
					break;
				case 2:
					_count = (int)_item.param2;
					break;
				case 3:
					_count = (int)_item.param3;
					break;
				case 4:
					_count = (int)_item.param4;
					break;
				case 5:
					_count = (int)_item.param5;
					break;
				case 6:
					_count = (int)_item.param6;
					break;
				case 7:
					_count = (int)_item.param7;
					break;
				case 8:
					_count = (int)_item.param8;
					break;
				case 9:
					_count = (int)_item.param9;
					break;
				case 10:
				default:
					_count = (int)_item.param10;
					break;
			}
			
			return _count;
		}
		//列表的資料處理 END
		//項目的生成與更新 Start


		public void updateTrainCardList()
		{
			// The data is rebuilt first so SetContent gets the new count; the scroll view then
			// calls dynamicUpdateItem for its slots.
			updateListData();

			if (_cardSView != null && _itemList != null)
			{
				_cardSView.SetContent(_itemList.Count, dynamicUpdateItem, false);
			}
		}

		/// <summary>
		/// Slots beyond the list are hidden. Each shown slot gets a KeyDataScript holding its UID,
		/// which the press and click handlers read.
		/// </summary>
		private void dynamicUpdateItem(Transform obj, int index)
		{
			GameObject objAssignSprite = obj.gameObject;

			if (index >= _itemList.Count)
			{
				objAssignSprite.SetActive(false);
				return;
			}

			objAssignSprite.SetActive(true);

			KeyDataScript keyData = obj.GetComponent<KeyDataScript>();
			if (keyData == null) keyData = objAssignSprite.AddComponent<KeyDataScript>();

			uint UID = (uint)_itemList[index];
			keyData.key = (int)UID;

			setupCard(UID, objAssignSprite);
		}


		/// <summary>
		/// Redraws one card completely from the PC and _selectList, so recycled scroll slots show
		/// the right state; a UID with no PC leaves the card as it was.
		/// </summary>
		private void setupCard(uint UID, GameObject cardObj)
		{
			PC pc = PlayerData.instance.pcMgr.GetPC(UID);
			if (pc == null)
			{
				return;
			}

			HeroListItem item = cardObj.GetComponent<HeroListItem>();

			//item icon
			item.mask.enabled = (false);
			item.mask.alpha = (0.6f);//游戲中的黑色蒙板照片

			//check memory
			item.checkNumObj.SetActive(false);
			item.isSelecting = false;

			//slot
			item.iconProperty.spriteName = "Property_" + pc.force;
			item.starBG.spriteName = "star" + pc.chaData.starNumber;
			item.jobSprite.spriteName = "profession_" + pc.chaData.classID;

			// An upgradeCount of 1 or less shows nothing; 3 shows "+2".
			item.upgradeLabel.text = pc.chaData.upgradeCount <= 1 ? string.Empty : ("+" + (pc.chaData.upgradeCount - 1));

			//face icon
			IconLoader.Instance.loadIcon(pc.faceIcon, item.icon);

			//NO. 人物的卡牌編號，這是這個卡牌的編號
			if (gDefines.GameMode == gDefines.eGameMode.Develop)
			{
				item.uIDLabel.text = "NO." + UID + "-" + pc.chaData.id;
			}
			else
			{
				item.uIDLabel.text = string.Empty;
			}
			item.isSelecting = _selectList.Contains((int)UID);
			item.checkNumObj.SetActive(item.isSelecting);
			if (item.isSelecting)
			{
				// The shown number is the pick position plus one; comparing the int entries with
				// the uint UID works because both are widened to long.
				int indexNo = _selectList.FindIndex(x => x == UID);
				if (indexNo >= 0) item.checkNumLabel.text = (indexNo + 1).ToString();
			}

			bool isInTeam = PlayerData.instance.deckMgr.CheckInDeck((int)UID);
			// The team tag marks deck members and the main hero, and buttonProcess reads this tag
			// to refuse picking them.
			item.teamTagObj.SetActive(isInTeam || (int)UID == PlayerData.instance.passID);
			// The mask darkens deck members, the main hero and selected cards; the team label
			// reads string 356 for the main hero and string 1049 otherwise.
			if (isInTeam == true || (int)UID == PlayerData.instance.passID || item.isSelecting)
			{
				if (item.mask != null)
				{
					item.mask.enabled = true;
				}

				if ((int)UID == PlayerData.instance.passID)
				{
					item.teamLabel.text = TableManager.GetString(Convert.ToUInt32(356));
				}
				else
				{
					item.teamLabel.text = TableManager.GetString(Convert.ToUInt32(1049));
				}
			}
			else
			{
				item.mask.enabled = (false);
			}

			//set Condition
			if (gDefines.GameMode == gDefines.eGameMode.Develop)
			{
				item.uIDLabel.text = "NO." + UID + "-" + pc.chaData.id;
			}
			else
			{
				item.uIDLabel.text = string.Empty;
			}

			// Level sorts show the level with its sprite; stat sorts show that stat in pale yellow
			// (blue 211/255) with the level sprite hidden; other modes leave the label as it was.
			PCManager.ListOrderType eOrderType = _sortMode;
			switch (eOrderType)
			{
				case PCManager.ListOrderType.LIST_ORDER_TYPE_STAR:
				case PCManager.ListOrderType.LIST_ORDER_TYPE_LEVEL:
				case PCManager.ListOrderType.LIST_ORDER_TYPE_UPGRADE:
				case PCManager.ListOrderType.LIST_ORDER_TYPE_STAR_ADV:
				case PCManager.ListOrderType.LIST_ORDER_TYPE_LEVEL_ADV:
				case PCManager.ListOrderType.LIST_ORDER_TYPE_UPGRADE_ADV:
					item.setLevel(pc);
					item.lvSprite.enabled = true;
					break;
				case PCManager.ListOrderType.LIST_ORDER_TYPE_HP:
				case PCManager.ListOrderType.LIST_ORDER_TYPE_HP_ADV:
					item.levelLabel.text = pc.realHp.ToString();
					item.levelLabel.color = new Color(1f, 1f, 211f / 255f);
					item.lvSprite.enabled = false;
					break;
				case PCManager.ListOrderType.LIST_ORDER_TYPE_ATK:
				case PCManager.ListOrderType.LIST_ORDER_TYPE_ATK_ADV:
					item.levelLabel.text = pc.realAtk.ToString();
					item.levelLabel.color = new Color(1f, 1f, 211f / 255f);
					item.lvSprite.enabled = false;
					break;
				case PCManager.ListOrderType.LIST_ORDER_TYPE_DEF:
				case PCManager.ListOrderType.LIST_ORDER_TYPE_DEF_ADV:
					item.levelLabel.text = pc.realDef.ToString();
					item.levelLabel.color = new Color(1f, 1f, 211f / 255f);
					item.lvSprite.enabled = false;
					break;
				case PCManager.ListOrderType.LIST_ORDER_TYPE_REG:
				case PCManager.ListOrderType.LIST_ORDER_TYPE_REG_ADV:
					item.levelLabel.text = pc.realRecover.ToString();
					item.levelLabel.color = new Color(1f, 1f, 211f / 255f);
					item.lvSprite.enabled = false;
					break;
				case PCManager.ListOrderType.LIST_ORDER_TYPE_CRIT:
				case PCManager.ListOrderType.LIST_ORDER_TYPE_CRIT_ADV:
					item.levelLabel.text = pc.realComboDmg.ToString();
					item.levelLabel.color = new Color(1f, 1f, 211f / 255f);
					item.lvSprite.enabled = false;
					break;
			}
		}
		//項目的生成與更新 End

		public int getListCount()
		{
			// Number of cards that passed the last updateListData.
			return _itemList.Count;
		}
	}

	//舊code註解筆記：右下角的英雄的經驗值資訊
	public class UIEatHeroInfo : WndBase
	{
		/// <summary>
		/// Link to the owning proc, used to reach the list window and the button lock helper.
		/// </summary>
		private ProcHeroListHalf _procHeroListHalf;

		private GameObject _confirmBtn;

		private GameObject _devExpObj;

		//選擇對象的數量
		private UILabel _choseNumLabel;
		//獲得升級的進度條內的文字
		private UILabel _expLabel;
		//角色當前等級
		private UILabel _lvCurLabel;
		//被選擇的卡牌可以賦予提升的等級
		private UILabel _lvLimitLabel;
		//仙鶴草的花費
		private UILabel _costLabel;
		//拿到的總體經驗值
		private UILabel _expNumLabel;
		//該角色的最大提升等級
		private UILabel _maxLvLabel;
		//成長的經驗值
		private UISlider _expSlider;
		private TweenColor _sliderTweenColor;

		//這是可獲得的經驗
		private int _totalGetExp;
		//費用
		private int _totalCost;

		//費用不足或提升不起來時需要警告 
		private bool _alertState = false;

		/// <summary>
		/// Holds the list object last passed to updateEatInfo, so showing the panel again
		/// recalculates from that same selection.
		/// </summary>
		private List<int> _selectList = new List<int>();

		/// <summary>
		/// Three experience values per card from getConvertLevelExp; only element 0 adds to
		/// _totalGetExp.
		/// </summary>
		private int[] _totalGetExpForTest = new int[3];

		/// <summary>
		/// Running sums of the three values, shown only in Develop mode.
		/// </summary>
		private int[] _totalGetExpTotalTest = new int[3];

		GoodGuyTable goodGuyTable = TableManager.GetTable<GoodGuyTable>();

		

		public UIEatHeroInfo(ProcBase proc) : base(proc)
		{
			_prefabName = "UIEatHeroInfo";
			_pixelPerfect = false;
		}
		#region override
		protected override void V_Create()
		{
			// Every child is found by a fixed path; a missing path throws when .gameObject or
			// GetComponent is used on the null result.
			_confirmBtn = _panelTransform.Find("Button_yes").gameObject;

			_devExpObj = _panelTransform.Find("Eat/EXP").gameObject;

			_choseNumLabel = (UILabel)(_panelTransform.Find("Eat/Chose/Label_Chose_Num").GetComponent<UILabel>());
			_expLabel = (UILabel)(_panelTransform.Find("Eat/LevelUp/Progress Bar/Label_PlayerLevelper").GetComponent<UILabel>());
			_lvCurLabel = (UILabel)(_panelTransform.Find("Eat/LevelUp/Label_LevelUp_Num").GetComponent<UILabel>());
			_lvLimitLabel = (UILabel)(_panelTransform.Find("Eat/LevelUp/Label_LevelUp_limit").GetComponent<UILabel>());
			_costLabel = (UILabel)(_panelTransform.Find("Eat/ShowMoney/ShowMoney_label").GetComponent<UILabel>());
			_expNumLabel = (UILabel)(_panelTransform.Find("Eat/EXP/Label_Chose_Num").GetComponent<UILabel>());

			_maxLvLabel = (UILabel)(_panelTransform.Find("Eat/LevelUp/Label_LevelUp_limitShow").GetComponent<UILabel>());
			_expSlider = (UISlider)(_panelTransform.Find("Eat/LevelUp/Progress Bar").GetComponent<UISlider>());
			_sliderTweenColor = (TweenColor)(_panelTransform.Find("Eat/LevelUp/Progress Bar/Foreground").GetComponent<TweenColor>());

			_procHeroListHalf = proc as ProcHeroListHalf;
		}

		/// <summary>
		/// Recalculates from the stored selection whenever the panel becomes visible.
		/// </summary>
		protected override void V_postVisible(bool isVisible)
		{
			base.V_postVisible(isVisible);
			if (isVisible)
			{
				updateEatInfo(_selectList);
			}
		}

		/// <summary>
		/// Every click is reported as handled; only the confirm button acts.
		/// </summary>
		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			bool res = true;
			switch (e.eventType)
			{
				case NguiEventType.onClick:
					//Click
					if (e.fromGameObj.Equals(_confirmBtn))
					{
						// If any selected card needs a warning, a confirm box with strings 116 and
						// 117 runs msgCallback on confirmation; otherwise the request goes out at
						// once.
						if(_alertState == true)
						{
							MainBaseBehaviour.procMgr.showMsgBox2(TableManager.GetString(Convert.ToUInt32(116)), TableManager.GetString(Convert.ToUInt32(117)), TableManager.GetSysString(1001), msgCallback);
						}
						else
						{
							msgCallback(new ArrayList());
						}
					}
					else
					{
						return res;
					}
					res = true;
					break;
			}
			return res;
		}
		protected override void V_ProcessLabel()
		{
			SetUILabel("Button_yes/Label", TableManager.GetSysString(1001));
			SetUILabel("Eat/Chose/Label_Chose", TableManager.GetString(Convert.ToUInt32(115)));
			SetUILabel("Eat/LevelUp/Label_LevelUp", TableManager.GetString(Convert.ToUInt32(114)));
			SetUILabel("Eat/ShowMoney/ShowMoney_title", TableManager.GetString(Convert.ToUInt32(132)));
		}
		#endregion

		/// <summary>
		/// Returns false without sending when passID is 0 or nothing is selected. In client testing
		/// mode it returns true without a request or waiting overlay; otherwise the overlay stays
		/// open until the add-experience reply closes it.
		/// </summary>
		private bool sendAddCardExp()
		{
			List<uint> uidList = new List<uint>();
			for(int i = 0; i < _selectList.Count; i++)
			{
				uidList.Add((uint)_selectList[i]);
			}
			

			if (PlayerData.instance.passID == 0 || uidList.Count <= 0)
			{
				return false;
			}

			if (Main.Instance.IsClientTesting == false)
			{
				NetRequest.instance.requestAddCardExp((uint)PlayerData.instance.passID, uidList);
				MainBaseBehaviour.procMgr.showWaiting(true);
			}
			return true;
		}

		/// <summary>
		/// The box arguments and the send result are not used further.
		/// </summary>
		private void msgCallback(ArrayList args)
		{
			bool isSend = sendAddCardExp();

			if (isSend)
			{
			}
		}

		/// <summary>
		/// Recomputes every total from scratch for the given selection and keeps that list object
		/// for later refreshes.
		/// </summary>
		public void updateEatInfo(List<int> tmpList)
		{
			_totalGetExp = 0;
			_totalGetExpForTest = new int[3];
			_totalGetExpTotalTest = new int[3];
			_totalCost = 0;
			_alertState = false;
			_selectList = tmpList;

			uint trainUID = 0;
			trainUID = (uint)PlayerData.instance.passID;

			PC trainUIDPC = PlayerData.instance.pcMgr.GetPC(trainUID);
			PC selectedPC = null;

			LevelTable levelTable = TableManager.GetTable<LevelTable>();

			// _goodGuyRow is only read further down when the main hero exists.
			GoodGuyRow _goodGuyRow = trainUIDPC == null ? null : goodGuyTable.GetItem((uint)trainUIDPC.ID);

			// With no selection the progress bar colour tween stops on white; with any selection
			// it runs.
			if (_selectList.Count == 0)
			{
				_sliderTweenColor.value = new Color(1f, 1f, 1f);
				_sliderTweenColor.enabled = (false);
			}
			else
			{
				_sliderTweenColor.enabled = (true);
			}

			for (int i = 0; i < tmpList.Count; ++i)
			{
				selectedPC = PlayerData.instance.pcMgr.GetPC((uint)_selectList[i]);

				_totalGetExpForTest = PlayerData.instance.pcMgr.getConvertLevelExp(trainUID, (uint)(_selectList[i]));

				for (int j = 0; j < 3; j++)
				{
					_totalGetExpTotalTest[j] += _totalGetExpForTest[j];
				}
				
				_totalGetExp += _totalGetExpForTest[0];

				_totalCost += PlayerData.instance.pcMgr.getAddExpCost((uint)_selectList[i]);

				// _alertState stays set once any card in the selection needs a warning.
				if (_alertState || selectedPC.chaData.starNumber >= 3 || selectedPC.chaData.upgradeCount > 1)
				{
					_alertState = true;
				}
				else
				{
					_alertState = false;
				}
			}

			// Without a main hero only the two level labels are reset; the bar, cost, count and
			// button keep their previous state.
			if (trainUIDPC == null)
			{
				_lvCurLabel.text = "0";
				_lvLimitLabel.text = "0";
			}
			else
			{
				int maxLevel = 0;
				int nextNeedExp = 0;

				// Projects the level reached with total experience. Starting from the current
				// level, each pass records the level, then stops as max if the next level is
				// missing from the table or above levelLimit. Otherwise it reads that level's
				// threshold and goes on while total reaches it. Example: level 5, total 1200,
				// thresholds 1000 for level 6 and 1500 for level 7: it records 5, passes 1000,
				// records 6, fails 1500, and previews level 6.
				int total = trainUIDPC.exp + _totalGetExp;
				int i = trainUIDPC.level;
				bool isMax = false;
				do
				{
					maxLevel = i;
					++i;

					if (!(levelTable.IsExistId((uint)i) && i <= trainUIDPC.levelLimit))
					{
						isMax = true;
						break;
					}

					// expType 1 to 5 picks the matching threshold column; any other value uses
					// type1Exp.
					switch (_goodGuyRow.expType)
					{
						case 1:
							nextNeedExp = levelTable.GetItem((uint)i).type1Exp;
							break;
						case 2:
							nextNeedExp = levelTable.GetItem((uint)i).type2Exp;
							break;
						case 3:
							nextNeedExp = levelTable.GetItem((uint)i).type3Exp;
							break;
						case 4:
							nextNeedExp = levelTable.GetItem((uint)i).type4Exp;
							break;
						case 5:
							nextNeedExp = levelTable.GetItem((uint)i).type5Exp;
							break;
						default:
							nextNeedExp = levelTable.GetItem((uint)i).type1Exp;
							break;
					}

				} while (total >= nextNeedExp);

				// Progress is measured between the reached level's threshold and the next one;
				// with total 1200, 1000 and 1500 this gives 0.4, shown as "40.0%".
				if (isMax == false)
				{
					int curNeedExp = 0;
					int nextMaxNeedExp = 0;

					switch (_goodGuyRow.expType)
					{
						case 1:
							curNeedExp = levelTable.GetItem((uint)maxLevel).type1Exp;
							nextMaxNeedExp = levelTable.GetItem((uint)(maxLevel + 1)).type1Exp;
							break;
						case 2:
							curNeedExp = levelTable.GetItem((uint)maxLevel).type2Exp;
							nextMaxNeedExp = levelTable.GetItem((uint)(maxLevel + 1)).type2Exp;
							break;
						case 3:
							curNeedExp = levelTable.GetItem((uint)maxLevel).type3Exp;
							nextMaxNeedExp = levelTable.GetItem((uint)(maxLevel + 1)).type3Exp;
							break;
						case 4:
							curNeedExp = levelTable.GetItem((uint)maxLevel).type4Exp;
							nextMaxNeedExp = levelTable.GetItem((uint)(maxLevel + 1)).type4Exp;
							break;
						case 5:
							curNeedExp = levelTable.GetItem((uint)maxLevel).type5Exp;
							nextMaxNeedExp = levelTable.GetItem((uint)(maxLevel + 1)).type5Exp;
							break;
						default:
							curNeedExp = levelTable.GetItem((uint)maxLevel).type1Exp;
							nextMaxNeedExp = levelTable.GetItem((uint)(maxLevel + 1)).type1Exp;
							break;
					}

					_lvLimitLabel.text = maxLevel.ToString();

					float expDiv = ((float)(total - curNeedExp) / (float)(nextMaxNeedExp - curNeedExp));
					_expSlider.value = expDiv;
					_expLabel.text = (expDiv * 100).ToString("F1") + "%";
				}
				else
				{
					// At the limit the bar is shown full regardless of leftover experience.
					_lvLimitLabel.text = maxLevel.ToString();
					_expSlider.value = 1;
					_expLabel.text = "100.0%";
				}

				// Compared with the row's levelMax, not the PC's levelLimit; for example levelMax
				// 50 and a projected level 50 sets overFeed and blocks further picks.
				_procHeroListHalf._uiHeroListHalf.overFeed = (maxLevel >= _goodGuyRow.levelMax);

				if (gDefines.GameMode == gDefines.eGameMode.Develop)
				{
					_expNumLabel.text = _totalGetExpTotalTest[0] + "/" + _totalGetExpTotalTest[1] + "/" + _totalGetExpTotalTest[2];
					_devExpObj.SetActive(true);
				}
				else
				{
					_expNumLabel.text = string.Empty;
					_devExpObj.SetActive(false);
				}

				_lvCurLabel.text = trainUIDPC.level.ToString();
				_maxLvLabel.text = "Max:" + _goodGuyRow.levelMax;

				// The limit here is fixed text and does not read MAX_MAT_COUNT.
				_choseNumLabel.text = _selectList.Count + " / 20";

				updateCostLabel();

				// Confirm is locked when the hero already sits at levelLimit or nothing is
				// selected.
				if (trainUIDPC.level >= trainUIDPC.levelLimit || tmpList.Count == 0)
				{
					_procHeroListHalf.setBtnLock(_confirmBtn, true);
				}
				else
				{
					_procHeroListHalf.setBtnLock(_confirmBtn, false);
				}
			}
		}

		/// <summary>
		/// NGUI colour tags draw the cost red when it is at least the current money and blue
		/// otherwise; a cost of 500 with 500 money shows red.
		/// </summary>
		public void updateCostLabel()
		{
			_costLabel.text = _totalCost >= PlayerData.instance.money ? "[D23636]" + _totalCost + "[-]" : "[36B8D2]" + _totalCost + "[-]";
		}
	}
}
