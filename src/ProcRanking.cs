/*
 * Runs a ranking screen: a ProcBase builds five windows (a background, a header with the player's
 * own score, rank and reward tier, a scrolling rank list, a reward-tier list and an item-info
 * popup) and refreshes them from PlayerData.instance.rankingMgr. Every window reads
 * rankingMgr.currType itself to decide which ranking it is showing. Other players' decks are
 * requested over the network and read from rankingMgr.detailDeckCache under a key made of the
 * ranking type followed by the player id. The reply handler then draws those decks in the header's
 * detail panel. Refreshes always call updateRankListData, then updateInfo, then
 * updateRankListItem, because updateInfo sets the list's _curToggle, which the item pass branches
 * on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Mars;
using EldaTor;
using UnityEngine;
using System.Linq;

public class ProcRanking : ProcBase {

	/// <summary>
	/// Values stored in UIRankList._curToggle. World mode draws rankingMgr entries keyed by order,
	/// and friend mode draws friendList keyed by list index.
	/// </summary>
	private const int TOGGLE_TYPE_WORLD = 1;
	private const int TOGGLE_TYPE_FRIEND = 2;

	#region UI

	/// <summary>
	/// Set in V_Proc_Create and nulled in V_Proc_Destroy. The nested window classes reach each
	/// other through these private fields of the enclosing proc.
	/// </summary>
	private UIRankBG _uiRankBG;
	private UIRank _uiRank;
	private UIRankList _uiRankList;
	private UIRankRewardList _uiRankRewardList;
  	private UIItemInfo _uiRankRewardListItemInfo;

	#endregion

	#region 生成

	public ProcRanking ()
	{
	}

	/// <summary>
	/// AddWnd calls are bracketed by raising and lowering bEnableAddWnd. Each window is registered
	/// under a DefWndNameID, and other code can look it up again with GetWndClass.
	/// </summary>
	protected override void V_Proc_Create ()
	{
		bEnableAddWnd = true;

		_uiRankBG = new UIRankBG(this);
		AddWnd(DefWndNameID.UI_RANK_BG, _uiRankBG);

		_uiRank = new UIRank(this);
		AddWnd(DefWndNameID.UI_RANK, _uiRank);

		_uiRankList = new UIRankList(this);
		AddWnd(DefWndNameID.UI_RANK_LIST, _uiRankList);

		_uiRankRewardList = new UIRankRewardList(this);
		AddWnd(DefWndNameID.UI_RANK_REWARDLIST, _uiRankRewardList);

		// This id is how UIRankRewardList and UIRank find the popup through
		// proc.GetWndClass<UIItemInfo>, so it must match their lookups.
		_uiRankRewardListItemInfo = new UIItemInfo(this);
		AddWnd(DefWndNameID.UI_RANK_REWARDLIST_ITEMINFO, _uiRankRewardListItemInfo);

		bEnableAddWnd = false;
	}

	/// <summary>
	/// Attaching both reply observers here routes the update and detail replies into
	/// V_onNetReplySubjectNotify for the lifetime of the proc.
	/// </summary>
	protected override void V_Create_End() 
	{
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_RANKING_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_GET_DETAIL_BY_RANKING_REPLY).observer);

		// The data refresh must come first and updateInfo before updateRankListItem, since
		// updateInfo copies the toggle state into _uiRankList._curToggle, which decides whether
		// world or friend rows are built.
		_uiRankList.updateRankListData();
		_uiRank.updateInfo();
		_uiRankList.updateRankListItem();
	}

	#endregion

	#region 销毁

	/// <summary>
	/// Window references are dropped first. ObserverLinker_Destroy then detaches the linked
	/// observers so late replies are not delivered to this proc.
	/// </summary>
	protected override void V_Proc_Destroy ()
	{
		_uiRankBG = null;
		_uiRank = null;
		_uiRankList = null;
		_uiRankRewardList = null;
		_uiRankRewardListItemInfo = null;

		ObserverLinker_Destroy();
	}

	/// <summary>
	/// Handles the two reply kinds attached in V_Create_End. Any other notify kind falls through
	/// the switch and is ignored.
	/// </summary>
	protected override void V_onNetReplySubjectNotify( Subject suject, eSubjectKind notifyKind, ArrayList args )
	{
		switch (notifyKind)
		{
			case eSubjectKind.ON_UPDATE_RANKING_REPLY:
				// Clears the waiting indicator raised with showWaiting(true) when the update
				// request was sent.
				MainBaseBehaviour.procMgr.showWaiting(false);

				// Same three-step refresh as at creation, in the same order, so the toggle mode is
				// current before rows are rebuilt.
				_uiRankList.updateRankListData();
				_uiRank.updateInfo();
				_uiRankList.updateRankListItem();
				break;
			case eSubjectKind.ON_GET_DETAIL_BY_RANKING_REPLY:
				MainBaseBehaviour.procMgr.showWaiting(false);

				// args are cast by position: player id string, nickname string, level int, ranking
				// type int. A different layout throws InvalidCastException. targetDeck is left at
				// its default 0, so the first deck is drawn.
				_uiRank.initDetailDeckInfo((string)args[0], (string)args[1],(int)args[2], (int)args[3]);
				break;
		}
	}
	#endregion

	#region ClassUI
    /// <summary>
    /// Static backdrop window. Beyond loading its prefab, it only fills the help label text.
    /// </summary>
    public class UIRankBG : WndBase
	{
		public UIRankBG( ProcBase proc ) : base(proc)
		{
			_prefabName = "UIPvp_bg";
			_pixelPerfect = false;
		}
        protected override void V_Create()
        {
            
        }        

        protected override void V_ProcessLabel()
        {
            SetUILabel("Label_help/Label",
                TableManager.GetString(421));
        }
        
	}

    /// <summary>
    /// Called from UIRank's reward button. It resolves the reward tiers for the current ranking
    /// type and shows the list only if a tier row is found.
    /// </summary>
    public void showRankingRewardList()
    {
        _uiRankRewardList.ShowWndByRankingType();
    }

	/// <summary>
	/// Scrolling list of ranking rows. In world mode each row is keyed by its order so a click can
	/// be mapped back to its RankingData.
	/// </summary>
	public class UIRankList : WndBase
	{
		private ProcRanking _procRanking;

		/// <summary>
		/// Holds the row objects. getAllKey and getItem let the click handler find which row was
		/// pressed.
		/// </summary>
		private ScrollUI _cardSView;

		/// <summary>
		/// Replaced wholesale by updateRankListData with the manager's list for the current type,
		/// so it always reflects currType at that moment.
		/// </summary>
		private List<RankingData> _rankList;
		private List<Friend> friendList;
		public int _curToggle = TOGGLE_TYPE_WORLD;

		/// <summary>
		/// Format string from string table entry 417, loaded in V_ProcessLabel and applied to each
		/// row's point value.
		/// </summary>
		private string _strPoint = string.Empty;

		private ModelTable modelTable;
		public UIRankList (ProcBase proc) : base(proc)
		{
			_prefabName = "UIRankList";
			_bUIRoot = false;
			_pixelPerfect = false;
		}

		protected override void V_Create ()
		{
			_cardSView = new ScrollUI(_panelGameObj, "Item_RankList");
			// NGUI's Alphabetic sorting orders grid children by GameObject name when the grid
			// repositions, not by insertion order.
			_cardSView.sorting = UIGrid.Sorting.Alphabetic;

			_rankList = new List<RankingData>();
			friendList = new List<Friend>();
			modelTable = TableManager.GetTable<ModelTable>();

			// Kept so a cached detail can be shown directly through the enclosing proc's _uiRank.
			_procRanking = proc as ProcRanking;
		}


		protected override void V_Destroy ()
		{
			_cardSView.destroy();
		}

		/// <summary>
		/// Press events are swallowed. A click on a row opens that player's deck details. The
		/// do/while(false) block funnels every unmatched case to return false.
		/// </summary>
		protected override bool V_OnNguiWndEvent (aNguiEvent e)
		{
			bool ret = true;

			do
			{
				if(e.eventType == NguiEventType.onPress)
				{
					return true;
				}

				if(e.eventType == NguiEventType.onClick)
				{
					// When PressPresenter.checkPressed reports true, the click is consumed without
					// opening any details.
					if(PressPresenter.checkPressed())
					{
						return true;
					}

					GameObject obj = null;
					// Linear scan over the row keys, comparing each row object with the clicked
					// object.
					foreach(int key in _cardSView.getAllKey())
					{
						obj = _cardSView.getItem(key);
						if(e.fromGameObj.Equals(obj))
						{
							// Works only for world rows, whose keys are orders. Friend rows are
							// keyed by index, not by order.
							RankingData rankingData = _rankList.Find(x => x.order == key);
							int rankingType = PlayerData.instance.rankingMgr.currType;
							// Cache key is the type number concatenated with the player id string,
							// e.g. type 3 and pid "1001" give "31001". For a type outside the five
							// cases it stays empty. initDetailDeckInfo and showHeroInfo build the
							// same key and must stay in step.
							string pid = string.Empty;

							switch(rankingType)
							{
								case RankingData.TYPE_BOSS_POINT:
									pid = RankingData.TYPE_BOSS_POINT + rankingData.pid;
									break;
								case RankingData.TYPE_PVP_POINT:
									pid = RankingData.TYPE_PVP_POINT + rankingData.pid;
									break;
								case RankingData.TYPE_LEAGUE_POINT:
									pid = RankingData.TYPE_LEAGUE_POINT + rankingData.pid;
									break;
								case RankingData.TYPE_NORMAL_ACTIVITY_POINT:
									pid = RankingData.TYPE_NORMAL_ACTIVITY_POINT + rankingData.pid;
									break;
								case RankingData.TYPE_CRITICALITY_WAR_POINT:
									pid = RankingData.TYPE_CRITICALITY_WAR_POINT + rankingData.pid;
									break;
							}

						   	// On a cache miss the details are requested and the waiting indicator
						   	// is shown. The reply handler draws the panel later. On a hit the
						   	// panel is drawn immediately.
						   	if(!PlayerData.instance.rankingMgr.detailDeckCache.ContainsKey(pid))
							{
								if(rankingType == RankingData.TYPE_CRITICALITY_WAR_POINT)
								{
									// Only the war ranking sends the current daily war id and the
									// war deck type. Every other type sends 0 for both.
									NetRequest.instance.requestRankingDetail(rankingType, rankingData.pid, PlayerData.instance.warMgr.nowDailyWarID, (int)DeckType.WAR);
								}
								else
								{
									NetRequest.instance.requestRankingDetail(rankingType, rankingData.pid, 0, 0);
								}

								MainBaseBehaviour.procMgr.showWaiting(true);
							}
							else
							{
								// Nickname and level come from the manager's stored entry. The raw
								// pid is passed because initDetailDeckInfo adds the type prefix
								// itself.
								RankingData temp = PlayerData.instance.rankingMgr.getRankintData(rankingType, rankingData.pid);
								_procRanking._uiRank.initDetailDeckInfo(rankingData.pid, temp.nickname, temp.level, rankingType);
							}

							return true;
						}
					}
				}
				ret = false;
			}
			while(false);
			return ret;
		}

		protected override void V_ProcessLabel ()
		{
			_strPoint = TableManager.GetString(417);
		}
		/// <summary>
		/// Reloads the world list and sorts friendList ascending by point. For points 30, 10 and 20
		/// the order becomes 10, 20, 30.
		/// </summary>
		public void updateRankListData()
		{
			int rankingType = PlayerData.instance.rankingMgr.currType;

			_rankList = PlayerData.instance.rankingMgr.getRankingDataList(rankingType);

			friendList.Sort((x, y) => {
				return x.point == y.point ? 0 : x.point.CompareTo(y.point);
			});
		}
		/// <summary>
		/// Clears every row and rebuilds the current mode from scratch, then repositions the grid
		/// once at the end.
		/// </summary>
		public void updateRankListItem()
		{
			_cardSView.removeAll();

			ModelRow model = null;

			int rankingType = PlayerData.instance.rankingMgr.currType;

			if(_curToggle == TOGGLE_TYPE_WORLD)
			{
				RankingData rankingData = null;

				// Null entries are skipped, so no row is made for them and the remaining rows keep
				// their own order keys.
				for(int i = 0; i < _rankList.Count; i++)
				{
					rankingData = _rankList[i];
					if(rankingData == null)
					{
						continue;
					}

					GameObject item = _cardSView.addItemWithKey(rankingData.order);
					Transform t = item.transform;

					// Title text and icon come from the RankTable row for the player's rank value.
					// If no row exists, both are blanked.
					RankRow row = TableManager.GetItem<RankTable, RankRow>((uint)rankingData.rank);
					if(row != null)
					{
						t.Find("Label_playerTitle").GetComponent<UILabel>().text =
						TableManager.getRankName((uint)row.id);

						UISprite sprite = t.Find("Sprite_titleicon").gameObject.GetComponent<UISprite>();
						if(sprite != null)
						{
							sprite.spriteName = row.iconID;
						}
					}
					else
					{
						t.Find("Label_playerTitle").GetComponent<UILabel>().text = string.Empty;

						UISprite sprite = t.Find("Sprite_titleicon").gameObject.GetComponent<UISprite>();
						if(sprite != null)
						{
							sprite.spriteName = string.Empty;
						}
					}

					t.Find("Label_Name").GetComponent<UILabel>().text = rankingData.nickname;
					t.Find("Label_PlayerLevel").GetComponent<UILabel>().text = "Lv." + rankingData.level;

					// Orders 1 to 3 show the matching medal child and clear the number text. Any
					// other order hides all three medals and prints the number, e.g. order 7 shows
					// "7".
					switch(rankingData.order)
					{
						case 1:
							t.Find("Label_rank/1st").gameObject.SetActive(true);
							t.Find("Label_rank/2nd").gameObject.SetActive(false);
							t.Find("Label_rank/3rd").gameObject.SetActive(false);
							t.Find("Label_rank").GetComponent<UILabel>().text = string.Empty;
							break;
						case 2:
							t.Find("Label_rank/1st").gameObject.SetActive(false);
							t.Find("Label_rank/2nd").gameObject.SetActive(true);
							t.Find("Label_rank/3rd").gameObject.SetActive(false);
							t.Find("Label_rank").GetComponent<UILabel>().text = string.Empty;
							break;
						case 3:
							t.Find("Label_rank/1st").gameObject.SetActive(false);
							t.Find("Label_rank/2nd").gameObject.SetActive(false);
							t.Find("Label_rank/3rd").gameObject.SetActive(true);
							t.Find("Label_rank").GetComponent<UILabel>().text = string.Empty;
							break;
						default:
							t.Find("Label_rank/1st").gameObject.SetActive(false);
							t.Find("Label_rank/2nd").gameObject.SetActive(false);
							t.Find("Label_rank/3rd").gameObject.SetActive(false);
							t.Find("Label_rank").GetComponent<UILabel>().text = rankingData.order.ToString();
							break;
					}

					// Each ranking type stores its point on its own subclass, so the entry is cast
					// by type before formatting. For any other type the point label is left as the
					// prefab set it.
					switch(rankingType)
					{
						case RankingData.TYPE_BOSS_POINT:
							BossPointRankingData bossPointRankingData = rankingData as BossPointRankingData;
							t.Find("Label_point").GetComponent<UILabel>().text = string.Format(_strPoint, bossPointRankingData.point);
							break;

						case RankingData.TYPE_PVP_POINT:
							PVPPointRankingData pVPPointRankingData = rankingData as PVPPointRankingData;
							t.Find("Label_point").GetComponent<UILabel>().text = string.Format(_strPoint, pVPPointRankingData.point);
							break;

						case RankingData.TYPE_NORMAL_ACTIVITY_POINT:
							ActivityRankingData activityRankingData = rankingData as ActivityRankingData;
							t.Find("Label_point").GetComponent<UILabel>().text = string.Format(_strPoint, activityRankingData.point);
							break;
						case RankingData.TYPE_LEAGUE_POINT:
							ArenaPointRankingData arenaPointRankingData = rankingData as ArenaPointRankingData;
							t.Find("Label_point").GetComponent<UILabel>().text = string.Format (_strPoint, arenaPointRankingData.point);
							break;
						case RankingData.TYPE_CRITICALITY_WAR_POINT:
							WarRankingData warRankingData = rankingData as WarRankingData;
							t.Find("Label_point").GetComponent<UILabel>().text = string.Format (_strPoint, warRankingData.point);
							break;
					}

					// getCardIcon resolves the leader card's icon name. When it returns an empty
					// string, the icon name "0" is loaded instead.
					string cardIcon = TableManager.getCardIcon((uint)rankingData.leaderID);
					if(cardIcon != string.Empty)
					{
						IconLoader.Instance.loadIcon(cardIcon, item.transform.Find ("Texture_icon").GetComponent<UITexture> ());
					}
					else
					{
						IconLoader.Instance.loadIcon("0", item.transform.Find ("Texture_icon").GetComponent<UITexture> ());
					}
				}
			}
			// Friend rows use the list index as key and show index + 1 as the rank, so the first
			// entry after the ascending sort is labelled 1.
			if(_curToggle == TOGGLE_TYPE_FRIEND)
			{
				for(int i = 0; i < friendList.Count; i++)
				{
					GameObject item = _cardSView.addItemWithKey(i);
					Transform t = item.transform;

					RankRow row = TableManager.GetItem<RankTable, RankRow>((uint)friendList[i].rank);
					if(row != null)
					{
						t.Find("Label_playerTitle").GetComponent<UILabel>().text =
						TableManager.getRankName((uint)row.id);

						UISprite sprite = t.Find("Sprite_titleicon").gameObject.GetComponent<UISprite>();
						if(sprite != null)
						{
							sprite.spriteName = row.iconID;
						}
					}
					else
					{
						t.Find("Label_playerTitle").GetComponent<UILabel>().text = string.Empty;

						UISprite sprite = t.Find("Sprite_titleicon").gameObject.GetComponent<UISprite>();
						if(sprite != null)
						{
							sprite.spriteName = string.Empty;
						}
					}

					t.Find("Label_Name").GetComponent<UILabel>().text = friendList[i].nickname;
					t.Find("Label_PlayerLevel").GetComponent<UILabel>().text = "Lv." + friendList[i].level;
					t.Find("Label_point").GetComponent<UILabel>().text = string.Format(_strPoint, friendList[i].point);
					t.Find("Label_rank").GetComponent<UILabel>().text = (i+1).ToString();
					
					// Face icon comes from the ModelTable row for the friend's card id.
					model = modelTable.GetItem((uint)friendList[i].cardID);
					IconLoader.Instance.loadIcon(model.faceIcon, item.transform.Find ("Texture_icon").GetComponent<UITexture> ());
				}
			}
			_cardSView.reposition();
		}
	}

	/// <summary>
	/// Lists every reward tier of the current ranking in a UjScrollView. Tapping a row opens
	/// UIItemInfo for that tier's item.
	/// </summary>
	public class UIRankRewardList : WndBase
	{
		private ProcRanking _procRanking;

		private GameObject _bgObj;
		private GameObject _closeWnd;

		/// <summary>
		/// Rows are filled by dynamicUpdateItem, the callback handed to SetContent, one row object
		/// and index at a time.
		/// </summary>
		private UjScrollView _ujScrollUI;

		/// <summary>
		/// Scratch references into whichever row InitItem is filling. They are overwritten on every
		/// call.
		/// </summary>
		private UILabel _UID;
		private UISprite _itemFrame;
		private UITexture _itemIcon;
		private GameObject _puzzleIcon;
		private UISprite _puzzleFrame;
		private UILabel _itemCount;
		private UILabel _itemName;

		/// <summary>
		/// The five reward slots of the row being filled, at positions 0 to 4. They are cleared and
		/// refilled in InitItem.
		/// </summary>
		private List<GameObject> _rewardObj = new List<GameObject>();
		private List<UITexture> _rewardTexture = new List<UITexture>();
		private List<UISprite> _rewardFrame = new List<UISprite>();
		private List<GameObject> _rewardPuzzleIcon = new List<GameObject>();
		private List<UISprite> _rewardPuzzleFrame = new List<UISprite>();
		private List<UILabel> _rewardCount = new List<UILabel>();

		/// <summary>
		/// Parallel lists: _idList holds tier indices 0..n-1, and _rewardList holds "itemId,count"
		/// for the same tier index.
		/// </summary>
		private List<uint> _idList = new List<uint>();
		private List<string> _rewardList = new List<string>();

		public UIRankRewardList(ProcBase proc) : base(proc)
		{
			_prefabName = "UIRankRewardList";
       		_pixelPerfect = false;
		}

		/// <summary>
		/// Finds the close button, the dark background and the scroll view, links the row prefab,
		/// and starts hidden until ShowWndByRankingType fills it.
		/// </summary>
		protected override void V_Create ()
		{
			_bgObj = _panelTransform.Find("Main/Sprite_bg_black").gameObject;
			_closeWnd = _panelGameObj.transform.Find("Main/Button_cancel").gameObject;

			_ujScrollUI = _panelGameObj.transform.Find("UIRuleList").GetComponent<UjScrollView>();
			UjScrollViewExt.InitLink(_ujScrollUI, _panelGameObj.transform.Find("UIRuleList").gameObject, "Item_RankRewardList");
			_ujScrollUI.Reposition(null);

			visible = false;
		}

		/// <summary>
		/// On each show, the first tween found under the panel and the first under the list are
		/// rewound and played again.
		/// </summary>
		protected override void V_postVisible (bool isVisible)
		{
			if(isVisible)
			{
				UITweener tween;

				#region ---------- UIPanel Start ----------
				tween = this._panelTransform.GetComponentInChildren<UITweener>();
				tween.ResetToBeginning();
				tween.PlayForward();
				#endregion ---------- UIPanel End ----------

				#region ---------- UIList Start ----------
				tween = _ujScrollUI.gameObject.transform.GetComponentInChildren<UITweener>();
				tween.ResetToBeginning();
				tween.PlayForward();
				#endregion ---------- UIList End ----------
			}
		}

		protected override void V_ProcessLabel ()
		{
			SetUILabel("Main/title/Label",
				TableManager.GetString(415)
			);
		}

		/// <summary>
		/// A click on close hides the window, and a click on a tagged row opens item info. A press
		/// on the dark background also hides it. All other event types return false.
		/// </summary>
		protected override bool V_OnNguiWndEvent (aNguiEvent e)
		{
			if(e.eventType == NguiEventType.onClick)
			{
				if(e.fromGameObj.Equals(_closeWnd))
				{
					visible = false;
				}
				else
				{
					if(e.fromGameObj.GetComponent<KeyDataScript>() != null)
					{
						// The KeyDataScript key was set by dynamicUpdateItem to the tier index, so
						// it selects the tier's "itemId,count" string in _rewardList.
						proc.GetWndClass<UIItemInfo>(DefWndNameID.UI_RANK_REWARDLIST_ITEMINFO).SetItem(_rewardList[e.fromGameObj.GetComponent<KeyDataScript>().key]);
						proc.GetWndClass<UIItemInfo>(DefWndNameID.UI_RANK_REWARDLIST_ITEMINFO).forceVisible = true;
					}
				}
			}
			else if(e.eventType == NguiEventType.onPress)
			{
				if(e.fromGameObj.Equals(_bgObj))
				{
					visible = false;
				}
			}
			else
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Boss, PvP and league use the first active activity of their kind and its param1 as the
		/// PointBonusTable id. Without any such activity they use fixed rows 1, 2 and 7. Normal
		/// activity maps getParam to an activity row. War maps warIndex to a daily war id. Both
		/// then use pointBonusID.
		/// </summary>
		public void ShowWndByRankingType()
		{
			int rankingType = PlayerData.instance.rankingMgr.currType;
			PointBonusRow pointBonusRow = null;

			ActivityTable activityeTable = TableManager.GetTable<ActivityTable>();
			List<Activity>  activity = new List<Activity>();
			switch(rankingType)
			{
				case RankingData.TYPE_BOSS_POINT:

					activity = PlayerData.instance.activityMgr.getActivityListByType((int)ActivityType.BOSS_RANK);
					// If the activity id or its param1 is missing from its table, pointBonusRow
					// stays null. The window then logs an error and is not shown.
					if(activity.Count > 0)
					{
						if(activityeTable.IsExistId((uint)activity[0].ID))
						{
							ActivityRow row = activityeTable.GetItem((uint)activity[0].ID);
							if(TableManager.GetTable<PointBonusTable>().IsExistId((uint)row.param1))
							{
								pointBonusRow = TableManager.GetItem<PointBonusTable, PointBonusRow>((uint)row.param1);
							}
							else
							{
								Debug.LogError ("Activity param setting error.");
							}
						}
					}
					else
					{
						pointBonusRow = TableManager.GetItem<PointBonusTable, PointBonusRow>(1);
					}
					break;
				case RankingData.TYPE_PVP_POINT:

					activity = PlayerData.instance.activityMgr.getActivityListByType((int)ActivityType.PVP_RANK);
					if(activity.Count > 0)
					{
						if(activityeTable.IsExistId((uint)activity[0].ID))
						{
							ActivityRow row = activityeTable.GetItem((uint)activity[0].ID);
							if(TableManager.GetTable<PointBonusTable>().IsExistId((uint)row.param1))
							{
								pointBonusRow = TableManager.GetItem<PointBonusTable, PointBonusRow>((uint)row.param1);
							}
							else
							{
								Debug.LogError ("Activity param setting error.");
							}
						}
					}
					else
					{
						pointBonusRow = TableManager.GetItem<PointBonusTable, PointBonusRow>(2);
					}
					break;
				case RankingData.TYPE_NORMAL_ACTIVITY_POINT:
					int activityId = PlayerData.instance.rankingMgr.getParam(rankingType);

					ActivityRow activityRow = TableManager.GetItem<ActivityTable, ActivityRow>((uint)activityId);
					if(activityRow != null)
					{
						pointBonusRow = TableManager.GetItem<PointBonusTable, PointBonusRow>((uint)activityRow.pointBonusID);
					}
					break;
				case RankingData.TYPE_LEAGUE_POINT:

					activity = PlayerData.instance.activityMgr.getActivityListByType((int)ActivityType.ARENA_RANK);
					if(activity.Count > 0)
					{
						if(activityeTable.IsExistId((uint)activity[0].ID))
						{
							ActivityRow row = activityeTable.GetItem((uint)activity[0].ID);
							if(TableManager.GetTable<PointBonusTable>().IsExistId((uint)row.param1))
							{
								pointBonusRow = TableManager.GetItem<PointBonusTable, PointBonusRow>((uint)row.param1);
							}
							else
							{
								Debug.LogError ("Activity param setting error.");
							}
						}
					}
					else
					{
						pointBonusRow = TableManager.GetItem<PointBonusTable, PointBonusRow>(7);
					}
					break;
				case RankingData.TYPE_CRITICALITY_WAR_POINT:
					int warIndex = PlayerData.instance.rankingMgr.warIndex;
					int warId = PlayerData.instance.warMgr.getDailyWarIDbyIndex (warIndex);
					ActivityRow warActivityRow = TableManager.GetItem<ActivityTable, ActivityRow>((uint)warId);
					pointBonusRow = TableManager.GetItem<PointBonusTable, PointBonusRow> ((uint)warActivityRow.pointBonusID);
					break;
			} 

			// A null row covers unknown types and every failed lookup above. The lists are left
			// untouched and the window stays as it was.
			if(pointBonusRow == null)
			{
				Debug.LogError("Unknown ranking type = " + rankingType);
			}
			else
			{
				// Rebuilt from scratch each time. For three tiers, _idList becomes 0, 1, 2 and
				// _rewardList gets each tier's Params[1] and Params[2] joined by a comma.
				_idList.Clear();
				_rewardList.Clear();

				int amount = pointBonusRow.rankingBonusList.Count;
				for(int i = 0; i < amount; ++i)
				{
					_idList.Add((uint)i );

					ArgumentData argumentData = pointBonusRow.rankingBonusList[i];
					_rewardList.Add(string.Format("{0},{1}", argumentData.Params[1], argumentData.Params[2]));
				}

				if(_ujScrollUI != null && _idList != null)
				{
					// Passing the count makes the view request that many rows through
					// dynamicUpdateItem.
					_ujScrollUI.SetContent(_idList.Count, dynamicUpdateItem, false);
				}
				visible = true;
			}
		}

		/// <summary>
		/// Fills one tier row. UID is the tier index, and the PointBonusTable row is resolved again
		/// with the same rules as ShowWndByRankingType, which must be kept identical.
		/// </summary>
		private void InitItem(uint UID, GameObject itemObj)
		{
			_UID = itemObj.transform.Find("Texture_icon/Label_UID").GetComponent<UILabel>();
			_itemFrame = itemObj.transform.Find("Texture_icon/Sprite_itemframe").GetComponent<UISprite>();
			_itemIcon = itemObj.transform.Find("Texture_icon").GetComponent<UITexture>();
			_puzzleIcon = itemObj.transform.Find("Texture_icon/Puzzle").gameObject;
			_puzzleFrame = itemObj.transform.Find("Texture_icon/Puzzle/Sprite (puzzle)").GetComponent<UISprite>();
			_itemCount = itemObj.transform.Find("Texture_icon/Label_itemNum").GetComponent<UILabel>();
			_itemName = itemObj.transform.Find("Label_itemName").GetComponent<UILabel>();

			_rewardObj.Clear();
			_rewardTexture.Clear();
			_rewardFrame.Clear();
			_rewardPuzzleIcon.Clear();
			_rewardPuzzleFrame.Clear();
			_rewardCount.Clear();

			// Collects the five fixed slots Reward_1 to Reward_5 of this row, in order, so slot i
			// matches reward entry i below.
			for(int i = 0; i < 5; ++i)
			{
				_rewardObj.Add(itemObj.transform.Find("Grid/Reward_"+(i+1)).gameObject);
				_rewardTexture.Add(itemObj.transform.Find("Grid/Reward_"+(i+1)+"/Texture").GetComponent<UITexture>());
				_rewardFrame.Add(itemObj.transform.Find("Grid/Reward_"+(i+1)+"/Sprite (skill_frame)").GetComponent<UISprite>());

				_rewardPuzzleIcon.Add(itemObj.transform.Find("Grid/Reward_" + (i+1) + "/Puzzle").gameObject);
				_rewardPuzzleFrame.Add(itemObj.transform.Find("Grid/Reward_" + (i+1)+"/Puzzle/Sprite (puzzle)").GetComponent<UISprite>());

				_rewardCount.Add(itemObj.transform.Find("Grid/Reward_"+(i+1)+"/Label").GetComponent<UILabel>());
			}
			
			_itemIcon.CalculateBounds();

			// Event forwarding points at this panel only when the panel carries UjAddon_UIPanel.
			// Otherwise it is cleared.
			UjAddon_ForwardEvents fv = itemObj.GetComponent<UjAddon_ForwardEvents>();
			if(fv != null)
			{
				if(_panelGameObj.GetComponent<UjAddon_UIPanel>() != null)
				{
					fv.panelGameobj = _panelGameObj;
				}
				else
				{
					fv.panelGameobj = null;
				}
			}

			ActivityTable activityeTable = TableManager.GetTable<ActivityTable>();
			List<Activity> activity = new List<Activity>();
			int rankingType = PlayerData.instance.rankingMgr.currType;
			PointBonusRow pointBonusRow = null;
			switch(rankingType)
			{
				case RankingData.TYPE_BOSS_POINT:

					activity = PlayerData.instance.activityMgr.getActivityListByType((int)ActivityType.BOSS_RANK);
					if(activity.Count > 0)
					{
						if(activityeTable.IsExistId((uint)activity[0].ID))
						{
							ActivityRow row = activityeTable.GetItem((uint)activity[0].ID);
							if(TableManager.GetTable<PointBonusTable>().IsExistId((uint)row.param1))
							{
								pointBonusRow = TableManager.GetItem<PointBonusTable, PointBonusRow>((uint)row.param1);
							}
							else
							{
								Debug.LogError ("Activity param setting error.");
							}
						}
					}
					else
					{
						pointBonusRow = TableManager.GetItem<PointBonusTable, PointBonusRow>(1);
					}
					break;
				case RankingData.TYPE_PVP_POINT:

					activity = PlayerData.instance.activityMgr.getActivityListByType((int)ActivityType.PVP_RANK);
					if(activity.Count > 0)
					{
						if(activityeTable.IsExistId((uint)activity[0].ID))
						{
							ActivityRow row = activityeTable.GetItem((uint)activity[0].ID);
							if(TableManager.GetTable<PointBonusTable>().IsExistId((uint)row.param1))
							{
								pointBonusRow = TableManager.GetItem<PointBonusTable, PointBonusRow>((uint)row.param1);
							}
							else
							{
								Debug.LogError ("Activity param setting error.");
							}
						}
					}
					else
					{
						pointBonusRow = TableManager.GetItem<PointBonusTable, PointBonusRow>(2);
					}
					break;
				case RankingData.TYPE_NORMAL_ACTIVITY_POINT:
					int activityId = PlayerData.instance.rankingMgr.getParam(rankingType);

					ActivityRow activityRow = TableManager.GetItem<ActivityTable, ActivityRow>((uint)activityId);
					if(activityRow != null)
					{
						pointBonusRow = TableManager.GetItem<PointBonusTable, PointBonusRow>((uint)activityRow.pointBonusID);
					}
					break;
				case RankingData.TYPE_LEAGUE_POINT:

					activity = PlayerData.instance.activityMgr.getActivityListByType((int)ActivityType.ARENA_RANK);
					if(activity.Count > 0)
					{
						if(activityeTable.IsExistId((uint)activity[0].ID))
						{
							ActivityRow row = activityeTable.GetItem((uint)activity[0].ID);
							if(TableManager.GetTable<PointBonusTable>().IsExistId((uint)row.param1))
							{
								pointBonusRow = TableManager.GetItem<PointBonusTable, PointBonusRow>((uint)row.param1);
							}
							else
							{
								Debug.LogError ("Activity param setting error.");
							}
						}
					}
					else
					{
						pointBonusRow = TableManager.GetItem<PointBonusTable, PointBonusRow>(7);
					}
					break;
				case RankingData.TYPE_CRITICALITY_WAR_POINT:
					int warIndex = PlayerData.instance.rankingMgr.warIndex;
					int warId = PlayerData.instance.warMgr.getDailyWarIDbyIndex (warIndex);
					ActivityRow warActivityRow = TableManager.GetItem<ActivityTable, ActivityRow>((uint)warId);
					pointBonusRow = TableManager.GetItem<PointBonusTable, PointBonusRow> ((uint)warActivityRow.pointBonusID);
					break;
			} 

			// Tier layout: ID is the first order, Params[0] the last order, Params[1] the item id,
			// Params[2] the count, and Params[3] equal to 1 appends string 526 to the name.
			ArgumentData argumentData = pointBonusRow.rankingBonusList[(int)UID];

			// The tier index is printed only in Develop game mode. Every other mode shows an empty
			// label.
			_UID.text = gDefines.GameMode != gDefines.eGameMode.Develop ? string.Empty : UID.ToString();
			IconLoader.Instance.loadIcon(TableManager.getItemIcon(Convert.ToUInt32(argumentData.Params[1].ToString())), _itemIcon);

			_itemFrame.color = PlayerData.instance.equipMgr.getEquipColorByItemID(Convert.ToInt32(argumentData.Params[1].ToString()));

			ItemRow item = TableManager.GetItem<ItemTable, ItemRow>(Convert.ToUInt32(argumentData.Params[1].ToString()));
			// The puzzle overlay and its tint appear only when the item's IsChip check with this
			// argument is true.
			_puzzleIcon.SetActive(item.IsChip(57344));
			if(item.IsChip(57344)) {
				_puzzleFrame.color = PlayerData.instance.equipMgr.getEquipColorByItemID(Convert.ToInt32(argumentData.Params[1].ToString()));
			}

			_itemCount.text = string.Format("x{0}", argumentData.Params[2]);

			// A range tier shows both ends, e.g. ID 4 with Params[0] 10 gives format(482, 4) + "-"
			// + format(482, 10). A single-order tier shows one value.
			_itemName.text = argumentData.ID != (int)argumentData.Params[0] ?	string.Format(TableManager.GetString(482), argumentData.ID) + "-" +string.Format (TableManager.GetString(482), (int)argumentData.Params[0]) : 
									string.Format(TableManager.GetString(482), argumentData.ID);
			if((int)argumentData.Params[3] == 1)
			{
				_itemName.text += TableManager.GetString(526);
			}

			// Only items whose type1 is 11 have contents to show. Those are read from the
			// DropItemTable row named by param1, and all other items hide all five slots.
			if(item.type1 != 11)
			{
				for(int j = 0; j < 5; ++j)
				{
					_rewardObj[j].SetActive(false);
				}
			}
			else
			{
				DropItemRow dropItemRow = TableManager.GetItem<DropItemTable, DropItemRow>((uint)item.param1);
				if(dropItemRow == null)
				{
					// Without a drop row the method stops here and leaves the slots untouched.
					return;
				}

                string _rewardItemStr = string.Empty;
                int _rewardCountIndex = 0;

                // The drop string is split on '_' into "id,count" entries. Only the first five are
                // shown, and missing or empty entries hide their slot.
                string[] rewardArray = dropItemRow.GetRewardStr().Split('_');

				for(int i = 0; i < 5; ++i)
				{
					if(rewardArray.Length <= i)
					{
						_rewardObj[i].SetActive(false);
						continue;
					}

                    _rewardItemStr   = rewardArray[i];
					if (string.IsNullOrEmpty(_rewardItemStr))
					{
						_rewardObj[i].SetActive(false);
					}
					else
					{
		                // A trailing comma is dropped before splitting, e.g. "205,1," becomes
		                // "205,1", so reward[0] is the id and reward[1] the count.
		                _rewardCountIndex = _rewardItemStr.LastIndexOf(',');
		                if (_rewardCountIndex == _rewardItemStr.Length - 1)
		                {
		                    _rewardItemStr = _rewardItemStr.Remove(_rewardCountIndex, 1);
		                }

                    	string[] reward = _rewardItemStr.Split(',');
                    	_rewardObj[i].SetActive(true);
						IconLoader.Instance.loadIcon(TableManager.getItemIcon(Convert.ToUInt32(reward[0])), _rewardTexture[i]);
						_rewardFrame[i].color = PlayerData.instance.equipMgr.getEquipColorByItemID(Convert.ToInt32(reward[0]));
						
						ItemRow itemRow = TableManager.GetItem<ItemTable, ItemRow>(Convert.ToUInt32(reward[0]));
						_rewardPuzzleIcon[i].SetActive(itemRow.IsChip(57344));
						if(itemRow.IsChip(57344)) {
							_rewardPuzzleFrame[i].color = PlayerData.instance.equipMgr.getEquipColorByItemID(Convert.ToInt32(reward[0]));
						}
						_rewardCount[i].text = string.Format("x{0}", reward[1]);
					}
				}
			}
		}

		/// <summary>
		/// Callback from the scroll view. Indices past the tier list hide the row object. Others
		/// are tagged with their tier index for the click handler and then filled.
		/// </summary>
		private void dynamicUpdateItem(Transform obj, int index)
		{
			GameObject go = obj.gameObject;

			if(index >= _idList.Count)
			{
				go.SetActive(false);
				return;
			}
			go.SetActive(true);

			KeyDataScript keyDataScript = obj.GetComponent<KeyDataScript>();
			if(keyDataScript == null)
			{
				keyDataScript = go.AddComponent<KeyDataScript>();
			}

			uint displayUID = _idList[index];
			keyDataScript.key = (int)displayUID;

			this.InitItem(displayUID, go);
		}
	}

	/// <summary>
	/// Popup describing one item. For a type1 11 item it shows one clone per contained reward, and
	/// clicking a clone switches the description to it.
	/// </summary>
	public sealed class UIItemInfo : WndBase
	{
		private GameObject _itemgb;
		private GameObject _bgObj;
		private GameObject _btnCancel;

		private UILabel _labeldes;
		private UILabel _title;

		/// <summary>
		/// Parallel lists: clone i shows the item whose id string is _listItemID[i].
		/// </summary>
		private List<string> _listItemID = new List<string>();
		private List<GameObject> _listItem = new List<GameObject>();

		public UIItemInfo( ProcBase proc ) : base(proc)
		{
			_prefabName = "UI_ShoppingHehp";
			_pixelPerfect = false;
		}
		/// <summary>
		/// _itemgb is only a template. It is hidden here and shown just while SetItem clones it.
		/// </summary>
		protected override void V_Create()
		{
			_itemgb = _panelTransform.Find("Main/Item_icon").gameObject;
			_itemgb.SetActive(false);

			_bgObj = _panelTransform.Find("BGSprite").gameObject;
			_btnCancel = _panelTransform.Find("Main/2btn/Button_no").gameObject;
			_labeldes = _panelTransform.Find("Main/Label_content").GetComponent<UILabel>();
			_title = _panelTransform.Find("Main/Label_title").GetComponent<UILabel>();

			visible = false;
		}

		protected override void V_ProcessLabel()
		{
			SetDescription("0");
		}
		/// <summary>
		/// Hiding destroys every clone and clears both lists, so the next SetItem starts empty.
		/// Showing rewinds and replays the panel's first tween.
		/// </summary>
		protected override void V_postVisible(bool isVisible)
		{
			if(!isVisible)
			{
				for (int i = 0; i < _listItem.Count; i++) {
					GameObject.Destroy(_listItem[i]);
				}
				_listItem.Clear();
				_listItemID.Clear();
			}
			else {
				UITweener tween;

				tween = _panelTransform.GetComponentInChildren<UITweener>();
				tween.ResetToBeginning();
				tween.PlayForward();
				return;
			}
		}

		/// <summary>
		/// Cancel hides the popup, and a click on a clone selects it. A press on the background
		/// hides it. Clicks and presses are both consumed, and any other event returns false.
		/// </summary>
		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			bool ret = false;
			if(e.eventType == NguiEventType.onClick)
			{
				if (e.fromGameObj.Equals(_btnCancel))
				{
					visible = false;
				}
				else
				{
					for (int i = 0; i < _listItem.Count;i++ )
					{
						if (e.fromGameObj.Equals(_listItem[i]))
						{
							SetDescription(_listItemID[i]);
						}
					}
				}
				ret = true;
			}
			else if(e.eventType == NguiEventType.onPress)
			{
				if(e.fromGameObj.Equals(_bgObj))
				{
					visible = false;
				}
				ret = true;
			}
			return ret;
		}
		/// <summary>
		/// uint.Parse throws FormatException on a non-numeric id. If no ItemTable row exists, the
		/// description is empty. A literal backslash-n in the help text becomes a real line break.
		/// </summary>
		private void SetDescription(string itemID)
		{
			string description = string.Empty;

			ItemRow item = TableManager.GetItem<ItemTable, ItemRow>(uint.Parse(itemID));
			if (item != null)
			{
				description = TableManager.getItemHelp((uint)item.id);
			}
			_labeldes.text = description.Replace("\\n", "\n");
			for (int i = 0; i < _listItem.Count; i++) 
			{
				// The selection mark is shown only when there is more than one clone, and only on
				// the clone whose id matches.
				_listItem [i].transform.Find ("Sprite_Selected").gameObject.SetActive(_listItem.Count > 1 && _listItemID[i].Equals(itemID));
			}
			_title.text = TableManager.getItemName(uint.Parse(itemID));
		}

		/// <summary>
		/// itemInfo is "itemId,count" with an optional trailing comma, which is removed. An empty
		/// input returns without changes. A type1 11 item expands into its drop entries, and any
		/// other item yields the single entry.
		/// </summary>
		public void SetItem(string itemInfo)
		{
            if (string.IsNullOrEmpty(itemInfo))
            {
                return;
            }

            int index = itemInfo.LastIndexOf(',');
            if (index == itemInfo.Length - 1)
            {
                itemInfo = itemInfo.Remove(index, 1);
            }
            if (string.IsNullOrEmpty(itemInfo))
            {
                return;
            }

            // The template is active while cloned, so the clones come out active. It is hidden
            // again at the end.
            _itemgb.SetActive(true);

            int itemId = Convert.ToInt32(itemInfo.Split(',')[0]);

            ItemRow item = TableManager.GetItem<ItemTable, ItemRow>((uint)itemId);

            string[] rewardList;

            if (item.type1 == 11)
            {
                DropItemRow dirow = TableManager.GetItem<DropItemTable, DropItemRow>((uint)item.param1);
                rewardList = dirow.GetRewardStr().Split('_');
            }
            else
            {
                rewardList = itemInfo.Split('_');
            }

            // Clones are appended, one per reward entry. Entry i is then read as "id,count" for
            // clone i.
            _listItem.AddRange(ToolsHelp.CloneGameObject(_itemgb, rewardList.Length));

            string[] itemDetail = null;
            for (int i = 0; i < _listItem.Count; i++)
            {
                itemDetail = ToolsHelp.StringToStrArry(rewardList[i], ',');
                ItemRow row = TableManager.GetItem<ItemTable, ItemRow>(uint.Parse(itemDetail[0]));
                if (row == null)
                {
                    continue;
                }

                Transform t = _listItem[i].transform;

                t.Find("Label_count").GetComponent<UILabel>().text = "x" + itemDetail[1];
                t.Find("Sprite_Selected").gameObject.SetActive(false);
                t.Find("Puzzle").gameObject.SetActive(row.IsChip(57344));
                if (row.IsChip(57344))
                {
                    t.Find("Puzzle/Sprite (puzzle)").GetComponent<UISprite>().color = PlayerData.instance.equipMgr.getEquipColorByItemID(row.id);
                }
                t.Find("Sprite_star").gameObject.SetActive(true);
                t.Find("Sprite_star").GetComponent<UISprite>().spriteName = string.Format("star{0}", row.iStarNumber);
                IconLoader.Instance.loadIcon(TableManager.getItemIcon((uint)row.id), _listItem[i].transform.Find("Icon").GetComponent<UITexture>()); ;
                t.Find("Sprite (Shared_playerframe)").GetComponent<UISprite>().color = PlayerData.instance.equipMgr.getEquipColorByItemID(row.id);
                // Clones that do not already carry UjAddon_ForwardEvents get one pointing at this
                // panel with onClick enabled.
                if (_listItem[i].GetComponent<UjAddon_ForwardEvents>() == null)
                {
                    UjAddon_ForwardEvents temp = _listItem[i].AddComponent<UjAddon_ForwardEvents>();
                    temp.panelGameobj = _panelGameObj;
                    temp.onClick = true;
                }

                _listItemID.Add(itemDetail[0]);
            }

            // The first recorded id is selected so the popup opens on a description.
            SetDescription(_listItemID[0]);
            _itemgb.SetActive(false);
		}
	}
	#endregion

	#region LinkProcView

	/// <summary>
	/// Header window: the player's own name, score, rank and reward tier, plus world, friend and
	/// war tabs, and a detail panel that pages through another player's five decks.
	/// </summary>
	public class UIRank : WndBase
	{
		private GameObject _rewordObj;
		private GameObject _maskObj;

		private UILabel _myNameLabel;
		private UILabel _myPointLabel;
		private UILabel _myRankLabel;
		private UILabel _nextPointLabel;

		private UITexture _rewardIcon;
		private GameObject _rewardBtn;

		private GameObject _wolrdRankBtn;
		private GameObject _friendRankBtn;

		/// <summary>
		/// Also collected in _warRankBtn in this order, so the list index 0 to 2 is the value
		/// stored in rankingMgr.warIndex.
		/// </summary>
		private GameObject _warFirstRankBtn;
		private GameObject _warSecondRankBtn;
		private GameObject _warThirdRankBtn;

		private UIToggle _worldToggle;
		private UIToggle _friendToggle;

		private UIToggle _warFirstToggle;
		private UIToggle _warSecondToggle;
		private UIToggle _warThirdToggle;

		#region ----------玩家详情----------
		
		private GameObject _detailPanel;
		private GameObject _leftBtn;
  		private GameObject _rightBtn;
  		private GameObject _leaveBtn;

  		private UILabel _orderLabel;
		private UILabel _nameLabel;
		private UILabel _teamLevelLabel;
		private UILabel _uidLabel;

		/// <summary>
		/// Deck index 0 to 4 shown in the detail panel. The arrow buttons wrap it around.
		/// </summary>
		public int _curTeam;
		private int preTeam;
		private int nextTeam;

		/// <summary>
		/// Remember the open detail so the arrow buttons and hero taps can redraw it.
		/// closeDetailPanel resets them.
		/// </summary>
		private string _targetPid;
		private string _nickname;
		private int _level;
		private int _type;

		private List<GameObject> _heroView = new List<GameObject>();
		private List<GameObject> _warRankBtn = new List<GameObject>();

		/// <summary>
		/// Five deck indicators and four card views, matching the PC[5, 4] deck arrays in the
		/// cache.
		/// </summary>
		private UISprite[] _teamBubble = new UISprite[5];
		private HeroListItem [] deckCard = new HeroListItem[4];

		#endregion

		#region Cache

		private string _strPoint = string.Empty;
		private string _strRank = string.Empty;
		/// <summary>
		/// "itemId,count" of the player's current tier, or empty when no tier matches. It is passed
		/// to UIItemInfo.SetItem, which returns early on an empty string.
		/// </summary>
		private string rewardItemInfo = string.Empty;

		#endregion
		public UIRank (ProcBase proc) : base(proc)
		{
			_prefabName = "UIRank";
			_pixelPerfect = false;
		}
		/// <summary>
		/// All tab buttons start hidden. updateInfo activates the three war tabs only for the war
		/// ranking.
		/// </summary>
		protected override void V_Create ()
		{
			_rewordObj = _panelTransform.Find("Child/Reward").gameObject;
			_maskObj = _panelTransform.Find("Child/Mask").gameObject;
			
			_myNameLabel = _panelTransform.Find("Child/Name/Label_Name").GetComponent<UILabel>();
			_myPointLabel = _panelTransform.Find("Child/Name/Label_Point").GetComponent<UILabel>();
			_myRankLabel = _panelTransform.Find("Child/Name/Label_Rank").GetComponent<UILabel>();
			_nextPointLabel = _panelTransform.Find("Child/Reward/nextPointLabel").GetComponent<UILabel>();

			_rewardIcon = _panelTransform.Find("Child/Reward/Texture").GetComponent<UITexture>();
			_rewardBtn = _panelTransform.Find("Child/Button").gameObject;

			_wolrdRankBtn = _panelTransform.Find("Toggle_World").gameObject;
			_friendRankBtn = _panelTransform.Find("Toggle_Friend").gameObject;

			_warFirstRankBtn = _panelTransform.Find("CriticalityWar/Toggle_1st").gameObject;
			_warSecondRankBtn = _panelTransform.Find("CriticalityWar/Toggle_2nd").gameObject;
			_warThirdRankBtn = _panelTransform.Find("CriticalityWar/Toggle_3rd").gameObject;

			_warRankBtn.Add (_warFirstRankBtn);
			_warRankBtn.Add (_warSecondRankBtn);
			_warRankBtn.Add (_warThirdRankBtn);

			_wolrdRankBtn.SetActive(false);
			_friendRankBtn.SetActive(false);
			_panelTransform.Find ("CriticalityWar").gameObject.SetActive(true);
			_warFirstRankBtn.SetActive(false);
			_warSecondRankBtn.SetActive(false);
			_warThirdRankBtn.SetActive(false);

			_worldToggle = _panelTransform.Find("Toggle_World").GetComponent<UIToggle>();
			_friendToggle = _panelTransform.Find("Toggle_Friend").GetComponent<UIToggle>();

			_warFirstToggle = _panelTransform.Find("CriticalityWar/Toggle_1st").GetComponent<UIToggle>();
			_warSecondToggle = _panelTransform.Find("CriticalityWar/Toggle_2nd").GetComponent<UIToggle>();
			_warThirdToggle = _panelTransform.Find("CriticalityWar/Toggle_3rd").GetComponent<UIToggle>();

			
			// detailPanel
			_detailPanel = _panelTransform.Find("PlayerInfo").gameObject;
			_leftBtn = _panelTransform.Find("PlayerInfo/Button_Left").gameObject;
			_rightBtn = _panelTransform.Find("PlayerInfo/Button_Right").gameObject;
			_leaveBtn = _panelTransform.Find("PlayerInfo/Sprite (Information2)").gameObject;
			// HeroView1 to HeroView4 are stored at indices 0 to 3, the same slot index the cache's
			// second dimension uses.
			for(int i = 1; i < 5; i++)
			{
				_heroView.Add(_panelTransform.Find(string.Format("PlayerInfo/HeroView{0}", i)).gameObject);
			}
			_orderLabel = _panelTransform.Find("PlayerInfo/Label_Team").GetComponent<UILabel>();
			_nameLabel = _panelTransform.Find("PlayerInfo/Label/Name").GetComponent<UILabel>();
			_teamLevelLabel = _panelTransform.Find("PlayerInfo/Label/TeamLv").GetComponent<UILabel>();
			_uidLabel = _panelTransform.Find("PlayerInfo/Label/UID").GetComponent<UILabel>();


			for(int i = 0; i < 5; i++)
			{
				_teamBubble[i] = _panelTransform.Find("PlayerInfo/TeamPoint/Team"+(i+1)+"/Checkmark").GetComponent<UISprite>();
			}
			for(int i = 0; i < 4; i++)
			{
				deckCard[i] = _panelTransform.Find("PlayerInfo/HeroView"+(i+1)).GetComponent<HeroListItem>();
			}

			// Needed for the reward button and for writing the list's _curToggle in updateInfo.
			_procRanking = proc as ProcRanking;
		}

		ProcRanking _procRanking;
		protected override void V_postVisible (bool isVisible)
		{
		}
		protected override void V_ProcessLabel ()
		{
			_strPoint = TableManager.GetString(417);
			_strRank = TableManager.GetString(418);
			
			SetUILabel("Child/Button/Label", TableManager.GetString(415));
			SetUILabel("Child/Reward/Label", TableManager.GetString(416));
			SetUILabel("Label", TableManager.GetString(493));
			SetUILabel("Title/Label_title", TableManager.GetString(403));
			SetUILabel("Child/Mask/Label", TableManager.GetString(497));
		}

		/// <summary>
		/// Dispatches clicks on the reward button, the tabs, the reward icon, the detail panel
		/// controls and the war tabs. It always returns true.
		/// </summary>
		protected override bool V_OnNguiWndEvent (aNguiEvent e)
		{
			bool ret = true;

			if(e.eventType == NguiEventType.onClick)
			{
				if(e.fromGameObj.Equals(_rewardBtn))
				{
					_procRanking.showRankingRewardList();
				}
				else if(e.fromGameObj.Equals(_wolrdRankBtn))
				{
					_worldToggle.value = true;
					updateInfo();
				}
				else if(e.fromGameObj.Equals(_friendRankBtn))
				{
					_friendToggle.value = true;
					updateInfo();
				}
				else if(e.fromGameObj.Equals(_rewardIcon.gameObject))
				{
					proc.GetWndClass<UIItemInfo>(DefWndNameID.UI_RANK_REWARDLIST_ITEMINFO).SetItem(rewardItemInfo);
					proc.GetWndClass<UIItemInfo>(DefWndNameID.UI_RANK_REWARDLIST_ITEMINFO).forceVisible = true;
				}
				#region ----------详情----------
				else if(e.fromGameObj.Equals(_leaveBtn))
				{
					closeDetailPanel();
				}
				else if(e.fromGameObj.Equals(_rightBtn))
				{
					// The right arrow wraps from deck 4 back to 0. The left arrow wraps from 0 to
					// 4. Both redraw from the cached decks.
					if(_curTeam >= 4)
					{
						_curTeam = 0;
						initDetailDeckInfo(_targetPid, _nickname, _level, _type, _curTeam);
					}
					else
					{
						_curTeam += 1;
						initDetailDeckInfo(_targetPid, _nickname, _level, _type, _curTeam);
					}
				}
				else if(e.fromGameObj.Equals(_leftBtn))
				{
					if(_curTeam <= 0)
					{
						_curTeam = 5 - 1;
						initDetailDeckInfo(_targetPid, _nickname, _level, _type, _curTeam);
					}
					else
					{
						_curTeam -= 1;
						initDetailDeckInfo(_targetPid, _nickname, _level, _type, _curTeam);
					}
				}
				else if(_heroView.Contains(e.fromGameObj))
				{
					// The tapped card's slot index selects the PC shown by showHeroInfo.
					int index = _heroView.IndexOf(e.fromGameObj);
					showHeroInfo(_targetPid, _type, _curTeam, index);
				}
				#endregion
				else if(_warRankBtn.Contains(e.fromGameObj))
				{
					// Tapping the war tab already selected does nothing. Outside war time a
					// message box is shown and the selection is kept. Otherwise the index is
					// stored and an update is requested, and ON_UPDATE_RANKING_REPLY refreshes the
					// screen.
					int index = _warRankBtn.IndexOf(e.fromGameObj);
					if((index != PlayerData.instance.rankingMgr.warIndex))
					{
						if(!PlayerData.instance.warMgr.isWarTime())
						{
							MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(2625));
							return true;
						}
						int warId = PlayerData.instance.warMgr.getDailyWarIDbyIndex (index);
						PlayerData.instance.rankingMgr.warIndex = index;
						MainBaseBehaviour.procMgr.showWaiting(true);
                        NetRequest.instance.requestUpdateWarRanking(warId, PlayerData.instance.rankingMgr.warTeamID);
						PlayerData.instance.rankingMgr.setUpdateFlag(RankingData.TYPE_CRITICALITY_WAR_POINT, false);
					}
				}
			}
			return ret;
		}
		/// <summary>
		/// Boss, PvP and league always use fixed PointBonusTable rows 1, 2 and 7 here, without the
		/// activity lookup the reward list does. If no row is found, a message box appears and the
		/// toggle mode is left unchanged.
		/// </summary>
		public void updateInfo()
		{
			int rankingType = PlayerData.instance.rankingMgr.currType;
			PointBonusRow pointBonusRow = null;

			switch(rankingType)
			{
				case RankingData.TYPE_BOSS_POINT:
					SetUILabel("Title/Label_title", TableManager.GetString(2006));
					pointBonusRow = TableManager.GetItem<PointBonusTable, PointBonusRow>(1);
					break;
				case RankingData.TYPE_PVP_POINT:
					SetUILabel("Title/Label_title", TableManager.GetString(2007));
					pointBonusRow = TableManager.GetItem<PointBonusTable, PointBonusRow>(2);
					break;
				case RankingData.TYPE_NORMAL_ACTIVITY_POINT:
					SetUILabel("Title/Label_title", TableManager.GetString(2008));
					int activityId = PlayerData.instance.rankingMgr.getParam(rankingType);

					ActivityRow activityRow = TableManager.GetItem<ActivityTable, ActivityRow>((uint)activityId);
					if(activityRow != null)
					{
						pointBonusRow = TableManager.GetItem<PointBonusTable, PointBonusRow>((uint)activityRow.pointBonusID);
					}
					break;
				case RankingData.TYPE_LEAGUE_POINT:
					SetUILabel("Title/Label_title", TableManager.GetString(2038));

					pointBonusRow = TableManager.GetItem<PointBonusTable, PointBonusRow>(7);
					break;
				case RankingData.TYPE_CRITICALITY_WAR_POINT:
					_warFirstRankBtn.SetActive(true);
					_warSecondRankBtn.SetActive(true);
					_warThirdRankBtn.SetActive(true);
					SetUILabel("Title/Label_title", TableManager.GetString(2616));
					int warIndex = PlayerData.instance.rankingMgr.warIndex;
					int warId = PlayerData.instance.warMgr.getDailyWarIDbyIndex (warIndex);
					ActivityRow warActivityRow = TableManager.GetItem<ActivityTable, ActivityRow>((uint)warId);
					pointBonusRow = TableManager.GetItem<PointBonusTable, PointBonusRow> ((uint)warActivityRow.pointBonusID);
					break;
			}

			if(pointBonusRow == null)
			{
				MainBaseBehaviour.procMgr.showMsgBox(string.Empty, "ranking type is error:" + rankingType);
				return;
			}

			_myNameLabel.text = PlayerData.instance.nickname;
			_myPointLabel.text = string.Format(_strPoint, PlayerData.instance.rankingMgr.getMySore(rankingType));

			// An order of 0 or below is shown with string 497 instead of a formatted rank.
			int myOreder = PlayerData.instance.rankingMgr.getMyOrder(rankingType);
			if(myOreder <= 0)
			{
				_myRankLabel.text = TableManager.GetString(497);
			}
			else
			{
				_myRankLabel.text = string.Format(_strRank, myOreder);
			}

			bool isMyOrderInsideList = false;
			ArgumentData argumentDataMatch = null;

			#region 奖励区
			int rankingBonusCount = pointBonusRow.rankingBonusList.Count;
			// The first tier whose ID to Params[0] range contains the order wins. For tiers (1,1),
			// (2,3) and (4,10), order 3 picks the second tier and shows format(482, 2) + "-" +
			// format(482, 3).
			for (int index = 0; index < rankingBonusCount; ++index)
			{
				argumentDataMatch = pointBonusRow.rankingBonusList[index];
				if(myOreder >= argumentDataMatch.ID && myOreder <= (int)argumentDataMatch.Params[0])
				{
					if(argumentDataMatch.ID == (int)argumentDataMatch.Params[0])
					{
						_nextPointLabel.text = string.Format(TableManager.GetString(482), argumentDataMatch.ID);
					}
					else
					{
						_nextPointLabel.text = string.Format(TableManager.GetString(482), argumentDataMatch.ID) + "-" 
											+ string.Format(TableManager.GetString(482), (int)argumentDataMatch.Params[0]);
					}

					_rewardIcon.enabled = true;
					IconLoader.Instance.loadIcon(TableManager.getItemIcon((uint)(int)argumentDataMatch.Params[1]), _rewardIcon);
					SetUILabel("Child/Reward/Label_Num", "x" + argumentDataMatch.Params[2]);
					rewardItemInfo = string.Format("{0},{1}", (int)argumentDataMatch.Params[1], (int)argumentDataMatch.Params[2]);

					isMyOrderInsideList = true;
					break;
				}
			}

			// With no matching tier the reward block is hidden, the mask is shown and
			// rewardItemInfo is cleared, so the reward icon opens nothing.
			if(!isMyOrderInsideList)
			{
				_rewordObj.SetActive(false);
				_maskObj.SetActive(true);
				rewardItemInfo = string.Empty;
			}
			else
			{
				_rewordObj.SetActive(true);
				_maskObj.SetActive(false);
			}
			#endregion

			// Copies the active toggle into the list window. If neither toggle is on, the previous
			// mode is kept.
			if(_worldToggle.value)
			{
				_procRanking._uiRankList._curToggle = ProcRanking.TOGGLE_TYPE_WORLD;
			}
			else if(_friendToggle.value)
			{
				_procRanking._uiRankList._curToggle = ProcRanking.TOGGLE_TYPE_FRIEND;
			}
		}
		#region ----------详情----------
		/// <summary>
		/// Reads the cache with the indexer, so an entry for the type-prefixed key must already
		/// exist. Both callers reach it after a cache hit or a detail reply. targetDeck must be 0
		/// to 4. Empty slots show Label_none and hide the card parts.
		/// </summary>
		public void initDetailDeckInfo(string targetPid, string nickName, int level, int type, int targetDeck = 0)
		{
			string pid = string.Empty;
			PC[,] PCList = new PC[5, 4];

			_targetPid = targetPid;
			_nickname = nickName;
			_level = level;
			_type = type;

            switch (type)
            {
                case RankingData.TYPE_BOSS_POINT:
                    pid = RankingData.TYPE_BOSS_POINT + targetPid;
                    break;
                case RankingData.TYPE_PVP_POINT:
                    pid = RankingData.TYPE_PVP_POINT + targetPid;
                    break;
                case RankingData.TYPE_LEAGUE_POINT:
                    pid = RankingData.TYPE_LEAGUE_POINT + targetPid;
                    break;
                case RankingData.TYPE_NORMAL_ACTIVITY_POINT:
                    pid = RankingData.TYPE_NORMAL_ACTIVITY_POINT + targetPid;
                    break;
                case RankingData.TYPE_CRITICALITY_WAR_POINT:
                    pid = RankingData.TYPE_CRITICALITY_WAR_POINT + targetPid;
                    break;
            }

			PCList = PlayerData.instance.rankingMgr.detailDeckCache[pid];

			#region 卡
			for(int i = 0; i < 4; i++)
			{
				if(PCList[targetDeck, i] != null)
				{
					deckCard[i].setLevel(PCList[targetDeck, i]);
					deckCard[i].levelLabel.enabled = true;

					deckCard[i].checkNumObj.SetActive(false);
					deckCard[i].isSelecting = false;
					deckCard[i].gameObject.transform.Find("Label_none").GetComponent<UILabel>().enabled = false;

					deckCard[i].iconProperty.enabled = true;
					deckCard[i].starBG.enabled = true;
					deckCard[i].jobSprite.enabled = true;
					deckCard[i].icon.enabled = true;
    				deckCard[i].upgradeLabel.enabled = PCList[targetDeck, i].chaData.upgradeCount > 1;

					deckCard[i].iconProperty.spriteName = "Property_" + PCList[targetDeck, i].force;
					deckCard[i].starBG.spriteName = "star" + PCList[targetDeck, i].chaData.starNumber;
					deckCard[i].jobSprite.spriteName = "profession_" + PCList[targetDeck, i].chaData.classID;
					// An upgrade count of 1 or less shows nothing. A count of 3 shows "+2".
					deckCard[i].upgradeLabel.text =PCList[targetDeck, i].chaData.upgradeCount <= 1 ? string.Empty : "+" + (PCList[targetDeck, i].chaData.upgradeCount - 1);
					IconLoader.Instance.loadIcon(PCList[targetDeck, i].faceIcon, deckCard[i].icon);
				}
				else
				{
					deckCard[i].levelLabel.enabled = false;

					deckCard[i].checkNumObj.SetActive(false);
					deckCard[i].isSelecting = false;
					deckCard[i].gameObject.transform.Find("Label_none").GetComponent<UILabel>().enabled = true;

					deckCard[i].iconProperty.enabled = false;
					deckCard[i].starBG.enabled = false;
					deckCard[i].jobSprite.enabled = false;
					deckCard[i].icon.enabled = false;
    				deckCard[i].upgradeLabel.enabled = false;
				}
			}
			#endregion
			#region 颗粒区域
			for(int i = 0; i < 5; i++)
			{
				// Only the indicator of the shown deck is enabled.
				_teamBubble[i].enabled = i == targetDeck;
			}
			#endregion
			// Deck index 0 is displayed as 1, using string 444 as the format.
			_orderLabel.text = string.Format(TableManager.GetString(444), targetDeck + 1);
			_nameLabel.text = nickName;
			_teamLevelLabel.text = string.Format(TableManager.GetString(2013), level);
			_uidLabel.text = TableManager.GetString(27) + targetPid;
			_detailPanel.SetActive(true);
		}
		/// <summary>
		/// Resets the stored detail target and deck index, then hides the panel.
		/// </summary>
		public void closeDetailPanel()
		{
			_targetPid = string.Empty;
			_nickname = string.Empty;
			_level = 0;
			_type = 0;
			_curTeam = 0;

			_detailPanel.SetActive(false);
		}
		/// <summary>
		/// Builds the same type-prefixed cache key as initDetailDeckInfo and hands that deck slot's
		/// PC, which may be null, to showPressInfo.
		/// </summary>
		private void showHeroInfo(string targetPid, int type, int deck, int index)
		{
			string pid = string.Empty;
			PC[,] PCList = new PC[5, 4];
			_targetPid = targetPid;
			_type = type;

            switch (type)
            {
                case RankingData.TYPE_BOSS_POINT:
                    pid = RankingData.TYPE_BOSS_POINT + targetPid;
                    break;
                case RankingData.TYPE_PVP_POINT:
                    pid = RankingData.TYPE_PVP_POINT + targetPid;
                    break;
                case RankingData.TYPE_LEAGUE_POINT:
                    pid = RankingData.TYPE_LEAGUE_POINT + targetPid;
                    break;
                case RankingData.TYPE_NORMAL_ACTIVITY_POINT:
                    pid = RankingData.TYPE_NORMAL_ACTIVITY_POINT + targetPid;
                    break;
                case RankingData.TYPE_CRITICALITY_WAR_POINT:
                    pid = RankingData.TYPE_CRITICALITY_WAR_POINT + targetPid;
                    break;
            }


			PCList = PlayerData.instance.rankingMgr.detailDeckCache[pid];
			MainBaseBehaviour.procMgr.showPressInfo(PCList[deck, index]);
		}
		#endregion
	}

	#endregion
}
