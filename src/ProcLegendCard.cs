/*
 * Drives a screen where the player picks a legend-card design from a scroll list, feeds owned
 * cards into its sacrifice slots, claims tier rewards and finally exchanges for a reward card,
 * with each step confirmed by a server round-trip. V_Proc_Create builds eight windows.
 * V_Create_End hides the popups, subscribes to four net replies and requests the data; the data
 * reply fills the list and opens the design stored under key 1 of legendCardDic. Button handlers
 * in the main, choose and exchange windows check PlayerData, show a confirm box, send a request
 * and raise the waiting indicator, and V_onNetReplySubjectNotify routes each reply back through
 * the do* helpers. UILegendCardMain.nowDesignID is the shared state naming the open design, and
 * every reply is matched against it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using Mars;
using EldaTor;

/// <summary>
/// Owns the eight windows and routes net replies to them; the nested window classes reach each
/// other through their _parentProc back-reference and the private fields below.
/// </summary>
public class ProcLegendCard : ProcBase {
	/// <summary>
	/// Assigned in V_Proc_Create; nested windows read _uiLegendTitle, _uiLegendMain and
	/// _uiLegendSource through _parentProc, so these must be set before any window handles an
	/// event.
	/// </summary>
	UILegendCardBg	_uiLegendBg		 = null;
	UILegendCardTitle	_uiLegendTitle   = null;
	UILegendCardMain	_uiLegendMain   = null;
	UILegendCardSv	_uiLegendSv	 = null;
	UILegendCardChoose  _uiLegendChoose = null;
	UILegendCardExchange	_uiLegendExchange   = null;
	UILegendCardRule		_uiLegendRule   = null;
	UIItemSource 			_uiLegendSource = null;
	//////////////////////////////////////////
	protected override void V_Proc_Create() {
		bEnableAddWnd = true;
		// Windows are created and registered in this order; each receives this proc and casts it
		// back to ProcLegendCard to call its helpers.
		_uiLegendBg = new UILegendCardBg (this);
		AddWnd (DefWndNameID.UI_LEGENDCARD_BG, _uiLegendBg);
		_uiLegendTitle = new UILegendCardTitle (this);
		AddWnd (DefWndNameID.UI_LEGENDCARD_TITLE, _uiLegendTitle);
		_uiLegendMain = new UILegendCardMain (this);
		AddWnd (DefWndNameID.UI_LEGENDCARD_MAIN, _uiLegendMain);
		_uiLegendSv = new UILegendCardSv (this);
		AddWnd (DefWndNameID.UI_LEGENDCARD_SV, _uiLegendSv);
		_uiLegendChoose = new UILegendCardChoose (this);
		AddWnd (DefWndNameID.UI_LEGENDCARD_CHOOSE, _uiLegendChoose);
		_uiLegendExchange = new UILegendCardExchange (this);
		AddWnd (DefWndNameID.UI_LEGENDCARD_EXCHANGE, _uiLegendExchange);
		_uiLegendRule = new UILegendCardRule (this);
		AddWnd (DefWndNameID.UI_LEGENDCARD_RULE, _uiLegendRule);
		// The item source window is only opened by the choose window, when no owned card fits a
		// slot.
		_uiLegendSource = new UIItemSource(this);
		AddWnd (DefWndNameID.UI_ITEM_SOURCE, _uiLegendSource);
		bEnableAddWnd = false;
	}
	//////////////////////////////////////////
	protected override void V_Create_End () {
		// The popups start hidden, so until the player acts only the background, title, main page
		// and scroll list show.
		_uiLegendChoose.visible = false;
		_uiLegendExchange.visible = false;
		_uiLegendRule.visible = false;
		_uiLegendSource.visible = false;
		// Observers are attached before the request is sent, so the reply to the data request
		// below already has a listener; each reply arrives in V_onNetReplySubjectNotify under the
		// matching eSubjectKind.
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_GET_LEGENDCARD_DATA_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_SET_SACRIFICE_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_GET_STEP_REWARD_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_GET_FINAL_REWARD_REPLY).observer);
		// Nothing on the page is filled until this request's reply arrives.
		NetRequest.instance.requestLegendCardData ();
	}
	//////////////////////////////////////////
	protected override void V_Proc_Destroy() {
		_uiLegendBg = null;
		_uiLegendMain = null;
		_uiLegendSv = null;
		_uiLegendRule = null;
		_uiLegendSource = null;
	}
	///////////////////////////////////////////
	protected override void V_onNetReplySubjectNotify(Subject suject, eSubjectKind notifyKind, ArrayList args)
	{
		// Expected args per reply: sacrifice is (designID, pos, count); step reward is (designID,
		// index, item ID list, count list); final reward starts with designID. The casts throw
		// InvalidCastException if a reply packs anything else.
		switch (notifyKind) {
		case eSubjectKind.ON_GETLEGENDCARDDATA_REPLY:
			// The list is rebuilt first, then the page opens the design stored under key 1; a
			// dictionary without that key throws KeyNotFoundException.
			_uiLegendSv.setLegendCardData ();
			// doChangePage skips a design that is already open, so a repeated data reply for the
			// same default design leaves the page as it is.
			doChangePage((int)PlayerData.instance.legendCardMgr.legendCardDic[1]);
			MainBaseBehaviour.procMgr.showLoading (false);
			break;
		case eSubjectKind.ON_SETSACRIFICE_REPLY:
			int designID = (int)args [0];
			int pos = (int)args [1];
			int count = (int)args [2];
			// The slot count is shown only if the player is still viewing designID; otherwise the
			// reply changes nothing on screen.
			doUpdatePage (designID, pos, count);
			// Clears the waiting indicator that doSacrificeCard raised before sending.
			MainBaseBehaviour.procMgr.showWaiting (false);
			break;
		case eSubjectKind.ON_GETSTEPREWARD_REPLY:
				int reDesignID = (int)args [0];
				int index = (int)args [1];
				// Marks the tier done and re-evaluates the final-reward particle, each only for
				// the design on screen.
				doUpdateReward (reDesignID, index);
				doCheckFinalReward (reDesignID);
				List<int> card = (List<int>)args [2];
				List<int> count2 = (List<int>)args [3];
				// numLimit is true once the general item count has reached itemLimit, e.g. limit
				// 200 with 200 held gives true; it goes to showRewardWnd with the parallel ID and
				// count arrays.
				bool numLimit = PlayerData.instance.itemLimit <= PlayerData.instance.itemMgr.getGeneralItemCount ();
				MainBaseBehaviour.procMgr.showRewardWnd (card.ToArray (), count2.ToArray (), numLimit, 0);
				MainBaseBehaviour.procMgr.showWaiting (false);
			break;
		case eSubjectKind.ON_GETFINALREWARD_REPLY:
				int finalDesignID = (int)args [0];
				// Redraws the page only when finalDesignID is open, then rebuilds the list so lock
				// and cooldown state shown on each row catch up.
				doRefreshPage (finalDesignID);
				_uiLegendSv.setLegendCardData ();
				MainBaseBehaviour.procMgr.showWaiting (false);
				MainBaseBehaviour.procMgr.showMsgBox ("", TableManager.GetString (2322));
			break;
		default:
			break;
		}
	}
	////////////////////////////////////////
	private void doChangePage(int designID) {
		if (_uiLegendMain.nowDesignID == designID) {
			return;
		}
		_uiLegendMain.nowDesignID = designID;
		_uiLegendMain.changePage ();
	}
	//////////
	private void doRefreshPage(int designID) {
		if (_uiLegendMain.nowDesignID != designID) {
			return;
		}
		_uiLegendMain.changePage ();
	}
	/////////
	private void doUpdatePage(int designID, int pos, int count) {
		if (_uiLegendMain.nowDesignID != designID) {
			return;
		}
		_uiLegendMain.updateSacrifice (pos, count);
	}
	////////
	private void doUpdateReward(int designID, int index) {
		if (_uiLegendMain.nowDesignID != designID) {
			return;
		}
		_uiLegendMain.updateStepReward (index);
	}
	/////////
	private void doCheckFinalReward(int designID) {
		if (_uiLegendMain.nowDesignID != designID) {
			return;
		}
		_uiLegendMain.checkFinalReward ();
	}
	/// <summary>
	/// Lets other code re-run the final-reward check for the open design without knowing its ID.
	/// </summary>
	public void doCheckParticle() {
		doCheckFinalReward (_uiLegendMain.nowDesignID);
	}
	/////////
	public void showSacrificeWnd(int designID, int pos, List<int> condList, int maxCount) {
		_uiLegendChoose.showChooseWnd (designID, pos, condList, maxCount);
	}
	////////
	public void showGetFinalRewardWnd(int designID) {
		_uiLegendExchange.showBuyWnd (designID);
	}
	//////////////////////////////////////////
	sealed class UILegendCardBg: WndBase {
			ProcLegendCard	_parentProc = null;
	        public UILegendCardBg(ProcBase proc) : base(proc) { 
				_anchor = UIAnchor.Side.Center; 
	            _prefabName = "UIHeroExchange_bg";
				_parentProc = _proc as ProcLegendCard; 
				_pixelPerfect = false;
			}
			protected override void V_Create() {
			}
			protected override void V_ProcessLabel() {
			}
	}
	///////////////////////////////////////////
	sealed class UILegendCardTitle: WndBase {
			ProcLegendCard	_parentProc = null;
			
	        public UILegendCardTitle(ProcBase proc) : base(proc) { 
				_anchor = UIAnchor.Side.Center; 
	            _prefabName = "UIHeroExchange";
				_parentProc = _proc as ProcLegendCard; 
				_pixelPerfect = false;
			}
			protected override void V_Create() {
			}
			protected override void V_ProcessLabel() {
				SetUILabel ("Title/Label_title", TableManager.GetString (2302));
			}
			public void setExchangeHintStr(int heroID) {
				// heroID is the design's rewardID; the card name fills the first placeholder of
				// string 2323.
				SetUILabel ("Label_desc", string.Format(TableManager.GetString (2323), TableManager.getCardName((uint)heroID)));
			}

	}
	///////////////////////////////////////////
	sealed class UILegendCardMain: WndBase {
			ProcLegendCard	_parentProc = null;
			GameObject	_btnRule = null;
		
			UITexture	finalRewardIcon = null;
			UISprite	finalRewardStar = null;
			GameObject	finalRewardParticle = null;
			UILabel finalRewardUID = null;
			GameObject	finalRewardBtn = null;
			GameObject lockObj = null;
			//
			List<sacrificeObj> _sacrificeObj = new List<sacrificeObj>();
			List<GameObject> sacrificeBtn = new List<GameObject>();
			//
			List<rewardObj>   _rewardObj = new List<rewardObj>();
			List<GameObject> rewardBtn = new List<GameObject> ();
			//
			public int nowDesignID = 0;
	        public UILegendCardMain(ProcBase proc) : base(proc) { 
				_anchor = UIAnchor.Side.Center; 
	            _prefabName = "UIHeroExchange_MAIN";
				_parentProc = _proc as ProcLegendCard; 
				_pixelPerfect = false;
			}
			protected override void V_Create() {
				string path = string.Empty;
				path = "Material/{0}Class/Item_{1}";

				// Walks classes 4 down to 1 and takes i+1 items from each: 5, 4, 3, 2, giving 14
				// slots. Class 4 items 1–5 sit at indexes 0–4, class 3 at 5–8, class 2 at 9–11 and
				// class 1 at 12–13.
				for (int i = 4; i > 0; i--) {
					for (int j = 1; j < i + 2; j++) {
						// Transform.Find returns null for a missing child, so a prefab lacking any
						// of these paths throws NullReferenceException here.
						_sacrificeObj.Add (new sacrificeObj (_panelTransform.Find (string.Format(path, i, j)).gameObject));
						sacrificeBtn.Add (_panelTransform.Find (string.Format(path + "/On", i, j)).gameObject);
					}
				}
				path = "Gift/{0}Class";
				// Rewards run from 4Class down, so _rewardObj[0] is 4Class and _rewardObj[3] is
				// 1Class; rewardList keys index this order.
				for(int j = 4; j > 0; j--) {
					_rewardObj.Add (new rewardObj(_panelTransform.Find(string.Format(path, j)).gameObject));
					rewardBtn.Add (_panelTransform.Find(string.Format(path + "/GetBtn", j)).gameObject);
				}
				_btnRule = _panelTransform.Find ("Btn_rule").gameObject;
				finalRewardBtn = _panelTransform.Find ("Goal/Item_BagView").gameObject;
				finalRewardParticle = _panelTransform.Find ("Goal/LV5_PSUIRadial").gameObject;

				finalRewardUID = finalRewardBtn.transform.Find ("Label_UID").GetComponent<UILabel> ();
				finalRewardIcon = finalRewardBtn.transform.Find ("Icon").GetComponent<UITexture> ();
				finalRewardStar = finalRewardBtn.transform.Find ("Sprite_star").GetComponent<UISprite> ();
				lockObj = _panelTransform.Find ("Lock").gameObject;
			}
			protected override void V_Destroy() {
				
			}
			protected override void V_ProcessLabel() {
				// All four tier buttons share the same caption string.
				SetUILabel ("Gift/1Class/GetBtn/Label", TableManager.GetString (2318));
				SetUILabel ("Gift/2Class/GetBtn/Label", TableManager.GetString (2318));
				SetUILabel ("Gift/3Class/GetBtn/Label", TableManager.GetString (2318));
				SetUILabel ("Gift/4Class/GetBtn/Label", TableManager.GetString (2318));
			}
			protected override void V_postVisible (bool isVisible) {
			}
			protected override bool V_OnNguiWndEvent (aNguiEvent e) {
				bool bHandle = false;
				// Every click first passes two gates: the design must not be locked by its
				// exchange-count condition, and no cooldown may be running. Both gates return
				// true, consuming the click.
				if (e.eventType == NguiEventType.onClick) {
					// The open design's row is read once here and reused by the slot branch below.
					LegendCardRow cardRow = TableManager.GetItem<LegendCardTable, LegendCardRow> ((uint)nowDesignID);
					// Locked design, e.g. condition 5 with 3 exchanges done: 5 > 3, so the click
					// is swallowed with no message beyond the lock overlay changePage shows.
					if (cardRow.condition > PlayerData.instance.legendCardMgr.getExchangeTimes ()) {
						return true;
					}
					// A stored cooldown above 0 is a server time; getServerTimeLeft turns it into
					// time left, and only a positive remainder blocks with a message.
					if (PlayerData.instance.legendCardMgr.legendCardCD.ContainsKey (nowDesignID) &&
					   PlayerData.instance.legendCardMgr.legendCardCD [nowDesignID] > 0) {
						int leftTime = TimeCounter.getServerTimeLeft (PlayerData.instance.legendCardMgr.legendCardCD [nowDesignID]);
						if (leftTime > 0) {
							MainBaseBehaviour.procMgr.showMsgBox (TableManager.GetString (2310), TableManager.GetString(2311));
							return true;
						}
					}
					// Slot click: sacrificeList[posIndex] is read as (card ID, level, required
					// count), and an ID of 0 or below marks a slot that takes nothing.
					if (sacrificeBtn.Contains (e.fromGameObj)) {
						int posIndex = sacrificeBtn.IndexOf (e.fromGameObj);
							List<int> condList = cardRow.sacrificeList [posIndex];
							if (condList [0] <= 0) {
								return true;
							}
							int count = 0;
						// Count already given to this slot; a slot that has reached its required
						// count ignores the click.
						if (PlayerData.instance.legendCardMgr.combineData.ContainsKey (nowDesignID) &&
						   PlayerData.instance.legendCardMgr.combineData [nowDesignID].ContainsKey (posIndex)) {
								if (PlayerData.instance.legendCardMgr.combineData [nowDesignID] [posIndex] >= condList [2]) {
									return true;
								}
								count = PlayerData.instance.legendCardMgr.combineData [nowDesignID] [posIndex];
							}
							// Example: required 3 with 1 already given, so the choose window may
							// take at most 2 more.
							_parentProc.showSacrificeWnd (nowDesignID, posIndex, condList, (condList [2] - count));
					} else if (rewardBtn.Contains (e.fromGameObj)) {
							// Tier click: getStepRewardData gives (item ID, count); a tier that
							// cannot be claimed yet gets a box naming the item, otherwise a
							// confirm box calls doGetStepReward with the tier index.
							int posIndex = rewardBtn.IndexOf (e.fromGameObj);
							 List<int> condList = PlayerData.instance.legendCardMgr.getStepRewardData (nowDesignID, posIndex);
							string cardName = TableManager.getItemName ((uint)condList [0]);
							int count = condList [1];
							if (!PlayerData.instance.legendCardMgr.canGetStepReward (nowDesignID, posIndex)) {
								MainBaseBehaviour.procMgr.showMsgBox (cardName, TableManager.GetString (2312));
								return true;
							}
							MainBaseBehaviour.procMgr.showMsgBox2 (TableManager.GetString (2306), string.Format (TableManager.GetString (2307), cardName, count), doGetStepReward, new ArrayList { posIndex });
					} else if (e.fromGameObj.Equals(finalRewardBtn)) {
							// Forces the particle off (alwaysDo true, isShow false) while the
							// exchange popup is open; closing that popup restores it via
							// doCheckFinalReward.
							checkFinalReward (true);
							_parentProc.showGetFinalRewardWnd (nowDesignID);
					} else if (e.fromGameObj.Equals(_btnRule)) {
						// Opens the rule window through the proc's registry by its window ID.
						_parentProc.GetWnd (DefWndNameID.UI_LEGENDCARD_RULE).visible = true;
					}
				// Any click that got past the gates is reported handled, even on an object none of
				// the branches matched.
				bHandle = true;
				}
				return bHandle;
			}
			#region processCard
			/// <summary>
			/// Confirm-box callback; args[0] is the tier index packed by the click handler, and the
			/// waiting indicator stays up until the step-reward reply clears it.
			/// </summary>
			void doGetStepReward (ArrayList args) {
				MainBaseBehaviour.procMgr.showWaiting (true);
				NetRequest.instance.requestGetStepReward (nowDesignID, (int)args [0]);
			}
			#endregion
			#region showPage
			/// <summary>
			/// Rebuilds the whole page from the table row and PlayerData for nowDesignID. With no
			/// row it logs, resets nowDesignID to the default design and hides the page.
			/// </summary>
			public void changePage() {
				LegendCardRow cardRow = TableManager.GetItem<LegendCardTable, LegendCardRow> ((uint)nowDesignID);
				if (cardRow != null) {
					int cardID = 0;
					int cardLv = 0;
					int cardCount = 0;
					// Only keys present in sacrificeList are configured, and each key must be a
					// valid index into _sacrificeObj, 0 to 13.
					foreach (int key in cardRow.sacrificeList.Keys) {
						cardID = cardRow.sacrificeList[key][0];
						cardLv = cardRow.sacrificeList[key][1];
						cardCount = cardRow.sacrificeList[key][2];
						_sacrificeObj [key].setDesignData (cardID, cardLv, cardCount);
						_sacrificeObj [key].setEnable (cardID > 0);
					}
					// Counts are then written for all 14 slots, with 0 for slots missing from
					// combineData, so counts from a previous design are cleared.
					int nowCount = 0;
					for (var i = 0; i < _sacrificeObj.Count; i++) {
						if (PlayerData.instance.legendCardMgr.combineData.ContainsKey (nowDesignID) &&
						   PlayerData.instance.legendCardMgr.combineData [nowDesignID].ContainsKey (i)) {
							nowCount = PlayerData.instance.legendCardMgr.combineData [nowDesignID] [i];
						} else {
							nowCount = 0;
						}
						_sacrificeObj [i].setSacrificeCount (nowCount);
					}
					int rewardID = 0;
					int rewardCount = 0;
					// Tiers with an ID of 0 or below are hidden; the rest are shown and marked
					// complete when rewardData lists that key for this design.
					foreach(int key in cardRow.rewardList.Keys) {
						rewardID = cardRow.rewardList [key][0];
						rewardCount = cardRow.rewardList [key] [1];
						if (rewardID <= 0) {
							_rewardObj [key].setEnable (false);
							continue;
						}
						_rewardObj [key].setEnable (true);
						_rewardObj [key].setDesignData (rewardID, rewardCount);
						bool complete = false;
						if (PlayerData.instance.legendCardMgr.rewardData.ContainsKey (nowDesignID) &&
						   PlayerData.instance.legendCardMgr.rewardData [nowDesignID].Contains (key)) {
							complete = true;
						}
						_rewardObj [key].setRewardComplete (complete);
					}
					// The reward ID label is filled only in Develop mode.
					finalRewardUID.text = (gDefines.GameMode != gDefines.eGameMode.Develop) ? string.Empty : cardRow.rewardID.ToString();
					IconLoader.Instance.loadIcon (TableManager.getCardIcon ((uint)cardRow.rewardID), finalRewardIcon);
					GoodGuyRow cardRow1 = TableManager.GetItem<GoodGuyTable, GoodGuyRow> ((uint)cardRow.rewardID);
					// Star sprite name comes from the reward card's star count, e.g. starNumber 5
					// gives star5.
					finalRewardStar.spriteName = "star" + cardRow1.starNumber;
					checkFinalReward ();
					// Same lock rule as the click gate; the overlay text shows the required
					// condition.
					bool isLocked = cardRow.condition > PlayerData.instance.legendCardMgr.getExchangeTimes ();
					lockObj.SetActive (isLocked);
					if (isLocked) {
						lockObj.transform.Find ("Label_UID").GetComponent<UILabel> ().text = string.Format (TableManager.GetString (2320), cardRow.condition);
					}
					_parentProc._uiLegendTitle.setExchangeHintStr (cardRow.rewardID);
				} else {
					Debug.LogError ("no design data, designID = " + nowDesignID);
					// nowDesignID is set directly without changePage, so the page stays hidden
					// until a later doChangePage redraws it.
					nowDesignID = (int)PlayerData.instance.legendCardMgr.legendCardDic [1];
					visible = false;
				}
			}
			#endregion
			#region updateChange
			/// <summary>
			/// pos indexes _sacrificeObj in the layout built by V_Create; count is the new total
			/// carried by the reply.
			/// </summary>
			public void updateSacrifice(int pos, int count) {
				_sacrificeObj [pos].setSacrificeCount (count);
			}
			/// <summary>
			/// Same completion rule as changePage, applied to a single tier.
			/// </summary>
			public void updateStepReward(int index) {
				bool complete = false;
				if (	PlayerData.instance.legendCardMgr.rewardData.ContainsKey(nowDesignID) && 
				   		PlayerData.instance.legendCardMgr.rewardData[nowDesignID].Contains(index)) {
					complete = true;
				}
				_rewardObj [index].setRewardComplete (complete);
			}
			/// <summary>
			/// With alwaysDo the particle follows isShow, so the defaults turn it off; otherwise it
			/// shows when canGetFinalReward(nowDesignID, false) allows.
			/// </summary>
			public void checkFinalReward(bool alwaysDo = false, bool isShow = false) {
				if (alwaysDo) {
					finalRewardParticle.SetActive (isShow);
				} else {
					finalRewardParticle.SetActive (PlayerData.instance.legendCardMgr.canGetFinalReward (nowDesignID, false));
				}
			}
			#endregion
	}
	///////////////////////////////////////////
	sealed class UILegendCardSv: WndBase {
			ProcLegendCard	_parentProc = null;
			UjScrollView	_scrollView = null;
			List<uint>	_idList = new List<uint>();
			#region base
	        public UILegendCardSv(ProcBase proc) : base(proc) { 
	            _prefabName = "SV_UIHeroExchange";
				_pixelPerfect = false;
				_parentProc = _proc as ProcLegendCard; 
			}
			protected override void V_Create() {
				// The scroll view sits on the panel root and builds its rows from
				// Item_HeroExchange.
				_scrollView = this._panelGameObj.GetComponent<UjScrollView>();
				_scrollView.InitLink(this._panelGameObj, "Item_HeroExchange");
				_scrollView.Reposition();
				// Registered under a fixed name; the IkContain guard keeps a second create from
				// registering twice, and V_Destroy removes it by the same name.
				if (!Main.Instance.IkContain ("LegendCardExchangeCD")) {
					Main.Instance.IkRegInvoke (new Mars.NetLibBehaviour.RegInvokeData("LegendCardExchangeCD", 1.0f, CheckExchangeTime));
				}
			}
			protected override void V_Destroy() {
				if (Main.Instance.IkContain ("LegendCardExchangeCD")) {
					Main.Instance.IkUnRegInvoke ("LegendCardExchangeCD");
				}
			}
			/// <summary>
			/// Runs every second; a hidden list skips the work.
			/// </summary>
			private void CheckExchangeTime(object arg = null) {
				if (!visible) {
					return;
				}
				updateCombineCD ();
			}
			protected override bool V_OnNguiWndEvent (aNguiEvent e) {
				bool bHandle = false;
				// Pressing a row starts a hold with a 0.3 delay that passes the design's reward
				// card ID to onPress; releasing cancels it.
				if (e.eventType == NguiEventType.onPress) {
					GameObject gameObj = null;
					gameObj = e.fromGameObj.gameObject;
					KeyDataScript keyData = gameObj.GetComponent<KeyDataScript> ();
					if (keyData != null) {
						if ((bool)e.value) {
							LegendCardRow cardRow = TableManager.GetItem<LegendCardTable, LegendCardRow>((uint)keyData.key);
							PressPresenter.press (onPress, cardRow.rewardID, 0.3f);
						} else {
							PressPresenter.cancel ();
						}
					}
					return true;
				} else if (e.eventType == NguiEventType.onClick) {
					// A click that ends a completed hold is swallowed, so holding a row does not
					// also switch pages.
					if (PressPresenter.checkPressed ()) {
						return true;
					}
					if (e.fromGameObj.GetComponent<KeyDataScript> () != null) {
						int id = e.fromGameObj.GetComponent<KeyDataScript> ().key;
						// The key is the design ID that dynamicUpdateItem stored on the row.
						_parentProc.doChangePage (id);
					}
				return true;
				}
				return bHandle;
			}
			#endregion
			#region press
			/// <summary>
			/// Shows info for a PC built from the reward card ID and forces the main page's
			/// particle off.
			/// </summary>
			void onPress(object arg) {
				MainBaseBehaviour.procMgr.showPressInfo (StartGame.BuildFakePCData ((int)arg, 1, -1));
				_parentProc._uiLegendMain.checkFinalReward (true);
			}
			#endregion
			/// <summary>
			/// Sorts legendCardDic keys ascending so row order is stable, e.g. keys {3,1,2} give
			/// rows for the values under 1, 2, 3. _idList holds the dictionary's values, the design
			/// IDs, not its keys.
			/// </summary>
			public void setLegendCardData() {
				List<int> keys = PlayerData.instance.legendCardMgr.legendCardDic.Keys.ToList ();
				keys.Sort ();
				_idList = new List<uint> ();
				foreach(int tmpKey in keys) {
					_idList.Add ( PlayerData.instance.legendCardMgr.legendCardDic [Convert.ToInt32(tmpKey)]);
				}
				if (_scrollView != null && _idList != null) {
					_scrollView.SetContent (_idList.Count, dynamicUpdateItem);
				}
			}

			/// <summary>
			/// Scroll view callback for each pooled row: rows past the end are hidden, the rest get
			/// a KeyDataScript carrying the design ID that the event handler reads.
			/// </summary>
			void dynamicUpdateItem(Transform obj, int index){
				GameObject gameObj = obj.gameObject;
				if (index >= _idList.Count) {
					gameObj.SetActive (false);
					return;
				}
				gameObj.SetActive (true);
				KeyDataScript keyData = obj.GetComponent<KeyDataScript> ();
				if (keyData == null) {
					keyData = gameObj.AddComponent<KeyDataScript> ();
				}
				uint UID = _idList [index];
				keyData.key = (int)UID;
				InitItem (UID, gameObj);
			}
			/// <summary>
			/// Fills one row: icon, star and lock from the table row, then the cooldown mask and
			/// label.
			/// </summary>
			private void InitItem(uint UID, GameObject itemObj) {
				UILabel designIDText = itemObj.transform.Find ("Label_UID").GetComponent<UILabel> ();
				UITexture icon = itemObj.transform.Find ("Icon").GetComponent<UITexture> ();
				UISprite cdMask = itemObj.transform.Find ("Sprite_CDMask").GetComponent<UISprite> ();
				UILabel CDLabel = itemObj.transform.Find ("Label_CD").GetComponent<UILabel> ();
				UISprite star = itemObj.transform.Find ("Sprite_star").GetComponent<UISprite> ();
				UISprite lockSprite = itemObj.transform.Find ("Sprite_lock").GetComponent<UISprite> ();
				LegendCardRow cardRow = TableManager.GetItem<LegendCardTable, LegendCardRow> (UID);
				designIDText.text = (gDefines.GameMode != gDefines.eGameMode.Develop) ? string.Empty : cardRow.rewardID.ToString();
				IconLoader.Instance.loadIcon (TableManager.getCardIcon((uint)cardRow.rewardID), icon);
				GoodGuyRow cardRow1 = TableManager.GetItem<GoodGuyTable, GoodGuyRow> ((uint)cardRow.rewardID);
				star.spriteName = "star" + cardRow1.starNumber;
				bool isLocked = cardRow.condition > PlayerData.instance.legendCardMgr.getExchangeTimes ();
				lockSprite.gameObject.SetActive (isLocked);

				// With no running cooldown the mask is empty when unlocked and full when locked.
				// With one, the mask is time left over cooldown*60, e.g. 1800 left with cooldown
				// 60 gives 0.5.
				if (!PlayerData.instance.legendCardMgr.legendCardCD.ContainsKey ((int)UID) || PlayerData.instance.legendCardMgr.legendCardCD [(int)UID] <= 0) {
					cdMask.fillAmount = (cardRow.condition <= PlayerData.instance.legendCardMgr.getExchangeTimes ()) ? 0 : 1;
					CDLabel.text = string.Empty;
				} else {
					int leftTime = TimeCounter.getServerTimeLeft (PlayerData.instance.legendCardMgr.legendCardCD [(int)UID]);
					cdMask.fillAmount = (float)leftTime / (float)(cardRow.cooldown * 60);
					CDLabel.text = ToolsHelp.convertTimeToStr (leftTime, true, true);
					CDLabel.gameObject.SetActive (leftTime > 0);
				}
				// Lock overrides any cooldown fill.
				if (cardRow.condition > PlayerData.instance.legendCardMgr.getExchangeTimes ()) {
					cdMask.fillAmount = 1;
				}
				// Points the row's event forwarder at this panel only when the panel carries
				// UjAddon_UIPanel; otherwise the forwarder's panel is cleared.
				UjAddon_ForwardEvents eventForwarder = itemObj.GetComponent<UjAddon_ForwardEvents> ();
				if (eventForwarder != null) {
					if (_panelGameObj.GetComponent<UjAddon_UIPanel> () != null) {
						eventForwarder.panelGameobj = _panelGameObj;
					} else {
						eventForwarder.panelGameobj = null;
					}
				}
			}
			/// <summary>
			/// Rebuilds _idList the same way setLegendCardData does, then updates mask and text
			/// only for rows whose stored cooldown is above 0.
			/// </summary>
			public void updateCombineCD() {
				UISprite cdSprite = null;
				UILabel cdText = null;
				LegendCardRow designRow = null;
				List<int> keys = PlayerData.instance.legendCardMgr.legendCardDic.Keys.ToList ();
				keys.Sort ();
				_idList = new List<uint> ();
				foreach(int tmpKey in keys) {
					_idList.Add ( PlayerData.instance.legendCardMgr.legendCardDic [Convert.ToInt32(tmpKey)]);
				}
				GameObject itemObj = null;
				foreach(uint key in _idList)
				{
					// Each design ID is passed to GetItem; rows it returns as null are skipped.
					itemObj = _scrollView.GetItem((int)key);
					if(itemObj == null)
					{
						continue;
					}
					cdSprite = itemObj.transform.Find ("Sprite_CDMask").GetComponent<UISprite> ();
					cdText = itemObj.transform.Find ("Label_CD").GetComponent<UILabel> ();
					if (PlayerData.instance.legendCardMgr.legendCardCD.ContainsKey ((int)key) &&
						PlayerData.instance.legendCardMgr.legendCardCD [(int)key] > 0) {
						designRow = TableManager.GetItem<LegendCardTable, LegendCardRow> (key);
						int leftTime = TimeCounter.getServerTimeLeft (PlayerData.instance.legendCardMgr.legendCardCD [(int)key]);
						cdSprite.fillAmount = (float)leftTime / (float)(designRow.cooldown * 60);
						cdText.text = ToolsHelp.convertTimeToStr (leftTime, true, true);
						cdText.gameObject.SetActive (leftTime > 0);
					}
				}
			}
	}
	///////////////////////////////////////////
	#region PCSelectSacrifie
	sealed class UILegendCardChoose: WndBase {
			ProcLegendCard	_parentProc = null;
			GameObject	closeWnd = null;
			GameObject	doSacrifice = null;
			UjScrollView _scrollView;
			List<HeroListItem>	_cards = new List<HeroListItem>();
			List<uint>			cardUIDs = new List<uint>();
		
			/// <summary>
			/// Card UIDs in the order picked; that order drives the number badges.
			/// </summary>
			public List<int>	_selectList = new List<int>();
			//------------------------------------------------
			int nowDesignID = 0;
			int nowPos = 0;

			/// <summary>
			/// Slot requirement copied from condList by showChooseWnd: card ID, minimum level and
			/// required count.
			/// </summary>
			int condCardID = 0;
			int condCardLv = 0;
			int condCardCount = 0;

			/// <summary>
			/// Set each time the popup opens with candidates, to the remaining room passed in as
			/// maxCount.
			/// </summary>
			int MAX_MAT_COUNT;
			//
			public UILegendCardChoose(ProcBase proc) : base(proc) { 
	            _prefabName = "UIHeroExchange_CHOOSE";
				_pixelPerfect = false;
				_parentProc = _proc as ProcLegendCard; 
			}
			protected override void V_Create() {
				closeWnd = _panelTransform.Find ("Main/Button_cancel").gameObject;
				doSacrifice = _panelTransform.Find ("Main/CheckBtn").gameObject;
				_scrollView = _panelTransform.Find ("SV").GetComponent<UjScrollView> ();
				_scrollView.InitLink (_panelTransform.Find ("SV").gameObject, "Item_HeroView");
				_scrollView.Reposition();
			}
			protected override void V_ProcessLabel() {
				SetUILabel ("Main/title/Label", TableManager.GetString (2317));
				SetUILabel ("Main/CheckBtn/Label", TableManager.GetString (1018));
			}

			protected override bool V_OnNguiWndEvent (aNguiEvent e) {
				bool bHandle = true;
				// The loop body runs once: every branch either returns or reaches the break, which
				// reports the event unhandled. Any click whose object has no KeyDataScript ends at
				// that break, even after the close or confirm action has run.
				while (true) {
				if (e.eventType == NguiEventType.onPress) {
						GameObject gameObj = null;
						gameObj = e.fromGameObj.gameObject;
						KeyDataScript keyData = gameObj.GetComponent<KeyDataScript> ();
						if (keyData != null) {
							if ((bool)e.value) {
									PressPresenter.press (onPress, keyData.key, 0.3f);
							} else {
								PressPresenter.cancel ();
							}
						}
						return true;
					} else if (e.eventType == NguiEventType.onClick) {
						if (e.fromGameObj.Equals (closeWnd)) {
							visible = false;
						} else if (e.fromGameObj.Equals(doSacrifice)) {
							if (_selectList.Count > 0) {
								// The confirm box shows how many cards are selected; its callback
								// doSacrificeCard sends them.
								MainBaseBehaviour.procMgr.showMsgBox2 (TableManager.GetString (2303), string.Format (TableManager.GetString (2304), _selectList.Count), doSacrificeCard, new ArrayList ());
							}
						} else if (PressPresenter.checkPressed ()) {
							return true;
						}
					GameObject gameObj = e.fromGameObj.gameObject;
					KeyDataScript keyData = gameObj.GetComponent<KeyDataScript> ();
					if (keyData != null) {	
							// A card click toggles that card through buttonProcess using the row's
							// UID key.
							buttonProcess (keyData.key);
						return true;
					}
				}
				bHandle = false;
				    break;
				}
				return bHandle;
			}
			#region processCard
			/// <summary>
			/// Hides the popup before sending design, slot and selected UIDs; _selectList is not
			/// cleared here.
			/// </summary>
			void doSacrificeCard(ArrayList args) {
				visible = false;
				MainBaseBehaviour.procMgr.showWaiting (true);
				NetRequest.instance.requestSetSacrifice (nowDesignID, nowPos, _selectList);
			}
			void onPress(object arg) {
				// arg is the row key, an int UID, cast back to uint for the lookup.
				PC pc = PlayerData.instance.pcMgr.GetPC ((uint)(int)arg);
				MainBaseBehaviour.procMgr.showPressInfo (pc);
			}
			#endregion
			/// <summary>
			/// Resets the selection, stores the slot context from condList and builds the candidate
			/// UID list.
			/// </summary>
			public void showChooseWnd(int designID, int pos, List<int> condList, int maxCount) {
				_selectList.Clear ();
				cardUIDs.Clear ();
				nowDesignID = designID;
				nowPos = pos;
				condCardID = condList [0];
				condCardLv = condList [1];
				condCardCount = condList [2];
				List<PC> list = PlayerData.instance.pcMgr.getListByOrder (
					PCManager.ListOrderType.LIST_ORDER_TYPE_UPGRADE_ADV, 
					0,
					PCManager.JobSiftType.JOB_SIFT_NONE, 
					PCManager.StarSiftType.STAR_SIFT_NONE, 
					PCManager.PropertySiftType.PROP_SIFT_NONE, 
					PCManager.LockSiftType.LOCK_SIFT_DISABLE,
					PCManager.RevolutionSiftType.REV_SIFT_DISABLE);
				foreach(PC tmpPC in list) {
					// A card qualifies when its ID is at least condCardID and shares the same
					// ID/100 group. Example: condCardID 10502 passes 10502–10599 and rejects 10501
					// and 10600.
					if (tmpPC.ID < condCardID || (tmpPC.ID/100) != (condCardID/100)) {
						continue;
					}
					int lv = tmpPC.level;
					if (lv < condCardLv) {
						continue;
					}
					// Cards in a deck or locked are left out of the list entirely.
					if (PlayerData.instance.deckMgr.CheckInDeck ((int)tmpPC.UID) || tmpPC.isLocked) {
                        continue;
                    }
					cardUIDs.Add (tmpPC.UID);

				}
			    // With no candidates the popup stays closed and the item source window opens for
			    // the required card's name ID instead.
			    if (cardUIDs.Count <= 0)
			    {
					GoodGuyRow tampPc = TableManager.GetItem<GoodGuyTable, GoodGuyRow>((uint)condCardID);
					_parentProc._uiLegendSource.showItemSource(tampPc.nameID);
			    }
			    else
			    {
					// MAX_MAT_COUNT is only set on this branch, just before the list is shown.
					MAX_MAT_COUNT = maxCount;
					visible = true;
					if (_scrollView != null && cardUIDs != null) {
						_scrollView.SetContent (cardUIDs.Count, dynamicUpdateItem);
					}
				}
			}
			#region choseCard
			/// <summary>
			/// Same pooled-row pattern as the design list, keyed by card UID.
			/// </summary>
			void dynamicUpdateItem(Transform obj, int index)
			{
				GameObject gameObj = obj.gameObject;
				if (index >= cardUIDs.Count) {
					gameObj.SetActive (false);
					return;
				}
				gameObj.SetActive (true);
				KeyDataScript keyData = obj.GetComponent<KeyDataScript> ();
				if (keyData == null) {
					keyData = gameObj.AddComponent<KeyDataScript> ();
				}
				uint UID = cardUIDs [index];
				keyData.key = (int)UID;
				setupCard (UID, gameObj);
			}
			/// <summary>
			/// Resets the card view, then redraws it from PC data and selection state; a UID that
			/// no longer maps to a PC leaves the row untouched.
			/// </summary>
			private void setupCard(uint UID, GameObject cardObj)
			{
				PC pc = PlayerData.instance.pcMgr.GetPC (UID);
				if (pc == null) {
					return;
				}
				UjAddon_ForwardEvents eventForwarder = cardObj.GetComponent<UjAddon_ForwardEvents>();
				// Sets the forwarder's panel only when it has none yet.
				if ((eventForwarder != null) && (eventForwarder.panelGameobj == null)) {
					eventForwarder.panelGameobj = this._panelGameObj;
				}
				HeroListItem heroListItem = cardObj.GetComponent<HeroListItem>();
				heroListItem.mask.enabled = false;
				heroListItem.mask.alpha = 0.6f;
				heroListItem.checkNumObj.SetActive(false);
				heroListItem.isSelecting = false;

				heroListItem.iconProperty.spriteName = "Property_" + pc.force;
				heroListItem.starBG.spriteName = "star" + pc.chaData.starNumber;
				heroListItem.jobSprite.spriteName = "profession_" + pc.chaData.classID;
				// upgradeCount 1 shows nothing; 3 shows +2.
				heroListItem.upgradeLabel.text = (pc.chaData.upgradeCount > 1) ? "+" + (pc.chaData.upgradeCount - 1) : string.Empty;
				IconLoader.Instance.loadIcon(pc.faceIcon , heroListItem.icon);
				
				// Badge number is the card's position in _selectList plus one, so the third pick
				// shows 3.
				heroListItem.isSelecting = _selectList.Contains((int)UID);
				heroListItem.checkNumObj.SetActive(heroListItem.isSelecting);
				if (heroListItem.isSelecting) {
					int pos = _selectList.FindIndex( x => x == UID);
					if (pos >= 0) {
						heroListItem.checkNumLabel.text = (pos + 1).ToString () ;
					}
				}
				bool isInTeam = PlayerData.instance.deckMgr.CheckInDeck((int)UID);
				heroListItem.teamTagObj.SetActive(isInTeam);
				// Selected or in-deck cards are masked and get string 1049 as team label.
				if(isInTeam || heroListItem.isSelecting) {
					if (heroListItem.mask != null) {
						heroListItem.mask.enabled = true;
					}
					heroListItem.teamLabel.text = TableManager.GetString (1049); ;
				} else {
					heroListItem.mask.enabled = false;
				}
				// Debug UID label, shown only in Develop mode.
				heroListItem.uIDLabel.text = (gDefines.GameMode == gDefines.eGameMode.Develop) ?  "NO." + UID.ToString() + "-" + pc.chaData.id : string.Empty;
				heroListItem.setLevel(pc);
				heroListItem.lvSprite.enabled = true;
			}
			#endregion
			/// <summary>
			/// Toggles a card. Adding needs room under MAX_MAT_COUNT and no visible team tag; with
			/// init true an unselected card is left alone. Removing has no condition. setupCard
			/// then redraws the card from _selectList, which also sets its badge.
			/// </summary>
			public void buttonProcess(int UID, bool init = false)
			{
				// The row is looked up by UID, the same value its KeyDataScript holds.
				HeroListItem heroListItem = _scrollView.GetItem((int)UID).GetComponent<HeroListItem>();
				if(!heroListItem.isSelecting)
				{
					if(init)
					{}else if (!init && _selectList.Count < MAX_MAT_COUNT && !heroListItem.teamTagObj.activeSelf) {
						if (heroListItem.mask != null) {
							heroListItem.mask.enabled = true;
						}
						heroListItem.isSelecting = true;
						_selectList.Add(UID);
						refreshCountLabel();
					}
				}else{
					if (heroListItem.mask != null) {
						heroListItem.mask.enabled = false;
					}
					heroListItem.isSelecting = false;
					_selectList.Remove(UID);
					refreshCountLabel();
				}
				setupCard((uint)UID, heroListItem.gameObject);
			}

			/// <summary>
			/// Renumbers badges of every selected card that has a built row, because a removal
			/// shifts later picks down: removing the first of three turns badges 2 and 3 into 1 and
			/// 2.
			/// </summary>
			public void refreshCountLabel()
			{
				GameObject gameObj = null;
				for (int i = 0; i < _selectList.Count; i++) {
					if (_scrollView.GetAllKey<int>().Contains(_selectList[i])) {
						gameObj = _scrollView.GetItem(_selectList [i], false);
						if (gameObj != null) {
							gameObj.GetComponent<HeroListItem>().checkNumLabel.text = (i+1).ToString ();
						}
					}
				}
			}
	}
	#endregion
	///////////////////////////////////////////
	sealed class UILegendCardExchange: WndBase {
			ProcLegendCard	_parentProc = null;
			GameObject closeWnd = null;
		GameObject	exchangeType1 = null;
		GameObject 	exchangeType2 = null;
		UILabel		title = null;
		UITexture icon1 = null;
			UISprite star1 = null;
		UILabel	evo1 = null;
		UITexture icon2 = null;
		UISprite star2 = null;
			UILabel	evo2 = null;
		UILabel		content1 = null;
		UILabel		content2 = null;
			UISprite costIcon1 = null;
			UISprite costIcon2 = null;
		UILabel		cost1 = null;
		UILabel		cost2 = null;
			/// <summary>
			/// Set by showBuyWnd; used by the buttons, the close path and doExchangeCard.
			/// </summary>
			int nowDesignID = 0;
	        public UILegendCardExchange(ProcBase proc) : base(proc) { 
	            _prefabName = "UIHeroExchange_Money";
				_pixelPerfect = false;
				_parentProc = _proc as ProcLegendCard; 
			}
			protected override void V_Create() {
				closeWnd = _panelTransform.Find ("Button_cancel").gameObject;
			exchangeType1 = _panelTransform.Find ("Button_Money").gameObject;
			exchangeType2 = _panelTransform.Find ("Button_ShopMoney").gameObject;
			title = _panelTransform.Find ("title/Label").GetComponent<UILabel> ();

			icon1 = _panelTransform.Find ("Goal1/Item_BagView/Icon").GetComponent<UITexture> ();
				star1 = _panelTransform.Find ("Goal1/Item_BagView/Sprite_star").GetComponent<UISprite> ();
			evo1 = _panelTransform.Find ("Goal1/Item_BagView/Evo").GetComponent<UILabel> ();

			icon2 = _panelTransform.Find ("Goal2/Item_BagView/Icon").GetComponent<UITexture> ();
				star2 = _panelTransform.Find ("Goal2/Item_BagView/Sprite_star").GetComponent<UISprite> ();
			evo2 = _panelTransform.Find ("Goal2/Item_BagView/Evo").GetComponent<UILabel> ();

			content1 = _panelTransform.Find ("Sprite_bg_1/Label_1").GetComponent<UILabel> ();
			content2 = _panelTransform.Find ("Sprite_bg_2/Label_2").GetComponent<UILabel> ();

				costIcon1 = _panelTransform.Find ("Button_Money/Sprite").GetComponent<UISprite> ();
				costIcon2 = _panelTransform.Find ("Button_ShopMoney/Sprite").GetComponent<UISprite> ();
			cost1 = _panelTransform.Find ("Button_Money/Label").GetComponent<UILabel> ();
			cost2 = _panelTransform.Find ("Button_ShopMoney/Label").GetComponent<UILabel> ();
			}
			protected override void V_ProcessLabel() {
			}

		protected override bool V_OnNguiWndEvent (aNguiEvent e) {
		bool bHandle = false;
		if (e.eventType == NguiEventType.onClick) {
			if (e.fromGameObj.Equals (closeWnd)) {
				visible = false;
				// Closing restores the final-reward particle that the main page turned off when
				// opening this popup.
				_parentProc.doCheckFinalReward (nowDesignID);
				return true;
			}
			if (e.fromGameObj.Equals (exchangeType1)) {
				// A refusal from canGetFinalReward(…, true) shows a message and consumes the
				// click.
				if (!PlayerData.instance.legendCardMgr.canGetFinalReward (nowDesignID, true)) {
					MainBaseBehaviour.procMgr.showMsgBox (TableManager.GetString (2313), TableManager.GetString(2314));
					return true;
				}
				LegendCardRow cardRow = TableManager.GetItem<LegendCardTable, LegendCardRow> ((uint)nowDesignID);
				// Only a row with active equal to 1 proceeds; otherwise the click is consumed with
				// no message.
				if (cardRow != null && cardRow.active == 1) {
					// From getFinalRewardData for way 1, condList[0] (costID) is the amount
					// checkResourceOK tests and string 2309 shows first, and condList[2] is how
					// many cards are granted.
					List<int> condList = PlayerData.instance.legendCardMgr.getFinalRewardData (cardRow, 1);
					if (condList != null && condList.Count > 0) {
						int costID = condList [0];
						string costName = TableManager.getItemName ((uint)cardRow.costType1);
						int costCount = condList [1];
						string cardName = TableManager.getCardName ((uint)cardRow.rewardType1);
						int rewardCount = condList [2];
						if (!checkResourceOK (cardRow.costType1, costID)) {
							return true;
						}

						List<PC> pcList = PlayerData.instance.pcMgr.getListByOrder (
							PCManager.ListOrderType.LIST_ORDER_TYPE_STAR, 0, PCManager.JobSiftType.JOB_SIFT_NONE,
							PCManager.StarSiftType.STAR_SIFT_NONE, PCManager.PropertySiftType.PROP_SIFT_NONE, 
							PCManager.LockSiftType.LOCK_SIFT_DISABLE, PCManager.RevolutionSiftType.REV_SIFT_DISABLE);
						// Card capacity: listed cards plus the granted count must not exceed
						// cardLimit, e.g. 98 + 3 > 100 refuses with a message.
						if (pcList.Count + rewardCount > PlayerData.instance.cardLimit) {
							MainBaseBehaviour.procMgr.showMsgBox (TableManager.GetString(2315), string.Format(TableManager.GetString(2316), rewardCount));
							return true;
						}
						MainBaseBehaviour.procMgr.showMsgBox2 (string.Format (TableManager.GetString (2308), cardName), 
						string.Format (TableManager.GetString (2309), costID, costName, costCount, cardName, rewardCount), doExchangeCard, new ArrayList { 1 });

					}
				}
				return true;
			}
			// Same flow for way 2, reading the type-2 columns of the row.
			if (e.fromGameObj.Equals (exchangeType2)) {
				if (!PlayerData.instance.legendCardMgr.canGetFinalReward (nowDesignID, true)) {
					MainBaseBehaviour.procMgr.showMsgBox (TableManager.GetString (2313), TableManager.GetString(2314));
					return true;
				}
				LegendCardRow cardRow = TableManager.GetItem<LegendCardTable, LegendCardRow> ((uint)nowDesignID);
				if (cardRow != null && cardRow.active == 1) {
					List<int> condList = PlayerData.instance.legendCardMgr.getFinalRewardData (cardRow, 2);
					if (condList != null && condList.Count > 0) {
						int costID = condList [0];
						string costName = TableManager.getItemName ((uint)cardRow.costType2);
						int costCount = condList [1];
						string cardName = TableManager.getCardName ((uint)cardRow.rewardType2);
						int rewardCount = condList [2];
						if (!checkResourceOK (cardRow.costType2, costID)) {
							return true;
						}

						List<PC> pcList = PlayerData.instance.pcMgr.getListByOrder (
							PCManager.ListOrderType.LIST_ORDER_TYPE_STAR, 0, PCManager.JobSiftType.JOB_SIFT_NONE,
							PCManager.StarSiftType.STAR_SIFT_NONE, PCManager.PropertySiftType.PROP_SIFT_NONE, 
							PCManager.LockSiftType.LOCK_SIFT_DISABLE, PCManager.RevolutionSiftType.REV_SIFT_DISABLE);
						if (pcList.Count + rewardCount > PlayerData.instance.cardLimit) {
							MainBaseBehaviour.procMgr.showMsgBox (TableManager.GetString(2315), string.Format(TableManager.GetString(2316), rewardCount));
							return true;
						}

						MainBaseBehaviour.procMgr.showMsgBox2 (string.Format (TableManager.GetString (2308), cardName), 
						string.Format (TableManager.GetString (2309), costID, costName, costCount, cardName, rewardCount), doExchangeCard, new ArrayList { 2 });

					}
				}
				return true;
			}
		}
		return bHandle;
		}
		/// <summary>
		/// MONEY compares money, STONE compares gold, and any other type is treated as an item ID
		/// compared with the held count; each failure shows its own message before returning false.
		/// </summary>
		bool checkResourceOK(int type, int count)
		{
            bool result = false;
            switch (type)
            {
                case (int)BaseType.BASE_TYPE.MONEY:
                    result = PlayerData.instance.money >= count;
                    if (!result)
                    {
						MainBaseBehaviour.procMgr.showErrorMsgBox(-7);
                    }
                    break;
                case (int)BaseType.BASE_TYPE.STONE:
                    result = PlayerData.instance.gold >= count;
                    if (!result)
                    {
						MainBaseBehaviour.procMgr.showErrorMsgBox(-8);
                    }
                    break;
                default:
						result = PlayerData.instance.itemMgr.GetItemNum(type) >= count;
                    if (!result)
                    {
						MainBaseBehaviour.procMgr.showMsgBox(string.Empty, "資源不足");
                    }
                    break;
            }
			return result;
		}
		/// <summary>
		/// Hides the popup and sends the way number packed by the button handler; the final-reward
		/// reply clears the waiting indicator.
		/// </summary>
		void doExchangeCard (ArrayList args) {
				visible = false;
				MainBaseBehaviour.procMgr.showWaiting (true);
				NetRequest.instance.requestGetFinalReward (nowDesignID,(int)args[0]);
		}

		/// <summary>
		/// Opens only when the row exists. Both columns are first made visible, then laid out: with
		/// both costs they sit at x -110 and 110; with one, the other column is hidden and the
		/// remaining one centred at x 0.
		/// </summary>
		public void showBuyWnd(int designID) {
			LegendCardRow cardRow = TableManager.GetItem<LegendCardTable, LegendCardRow> ((uint)designID);
			if (cardRow != null) {
				visible = true;
				nowDesignID = designID;
				title.text = string.Format (TableManager.GetString (2308), TableManager.getCardName((uint)cardRow.rewardID));
				Vector3 tpVec = new Vector3 ();
				_panelTransform.Find ("Sprite_bg_1").gameObject.SetActive (true);
				exchangeType1.SetActive (true);
				_panelTransform.Find ("Goal1").gameObject.SetActive (true);
				_panelTransform.Find ("Sprite_bg_2").gameObject.SetActive (true);
				exchangeType2.SetActive (true);
				_panelTransform.Find ("Goal2").gameObject.SetActive (true);
				// A cost type above 0 marks that way as offered.
				if (cardRow.costType1 > 0 && cardRow.costType2 > 0) {//both
					tpVec = _panelTransform.Find ("Sprite_bg_1").gameObject.transform.localPosition;
					tpVec.x = -110.0f;
					_panelTransform.Find ("Sprite_bg_1").gameObject.transform.localPosition = tpVec;
					tpVec = exchangeType1.transform.localPosition;
					tpVec.x = -110.0f;
					exchangeType1.transform.localPosition = tpVec;

					tpVec = _panelTransform.Find ("Sprite_bg_2").gameObject.transform.localPosition;
					tpVec.x = 110.0f;
					_panelTransform.Find ("Sprite_bg_2").gameObject.transform.localPosition = tpVec;
					tpVec = exchangeType2.transform.localPosition;
					tpVec.x = 110.0f;
					exchangeType2.transform.localPosition = tpVec;

					tpVec = _panelTransform.Find ("Goal1").gameObject.transform.localPosition;
					tpVec.x = -110.0f;
					_panelTransform.Find ("Goal1").gameObject.transform.localPosition = tpVec;

					tpVec = _panelTransform.Find ("Goal2").gameObject.transform.localPosition;
					tpVec.x = 110.0f;
					_panelTransform.Find ("Goal2").gameObject.transform.localPosition = tpVec;
				} else {
					if (cardRow.costType1 <= 0) {//second
						_panelTransform.Find ("Sprite_bg_1").gameObject.SetActive (false);
						exchangeType1.SetActive (false);
						_panelTransform.Find ("Goal1").gameObject.SetActive (false);

						tpVec = _panelTransform.Find ("Sprite_bg_2").gameObject.transform.localPosition;
						tpVec.x = 00.0f;
						_panelTransform.Find ("Sprite_bg_2").gameObject.transform.localPosition = tpVec;
						tpVec = exchangeType2.transform.localPosition;
						tpVec.x = 00.0f;
						exchangeType2.transform.localPosition = tpVec;

						tpVec = _panelTransform.Find ("Goal2").gameObject.transform.localPosition;
						tpVec.x = 00.0f;
						_panelTransform.Find ("Goal2").gameObject.transform.localPosition = tpVec;
					}
					if (cardRow.costType2 <= 0) {//first
						_panelTransform.Find ("Sprite_bg_2").gameObject.SetActive (false);
						exchangeType2.SetActive (false);
						_panelTransform.Find ("Goal2").gameObject.SetActive (false);

						tpVec = _panelTransform.Find ("Sprite_bg_1").gameObject.transform.localPosition;
						tpVec.x = 0.0f;
						_panelTransform.Find ("Sprite_bg_1").gameObject.transform.localPosition = tpVec;
						tpVec = exchangeType1.transform.localPosition;
						tpVec.x = 0.0f;
						exchangeType1.transform.localPosition = tpVec;

						tpVec = _panelTransform.Find ("Goal1").gameObject.transform.localPosition;
						tpVec.x = 0.0f;
						_panelTransform.Find ("Goal1").gameObject.transform.localPosition = tpVec;
					}
				}
				GoodGuyRow cardRow1 = null;
				if (cardRow.costType1 > 0) {
					IconLoader.Instance.loadIcon (TableManager.getCardIcon((uint)cardRow.rewardType1), icon1);
					cardRow1 = TableManager.GetItem<GoodGuyTable, GoodGuyRow> ((uint)cardRow.rewardType1);
					star1.spriteName = "star" + cardRow1.starNumber;
					// Evo text is the last decimal digit of the reward card ID: 10503 gives +3,
					// 10500 gives nothing.
					evo1.text = (cardRow.rewardType1%10 > 0) ? string.Format("+{0}", (cardRow.rewardType1%10)) : string.Empty;
					// Describes the way's level and count requirement through string 2319.
					content1.text = string.Format (TableManager.GetString (2319), cardRow.levelType1, cardRow.countType1);
					setCostIcon (cardRow.costType1, costIcon1);
					cost1.text = string.Format("x{0}", cardRow.costCount1);
					
				}
				if (cardRow.costType2 > 0) {
					IconLoader.Instance.loadIcon (TableManager.getCardIcon((uint)cardRow.rewardType2), icon2);
					cardRow1 = TableManager.GetItem<GoodGuyTable, GoodGuyRow> ((uint)cardRow.rewardType2);
					star2.spriteName = "star" + cardRow1.starNumber;
					evo2.text = (cardRow.rewardType2%10 > 0) ? string.Format("+{0}", (cardRow.rewardType2%10)) : string.Empty;
					content2.text = string.Format (TableManager.GetString (2319), cardRow.levelType2, cardRow.countType2);
					setCostIcon (cardRow.costType2, costIcon2);
					cost2.text = string.Format("x{0}", cardRow.costCount2);
				}
			}
		}
		/////////////
		void setCostIcon(int type, UISprite uisprite) {
			string spriteStr = string.Empty;
			switch (type) {
			case (int)BaseType.BASE_TYPE.MONEY:
				spriteStr = "gamemoney";
				break;
			case (int)BaseType.BASE_TYPE.STONE:
				spriteStr = "mall";
				break;
			default:
				spriteStr = "Item040";
				break;
			}
			uisprite.spriteName = spriteStr;
		}
	}
	///////////////////////////////////////////
	sealed class UILegendCardRule: WndBase {
			GameObject _bgObj = null;
			GameObject _btnClose = null;
			UjScrollView	_rulesView;
	        public UILegendCardRule(ProcBase proc) : base(proc) { 
	            _prefabName = "UIRuleHelp";
				_bUIRoot = false;
				_pixelPerfect = false;
			}
			protected override void V_Create() {
				_rulesView = _panelTransform.Find ("UIRuleList").GetComponent<UjScrollView>();
				_rulesView.InitLink(_rulesView.gameObject, null);
				_rulesView.Reposition();
				// The template stays hidden so only rows built by SetContent appear.
				_rulesView.templateObject.SetActive(false);
				_bgObj = _panelTransform.Find ("Main/Sprite_bg_black").gameObject;
				_btnClose = _panelTransform.Find ("Main/Button_cancel").gameObject;
			}
			protected override void V_ProcessLabel() {
				SetUILabel ("Main/title/Label", TableManager.GetString (407));
			}

			protected override void V_postVisible (bool isVisible) {
				if (isVisible) {
					// Resetting before PlayForward makes every opening replay the animation from
					// the start.
					foreach (UITweener tweener in _panelGameObj.GetComponentsInChildren<UITweener>()) {
						tweener.ResetToBeginning ();
						tweener.PlayForward ();
					}
					// Exactly one row, filled by SetItemData.
					_rulesView.SetContent (1, SetItemData);
				}
			}

			private void SetItemData(Transform item, int nItemIndex) {
				item.gameObject.SetActive (true);
				KeyDataScript keyData = item.GetComponent<KeyDataScript> ();
				if (keyData == null) {
					keyData = item.gameObject.AddComponent<KeyDataScript> ();
				}
				keyData.key = nItemIndex;
				item.GetComponent<UILabel> ().text = TableManager.GetString (2321);
				// cellHeight is taken from the first row's collider height, so spacing follows the
				// size of the help text's row.
				_rulesView.cellHeight = _rulesView.GetItem (0).GetComponent<BoxCollider> ().size.y;
			}

	        protected override bool V_OnNguiWndEvent(aNguiEvent e) {
	            bool bHandle = false;
	            if (e.eventType == NguiEventType.onClick) {
	                if (e.fromGameObj != null) {
	                    if (e.fromGameObj.Equals(_btnClose)) {
	                        forceVisible = false;
	                    }
						// Any click with a source object is reported handled, whether or not it
						// was the close button.
						bHandle = true;
	                }
	            }
	            else if (e.eventType == NguiEventType.onPress) {
	                // Only a press on the dark background closes the popup and counts as handled.
	                if (e.fromGameObj.Equals(_bgObj)) {
	                    forceVisible = false;
						bHandle = true;
	                }
	            }
				return bHandle;
	        }
	}

}
