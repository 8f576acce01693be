/*
 * Runs the hero door screen, a lottery screen where the player picks a door type, picks a lottery
 * from a scrolling list, chooses a single or multiple draw and then sees the rewards. ProcHeroDoor
 * creates its nested windows, wires their delegates to its own handlers and reacts to network
 * replies. The list reply starts icon loading and the first list fill. The result reply starts
 * Co_DoorOpen, which waits for HeroDoorOpener's static result lists, loads their icons, and then
 * either plays the opening sequence or shows UIHeroResult directly. UIDoorWnd.updateAll picks the
 * cost kind and stores it in the proc's _lostCostType; it is sent with the buy request, and
 * checkBuy validates against that same kind. When the result window's OK chain ends,
 * Co_BackToHeroDoorUI frees the opening resources and restores the browsing windows.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EldaTor;
using Mars;
/// <summary>
/// Holds screen state shared with the nested windows. UIDoorWnd reads and writes curSelectingID and
/// _lostCostType through its _procHeroDoor reference, so these must match what that window last
/// displayed.
/// </summary>
public class ProcHeroDoor : ProcBase
{

    #region /* variables */
	/// <summary>
	/// Door type values raised by UIDoorType.switchEvent (0 and 1); UIDoorList.setType and
	/// RegistLotteryIcon use them to fetch lotteries by type.
	/// </summary>
	public const int HERO_DOOR_TYPE_NORMAL = 0;
	public const int HERO_DOOR_TYPE_SPECIAL = 1;
	/// <summary>
	/// Plays the opening sequence. It is disposed wherever bDoorOpened is set, because Co_DoorOpen
	/// sets that flag just before starting it.
	/// </summary>
	HeroDoorOpener doorOpener = new HeroDoorOpener();
	#region /* UI */
	UIHeroDoorBG 	bgWnd;
	UIDoorType 		doorTypeWnd;
	UIDoorList 		doorListWnd;
	UIHeroResult 	heroResultWnd;
	UIDoorWnd 		doorWnd;
	UIRareHeroList 	rareHeroList;
	NameInfo 		nameInfoUI;
	UIItemInfo 		_uiItemInfo;
	#endregion
	/// <summary>
	/// Set in Co_DoorOpen once result icons are loaded and cleared in Co_BackToHeroDoorUI. Return
	/// and V_Proc_Destroy use it to choose between leaving the screen and tearing down an opened
	/// draw.
	/// </summary>
	bool bDoorOpened = false;
	/// <summary>
	/// -1 matches no door type, so the first SwitchEvent call always fills the list.
	/// </summary>
	int curSelectingType=-1;
	/// <summary>
	/// Lottery ID of the door last clicked; OpenDoorEvent sends it and UIDoorWnd.checkBuy looks its
	/// row up.
	/// </summary>
	int curSelectingID = 0;
	/// <summary>
	/// Cost kind chosen by UIDoorWnd.updateAll: 0 free draw, 1 cost item, 2 gold, 3 money, matching
	/// the cases in checkBuy; sent with the buy request.
	/// </summary>
	int _lostCostType = 0;
	/// <summary>
	/// True while DelayShowResult has the result panel moved 5000 units up, so Return can move it
	/// back if that coroutine is stopped midway.
	/// </summary>
	bool bPanelShifted = false;
	#endregion
	
    #region /* destroy	*/
    /// <summary>
    /// Resets the selection so a later visit starts fresh. It stops coroutines run through Main
    /// before dropping window references, and disposes the opener only when a draw was opened.
    /// Time.timeScale is set back to 1 so the next screen runs at normal speed, whatever value it
    /// held.
    /// </summary>
    protected override void V_Proc_Destroy()
    {
		curSelectingID = 0;
		curSelectingType = -1;
		
		ObserverLinker_Destroy();
		Main.Instance.StopCoroutineAll();
		bgWnd 			= null;
		doorTypeWnd 	= null;
		doorListWnd 	= null;
		heroResultWnd 	= null;
		doorWnd 		= null;
		nameInfoUI 		= null;
		rareHeroList	= null;
		_uiItemInfo		= null;
		if(bDoorOpened)
		{
			doorOpener.Dispose();
			UjUtils.MemFree(UjUtils.eMemFree.All);
		}
		Time.timeScale = 1.0f;
    }
    #endregion

    #region /* create */
    /// <summary>
    /// Windows can be added only while bEnableAddWnd is true, so it is switched off again after the
    /// last AddWnd. Each window gets this proc, which UIDoorWnd casts back to ProcHeroDoor.
    /// </summary>
    protected override void V_Proc_Create()
    {
        bEnableAddWnd = true;
		bgWnd = new UIHeroDoorBG(this);
		AddWnd(DefWndNameID.UI_HERO_DOOR_BG, bgWnd);
		
		doorTypeWnd = new UIDoorType(this);
		AddWnd(DefWndNameID.UI_HERO_DOOR_TYPE, doorTypeWnd);
		
		doorListWnd = new UIDoorList(this);
		AddWnd(DefWndNameID.UI_HERO_DOOR_List, doorListWnd);
		
		heroResultWnd = new UIHeroResult(this);
		AddWnd(DefWndNameID.UI_HERO_DOOR_HERORESULT, heroResultWnd);
		
		doorWnd = new UIDoorWnd(this);
		AddWnd(DefWndNameID.UI_HERO_DOOR_DOORWND, doorWnd);
		
		rareHeroList = new UIRareHeroList(this);
		AddWnd(DefWndNameID.UI_HERO_DOOR_RARELIST, rareHeroList);
		
		nameInfoUI = new NameInfo(this);
		AddWnd(DefWndNameID.UI_HERO_DOOR_NAMEINFO, nameInfoUI);
		
		_uiItemInfo = new UIItemInfo(this);
		AddWnd(DefWndNameID.UI_HERO_DOOR_ITEMINFO, _uiItemInfo);
		bEnableAddWnd = false;
		
		// In client testing mode no list request is sent, so nothing here starts
		// WaitIconLoadFinish. Otherwise the loading and waiting overlays stay up until the reply
		// handlers clear them.
		if( !Main.Instance.IsClientTesting )
		{
			MainBaseBehaviour.procMgr.showLoading(true);
			MainBaseBehaviour.procMgr.showWaiting(true);
			NetRequest.instance.requestCommand(CommandType.GET_LOTTERY_LIST);
		}
    }
    /// <summary>
    /// Runs after the windows exist. It wires each window delegate to a handler here and hides the
    /// windows that appear only after a door click or a draw. It then subscribes to the four reply
    /// kinds handled in V_onNetReplySubjectNotify.
    /// </summary>
    protected override void V_Create_End()
    {
		doorTypeWnd.switchEvent += this.SwitchEvent;
		doorListWnd.doorClickEvent += this.DoorClickEvent;
		heroResultWnd.okEvent += this.BackToHeroDoorUIEvent;
		doorWnd.doorOpenEvent += this.OpenDoorEvent;
		nameInfoUI.skipEvent += this.SkipDoorMovieEvent;
		
		heroResultWnd.visible = false;
		doorWnd.visible = false;
		rareHeroList.visible = false;
		nameInfoUI.visible = false;
		
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_LOTTERY_LIST_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_LOTTERY_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_LOTTERY_RESULT_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_ERROR_CODE_REPLY).observer);
		
		TitanStack.AndroidBinding.ResumeLibrary();
    }
    #endregion

	#region /* network event */
	/// <summary>
	/// Error replies only drop the waiting overlay. The list reply starts icon loading before the
	/// list is shown, the update reply refreshes the free badges, and the result reply starts
	/// Co_DoorOpen. The loading overlay raised in V_Proc_Create is cleared at the end of
	/// WaitIconLoadFinish, not here.
	/// </summary>
	protected override void V_onNetReplySubjectNotify(Subject suject, eSubjectKind notifyKind, ArrayList args)
    {
        switch( notifyKind)
        {
        case eSubjectKind.ON_ERROR_CODE_REPLY:
            MainBaseBehaviour.procMgr.showWaiting(false);
            break;
        case eSubjectKind.ON_LOTTERY_LIST_REPLY:
			MainBaseBehaviour.procMgr.showWaiting(false);
			Main.Instance.StartCoroutine(WaitIconLoadFinish());
			break;
        case eSubjectKind.ON_UPDATE_LOTTERY_REPLY:
			doorTypeWnd.updateFreeTip();
			break;
		case eSubjectKind.ON_LOTTERY_RESULT_REPLY:
			Debug.LogWarning("ON_LOTTERY_RESULT_REPLY");
			MainBaseBehaviour.procMgr.showWaiting(false);
			Main.Instance.StartCoroutine(Co_DoorOpen());
			break;
        }
    }
    #endregion

	/// <summary>
	/// Registers Return as the handler for the shared return button while this proc is active.
	/// </summary>
	protected override void V_TransformSceneIn()
    {
        MainBaseBehaviour.procMgr.setReturnProcFunc(procID, this.Return);
    }
	
	#region /* Load Icon */
	/// <summary>
	/// Registers icons for lotteries of both door types, then polls once per frame until IconLoader
	/// finishes. It refreshes the free badges and selects type 0. One frame passes between filling
	/// the list and hiding the loading overlay.
	/// </summary>
	IEnumerator WaitIconLoadFinish()
	{
		RegistLotteryIcon(0);
		RegistLotteryIcon(1);
		IconLoader.Instance.startLoad();
		
		while( !IconLoader.Instance.IsLoadFinish )
		{
			yield return 0;
		}
		
		doorTypeWnd.updateFreeTip();
		SwitchEvent(0);
		yield return 0;
		MainBaseBehaviour.procMgr.showLoading(false);
	}
	/// <summary>
	/// For each lottery of the given type, registers its icon and, when that item row exists, the
	/// cost item's icon. Lotteries without a table row are skipped. The caller calls startLoad once
	/// both types are registered.
	/// </summary>
	void RegistLotteryIcon(int lotteryType)
	{
		List<Lottery> lotList = null;
		lotList = PlayerData.instance.lotteryMgr.getLotteryListByType(lotteryType);
		LotteryRow lotteryRow = null;
		for(int i=0; i<lotList.Count; i++)
		{
			lotteryRow = TableManager.GetItem<LotteryTable, LotteryRow>((uint)lotList[i].ID);
			if( lotteryRow == null )
			{
				continue;
			}
			
			IconLoader.Instance.register(lotteryRow.iconID);
			
			ItemRow costItem = TableManager.GetItem<ItemTable, ItemRow>((uint)lotteryRow.costItemID);
			if( costItem != null)
			{
				IconLoader.Instance.register(costItem.iconID);
			}
		}
	}
	#endregion
	
	#region /* wnd event */
	/// <summary>
	/// While a draw is open, the return button goes back to the door screen instead of Home.
	/// Running coroutines are stopped first so a half-finished DelayShowResult cannot complete
	/// later. Its 5000-unit shift is then undone by hand, because its own restore step will no
	/// longer run.
	/// </summary>
	void Return(eProcID procID)
    {
		if(bDoorOpened)
		{
			Main.Instance.StopCoroutineAll();
			if(bPanelShifted)
			{
				heroResultWnd.GetPanelGameObj().transform.position -= Vector3.up * 5000;
				bPanelShifted = false;
			}
			BackToHeroDoorUIEvent();
		}
		else
		{
			MainBaseBehaviour.procMgr.switchToProc(eProcID.Home);
		}
    }
    /// <summary>
    /// A repeat of the current type is ignored, so the list is not rebuilt. The new type is
    /// remembered for Co_BackToHeroDoorUI, which refills the list with it.
    /// </summary>
    void SwitchEvent(int type)
    {
		if(curSelectingType==type)
        {
			return;
		}
		doorListWnd.setType(type);
		curSelectingType = type;
    }
    /// <summary>
    /// Shows the cost window and the rare list for the clicked lottery. setID also recomputes
    /// _lostCostType, which OpenDoorEvent sends next.
    /// </summary>
    void DoorClickEvent(int ID)
    {
        doorWnd.visible = true;
		doorWnd.setID(ID);
		rareHeroList.setContent(ID);
		curSelectingID = ID;
    }
    /// <summary>
    /// Clears the previous draw's results first, because Co_DoorOpen waits until
    /// HeroDoorOpener.itemList has entries again. resultCount is the draw count of the pressed
    /// button. The done-window pause stays on until Co_DoorOpen's no-effect branch or UIDoorList
    /// becoming visible lifts it.
    /// </summary>
    void OpenDoorEvent(int resultCount)
    {
		HeroDoorOpener.itemList.Clear();
		if( !Main.Instance.IsClientTesting )
		{
			NetRequest.instance.requestBuyLottery(curSelectingID, _lostCostType, resultCount);
			MainBaseBehaviour.procMgr.showWaiting(true);
		}
		MainBaseBehaviour.procMgr.pauseShowDoneWnd(true);
    }
	/// <summary>
	/// With the opening effect on, hides all browsing UI and shows the name panel with its skip
	/// button off. It then polls each frame until itemList has entries; nothing in this method
	/// fills it. Icons are registered for the drawn items and for the keys of both bonus
	/// dictionaries, and the method waits for them to load before marking the door opened.
	/// </summary>
	IEnumerator Co_DoorOpen()
	{
		if(gDefines.EnableUseHeroDoorEffect)
		{
			MainBaseBehaviour.procMgr.showLoading(true);
			MainBaseBehaviour.procMgr.showReturn(false);
			MainBaseBehaviour.procMgr.SetPlayerInfoVisible(false);
			
			bgWnd.visible	 		= false;
			doorTypeWnd.visible 	= false;
			doorListWnd.visible 	= false;
			doorWnd.visible 		= false;
			rareHeroList.visible 	= false;
			nameInfoUI.visible 		= true;
			nameInfoUI.SkipBtn.SetActive(false);
		}
		while( HeroDoorOpener.itemList.Count==0 )
		{
			yield return 0;
		}
		
		ItemRow itemRow = null;
		for(int i=0; i<HeroDoorOpener.itemList.Count; i++)
		{
			itemRow = TableManager.GetItem<ItemTable, ItemRow>( (uint)HeroDoorOpener.itemList[i] );
			if (itemRow == null)
			{
				continue;
			}
			
			IconLoader.Instance.register(itemRow.iconID);
		}
		
		foreach( KeyValuePair<int, int> kvp in HeroDoorOpener.addedDict )
		{
			itemRow = TableManager.GetItem<ItemTable, ItemRow>( (uint)kvp.Key );
			if (itemRow == null)
			{
				continue;
			}
			
			IconLoader.Instance.register(itemRow.iconID);
		}
		
		foreach( KeyValuePair<int, int> kvp in HeroDoorOpener.cumulativeDict )
		{
			itemRow = TableManager.GetItem<ItemTable, ItemRow>( (uint)kvp.Key );
			if (itemRow == null)
			{
				continue;
			}
			
			IconLoader.Instance.register(itemRow.iconID);
		}
		
		IconLoader.Instance.startLoad();
		while( !IconLoader.Instance.IsLoadFinish )
		{
			yield return 0;
		}
		
		// Set before playback starts, so Return and V_Proc_Destroy treat the draw as open even if
		// the sequence is interrupted.
		bDoorOpened = true;
		
		if(gDefines.EnableUseHeroDoorEffect)
		{
			yield return 0;
			// One frame after loading, the opener is started with the skip button and the CueEvent
			// and ShowResultEvent callbacks.
			Main.Instance.StartCoroutine( this.doorOpener.Open(nameInfoUI.SkipBtn, ShowResultEvent, CueEvent) );
		}
		else
		{
			// Without the effect, the done-window pause and waiting overlay are released here and
			// the results are shown at once.
			MainBaseBehaviour.procMgr.pauseShowDoneWnd(false);
			MainBaseBehaviour.procMgr.showWaiting(false);
			ShowResultEvent();
		}
		
	}
	void SkipDoorMovieEvent()
	{
		doorOpener.Skip();
	}
	/// <summary>
	/// A cue index at or past the drawn item count is ignored, so extra cues do not index out of
	/// range.
	/// </summary>
	void CueEvent(int cueIndex)
	{
		if( cueIndex >= HeroDoorOpener.itemList.Count)
		{
			return;
		}
		
		nameInfoUI.SetNameInfo(HeroDoorOpener.itemList[cueIndex] );
	}
	void ShowResultEvent()
	{
		Main.Instance.StartCoroutine( DelayShowResult() );
	}
	/// <summary>
	/// Lifts the panel 5000 units while startShow builds the item clones and keeps it there for
	/// half a second. Only then is it scaled in and moved back. It also releases a tutorial wait,
	/// hides the name panel and resets Time.timeScale to 1.
	/// </summary>
	IEnumerator DelayShowResult()
	{
		Transform panelTrans = heroResultWnd.GetPanelGameObj().transform;
		panelTrans.position += Vector3.up * 5000;
		bPanelShifted = true;
		
		heroResultWnd.visible = true;
		heroResultWnd.startShow();
		
		yield return new WaitForSeconds(0.5f);
		
		heroResultWnd.playTweenScale();
		
		panelTrans.position -= Vector3.up * 5000;
		bPanelShifted = false;
		
		UITutorialWaitStep.FinishWait = true;
		
		nameInfoUI.visible = false;
		
		Time.timeScale = 1.0f;
	}
	
	/// <summary>
	/// Loading is shown only on the effect path, where Co_DoorOpen hid the browsing UI. The return
	/// button is restored in both cases.
	/// </summary>
	void BackToHeroDoorUIEvent()
	{
		if(gDefines.EnableUseHeroDoorEffect)
		{
			MainBaseBehaviour.procMgr.showLoading(true);
		}
		MainBaseBehaviour.procMgr.showReturn(true);
		Main.Instance.StartCoroutine(Co_BackToHeroDoorUI());
	}
	
	
	
	/// <summary>
	/// Disposes the opener, the model fetcher and audio, then waits one frame before the global
	/// memory free and a further 0.1 seconds. It then restores the music and browsing windows. The
	/// list is refilled with curSelectingType so each row is redrawn from current lottery data.
	/// </summary>
	IEnumerator Co_BackToHeroDoorUI()
	{
		doorOpener.Dispose();
		bDoorOpened = false;
		
		ChaModelGenerator.DisposeAbFetcher();
		GameAudioLoader.Instance.disposeResource();
		yield return 0;
		UjUtils.MemFree(UjUtils.eMemFree.All);
		
		yield return new WaitForSeconds(0.1f);
		
		UIAudio.Instance.SwitchMusicByProcID(eProcID.HeroDoor);
		bgWnd.visible 			= true;
		doorTypeWnd.visible		= true;
		doorListWnd.visible		= true;
        doorListWnd.setType(curSelectingType);
        heroResultWnd.visible 	= false;
		
		MainBaseBehaviour.procMgr.SetPlayerInfoVisible(true);
		MainBaseBehaviour.procMgr.showLoading(false);
	}
	
	/// <summary>
	/// Called by UIDoorWnd when it closes, because DoorClickEvent opens the rare list alongside it.
	/// </summary>
	public void closeRareHeroList()
	{
		rareHeroList.visible = false;
	}
	#endregion
	
	#region /* Item Info */
	/// <summary>
	/// Opens the item info window; the null check covers calls made after V_Proc_Destroy has
	/// cleared the field.
	/// </summary>
	public void showItemInfo(int itemID , int itemCnt)
	{
		if (_uiItemInfo != null)
		{
			_uiItemInfo.visible = true;
			_uiItemInfo.SetItem(itemID, itemCnt);
		}
	}
	#endregion



	#region /* UI */
	// ---- UIHeroDoorBG ----
    sealed class UIHeroDoorBG : WndBase
	{
	    /// <summary>
	    /// Background window holding only a help label, filled from the string table.
	    /// </summary>
	    public UIHeroDoorBG(ProcBase proc)
			: base(proc)
		{
            _prefabName = "UIHerodoor_bg";
			_pixelPerfect = false;
        }
		protected override void V_ProcessLabel()
		{
			SetUILabel("Label_help/Label", TableManager.GetString(509));
		}
    }
	
	// ---- UIDoorList ----
	sealed class UIDoorList : WndBase
	{
        /// <summary>
        /// Raised with the lottery ID stored on the clicked list item.
        /// </summary>
        public delegate void DoorClickDelegate(int doorID);
		public DoorClickDelegate doorClickEvent;
		
		/// <summary>
		/// Scroll view that recycles list items; each item is keyed by its lottery ID.
		/// </summary>
		UjScrollView _ujScrollUI;
		/// <summary>
		/// Lottery IDs for the current door type, in the order lotteryMgr returns them; rebuilt by
		/// setType.
		/// </summary>
		List<int> _idList;
		string _tokenStr = string.Empty;
		string _limitTimeStr = string.Empty;
		string _freeTimeStr = string.Empty;
		
	    public UIDoorList(ProcBase proc)
			: base(proc)
		{
            _prefabName = "UIHerodoorList";
			_pixelPerfect = false;
        }
		/// <summary>
		/// Links the scroll view to the Item_Herodoor template and subscribes to lottery time
		/// updates, which drive checkAllTime. V_Destroy unsubscribes the same handler.
		/// </summary>
		protected override void V_Create()
        {
			_ujScrollUI = _panelGameObj.GetComponent<UjScrollView>();
			_ujScrollUI.InitLink(_panelGameObj, "Item_Herodoor");
			_ujScrollUI.Reposition();
            
            PlayerData.instance.lotteryMgr.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_LOTTERY_TIME, localGameUpdater);
		}
		/// <summary>
		/// Unsubscribes first, then removes every delegate in the invocation list and nulls the
		/// field, so no handler stays referenced.
		/// </summary>
		protected override void V_Destroy()
		{
			PlayerData.instance.lotteryMgr.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_LOTTERY_TIME, localGameUpdater);
			
			if(doorClickEvent != null)
			{
				Delegate[] allDeleate = doorClickEvent.GetInvocationList() as Delegate[];
				for(int i=0; i<allDeleate.Length; i++)
				{
                    doorClickEvent -= (DoorClickDelegate)allDeleate[i];
				}
				doorClickEvent = null;
			}
		}
		/// <summary>
		/// Caches the format strings used for every row: token count, remaining limit time and
		/// free-draw countdown.
		/// </summary>
		protected override void V_ProcessLabel()
		{
			_tokenStr = TableManager.GetString(510);
			_limitTimeStr = TableManager.GetString(517);
			_freeTimeStr = TableManager.GetString(516);
		}
		/// <summary>
		/// A press on a list item starts or cancels PressPresenter for that item's key. A click is
		/// dropped when PressPresenter reports a completed press; otherwise it raises
		/// doorClickEvent with the item's lottery ID. Items are matched by comparing the event
		/// object with each keyed scroll item.
		/// </summary>
		protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
			if (e.eventType == NguiEventType.onPress)
            {
				foreach(int t in _ujScrollUI.GetAllKey<int>())
				{
					if (e.fromGameObj.Equals(_ujScrollUI.GetItem<int>(t)))
					{
						if ((bool) e.value)
                        {
							PressPresenter.press ( onPress, t );
						}
						else
						{
							PressPresenter.cancel();
                        }
						return true;
					}
				}
			}
			else if (e.eventType == NguiEventType.onClick)
            {
				if( PressPresenter.checkPressed() )
				{
					return true;
                }
				
                foreach (int t in _ujScrollUI.GetAllKey<int>())
                {
                    if (e.fromGameObj.Equals(_ujScrollUI.GetItem<int>(t)))
                    {
						if(doorClickEvent != null)
						{
 							doorClickEvent(t);
						}
						else
						{
							Debug.LogWarning("doorOpenEvent == null");
						}
                        return true;
                    }
                }
			}
			return false;
		}
		/// <summary>
		/// Becoming visible lifts the done-window pause set by OpenDoorEvent.
		/// </summary>
		protected override void V_postVisible(bool isVisible)
        {
			if(isVisible)
			{
     			MainBaseBehaviour.procMgr.pauseShowDoneWnd(false);
			}
			
			base.V_postVisible(isVisible);
		}

		private void onPress(object arg)
		{
			MainBaseBehaviour.procMgr.showMsgBox( string.Empty, "test press!!:"+(int)arg);
		}
		/// <summary>
		/// Only the lottery time event is handled; it refreshes the timers of every row.
		/// </summary>
		void localGameUpdater(eGameDataUpdate eventName, ArrayList args)
		{
			switch(eventName)
			{
			case eGameDataUpdate.ON_UPDATE_LOTTERY_TIME:
				checkAllTime();
				break;
			}
		}
		
		/// <summary>
		/// An unknown type leaves the list unchanged. _idList is reused, and the scroll view is
		/// given the count, which drives dynamicUpdateItem for each item.
		/// </summary>
		public void setType(int type)
		{
			List<Lottery> lotteryList = null;
			switch( type )
			{
			case ProcHeroDoor.HERO_DOOR_TYPE_NORMAL:
				lotteryList = PlayerData.instance.lotteryMgr.getLotteryListByType(ProcHeroDoor.HERO_DOOR_TYPE_NORMAL);
				break;
			case ProcHeroDoor.HERO_DOOR_TYPE_SPECIAL:
				lotteryList = PlayerData.instance.lotteryMgr.getLotteryListByType(ProcHeroDoor.HERO_DOOR_TYPE_SPECIAL);
				break;
			default:
				break;
			}
			if (lotteryList==null)
            {
				return;
			}
			if (_idList == null)
			{
				_idList = new List<int>();
			}
			else
			{
				_idList.Clear();
			}
			int count = lotteryList.Count;
			for(int i=0; i<count; i++)
			{
				_idList.Add(lotteryList[i].ID);
			}
			if (_ujScrollUI != null && _idList != null)
			{
				_ujScrollUI.SetContent(_idList.Count, dynamicUpdateItem);
			}
		}
		/// <summary>
		/// Redraws one row only if its item is on screen and both the table row and the player's
		/// lottery exist.
		/// </summary>
		public void updateLottery(int ID)
		{
			GameObject obj = _ujScrollUI.GetItem<int>(ID);
			if( obj == null )
			{
				return;
			}
			
			LotteryRow lotteryRow = TableManager.GetItem<LotteryTable, LotteryRow>((uint)ID);
			if( lotteryRow == null)
			{
				return;
			}
			Lottery lottery = PlayerData.instance.lotteryMgr.getLottery(ID);
			if( lottery == null)
			{
				return;
			}
			
			setup(ID, obj, lottery, lotteryRow);
		}
		
		
		
		/// <summary>
		/// Fills one row with the name, the icon, the quota for resetType 2, a free tag when a free
		/// draw is available now, and either the token count or the coin price. With isCheckTime
		/// true it ends in checkTime, which calls back with false so the two do not recurse.
		/// </summary>
		void setup(int ID, GameObject obj, Lottery lottery, LotteryRow lotteryRow, bool isCheckTime = true)
		{
			if( obj == null ||
				lottery == null ||
				lotteryRow ==null)
			{
				return;
			}
			
			Transform objTran = obj.transform;
			
			UILabel labelName = objTran.Find("Label_itemName").GetComponent<UILabel>();
			labelName.text = TableManager.getLotteryName((uint)lotteryRow.id);
			
			UITexture iconTexture = objTran.Find("Texture_icon").GetComponent<UITexture>();
			IconLoader.Instance.loadIcon(lotteryRow.iconID, iconTexture);
			
			GameObject goPriceFreeQuota = objTran.Find("price/Label_price_freeQuota").gameObject;
			UILabel labelPriceFreeQuota = goPriceFreeQuota.GetComponent<UILabel>();
			GameObject goPriceFree = objTran.Find("price/Label_price_free").gameObject;
			UILabel labelPriceFree = goPriceFree.GetComponent<UILabel>();
			
			labelPriceFree.text = TableManager.GetString(515);
			GameObject goPriceToken = objTran.Find("price/Label_price_token").gameObject;
			UILabel labelPriceToken = goPriceToken.GetComponent<UILabel>();
			GameObject goPrice = objTran.Find("price/Label_price").gameObject;
			UILabel labelPrice = goPrice.GetComponent<UILabel>();
			
			GameObject goIcon = objTran.Find("price/Sprite_icon").gameObject;
			UITexture spriteIcon = goIcon.GetComponent<UITexture>();
			
			// hero door special always show quota
			if( lotteryRow.resetType == 2)
			{
				goPriceFreeQuota.SetActive(true);
				// Example: player freeCount 2 and row freeCount 3 format the quota with "2/3". At
				// 0 a fixed table string replaces the quota.
				if( lottery.freeCount > 0)
				{
					labelPriceFreeQuota.text = string.Format(TableManager.GetString(524), lottery.freeCount + "/" + lotteryRow.freeCount);
				}
				else
				{
					labelPriceFreeQuota.text = TableManager.GetString(525);
				}
			}
			else
			{
				goPriceFreeQuota.SetActive(false);
			}
			
			// show free text
			if(lottery.freeCount > 0 && TimeCounter.getServerTimeLeft(lottery.freeIntervalTime) <= 0 )
			{
				// The free tag needs both a remaining free count and an elapsed interval, where
				// time left is 0 or less.
				goPriceFree.SetActive(true);
			}
			else
			{
				goPriceFree.SetActive(false);
			}
			goIcon.SetActive(true);
			
			// The do/while(false) block lets the token branch leave with break. lostCostAddLocker
			// records that the token price was shown, so the coin price below is skipped.
			bool lostCostAddLocker = false;
			do
			{
				if( lotteryRow.costItemID > 0 )
				{
					int costItemCnt = PlayerData.instance.itemMgr.GetItemNum(lotteryRow.costItemID);
					// Tokens are shown when the player holds any, or when the row has no coin
					// price (minCost ≤ 0). In that case the count 0 is shown.
					if(costItemCnt>0 || lotteryRow.minCost <= 0)
					{
						goPrice.SetActive(false);
						goPriceToken.SetActive(true);
						labelPriceToken.text = string.Format(_tokenStr, costItemCnt);
						
						ItemRow item = TableManager.GetItem<ItemTable, ItemRow>((uint)lotteryRow.costItemID);
						if(item != null)
						{
							IconLoader.Instance.loadIcon(item.iconID, spriteIcon);
						}
						else
						{
							IconLoader.Instance.loadIcon("0", spriteIcon);
						}
						lostCostAddLocker = true;
                        break;
                    }
                }
			}while(false);
			
			if( !lostCostAddLocker )
			{
				goPriceToken.SetActive(false);
				goPrice.SetActive(true);
				
				labelPrice.text = lotteryRow.minCost.ToString();
				
				int lostCostIconID = 0;
				if(lotteryRow.costCoinType == 1)
				{
					lostCostIconID = 1; //eItemRole_money
				}
				else
				{
					lostCostIconID = 2; // eItemRole_gold
				}
				
				string lostCostIcon = TableManager.getItemIcon((uint)lostCostIconID);
				if(lostCostIcon != string.Empty)
				{
					IconLoader.Instance.loadIcon(lostCostIcon, spriteIcon);
				}
				else
				{
					IconLoader.Instance.loadIcon("0", spriteIcon);
				}
			}
			
			if( isCheckTime )
			{
				checkTime(ID, obj);
			}
		}
		
		/// <summary>
		/// 檢查大廳時間
		/// </summary>
		void checkAllTime()
		{
			List<int> allKeys = _ujScrollUI.GetAllKey<int>();
			foreach(int key in allKeys)
			{
				checkTime(key, _ujScrollUI.GetItem<int>(key));
			}
		}
		
		/// <summary>
		/// Updates the limit and free countdown labels. An endTime of -1 hides the limit label.
		/// Otherwise the remaining server time is clamped at 0, so an expired lottery shows zero
		/// instead of a negative time.
		/// </summary>
		void checkTime(int ID, GameObject obj)
		{
			if( obj == null )
			{
				return;
			}
			LotteryRow lotteryRow = TableManager.GetItem<LotteryTable, LotteryRow>((uint)ID);
			if( lotteryRow == null)
			{
				return;
			}
			Lottery lottery = PlayerData.instance.lotteryMgr.getLottery(ID);
			if( lottery == null)
			{
				return;
			}
			
			Transform objTran = obj.transform;
			UILabel labelLimitTime = objTran.Find("Label_limitTime").GetComponent<UILabel>();
			UILabel labelLimit = objTran.Find("Label_Limit").GetComponent<UILabel>();
			
			int endTime = lottery.endTime;
			if( endTime == -1 )
			{
				objTran.Find("Label_Limit").gameObject.SetActive(false);
				labelLimit.text = string.Empty;
				labelLimitTime.text = string.Empty;
			}
			else
			{
				objTran.Find("Label_Limit").gameObject.SetActive(true);
				labelLimit.text = TableManager.GetString(511);
				endTime = TimeCounter.getServerTimeLeft( endTime );
				if( endTime < 0 )
				{
					endTime = 0;
				}
				labelLimitTime.text = string.Format(_limitTimeStr, ToolsHelp.convertTimeToStr(endTime, false, false ) );
			}
			
			labelLimitTime = objTran.Find("Label_FreeTime").GetComponent<UILabel>();
			switch(lotteryRow.resetType)
			{
			case 1: // normal hero door
				{
					// Normal doors refill locally. Once the interval has elapsed, freeCount is set
					// back to the row's freeCount and the row is redrawn without checking time
					// again.
					int freeLeftTime = TimeCounter.getServerTimeLeft( lottery.freeIntervalTime );
					if(freeLeftTime <=0 )
					{
						lottery.freeCount = lotteryRow.freeCount;
						setup(ID, obj, lottery, lotteryRow, false);
						labelLimitTime.text = string.Empty;
					}
					else
					{
						labelLimitTime.text = string.Format(_freeTimeStr, ToolsHelp.convertTimeToStr(freeLeftTime, false, false ) );
					}
				}
				break;
				
			case 2: // hero door special
				// Special doors are not refilled here; the countdown shows only while free draws
				// remain.
				if(lottery.freeCount > 0)
				{
					int freeLeftTime = TimeCounter.getServerTimeLeft( lottery.freeIntervalTime );
					if(freeLeftTime <=0 )
					{
						setup(ID, obj, lottery, lotteryRow, false);
						labelLimitTime.text = string.Empty;
					}
					else
					{
						labelLimitTime.text = string.Format(_freeTimeStr, ToolsHelp.convertTimeToStr(freeLeftTime, false, false ) );
					}
				}
				else
				{
					labelLimitTime.text = string.Empty;
				}
				break;
				
			default: // hero door activity
				labelLimitTime.text = string.Empty;
				break;
			}
		}
		
		
        /// <summary>
        /// Called by the scroll view for each recycled item, and indexes past the ID list hide it.
        /// The lottery ID is stored in a KeyDataScript, which is added on first use, before any
        /// table lookup. So the key is set even when the row or player lottery is missing and setup
        /// is skipped.
        /// </summary>
        void dynamicUpdateItem(Transform obj, int index)
        {
			GameObject listObj = obj.gameObject;
            if ( index >= _idList.Count )
            {
                listObj.SetActive( false );
            }
            else
            {
                listObj.SetActive(true);
                
				KeyDataScript keyData = obj.GetComponent<KeyDataScript>();
                if (keyData == null)
                {
                    keyData = listObj.AddComponent<KeyDataScript>();
                }
				int lotteryID = _idList[index];
				keyData.key = lotteryID;
				
				LotteryRow lotteryRow = TableManager.GetItem<LotteryTable, LotteryRow>((uint)lotteryID);
				if( lotteryRow == null)
				{
					return;
				}
				Lottery lottery = PlayerData.instance.lotteryMgr.getLottery(lotteryID);
				if( lottery == null)
				{
					return;
				}
				
				setup(lotteryID, listObj, lottery, lotteryRow);
            }
        }
	}
	
	// ---- UIDoorWnd ----
	sealed class UIDoorWnd : WndBase
	{
        /// <summary>
        /// Raised with the draw count of the pressed button, once checkBuy passes and either
        /// checkIsFull finds room or its prompt is confirmed.
        /// </summary>
        public delegate void DoorOpenDelegate(int resultCount);
		public DoorOpenDelegate doorOpenEvent;
		
		/// <summary>
		/// The owning proc, used to read curSelectingID and to set _lostCostType.
		/// </summary>
		ProcHeroDoor _procHeroDoor;
		
		GameObject _ownBlockObj;
		GameObject _oneTimesBlockObj;
		GameObject _oneFreeObj;
		GameObject _oneCostIconObj;
		GameObject _oneCostObj;
		GameObject _oneTimesBtnObj;
		GameObject _multiTimesBlockObj;
		GameObject _multiCostIconObj;
		GameObject _multiTimesBtnObj;
		GameObject _multiSpecialsObj;
		GameObject _bgObj;
		GameObject _cancelBtnObj;
		
		UITexture _ownIcon;
		UITexture _oneCostIcon;
		UITexture _multiCostIcon;
		
		/// <summary>
		/// Draw counts behind the single and multi buttons. 0 means the button is hidden or unused.
		/// </summary>
		int _minTimes = 0;
		int _maxTimes = 0;
		bool _needVIP = false;
		
		string _timesStr = string.Empty;
		string _helpStr = string.Empty;
		
	    public UIDoorWnd(ProcBase proc)
			: base(proc)
		{
            _prefabName = "UI_Herodoor_Msg";
			_pixelPerfect = false;
            _procHeroDoor = (ProcHeroDoor)proc;
        }
		/// <summary>
		/// Caches the block and button objects, then runs updateAll(0). That shows the empty layout
		/// unless a lottery row exists for ID 0.
		/// </summary>
		protected override void V_Create()
		{
			Transform trans = null;
			trans = _panelTransform.Find("Main/Mytoken");
			_ownBlockObj = trans.gameObject;
			
			trans = _panelTransform.Find("Main/x1btn");
			_oneTimesBlockObj = trans.gameObject;
			_oneFreeObj = trans.Find("price_x1/Label_free").gameObject;
			_oneCostIconObj = trans.Find("price_x1/Sprite_icon").gameObject;
			_oneCostObj = trans.Find("price_x1/Label").gameObject;
			_oneTimesBtnObj = trans.Find("Button_x1").gameObject;
			
			trans = _panelTransform.Find("Main/x10btn");
			_multiTimesBlockObj = trans.gameObject;
			_multiCostIconObj = trans.Find("price_x10/Sprite_icon").gameObject;
			_multiTimesBtnObj = trans.Find("Button_x10").gameObject;
			_multiSpecialsObj = trans.Find("Sprite").gameObject;
			
			_bgObj = _panelTransform.Find("BGSprite").gameObject;
			_cancelBtnObj = _panelTransform.Find("Main/Button_cancel").gameObject;
			
			_ownIcon 		= _ownBlockObj.transform.Find("Sprite_icon").GetComponent<UITexture>();
			_oneCostIcon 	= _oneCostIconObj.GetComponent<UITexture>();
			_multiCostIcon 	= _multiCostIconObj.GetComponent<UITexture>();
			
			updateAll(0);
		}
		protected override void V_Destroy()
		{
			if(doorOpenEvent != null)
			{
				Delegate[] all = doorOpenEvent.GetInvocationList();
				for(int i=0; i<all.Length; i++)
				{
					doorOpenEvent -= (DoorOpenDelegate)all[i];
				}
				doorOpenEvent = null;
			}
		}
		protected override void V_ProcessLabel()
		{
			_timesStr = TableManager.GetString(505);
			_helpStr = TableManager.GetString(506);
			
			SetUILabel("Main/Mytoken/Label_title", TableManager.GetString(754));
			SetUILabel("Main/Label_help", _helpStr);
			SetUILabel("Main/x1btn/price_x1/Label_free", TableManager.GetString(513));
		}
		/// <summary>
		/// Both draw buttons run checkBuy and then checkIsFull. When the inventory is full,
		/// checkIsFull shows a prompt whose callback raises the event later. Cancel and a press on
		/// the background close this window and the rare list.
		/// </summary>
		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			if(e.eventType == NguiEventType.onClick)
			{
				if(e.fromGameObj.Equals(_oneTimesBtnObj))
				{
					if( checkBuy( _minTimes ) && doorOpenEvent !=null )
					{
						if( !checkIsFull( _minTimes) )
						{
							doorOpenEvent(_minTimes);
						}
					}
					return true;
				}
				else if(e.fromGameObj.Equals(_multiTimesBtnObj))
				{
					if( checkBuy( _maxTimes ) && doorOpenEvent !=null )
					{
						if( !checkIsFull( _maxTimes) )
						{
							doorOpenEvent(_maxTimes);
						}
					}
					return true;
				}
				else if(e.fromGameObj.Equals(_cancelBtnObj))
				{
					visible = false;
					_procHeroDoor.closeRareHeroList();
					return true;
				}
			}
			else if(e.eventType == NguiEventType.onPress)
			{
				if(e.fromGameObj.Equals(_bgObj))
				{
					visible = false;
					_procHeroDoor.closeRareHeroList();
					return true;
				}
			}
			return false;
		}
		
		
		public void setID(int ID)
		{
			updateAll(ID);
		}
		
		/// <summary>
		/// Picks the layout and cost kind for one lottery. Without a row, both blocks are hidden
		/// and the counts are zeroed. Otherwise it runs the free branch, the single-button branch
		/// (minCount above 1 or no maxCount) or the two-button branch. Each branch sets
		/// _lostCostType for the next purchase.
		/// </summary>
		void updateAll(int ID)
		{
			LotteryRow lotteryRow = TableManager.GetItem<LotteryTable, LotteryRow>((uint)ID);
			if (lotteryRow == null)
			{
				SetUILabel("Main/Label_title", string.Empty);
				SetUILabel("Main/Label_content", string.Empty);
				_oneTimesBlockObj.SetActive(false);
				_multiTimesBlockObj.SetActive(false);
				_minTimes = 0;
				_maxTimes = 0;
				return;
			}
			
			Lottery lottery = PlayerData.instance.lotteryMgr.getLottery(ID);
			
			SetUILabel("Main/Label_title", TableManager.getLotteryName((uint)ID) );
			
			string contentStr = string.Empty;
			// When the row has a cumulative bonus, its first entry supplies the period (ID), the
			// bonus item (Params[0]) and its amount (Params[1]) for the description format.
			if (lotteryRow.cumulativeAddedItemList.Count > 0)
			{
				ArgumentData addedItem = lotteryRow.cumulativeAddedItemList[0];
				string addedName = TableManager.getItemName((uint)(int)addedItem.Params[0]);
				int addedCnt = (int)addedItem.Params[1];
				if( lottery != null )
				{
					// diff is the number of purchases into the current period. Example: period 10
					// and buyCount 23 give diff 3, so 7 remaining purchases are shown; buyCount 20
					// gives diff 0 and shows the full 10.
					int diff = lottery.buyCount % addedItem.ID; 
					if( diff == 0 )
					{
						contentStr = string.Format( TableManager.getLotteryDescription((uint)ID), addedItem.ID, addedName, addedCnt );
					}
					else
					{
						contentStr = string.Format( TableManager.getLotteryDescription((uint)ID), (addedItem.ID-diff), addedName, addedCnt );
					}
				}
				else
				{
					contentStr = string.Format( TableManager.getLotteryDescription((uint)ID), addedItem.ID, addedName, addedCnt );
				}
			}
			else
			{
				contentStr = TableManager.getLotteryDescription((uint)ID); 
			}
			SetUILabel("Main/Label_content", contentStr);
			
			_needVIP = false;
			if (lotteryRow.vip == 1)
			{
				_needVIP =  true;
			}
			
			int freeCount = 0;
			if (lottery != null)
			{
				freeCount = lottery.freeCount;
			}
			
			_minTimes = lotteryRow.minCount;
			// The free draw applies only to single-draw lotteries with a free allowance, a
			// remaining player count and an elapsed interval. freeCount > 0 holds only when
			// lottery is non-null, so lottery.freeIntervalTime is read only when it exists.
			if (lotteryRow.freeCount > 0 && _minTimes==1 && freeCount > 0 && TimeCounter.getServerTimeLeft( lottery.freeIntervalTime ) <= 0)
            {
				_minTimes = 1;
				_maxTimes = 0;
				updateMyOwn(false, 0, 0);
				showFreeLottery(_minTimes);
				_procHeroDoor._lostCostType = 0;
				return;
			}
			
			bool isUseItem = false;
			int costItemCnt = 0;
			if( lotteryRow.costItemID >0 )
			{
				costItemCnt = PlayerData.instance.itemMgr.GetItemNum(lotteryRow.costItemID);
			}
			_minTimes = lotteryRow.minCount;
			if (_minTimes> 1 || lotteryRow.maxCount <= 0)
            {
				_maxTimes = 0;
				// Here tokens are used only when the player holds at least _minTimes of them (or
				// the row has no coin price), unlike the two-button branch below, which accepts any
				// positive count.
				if( (costItemCnt >= _minTimes) || lotteryRow.minCost <= 0)
				{
					isUseItem = true;
				}
				
				// isUseItem selects token payment (cost kind 1). Otherwise costCoinType 1 charges
				// money (kind 3) and any other value charges gold (kind 2), and the balance panel
				// shows the matching amount.
				if(isUseItem)
				{
					updateMyOwn(true, lotteryRow.costItemID, costItemCnt);
					showOneLottery(lotteryRow.costItemID, _minTimes, _minTimes);
					_procHeroDoor._lostCostType = 1;
				}
				else if( lotteryRow.costCoinType == 1)
				{
					updateMyOwn(true, 1, PlayerData.instance.money);
					showOneLottery(1, lotteryRow.minCost, _minTimes);
					_procHeroDoor._lostCostType = 3;
				}
				else
				{
					updateMyOwn(true, 2, PlayerData.instance.gold);
					showOneLottery(2, lotteryRow.minCost, _minTimes);
					_procHeroDoor._lostCostType = 2;
				}
			}
			else
			{
				// Two-button layout. Tokens are used if any are held or the row has no coin price.
				if( costItemCnt > 0 || lotteryRow.minCost <= 0)
				{
					isUseItem = true;
				}
				_maxTimes = 0;
				bool singleBuy = false;
				if(isUseItem)
				{
					// Example with minCount 1 and maxCount 10: 12 tokens set _maxTimes to 10 and
					// show x1 and x10. 7 tokens give 7 and show x1 and x7. With 1 or 0 tokens,
					// _maxTimes is at most 1, so only the single button is shown.
					if( costItemCnt >= lotteryRow.maxCount)
					{
						_maxTimes = lotteryRow.maxCount;
						singleBuy = true;
					}
					else
					{
						_maxTimes = costItemCnt / lotteryRow.minCount;
					}
					
					updateMyOwn(true, lotteryRow.costItemID, costItemCnt);
					
					if( singleBuy )
					{
						showTwoLottery(lotteryRow.costItemID, _minTimes, _minTimes, lotteryRow.costItemID, _maxTimes, _maxTimes, false);
					}
					else if(_maxTimes <= 0 || _maxTimes==1)
					{
						showOneLottery(lotteryRow.costItemID, _minTimes, _minTimes);
					}
					else
					{
						showTwoLottery(lotteryRow.costItemID, _minTimes, _minTimes, lotteryRow.costItemID, _maxTimes, _maxTimes, false);
					}
					_procHeroDoor._lostCostType = 1;
				}
				else
				{
					// Coin payment always offers minCount and maxCount at their table prices and
					// turns on the specials mark.
					_maxTimes = lotteryRow.maxCount;
					if( lotteryRow.costCoinType == 1)
					{
						updateMyOwn(true, 1, PlayerData.instance.money);
						showTwoLottery(1, lotteryRow.minCost, _minTimes, 1, lotteryRow.maxCost, _maxTimes, true);
						_procHeroDoor._lostCostType = 3;
					}
					else
					{
						updateMyOwn(true, 2, PlayerData.instance.gold);
						showTwoLottery(2, lotteryRow.minCost, _minTimes, 2, lotteryRow.maxCost, _maxTimes, true);
						_procHeroDoor._lostCostType = 2;
					}
				}
			}
		}
		
		/// <summary>
		/// Returns false with a message box in three cases: the lottery is outside its start and
		/// end dates, the balance for the current cost kind is too small, or the row needs VIP and
		/// the player lacks it. The date message includes the raw dates only in Develop mode.
		/// </summary>
		bool checkBuy(int times)
		{
			LotteryRow lotteryRow = TableManager.GetItem<LotteryTable, LotteryRow>((uint)_procHeroDoor.curSelectingID);
			if( lotteryRow == null )
			{
				return false;
			}
			if(!ToolsHelp.CheckDateTimeValid( lotteryRow.startTime, lotteryRow.endTime, "Lottery_英雄之門表" ) )
			{
				if(gDefines.GameMode == gDefines.eGameMode.Develop)
				{
					MainBaseBehaviour.procMgr.showMsgBox( string.Empty, "start:"+lotteryRow.startTime + "end:"+lotteryRow.endTime + "\n" + TableManager.GetString(1030) );
				}
				else
				{
					MainBaseBehaviour.procMgr.showMsgBox( string.Empty, TableManager.GetString(1030) );
				}
				return false;
			}
			
			
			switch( _procHeroDoor._lostCostType )
			{
			case 0:
				int freeCount = 0;
				Lottery lottery = PlayerData.instance.lotteryMgr.getLottery(_procHeroDoor.curSelectingID);
				if( lottery != null)
				{
					freeCount = lottery.freeCount; 
				}
				// A free draw is accepted only for a single draw while the player still has free
				// count left.
				if( lotteryRow.freeCount > 0 && times == 1 && freeCount > 0 )
				{
					// ok!
				}
				else
				{
					MainBaseBehaviour.procMgr.showMsgBox( string.Empty, TableManager.GetString(518));
					return false;
				}
				break;
			case 1:
				int totalCnt = PlayerData.instance.itemMgr.GetItemNum(lotteryRow.costItemID);
				// Token check: the max-count button needs maxCount tokens, and any other count
				// needs one token per draw.
				if( lotteryRow.maxCount != 0 && times == lotteryRow.maxCount)
				{
					if( totalCnt < lotteryRow.maxCount )
					{
						MainBaseBehaviour.procMgr.showMsgBox( string.Empty, TableManager.GetString(1029));
						return false;
					}
				}
				else
				{
					if( totalCnt < times )
					{
						MainBaseBehaviour.procMgr.showMsgBox( string.Empty, TableManager.GetString(1029));
						return false;
					}
				}
				break;
			case 2:
				int goldCnt = PlayerData.instance.gold;
				// Follows updateAll's layouts. Single-button rows compare against minCost once,
				// the max button against maxCost, and other counts against times × minCost.
				// Example: minCost 100 and times 7 need 700 gold.
				if(lotteryRow.minCount > 1 || lotteryRow.maxCount <= 0)
				{
					if( goldCnt < lotteryRow.minCost )
					{
						MainBaseBehaviour.procMgr.showErrorMsgBox( (int)NetEroStr.CODE.NET_ERO_GOLD_MIN);
						return false;
					}
				}
				else if( times == lotteryRow.maxCount)
				{
					if( goldCnt < lotteryRow.maxCost )
					{
						MainBaseBehaviour.procMgr.showErrorMsgBox( (int)NetEroStr.CODE.NET_ERO_GOLD_MIN);
						return false;
					}
				}
				else
				{
					if( goldCnt < (times * lotteryRow.minCost) )
					{
						MainBaseBehaviour.procMgr.showErrorMsgBox( (int)NetEroStr.CODE.NET_ERO_GOLD_MIN);
						return false;
					}
				}
				break;
			case 3:
				int moneyCnt = PlayerData.instance.money;
				// Same rules as the gold case, checked against money.
				if(lotteryRow.minCount > 1 || lotteryRow.maxCount <= 0)
				{
					if( moneyCnt < lotteryRow.minCost )
					{
						MainBaseBehaviour.procMgr.showErrorMsgBox( (int)NetEroStr.CODE.NET_ERO_MONEY_MIN);
						return false;
					}
				}
				else if( times == lotteryRow.maxCount)
				{
					if( moneyCnt < lotteryRow.maxCost )
					{
						MainBaseBehaviour.procMgr.showErrorMsgBox( (int)NetEroStr.CODE.NET_ERO_MONEY_MIN);
						return false;
					}
				}
				else
				{
					if( moneyCnt < (times * lotteryRow.minCost) )
					{
						MainBaseBehaviour.procMgr.showErrorMsgBox( (int)NetEroStr.CODE.NET_ERO_MONEY_MIN);
						return false;
					}
				}
				break;
			}
			if(_needVIP && !PlayerData.instance.isVip)
			{
				MainBaseBehaviour.procMgr.showErrorMsgBox( (int)NetEroStr.CODE.NET_ERO_VIP_MIN );
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// Asks itemMgr whether adding times units under each of three fixed keys would be full,
		/// ORing the answers. If any would be, it shows a confirm box built from itemMgr.strFullMsg
		/// plus a table string and returns true. Confirming calls isFullCB with times, which raises
		/// doorOpenEvent at that point.
		/// </summary>
		bool checkIsFull(int times)
		{
			Dictionary<int, int> dict = new Dictionary<int, int>();
			dict[1024] 		= times;
			dict[57344] 		= times;
			dict[113246424] 	= times;
			
			bool isFull = false;
			foreach(KeyValuePair<int, int> kvp in dict)
			{
				isFull |= ( PlayerData.instance.itemMgr.IsFull(kvp.Key, kvp.Value, true) );
			}
			string cardStr = PlayerData.instance.itemMgr.strFullMsg;
			if( isFull )
			{
				cardStr += TableManager.GetString(1186);
				MainBaseBehaviour.procMgr.showMsgBox2( string.Empty,
													   cardStr,
                                                                     TableManager.GetString(1187),
													   isFullCB, new ArrayList(){ times} );
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Receives the ArrayList built in checkIsFull; its only element is the draw count.
		/// </summary>
		void isFullCB(ArrayList args)
		{
			if( doorOpenEvent !=null )
			{
				doorOpenEvent((int)args[0]);
			}
		}
		
		
		/// <summary>
		/// Shows the player's amount of itemID (the cost item, money or gold), or hides the block
		/// for free draws.
		/// </summary>
		void updateMyOwn(bool show, int itemID, int count)
		{
			if (show)
			{
				_ownBlockObj.SetActive(true);
				setIcon(itemID, _ownIcon);
				
				SetUILabel("Main/Mytoken/Label_help", "x " + count);
			}
			else
			{
				_ownBlockObj.SetActive(false);
			}
		}
		/// <summary>
		/// One block at x 75, with the free label shown in place of the price and icon.
		/// </summary>
		void showFreeLottery(int count)
		{
			_multiTimesBlockObj.SetActive(false);
			
			_oneTimesBlockObj.SetActive(true);
			_oneTimesBlockObj.transform.localPosition = new Vector3(75.0f, -20.0f, 0.0f);
			_oneFreeObj.SetActive(true);
			_oneCostIconObj.SetActive(false);
			_oneCostObj.SetActive(false);
			SetUILabel("Main/x1btn/Button_x1/Label", genBtnStr(count));
		}
		void showOneLottery(int itemID, int cost, int count)
		{
			_multiTimesBlockObj.SetActive(false);
			
			_oneTimesBlockObj.SetActive(true);
			_oneTimesBlockObj.transform.localPosition = new Vector3(75.0f, -20.0f, 0.0f);
			_oneFreeObj.SetActive(false);
			_oneCostIconObj.SetActive(true);
			_oneCostObj.SetActive(true);
			setIcon(itemID, _oneCostIcon);
			SetUILabel("Main/x1btn/price_x1/Label", cost.ToString());
			SetUILabel("Main/x1btn/Button_x1/Label", genBtnStr(count));
		}
		/// <summary>
		/// Moves the single block left to x -35 so the multi block fits beside it; showOneLottery
		/// and showFreeLottery move it back to x 75.
		/// </summary>
		void showTwoLottery(int onecItemID, int onecCost, int onecCount, int multiItemID, int multiCost, int multiCount, bool showSpecials)
		{
			_oneTimesBlockObj.SetActive(true);
			_oneTimesBlockObj.transform.localPosition = new Vector3(-35.0f, -20.0f, 0.0f);
			
			_multiTimesBlockObj.SetActive(true);
			
			_oneFreeObj.SetActive(false);
			_oneCostIconObj.SetActive(true);
			_oneCostObj.SetActive(true);
			setIcon(onecItemID, _oneCostIcon);
			SetUILabel("Main/x1btn/price_x1/Label", onecCost.ToString());
			SetUILabel("Main/x1btn/Button_x1/Label", genBtnStr(onecCount));
			
			setIcon(multiItemID, _multiCostIcon);
			SetUILabel("Main/x10btn/price_x10/Label", multiCost.ToString());
			SetUILabel("Main/x10btn/Button_x10/Label", genBtnStr(multiCount));
			
			if(showSpecials)
			{
				_multiSpecialsObj.SetActive(true);
			}
			else
			{
				_multiSpecialsObj.SetActive(false);
			}
		}
		/// <summary>
		/// Falls back to icon "0" when the item has no icon name.
		/// </summary>
		void setIcon(int itemID, UITexture uiTexture)
		{
         	string icon = TableManager.getItemIcon((uint)itemID);
			if(icon != string.Empty)
			{
				IconLoader.Instance.loadIcon(icon, uiTexture);
			}
			else
			{
				IconLoader.Instance.loadIcon("0", uiTexture);
			}
		}
		string genBtnStr(int count)
		{
			return string.Format( _timesStr, count );
		}
	}
	
	// ---- UIRareHeroList ----
    sealed class UIRareHeroList : WndBase
    {
        UjScrollView _ujScrollUI;
        /// <summary>
        /// Hero card IDs parsed from the lottery row's rareList.
        /// </summary>
        private List<int> _heroList = new List<int>();
		
	    public UIRareHeroList(ProcBase proc)
			: base(proc)
		{
            _prefabName = "UIRecommendationList";
			_pixelPerfect = false;
        }
        protected override void V_Create()
        {
			GameObject listObj = _panelTransform.Find("SV").gameObject;
			_ujScrollUI = listObj.GetComponent<UjScrollView>();
			_ujScrollUI.InitLink(_panelGameObj, listObj, "Item_RecommendationList");
			_ujScrollUI.Reposition();
		}
		protected override void V_ProcessLabel()
		{
			SetUILabel("Main/Label_title", TableManager.GetString(527));
		}
		/// <summary>
		/// Clicking a keyed item shows press info for that card. Every event returns true, so this
		/// window consumes all input while shown.
		/// </summary>
		protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
			bool innerPress = true;
			
			if (e.eventType == NguiEventType.onClick)
			{
				GameObject btnObj = null;
				btnObj = e.fromGameObj;
				KeyDataScript keyData = btnObj.GetComponent<KeyDataScript>();
				if (keyData != null)
				{
					MainBaseBehaviour.procMgr.showPressInfo(StartGame.BuildFakePCData(keyData.key, 1, 0));
					return true;
				}
			}
			return innerPress;
		}
		
		/// <summary>
		/// Hides the window when the row is missing or rareList is empty. One trailing comma is
		/// removed before splitting, so "101,102," yields two IDs instead of an empty third entry.
		/// </summary>
		public void setContent(int doorID)
		{
			LotteryRow lotteryRow = TableManager.GetItem<LotteryTable, LotteryRow>((uint)doorID);
			if (lotteryRow == null || lotteryRow.rareList.Equals(string.Empty))
			{
				visible = false;
				return;
			}
			
			string str = lotteryRow.rareList;
			if (string.IsNullOrEmpty(str))
			{
				visible = false;
				return;
			}
			int lastIndex = str.LastIndexOf(',');
			if ( lastIndex == str.Length  - 1 )
			{
				str = str.Remove(lastIndex, 1);
			}
			string[] strArr = str.Split(',');
			
			if (strArr.Length <= 0)
			{
				visible = false;
				return;
			}
			
			_heroList.Clear();
			visible = true;
			foreach (string s in strArr)
			{
				_heroList.Add(Convert.ToInt32(s));
			}
			_ujScrollUI.SetContent(_heroList.Count, dynamicUpdateItem);
        }
		
        /// <summary>
        /// Stores the card ID on the item, adding KeyDataScript on first use, so the click handler
        /// can read it.
        /// </summary>
        void dynamicUpdateItem(Transform obj, int index)
        {
			GameObject listObj = obj.gameObject;
            if (index >= _heroList.Count)
            {
                listObj.SetActive(false);
                return;
            }
            listObj.SetActive(true);
            
			KeyDataScript keyData = obj.GetComponent<KeyDataScript>();
            if (keyData == null)
            {
                keyData = listObj.AddComponent<KeyDataScript>();
            }
			uint key = (uint)_heroList[index];
			keyData.key = (int)key;
			updateItemInfo(listObj, _heroList[index]);
        }
		/// <summary>
		/// Items whose card or model row is missing are hidden. The face icon is reloaded only when
		/// the texture's name differs, so recycled items do not reload the same icon.
		/// </summary>
		void updateItemInfo(GameObject listObj, int heroID)
		{
			CardTable cardTable = TableManager.GetTable<CardTable>();
			CardRow carRow = cardTable.GetItem((uint)heroID);
			if (carRow == null)
			{
				listObj.gameObject.SetActive(false);
				return;
			}
			ModelRow modelRow = TableManager.GetItem<ModelTable, ModelRow>((uint)carRow.modelID);
			if (modelRow == null)
			{
				listObj.gameObject.SetActive(false);
				return;
			}
			
			Transform trans = listObj.transform;
			
			UITexture uiTexture = trans.Find("Icon").GetComponent<UITexture>();
			UISprite spriteProperty = trans.Find("Sprite_job").GetComponent<UISprite>();
			UISprite spriteStar = trans.Find("Sprite_star").GetComponent<UISprite>();
			if (uiTexture.mainTexture==null || uiTexture.mainTexture.name != modelRow.faceIcon)
            {
				IconLoader.Instance.loadIcon(modelRow.faceIcon, uiTexture);
			}
			
			spriteStar.spriteName = "star" + carRow.starNumber;
            spriteProperty.spriteName = "profession_" + carRow.classID;
		}
	}
	
	// ---- UIHeroResult ----
	sealed class UIHeroResult : WndBase
	{
        /// <summary>
        /// Raised when the last result page is dismissed. When HeroDoorOpener.isCreateNotice is
        /// set, it is raised only after the notice box is confirmed.
        /// </summary>
        public delegate void OKDelegate();
		public OKDelegate okEvent;
		
        /// <summary>
        /// Pages shown in order: the drawn items, then added bonus items if any, then cumulative
        /// bonus items if any.
        /// </summary>
        public const int SHOW_MODE_NORMAL	 	= 0;
        public const int SHOW_MODE_ADDED	 	= 1;
        public const int SHOW_MODE_CUMIATIVE 	= 2;
		
		GameObject _heroObj;
		GameObject _itemObj;
		GameObject _helpObj;
		GameObject _okBtnObj;
		
		TweenScale _tweenScale;
		/// <summary>
		/// Clones made by the create methods. _items and _cnts hold the matching IDs and counts in
		/// the same order.
		/// </summary>
		List<GameObject> _objs;
		
		List<int> _items;
		List<int> _cnts;
		
		int _mode;
		string _helpStr = string.Empty;
		string _titleStr = string.Empty;
		string _addedTitleStr = string.Empty;
		string _cumulativeTitleStr = string.Empty;
		
        public UIHeroResult(ProcBase proc)
			: base(proc)
		{
            _prefabName = "UI_Herodoor_Gethero";
			_pixelPerfect = false;
        }
		/// <summary>
		/// The item and hero templates start hidden, and cloneObj activates each clone. The
		/// background object serves as the OK button.
		/// </summary>
		protected override void V_Create()
		{
			_heroObj = _panelTransform.Find("Main/HeroView").gameObject;
			_heroObj.SetActive(false);
			
			_itemObj = _panelTransform.Find("Main/ItemView").gameObject;
			_itemObj.SetActive(false);
			
			_helpObj = _panelTransform.Find("Main/Label_Help").gameObject;
			
			_okBtnObj = _panelTransform.Find("BGSprite").gameObject;
			
			_tweenScale = _panelTransform.Find("Main").GetComponent<TweenScale>(); 
		}
		protected override void V_Destroy()
		{
			if(okEvent != null)
			{
				Delegate[] all = okEvent.GetInvocationList();
				for(int i=0; i<all.Length; i++)
				{
					okEvent -= (OKDelegate)all[i];
				}
				okEvent = null;
			}
			
			_okBtnObj = null;
			clearAll();
		}
		protected override void V_ProcessLabel()
		{
			
			_titleStr = TableManager.GetString(508);
			_addedTitleStr = TableManager.GetString(521);
			_cumulativeTitleStr = TableManager.GetString(522);
			_helpStr = TableManager.GetString(523);
			
			SetUILabel("Main/Label_title", _titleStr);
			SetUILabel("Main/Button_check/Label", TableManager.GetString(1018));
		}
		/// <summary>
		/// Each click on the background moves to the next non-empty page and replays the scale
		/// tween. From the last page it either shows the notice box, whose OK calls onOK, or raises
		/// okEvent directly. The method returns false even after handling the click.
		/// </summary>
		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			if (e.eventType !=  NguiEventType.onClick)
			{
				return false;
			}
			
			if (e.fromGameObj.Equals(_okBtnObj))
			{
				switch(_mode)
                {
                    case SHOW_MODE_NORMAL:
                        {
                            if (HeroDoorOpener.addedDict.Count > 0)
                            {
                                setShowMode(SHOW_MODE_ADDED);
                                playTweenScale();
                            }
							else if(HeroDoorOpener.cumulativeDict.Count > 0)
							{
								setShowMode(SHOW_MODE_CUMIATIVE);
								playTweenScale();
							}
                            else
                            {
                                if (HeroDoorOpener.isCreateNotice)
                                {
									MainBaseBehaviour.procMgr.showMsgBox( string.Empty, TableManager.GetString(519), onOK );
                                }
                                else if (okEvent != null)
                                {
                                    okEvent();
                                }
                            }
                        }
                        break;
						
                    case SHOW_MODE_ADDED:
                        {
							if (HeroDoorOpener.cumulativeDict.Count > 0)
							{
								setShowMode(SHOW_MODE_CUMIATIVE);
								playTweenScale();
							}
                            else
                            {
                                if (HeroDoorOpener.isCreateNotice)
                                {
									MainBaseBehaviour.procMgr.showMsgBox( string.Empty, TableManager.GetString(519), onOK );
                                }
                                else if (okEvent != null)
                                {
                                    okEvent();
                                }
                            }
                        }
                        break;
						
                    case SHOW_MODE_CUMIATIVE:
						{
							if (HeroDoorOpener.isCreateNotice)
                            {
								MainBaseBehaviour.procMgr.showMsgBox( string.Empty, TableManager.GetString(519), onOK );
                            }
                            else if (okEvent != null)
                            {
                                okEvent();
                            }
						}
						break;
				}
			}
			return false;
		}

        void onOK(ArrayList args)
        {
            if (okEvent != null)
            {
                okEvent();
            }
        }

		public void PlayTweenAlpha()
		{
		}
		/// <summary>
		/// Restarts the scale tween from its start; a missing tween is ignored.
		/// </summary>
		public void playTweenScale()
		{
			if(_tweenScale != null)
			{
				_tweenScale.ResetToBeginning();
				_tweenScale.PlayForward();
			}
		}
		
		public void startShow()
        {
            setShowMode(SHOW_MODE_NORMAL);
        }
        public void setShowMode(int mode)
        {
            _mode = mode;
            switch (_mode)
            {
                case SHOW_MODE_NORMAL:
                    showNormal();
                    break;

                case SHOW_MODE_ADDED:
                    showAdded();
                    break;

                case SHOW_MODE_CUMIATIVE:
                    showCumulative();
                    break;
            }
        }
		/// <summary>
		/// Rebuilds the grid from itemList and cntList. When HeroDoorOpener.difference is positive
		/// and the lottery has a cumulative bonus, the help label shows difference with the bonus
		/// item's name and count. With no positive difference it is hidden.
		/// </summary>
		void showNormal()
        {
            clearAll();
			SetUILabel("Main/Label_title", _titleStr);

			createItems();
			if (HeroDoorOpener.difference <= 0)
            {
                _helpObj.SetActive(false);
                SetUILabel("Main/Label_Help", string.Empty);
            }
            else
            {
                LotteryRow lotteryRow = TableManager.GetItem<LotteryTable, LotteryRow>((uint)HeroDoorOpener.lotteryID);
				if (lotteryRow != null && lotteryRow.cumulativeAddedItemList.Count > 0)
				{
					ArgumentData addedItem = lotteryRow.cumulativeAddedItemList[0];
					
					_helpObj.SetActive(true);
					int addedID = (int)addedItem.Params[0];
					int addedCnt = (int)addedItem.Params[1];
					
					SetUILabel("Main/Label_Help", string.Format(_helpStr, HeroDoorOpener.difference, 
																			TableManager.getItemName((uint)addedID), 
																			addedCnt )	);
				}
            }
        }
        void showAdded()
        {
            clearAll();
			SetUILabel("Main/Label_title", _addedTitleStr);
			
            createAddedItems();
			
            _helpObj.SetActive(false);
            SetUILabel("Main/Label_Help", string.Empty);
        }
        void showCumulative()
        {
            clearAll();
			SetUILabel("Main/Label_title", _cumulativeTitleStr);

			createCumulatives();
            
			_helpObj.SetActive(false);
            SetUILabel("Main/Label_Help", string.Empty);
        }


        /// <summary>
        /// Destroys the previous page's clones and empties the parallel lists, so each page starts
        /// with an empty grid.
        /// </summary>
        void clearAll()
        {
            if (_objs != null)
            {
				foreach(GameObject obj in _objs)
                {
                    UnityEngine.Object.Destroy(obj);
                }
                _objs.Clear();
            }

            if (_items != null)
            {
                _items.Clear();
            }
			
            if (_cnts != null)
            {
                _cnts.Clear();
            }
        }

        /// <summary>
        /// itemList and cntList are read by the same index, so cntList needs at least as many
        /// entries as itemList.
        /// </summary>
        void createItems()
        {
            if (_objs == null)
            {
                _objs = new List<GameObject>();
            }

            if (_items == null)
            {
                _items = new List<int>();
            }

            if (_cnts == null)
            {
                _cnts = new List<int>();
            }

            int itemID = 0;
            int itemCnt = 0;
            GameObject uiElem = null;
			int count = HeroDoorOpener.itemList.Count;
			for(int i=0; i<count; i++)
			{
				itemID = HeroDoorOpener.itemList[i];
				itemCnt = HeroDoorOpener.cntList[i];
				uiElem = cloneObj(_itemObj);
				setupItem(itemID, itemCnt, uiElem);
				_objs.Add(uiElem);
				_items.Add(itemID);
				_cnts.Add(itemCnt);
			}
			adjustPos(count);
        }
        /// <summary>
        /// One tile per addedDict entry, with the value as the count, in the dictionary's
        /// enumeration order.
        /// </summary>
        void createAddedItems()
        {
            if (_objs == null)
            {
                _objs = new List<GameObject>();
            }

            if (_items == null)
            {
                _items = new List<int>();
            }

            if (_cnts == null)
            {
                _cnts = new List<int>();
            }

            int count = HeroDoorOpener.addedDict.Count;
            GameObject go = null;
            foreach (KeyValuePair<int, int> pair in HeroDoorOpener.addedDict)
            {
                go = cloneObj(_itemObj);
                setupItem(pair.Key, pair.Value, go);
                _objs.Add(go);
                _items.Add(pair.Key);
                _cnts.Add(pair.Value);
            }
			adjustPos(count);
        }
        /// <summary>
        /// Same pattern as createAddedItems, reading cumulativeDict.
        /// </summary>
        void createCumulatives()
        {
            if (_objs == null)
            {
                _objs = new List<GameObject>();
            }

            if (_items == null)
            {
                _items = new List<int>();
            }

            if (_cnts == null)
            {
                _cnts = new List<int>();
            }

            int count = HeroDoorOpener.cumulativeDict.Count;
            GameObject go = null;
            foreach (KeyValuePair<int, int> pair in HeroDoorOpener.cumulativeDict)
            {
                go = cloneObj(_itemObj);
                setupItem(pair.Key, pair.Value, go );
                _objs.Add(go);
                _items.Add(pair.Key);
                _cnts.Add(pair.Value);
            }
			adjustPos(count);
        }
        /// <summary>
        /// Sets up one result tile: an ID label only in Develop mode, the icon, an equip-colour
        /// frame, the count, the star sprite, a 4- or 5-star highlight variant, and a tinted puzzle
        /// overlay for the listed type1 values. A tile whose item row is missing is left as cloned.
        /// </summary>
        void setupItem(int ID, int count, GameObject obj )
        {
			ItemRow itemData = TableManager.GetItem<ItemTable, ItemRow>((uint)ID);
            if (itemData == null)
            {
                return;
            }
			
			Transform trans = obj.transform;
			
			Transform objTran = trans.Find("Label_UID");
			if (objTran != null)
			{
				UILabel labelUID = objTran.GetComponent<UILabel>();
				if (gDefines.GameMode == gDefines.eGameMode.Develop)
                {
					labelUID.text = ID.ToString();
				}
				else
				{
					labelUID.text = string.Empty;
				}
			}
			
			UITexture icon = trans.Find("Icon").GetComponent<UITexture>(); 
			IconLoader.Instance.loadIcon(TableManager.getItemIcon((uint)ID), icon);
			
			Color c = PlayerData.instance.equipMgr.getEquipColorByItemID(ID);
			UISprite frame = trans.Find("frame").GetComponent<UISprite>();
			frame.color = c;
			
			objTran = trans.Find("Label_Num");
			if (objTran != null)
			{
				UILabel labelNum = objTran.GetComponent<UILabel>();
				labelNum.text = count.ToString();
			}
			
			UISprite spriteStar = trans.Find("Sprite_star").GetComponent<UISprite>();
            spriteStar.spriteName = string.Format("star{0}", itemData.iStarNumber);
			
			
			GameObject goHighLight = trans.Find("highlight").gameObject;
			if (itemData.iStarNumber == eCardStar.STAR_4)
            {
				goHighLight.SetActive(true);
				Transform tempTran = goHighLight.transform;
				tempTran.Find("LV4_PSUIRadial").gameObject.SetActive(true);
            	tempTran.Find("LV5_PSUIRadial").gameObject.SetActive(false);
            }
			else if (itemData.iStarNumber == eCardStar.STAR_5)
            {
				goHighLight.SetActive(true);
				Transform tempTran = goHighLight.transform;
				tempTran.Find("LV4_PSUIRadial").gameObject.SetActive(false);
            	tempTran.Find("LV5_PSUIRadial").gameObject.SetActive(true);
            }
		    else
            {
				goHighLight.SetActive(false);
            }

			GameObject goPuzzle = trans.Find("Puzzle").gameObject;
			if( itemData.type1 == 13 ||
				itemData.type1 == 16 ||
				itemData.type1 == 14 ||
				itemData.type1 == 17 ||
				itemData.type1 == 15 ||
				itemData.type1 == 18 ||
				itemData.type1 == 29
				)
			{
				goPuzzle.SetActive(true);
				UISprite uiSprite = trans.Find("Puzzle/Sprite (puzzle)").GetComponent<UISprite>();
				uiSprite.color = c;
			}
			else
			{
				goPuzzle.SetActive(false);
			}
        }

		/// <summary>複製物件</summary>
		GameObject cloneObj(GameObject obj)
		{
			// Copies parent, scale and position from the template and points the clone's
			// forward-events component at this panel, so clicks on clones reach V_OnNguiWndEvent.
			GameObject temp = UnityEngine.Object.Instantiate(obj) as GameObject;
			Transform objTrans = obj.transform;
			Transform tempTrans = temp.transform;
			
			tempTrans.parent 		= objTrans.parent;
			tempTrans.localScale 	= objTrans.localScale;
			tempTrans.localPosition = objTrans.localPosition;
			
			UjAddon_ForwardEvents forwardEvents = tempTrans.GetComponent<UjAddon_ForwardEvents>();
			forwardEvents.panelGameobj = _panelGameObj;
			forwardEvents.fromGameObj = tempTrans.gameObject;
			
			temp.SetActive(true);
			
			return temp;
		}
		
		/// <summary>
		/// Lays tiles out in rows of at most 5, spaced 100 apart. Up to 5 tiles form one centred
		/// row at y 0; more start at y 70 and step down 110 per row. Example: 7 tiles put five at x
		/// -200 to 200 on y 70, and two at x -200 and -100 on y -40.
		/// </summary>
		void adjustPos(int count)
		{
			int col = 0;
			int row = 0;
			int startX = 0;
			int START_Y = 70;
			int MAX_COL_COUNT = 5;
			int SPACE_X = 100;
			int SPACE_Y = 110;
			
			Vector3 pos;
			for(int i=0; i<count; i++)
			{
				pos= _objs[i].transform.localPosition;
				col = i % MAX_COL_COUNT;
				row = i / MAX_COL_COUNT;
				if (count > MAX_COL_COUNT)
				{
					// it's mean full, start pos need to fix
					startX = getStartX(MAX_COL_COUNT, SPACE_X);
				}
				else
				{
					startX = getStartX(count, SPACE_X);
				}
				pos.x = startX + SPACE_X * col;
				if (count > MAX_COL_COUNT)
				{
					pos.y = START_Y - SPACE_Y * row;
				}
				else
				{
					pos.y = 0.0f;
				}
				_objs[i].transform.localPosition = pos;
			}
		}
		/// <summary>
		/// Returns the x of the first column so that count columns spaced rowLen apart are centred
		/// on 0. With spacing 100, odd count 3 gives -100. Even count 4 gives -200 + 50 = -150,
		/// placing tiles at -150, -50, 50 and 150.
		/// </summary>
		int getStartX(int count, int rowLen)
		{
			int start = 0;
			if ((count % 2) == 0)
			{
				start = -(rowLen * (count / 2) ) + (rowLen / 2);
			}
			else
			{
				start = -(rowLen * (count / 2) );
			}
			return start;
		}
		
	}
	
	// ---- UIItemInfo ----
	sealed class UIItemInfo : WndBase
	{
		/// <summary>
		/// Template tile, cloned once per reward by SetItem and otherwise kept hidden.
		/// </summary>
		private GameObject _itemgb;
		
		private GameObject _bgObj;
		private GameObject _btnCancel;
		
		private UILabel _labeldes;
		private UILabel _title;
		
		
		/// <summary>
		/// Item IDs as strings, added only for tiles whose item row exists.
		/// </summary>
		private List<string> _listItemID = new List<string>();
		private List<GameObject> _listItem = new List<GameObject>();
		
	    public UIItemInfo(ProcBase proc)
			: base(proc)
		{
            _prefabName = "UI_ShoppingHehp";
			_pixelPerfect = false;
        }
		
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
		/// Hiding destroys the cloned tiles and clears both lists, because SetItem appends to them.
		/// Showing replays the first tweener found under the panel.
		/// </summary>
		protected override void V_postVisible(bool isVisible)
		{
			if (!isVisible)
			{
				for(int i=0; i<_listItem.Count; i++)
				{
					UnityEngine.Object.Destroy(_listItem[i]);
				}
				_listItem.Clear();
				_listItemID.Clear();
			}
			else
			{
				UITweener tween =  _panelTransform.GetComponentInChildren<UITweener>();
				tween.ResetToBeginning();
				tween.PlayForward();
			}
		}
		
		/// <summary>
		/// Cancel closes the window, a click on a tile shows that item's description, and a press
		/// on the background closes it. Every click and press is reported as handled.
		/// </summary>
		protected override bool V_OnNguiWndEvent( aNguiEvent e )
        {
			bool innerPress = false;
			if (e.eventType == NguiEventType.onClick)
			{
				if (e.fromGameObj.Equals(_btnCancel) )
				{
					visible = false;
				}
				else
				{
					for(int i = 0; i < _listItem.Count; i++)
					{
						if(e.fromGameObj.Equals( _listItem[i] ) )
						{
							SetDescription(_listItemID[i]);
						}
					}
				}
				innerPress = true;
			}
			else if(e.eventType == NguiEventType.onPress)
			{
				if (e.fromGameObj.Equals(_bgObj) )
				{
					visible = false;
				}
				innerPress = true;
			}
			return innerPress;
		}
		
		
		#region other function
		/// <summary>
		/// Looks the item up by its string ID and turns literal \n sequences in the help text into
		/// line breaks. It marks the matching tile selected only when more than one tile exists,
		/// and sets the title to the item name.
		/// </summary>
		private void SetDescription(string itemID)
		{
			string intro = string.Empty;
			
			ItemRow itemTable = TableManager.GetItem<ItemTable, ItemRow>(uint.Parse(itemID));
			
			if(itemTable != null)
			{
				intro = TableManager.getItemHelp((uint)itemTable.id);
			}
			
			_labeldes.text = intro.Replace("\\n", "\n");
			
			for(int i = 0; i < _listItem.Count; i++)
			{
				_listItem[i].transform.Find("Sprite_Selected").gameObject.SetActive(_listItem.Count > 1 && _listItemID[i].Equals(itemID));
			}
			
			_title.text = TableManager.getItemName(uint.Parse(itemID));
		}
		
		/// <summary>
		/// Type 11 items are expanded through the drop item table: the reward string is split on
		/// '_' into entries of the form "id,count". Example: "5,2_7,1" gives two tiles, labelled x2
		/// and x1. Other items make a single entry from itemID and itemCnt. The template is active
		/// only while cloning and is hidden again at the end.
		/// </summary>
		public void SetItem(int itemID , int itemCnt)
		{
			_itemgb.SetActive(true);
			ItemRow itemRow = TableManager.GetItem<ItemTable, ItemRow>((uint)itemID);
			
			string[] strArr;
			string[] strArr2 = null;
			if (itemRow.type1 == 11)
			{
				DropItemRow dropItem = TableManager.GetItem<DropItemTable, DropItemRow>((uint)itemRow.param1);
				strArr = dropItem.GetRewardStr().Split('_');
			}
			else
			{
				strArr = new string[1] { String.Format("{0},{1}", itemID, itemCnt) };
			}
			
			_listItem.AddRange(ToolsHelp.CloneGameObject(_itemgb, strArr.Length));
			for (int i = 0; i < _listItem.Count; i++)
			{
				strArr2 =  ToolsHelp.StringToStrArry(strArr[i], ',');
				ItemRow row2 = TableManager.GetItem<ItemTable, ItemRow>(uint.Parse(strArr2[0]));
				if (row2 != null)
				{
					_listItem[i].transform.Find("Label_count").GetComponent<UILabel>().text = "x" + strArr2[1];
					_listItem[i].transform.Find("Sprite_Selected").gameObject.SetActive(false);
					_listItem[i].transform.Find("Puzzle").gameObject.SetActive(row2.IsChip(57344));
					_listItem[i].transform.Find("Sprite_star").gameObject.SetActive(true);
					_listItem[i].transform.Find("Sprite_star").GetComponent<UISprite>().spriteName =  String.Format ("star{0}",row2.iStarNumber);
					IconLoader.Instance.loadIcon(TableManager.getItemIcon((uint)row2.id), _listItem[i].transform.Find("Icon").GetComponent<UITexture>());
					// The forward-events component is added only when a tile lacks one, so
					// repeated setup does not stack components.
					if (_listItem[i].GetComponent<UjAddon_ForwardEvents>() ==  null)
					{
						UjAddon_ForwardEvents forwardEvents = _listItem[i].AddComponent<UjAddon_ForwardEvents>();
						forwardEvents.panelGameobj = _panelGameObj;
						forwardEvents.onClick = true;
					}
					_listItemID.Add(strArr2[0]);
				}
			}
			
			SetDescription(_listItemID[0]);
			_itemgb.SetActive(false);
		}
		#endregion
	}
	
	// ---- NameInfo ----
	sealed class NameInfo : WndBase
	{
        public delegate void SkipDelegate();
		public SkipDelegate skipEvent;
		
        UILabel nameLabel;
        UISprite jobSprit;
        UISprite starSprit;
        GameObject nameUIObj;
        GameObject starUIObj;
        GameObject skipBtn;

        TweenScale tweenScale;

        /// <summary>
        /// Seconds the name panel stays up after each SetNameInfo; can be changed through
        /// DelayHideTime.
        /// </summary>
        float delayHideTime = 1.5f;
		
	    public NameInfo(ProcBase proc)
			: base(proc)
		{
            _prefabName = "UIHerodoor_Show";
			_pixelPerfect = false;
        }
        /// <summary>
        /// Handed to doorOpener.Open in Co_DoorOpen.
        /// </summary>
        public GameObject SkipBtn
        {
            get {
                return skipBtn;
            }
        }
        
        public float DelayHideTime
        {
            set {
                delayHideTime = value;
            }
        }
		
		protected override void V_Destroy()
		{
			if (skipEvent != null)
			{
				Delegate[] allDeleate = skipEvent.GetInvocationList();
				for(int i=0; i<allDeleate.Length; i++)
				{
					skipEvent -= (SkipDelegate)allDeleate[i];
				}
				skipEvent = null;
			}
		}

        protected override void V_Create()
        {
			Transform nameTransform = _panelTransform.Find("name");
            tweenScale = nameTransform.GetComponent<TweenScale>();
            nameUIObj = nameTransform.gameObject;
            nameUIObj.SetActive(false);
            nameLabel = nameTransform.Find("Label").GetComponent<UILabel>();
			
			Transform jobTranform = nameTransform.Find("Sprite_Property");
            jobSprit = jobTranform.GetComponent<UISprite>();

            Transform starTranform = nameTransform.Find("Sprite_star");
            starSprit = starTranform.GetComponent<UISprite>();
            starUIObj = starTranform.gameObject;

            skipBtn = _panelTransform.Find("Skip").gameObject;
            skipBtn.SetActive(false);
        }
		
		protected override bool V_OnNguiWndEvent( aNguiEvent e )
		{
			if (e.eventType !=  NguiEventType.onClick)
			{
				return false;
			}
			
			if (e.fromGameObj.Equals(skipBtn))
			{
                if (skipEvent != null)
                {
                    skipEvent();
                }
                skipBtn.SetActive(false);
				return true;
			}
			return false;
		}

        /// <summary>
        /// Type 13 and type 10 items show the hero's job and star; other items show only the name.
        /// Each call restarts the scale tween and starts its own hide coroutine.
        /// </summary>
        public void SetNameInfo(int itemID)
        {
			ItemRow itemData = TableManager.GetItem<ItemTable, ItemRow>((uint)itemID);
            if (itemData == null)
            {
                Debug.LogWarning("itemData == null " + itemID);
                return;
            }

            if (itemData.type1 == 13 || itemData.type1 == 10)
            {
                ProcessHeroInfo(itemData);
            }
            else
            {
                ProcessItemInfo(itemData);
            }

            tweenScale.ResetToBeginning();
            tweenScale.PlayForward();
            nameUIObj.SetActive(true);
            Main.Instance.StartCoroutine(DelayHideInfo());
        }

        IEnumerator DelayHideInfo()
        {
            yield return new WaitForSeconds(delayHideTime);
            nameLabel.text = string.Empty;
            nameUIObj.SetActive(false);
        }

        /// <summary>
        /// Type 13 items are resolved through the exchange table to a reward item whose param1 is
        /// the hero ID; type 10 items carry the hero ID in param1 directly. A missing exchange or
        /// hero row logs a warning and returns before the sprites and name are set.
        /// </summary>
        void ProcessHeroInfo(ItemRow itemData)
        {
            int goodGuyID = 0;
            if (itemData.type1 == 13)
            {
                ExchangeRow exchangeRow = TableManager.GetItem<ExchangeTable, ExchangeRow>((uint)itemData.param1);
                if (exchangeRow == null)
                {
                    Debug.LogWarning("exchangeRow == null " + itemData.param1);
                    return;
                }
				ItemRow itemRow = TableManager.GetItem<ItemTable, ItemRow>( (uint)exchangeRow.rewardID );
                goodGuyID = itemRow.param1;
            }
            else if(itemData.type1 == 10)
            {
                goodGuyID = itemData.param1;
            }

			GoodGuyRow goodGuyRow = TableManager.GetItem<GoodGuyTable, GoodGuyRow>((uint)goodGuyID);
            if (goodGuyRow == null)
            {
                Debug.LogWarning("goodGuyRow == null " + goodGuyID);
                return;
            }
			
            jobSprit.enabled = true;
            jobSprit.spriteName = "profession_" + goodGuyRow.classID;

            starUIObj.SetActive(true);
            starSprit.spriteName = "star" + goodGuyRow.starNumber;

            nameLabel.text = TableManager.getItemName((uint)itemData.id);
        }

        void ProcessItemInfo(ItemRow itemData)
        {
            jobSprit.enabled = false;
            starUIObj.SetActive(false);
            nameLabel.text = TableManager.getItemName((uint)itemData.id);
        }
	}
	
	// ---- UIDoorType ----
	sealed class UIDoorType : WndBase
	{
        /// <summary>
        /// Raised with 0 for the normal toggle and 1 for the activity toggle, matching
        /// HERO_DOOR_TYPE_NORMAL and HERO_DOOR_TYPE_SPECIAL.
        /// </summary>
        public delegate void SwitchDelegate(int type);
		public SwitchDelegate switchEvent;
		
		GameObject normalBtn;
		GameObject activityBtn;
		GameObject normalTip;
		GameObject activityTip;
		
	    public UIDoorType(ProcBase proc)
			: base(proc)
		{
            _prefabName = "UIHerodoor";
			_pixelPerfect = false;
        }
		protected override void V_Create()
		{
			normalBtn 		= _panelTransform.Find("Toggle_normal").gameObject;
			activityBtn		= _panelTransform.Find("Toggle_activity").gameObject;
			normalTip 		= _panelTransform.Find("Toggle_normal/Show").gameObject;
			activityTip		= _panelTransform.Find("Toggle_activity/Show").gameObject;
		}
		protected override void V_ProcessLabel()
		{
			SetUILabel("Title/Label_title", TableManager.GetString(501));
			SetUILabel("Toggle_normal/Label", TableManager.GetString(502));
			SetUILabel("Toggle_activity/Label", TableManager.GetString(503));
		}
		protected override void V_Destroy()
		{
			if(switchEvent != null)
			{
				Delegate[] allDeleate = switchEvent.GetInvocationList();
				for(int i=0; i<allDeleate.Length; i++)
				{
					switchEvent -= (SwitchDelegate)allDeleate[i];
				}
				switchEvent = null;
			}
		}
		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			if (e.eventType !=  NguiEventType.onClick)
			{
				return false;
			}
			
			if (e.fromGameObj.Equals(normalBtn))
			{
				if(switchEvent !=null)
				{
					switchEvent(0);
				}
				return true;
			}
			else if (e.fromGameObj.Equals(activityBtn))
			{
				if(switchEvent !=null)
				{
					switchEvent(1);
				}
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Shows each toggle's badge while lotteryMgr reports free draws of that type. Called after
		/// the list loads and on each lottery update reply.
		/// </summary>
		public void updateFreeTip()
		{
			if( PlayerData.instance.lotteryMgr.getNormalFreeCount() > 0 )
			{
				normalTip.SetActive(true);
			}
			else
			{
				normalTip.SetActive(false);
			}
			if( PlayerData.instance.lotteryMgr.getSpecialFreeCount() > 0 )
			{
				activityTip.SetActive(true);
			}
			else
			{
				activityTip.SetActive(false);
			}
		}
	}
	#endregion
}
