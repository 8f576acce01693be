/*
 * Runs the in-game proc. It builds the gameplay windows as nested window classes, loads the battle
 * scene with a starting team taken from the current deck, and routes each request from game code
 * (HUD updates, dialogs, results, pause) to the matching window. Control enters through
 * V_Proc_Create, which starts Co_Proc_Create on Main; V_Create_End then hides the windows and
 * subscribes to server replies, and SwitchInGameUIMode picks which window is visible. The
 * serverSayEnableShowResult flag, set by completion replies, holds back the result windows through
 * WaitForServerSayEnableShowResult. Leaving goes through BackToProc, which swaps scenes before
 * switching proc, and V_Proc_Destroy drops every window reference.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Mars;

using EldaTor;

public partial class ProcInGame : ProcBase
{
	/// <summary>
	/// Modes taken by SwitchInGameUIMode. The BackTo... values leave this proc instead of showing a
	/// window, and Explore advances GameFacade to the next area. Battle is set only by
	/// BringInBattleUI and BringInFightUI, whose guards use it to ignore repeat calls.
	/// </summary>
	public enum InGameUIMode
	{
		Explore,
		Battle,
		GameOver,
		BattleResult,
		PVPResult,
		BossResult,
		Result,
		AddSomething,
		BuyItem,
		Dialog,
		FriendInvite,
		HideAll,
		DamageInfo,
		BackToProcHome,
		BackToProcZone,
		BackToProcBoss,
		BackToProcPVP,
		BackToProcArena,
		BackToWar
	}

	/// <summary>
	/// Values index UIExploreDialog's slot arrays, and their enum names become child paths such as
	/// "Static/Up", so renaming a member breaks the lookup. Clear is not a slot; setDialog treats
	/// it as hide-all.
	/// </summary>
	public enum DialogPos
	{
		Up = 0,
		Mid = 1,
		Down = 2,
		
		Clear = 3
	}
	
	//============================================================================
	//private memeber
	//============================================================================
	private UIExplore _uiInGame;
	/// <summary>
	/// Window references for the result, invite, game-over and add windows stay null in modes that
	/// do not create them, which is why most callers below null-check before use.
	/// </summary>
	private UIExploreDialog _uiDialog;
	private UIBuyItem _uiBuyItem;
	private UIAddSomthingGroup _uiAddSomething;
	private UIExploreResult _uiExploreResult;
	private UIBattleResult _uiBattleResult;
	private UIFriendInvite _uiFriendInvite;
	private UIGM _uiGM;
	private UIGameOver _uiGameOver;
	private UIPVPResult _uiPVPResult;
	private UIBossResult _uiBossResult;
	private UIPause _uiPause;
	private UISkipMask _uiSkipMask;
	private UIDamageInfo _uiDamageInfo;

	/// <summary>
	/// Set true when the server confirms a sub-zone or dungeon completion; result windows wait on
	/// it before showing their counts.
	/// </summary>
	private bool serverSayEnableShowResult = false;
	private bool haveReceiveServerVarifyResult = false;
	
	/// <summary>
	/// Tracks which window mode is active; it starts at HideAll and is reset to HideAll on
	/// create-end and destroy.
	/// </summary>
	private InGameUIMode curUIeMode = InGameUIMode.HideAll;
	/// <summary>
	/// Filled in V_Proc_Create with table string 858 plus a trailing space, and put in front of the
	/// names of skills fired passively.
	/// </summary>
	private string passiveHintStr = string.Empty;
	private bool serverVarifyAttributeOK = true;

	//============================================================================
	//public member
	//============================================================================
	public ProcInGame()
	{
	}

	public InGameUIMode CurUIEMode
	{
		get{return curUIeMode;}
	}
	
	public bool ServerSayEnableShowResult
	{
		get{return serverSayEnableShowResult;}
		set{serverSayEnableShowResult = value;}
	}

	public bool ServerVarifyAttributeOK
	{
		get{return serverVarifyAttributeOK;}
		set{serverVarifyAttributeOK = value;}
	}

	public bool HaveReceiveServerVarifyResult
	{
		get{return haveReceiveServerVarifyResult;}
		set{haveReceiveServerVarifyResult = value;}
	}

	/// <summary>
	/// Every coroutine of this proc and its windows is started on Main, so teardown ends them
	/// there. It then detaches the observers attached in V_Create_End, clears the current sub-zone
	/// and area to 0, and nulls every window so the next create starts clean.
	/// </summary>
	protected override void V_Proc_Destroy()
	{
		Main.Instance.StopCoroutineAll();
		ObserverLinker_Destroy();

		PlayerData.instance.subZoneMgr.currSubZone = 0;
		PlayerData.instance.subZoneMgr.currArea = 0;
		
		_uiInGame = null;
		_uiDialog = null;
		_uiBuyItem = null;
		_uiAddSomething = null;
		_uiExploreResult = null;
		_uiBattleResult = null;
		_uiFriendInvite = null;
		_uiGM = null;
		_uiGameOver = null;
		_uiPVPResult = null;
		_uiBossResult = null;
		_uiPause = null;
		_uiSkipMask = null;
		_uiDamageInfo = null;
		curUIeMode = InGameUIMode.HideAll;

		MainBaseBehaviour.procMgr.SetPlayerInfoVisible(false);
		UIAudio.Instance.StopLoopSound();
	}

	/// <summary>
	/// Shows the loading screen at 10%, disposes the home model if one exists and stops music. The
	/// heavy work then moves to Co_Proc_Create, which runs through Main.Instance.
	/// </summary>
	protected override void V_Proc_Create()
	{
		MainBaseBehaviour.procMgr.showLoading(true);
		MainBaseBehaviour.procMgr.SetLoadingBarValue(0.1f);

		if(HomeModelSetter.Instance != null)
		{
			HomeModelSetter.Instance.Dispose();
		}

		UIAudio.Instance.StopMusic();

		passiveHintStr = TableManager.GetString(858) + " ";

		Main.Instance.StartCoroutine(Co_Proc_Create());
	}

	/// <summary>
	/// Creates the windows, frees cached icons, effects and audio, loads the "GameLoad" scene,
	/// builds the starting team and waits for StartGame.Instance.Load before hiding the loading
	/// screen. SetPauseBtnParent and the auto-battle calls at its end need the team size and
	/// _uiInGame set up here.
	/// </summary>
	IEnumerator  Co_Proc_Create()
	{
		MainBaseBehaviour.procMgr.SetLoadingBarValue(0.1f);
		
		// Window registration through AddWnd happens between setting bEnableAddWnd true here and
		// back to false after the last window.
		bEnableAddWnd = true;
		
		// These five windows exist in every mode. The groups below depend on
		// gDefines.GameExploreMode, and a GameTestSetting instance creates all of them.
		_uiInGame = new UIExplore(this);
		AddWnd(DefWndNameID.UI_UIEXPLORE, _uiInGame);
		_uiDialog = new UIExploreDialog(this);
		AddWnd(DefWndNameID.UI_DIALOG, _uiDialog);
		_uiPause = new UIPause(this);
		AddWnd(DefWndNameID.UI_PAUSE, _uiPause);
		_uiSkipMask = new UISkipMask(this);
		AddWnd(DefWndNameID.UI_SKIPMASK, _uiSkipMask);
		_uiDamageInfo = new UIDamageInfo(this);
		AddWnd(DefWndNameID.UI_DAMAGEINFO, _uiDamageInfo);
		
		if(GameTestSetting.Instance != null
		   || gDefines.GameExploreMode == InGameExploreMode.Normal
		   || gDefines.GameExploreMode == InGameExploreMode.Activity
		   || gDefines.GameExploreMode == InGameExploreMode.Dungeon)
		{
			_uiAddSomething = new UIAddSomthingGroup(this);
			AddWnd(DefWndNameID.UI_ADDSOMETHINGGROUP, _uiAddSomething);
			_uiBattleResult = new UIBattleResult(this);
			AddWnd(DefWndNameID.UI_BATTLE_RESULT, _uiBattleResult);
			_uiExploreResult = new UIExploreResult(this);
			AddWnd(DefWndNameID.UI_EXPLORE_RESULT, _uiExploreResult);
			_uiFriendInvite = new UIFriendInvite(this);
			AddWnd(DefWndNameID.UI_FRIEND_INVITE, _uiFriendInvite);
			_uiGameOver = new UIGameOver(this);
			AddWnd(DefWndNameID.UI_GAMEOVER, _uiGameOver);
		}

		if(GameTestSetting.Instance != null
		   || gDefines.GameExploreMode == InGameExploreMode.PVP
		   || gDefines.GameExploreMode == InGameExploreMode.Arena
		   || gDefines.GameExploreMode == InGameExploreMode.War)
		{
			_uiPVPResult = new UIPVPResult(this);
			AddWnd(DefWndNameID.UI_PVP_RESULT, _uiPVPResult);
		}

		if(GameTestSetting.Instance != null
		   || gDefines.GameExploreMode == InGameExploreMode.Boss)
		{
			_uiBossResult = new UIBossResult(this);
			AddWnd(DefWndNameID.UI_BOSS_RESULT, _uiBossResult);
		}

		bEnableAddWnd = false;
		
		// Releases loaded resources before the scene switch; social friend icons are cleared the
		// same way.
		IconLoader.Instance.disposeResource();
		UFXObjectLoader.Instance.disposeResource();
		GameAudioLoader.Instance.disposeResource();

		ReleaseSocialFriendIcon();

		// SwitchScene is not awaited; StartGame.Instance becoming non-null is the signal that the
		// scene is ready.
		Main.sceneMgr.SwitchScene("GameLoad", false);
		
		while(StartGame.Instance == null)
		{
			yield return 0;
		}

		UjUtils.MemFree();

		// Team size used before the player has progressed past the first stages.
		const int LoseStageMember = 2;

		DefaultChaInfo[] defaultCha = null;
		if(!Main.Instance.IsClientTesting)
		{
			// The first-chapter tutorial uses one fixed hero and skips the deck lookup entirely.
			if(UITutorialMgr.CurTutorialSection == TutorialSection.FirstChapter)
			{
				defaultCha = new DefaultChaInfo[1];
				defaultCha[0].heroID = 10000700;
				defaultCha[0].isBoy = true;
			}
			else
			{
				// Team size by progress: availableZone 0 or less gives 2. Zone 1 gives 2 when the
				// available sub-zone's orderID is 1 or less, 3 for orderID 2 to 4, and 4
				// otherwise; a missing sub-zone row also ends at 4, as does any later zone. For
				// example, zone 1 with orderID 3 yields three members.
				if(PlayerData.instance.subZoneMgr.availableZone <= 1)
				{
					if(PlayerData.instance.subZoneMgr.availableZone <= 0)
					{
						defaultCha = new DefaultChaInfo[LoseStageMember];
					}
					else
					{
						SubZoneRow subZoneRow = TableManager.GetItem<SubZoneTable, SubZoneRow>((uint)PlayerData.instance.subZoneMgr.availableSubZone);
						
						if(subZoneRow != null)
						{
							if(subZoneRow.orderID <= 1)
							{
								defaultCha = new DefaultChaInfo[LoseStageMember];
							}
							else if(subZoneRow.orderID >= 2 && subZoneRow.orderID <= 4)
							{
								defaultCha = new DefaultChaInfo[3];
							}
						}
					}
				}
				if(defaultCha == null)
				{
					defaultCha = new DefaultChaInfo[4];
				}
				
				// Each slot starts as a copy of the matching gDefines.DefaultCha entry, so that
				// array must hold at least as many entries as the team size.
				for(int i = 0; i < defaultCha.Length; ++i)
				{
					defaultCha[i] = gDefines.DefaultCha[i];
				}

				// Deck source by mode: explore modes and PVP use the current deck of their type,
				// Arena uses the index chosen in arenaMgr, War uses getSelfProperty() + 1 as the
				// deck index, and any other mode, such as Boss, uses the boss-stage deck.
				Deck deck = null;
				if(gDefines.GameExploreMode == InGameExploreMode.Normal
				   || gDefines.GameExploreMode == InGameExploreMode.Activity
				   || gDefines.GameExploreMode == InGameExploreMode.Dungeon)
				{
					deck = PlayerData.instance.deckMgr.GetCurDeck((int)Deck.eDeckType.NORMAL_STAGE);
				}
				else if(gDefines.GameExploreMode == InGameExploreMode.PVP)
				{
					deck = PlayerData.instance.deckMgr.GetCurDeck((int)Deck.eDeckType.ARENA);
				}
				else if(gDefines.GameExploreMode == InGameExploreMode.Arena)
				{
					deck = PlayerData.instance.deckMgr.GetDeckByIndex(PlayerData.instance.arenaMgr.ingameDeckIndex);
				}
				else if(gDefines.GameExploreMode == InGameExploreMode.War)
				{
					deck = PlayerData.instance.deckMgr.GetDeckByIndex(PlayerData.instance.warMgr.getSelfProperty() + 1);
				}
				else
				{
					deck = PlayerData.instance.deckMgr.GetCurDeck((int)Deck.eDeckType.BOSS_STAGE);
				}
				
				if(deck != null)
				{
					// Card UIDs for every slot are overwritten from the deck, empty ones included.
					// The deck ID is stored in PlayerPrefs under "HomeDeckID" only when at least
					// one slot holds a member.
					bool bHaveMember = false;
					for(int a = 0; a < defaultCha.Length; ++a)
					{
						defaultCha[a].cardUID = deck.GetMember(a);
						if(deck.HaveMember(a))
						{
							bHaveMember = true;
						}
					}
					if(bHaveMember)
					{
						PlayerPrefs.SetInt("HomeDeckID", deck.ID);
					}
				}
				else
				{
					Debug.LogWarning("deck == null");
				}
			}
		}
		
		MainBaseBehaviour.procMgr.SetPlayerInfoPos(0);

		MainBaseBehaviour.procMgr.SetLoadingBarValue(0.2f);

		// Loading is awaited so the HUD calls below act on a loaded team.
		yield return Main.Instance.StartCoroutine(StartGame.Instance.Load(defaultCha));
		
		// CheckEnableAutoBattle decides both whether the button can be used and the starting auto
		// state.
		if(CheckEnableAutoBattle())
		{
			EnableAutoBattleBtn(true);
			SetAutoBattle(true);
		}
		else
		{
			EnableAutoBattleBtn(false);
			SetAutoBattle(false);
		}

		// defaultCha stays null only in client testing; the pause button then keeps its prefab
		// parent.
		if( defaultCha != null )
		{
			_uiInGame.SetPauseBtnParent(defaultCha.Length);
		}
		
		MainBaseBehaviour.procMgr.showLoading(false);
	}

	
	/// <summary>
	/// Runs after creation. It wires the pause window's visibility to PauseUIVisibleEvent and the
	/// HUD pause button to PauseGameEvent. It hides every window except the add-something popup,
	/// which stays visible, and subscribes to the five server replies handled in
	/// V_onNetReplySubjectNotify.
	/// </summary>
	protected override void V_Create_End()
	{
		_uiPause.pauseUIVisibleEvent += PauseUIVisibleEvent;
		_uiPause.visible = false;
		_uiInGame.pauseGameEvent += PauseGameEvent;
		_uiSkipMask.visible = false;
		_uiDialog.visible = false;
		_uiDamageInfo.visible = false;

		if(_uiGameOver != null)
		{
			_uiGameOver.visible = false;
		}

		if(_uiAddSomething != null)
		{
			_uiAddSomething.visible = true;
		}

		if(_uiBattleResult != null)
		{
			_uiBattleResult.visible = false;
		}

		if(_uiExploreResult != null)
		{
			_uiExploreResult.visible = false;
		}

		if(_uiBuyItem != null)
		{
			_uiBuyItem.visible = false;
		}
		
		if(_uiFriendInvite != null)
		{
			_uiFriendInvite.visible = false;
		}

		if(_uiGM != null)
		{
			_uiGM.visible = false;
		}

		if(_uiPVPResult != null)
		{
			_uiPVPResult.visible = false;
		}

		if(_uiBossResult != null)
		{
			_uiBossResult.visible = false;
		}
		
		curUIeMode = InGameUIMode.HideAll;
		
		attachNetReplyObserver( NetReplyCollect.GetReplySubject(eNetCmd.NC_LEAVE_SUB_ZONE_REPLY).observer );
		attachNetReplyObserver( NetReplyCollect.GetReplySubject(eNetCmd.NC_COMPLETE_AREA_REPLY).observer );
		attachNetReplyObserver( NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_DATA_REPLY).observer );
		attachNetReplyObserver( NetReplyCollect.GetReplySubject(eNetCmd.NC_COMPLETE_SUB_ZONE_REPLY).observer );
		attachNetReplyObserver( NetReplyCollect.GetReplySubject(eNetCmd.NC_COMPLETE_DUNGEON_REPLY).observer );

		TitanStack.AndroidBinding.ResumeLibrary();
	}

	/// <summary>
	/// Leaving a sub-zone returns to Home. A revival update resumes the battle and closes the
	/// game-over window and the waiting indicator that UIGameOver opened with its REVIVAL request.
	/// Sub-zone and dungeon completion set serverSayEnableShowResult, which releases result windows
	/// held in WaitForServerSayEnableShowResult. Area completion is received but ignored.
	/// </summary>
	protected override void V_onNetReplySubjectNotify( Subject suject, eSubjectKind notifyKind, ArrayList args )
	{
		// Logs only in Develop mode.
		if(gDefines.GameMode == gDefines.eGameMode.Develop)
		{
			Debug.Log(string.Format("ProcHome::V_onNetReplySubjectNotify {0}", notifyKind));
		}
		
		switch( notifyKind )
		{
		case eSubjectKind.ON_LEAVE_SUB_ZONE_REPLY:
			MainBaseBehaviour.procMgr.switchToProc(eProcID.Home, null);
			break;
		case eSubjectKind.ON_UPDATE_REVIVAL:
			GameFacade.Instance.ContinueBattle();
			_uiGameOver.visible = false;
			MainBaseBehaviour.procMgr.showWaiting(false);
			break;
		case eSubjectKind.ON_COMPLETE_AREA_REPLY:
			break;
		case eSubjectKind.ON_COMPLETE_DUNGEON_REPLY:
			serverSayEnableShowResult = true;
			break;
		case eSubjectKind.ON_COMPLETE_SUB_ZONE_REPLY:
			serverSayEnableShowResult = true;
			break;
		}

	}

	/// <summary>
	/// Clears the cached friend icons of whichever social platform, LINE or Facebook, the app is
	/// set to; other platforms are left alone.
	/// </summary>
	private void ReleaseSocialFriendIcon()
	{
		if(UjApplicationSetting.SocialPlatform == UjSocialSystem.eSocialPlatform.LINE)
		{
			LineFunctions.Instance.LineUserIcons.Clear();
		}
		else if(UjApplicationSetting.SocialPlatform == UjSocialSystem.eSocialPlatform.FACEBOOK)
		{
			FacebookFunctions.Instance.FacebookUserIcons.Clear();
		}
	}

	/// <summary>
	/// Result windows yield on this coroutine. The panel is hidden while the flag is false and
	/// reactivated once it turns true. Without reconnect mode, waiting more than 30 s shows a
	/// message box whose button refreshes the app, and the routine stops with the panel still
	/// hidden; callers then recheck ServerSayEnableShowResult and give up. The timer uses
	/// Time.deltaTime, so paused time does not count, and with reconnect mode on the wait has no
	/// limit.
	/// </summary>
	public IEnumerator WaitForServerSayEnableShowResult(GameObject panelObj)
	{
		if(!serverSayEnableShowResult)
		{
			panelObj.SetActive(false);
		}
		
		float waitTimer = 0f;
		while(!serverSayEnableShowResult)
		{
			if(!guiControlbyServer.useReconnect)
			{
				if(waitTimer > 30f)
				{
					MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(10004) + "(0800)",
					                                     new ProcMsgBox.CB_messageBoxBtn(WaitServerSayShowResultTooLongEvent));
					yield break;
				}
				
				waitTimer += Time.deltaTime;
			}
			
			yield return 1;
		}
		if(!panelObj.activeSelf)
		{
			panelObj.SetActive(true);
		}
	}

	private void WaitServerSayShowResultTooLongEvent(ArrayList args)
	{
		Main.Instance.RefreshUnity(false);
	}

	/// <summary>
	/// Leaves the in-game proc: shows loading and disposes game resources, then
	/// WaitLeaveSceneThenSwitchProc switches scene and proc. parameterList is passed unchanged to
	/// the target proc.
	/// </summary>
	public void BackToProc(eProcID backProc, ArrayList parameterList)
	{	
		MainBaseBehaviour.procMgr.showLoading(true);

		GameFacade.Instance.DisposeAllResource();
		
		Main.Instance.StartCoroutine(WaitLeaveSceneThenSwitchProc(backProc, parameterList));
	}
	
	/// <summary>
	/// The proc switch waits until the scene manager is no longer busy loading "Game", so the next
	/// proc starts in a loaded scene.
	/// </summary>
	IEnumerator WaitLeaveSceneThenSwitchProc(eProcID procID, ArrayList parameterList)
	{
		Main.sceneMgr.SwitchScene("Game", false);

		while(Main.sceneMgr.busy)
		{
			yield return 0;
		}

		MainBaseBehaviour.procMgr.switchToProc(procID, parameterList);
	}

	/// <summary>
	/// The mode is stored before HideAllUI runs. Optional windows are null-checked because the
	/// current mode may not have created them. Result modes also park the pause button, and
	/// GameOver appears after a 0.6 s delay.
	/// </summary>
	public void SwitchInGameUIMode(InGameUIMode eMode)
	{
		curUIeMode = eMode;
		
		HideAllUI();
		
		switch(eMode)
		{
		case InGameUIMode.BattleResult:
			if(_uiBattleResult != null)
			{
				_uiBattleResult.visible = true;
			}
			break;

		case InGameUIMode.FriendInvite:
			SetInviteFriendWinVisible(true);
			break;
			
		case InGameUIMode.Result:
			if(_uiExploreResult != null)
			{
				_uiExploreResult.visible = true;
				_uiInGame.SetPauseBtnVisible(false);
			}
			break;

		case InGameUIMode.BuyItem:
			if(_uiBuyItem != null)
			{
				_uiBuyItem.visible = true;
			}
			break;
			
		case InGameUIMode.Dialog:
			_uiDialog.visible = true;
			break;

		case InGameUIMode.GameOver:
			Main.Instance.StartCoroutine(DelayShowGameOver());
			_uiInGame.SetPauseBtnVisible(false);
			break;

		case InGameUIMode.PVPResult:
			if(_uiPVPResult != null)
			{
				_uiPVPResult.visible = true;
				_uiInGame.SetPauseBtnVisible(false);
			}
			break;

		case InGameUIMode.BossResult:
			if(_uiBossResult != null)
			{
				_uiBossResult.visible = true;
				_uiInGame.SetPauseBtnVisible(false);
			}
			break;

		case InGameUIMode.Explore:
			GameFacade.Instance.moveToNextArea();
			break;

		case InGameUIMode.DamageInfo:
			_uiDamageInfo.visible = true;
			break;

		case InGameUIMode.BackToProcHome:
			BackToProc(eProcID.Home, null);
			break;

		// Zone is reopened with a parameter of 1 from Activity, 3 from Dungeon, and no parameter
		// otherwise.
		case InGameUIMode.BackToProcZone:
			if(gDefines.GameExploreMode == InGameExploreMode.Activity)
			{
				ArrayList param = new ArrayList();
				param.Add(1);
				BackToProc(eProcID.Zone, param);
			}
			else if(gDefines.GameExploreMode == InGameExploreMode.Dungeon)
			{
				ArrayList param = new ArrayList();
				param.Add(3);
				BackToProc(eProcID.Zone, param);
			}
			else
			{
				BackToProc(eProcID.Zone, null);
			}
			break;
			
		case InGameUIMode.BackToProcBoss:
			BackToProc(eProcID.BOSS, null);
			break;

		case InGameUIMode.BackToProcPVP:
			BackToProc(eProcID.PVP, null);
			break;

		case InGameUIMode.BackToProcArena:
			BackToProc(eProcID.Arena, null);
			break;

		case InGameUIMode.BackToWar:
			BackToProc(eProcID.War, null);
			break;
		}
	}

	/// <summary>
	/// Hides each window that is showing, then resets the HUD through UIExplore.HideAllUI, which
	/// keeps the HUD itself visible. The game-over and pause windows are not touched here.
	/// </summary>
	public void HideAllUI()
	{
		if(_uiBuyItem != null)
		{
			if(_uiBuyItem.visible)
			{
				_uiBuyItem.visible = false;
			}
		}
		
		if(_uiFriendInvite != null)
		{
			if(_uiFriendInvite.visible)
			{
				_uiFriendInvite.visible = false;
			}
		}
		
		if(_uiDialog != null)
		{
			if(_uiDialog.visible)
			{
				_uiDialog.visible = false;
			}
		}

		if(_uiBattleResult != null)
		{
			if(_uiBattleResult.visible)
			{
				_uiBattleResult.visible = false;
			}
		}

		if(_uiDamageInfo != null)
		{
			if(_uiDamageInfo.visible)
			{
				_uiDamageInfo.visible = false;
			}
		}

		if(_uiExploreResult != null)
		{
			if(_uiExploreResult.visible)
			{
				_uiExploreResult.visible = false;
			}
		}

		if(_uiPVPResult != null)
		{
			if(_uiPVPResult.visible)
			{
				_uiPVPResult.visible = false;
			}
		}

		if(_uiBossResult != null)
		{
			if(_uiBossResult.visible)
			{
				_uiBossResult.visible = false;
			}
		}
		
		_uiInGame.HideAllUI();
	}

	public void ShowSkipMask()
	{
		_uiSkipMask.visible = true;
	}

	/// <summary>
	/// Pauses music, waits 0.6 s of scaled time, then shows the game-over window if this mode
	/// created it.
	/// </summary>
	IEnumerator DelayShowGameOver()
	{
		UIAudio.Instance.PauseMusic(true);

		yield return new WaitForSeconds(0.6f);
		
		if(_uiGameOver != null)
		{
			_uiGameOver.visible = true;
		}

		UjUtils.MemFree();
	}

	public void SetGameOverTitle(string tileText)
	{
		if(_uiGameOver != null)
		{
			_uiGameOver.SetGameOverTitle(tileText);
		}
	}

	/// <summary>
	/// Ignored while the mode is already Battle; otherwise hides everything and slides the battle
	/// HUD in directly.
	/// </summary>
	public void BringInBattleUI()
	{
		if(curUIeMode != InGameUIMode.Battle)
		{
			HideAllUI();
			curUIeMode = InGameUIMode.Battle;
			
			_uiInGame.BringInBattleUI();
		}
	}

	/// <summary>
	/// Same guard as BringInBattleUI, but it records PC attributes and plays the fight banner,
	/// whose end inside UIExplore triggers the HUD slide-in.
	/// </summary>
	public void BringInFightUI()
	{
		if(curUIeMode != InGameUIMode.Battle)
		{
			HideAllUI();
			curUIeMode = InGameUIMode.Battle;
			GameFacade.Instance.RecordPCAttribute();
			_uiInGame.BringInFightUI();
		}
	}

	public bool HaveBringInBattleUI()
	{
		return _uiInGame.HaveBringInBattleUI;
	}

	public bool AutoBattleState()
	{
		return _uiInGame.AutoBattleState;
	}

	public void SetAutoBattle(bool enableState)
	{
		_uiInGame.SetAutoBattle(enableState);
	}

	public Vector3 GetAutoBattleBtnWorldPos()
	{
		return _uiInGame.GetAutoBattleBtnWorldPos();
	}

	public void EnableAutoBattleBtn(bool showState)
	{
		_uiInGame.EnableAutoBattleBtn(showState);
	}

	/// <summary>
	/// Boss, PVP and War always allow auto battle, even in the tutorial. Otherwise the
	/// first-chapter tutorial forbids it, a dungeon allows it only when it is not new, and Normal
	/// mode forbids it on a new sub-zone. Activity, Arena and Normal sub-zones that are not new
	/// allow it.
	/// </summary>
	bool CheckEnableAutoBattle()
	{
		if(gDefines.GameExploreMode == InGameExploreMode.Boss
		   || gDefines.GameExploreMode == InGameExploreMode.PVP
		   || gDefines.GameExploreMode == InGameExploreMode.War)
		{
			return true;
		}
		
		if(UITutorialMgr.CurTutorialSection == TutorialSection.FirstChapter)
		{
			return false;
		}

		if(gDefines.GameExploreMode == InGameExploreMode.Dungeon)
		{
			return !(Main.Instance.zoneDataController.CheckDungeonIsNew((uint)PlayerData.instance.dungeonMgr.currDungeon));
		}

		if(Main.Instance.zoneDataController.CheckSubZoneIsNew((uint)PlayerData.instance.subZoneMgr.currSubZone))
		{
			if(gDefines.GameExploreMode == InGameExploreMode.Normal
			   || gDefines.GameExploreMode == InGameExploreMode.Dungeon)
			{
				return false;
			}
		}
		
		return true;
	}

	public void CallFriendByUI()
	{
		_uiInGame.CallFriendByUI();
	}

	public bool HaveCalledFriend()
	{
		return _uiInGame.HaveCalledFriend;
	}

	public bool EnableShowFriendBtn()
	{
		return _uiInGame.EnableShowFriendBtn;
	}
	
	public void SetEnableShowFriendBtn(bool enableShow)
	{
		_uiInGame.SetEnableShowFriendBtn(enableShow);
	}
	
	public void SetFriendIcon(string iconName)
	{
		_uiInGame.SetFriendIcon(iconName);
	}
	
	/// <summary>
	/// Writes visibility only when it changes.
	/// </summary>
	public void SetInviteFriendWinVisible(bool visible)
	{
		if(_uiFriendInvite != null)
		{
			if(_uiFriendInvite.visible != visible)
			{
				_uiFriendInvite.visible = visible;
			}
		}
	}

	public Vector3 GetFriendBtnWorldPos()
	{
		return _uiInGame.GetFriendBtnWorldPos();
	}
	
	public void SetAddSomeThingText(string text)
	{
		_uiAddSomething.SetTextContent(text);
	}

	public void SetBattleResultPara(NormalPara eventPara)
	{
		if(_uiBattleResult != null)
		{
			_uiBattleResult.SetResultPara(eventPara);
		}
	}

	public void SetBuyItemPara(string headIconName, int discriptionID, BuyItemPara buyItemPara)
	{
		if(_uiBuyItem != null)
		{
			_uiBuyItem.SetPara(headIconName, discriptionID, buyItemPara);
		}
	}

	public void SetExploreResultPara(NormalPara eventPara)
	{
		if(_uiExploreResult != null)
		{
			_uiExploreResult.SetResultPara(eventPara);
		}
	}

	public void SetPVPResultPara(BattleResult battleResult, int pvpPoint, int level, NormalPara eventPara)
	{
		if(_uiPVPResult != null)
		{
			_uiPVPResult.SetResultPara(battleResult, pvpPoint, level, eventPara);
		}
	}

	public void SetBossResultPara(BattleResult battleResult, int moneyNum)
	{
		if(_uiBossResult != null)
		{
			_uiBossResult.SetResultPara(battleResult, moneyNum);
		}
	}
	
	public void SetInviteFirendPara(InviteFriendPara para)
	{
		if(_uiFriendInvite != null)
		{
			_uiFriendInvite.SetPara(para);
		}
	}

	public void SetInviteFirendPara(string nickname, string iconName)
	{
		if(_uiFriendInvite != null)
		{
			_uiFriendInvite.SetPara(nickname, iconName);
		}
	}

	/// <summary>
	/// The player-info tween stops for Boss, Default, PVP and invite-friend events and plays for
	/// any other event. The friend button is disabled only for Boss and PVP.
	/// </summary>
	public void NotifyGameEventType(GameEventType gameEventType)
	{
		_uiInGame.CurGameEventType = gameEventType;

		if(gameEventType == GameEventType.BOSS
		   || gameEventType == GameEventType.DEFAULT
		   || gameEventType == GameEventType.PVP
		   || gameEventType == GameEventType.INVITE_FRIEND)
		{
			MainBaseBehaviour.procMgr.SetPlayerInfoTweenPlay(false);
		}
		else
		{
			MainBaseBehaviour.procMgr.SetPlayerInfoTweenPlay(true);
		}

		if(gameEventType == GameEventType.BOSS
		   || gameEventType == GameEventType.PVP)
		{
			SetEnableShowFriendBtn(false);
		}
		else
		{
			SetEnableShowFriendBtn(true);
		}
	}

	public void NotifyEventID(int eventID)
	{
		if(_uiGM != null)
		{
			_uiGM.NotifyEventID(eventID);
		}
	}

	public void SetAddWhatInfo(ref UIAddWhatInfo addWhatInfo)
	{
		if(_uiAddSomething != null)
		{
			_uiAddSomething.SetAddWhatInfo(ref addWhatInfo);
		}
	}
	
	public void NextDialogByClickScreen()
	{
		_uiDialog.NextDialogByClickScreen();
	}

	/// <summary>
	/// Looks up the title by card string; an empty result is logged but still shown.
	/// </summary>
	public void setDialogContent(DialogPos ePos, int titleID, int dialogID, string iconName)
	{
		string titleText = TableManager.GetCardString((uint)titleID);
		if( titleText == string.Empty )
		{
			Debug.LogWarning("titleText == empty " + titleID);
		}
		
		_uiDialog.setDialog(ePos, titleText, dialogID, iconName);
	}
	
	public void setDialogContent(DialogPos ePos, string titleText, int dialogID, string iconName)
	{
		_uiDialog.setDialog(ePos, titleText, dialogID, iconName);
	}
	
	public void ClearDialog()
	{
		_uiDialog.ClearDialog();
	}
	
	public bool IsCurDialogWriterEffectFinished()
	{
		return _uiDialog.IsCurDialogWriterEffectFinished();
	}

	public void SetSkillBtnVisible(bool isVisible)
	{
		_uiInGame.SetSkillBtnVisible(isVisible);
	}

	public void UpdateSkillCoolDownTime(int pcIndex, int index, float timer, float totalTime)
	{
		_uiInGame.UpdateSkillCoolDownTime(pcIndex, index, timer, totalTime);
	}

	public Vector3 GetSkillBtnWorldPos(int index)
	{
		return _uiInGame.GetSkillBtnWorldPos(index);
	}

	/// <summary>
	/// Passive triggers get the prefix built in V_Proc_Create in front of the skill name.
	/// </summary>
	public void ShowUsingSkillHint(string skillName, int teamIndex, bool triggerFromPassiveSkill)
	{
		if(triggerFromPassiveSkill)
		{
			_uiInGame.ShowUsingSkillHint(passiveHintStr + skillName, teamIndex);
		}
		else
		{
			_uiInGame.ShowUsingSkillHint(skillName, teamIndex);
		}
	}
	
	public void UpdateHp(int teamIndex, float hpValue)
	{
		_uiInGame.UpdateHp(teamIndex, hpValue);
	}

	public void ShowHeadSelectIcon(bool showState)
	{
		_uiInGame.ShowHeadSelectIcon(showState);
	}

	public void SetSmallHealIconVisible(int index, bool visibleState)
	{
		_uiInGame.SetSmallHealIconVisible(index, visibleState);
	}

	public void SetCharacterSelecting(int index)
	{
		_uiInGame.SetCharacterSelecting(index);
	}

	public void UpdateHeadIconContent()
	{
		_uiInGame.UpdateHeadIconContent();
	}

	public void UpdateHeadIconPos()
	{
		_uiInGame.UpdateHeadIconPos();
	}	

	public Vector3 GetHeadBtnWorldPos(int index)
	{
		return _uiInGame.GetHeadBtnWorldPos(index);
	}

	/// <summary>
	/// The time scale is 0 while the pause window shows. It returns to gDefines.GameTimeScale when
	/// hidden, so an active speed-up survives a pause. The HUD pause button is shown only while the
	/// pause window is not.
	/// </summary>
	private void PauseUIVisibleEvent(bool visible)
	{
		if(visible)
		{
			Time.timeScale = 0.0f;
			UjUtils.MemFree();
		}
		else
		{
			Time.timeScale = gDefines.GameTimeScale;
		}

		_uiInGame.SetPauseBtnVisible(!visible);
	}
	
	/// <summary>
	/// Handler for the HUD pause button, wired in V_Create_End.
	/// </summary>
	private void PauseGameEvent()
	{
		ShowPauseGameUI(true);
	}

	public void ShowPauseGameUI(bool showState)
	{
		if(_uiPause != null)
		{
			_uiPause.visible = showState;
		}
	}

	public void SetDamageInfoUIPCHeadIcon()
	{
		if(_uiDamageInfo != null)
		{
			_uiDamageInfo.SetPCHeadIcon();
		}
	}

	public void SetDamageUIEnemyData(DamageUIChaData[] chaData)
	{
		if(_uiDamageInfo != null)
		{
			_uiDamageInfo.SetEnemyChaData(chaData);
		}
	}

	public void UpdateDamageInfo(DamageInfo[] enemyDamageInfo)
	{
		if(_uiDamageInfo != null)
		{
			_uiDamageInfo.UpdateDamageInfo(enemyDamageInfo);
		}
	}

	public void EnableAutoSkipDamageInfo(bool enableState)
	{
		if(_uiDamageInfo != null)
		{
			_uiDamageInfo.EnableAutoSkip(enableState);
		}
	}

	public void SetBattleTimeCount(int second)
	{
		_uiInGame.SetBattleTimeCount(second);
	}

	public void HideBattleTimeUI(bool hideState)
	{
		_uiInGame.HideBattleTimeUI(hideState);
	}

	/// <summary>
	/// Converts the zero-based area index to the shown number: index 2 of 5 areas shows "3" and
	/// "/5". PVP and Boss return early because UIExplore finds no progress labels in those modes.
	/// </summary>
	public void UpdateExploreProgress(int curAreaIndex)
	{
		if(gDefines.GameExploreMode == InGameExploreMode.PVP
		   || gDefines.GameExploreMode == InGameExploreMode.Boss)
		{
			return;
		}

		curAreaIndex = curAreaIndex + 1;
		string maxAreaText = "/" + GameFacade.Instance.GetTotalAreaNum().ToString();
		_uiInGame.SetProgressLabel(curAreaIndex.ToString(), maxAreaText);
	}

	public void UpdateBossHP(float hpValue)
	{
		_uiInGame.UpdateBossHp(hpValue);
	}

	public void SetStarNum(int starNum)
	{
		_uiExploreResult.SetStarNum(starNum);
	}

	/// <summary>
	/// The back button goes to the first visible window in this order: battle result, explore
	/// result, damage info, friend invite. A visible PVP result consumes the press with no action;
	/// otherwise the pause window toggles.
	/// </summary>
	public void HandleRetureInputFromAndroidButton()
	{
		if(_uiBattleResult != null)
		{
			if(_uiBattleResult.visible)
			{
				_uiBattleResult.HandleRetureInput();
				return;
			}
		}

		if(_uiExploreResult != null)
		{
			if(_uiExploreResult.visible)
			{
				_uiExploreResult.HandleRetureInput();
				return;
			}
		}

		if(_uiDamageInfo != null)
		{
			if(_uiDamageInfo.visible)
			{
				_uiDamageInfo.HandleRetureInput();
				return;
			}
		}

		if(_uiFriendInvite != null)
		{
			if(_uiFriendInvite.visible)
			{
				_uiFriendInvite.HandleRetureInput();
				return;
			}
		}

		if(_uiPVPResult != null)
		{
			if(_uiPVPResult.visible)
			{
				return;
			}
		}
		
		if(_uiPause != null)
		{
            if (_uiPause.visible)
            {
                ShowPauseGameUI(false);
            }
            else
            {
                ShowPauseGameUI(true);
            }
		}
	}
}
