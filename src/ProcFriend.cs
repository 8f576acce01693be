/*
 * Runs the game's friend screen. ProcFriend registers eight windows, listens for friend-related
 * server replies and switches between four tabs: friend list, received invites, player search and
 * social-network invites. Each tab is shown by one nested window, while a shared base window holds
 * the tab toggles, the friend counter and the send-all-gifts button. Most clicks send a NetRequest
 * and show a waiting overlay; the matching reply arrives in V_onNetReplySubjectNotify, which hides
 * the overlay and has the windows rebuild their scroll lists from PlayerData's friend and invite
 * managers. Gift sending and deletions also update PlayerData locally as the request goes out, so
 * buttons, counts and list order change without waiting for a reply.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Mars;
using EldaTor;

using System.Text.RegularExpressions;

public class ProcFriend : ProcBase
{
	/// <summary>
	/// Tab ids passed to changeTab. UIFriendBase.changeTab and UIFriendBase's click handler use the
	/// same values as bare literals 0 to 3, so the two sets must stay in step.
	/// </summary>
	const int TAB_TYPE_FRIEND = 0;
	const int TAB_TYPE_INVITE = 1;
	const int TAB_TYPE_SEARCH = 2;
	const int TAB_TYPE_RECOMMEND = 3;

	/// <summary>
	/// Window instances are created in V_Proc_Create and nulled in V_Proc_Destroy. The nested
	/// windows reach them through their ProcFriend reference; UIRecommend, for example, uses
	/// _uiLineAPI and _uiFriendBase directly.
	/// </summary>
	UIFriendBase	_uiFriendBase		= null;
	UIFriendBG		_uiFriendBG			= null;
	UIFriendList	_uiFreindList		= null;
	UIInvite		_uiInvite			= null;
	UISearch		_uiSearch			= null;
	UISearchMsg		_uiSearchMsg		= null;
	UIRecommend		_uiRecommend		= null;
    UILineAPI       _uiLineAPI          = null;

	/// <summary>
	/// Tab last applied by changeTab. The value -1 means none, so the first changeTab call can
	/// never be skipped by its same-tab check.
	/// </summary>
	int				_currTabType		= -1;


    public ProcFriend():base()
	{
	}


	// =================================
	// 繼承使用的函式 : 

	//===================
	protected override void V_Proc_Create()
	{
		// bEnableAddWnd is raised only around the AddWnd calls below and lowered right after the
		// last one.
		bEnableAddWnd = true;
		_uiFriendBase	= new UIFriendBase(this);
		AddWnd(DefWndNameID.UI_FRIEND_BASE, _uiFriendBase);

		_uiFriendBG		= new UIFriendBG(this);
		AddWnd(DefWndNameID.UI_FRIEND_BG, _uiFriendBG);

		_uiFreindList	= new UIFriendList(this);
		AddWnd(DefWndNameID.UI_FRIEND_LIST, _uiFreindList);

		_uiInvite		= new UIInvite(this);
		AddWnd(DefWndNameID.UI_FRIEND_INVITE, _uiInvite);

		_uiSearch		= new UISearch(this);
		AddWnd(DefWndNameID.UI_FRIEND_SEARCH, _uiSearch);

		_uiSearchMsg	= new UISearchMsg(this);
		AddWnd(DefWndNameID.UI_FRIEND_SEARCH_MSG, _uiSearchMsg);

		_uiRecommend	= new UIRecommend(this);
		AddWnd(DefWndNameID.UI_RECOMMEND, _uiRecommend);

        _uiLineAPI      = new UILineAPI(this);
        AddWnd(DefWndNameID.UILINEAPI_WND, _uiLineAPI);

		bEnableAddWnd = false;
	}

	//===================
	protected override void V_Create_End()
	{
		// Only the friend list starts visible; the changeTab call below then checks the matching
		// toggle and shows the send-all button.
		_uiFreindList.visible		= true;
		_uiInvite.visible			= false;
		_uiSearch.visible			= false;
		_uiSearchMsg.visible		= false;
		_uiRecommend.visible		= false;
		_uiLineAPI.visible			= false;

		// Subscribes to each server reply this screen reacts to. These replies come back as
		// eSubjectKind values in V_onNetReplySubjectNotify.
		attachNetReplyObserver( NetReplyCollect.GetReplySubject(eNetCmd.NC_FRIEND_LIST_REPLY).observer );			//好友名單
		attachNetReplyObserver( NetReplyCollect.GetReplySubject(eNetCmd.NC_ADD_FRIEND_REPLY).observer );			//接受好友邀請
		attachNetReplyObserver( NetReplyCollect.GetReplySubject(eNetCmd.NC_SEARCH_FRIEND_REPLY).observer );			//搜尋好友成功
		attachNetReplyObserver( NetReplyCollect.GetReplySubject(eNetCmd.NC_SEARCH_FRIEND_FAIL_REPLY).observer );	//搜尋好友失敗
		attachNetReplyObserver( NetReplyCollect.GetReplySubject(eNetCmd.NC_INVITE_LIST_REPLY).observer );			//邀請名單
		attachNetReplyObserver( NetReplyCollect.GetReplySubject(eNetCmd.NC_READ_INVITE_REPLY).observer );			//接受好友邀請
		attachNetReplyObserver( NetReplyCollect.GetReplySubject(eNetCmd.NC_RECOMMEND_REPLY).observer );
		attachNetReplyObserver( NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_DATA_REPLY).observer );			//好友名單
		attachNetReplyObserver( NetReplyCollect.GetReplySubject(eNetCmd.NC_INVITE_SOCIAL_REPLY).observer );


		// Runs before the optional list request, so the friend tab appears at once with cached
		// data; the ON_UPDATE_FRIEND_REPLY branch redraws it when fresh data arrives.
		changeTab(TAB_TYPE_FRIEND);

		//要求更新好友名單
		if( PlayerData.instance.friendMgr.updateFlag == true )
		{
			// The flag is cleared before the request, so reopening the screen or pressing a tab
			// sends no second request until the flag is set true again.
			PlayerData.instance.friendMgr.updateFlag = false;
			NetRequest.instance.requestCommand(CommandType.GET_FRIEND_LIST, 0, true);	//好友名單
			MainBaseBehaviour.procMgr.showWaiting(true);
		}
	}

	//===================
	protected override void V_Proc_Destroy()
	{
		// Releases the observer links before the window references are dropped.
		ObserverLinker_Destroy();

		_uiFriendBase = null;
		_uiFriendBG = null;
		_uiFreindList = null;
		_uiInvite = null;
		_uiSearch = null;
		_uiSearchMsg = null;
		_uiRecommend = null;
        _uiLineAPI = null;
		// Reset so that the next V_Create_End's changeTab(TAB_TYPE_FRIEND) is not ignored as a
		// same-tab call.
		_currTabType = -1;
	}


	//===================
	protected override void V_onNetReplySubjectNotify(Subject suject, eSubjectKind notifyKind, ArrayList args)
	{
		// Maps each reply kind to a UI refresh. Most branches hide the waiting overlay that the
		// matching request showed; the two search replies leave that to UISearchMsg, whose show
		// methods hide it.
		eSubjectKind kind = notifyKind;
		switch( kind )
		{
			// Reply to GET_FRIEND_LIST. When the friend toggle had to request the list first, its
			// tab switch happens here rather than in the click handler.
			case eSubjectKind.ON_UPDATE_FRIEND_REPLY://更新好友列表
				MainBaseBehaviour.procMgr.showWaiting(false);
				changeTab(TAB_TYPE_FRIEND);
				//重新整理好友人數欄位
				updateCount();
				updateSendAllBtn();
				//scrollview重整列表
				_uiFreindList.UpdateListAll();
				break;

			// Result of adding a friend. Only the list on the current tab is rebuilt here; each
			// list also rebuilds itself in V_postVisible when it is next shown.
			case eSubjectKind.ON_ADD_FRIEND_REPLY://接受好友申請
				MainBaseBehaviour.procMgr.showWaiting(false);
				updateCount();
				updateSendAllBtn();
				if(_currTabType == TAB_TYPE_FRIEND)
				{
					_uiFreindList.UpdateListAll();
				}
				else if(_currTabType == TAB_TYPE_INVITE)
				{
					_uiInvite.UpdateListAll();
				}
				break;

			// Reply to GET_INVITE_LIST, sent by the invite toggle. The tab switch waits for it, so
			// the invite list is drawn from fresh data.
			case eSubjectKind.ON_UPDATE_INVITE_REPLY:	//取得邀請名單
				MainBaseBehaviour.procMgr.showWaiting(false);
				changeTab(TAB_TYPE_INVITE);
				updateCount();
				updateSendAllBtn();
				_uiInvite.UpdateListAll();
				break;

			// Reply to READ_INVITE, which UIInvite sends when the player accepts an invite.
			// Counts, the send-all button and the invite list are redrawn from the managers.
			case eSubjectKind.ON_READ_INVITE_REPLY:

				MainBaseBehaviour.procMgr.showWaiting(false);
				updateCount();
				updateSendAllBtn();
				_uiInvite.UpdateListAll();
				break;

			case eSubjectKind.ON_SEARCH_FRIEND_REPLY://搜尋好友成功
				_uiSearchMsg.showWndSuccess();	
				break;

			case eSubjectKind.ON_SEARCH_FRIEND_FAIL_REPLY:
				_uiSearchMsg.showWndFail();
				break;

			// A message box appears only when PlayerData holds a non-empty recommender.
			case eSubjectKind.ON_RECOMMEND_REPLY:
				if (PlayerData.instance.recommender != string.Empty)
				    MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(762)); //已成為好友
				break;

			case eSubjectKind.ON_PRESENTEE_COUNT_REPLY:
				break;

			// Follows msgCallback's requestInviteSocial. Reward stamps depend on totalInviteCount
			// and the candidate list on canInvite, so both are redrawn before the overlay shown by
			// msgCallback is hidden.
			case eSubjectKind.ON_INVITE_SOCIAL_REPLY:
				_uiRecommend.updateSNSBonus();
				_uiRecommend.updateTrainCardList();
				MainBaseBehaviour.procMgr.showWaiting(false);
				break;
				
		}

	}

	// =================================
	// =================================
	// =================================

	//切換列表類型
	public void changeTab(int type, bool force = false)
	{
		// force re-applies the current tab even when it is unchanged; the native-invite path below
		// relies on it to put the toggles back.
		if(!force && _currTabType == type)
        {
            return;
        }

		// Each branch sets the base window's toggles and shows exactly one content window. A type
		// outside 0 to 3 changes nothing on screen but is still stored in _currTabType.
		switch(type)
		{
			case TAB_TYPE_FRIEND:
				_uiFriendBase.changeTab(type);
				_uiFreindList.visible	= true;
				_uiInvite.visible		= false;
				_uiSearch.visible		= false;
				_uiRecommend.visible	= false;
				// The send-all button is shown only on this tab, so its enabled state is
				// recomputed on entry.
				_uiFriendBase.updateSendBtn();
				break;

			case TAB_TYPE_INVITE:
				_uiFriendBase.changeTab(type);
				_uiFreindList.visible	= false;
				_uiInvite.visible		= true;
				_uiSearch.visible		= false;
				_uiRecommend.visible	= false;
				break;

			case TAB_TYPE_SEARCH:
				_uiFriendBase.changeTab(type);
				_uiFreindList.visible	= false;
				_uiInvite.visible		= false;
				_uiSearch.visible		= true;
				_uiRecommend.visible	= false;
				break;

			case TAB_TYPE_RECOMMEND:
				// With the native invite option, the recommend tab never opens. The platform
				// dialog is shown instead, and the previous tab is forced back so its toggle is
				// checked again. The early return leaves _currTabType on that previous tab.
				if(gDefines.fbNativeInvite)
				{
					FacebookFunctions.Instance.showAppInviteDialog();
					changeTab(_currTabType, true);
					return;
				}
				else
				{
					_uiFriendBase.changeTab(type);
					_uiFreindList.visible	= false;
					_uiInvite.visible		= false;
					_uiSearch.visible		= false;
					_uiRecommend.visible	= true;
				}
				break;
		}
		_currTabType = type;
	}

	//在ui_friend_base顯示時，算好友與邀請數量上修
	public void updateCount()
	{
		// These forwards let nested windows refresh the base window's counter, the send-all button
		// and the list's gift buttons through their ProcFriend reference.
		_uiFriendBase.updateCount();
	}
	public void updateSendAllBtn()
	{
		_uiFriendBase.updateSendBtn();
	}
	//ui_friend_list再開啟時，需要刷新ScrollView裡的每一個item
	public void updateScrollSendBtns()
	{
		_uiFreindList.updateListAllBtn();
	}

	//BackEnd傳來的時間格式解析
	string transLeftTime(uint destroyTime)
	{
		int second = TimeCounter.getServerTimeLeft((int) destroyTime);
		return ToolsHelp.convertTimeToStr((int)second);
	}
	
	private void SetSearchMsg(string inputString)
	{
		_uiSearchMsg._inputMsg = inputString;
	}

	// ================================
	// ================================
	internal class UIFriendBase: WndBase
	{
		/// <summary>
		/// Owning proc, cast from the constructor argument. It is used to call changeTab and the
		/// update forwards.
		/// </summary>
		private ProcFriend _procFriend;
		
		GameObject _friendBaseBtn   = null;
		GameObject _inviteListBtn   = null;
		GameObject _searchBtn       = null;
		GameObject _recommendBtn    = null;
		GameObject _sendAllObj	    = null;
        /// <summary>
        /// Badge child of the invite toggle, shown while inviteMgr holds at least one invite.
        /// </summary>
        GameObject _showObj         = null;
		
		UIToggle _friendToggle		= null;
		UIToggle _inviteToggle		= null;
		UIToggle _searchToggle		= null;
		UIToggle _recommendToggle	= null;
        UIButton _sendAllBtn        = null;
        

		public UIFriendBase( ProcBase proc ) : base(proc)	
		{
			_prefabName		= "UIFriends";
			_pixelPerfect	= false;
			_procFriend = proc as ProcFriend;
		}

		protected override void V_Create()
		{
			_friendBaseBtn	= _panelTransform.Find("Toggle_List").gameObject;
			_inviteListBtn	= _panelTransform.Find("Toggle_Invite").gameObject;
			_searchBtn		= _panelTransform.Find("Toggle_Search").gameObject;
            _sendAllObj     = _panelTransform.Find("Button_SendAll").gameObject;
            _showObj        = _inviteListBtn.transform.Find("Show").gameObject;

            // Only one of the two invite-code toggles stays active. LINE keeps the LINE one, and
            // every other platform keeps the Facebook one. The kept toggle becomes _recommendBtn,
            // which both the click handler and updateInviteBtn use.
            GameObject disableObj = null;
            if (UjApplicationSetting.SocialPlatform == SOCIAL_PLATFORM_TYPE.LINE)
            {
                _recommendBtn = _panelTransform.Find("Toggle_InviteCodeLINE").gameObject;
                disableObj = _panelTransform.Find("Toggle_InviteCodeFB").gameObject;
                disableObj.SetActive(false);
            }
            else if (UjApplicationSetting.SocialPlatform == SOCIAL_PLATFORM_TYPE.FACEBOOK)
            {
                _recommendBtn = _panelTransform.Find("Toggle_InviteCodeFB").gameObject;
                disableObj = _panelTransform.Find("Toggle_InviteCodeLINE").gameObject;
                disableObj.SetActive(false);
            }
            else
            {
                _recommendBtn   = _panelTransform.Find("Toggle_InviteCodeFB").gameObject;
                disableObj      = _panelTransform.Find("Toggle_InviteCodeLINE").gameObject;
                disableObj.SetActive(false);
            }
			

			_friendToggle		= _friendBaseBtn.GetComponent<UIToggle>();
			_inviteToggle		= _inviteListBtn.GetComponent<UIToggle>();
			_searchToggle		= _searchBtn.GetComponent<UIToggle>();
            _recommendToggle    = _recommendBtn.GetComponent<UIToggle>();
            _sendAllBtn         = _sendAllObj.GetComponent<UIButton>();

			// All toggles start cleared; ProcFriend.changeTab checks the right one when the proc
			// applies its first tab.
			_friendToggle.value		= false;
			_inviteToggle.value		= false;
			_searchToggle.value		= false;
			_recommendToggle.value	= false;
            _showObj.SetActive(false);
            updateInviteBtn();
            updateCount();
            updateSendBtn();
		}

		/// <summary>
		/// Returns true when the click hit one of this window's buttons, and false for any other
		/// object.
		/// </summary>
		protected override bool V_OnNguiWndEvent( aNguiEvent e )		
		{
			bool retBool = false;
			if( e.eventType == NguiEventType.onClick )
			{
				if(e.fromGameObj.Equals(_friendBaseBtn))
				{
					// In client testing no request is sent and the tab switches at once.
					if (Main.Instance.IsClientTesting)
                    {
						_procFriend.changeTab(0);
					}
					else
					{
						//要求更新好友名單
						if( PlayerData.instance.friendMgr.updateFlag == true )
						{
							// When the flag is set, the list is requested and the tab switch waits
							// for the ON_UPDATE_FRIEND_REPLY branch. Otherwise the cached list is
							// shown immediately.
							PlayerData.instance.friendMgr.updateFlag = false;
							NetRequest.instance.requestCommand(CommandType.GET_FRIEND_LIST, 0, true);	//好友名單
							MainBaseBehaviour.procMgr.showWaiting(true);
						}
						else
						{
							_procFriend.changeTab(0);
						}
					}
				}
				else if(e.fromGameObj.Equals(_inviteListBtn))
				{
					if(Main.Instance.IsClientTesting)
                    {
						_procFriend.changeTab(1);
					}
					else
					{
						//要求更新邀請名單
						if( PlayerData.instance.friendMgr.updateFlag == true )
						{
							// Shares updateFlag with the friend toggle, so whichever of the two is
							// pressed first after the flag is set consumes it. Here the switch
							// waits for ON_UPDATE_INVITE_REPLY.
							PlayerData.instance.friendMgr.updateFlag = false;
							NetRequest.instance.requestCommand(CommandType.GET_INVITE_LIST, 0, true);	//邀請名單
							MainBaseBehaviour.procMgr.showWaiting(true);
						}
						else
						{
							_procFriend.changeTab(1);
						}
					}
				}
				else if(e.fromGameObj.Equals(_searchBtn))
				{
					_procFriend.changeTab(2);
				}
				else if(e.fromGameObj.Equals(_recommendBtn))
				{
					_procFriend.changeTab(3);
				}
				else if(e.fromGameObj.Equals(_sendAllObj))
				{
					// Every friend already counts as gifted, so nothing is sent. The existing
					// comment explains why no local marking happens.
					if(PlayerData.instance.friendMgr.GetFriendCount() == PlayerData.instance.friendMgr.getSentGiftCount())
					{
						// server會回傳已經送過禮物錯誤碼20009
						// (所以不能在這裡做 PlayerData.instance.friendMgr.addSentGift)
						return true;
					}else{
						// Sends one request for all friends, then marks each still-unsent pid
						// locally so the buttons disable without waiting for the server. Example:
						// with 10 friends and 3 already sent, 7 pids are added, the sent count
						// reaches 10, and updateSendBtn disables the button.
						NetRequest.instance.requestSendAllGift();
						MainBaseBehaviour.procMgr.showMsgBox (string.Empty, TableManager.GetString(760));
						List<string> notSendGiftList = PlayerData.instance.friendMgr.getNotSendGiftList();
						int numCount = notSendGiftList.Count;
						for(int i = 0; i < numCount; i++)
						{
							PlayerData.instance.friendMgr.addSentGift(notSendGiftList[i]);
						}
						updateSendBtn();
						_procFriend.updateScrollSendBtns();
					}
				}else{
					return retBool;
				}
				retBool = true;
			}
			return retBool;
		}
		
		protected override void V_ProcessLabel()
		{
			SetUILabel("Title/Label"				, TableManager.GetString(703) );			//好友系統
			SetUILabel("Toggle_List/Label"			, TableManager.GetString(704) );			//好友名單
			SetUILabel("Toggle_Invite/Label"		, TableManager.GetString(705) );			//邀請名單
			SetUILabel("Toggle_Search/Label"		, TableManager.GetString(706) );			//搜尋名單
			SetUILabel("Toggle_InviteCodeFB/Label"	, TableManager.GetString(9315) );			//Facebook 好友
			SetUILabel("Toggle_InviteCodeLINE/Label", TableManager.GetString(9315) );			//Facebook 好友
			SetUILabel("Toggle_Gift/Label"			, TableManager.GetString(707) );			//禮物
			SetUILabel("Button_SendAll/Label"		, TableManager.GetString(743) );			//送出所有禮物
		}
		
		protected override void V_postVisible(bool isVisible)
		{
			if(isVisible)
			{
                updateInviteBtn();
			}
		}
		
		public void updateCount()	//在ui_friend_base顯示時，算好友與邀請數量上修
		{
			// The label is the localized prefix followed by count and limit: 12 friends with a
			// limit of 50 gives the prefix plus "12/50".
			int CountFriend = PlayerData.instance.friendMgr.GetFriendCount();
			int CountLimit = PlayerData.instance.friendLimit;
			SetUILabel("CountLabel/Label", string.Format("{0}{1}/{2}", TableManager.GetString(721) /*好友：*/, CountFriend, CountLimit ));

			if(PlayerData.instance.inviteMgr.GetInviteCount()>0)
			{
				_showObj.SetActive(true);
			}
			else
			{
				_showObj.SetActive(false);	
			}
		}

        public void updateSendBtn()// 拿來確認送出按鈕按領取礦物後還能否再按一次
		{
			// Disabled once the sent-gift count reaches the friend count. With 0 friends and 0
			// sent, 0 <= 0 holds, so the button is disabled as well.
			if(PlayerData.instance.friendMgr.GetFriendCount() <= PlayerData.instance.friendMgr.getSentGiftCount())
			{
				UIButtonExt.SetButton(_sendAllBtn, false);
			}
            else
			{
				UIButtonExt.SetButton(_sendAllBtn, true);
			}
		}

		/// <summary>
		/// Only the friend list tab (case 0) shows the send-all button.
		/// </summary>
		public void changeTab(int type)
		{
			switch(type)
			{
				case 0: //好友名單
					_friendToggle.value		= true;
					_inviteToggle.value		= false;
					_searchToggle.value		= false;
					_recommendToggle.value	= false;
					_sendAllObj.SetActive(true);
					break;
					
				case 1:	//邀請名單
					_friendToggle.value		= false;
					_inviteToggle.value		= true;
					_searchToggle.value		= false;
					_recommendToggle.value	= false;
					_sendAllObj.SetActive(false);
					break;
				
				case 2:	//搜尋好友
					_friendToggle.value		= false;
					_inviteToggle.value		= false;
					_searchToggle.value		= true;
					_recommendToggle.value	= false;
					_sendAllObj.SetActive(false);
					break;
					
				case 3: //好友推薦碼
					_friendToggle.value		= false;
					_inviteToggle.value		= false;
					_searchToggle.value		= false;
					_recommendToggle.value	= true;
					_sendAllObj.SetActive(false);
					break;
			}
		}

        /// <summary>
        /// UIRecommend hooks this to UILineAPI's agree callback when the account has no LINE
        /// binding; it starts the binding.
        /// </summary>
        public void CB_LineAPIAgreeLineLogin()
        {
            Debug.Log("[Line] Line Bind : CB_LineAPIAgreeLineLogin");
            LineFunctions.Instance.BindLine();
        }

        void updateInviteBtn()
        {
            // The invite-code toggle appears only once the player's level reaches a threshold from
            // formula row 441: param1 on LINE, param2 otherwise. Example: a threshold of 10 hides
            // the toggle at level 9 and shows it at level 10. This check runs on create and each
            // time the window becomes visible.
            if (UjApplicationSetting.SocialPlatform == SOCIAL_PLATFORM_TYPE.LINE)
            {
                _recommendBtn.SetActive(TableManager.GetItem<FormulaTable, FormulaRow>(441).param1 <= PlayerData.instance.level);
            }
            else
            {
                _recommendBtn.SetActive(TableManager.GetItem<FormulaTable, FormulaRow>(441).param2 <= PlayerData.instance.level);
            }
        }
	}

	public class UIFriendBG: WndBase
	{
		/// <summary>
		/// Static background window; it only sets its help label.
		/// </summary>
		public UIFriendBG(ProcBase proc) : base (proc)
		{
			_prefabName = "UIFriends_bg";
			_pixelPerfect = false;
		}

		protected override void V_Create()
		{

		}

		protected override void V_ProcessLabel()
		{
			SetUILabel("Label_help/Label", TableManager.GetString(723) );
		}
	}
	
	// ================================
	// ================================
	internal class UIFriendList: WndBase
	{
		private ProcFriend _procFriend;
		UjScrollView _scrollUI	= null;

		/// <summary>
		/// Scratch references that InitItem re-points at the current item's children on every call;
		/// they carry nothing from one item to the next.
		/// </summary>
		UILabel		_lastLogin	= null;
		UILabel		_playerName	= null;
		UILabel		_playerLevel= null;

		HeroListItem _heroItem	= null;

		//刪除
		GameObject _deleteBtnObj	= null;
		UILabel _deleteBtnLabel		= null;
		
		//送禮物
		GameObject _giftBtnObj		= null;
		UIButton _giftBtn			= null;
		UILabel _giftBtnLabel		= null;

		/// <summary>
		/// Snapshot of friendMgr in display order, taken by UpdateListAll. dynamicUpdateItem
		/// indexes into it, so it must be rebuilt before SetContent is called.
		/// </summary>
		List<FriendBase> _friendList = new List<FriendBase>();

        public UIFriendList( ProcBase proc ) : base(proc)	
		{
			_prefabName = "UIFriendsList";
			_procFriend = proc as ProcFriend;
			_pixelPerfect = false;
		}

		protected override void V_Create()
		{
            // Binds the scroll view to its item prefab and fills it at once. visible is forced on
            // because the friend list is the default tab.
            _scrollUI = _panelGameObj.GetComponent<UjScrollView>();
			_scrollUI.InitLink(_panelGameObj,"Item_UIFriends_List");
			_scrollUI.Reposition(null);

			visible = true;
			UpdateListAll();
		}

		protected override void V_Destroy()
		{
		}

		protected override void V_ProcessLabel()
		{
		}

		protected override bool V_OnNguiWndEvent(aNguiEvent e)		
		{
			if( e.eventType == NguiEventType.onClick )
			{
                GameObject infoParent = null;
                // The clicked button's parent is the list item. That item carries the
                // KeyDataScript whose integer key was set from the friend's pid in
                // dynamicUpdateItem.
                infoParent = e.fromGameObj.transform.parent.gameObject;
                KeyDataScript keyData = infoParent.GetComponent<KeyDataScript>();

				if(keyData != null)
				{
	                GameObject itemObj = _scrollUI.GetItem(keyData.key, true);
	                string UID = keyData.key.ToString();

					if(e.fromGameObj.Equals ( itemObj.transform.Find("Button_delete").gameObject))
					{
						// Deletion runs only after the confirm box, which hands the UID to
						// onDelete inside an ArrayList.
						MainBaseBehaviour.procMgr.showMsgBox2(string.Empty, TableManager.GetString(740), onDelete, new ArrayList(){UID});
					}
					else if(e.fromGameObj.Equals ( itemObj.transform.Find("Button_give").gameObject))
					{
						if(PlayerData.instance.friendMgr.isSentGift(UID))
                        {
                            // server會回傳已經送過禮物錯誤碼20009
                            // (所以不能在這裡做 PlayerData.instance.friendMgr.addSentGift)
							return true;
						}else{
							// The gift is marked locally right after the request, so the send-all
							// button, this item's button and the list order update at once.
							// UpdateListAll then moves this friend behind the unsent ones.
							NetRequest.instance.requestSendFriendGift(UID);
							PlayerData.instance.friendMgr.addSentGift(UID);
							_procFriend.updateSendAllBtn();
							UIButton giftSendBtn = itemObj.transform.Find("Button_give").GetComponent<UIButton>();
							if(giftSendBtn != null){ UIButtonExt.SetButton(giftSendBtn, false); }
							UpdateListAll();
							MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(761));
						}
					}
					return true;
				}
			}

			// Every click is reported as handled, whether or not it hit a list button.
			return true;
		}
		
		protected override void V_postVisible(bool isVisible)
		{
			if(isVisible)
			{
				// Rebuilding on each show is how this list picks up changes made while another tab
				// was active.
				UpdateListAll();
			}
		}
		
		//ScrollView 重整LIST
		public void UpdateListAll()
		{
			_friendList.Clear();
			int count = PlayerData.instance.friendMgr.GetFriendCount();
			for ( int i = 0; i < count; i++)
			{
				_friendList.Add(PlayerData.instance.friendMgr.GetFriendByIndex(i));
			}

			//送出禮物替換到後面
			_friendList.Sort(delegate( FriendBase x, FriendBase y)
			{
				if( PlayerData.instance.friendMgr.isSentGift(x.pid) == PlayerData.instance.friendMgr.isSentGift(y.pid))
				{
					return 0;
				}
				return PlayerData.instance.friendMgr.isSentGift(x.pid).CompareTo(PlayerData.instance.friendMgr.isSentGift(y.pid));
			});

			if(_scrollUI != null && _friendList != null)
			{
				// SetContent receives the item count and calls dynamicUpdateItem for each item it
				// fills.
				_scrollUI.SetContent( _friendList.Count, dynamicUpdateItem );
			}
		}

		private void dynamicUpdateItem(Transform obj, int index)
		{
			GameObject itemObj = obj.gameObject;

			// An index past the snapshot hides the item instead of filling it.
			if (index >= _friendList.Count)
            {
				itemObj.SetActive( false );
				return;
			}

			itemObj.SetActive( true );
			
			// The key component is added the first time an item object is filled and reused
			// afterwards.
			KeyDataScript keyObj = obj.GetComponent<KeyDataScript>();
			if(keyObj == null)
			{
				keyObj = itemObj.AddComponent<KeyDataScript>();
			}

			string element = _friendList[index].pid;
			// The integer key is what the click handler and updateListAllBtn read. Convert.ToInt32
			// requires the pid to be a decimal number within int range.
			keyObj.key = Convert.ToInt32(element);
			InitItem(element, itemObj);
		}
		
		//ScrollView All Item的按鈕啟用
		public void updateListAllBtn()
		{
			// Disables the gift button on every item the scroll view holds; called after send-all,
			// when every friend counts as gifted.
			GameObject itemObj = null;
			UIButton sendBtn   = null;
			foreach(int UID in _scrollUI.GetAllKey<int>())
			{
				itemObj = _scrollUI.GetItem(UID);
				sendBtn = itemObj.transform.Find("Button_give").GetComponent<UIButton>();
				if(sendBtn != null){ UIButtonExt.SetButton(sendBtn, false); }
			}
        }
		
		//ScrollView 一個Item刷新
		void InitItem(string UID, GameObject itemObj)
		{
			// A missing friend or table row stops filling early, leaving the item's labels and
			// icon as they were.
			Friend friendData = PlayerData.instance.friendMgr.GetFriend(UID);
			if( friendData == null)
			{
				return;
			}

			GoodGuyRow goodData = TableManager.GetItem<GoodGuyTable, GoodGuyRow>((uint)friendData.cardID);
			if(goodData == null)
			{
				return;
			}
			
			ModelRow modelData = TableManager.GetItem<ModelTable, ModelRow>((uint)goodData.modelID);
			if( modelData == null)
			{
				return;
			}

			Transform itemTrans     = itemObj.transform;
			_lastLogin              = itemTrans.Find("Label_loginTime").GetComponent<UILabel>();
			_playerName             = itemTrans.Find("Label_playerName").GetComponent<UILabel>();
			_playerLevel            = itemTrans.Find("Label_teamLevel").GetComponent<UILabel>();
			_heroItem               = itemTrans.Find("playerPic").GetComponent<HeroListItem>();
			_deleteBtnObj           = itemTrans.Find("Button_delete").gameObject;
			_deleteBtnLabel         = _deleteBtnObj.transform.Find("Label").GetComponent<UILabel>();
			_giftBtnObj             = itemTrans.Find("Button_give").gameObject;
			_giftBtn                = _giftBtnObj.GetComponent<UIButton>();
			_giftBtnLabel           = _giftBtnObj.transform.Find("Label").GetComponent<UILabel>();

			// The pid appears on the portrait only in develop mode.
			if (gDefines.GameMode == gDefines.eGameMode.Develop)
				_heroItem.uIDLabel.text = friendData.pid;
			else
				_heroItem.uIDLabel.text = string.Empty;
			
			IconLoader.Instance.loadIcon(modelData.faceIcon,_heroItem.icon);
			_heroItem.levelLabel.text = friendData.cardLevel.ToString();
			_heroItem.starBG.spriteName = "star" + goodData.starNumber;
			_heroItem.iconProperty.spriteName = "Property_" + friendData.cardForce;
			_heroItem.jobSprite.spriteName = "profession_" + goodData.classID;
			RankRow rankData = TableManager.GetItem<RankTable, RankRow>((uint)friendData.rank);

			if( rankData != null )
			{
				itemTrans.Find("playerTilte/Label_teamLevel").GetComponent<UILabel>().text = TableManager.getRankName((uint)rankData.id);
				UISprite icon = itemTrans.Find("playerTilte/Sprite_icon").GetComponent<UISprite>();
				if(icon != null) {
					icon.spriteName = rankData.iconID;
				}
			}else{
				itemTrans.Find("playerTilte/Label_teamLevel").GetComponent<UILabel>().text = string.Empty;
				UISprite icon = itemTrans.Find("playerTilte/Sprite_icon").GetComponent<UISprite>();
				if(icon != null) {
					icon.spriteName = string.Empty;
				}
			}
			
			//==============================
			_playerName.text = friendData.nickname;
			_playerLevel.text = "Lv." + friendData.level.ToString();
			// getServerTimeLeft returns a negative count for a time already past. Taking the
			// absolute value turns a login one hour ago, -3600, into 3600 seconds before
			// formatting.
			int time = TimeCounter.getServerTimeLeft(friendData.lastTime);
			if(time < 0){ time = -time; }
			_lastLogin.text = string.Format(TableManager.GetString (823), ToolsHelp.convertTimeToStr((int)time));

			_deleteBtnLabel.text	= TableManager.GetString (1021);
			_giftBtnLabel.text		= TableManager.GetString (707);

			// The gift button is enabled only for friends not yet marked as gifted.
			if( PlayerData.instance.friendMgr.isSentGift(friendData.pid) == false )
			{
				UIButtonExt.SetButton(_giftBtn, true);
			}else{
				UIButtonExt.SetButton(_giftBtn, false);
			}
		}

		//= Net ================
		void onDelete(ArrayList args)
		{
			// The friend is removed locally together with the request, so the counter, send-all
			// button and list update at once. The UID is the string that the confirm box passes
			// back.
			string UID = (string)args[0];
			NetRequest.instance.requestDeleteFriend(UID);
			PlayerData.instance.friendMgr.RemoveFriend(UID);
			_procFriend.updateCount();
			_procFriend.updateSendAllBtn();
			UpdateListAll();
		}
	}

	// ================================
	// ================================
	internal class UIInvite: WndBase
	{
		UjScrollView _scrollUI	= null;
		
		UILabel		_lastLogin	= null;
		UILabel		_senderName	= null;
		UILabel		_senderLevel= null;
		
		HeroListItem _heroItem	= null;

		/// <summary>
		/// Snapshot of inviteMgr taken by UpdateListAll; null entries are left out.
		/// </summary>
		List<Invite> _inviteList = new List<Invite>();

		public UIInvite( ProcBase proc ) : base(proc)	
		{
			_prefabName = "UIFriends_invite";
			_pixelPerfect = false;
		}

		protected override void V_Create()
		{
            _scrollUI = _panelGameObj.GetComponent<UjScrollView>();
			_scrollUI.InitLink(_panelGameObj,"Item_UIFriends_invite");
			_scrollUI.Reposition(null);

			visible = true;
			UpdateListAll();
		}

		protected override void V_Destroy()
		{
		}

		protected override void V_postVisible(bool isVisible)
		{
			if(isVisible)
			{
				UpdateListAll();
			}
		}

		protected override void V_ProcessLabel()
		{
		}

		protected override bool V_OnNguiWndEvent(aNguiEvent e)		
		{
			bool result = false;

			if( e.eventType == NguiEventType.onClick )
			{
				// No key is read here. The handler walks every invite, fetches that invite's item
				// by UID and compares the clicked object with the item's buttons. A null invite
				// stops the walk, and invites without a created item are skipped.
				GameObject mainObj =null;
                {
					for (int i=0; i < PlayerData.instance.inviteMgr.GetInviteCount(); i++)
					{
						Invite inviteData = PlayerData.instance.inviteMgr.GetInviteByIndex(i);
						if (inviteData == null)
						{
							Debug.LogWarning("invite == null");
							break;
						}
						int uid = (int)inviteData.UID;
						mainObj = _scrollUI.GetItem(uid, true);
						
						if (mainObj == null)
						{
							continue;
						}

						if(e.fromGameObj.Equals ( mainObj.transform.Find("Button_accept").gameObject))
						{
							result = true;
							//同意接受
							if(PlayerData.instance.friendMgr.GetFriendCount() >= PlayerData.instance.friendLimit)
							{
                                // 好友數到達上限
								MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(742));
								result = true;
								break;
							}
							else if(PlayerData.instance.friendMgr.isFriend(inviteData.sendPid) == true)
							{
								//已經是對方的好友
								NetRequest.instance.requestCommand(CommandType.DELETE_INVITE, uid, true);	//送出拒絕指令
								PlayerData.instance.inviteMgr.RemoveInvite(((uint)uid));
								UpdateListAll();
								MainBaseBehaviour.procMgr.showErrorMsgBox(-21, null);	//已經是對方好友的錯誤視窗
								break;
							}
							else
							{
								// Acceptance waits for ON_READ_INVITE_REPLY, which redraws counts
								// and this list.
								NetRequest.instance.requestCommand(CommandType.READ_INVITE, uid, true);	//送出接受指令
								MainBaseBehaviour.procMgr.showWaiting(true);
								break;
							}
						}else if(e.fromGameObj.Equals ( mainObj.transform.Find("Button_delete").gameObject))
						{
							// The uid is boxed as an int, which onDelete unboxes.
							MainBaseBehaviour.procMgr.showMsgBox2(string.Empty, TableManager.GetString(740), onDelete, new ArrayList(){uid});
							result = true;
							break;
						}
					}
				}
			}
			return result;
		}

		
		//ScrollView 重整LIST
		public void UpdateListAll()
		{
			_inviteList.Clear();
			Invite invite = null;
			int count = PlayerData.instance.inviteMgr.GetInviteCount();
			for ( int i = 0; i < count; i++)
			{
				invite = PlayerData.instance.inviteMgr.GetInviteByIndex(i);
				if( invite == null )
				{ 
					continue; 
				}
				_inviteList.Add(invite);
			}

			if(_scrollUI != null && _inviteList != null)
			{
				_scrollUI.SetContent( _inviteList.Count, dynamicUpdateItem );
			}
		}
		
		private void dynamicUpdateItem(Transform obj, int index)
		{
			GameObject itemObj = obj.gameObject;

			if (index >= _inviteList.Count)
            {
				itemObj.SetActive( false );
				return;
			}

			itemObj.SetActive( true );
			
			KeyDataScript keyObj = obj.GetComponent<KeyDataScript>();
			if(keyObj == null)
			{
				keyObj = itemObj.AddComponent<KeyDataScript>();
			}
			
			uint UID = _inviteList[index].UID;
			// The invite UID becomes the item key; the click handler later finds items with
			// GetItem using the same int.
			keyObj.key = (int)UID;
			InitItem(UID, itemObj);
		}
		
		//ScrollView 一個Item刷新
		void InitItem(uint UID, GameObject itemObj)
		{
			// Fills an item the same way as the friend list, but from the invite record. The time
			// label shows the age of the invite's lastTime.
			Invite inviteData = PlayerData.instance.inviteMgr.GetInvite(UID);
			if(inviteData == null)
			{
				return;
			}
			
			GoodGuyRow goodData = TableManager.GetItem<GoodGuyTable, GoodGuyRow>((uint)inviteData.cardID);
			if(goodData == null)
			{
				return;
			}
			
			ModelRow modelData = TableManager.GetItem<ModelTable, ModelRow>((uint)goodData.modelID);
			if( modelData == null)
			{
				return;
			}

			Transform itemTrans     = itemObj.transform;
            _lastLogin              = itemTrans.Find("Label_inviteTime").GetComponent<UILabel>();
            _senderName             = itemTrans.Find("Label_playerName").GetComponent<UILabel>();
			_senderLevel            = itemTrans.Find("Label_teamLevel").GetComponent<UILabel>();
			_heroItem               = itemTrans.Find("playerPic").GetComponent<HeroListItem>();
			itemTrans.Find("Button_accept/Label").GetComponent<UILabel>().text = TableManager.GetString(1020);
			

			if (gDefines.GameMode == gDefines.eGameMode.Develop)
				_heroItem.uIDLabel.text = inviteData.sendPid;
			else
				_heroItem.uIDLabel.text = string.Empty;

			IconLoader.Instance.loadIcon(modelData.faceIcon,_heroItem.icon);
			_heroItem.levelLabel.text = inviteData.cardLevel.ToString();
			_heroItem.starBG.spriteName = "star" + goodData.starNumber;
			_heroItem.iconProperty.spriteName = "Property_" + inviteData.cardForce;
			_heroItem.jobSprite.spriteName = "profession_" + goodData.classID;
			RankRow rankData = TableManager.GetItem<RankTable, RankRow>((uint)inviteData.rank);
			
			if( rankData != null )
			{
				itemTrans.Find("playerTilte/Label_teamLevel").GetComponent<UILabel>().text = TableManager.getRankName((uint)rankData.id);
				UISprite icon = itemTrans.Find("playerTilte/Sprite_icon").GetComponent<UISprite>();
				if(icon != null) {
					icon.spriteName = rankData.iconID;
				}
				
			}else{
				itemTrans.Find("playerTilte/Label_teamLevel").GetComponent<UILabel>().text = string.Empty;
				UISprite icon = itemTrans.Find("playerTilte/Sprite_icon").GetComponent<UISprite>();
				if(icon != null) {
					icon.spriteName = string.Empty;
				}
			}
			
			//==============================
			_senderName.text = inviteData.sendNickname;
			_senderLevel.text = "Lv." + inviteData.level.ToString();
			int time = TimeCounter.getServerTimeLeft(inviteData.lastTime);
			if(time < 0){ time = -time; }
			_lastLogin.text = string.Format(TableManager.GetString (823), ToolsHelp.convertTimeToStr((int)time));
		}
		
		//= Net ================
		void onDelete(ArrayList args)
		{
			// Unboxes the int placed by the confirm box, sends DELETE_INVITE, removes the invite
			// locally and redraws the list without waiting for a reply.
			int UID = (int)args[0];
			NetRequest.instance.requestCommand(CommandType.DELETE_INVITE, UID, true);	//送出拒絕指令
			PlayerData.instance.inviteMgr.RemoveInvite(((uint)UID));
			//ScrollView 重整LIST
			UpdateListAll();
		}
	}
	
	// ================================
	// ================================
	internal class UIRecommend: WndBase
	{
		/// <summary>
		/// MAX_BOUNUS_COUNT matches the reward slots ItemView_1 to ItemView_8 in the prefab.
		/// INVITE_PER_ONCE caps how many friends one send may select.
		/// </summary>
		const int MAX_BOUNUS_COUNT = 8;
		const int INVITE_PER_ONCE = 15;
		ProcFriend _procFriend = null;

		GameObject _showInviteBtn		= null;
		UILabel _inviteCountLabel		= null;
		UILabel _nobodyLabel			= null;
		GameObject _invitePanel			= null;
		GameObject _sendInviteBtn		= null;
		GameObject _cancelBtn			= null;
		GameObject _scrollPanel			= null;

		UILabel[] _inviteTargetLabel	= new UILabel[MAX_BOUNUS_COUNT];
		GameObject[] _inviteRewardIcon	= new GameObject[MAX_BOUNUS_COUNT];
		UILabel[] _inviteRewardCount	= new UILabel[MAX_BOUNUS_COUNT];
		UISprite[] _inviteRewardGet		= new UISprite[MAX_BOUNUS_COUNT];

		/// <summary>
		/// _friendList holds ids of social friends that can still be invited, rebuilt by
		/// updateListData. _selectList holds the ids the player picked, in pick order.
		/// </summary>
		List<string> _friendList		= new List<string>();
		List<string> _selectList		= new List<string>();
		
		UjScrollView _cardSView			= null;

        PointBonusTable _pointBonusTable = TableManager.GetTable<PointBonusTable>();

        List<int>       snsItemList         = new List<int>(); // 好友邀請獎勵道具IDList
        /// <summary>
        /// These two lists are filled together in setupCard and drained together by
        /// DownloadProcess, so entry n of each belongs to the same card.
        /// </summary>
        List<UITexture> iconUITextureList   = new List<UITexture>(); // 目前指定inviteFriendList下載icon的UITextureList
        List<string>    iconUrlList         = new List<string>(); // 目前指定inviteFriendList的iconURLList
        List<string>    urlKeyList          = new List<string>(); // 已下載的USERICON，Line與FB各有50組儲存
        /// <summary>
        /// True while DownloadProcess runs. setupCard starts a new run only when this is false, so
        /// a single coroutine drains the queue.
        /// </summary>
        bool            bIsDownloadingIcon  = false;

		public UIRecommend( ProcBase proc ) : base(proc)	
		{
			_pixelPerfect = false;
			_prefabName = "UIInvitecodeSNS";
			_procFriend = proc as ProcFriend;
		}

		protected override void V_Create()
		{
			_showInviteBtn		= _panelTransform.Find("Main/Button_Invite").gameObject;
			_inviteCountLabel	= _panelTransform.Find("Main/CountLabel/Label").GetComponent<UILabel>();
			_nobodyLabel		= _panelTransform.Find("Invite/Label_nobody").GetComponent<UILabel>();
			_nobodyLabel.gameObject.SetActive(false);
			for(int i = 0; i < MAX_BOUNUS_COUNT; i++)
			{
				// Array index i maps to slot ItemView_(i+1).
				_inviteTargetLabel[i]= _panelTransform.Find ("Main/Rewards/ItemView_" + (i+1) + "/Label_InviteNum").GetComponent<UILabel>();
                _inviteRewardIcon[i] = _panelTransform.Find("Main/Rewards/ItemView_" + (i + 1)).gameObject;
				_inviteRewardCount[i]= _panelTransform.Find ("Main/Rewards/ItemView_" + (i+1) + "/Label_Num").GetComponent<UILabel>();
				_inviteRewardGet[i]	= _panelTransform.Find ("Main/Rewards/ItemView_" + (i+1) + "/Sprite_get").GetComponent<UISprite>();
			}

			_invitePanel		= _panelTransform.Find("Invite").gameObject;
			_sendInviteBtn		= _panelTransform.Find("Invite/Button_send").gameObject;
			_cancelBtn			= _panelTransform.Find("Invite/CloseBtn").gameObject;
			_scrollPanel		= _panelTransform.Find("SV").gameObject;

			_cardSView			= _scrollPanel.GetComponent<UjScrollView>();
            _cardSView.InitLink(_panelGameObj, _scrollPanel, "Item_UIInviteCode");
			_cardSView.Reposition(null);

			// Both panels stay hidden until ShowSocialFriendList opens them.
			_invitePanel.SetActive(false);
			_scrollPanel.SetActive(false);

			updateSNSBonus();
		}

		protected override void V_Destroy()
		{
			// DownloadProcess runs on Main.Instance rather than on this window, so it is stopped
			// there.
			Main.Instance.StopCoroutineAll();
		}
		
		protected override void V_ProcessLabel()
		{
			SetUILabel("Main/CountLabel/Label_title"	, TableManager.GetString(9316) );					//"目前邀請人數
			SetUILabel("Main/Button_Invite/Label"		, TableManager.GetString(9317) );					//"邀請好友"
			SetUILabel("Invite/Label_title"				, TableManager.GetString(9319) );					//"立刻發送邀請"
			SetUILabel("Invite/Button_send/Label"		, TableManager.GetString(18) );						//"發送"
			SetUILabel("Main/Label"						, TableManager.GetString(9318) );					//"獎勵內容"
			SetUILabel("Invite/Label_nobody"			, TableManager.GetString(767) );					//"沒有這個人"
		}


		protected override bool V_OnNguiWndEvent(aNguiEvent e)		
		{
			bool result = false;
			
			if( e.eventType == NguiEventType.onClick )
			{
				// A reward slot click shows that item's name and help. Slot i reads
				// snsItemList[i], which updateSNSBonus fills in the same order.
				for(int i = 0; i < MAX_BOUNUS_COUNT; i++)
				{
					if(e.fromGameObj.Equals(_inviteRewardIcon[i]))
					{
						MainBaseBehaviour.procMgr.showMsgBox(TableManager.getItemName((uint)snsItemList[i]), TableManager.getItemHelp((uint)snsItemList[i]));
						return true;
					}
				}
				
				if(e.fromGameObj.Equals(_showInviteBtn))
				{
					if (UjApplicationSetting.SocialPlatform == SOCIAL_PLATFORM_TYPE.LINE)
					{
                        // On LINE without a stored binding ("AccountBindLine" not 1), the LINE API
                        // window opens and the agree callback is hooked instead of listing
                        // friends.
                        if (PlayerPrefs.GetInt("AccountBindLine") != 1)
                        {
                            _procFriend._uiLineAPI.visible = true;
                            _procFriend._uiLineAPI.agreeCallback += _procFriend._uiFriendBase.CB_LineAPIAgreeLineLogin;
                        }
                        else
                        {
                            ShowSocialFriendList(0);
                        }
                    }
					else if (FacebookFunctions.Instance.InviteList.Count == 0)
                    {
                        MainBaseBehaviour.procMgr.showWaiting(true);
                        MainBaseBehaviour.procMgr.SetWaitingText(TableManager.GetString(2133));
                        FacebookFunctions.Instance.FBOrderSetting(FacebookFunctions.TaskList.GetFriendsList, string.Empty);
                        FacebookFunctions.Instance.FBRequestComplete = ShowSocialFriendList;
                    }
                    else
                    {
                        ShowSocialFriendList(0);
                    }
					
				}
				else if(e.fromGameObj.Equals(_cancelBtn))
				{
					_invitePanel.SetActive(false);
					_scrollPanel.SetActive(false);
				}
				else if(e.fromGameObj.Equals(_sendInviteBtn))
				{
					// The confirm box opens only with at least one friend selected; msgCallback
					// does the sending once the player agrees.
					if(UjApplicationSetting.SocialPlatform == SOCIAL_PLATFORM_TYPE.LINE)
					{
						if (_selectList.Count > 0)
						{
							MainBaseBehaviour.procMgr.showMsgBox2(string.Empty, TableManager.GetString(9314), msgCallback);
						}
					}
					else if (_selectList.Count > 0)
					{
						MainBaseBehaviour.procMgr.showMsgBox2(string.Empty, TableManager.GetString(2134), msgCallback);
					}
				}
				else
				{
					GameObject infoTagObj = null;
					
					// Any other click is treated as a friend card. The card's stringKey, set in
					// dynamicUpdateItem, selects or deselects that friend.
					infoTagObj = e.fromGameObj.gameObject;
					
					KeyDataScript keyData = infoTagObj.GetComponent<KeyDataScript>();
					if(keyData != null)
					{
						buttonProcess(keyData.stringKey);
						return true;
					}
				}
			}

			return result;
		}

		private void msgCallback(ArrayList args)
		{
			// Ids get a platform prefix in the same form updateListData checks with canInvite. For
			// example, the selected id "abc" is sent as "_LN_abc" on LINE.
			List<string> sendList = new List<string>();
			for(int i = 0; i < _selectList.Count; ++i)
			{
				if(UjApplicationSetting.SocialPlatform == SOCIAL_PLATFORM_TYPE.LINE)
				{
					sendList.Add("_LN_" + _selectList[i]);
				}
				else
				{
					sendList.Add("_FB_" + _selectList[i]);
				}
			}
			if(UjApplicationSetting.SocialPlatform == SOCIAL_PLATFORM_TYPE.LINE)
			{
				// LINE path: the panels close and the overlay stays until ON_INVITE_SOCIAL_REPLY
				// hides it.
				NetRequest.instance.requestInviteSocial(sendList);
				LineFunctions.Instance.SendMessage("tp_test", _selectList);
				_invitePanel.SetActive(false);
				_scrollPanel.SetActive(false);
				MainBaseBehaviour.procMgr.showWaiting(true);
			}
			else
			{
				// Facebook path: the selected friends are also tagged in a post. Their tags are
				// joined with commas, so tags "t1" and "t2" give "t1,t2". ShowSocialFriendList
				// handles completion.
				NetRequest.instance.requestInviteSocial(sendList);
				MainBaseBehaviour.procMgr.SetWaitingText(TableManager.GetString(2133));
				// 輸入設定指定friendID
				string taggableString = string.Empty;
				string taggableID;
				for (int i = 0; i < _selectList.Count; ++i)
				{
					// Each tag is found by matching the selected id to an InviteList entry's
					// mFBID; null tags are not added.
					taggableID = FacebookFunctions.Instance.InviteList.Find(x => x.mFBID == _selectList[i]).mTag;
					if(taggableID != null)
					{
						taggableString += taggableID;
						if(i < _selectList.Count - 1) { taggableString += ","; }
					}
				}
				MainBaseBehaviour.procMgr.showWaiting(true);
				MainBaseBehaviour.procMgr.SetWaitingText(TableManager.GetString(2133));
				FacebookFunctions.Instance.FBOrderSetting(FacebookFunctions.TaskList.TagFriendsPost, taggableString);
				FacebookFunctions.Instance.FBRequestComplete = ShowSocialFriendList;
			}
        }
		
		public void ShowSocialFriendList(int id)
		{
			// An id above zero is a string-table id of an error to show. Zero or less opens the
			// panels and rebuilds the list, which also clears the selection.
			MainBaseBehaviour.procMgr.showWaiting(false);
			if(id > 0)
			{
				MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString((uint)id));
				Debug.LogError("Screenshot Post Failed !");
			}
			else
			{
				_invitePanel.SetActive(true);
				_scrollPanel.SetActive(true);
				updateTrainCardList();
			}
		}
		
		public void updateSNSBonus()
		{			
            // Reads bonus row 19 on LINE and 18 otherwise, and fills up to eight slots in list
            // order. Each entry's ID is the invite count needed, Params[0] the reward item id and
            // Params[1] the amount. Example: ID 5 with 6 invites so far shows the stamp; with 4 it
            // is hidden.
            snsItemList.Clear();
            
            PointBonusRow pointBonus = null;
            if (UjApplicationSetting.SocialPlatform == SOCIAL_PLATFORM_TYPE.LINE)
            {
                pointBonus = _pointBonusTable.GetItem(19);
            }
            else
            {
                pointBonus = _pointBonusTable.GetItem(18);
            }
            if(pointBonus != null && pointBonus.pointBonusList.Count > 0)
            {
                int index = 0;
				for(int i = 0; i < pointBonus.pointBonusList.Count; ++i)
                {
                    if(index >=  8)
                    {
                        break;
                    }

                    ArgumentData argumentData = pointBonus.pointBonusList[i];

                    _inviteTargetLabel[index].text = "x" + argumentData.ID;

                    ItemRow rewardItemData = TableManager.GetItem<ItemTable, ItemRow>((uint)((int)argumentData.Params[0]));
					
					Item rewardItem = new Item ();
					rewardItem.itemID = rewardItemData.id;
					// The Item exists only to draw the slot; its count shows in the separate label
					// below.
					rewardItem.num = 0;
                    snsItemList.Add(rewardItemData.id);
					setupSnsRewardItem(rewardItem, _inviteRewardIcon[index]);

                    _inviteRewardCount[index].text = "x" + (int)argumentData.Params[1];
                    
                    if (PlayerData.instance.socialMgr.totalInviteCount >= argumentData.ID)
                    {
                        _inviteRewardGet[index].enabled = true;
                    }
                    else
                    {
                        _inviteRewardGet[index].enabled = false;
                    }
                    
                    ++index;
                }
            }

			_inviteCountLabel.text = PlayerData.instance.socialMgr.totalInviteCount.ToString();
		}

		/// <summary>
		/// Draws one item into a reward slot: icon, develop-only id label, chip overlay, star
		/// sprite and a frame tint from equipMgr's color. It returns early when the item or its
		/// table row is missing.
		/// </summary>
		private void setupSnsRewardItem(Item bagitem, GameObject itemObj = null)
		{
			if (bagitem == null)
			{
				return;
			}

			ItemRow itemData = TableManager.GetItem<ItemTable, ItemRow>((uint)bagitem.itemID);
			if (itemData == null)
			{
				return;
			}

			Transform mainTra = itemObj.transform;

            UITexture icon = mainTra.Find("Icon").GetComponent<UITexture>();
            icon.enabled = true;
            IconLoader.Instance.loadIcon(TableManager.getItemIcon((uint)itemData.id), icon);
			mainTra.Find("Label_UID").GetComponent<UILabel>().text = (gDefines.GameMode != gDefines.eGameMode.Develop ? string.Empty : itemData.id.ToString());

			UISprite starBG = mainTra.Find("Sprite_star").GetComponent<UISprite>();
            // The star is cleared first, so items without stars show none on a reused slot.
            starBG.spriteName = string.Empty;

			bool isChip = itemData.IsChip(ItemIncludeType.ALL_CHIP);
			Transform temp = mainTra.Find("Puzzle");
			if (temp != null)
			{
				temp.gameObject.SetActive(isChip);
			}
			if(isChip)
			{
				// For chips only, the "Show" child reflects CanChange for this item.
				temp = mainTra.Find("Show");
				if(temp != null)
				{
					temp.gameObject.SetActive(bagitem.CanChange(itemData));
				}
			}

			//語魂星等
			if (itemData.iStarNumber > 0)
			{
				starBG.spriteName = string.Format ("star{0}",itemData.iStarNumber);
            }

			//第2層
			Vector4 equipColor = PlayerData.instance.equipMgr.getEquipColorByItemID(itemData.id);
			mainTra.Find ("frame").GetComponent<UISprite>().color = new Color(equipColor.x, equipColor.y, equipColor.z, equipColor.w);
			mainTra.Find ("Puzzle/Sprite (puzzle)").GetComponent<UISprite>().color = new Color(equipColor.x, equipColor.y, equipColor.z, equipColor.w);
		}
		
		private void updateListData()
		{
			// The selection is cleared on every rebuild. LINE candidates are the keys of
			// LineUserFriends, and Facebook candidates are InviteList mFBIDs. Each candidate is
			// kept only if canInvite accepts its prefixed id. The nobody label shows when none
			// remain.
			_selectList.Clear();
			
			_friendList.Clear();
			if (UjApplicationSetting.SocialPlatform == SOCIAL_PLATFORM_TYPE.LINE)
            {
				if (LineFunctions.Instance.LineUserFriends.Count != 0)
				{
					foreach(KeyValuePair<string, List<string>> kvp in LineFunctions.Instance.LineUserFriends)
					{
						string inviteFriendMID = kvp.Key;
						
						if(!LineFunctions.Instance.LineUserFriends.ContainsKey(inviteFriendMID))
						{
							continue;
						}
						
                        // 判斷是否已邀請過
						bool inviteResult = false;
						inviteResult = PlayerData.instance.socialMgr.canInvite("_LN_" + inviteFriendMID);
						
						if(inviteResult)
						{
							_friendList.Add(inviteFriendMID);
						}
					}
				}
				
				
				_nobodyLabel.gameObject.SetActive(_friendList.Count > 0 ? false : true);
			}
            else
            {
                // set _friendList
                if (FacebookFunctions.Instance.InviteList.Count != 0)
                {
                    for (int i = 0; i < FacebookFunctions.Instance.InviteList.Count; i++)
                    {
                        string inviteFriendFBID = FacebookFunctions.Instance.InviteList[i].mFBID;
							
                        // 判斷是否已邀請過
                        bool inviteResult = false;
                        inviteResult = PlayerData.instance.socialMgr.canInvite("_FB_" + inviteFriendFBID);

                        if (inviteResult)
                        {
                            _friendList.Add(inviteFriendFBID);
                        }
                    }			
                }

                _nobodyLabel.gameObject.SetActive(_friendList.Count > 0 ? false : true);
            }
			
		}
		
		/// <summary>
		/// holder cardObj position
		/// </summary>
		public void updateTrainCardList()
		{
            updateListData();

            if (_cardSView != null && _friendList != null)
			{
				_cardSView.SetContent( _friendList.Count, dynamicUpdateItem );
			}
		}
		
		/// <summary>
		/// scrollview ver
		/// </summary>
		private void dynamicUpdateItem(Transform obj, int index)
		{
            GameObject itemObj = obj.gameObject;

			if (index >= _friendList.Count) {
				itemObj.SetActive( false );
				return;
			}

			itemObj.SetActive( true );
			
			KeyDataScript keyObj = obj.GetComponent<KeyDataScript>();
			if(keyObj == null)
			{
				keyObj = itemObj.AddComponent<KeyDataScript>();
			}

			// The icon is cleared first, so a reused item does not keep the previous friend's
			// picture while its own loads.
			obj.Find ("playerPic/01_Icon").GetComponent<UITexture>().mainTexture = null;

			if(_friendList[index] != null)
			{
				string UID		= _friendList[index];
				// stringKey is what the click handler passes to buttonProcess.
				keyObj.stringKey= UID;
				setupCard(UID, itemObj);
			}
			else
			{
				return;
			}
		}

		private void setupCard(string mID, GameObject cardObj)
		{			
			// For LINE, each friend's value list holds the display name at [0] and the picture URL
			// at [1]. A cached texture is used directly; otherwise a placeholder is set and the
			// texture and URL are queued.
			if(UjApplicationSetting.SocialPlatform == SOCIAL_PLATFORM_TYPE.LINE)
			{
				// 顯示APP資訊顯示文字
				string displayName					= LineFunctions.Instance.LineUserFriends[mID][0].ToString();
				string pictureUrl					= LineFunctions.Instance.LineUserFriends[mID][1].ToString();

				// 宣告圖片
				UITexture iconUI					= cardObj.transform.Find("playerPic/01_Icon").GetComponent<UITexture>();
				
				cardObj.transform.Find("Label_playerName").GetComponent<UILabel>().text	= displayName;
				
				// 判斷選取結果 set checkbox
				cardObj.transform.Find ("checknumber").gameObject.SetActive(_selectList.Contains(mID));
				
				if (pictureUrl != null && pictureUrl != string.Empty)
				{
					// 檢查最近的Icon Buffer有沒有
					if(LineFunctions.Instance.LineUserIcons.ContainsKey(pictureUrl))
					{
						iconUI.mainTexture			= LineFunctions.Instance.LineUserIcons[pictureUrl];
					}
					else
					{
						// loading icon...
						iconUI.mainTexture			= IconLoader.Instance.QuestionPic;
						
						// add download list UITexture
						iconUITextureList.Add(iconUI);
						
						// add download list URL
						iconUrlList.Add(pictureUrl);
						
						// A run already in progress picks up this entry, because DownloadProcess
						// checks iconUrlList.Count on each pass.
						if(!bIsDownloadingIcon)
						{
							Main.Instance.StartCoroutine(DownloadProcess());
						}
					}
				}
				else
				{
					iconUI.mainTexture = IconLoader.Instance.QuestionPic;
				}
			}
			else
			{
				// 宣告顯示文字
				string displayName			= FacebookFunctions.Instance.InviteList.Find(x => x.mFBID == mID).mName;
				string pictureUrl			= FacebookFunctions.Instance.InviteList.Find(x => x.mFBID == mID).mURL;
				
				// 宣告圖片
				Transform mainTra			= cardObj.transform;
				UITexture iconUI			= mainTra.Find("playerPic/01_Icon").GetComponent<UITexture>();
				
				// Set Displace Name
				mainTra.Find("Label_playerName").GetComponent<UILabel>().text	= displayName;
				
				// 判斷選取結果 set checkbox
				mainTra.Find ("checknumber").gameObject.SetActive(_selectList.Contains(mID));

				if (pictureUrl != null && pictureUrl != string.Empty)
				{
					if(FacebookFunctions.Instance.FacebookUserIcons.ContainsKey(pictureUrl))
					{
						// 檢查最近使用的Icon有無Buffer
						iconUI.mainTexture = FacebookFunctions.Instance.FacebookUserIcons[pictureUrl];
					}
					else
					{
						// loading icon...
						iconUI.mainTexture			= IconLoader.Instance.QuestionPic;
						
						// add download list UITexture
						iconUITextureList.Add(iconUI);
						
						// add download list URL
						iconUrlList.Add(pictureUrl);
						if(!bIsDownloadingIcon)
						{
							Main.Instance.StartCoroutine(DownloadProcess());
						}
					}
				}
				else
				{
					iconUI.mainTexture = IconLoader.Instance.QuestionPic;
				}
			}
		}

		public void buttonProcess(string mID, bool init = false)
		{
			// 若是已經選過再按一次，則移除選取狀態
			if(_selectList.Contains(mID))
			{
				_selectList.Remove(mID);
				refreshCountLabel();
			}
			// 沒選過，但有在邀請名單內
			else if(_friendList.Contains(mID))
			{
				if(_selectList.Count < INVITE_PER_ONCE)
				{
					_selectList.Add(mID);
					refreshCountLabel();
				}
			}		
		}
		
		/// <summary>
		/// _selectList戴著_friendList的Index跑 找到相符UID標check number
		/// </summary>
		public void refreshCountLabel()
		{
			GameObject itemObj = null;
			
			//if送信按鈕有效性
			UIButtonExt.SetButton(_sendInviteBtn.GetComponent<UIButton>(), _selectList.Count == 0?false:true);
			
			for(int i = 0; i < _friendList.Count; i++)
			{
				if(!_selectList.Contains(_friendList[i]))
				{
					// Cards the scroll view has not created return null and are skipped.
					itemObj = _cardSView.GetItem(_friendList[i], false);
					if(itemObj != null)
					{
						itemObj.transform.Find("checknumber").gameObject.SetActive(false);
					}
				}
				else
				{
					int order = _selectList.FindIndex(x => x == _friendList[i]);
					
					itemObj = _cardSView.GetItem(_friendList[i], false);
					if(itemObj != null)
					{
						Transform mainTra = itemObj.transform;
						mainTra.Find("checknumber").gameObject.SetActive(true);
						mainTra.Find("checknumber/Label").GetComponent<UILabel>().text = (order + 1).ToString();
					}
				}
			}
		}
		
		private IEnumerator DownloadProcess()
		{
			// Starts downloads from the URL queue and waits in batches. A batch closes when it
			// holds three requests (more than maxDownloadCount) or the queue is empty, so 5 queued
			// URLs run as a batch of 3 and then 2. Every finished request, successful or not,
			// consumes the front texture, which keeps textures and URLs paired in queue order.
			bIsDownloadingIcon = true;
			int index = 0;
			int maxDownloadCount = 2;
			List<WWW> curDownloadList = new List<WWW>();
			
			while (iconUrlList.Count > 0)
			{
				curDownloadList.Add(new WWW(iconUrlList[0]));
				iconUrlList.RemoveAt(0);
				
				if (curDownloadList.Count > maxDownloadCount || iconUrlList.Count == 0)
				{
					index = 0;
					while (index < curDownloadList.Count)
					{
						// The requests in a batch are already running, so waiting on them in order
						// costs no extra time.
						yield return curDownloadList[index];
						++index;
					}
					
					index = 0;
					while (index < curDownloadList.Count)
					{
						if (string.IsNullOrEmpty(curDownloadList[index].error))
						{
							// show the icon
							iconUITextureList[0].mainTexture = curDownloadList[index].texture;
							
							// put into the buffer
							AddImageToBuffer(curDownloadList[index].url, iconUITextureList[0].mainTexture);
						}
						else
							Debug.LogWarning("friend icon download failed url : " + curDownloadList[index].url);
						// remove from temp list, on failure too, so the next picture lands on its own friend
						iconUITextureList.RemoveAt(0);
						curDownloadList[index].Dispose();
						++index;
					}
					
					curDownloadList.Clear();
				}
			}
			// Cleared only once the queue is empty, so the next setupCard starts a new run.
			bIsDownloadingIcon = false;
		}

		private void AddImageToBuffer(string url, Texture image)
		{
			// The icon cache holds at most 50 entries. When a 51st URL is added, the oldest URL in
			// urlKeyList is evicted; a URL already cached is not added again.
			if(UjApplicationSetting.SocialPlatform == SOCIAL_PLATFORM_TYPE.LINE)
            {
				if(!LineFunctions.Instance.LineUserIcons.ContainsKey(url))
				{
					LineFunctions.Instance.LineUserIcons.Add(url, image);
					urlKeyList.Add(url);
					if(urlKeyList.Count > 50)
					{
						LineFunctions.Instance.LineUserIcons.Remove(urlKeyList[0]);
						urlKeyList.RemoveAt(0);
					}
				}
			}
            else
            {			
				if (!FacebookFunctions.Instance.FacebookUserIcons.ContainsKey(url))
				{
					FacebookFunctions.Instance.FacebookUserIcons.Add(url, image);
					urlKeyList.Add(url);
					if(urlKeyList.Count > 50)
					{
						FacebookFunctions.Instance.FacebookUserIcons.Remove(urlKeyList[0]);
						urlKeyList.RemoveAt(0);
					}
				}
			}
        }
	}
	// ================================
	// ================================
	internal class UISearch: WndBase
	{
		UIInput _inputBox		= null;
		GameObject _searchBtn	= null;
		UIInput _myUID			= null;
		
		public UISearch( ProcBase proc ) : base(proc)	
		{
			_prefabName = "UIFriends_search";
			_pixelPerfect = false;
		}

		protected override void V_Create()
		{
			visible = true;

			_inputBox	= _panelTransform.Find("Input_search").GetComponent<UIInput>();
			_searchBtn	= _panelTransform.Find("Button_search").gameObject;
			_myUID		= _panelTransform.Find("MyID").GetComponent<UIInput>();
			// Shows the player's own pid as both value and placeholder.
			_myUID.value = PlayerData.instance.pid;
			_myUID.defaultText = PlayerData.instance.pid;
		}

		protected override void V_ProcessLabel()
		{
			SetUILabel("Button_search/Label"		, TableManager.GetString(711) );			//搜尋
			SetUILabel("Input_search/Label"			, TableManager.GetString(710) );			//請輸入玩家ID
			SetUILabel("MyID/Label"					, TableManager.GetString(708) );			//我的ID
		}

		protected override bool V_OnNguiWndEvent(aNguiEvent e)		
		{
			bool retBool = false;
			if( e.eventType == NguiEventType.onClick)
			{
				if(e.fromGameObj.Equals ( _searchBtn))
				{
					string UID = _inputBox.value;

					// Only exactly nine digits pass: "123456789" passes, while "12345678" and
					// "12345678a" fail. IgnoreCase has no effect on digits.
					if(Regex.IsMatch(UID, "^[0-9]*$", RegexOptions.IgnoreCase) && UID.Length == 9)
					{
						//9碼為正確的ID
					}else{
						MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(24));
						return true;
					}
					//資料正確, 但不能搜尋到自己
					if(UID == PlayerData.instance.pid)
					{
						MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(25));
						_inputBox.value = string.Empty;
						return true;
					}
					//不能是已經是自己的好友
					if(PlayerData.instance.friendMgr.isFriend(UID))
					{ 
						MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(726));
						_inputBox.value = string.Empty;
						return true;
					}
					//不能重複邀請
					if(PlayerData.instance.friendMgr.isInvited(UID))
					{
						MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(725));
						_inputBox.value = string.Empty;
						return true;
					}
					//不能超過好友人數上限
					if(PlayerData.instance.friendMgr.GetFriendCount() >= PlayerData.instance.friendLimit)
					{
						MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(742));
						return true;
					}
					
					// The previous result is cleared before the request, so UISearchMsg reads only
					// this search's result. The input is cleared after its value has been sent.
					PlayerData.instance.friendMgr.ClearSearchResult();
					NetRequest.instance.requestSearchFriend(_inputBox.value);
					MainBaseBehaviour.procMgr.showWaiting(true);
					_inputBox.value = string.Empty;
					retBool = true;
				}
			}
			return retBool;
		}
	}
	// ================================
	// ================================
	internal class UISearchMsg: WndBase
	{
		public string _inputMsg;
		
		GameObject _confirmBtn	= null;
		GameObject _yesBtn		= null;
		GameObject _noBtn		= null;
		UILabel _mainContent	= null;
		
		public UISearchMsg( ProcBase proc ) : base(proc)	
		{
			_prefabName = "UIFriends_search_Msg";
			_pixelPerfect = false;
		}

		protected override void V_Create()
		{
			visible = false;
			_confirmBtn		= _panelTransform.Find("Main/Button_confirm").gameObject;
			_yesBtn			= _panelTransform.Find("Main/Button_yes").gameObject;
			_noBtn			= _panelTransform.Find("Main/Button_no").gameObject;
			_mainContent	= _panelTransform.Find("Main/Label_content").GetComponent<UILabel>();
		}

		protected override bool V_OnNguiWndEvent(aNguiEvent e)		
		{
			// Each of the three buttons closes the window, and every event is reported as handled.
			if( e.eventType == NguiEventType.onClick)
			{
				if(e.fromGameObj.Equals(_noBtn))
				{
					//不要加以好友
					visible = false;
				}else if(e.fromGameObj.Equals(_yesBtn))
				{
					//要加入好友
					if(PlayerData.instance.friendMgr.GetSearchResult().pid != PlayerData.instance.pid)
					{
						NetRequest.instance.requestInviteFriend(PlayerData.instance.friendMgr.GetSearchResult().pid);
						MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(762)); //顯示訊息：已邀請該玩家
					}
					visible = false;
				}else if(e.fromGameObj.Equals(_confirmBtn))
				{
					//沒有查到該名玩家
					visible = false;
				}
			}
			
			return true;
		}
		
		protected override void V_ProcessLabel()
		{
			SetUILabel("Main/Label_title", TableManager.GetString(712) );			//搜尋結果
			SetUILabel("Main/Button_no/Label", TableManager.GetSysString(1027));	//取消
			SetUILabel("Main/Button_yes/Label", TableManager.GetString(713) );		//発出朋友申請
			SetUILabel("Main/Button_confirm/Label", TableManager.GetString(1018) );	//確認
		}
		
		//顯示搜尋結果視窗
		private void initWnd()
		{
			//再度向server取得搜尋結果的人物資訊
			NetRequest.instance.requestSearchFriend(_inputMsg);
		}
		
		public void showWndSuccess()
		{
			MainBaseBehaviour.procMgr.showWaiting(false);
			visible = true;
			// Called for ON_SEARCH_FRIEND_REPLY. Name text and the yes/no buttons are set only
			// when the result carries a non-empty pid.
			if(PlayerData.instance.friendMgr.GetSearchResult().pid != string.Empty)
			{
				_mainContent.text = string.Format( TableManager.GetString(714), PlayerData.instance.friendMgr.GetSearchResult().nickname );	//顯示搜尋結果資料
				_yesBtn.SetActive(true);		//發出朋友申請	開
				_noBtn.SetActive(true);			//取消			開
				_confirmBtn.SetActive(false);	//確認			關
			}
			Debug.LogWarning("#Search Result ID = " + PlayerData.instance.friendMgr.GetSearchResult().pid);
		}
		
		public void showWndFail()
		{
			// Called for ON_SEARCH_FRIEND_FAIL_REPLY. Only the confirm button stays active.
			MainBaseBehaviour.procMgr.showWaiting(false);
			visible = true;
			_mainContent.text		= TableManager.GetString(724); //沒有資料
			_yesBtn.SetActive(false);
			_noBtn.SetActive(false);
			_confirmBtn.SetActive(true);
			Debug.LogWarning("#Search Result ID = " + PlayerData.instance.friendMgr.GetSearchResult().pid);
		}
	}
}
