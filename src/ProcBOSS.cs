/*
 * Runs a boss-battle screen. Creation switches to the Game scene, registers eight windows
 * (background, index, choose, fight, list, reward, rule and an AP refill popup) and spawns a
 * model-setter object that the fight window later uses to show the boss model. Button handlers in
 * the nested windows send NetRequest commands and usually open a waiting or loading overlay.
 * V_onNetReplySubjectNotify handles the replies, closes those overlays and refreshes whichever
 * windows still exist. State is shared through PlayerData.instance.bossMgr (selectedBossUID,
 * selfBossCreateTime, canFight, bonus fields) and through the proc's parList, where an
 * eProcID.InGame entry makes a later scene-in reopen the fight window instead of the index.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Mars;
using GameUtility;

using Mars.NetLibBehaviour;

using EldaTor;

/// <summary>
/// Proc for the boss screen. Its ProcBase overrides build the windows (V_Proc_Create), subscribe to
/// net replies and AP events (V_Create_End), choose which windows show on entry
/// (V_TransformSceneIn) and release resources (V_Proc_Destroy). The nested window classes reach
/// back to it through their proc reference, for onReturn, showAdd, isFightDone, _apTime and
/// objBoss.
/// </summary>
public class ProcBOSS : ProcBase
{
	#region Override =============================================

	protected override void V_Proc_Create()
	{
		// Creation runs as a coroutine on Main.Instance so that it can wait over several frames
		// for the scene switch before any window is added.
		Main.Instance.StartCoroutine(Co_Proc_Create());
	}

	#endregion

	#region Local var ============================================
	/// <summary>
	/// Instance of the UIBOSSModelSetting prefab with a UIModelSetter on it. It stays null until
	/// Co_Proc_Create reaches the Instantiate call, and UIBOSSFight.LoadBossModel polls it every
	/// frame until it is set. V_Proc_Destroy destroys it.
	/// </summary>
	GameObject objBoss;
	/// <summary>
	/// AP recovery countdown, copied from PlayerData.instance.apCDTime when ON_UPDATE_AP_TIME
	/// fires. UIBOSSIndex.UpdatePoint formats it into the timer label. It reads 0 until the first
	/// such event arrives.
	/// </summary>
	public int _apTime;

	#endregion


	/// <summary>
	/// Creation sequence: switch scene, wait until the scene manager is idle, register all windows,
	/// spawn the model setter and fill the AP popup once. Windows are looked up by DefWndNameID
	/// from here on, so nothing may query them before the AddWnd calls have run.
	/// </summary>
	IEnumerator Co_Proc_Create()
	{
		// --------
		Main.sceneMgr.SwitchScene("Game", false);

		while (Main.sceneMgr.busy)
		{
			// Yields one frame per pass while sceneMgr.busy is true, so the windows are built only
			// after the Game scene switch has finished.
			yield return 0;
		}

		// ------------------------------------
		bEnableAddWnd = true;

		// The AddWnd calls sit between setting bEnableAddWnd to true and back to false. Every
		// later GetWnd or GetWndClass lookup in this proc depends on one of these registrations
		// under its DefWndNameID.
		AddWnd(DefWndNameID.UI_BOSSBG, new UIBOSSBG(this));
		AddWnd(DefWndNameID.UI_BOSS_CHOOSE, new UIBOSSChoose(this));
		AddWnd(DefWndNameID.UI_BOSS_FIGHT, new UIBOSSFight(this));
		AddWnd(DefWndNameID.UI_BOSS_LIST, new UIBOSSListScroll(this));
		AddWnd(DefWndNameID.UI_BOSS_INDEX, new UIBOSSIndex(this));
		AddWnd(DefWndNameID.UI_BOSS_REWARD, new UIBOSSReward(this));
		AddWnd(DefWndNameID.UI_BOSS_RULE, new UIBOSSRule(this));
		AddWnd(DefWndNameID.UI_BOSS_ADD, new UIBOSSAdd(this));

		bEnableAddWnd = false;

		// ------- add boss model setter object --------
		UnityEngine.Object objTmp = Resources.Load("gui_prefabs/UIBOSSModelSetting");

		// The model setter is placed at the origin with no rotation. The "as GameObject" cast
		// gives null if the loaded asset is not a GameObject, and the null check below then skips
		// adding the component.
		this.objBoss = UnityEngine.Object.Instantiate(objTmp, Vector3.zero, Quaternion.identity) as GameObject;

		if (this.objBoss != null)
		{
			// A UIModelSetter is added only if the prefab lacks one, because LoadBossModel fetches
			// it with GetComponent and calls LoadModel on it.
			if (this.objBoss.GetComponent<UIModelSetter>() == null)
			{
				this.objBoss.AddComponent<UIModelSetter>();
			}
		}

		// Fills the AP popup's item icons, counts and full-AP time once at creation. Later item
		// replies refresh it again through the notify handler.
		GetWndClass<UIBOSSAdd>(DefWndNameID.UI_BOSS_ADD).updateAll();
	}

	/// <summary>
	/// Subscribes this proc to fifteen reply subjects. Their notifications arrive in
	/// V_onNetReplySubjectNotify as eSubjectKind values. The three AP event registrations below
	/// must match the three Unregister calls in V_Proc_Destroy, or localGameUpdater would keep
	/// being called after the proc is gone.
	/// </summary>
	protected override void V_Create_End()
	{
		// ------
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_BOSS_LIST_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_ENTER_BOSS_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_CREATE_BOSS_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_BOSS_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_DEL_BOSS_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_ASK_BOSS_REWARD_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_RANKING_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_CLEAR_RANKING_BONUS_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_DATA_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_DATA_2_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_ERROR_CODE_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_SEND_BOSS_POINT_BONUS_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_ADD_ITEM_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_ADD_MALL_REPLY).observer);
		attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_MALL_REPLY).observer);

		PlayerData.instance.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_AP, this.localGameUpdater);
		PlayerData.instance.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_AP_MAX, this.localGameUpdater);
		PlayerData.instance.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_AP_TIME, this.localGameUpdater);
	}

	/// <summary>
	/// Receives PlayerData AP events. ON_UPDATE_AP only refreshes the index window while that
	/// window has not been destroyed. ON_UPDATE_AP_TIME first stores the new countdown and then
	/// redraws.
	/// </summary>
	void localGameUpdater(eGameDataUpdate eventName, ArrayList args)
	{
		switch (eventName)
		{
		case eGameDataUpdate.ON_UPDATE_AP:
			if (!GetWnd(DefWndNameID.UI_BOSS_INDEX).beDestroyed)
			{
				this.GetWndClass<UIBOSSIndex>(DefWndNameID.UI_BOSS_INDEX).UpdatePoint();
			}

			break;
			
		case eGameDataUpdate.ON_UPDATE_AP_TIME:

			// The value must be stored before UpdatePoint runs, because UpdatePoint formats
			// _apTime into the timer label. Reversing the two lines would show the previous
			// countdown.
			this._apTime = PlayerData.instance.apCDTime;
			this.GetWndClass<UIBOSSIndex>(DefWndNameID.UI_BOSS_INDEX).UpdatePoint();

			break;
		}
	}

	/// <summary>
	/// Hides the four popup windows and then shows either the fight window or the index. The fight
	/// window is chosen only when parList contains eProcID.InGame, which the enter-boss reply adds
	/// before starting the stage. Example: parList is null, so the index is shown. After a fight
	/// entered from here, parList is [InGame], so the fight window comes back.
	/// </summary>
	protected override void V_TransformSceneIn()
	{
		GetWnd(DefWndNameID.UI_BOSS_CHOOSE).forceVisible = false;
		GetWnd(DefWndNameID.UI_BOSS_REWARD).forceVisible = false;
		GetWnd(DefWndNameID.UI_BOSS_RULE).forceVisible = false;
		GetWnd(DefWndNameID.UI_BOSS_ADD).forceVisible = false;

		if (parList == null || parList.Contains(eProcID.InGame) == false)
		{
			GetWnd(DefWndNameID.UI_BOSS_FIGHT).forceVisible = false;
			GetWnd(DefWndNameID.UI_BOSS_INDEX).forceVisible = true;
		}
		else
		{
			GetWnd(DefWndNameID.UI_BOSS_FIGHT).forceVisible = true;
			GetWnd(DefWndNameID.UI_BOSS_INDEX).forceVisible = false;
		}

		GetWnd(DefWndNameID.UI_BOSSBG).visible = true;
	}

	protected override void V_onProcUpdate()
	{
		// Registers onReturn as the return handler for this proc's ID each time this hook runs.
		// UIBOSSFight.V_postVisible registers the same handler when it is shown.
		procMgr.setReturnProcFunc(procID, onReturn);
	}

	protected override void V_Proc_Destroy()
	{
		// StopRoutines comes first, so coroutines started through the proc, such as LoadBossModel,
		// stop before the model-setter object they use is destroyed.
		StopRoutines();

		UnityEngine.Object.Destroy(this.objBoss);

		// The "ProcBOSS" invoke key is removed only if Main reports it as registered. The windows
		// remove their own keys, "CheckCallTime" and "checkAllTime", in their V_Destroy overrides.
		if (Main.Instance.IkContain("ProcBOSS") == true)
		{
			Main.Instance.IkUnRegInvoke("ProcBOSS");
		}

		// Mirrors the three Register calls in V_Create_End with the same handler, so AP changes
		// stop reaching this proc once it is destroyed.
		PlayerData.instance.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_AP, this.localGameUpdater);
		PlayerData.instance.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_AP_MAX, this.localGameUpdater);
		PlayerData.instance.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_AP_TIME, this.localGameUpdater);
	}

	/// <summary>
	/// Central reply dispatcher. Each case refreshes the windows affected by the reply, usually
	/// after checking beDestroyed, and closes the overlay that the matching request opened. The
	/// args layout is specific to each kind and is cast directly, so a reply whose args differ from
	/// the casts below would throw.
	/// </summary>
	protected override void V_onNetReplySubjectNotify(global::Mars.Subject suject, eSubjectKind notifyKind, ArrayList args)
	{
		switch(notifyKind)
		{
		// These four list-related kinds share one refresh. CheckBossNow gets an empty UID first,
		// then UpdateListAll rebuilds the list. While the list is visible, UpdateListAll calls
		// CheckBossNow and SetBossInfo again for the player's own boss, so the own-boss panel ends
		// up matching the new list.
		case eSubjectKind.ON_UPDATE_BOSSLIST_REPLY :
		case eSubjectKind.ON_UPDATE_BOSS_REPLY :
		case eSubjectKind.ON_DELETE_BOSS_REPLY :
		case eSubjectKind.ON_UPDATE_BOSSCREATE_REPLY:
			if(GetWndClass<UIBOSSFight>(DefWndNameID.UI_BOSS_FIGHT).beDestroyed == false)
			{
				GetWndClass<UIBOSSFight>(DefWndNameID.UI_BOSS_FIGHT).CheckBossNow(string.Empty);
				if (notifyKind == eSubjectKind.ON_DELETE_BOSS_REPLY)
				{
					// A deleted boss cannot stay selected. SetBossInfo(null) clears
					// selectedBossUID and the boss name, hides the fight buttons and starts a
					// model load with no boss row.
					GetWndClass<UIBOSSFight>(DefWndNameID.UI_BOSS_FIGHT).SetBossInfo(null);
				}
			}

			if (GetWndClass<UIBOSSListScroll>(DefWndNameID.UI_BOSS_LIST).beDestroyed == false)
			{
				GetWndClass<UIBOSSListScroll>(DefWndNameID.UI_BOSS_LIST).UpdateListAll();
			}

			if (notifyKind == eSubjectKind.ON_UPDATE_BOSSLIST_REPLY)
			{
				// Only the list reply closes the loading overlay. UIBOSSListScroll.V_postVisible
				// opens it when it requests the list.
				MainBaseBehaviour.procMgr.showLoading(false);
			}

			break;

		// args[0] is the UID of the newly created boss. It is shown both in the own-boss panel and
		// as the selected boss, and the waiting overlay opened by UIBOSSChoose is then closed.
		case eSubjectKind.ON_CREATE_BOSS_REPLY:
			if(GetWndClass<UIBOSSFight>(DefWndNameID.UI_BOSS_FIGHT).beDestroyed == false)
			{
				GetWndClass<UIBOSSFight>(DefWndNameID.UI_BOSS_FIGHT).CheckBossNow((string)args[0]);
				GetWndClass<UIBOSSFight>(DefWndNameID.UI_BOSS_FIGHT).SetBossInfo((string)args[0]);
			}

			MainBaseBehaviour.procMgr.showWaiting(false);

			break;

		case eSubjectKind.ON_UPDATE_RANKING_REPLY:

			MainBaseBehaviour.procMgr.showWaiting(false);

			// Opens the Ranking proc with this proc's ID as its only parameter.
			MainBaseBehaviour.procMgr.switchToProc(eProcID.Ranking, new ArrayList(){procID});

			break;

		case eSubjectKind.ON_CLEAR_RANKING_BONUS_REPLY:

			MainBaseBehaviour.procMgr.showWaiting(false);
			// The join button is refreshed before the result is checked, so its label follows the
			// current ranking-bonus state whatever the outcome.
			GetWndClass<UIBOSSIndex>(DefWndNameID.UI_BOSS_INDEX).updateJoinBtn();

			// args[0] is the result code. Only the value the code marks as OK leads on to args[1]
			// (rank), args[2] and args[3] (two List<int> reward lists). Any other code just leaves
			// the refreshed button and the closed waiting overlay.
			int iResult = (int)args[0];

			if (iResult == 5) // OK
			{
				int iRank = (int)args[1];
				List<int> totalReward1 = (List<int>)args[2];
				List<int> totalReward2 = (List<int>)args[3];

				string strMsg = string.Format(TableManager.GetString(500), iRank);

				// The third argument is true when the general item count has reached itemLimit.
				// Example: itemLimit 200 and 200 general items gives true, while 199 items gives
				// false.
				MainBaseBehaviour.procMgr.showRewardWnd2(totalReward1.ToArray(), totalReward2.ToArray(), (PlayerData.instance.itemLimit <= PlayerData.instance.itemMgr.getGeneralItemCount()), strMsg);
			}

			break;

		case eSubjectKind.ON_UPDATE_POINT:

			if (!GetWnd(DefWndNameID.UI_BOSS_INDEX).beDestroyed)
			{
				// Point data changed, so the index labels are redrawn unless the window has been
				// destroyed, and the loading overlay is closed.
				this.GetWndClass<UIBOSSIndex>(DefWndNameID.UI_BOSS_INDEX).UpdatePoint();
			}

			MainBaseBehaviour.procMgr.showLoading(false);

			break;
		case eSubjectKind.ON_ENTER_BOSS_REPLY:

			// args[0] is a subzone ID cast to uint and args[1] is the boss UID. A missing subzone
			// row ends the case right here.
			SubZoneRow subzone = TableManager.GetItem<SubZoneTable, SubZoneRow>((uint)args[0]);

			if (subzone == null)
			{
				break;
			}

			// The reply is acted on only when it names the boss the fight window is currently
			// showing. Otherwise nothing starts.
			if (this.GetWndClass<UIBOSSFight>(DefWndNameID.UI_BOSS_FIGHT).bossUID.Equals((string)args[1]) == false)
			{
				break;
			}

			PlayerData.instance.bossMgr.selectedBossUID = (string)args[1];

			// parList may be null when this proc was opened without parameters. It is created here
			// so that InGame can be recorded for V_TransformSceneIn and onReturn to read after the
			// fight.
			if (parList == null)
			{
				parList = new ArrayList();
			}

			// The Contains check keeps at most one InGame entry. onReturn's ArrayList.Remove
			// removes only the first match, so a second entry would keep sending later scene-ins
			// to the fight window.
			if (parList.Contains(eProcID.InGame) == false)
			{
				parList.Add(eProcID.InGame);
			}
			
			MainBaseBehaviour.procMgr.startBoss(subzone.stageName);
			
			MainBaseBehaviour.procMgr.showWaiting(false);

			break;
		
		case eSubjectKind.ON_ASK_BOSS_REWARD_REPLY :
			if(GetWndClass<UIBOSSFight>(DefWndNameID.UI_BOSS_FIGHT).beDestroyed == false)
			{
				// args[0] is the boss UID. SetReward reloads that boss and opens the reward window
				// if its fight is over.
				GetWndClass<UIBOSSFight>(DefWndNameID.UI_BOSS_FIGHT).SetReward((string)args[0]);
			}

			MainBaseBehaviour.procMgr.showWaiting(false);

			break;

		case eSubjectKind.ON_SEND_BOSS_POINT_BONUS_REPLY:

			// The message is built from bossMgr.pointOfBonus, the name of itemOfBonus and
			// cntOfBonus, so it has to be formatted before these fields are reset.
			MainBaseBehaviour.procMgr.showMsgBox(string.Empty,
			              string.Format(TableManager.GetString(2003), PlayerData.instance.bossMgr.pointOfBonus, 
			              TableManager.getItemName((uint)PlayerData.instance.bossMgr.itemOfBonus), PlayerData.instance.bossMgr.cntOfBonus));

			// The three bonus fields are zeroed once shown, so a later message cannot reuse the
			// stale values.
			PlayerData.instance.bossMgr.pointOfBonus = 0;
			PlayerData.instance.bossMgr.itemOfBonus = 0;
			PlayerData.instance.bossMgr.cntOfBonus = 0;

			break;

		case eSubjectKind.ON_ERROR_CODE_REPLY:

			// An error reply may answer any pending request, so both overlays are closed to keep
			// the screen from staying blocked.
			MainBaseBehaviour.procMgr.showLoading(false);
			MainBaseBehaviour.procMgr.showWaiting(false);

			break;

		case eSubjectKind.ON_UPDATE_ITEM_REPLY:
		case eSubjectKind.ON_ADD_ITEM_REPLY:
			
			// Item changes can alter AP and the refill items' counts, so both the index labels and
			// the AP popup are refreshed, and the waiting overlay opened by an item use is closed.
			if (!GetWnd(DefWndNameID.UI_BOSS_INDEX).beDestroyed)
			{
				this.GetWndClass<UIBOSSIndex>(DefWndNameID.UI_BOSS_INDEX).UpdatePoint();
			}

			this.GetWndClass<UIBOSSAdd>(DefWndNameID.UI_BOSS_ADD).updateAll();
			MainBaseBehaviour.procMgr.showWaiting(false);

			break;
		
		case eSubjectKind.ON_ADD_MALL_REPLY:
		case eSubjectKind.ON_UPDATE_MALL_REPLY:
			
			// Closes the waiting overlay opened by the AP popup's buy button and then shows a
			// fixed table message.
			MainBaseBehaviour.procMgr.showWaiting(false);
			MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString (613));
			
			break;
		}
	}

	/// <summary>
	/// Return handler. When the index is showing, this proc is left: it switches to parList[0] with
	/// pID as the parameter, or to Home if there is no parList entry. When the fight window is
	/// showing, the index is brought back and InGame is dropped. Example: a fight entered with
	/// parList null leaves [InGame]. The first return shows the index and empties the list, and a
	/// second return goes Home.
	/// </summary>
	public void onReturn(eProcID pID)
	{
		if(GetWnd(DefWndNameID.UI_BOSS_INDEX).visible)
		{
			if(parList != null && parList.Count > 0)
			{
				MainBaseBehaviour.procMgr.switchToProc((eProcID)parList[0],new ArrayList(){pID});
			}
			else
			{
				MainBaseBehaviour.procMgr.switchToProc(eProcID.Home,null);
			}
		}
		else
		{
			GetWnd(DefWndNameID.UI_BOSS_FIGHT).forceVisible = false;
			GetWnd(DefWndNameID.UI_BOSS_INDEX).forceVisible = true;

			// Removing InGame here makes the next V_TransformSceneIn start on the index again.
			if(parList != null)
				parList.Remove(eProcID.InGame);
		}
	}

	public void showAdd()
	{
		// Only sets forceVisible. UIBOSSAdd.V_postVisible then replays its scale tween, and the
		// item data comes from the last updateAll.
		GetWnd(DefWndNameID.UI_BOSS_ADD).forceVisible = true;
	}

	/// <summary>
	/// A boss counts as finished when it is null, when its HP is at or below 0, or when either
	/// destroyTime or validTime has passed. Time left must be strictly negative, so a result of
	/// exactly 0 seconds still counts as not finished here. SetBossInfo uses this to hide the fight
	/// buttons, and SetReward uses it to decide when to show results.
	/// </summary>
	public bool isFightDone(Boss bossData)
	{
		if (bossData == null)
		{
			return true;
		}

		return bossData.remainHp <= 0 || TimeCounter.getServerTimeLeft((int)bossData.destroyTime) < 0 || TimeCounter.getServerTimeLeft((int)bossData.validTime) < 0;
	}

	#region WND UI LAYOUT ======================================
	/// <summary>
	/// Main boss page. It shows the player's boss points and the next point bonus, ranking order,
	/// AP with its countdown and the selected boss deck. Its buttons lead to joining (claim a
	/// ranking bonus, or open the fight window), AP refill, training, ranking, rules, and the
	/// previous or next team.
	/// </summary>
	class UIBOSSIndex : WndBase
	{
		ProcBOSS _procBOSS;

		private GameObject _btnReward = null;
		private GameObject _btnPlayerData = null;
		private GameObject _btnRank = null;
		private GameObject _btnTrain = null;
		private GameObject _btnJoin = null;
		private GameObject _btnAddAp = null;

		private GameObject _panTeam = null;
		private GameObject _preTeamObj = null;
		private GameObject _nexTeamObj = null;
		private GameObject _teamNameObj = null;
		private GameObject _playerNameObj = null;
		private UILabel _lblpointNow = null;
		private UILabel _lblpointNext = null;
		private UILabel _lblRanking = null;

		private UILabel _lblapNow = null;
		private UILabel _lblapMax = null;
		private UILabel _lblTime = null;

		/// <summary>
		/// Holds the deck ID last returned by SetTeam, and the arrow buttons step from it. The
		/// initial deckLimit value is read when the window object is constructed and is replaced by
		/// SetTeam in V_Create.
		/// </summary>
		private int _iTeamIdx = PlayerData.instance.deckLimit;

		/// <summary>
		/// Four hero slots in Hero1 to Hero4 order. SetTeam puts deck member i into slot i.
		/// </summary>
		private List<GameObject> _listHero = new List<GameObject>();
				

		public UIBOSSIndex(ProcBase proc) : base(proc)
		{	
			_prefabName = "UIBossIndex";
			_pixelPerfect = false;
		}

		protected override void V_Create()
		{
			_btnReward = _panelTransform.Find("Button_Reward").gameObject;
			_btnPlayerData = _panelTransform.Find("Button_PlayerData").gameObject;
			_btnRank = _panelTransform.Find("Button_Rank").gameObject;
			_btnTrain = _panelTransform.Find("Button_Train").gameObject;
			_btnJoin = _panelTransform.Find("Button_Join").gameObject;
			_btnAddAp = _panelTransform.Find("BossTicket/BossTicket_Plus").gameObject;

			_panTeam = _panelTransform.Find("Myinfo").gameObject;

			Transform pan = _panTeam.transform;

			_preTeamObj = pan.Find("Team/Sprite_left").gameObject;
			_nexTeamObj = pan.Find("Team/Sprite_right").gameObject;

			_teamNameObj = pan.Find("Team/Label_Team").gameObject;
			_playerNameObj = pan.Find("Team/Label_Name").gameObject;

			string lv = string.Format(TableManager.GetString(1002), PlayerData.instance.level);
			// The level text is wrapped in an NGUI color tag, [00CC00]...[-], so only the part in
			// parentheses after the nickname is colored.
			_playerNameObj.GetComponent<UILabel>().text = string.Format("{0}[00CC00]({1})[-]", PlayerData.instance.nickname, lv);

			_lblpointNow = pan.Find("Point/Label_now").GetComponent<UILabel>();
			_lblpointNext = pan.Find("Point/Label_next").GetComponent<UILabel>();
			_lblRanking = pan.Find("Point/Label_rank").GetComponent<UILabel>();

			_lblapNow = _panelTransform.Find("BossTicket/BossTicketLabel").GetComponent<UILabel>();
			_lblapMax = _panelTransform.Find("BossTicket/BossTicketLabel_Max").GetComponent<UILabel>();
			_lblTime = _panelTransform.Find("BossTicket/timeLabel").GetComponent<UILabel>();

			_listHero.Add(pan.Find("Team/Hero1").gameObject);
			_listHero.Add(pan.Find("Team/Hero2").gameObject);
			_listHero.Add(pan.Find("Team/Hero3").gameObject);
			_listHero.Add(pan.Find("Team/Hero4").gameObject);

			// The team is shown from the currently stored boss deck. _procBOSS is assigned only
			// after this, so UpdatePoint, which reads _procBOSS._apTime, must not run before
			// V_Create has finished.
			this.SetTeam(PlayerData.instance.deckMgr.GetCurrDeckID(DeckType.BOSS));

			_procBOSS = proc as ProcBOSS;
		}

		protected override void V_Create_End()
		{
			// Asks the server for boss-point ranking data once the window exists.
			NetRequest.instance.requestCommand((int)CommandType.RETRIEVE_POINT, (int)RankingType.BOSS_POINT, true);
		}
		
		protected override void V_postVisible(bool isVisible)
		{
			if (isVisible)
			{
				// Labels are redrawn each time the window becomes visible, so values that changed
				// while it was hidden show up.
				UpdatePoint();
			}
		}

		/// <summary>
		/// Redraws the points, the next bonus, ranking and AP. The bonus table row 1 holds
		/// thresholds in pointBonusList, each with an ID as the point threshold and Params holding
		/// an item ID and a count.
		/// </summary>
		public void UpdatePoint()
		{
			_lblpointNow.text = string.Format(TableManager.GetString(464), PlayerData.instance.bossMgr.point);

			PointBonusRow _prow = TableManager.GetItem<PointBonusTable, PointBonusRow>(1);

			// The first entry, in list order, whose ID exceeds the current points gives the "next"
			// text, and the loop stops there. Example: thresholds 100 and 300 with 150 points
			// first writes the fallback text at i=0, then at i=1 shows 300-150=150 points to go.
			// With points at or above every entry the fallback text stays. With an empty list the
			// label keeps its old text.
			for (int i = 0; i < _prow.pointBonusList.Count; i++)
			{
				if (PlayerData.instance.bossMgr.point < _prow.pointBonusList[i].ID)
				{
					_lblpointNext.text = string.Format(TableManager.GetString(465), _prow.pointBonusList[i].ID - PlayerData.instance.bossMgr.point,
					             TableManager.getItemName(System.Convert.ToUInt32(_prow.pointBonusList[i].Params[0])),
					             System.Convert.ToUInt32(_prow.pointBonusList[i].Params[1]));

					break;
				}
				else
				{
					_lblpointNext.text = TableManager.GetString(484);
				}
			}

			int iOrder = PlayerData.instance.rankingMgr.getMyOrder((int)RankingType.BOSS_POINT);

			// A ranking order of 0 or below gets a separate table text instead of a number.
			if(iOrder <= 0)
			{
				_lblRanking.text = TableManager.GetString(497);
			}
			else
			{
				_lblRanking.text = string.Format(TableManager.GetString(418), iOrder);
			}


			_lblapMax.text = " / " + PlayerData.instance.apLimit;
			_lblapNow.text = PlayerData.instance.ap.ToString();

			// The countdown shows only while AP is below apLimit. Otherwise a fixed table text is
			// shown. Example: ap 5 with limit 10 shows the formatted _apTime.
			if (PlayerData.instance.ap < PlayerData.instance.apLimit)
			{
				_lblTime.text = ToolsHelp.convertTimeToStr(_procBOSS._apTime, true, true);
			}
			else
			{
				_lblTime.text = TableManager.GetString(1046);
			}
		}

		/// <summary>
		/// Sets static texts. The join label depends on whether a ranking bonus is waiting, so
		/// updateJoinBtn decides it.
		/// </summary>
		protected override void V_ProcessLabel()
		{
			SetUILabel("Title/Label", TableManager.GetString(402));

			this.updateJoinBtn();

			this._btnPlayerData.GetComponentInChildren<UILabel>().text = TableManager.GetString(405);
			this._btnRank.GetComponentInChildren<UILabel>().text = TableManager.GetString(403);
			this._btnReward.GetComponentInChildren<UILabel>().text = TableManager.GetString(407);
			this._btnTrain.GetComponentInChildren<UILabel>().text = TableManager.GetString(406);
		}

		/// <summary>
		/// Handles clicks only. Any click with a source object is reported as handled even when it
		/// matches no button. A click with no source is left unhandled.
		/// </summary>
		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			bool bReturn = false;

			if(e.eventType == NguiEventType.onClick)
			{
				if(e.fromGameObj == null)
				{

				}
				else
				{
					if(e.fromGameObj.Equals(_btnJoin))
					{
						// Join either claims a pending boss-point ranking bonus, with a waiting
						// overlay, or, when there is none, hides the index and shows the fight
						// window. This is the same test updateJoinBtn uses, so the label matches
						// the action. The shortcut bar shrinks in both cases.
						BossRankingBonusData bonusData = PlayerData.instance.rankingMgr.getRankingBonus((int)RankingType.BOSS_POINT) as BossRankingBonusData;

						if(bonusData != null)
						{
							NetRequest.instance.requestCommand((int)CommandType.AWARD_RANKING_BONUS, (int)RankingType.BOSS_POINT, true);
							MainBaseBehaviour.procMgr.showWaiting(true);
						}
						else
						{
							visible = false;
							_proc.GetWndClass<UIBOSSFight>(DefWndNameID.UI_BOSS_FIGHT).visible = true;
						}

						ProcShotcut pc = MainBaseBehaviour.procMgr.GetRegularProc(eProcID.Shortcut) as ProcShotcut;
						pc.shrinkShortCut();
					}
					else if(e.fromGameObj.Equals(_btnAddAp))
					{
						_procBOSS.showAdd();
					}
					else if(e.fromGameObj.Equals(_btnTrain))
					{
						MainBaseBehaviour.procMgr.switchToProc(eProcID.TrainMain, null);
					}
					else if(e.fromGameObj.Equals(_btnRank))
					{
						// currType is set first so the Ranking proc has the boss-point type in
						// place either way. When the update flag is set, a fresh ranking is
						// requested and the flag cleared, so the next click goes straight to
						// Ranking.
						PlayerData.instance.rankingMgr.currType = (int)RankingType.BOSS_POINT;
	
						if(PlayerData.instance.rankingMgr.getUpdateFlag( (int)RankingType.BOSS_POINT))
						{
							MainBaseBehaviour.procMgr.showWaiting(true);

							NetRequest.instance.requestUpdateBossPointRanking();
							PlayerData.instance.rankingMgr.setUpdateFlag( (int)RankingType.BOSS_POINT, false);
						}
						else
						{
							MainBaseBehaviour.procMgr.switchToProc(eProcID.Ranking, new ArrayList(){proc.procID});
						}
					}
					else if(e.fromGameObj.Equals(_btnReward))
					{
						_proc.GetWnd(DefWndNameID.UI_BOSS_RULE).forceVisible = true;
					}
					else if(e.fromGameObj.Equals(_preTeamObj))
					{
						// The arrows pass the current ID plus or minus one. GetValidDeck turns
						// that into an actual deck, and _iTeamIdx is taken from the returned deck
						// rather than from this argument.
						this.SetTeam(this._iTeamIdx - 1);
					}
					else if(e.fromGameObj.Equals(_nexTeamObj))
					{
						this.SetTeam(this._iTeamIdx + 1);
					}

					bReturn = true;
				}
			}
			
			return bReturn;
		}

		/// <summary>
		/// Sets the join label to one table text when bonus data for the boss-point ranking exists
		/// and to another when it does not.
		/// </summary>
		public void updateJoinBtn()
		{
			BossRankingBonusData bonusData = PlayerData.instance.rankingMgr.getRankingBonus((int)RankingType.BOSS_POINT) as BossRankingBonusData;

			if(bonusData != null)
			{
				this._btnJoin.GetComponentInChildren<UILabel>().text = TableManager.GetString(481);
			}
			else
			{
				this._btnJoin.GetComponentInChildren<UILabel>().text = TableManager.GetString(487);
			}
		}

		private void SetTeam(int iTeamIdx)
		{
			// GetValidDeck resolves the requested index, and the resolved deck is stored at once
			// as the current boss deck so other code reading GetCurrDeckID(DeckType.BOSS) sees the
			// same team.
			Deck aDeck = PlayerData.instance.deckMgr.GetValidDeck(iTeamIdx, DeckType.BOSS);

			PlayerData.instance.deckMgr.SetCurrDeckID(aDeck.ID, DeckType.BOSS);

			this._iTeamIdx = aDeck.ID;

			// Decks with ID 0 or 1 use one string template. From ID 2 on, the template ID is 855 +
			// (ID - 2), and each is formatted with ID + 1. Example: deck 3 uses template 856
			// filled with 4, and deck 0 uses template 444 filled with 1.
			this._teamNameObj.GetComponent<UILabel>().text = string.Format( TableManager.GetString((uint)(aDeck.ID >= 2 ? 855 + (aDeck.ID - 2) : 444)), aDeck.ID + 1);

			for (int i = 0; i < this._listHero.Count; i++)
			{
				// Each member value is cast to uint as a PC UID. setupCard hides the icon when no
				// PC matches it.
				this.setupCard((uint)aDeck.GetMember(i), this._listHero[i]);
			}

			Transform imgTeamPageRT = this._teamNameObj.transform.parent.Find("TeamPoint");

			for (int i = 0; i < imgTeamPageRT.childCount; i++)
			{
				// The page markers are children named Team1 to TeamN under TeamPoint. Only the
				// marker at the deck's ID gets an active checkmark, so deck 0 lights Team1.
				imgTeamPageRT.Find(string.Format("Team{0}/Checkmark", i + 1)).gameObject.SetActive(i == aDeck.ID);
			}
		}

		/// <summary>
		/// Every field is blanked first, so a slot reused after a team change shows nothing left
		/// over when the UID has no PC. The level group stays hidden unless a PC is found.
		/// </summary>
		private void setupCard(uint UID, GameObject cardObj)
		{
			
			Transform pan = cardObj.transform;
			UITexture iconImg = pan.Find("01_Icon").GetComponent<UITexture>(); 
			
			pan.Find("Label_none").GetComponent<UILabel>().text = TableManager.GetString(489);


			UISprite forceImg = pan.Find("01_Icon_Property").GetComponent<UISprite>();
			forceImg.spriteName = string.Empty;
				
			UISprite starLvImg = pan.Find("01_Label_Star/BackGround").GetComponent<UISprite>();
			starLvImg.spriteName = string.Empty;
				
			UISprite jobImg = pan.Find("01_Icon_Job").GetComponent<UISprite>();
			jobImg.spriteName = string.Empty;
	
			UILabel uidLabel = pan.Find("Label_UID").GetComponent<UILabel>();
			uidLabel.text = string.Empty;

			UILabel levelLabel = pan.Find("01_Label_Level/Text").GetComponent<UILabel>();
				levelLabel.text = string.Empty;
			levelLabel.transform.parent.gameObject.SetActive(false);

			pan.Find("01_Label_Level/title").GetComponent<UILabel>().text = TableManager.GetString(462);
			
			UILabel evoLabel = pan.Find("01_label_Evo").GetComponent<UILabel>();
				evoLabel.text = string.Empty;

			PC pc = PlayerData.instance.pcMgr.GetPC(UID);

			if (pc == null)
			{
				iconImg.gameObject.SetActive(false);
			}
			else
			{
				iconImg.gameObject.SetActive(true);

				IconLoader.Instance.loadIcon(pc.faceIcon, iconImg);

				forceImg.spriteName = string.Format("Property_{0}", pc.force);
				starLvImg.spriteName = "star" + pc.chaData.starNumber.ToString();
				jobImg.spriteName = string.Format("profession_{0}", pc.chaData.classID);
						
				levelLabel.transform.parent.gameObject.SetActive(true);
				// The UID label is filled only in Develop mode, as "NO.<UID>-<character id>". In
				// other modes it stays empty.
				uidLabel.text = (gDefines.GameMode == gDefines.eGameMode.Develop ?  "NO." + UID + "-" + pc.chaData.id: string.Empty);
				levelLabel.text = pc.level.ToString();
				levelLabel.color = ToolsHelp.setLevelColor(pc);
							
				evoLabel.enabled = true;
				// An upgradeCount of 0 or 1 shows nothing. Higher counts show the count minus one,
				// so 3 becomes "+2".
				evoLabel.text = (pc.chaData.upgradeCount <= 1 ?  string.Empty : "+" + (pc.chaData.upgradeCount - 1));
			}
		}
	}

	/// <summary>
	/// Background window whose only work is setting its help label text.
	/// </summary>
	class UIBOSSBG : WndBase
	{
		public UIBOSSBG(ProcBase proc) : base(proc)
		{	
			_prefabName = "UIBoss_bg";
			_pixelPerfect = false;
		}

		protected override void V_ProcessLabel()
		{
			SetUILabel("Label_help/Label", TableManager.GetString (412));
		}
	}

	/// <summary>
	/// Clickable panel for the boss-point ranking bonus. A click on the panel itself shows either a
	/// message that there is nothing to claim or a confirmation with rank, item name and count.
	/// Accepting the confirmation sends the claim.
	/// </summary>
	class UIBossBonusBtn : WndBase
	{
		public UIBossBonusBtn(ProcBase proc) : base(proc)
		{	
			_anchor = UIAnchor.Side.Center;
			_prefabName = "UIBossBonusBtn";
			_pixelPerfect = false;
		}
		
		protected override void V_Create()
		{

		}
		
		protected override void V_ProcessLabel()
		{
			SetUILabel("Static/MailBtn/Label", TableManager.GetString(481));
		}
		
		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			bool bReturn = true;

			// The do/while(false) acts as a breakable block. A handled click breaks out with
			// bReturn still true, and every other event falls through to the line that sets it to
			// false.
			do 
			{
				if (e.eventType == NguiEventType.onClick)
				{
					if (e.fromGameObj.Equals(_panelGameObj))
					{
						BossRankingBonusData bonusData = PlayerData.instance.rankingMgr.getRankingBonus((int)RankingType.BOSS_POINT) as BossRankingBonusData;
						
						if(bonusData == null)
						{
							MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(488));
						}
						else
						{
							string strMsg = string.Format(TableManager.GetString(492), bonusData.ranking, TableManager.getItemName((uint)bonusData.itemID), bonusData.itemCount);
							
							MainBaseBehaviour.procMgr.showMsgBox2(string.Empty, 
							                                      strMsg,
							                                      onOKCB);
							
						}

						break;
					}
				}

				bReturn = false;
			} while (false);

			return bReturn;
		}
		
		/// <summary>
		/// Runs only when the confirmation box is accepted and sends the boss-point ranking bonus
		/// claim.
		/// </summary>
		private void onOKCB(ArrayList args)
		{
			NetRequest.instance.requestCommand((int)CommandType.AWARD_RANKING_BONUS, (int)RankingType.BOSS_POINT);
		}
	}

	/// <summary>
	/// AP refill popup with three item slots. Each slot can use one owned AP item. When the third
	/// item is out of stock, its use button is replaced by a buy button for a mall entry. Item IDs
	/// and the mall ID are set in updateItems, so updateAll has to run before the buttons act on
	/// real IDs.
	/// </summary>
	class UIBOSSAdd : WndBase
	{
		GameObject _item1BtnObj;
		GameObject _item2BtnObj;
		GameObject _item3BtnObj;
		GameObject _buyBtnObj;
		GameObject _bgObj;
		GameObject _cancelBtnObj;


		UITexture _item1Icon;
		UITexture _item2Icon;
		UITexture _item3Icon;

		UIButton _item1Btn;
		UIButton _item2Btn;

		UILabel _item1BtnStr;
		UILabel _item2BtnStr;

		const int MAX_ITEM_COUNT = 3;

		/// <summary>
		/// Slot-indexed item IDs. They stay 0 until updateItems fills them, and canUse would then
		/// look up item 0.
		/// </summary>
		int[] _itemIDs = new int[MAX_ITEM_COUNT];
		int _mallID = 0;
		
		TweenScale _ani;



		public UIBOSSAdd(ProcBase proc) : base(proc)
		{
			_pixelPerfect = false;
			_prefabName = "UIAdd";
		}

		protected override void V_Create()
		{
			_item1BtnObj = _panelTransform.Find("MainFrame/Item_1/Btn_use1").gameObject;
			_item2BtnObj = _panelTransform.Find("MainFrame/Item_2/Btn_use2").gameObject;
			_item3BtnObj = _panelTransform.Find("MainFrame/Item_3/Btn_use3").gameObject;
			_buyBtnObj = _panelTransform.Find("MainFrame/Item_3/Btn_buy").gameObject;
			// The buy button starts hidden. updateItem3 switches between it and the third use
			// button depending on stock.
			_buyBtnObj.SetActive(false);

			_bgObj = _panelTransform.Find("BGSprite").gameObject;
			_cancelBtnObj = _panelTransform.Find("MainFrame/Btn_cancel").gameObject;

			_item1Icon = _panelTransform.Find("MainFrame/Item_1/Texture_item").GetComponent<UITexture>();
			_item2Icon = _panelTransform.Find("MainFrame/Item_2/Texture_item").GetComponent<UITexture>();
			_item3Icon = _panelTransform.Find("MainFrame/Item_3/Texture_item").GetComponent<UITexture>();

			_item1Btn = _item1BtnObj.GetComponent<UIButton>();
			_item2Btn = _item2BtnObj.GetComponent<UIButton>();

			_item1BtnStr = _item1BtnObj.transform.Find("Label").GetComponent<UILabel>();
			_item2BtnStr = _item2BtnObj.transform.Find("Label").GetComponent<UILabel>();

			// The TweenScale may be missing from the prefab, so V_postVisible checks it for null
			// before playing.
			_ani = _panelTransform.GetComponent<TweenScale>();
		}

		protected override void V_Destroy()
		{
		}

		protected override void V_ProcessLabel()
		{
			string useStr = TableManager.GetString(1038);

			SetUILabel("MainFrame/Item_1/Btn_use1/Label", useStr);
			SetUILabel("MainFrame/Item_2/Btn_use2/Label", useStr);
			SetUILabel("MainFrame/Item_3/Btn_use3/Label", useStr);

			string buyStr = TableManager.GetString(1039);
			
			SetUILabel("MainFrame/Item_3/Btn_buy/Label", buyStr);

			SetUILabel("MainFrame/Label_title", TableManager.GetString(1206));
			SetUILabel("MainFrame/Label_Help", TableManager.GetString(1207));
		}

		protected override void V_postVisible(bool isVisible)
		{
			// The open animation restarts from the beginning on each show instead of resuming
			// where it stopped.
			if(isVisible && _ani != null)
			{
				_ani.ResetToBeginning();
				_ani.PlayForward();
			}
		}

		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			// bReturn starts true and is never set to false, so every event is reported handled,
			// including ones that match no button.
			bool bReturn = true;
			
			if(e.eventType == NguiEventType.onClick)
			{
				if(e.fromGameObj.Equals (_item1BtnObj))
				{
					// Each use button goes through canUse, which shows its own message on failure.
					// On success one item is used and the waiting overlay stays up until the
					// proc's item reply case closes it.
					if (this.canUse(this._itemIDs[0]))
					{
						NetRequest.instance.requestUseItem(_itemIDs[0], 1);
						MainBaseBehaviour.procMgr.showWaiting(true);
					}

					bReturn = true;
				}
				else if(e.fromGameObj.Equals (_item2BtnObj))
				{
					if (this.canUse(this._itemIDs[1]))
					{
						NetRequest.instance.requestUseItem(_itemIDs[1], 1);
						MainBaseBehaviour.procMgr.showWaiting(true);
					}

					bReturn = true;
				}
				else if(e.fromGameObj.Equals (_item3BtnObj))
				{
					if (this.canUse(this._itemIDs[2]))
					{
						NetRequest.instance.requestUseItem(_itemIDs[2], 1);
						MainBaseBehaviour.procMgr.showWaiting(true);
					}

					bReturn = true;
				}
				else if(e.fromGameObj.Equals (_buyBtnObj))
				{
					MallRow mallRow = TableManager.GetItem<MallTable, MallRow>((uint)this._mallID);

					// The buy path checks that the mall row exists and that gold covers the
					// current price from mallMgr.getNowCost. The request is sent only when both
					// pass, and the mall reply case in the proc closes the waiting overlay.
					if (mallRow == null)
					{
						return true;
					}

					if (PlayerData.instance.gold < PlayerData.instance.mallMgr.getNowCost(mallRow.id))
					{
						MainBaseBehaviour.procMgr.showErrorMsgBox(ReturnCode.NEED_MONEY);

						return true;
					}
					
					NetRequest.instance.requestBuyMallItem(_mallID, false);

					MainBaseBehaviour.procMgr.showWaiting(true);

					bReturn = true;
				}
				else if(e.fromGameObj.Equals (_cancelBtnObj) || e.fromGameObj.Equals(_bgObj))
				{
					// Cancel or a click on the background hides the popup. A press on the
					// background, handled below, does the same.
					visible = false;
					bReturn = true;
				}
			}
			else if(e.eventType == NguiEventType.onPress)
			{
				if(e.fromGameObj.Equals(_bgObj))
				{
					visible = false;

					bReturn = true;
				}
			}
			
			return bReturn;
		}

		/// <summary>
		/// Sets visibility and refreshes the contents only when showing. The type argument does not
		/// affect anything here.
		/// </summary>
		public void showAdd(bool show, int type)
		{
			visible = show;

			if (show)
			{
				this.updateAll();
			} 
		}

		/// <summary>
		/// Refreshes every slot whose ID equals itemID, so two slots with the same ID would both
		/// update. An ID in no slot changes nothing.
		/// </summary>
		public void updateItemCount(int itemID)
		{
			for (int i = 0; i < MAX_ITEM_COUNT; i++)
			{
				if (this._itemIDs[i] == itemID)
				{
					if (i == 0)
					{
						this.updateItem1();
					}
					else if (i == 1)
					{
						this.updateItem2();
					}
					else if (i == 2)
					{
						this.updateItem3();
					}
				}
			}
		}

		/// <summary>
		/// The time text is refreshed first and the item slots second. updateItems also sets the
		/// slot and mall IDs that the click handlers depend on.
		/// </summary>
		public void updateAll()
		{
			this.updateTime();
			this.updateItems();
		}

		private void updateTime()
		{
			string timeStr = string.Empty;

			// When the full-AP time is positive it is shown divided by 60 with integer truncation,
			// so 150 gives 2 and 59 gives 0. A value of 0 or less leaves the label blank.
			int left = PlayerData.instance.getApFullTime();

			if (left > 0)
			{
				timeStr = string.Format(TableManager.GetString(1209), left / 60);
			}

			this.SetUILabel("MainFrame/Label_time", timeStr);
		}

		private void updateItems()
		{
			// The three slots and the mall entry use fixed IDs, rewritten on every refresh, before
			// each slot is redrawn.
			this._itemIDs[0] = 544;
			this._itemIDs[1] = 545;
			this._itemIDs[2] = 546;

			_mallID = 22;

			updateItem1();
			updateItem2();
			updateItem3();
		}

		/// <summary>
		/// Slot 1. A missing item row returns early and leaves the previous label and button state.
		/// Otherwise the description is formatted with param1, the owned count is shown as
		/// "x&lt;count&gt;", and the button is enabled only when the count is positive.
		/// </summary>
		private void updateItem1()
		{
			int itemID = this._itemIDs[0];

			ItemRow item = TableManager.GetItem<ItemTable, ItemRow>((uint)itemID);

			if (item == null)
			{
				return;
			}

			string apStr = TableManager.GetString(1205);

			SetUILabel("MainFrame/Item_1/Label_item_1", string.Format(apStr, item.param1));
			
			IconLoader.Instance.loadIcon(TableManager.getItemIcon((uint)itemID), this._item1Icon);

			int count = PlayerData.instance.itemMgr.GetItemNum(itemID);

			SetUILabel("MainFrame/Item_1/Label", string.Format("x{0}", count));

			if (count > 0)
			{
				this._item1Btn.isEnabled = true;
				this._item1Btn.state = UIButtonColor.State.Normal;
				// UpdateColor(true) is called after the state change so the NGUI button tint
				// switches at once rather than fading. The label color is set by hand to match.
				this._item1Btn.UpdateColor(true);
				this._item1BtnStr.color = Color.white;
			}
			else
			{
				this._item1Btn.isEnabled = false;
				this._item1Btn.state = UIButtonColor.State.Disabled;
				this._item1Btn.UpdateColor(true);
				this._item1BtnStr.color = Color.grey;
			}
		}
		
		/// <summary>
		/// Slot 2 follows the same rules as slot 1 with its own labels, icon and button.
		/// </summary>
		private void updateItem2()
		{
			int itemID = this._itemIDs[1];

			ItemRow item = TableManager.GetItem<ItemTable, ItemRow>((uint)itemID);

			if (item == null)
			{
				return;
			}

			string apStr = TableManager.GetString(1205);

			SetUILabel("MainFrame/Item_2/Label_item_2", string.Format(apStr, item.param1));
			
			IconLoader.Instance.loadIcon(TableManager.getItemIcon((uint)itemID), this._item2Icon);

			int count = PlayerData.instance.itemMgr.GetItemNum(itemID);
				
			SetUILabel("MainFrame/Item_2/Label", string.Format("x{0}", count));
			
			if (count > 0)
			{
				this._item2Btn.isEnabled = true;
				this._item2Btn.state = UIButtonColor.State.Normal;
				this._item2Btn.UpdateColor(true);
				this._item2BtnStr.color = Color.white;
			}
			else
			{
				this._item2Btn.isEnabled = false;
				this._item2Btn.state = UIButtonColor.State.Disabled;
				this._item2Btn.UpdateColor(true);
				this._item2BtnStr.color = Color.grey;
			}
		}
		
		/// <summary>
		/// Slot 3 follows slot 1 until the stock check. Out of stock, it swaps the use button for
		/// the buy button and shows the mall price, or a blank price when the mall row is missing.
		/// </summary>
		private void updateItem3()
		{
			int itemID = this._itemIDs[2];

			ItemRow item = TableManager.GetItem<ItemTable, ItemRow>((uint)itemID);

			if (item == null)
			{
				return;
			}

			string apStr = TableManager.GetString(1205);

			SetUILabel("MainFrame/Item_3/Label_item_3", string.Format(apStr, item.param1));

			IconLoader.Instance.loadIcon(TableManager.getItemIcon((uint)itemID), this._item3Icon);

			int count = PlayerData.instance.itemMgr.GetItemNum(itemID);

			SetUILabel("MainFrame/Item_3/Label", string.Format("x{0}", count));

			if (count > 0)
			{
				this._item3BtnObj.SetActive(true);
				this._buyBtnObj.SetActive(false);
			}
			else
			{
				this._item3BtnObj.SetActive(false);
				this._buyBtnObj.SetActive(true);


				MallRow mallRow = TableManager.GetItem<MallTable, MallRow>((uint)_mallID);

				if(mallRow != null)
				{
					SetUILabel("MainFrame/Item_3/Btn_buy/Label_money", PlayerData.instance.mallMgr.getNowCost(mallRow.id).ToString());
				}
				else
				{
					SetUILabel("MainFrame/Item_3/Btn_buy/Label_money", string.Empty);
				}
			}
		}

		/// <summary>
		/// Checks run in order: the item row exists, at least one is owned, its type1 is
		/// ItemType.AP, and AP is below apLimit. Each failure shows its own message and returns
		/// false. Example: ap 10 with apLimit 10 gives 0, which is not above 0, so the full-AP
		/// message appears.
		/// </summary>
		private bool canUse(int itemID)
		{
			ItemRow item = TableManager.GetItem<ItemTable, ItemRow>((uint)itemID);

			if (item == null)
			{
				MainBaseBehaviour.procMgr.showMsgBox(string.Empty, string.Concat(itemID, " item is null"));

				return false;
			}

			int count = PlayerData.instance.itemMgr.GetItemNum(itemID);

			if (count <= 0)
			{
				MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(1029));

				return false;
			}

			if (item.type1 != (int)ItemType.AP)
			{
				MainBaseBehaviour.procMgr.showMsgBox(string.Empty, string.Concat(itemID, " item type is not ap"));

				return false;
			}

			if (PlayerData.instance.apLimit - PlayerData.instance.ap > 0)
			{
				return true;
			}

			MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(1208));

			return false;
		}
	}

	/// <summary>
	/// Difficulty picker for calling the player's own boss. Easy, normal and hard map to levels 1
	/// to 3. A create request is sent with a random subzone of the fixed zone, and the picker
	/// closes on any button click.
	/// </summary>
	class UIBOSSChoose : WndBase
	{
		/// <summary>
		/// Key into TableManager.dictZone2SubZone for the subzones to choose from.
		/// </summary>
		const int _iZoneID = 100;

		private GameObject _btnEasy;
		private GameObject _btnNormal;
		private GameObject _btnblockNormal;
		private GameObject _btnHard;
		private GameObject _btnblockHard;
		private GameObject _bgObj;
		private GameObject _btnCancel;

		/// <summary>
		/// The subzone stays at its last value, 0 at first, when the zone key is missing.
		/// _iActivityID is not assigned anywhere in this class, so 0 is sent.
		/// </summary>
		private int _iSubZoneID = 0;
		private int _iActivityID = 0;

		public UIBOSSChoose(ProcBase proc) : base(proc)
		{	
			_prefabName = "UIBossChoose";
			_bUIRoot = false;
			_pixelPerfect = false;
		}

		protected override void V_Create()
		{
			_btnEasy = _panelTransform.Find("MAIN/easy").gameObject;
			_btnNormal = _panelTransform.Find("MAIN/normal").gameObject;
			_btnblockNormal = _panelTransform.Find("MAIN/Label_close_normal").gameObject;
			_btnHard = _panelTransform.Find("MAIN/hard").gameObject;
			_btnblockHard = _panelTransform.Find("MAIN/Label_close_hard").gameObject;
			_bgObj = _panelTransform.Find("BGSprite").gameObject;
			_btnCancel = _panelTransform.Find("MAIN/Button_no").gameObject;
		}
		
		protected override void V_Create_End()
		{
			// Applies the level locks once at creation, whether or not the window is visible yet.
			this.V_postVisible(true);
		}
		
		protected override void V_ProcessLabel()
		{
			this._panelTransform.Find("MAIN/Label_title").GetComponent<UILabel>().text = TableManager.GetString(467);
			this._btnEasy.transform.Find("Label_title").GetComponent<UILabel>().text = TableManager.GetString(468);
			this._btnNormal.transform.Find("Label_title").GetComponent<UILabel>().text = TableManager.GetString(469);
			this._btnHard.transform.Find("Label_title").GetComponent<UILabel>().text = TableManager.GetString(470);

			FormulaRow formula = TableManager.GetItem<FormulaTable, FormulaRow>(407);

			if (formula != null)
			{
				// The lock labels are formatted with param8 and param9 of formula 407, the two
				// level thresholds compared in V_postVisible. A missing formula row leaves them
				// unformatted.
				this._btnblockNormal.GetComponent<UILabel>().text = string.Format(TableManager.GetString(471), formula.param8);
				this._btnblockHard.GetComponent<UILabel>().text = string.Format(TableManager.GetString(471), formula.param9);
			}
		}

		protected override void V_postVisible(bool isVisible)
		{
			if (isVisible)
			{
				FormulaRow formula = TableManager.GetItem<FormulaTable, FormulaRow>(407);

				// Level below param8 locks normal and hard. From param8 up to, but not including,
				// param9 only hard is locked. From param9 on nothing is locked. Example: param8 20
				// and param9 40 with level 30 shows only the hard lock.
				if (PlayerData.instance.level < formula.param8)
				{
					this._btnblockNormal.SetActive(true);
					this._btnblockHard.SetActive(true);
				}
				else if (PlayerData.instance.level >= formula.param8 && PlayerData.instance.level < formula.param9)
				{
					this._btnblockNormal.SetActive(false);
					this._btnblockHard.SetActive(true);
				}
				else
				{
					this._btnblockNormal.SetActive(false);
					this._btnblockHard.SetActive(false);
				}
			}
		}
		
		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			bool bReturn = false;
			
			if(e.eventType == NguiEventType.onClick)
			{
				if(e.fromGameObj == null)
				{
					bReturn = false;
				}
				else
				{
					int iLv = -1;
					if(e.fromGameObj.Equals(_btnEasy))
					{
						iLv = 1;
					}
					else if(e.fromGameObj.Equals(_btnNormal))
					{
						iLv = 2;
					}
					else if(e.fromGameObj.Equals(_btnHard))
					{
						iLv = 3;
					}
					else if(e.fromGameObj.Equals(_btnCancel))
					{
						iLv = -1;
					}

					// Only the three difficulty buttons give a positive level. Cancel or any other
					// object only closes the window.
					if(iLv > 0)
					{
						// The subzone is picked right before the request so each creation rolls a
						// new one.
						this.GetSubZoneID();

						NetRequest.instance.requestCreateBoss(this._iSubZoneID, iLv, this._iActivityID);
						MainBaseBehaviour.procMgr.showWaiting(true);
					}

					visible = false; // close
					
					bReturn = true;
				}
			}
			else if(e.eventType == NguiEventType.onPress)
			{
				// A press, as opposed to a click, on the background also closes the picker.
				if(e.fromGameObj.Equals(_bgObj))
				{
					visible = false;

					bReturn = true;
				}
			}
			
			return bReturn;
		}

		private void GetSubZoneID()
		{
			if (TableManager.dictZone2SubZone.ContainsKey(_iZoneID))
			{
				// The table's list is copied before Reverse so the shared dictionary entry is not
				// reordered. Random.Range with ints excludes the upper bound, so the index covers
				// 0 to Count-1.
				List<int> subzones = new List<int>(TableManager.dictZone2SubZone[_iZoneID]);
				subzones.Reverse();
				this._iSubZoneID = subzones[Random.Range(0, subzones.Count)];
			}
		}
	}

	/// <summary>
	/// Result popup for a finished boss. The main page shows the top three players, win or lose,
	/// conquer count and points, and the info page breaks the points into seven parts. Calling
	/// SetRewardInfo without data resets it to placeholders and hides it, and calling it with a
	/// boss fills it and shows it.
	/// </summary>
	class UIBOSSReward : WndBase
	{
		GameObject _panReward;
		GameObject _panInfo;
		GameObject _panMain;
		GameObject _btnInfo;
		GameObject _btnGet;
		GameObject _bgObj;
		
		public UIBOSSReward(ProcBase proc) : base(proc)
		{	
			_prefabName = "UIBoss_GetReward";
			_bUIRoot = false;
			_pixelPerfect = false;
		}
		
		protected override void V_Create()
		{
			_panInfo = _panelTransform.Find("info").gameObject;
			_panInfo.SetActive(false);

			_panMain = _panelTransform.Find("Main").gameObject;
			_btnInfo = _panMain.transform.Find("Button_info").gameObject;
			_btnGet = _panMain.transform.Find("Button_get").gameObject;

			_bgObj = _panelTransform.Find("BGSprite").gameObject;
		}

		protected override void V_Create_End()
		{
			// Starts in the reset, hidden state.
			SetRewardInfo();
		}
		
		protected override void V_ProcessLabel()
		{
			this.SetUILabel("Main/Button_get/Label", TableManager.GetString(490));
			this.SetUILabel("Main/Button_info/Label", TableManager.GetString(491));

			this.SetUILabel("info/number/Label_point_1/title", TableManager.GetString(453));
			this.SetUILabel("info/number/Label_point_2/title", TableManager.GetString(454));
			this.SetUILabel("info/number/Label_point_3/title", TableManager.GetString(455));
			this.SetUILabel("info/number/Label_point_4/title", TableManager.GetString(456));
			this.SetUILabel("info/number/Label_point_5/title", TableManager.GetString(457));
			this.SetUILabel("info/number/Label_point_6/title", TableManager.GetString(458));
			this.SetUILabel("info/number/Label_point_7/title", TableManager.GetString(459));

			// SetRewardInfo() runs after the labels are set, so each label pass also clears any
			// shown result and hides the window.
			SetRewardInfo();
		}

		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			bool bReturn = false;

			if(e.eventType == NguiEventType.onClick)
			{
				if(e.fromGameObj == null)
				{
					bReturn = false;
				}
				else
				{
					// The close buttons are looked up by path on each click instead of being
					// cached. Closing the main page resets the window, which also hides it.
					if(e.fromGameObj.Equals(_panMain.transform.Find("Button_no").gameObject))
					{
						_panInfo.SetActive(false);

						SetRewardInfo();
					}
					else if(e.fromGameObj.Equals(_btnInfo))
					{
						_panInfo.SetActive(true);
					}
					else if(e.fromGameObj.Equals(_panInfo.transform.Find("Button_no").gameObject))
					{
						_panInfo.SetActive(false);
					}
					else if(e.fromGameObj.Equals(_btnGet))
					{
						// The request reads selectedBossUID before SetBossInfo(null) clears it.
						// Swapping these two lines would send an empty UID.
						NetRequest.instance.requestAskBossReward(PlayerData.instance.bossMgr.selectedBossUID, false);
						_proc.GetWndClass<UIBOSSFight>(DefWndNameID.UI_BOSS_FIGHT).SetBossInfo(null);
						forceVisible = false;
					}
					
					bReturn = true;
				}
			}
			else if(e.eventType == NguiEventType.onPress)
			{
				if(e.fromGameObj.Equals(_bgObj))
				{
					_panInfo.SetActive(false);

					SetRewardInfo();

					bReturn = true;
				}
			}
			
			return bReturn;
		}

		/// <summary>
		/// Fills or resets the popup. With null it clears the selected boss UID, writes placeholder
		/// numbers, restarts every tween and hides the popup. With a boss it fills ranks 1st to
		/// 3rd, win or lose, totals and the point breakdown, then shows it.
		/// </summary>
		public void SetRewardInfo(Boss bossData = null)
		{
			Transform pan = null;
			string[] rankName = new string[]{"1st", "2nd", "3rd"};

			if (bossData == null)
			{
				// Only bossMgr's selection is cleared here. The fight window's own _bossUID stays
				// until its SetBossInfo runs.
				PlayerData.instance.bossMgr.selectedBossUID = string.Empty;
				
				pan = _panMain.transform;

				for(int i = 0; i < rankName.Length; i++)
				{
					pan.Find("Rank/"+ rankName[i] + "/Label_name").GetComponent<UILabel>().text = string.Empty;
					pan.Find("Rank/"+ rankName[i] + "/Label_Lv").GetComponent<UILabel>().text = "Lv.99";
					pan.Find("Rank/"+ rankName[i] + "/Label_point").GetComponent<UILabel>().text = "0";
					pan.Find("Rank/"+ rankName[i] + "/Item_HeroView").gameObject.SetActive(false);
				}

				// Every UITweener under the panel restarts from its beginning.
				UITweener[] uiTweens = _panelTransform.GetComponentsInChildren<UITweener>();

				foreach (UITweener uiTween in uiTweens)
				{
					uiTween.ResetToBeginning();
					uiTween.PlayForward();
				}

				pan.Find("Label_number").GetComponent<UILabel>().text = string.Format(TableManager.GetString(427), 99);
				pan.Find("Label_point").GetComponent<UILabel>().text = string.Format(TableManager.GetString(428), 999999);
				
				pan = _panInfo.transform;
				
				pan.Find("number/Label_point_1/number").GetComponent<UILabel>().text = "0";
				pan.Find("number/Label_point_2/number").GetComponent<UILabel>().text = "0";
				pan.Find("number/Label_point_3/number").GetComponent<UILabel>().text = "0";
				pan.Find("number/Label_point_4/number").GetComponent<UILabel>().text = "0";
				pan.Find("number/Label_point_5/number").GetComponent<UILabel>().text = "0";
				pan.Find("number/Label_point_6/number").GetComponent<UILabel>().text = "0";
				pan.Find("number/Label_point_7/number").GetComponent<UILabel>().text = "0";

				forceVisible = false;
			}
			else
			{
				pan = _panMain.transform;
			
				Transform heroViewRT = null;
				// The four arrays are parallel and follow rankName's order, so index 0 fills the
				// "1st" row.
				uint[] uidTmp = new uint[]{bossData.card1st, bossData.card2nd, bossData.card3rd};
				string[] rankNameTmp = new string[]{bossData.name1st, bossData.name2nd, bossData.name3rd};
				int[] levelTmp = new int[]{bossData.level1st, bossData.level2nd, bossData.level3rd};
				int[] pointTmp = new int[]{bossData.point1st, bossData.point2nd, bossData.point3rd};

				string modelIcon = string.Empty;
				GoodGuyRow cardRow = null; 
				ModelRow modelRow = null; 
				UISprite rareLv = null;

				for(int i = 0; i < rankName.Length; i++)
				{
					pan.Find("Rank/" + rankName[i] + "/Label_name").GetComponent<UILabel>().text = rankNameTmp[i];
					pan.Find("Rank/" + rankName[i] + "/Label_Lv").GetComponent<UILabel>().text = "Lv." + levelTmp[i];
					pan.Find("Rank/" + rankName[i] + "/Label_point").GetComponent<UILabel>().text = pointTmp[i].ToString();

					heroViewRT = pan.Find("Rank/" + rankName[i] + "/Item_HeroView");

					// A card ID of 0 hides the hero view. A card or model row missing from the
					// tables logs a warning and also hides it, so only fully resolved cards show
					// an icon.
					if (uidTmp[i] > 0)
					{
						cardRow = TableManager.GetItem<GoodGuyTable, GoodGuyRow>(uidTmp[i]);
						
						if (cardRow != null)
						{
							modelRow = TableManager.GetItem<ModelTable, ModelRow>((uint)cardRow.modelID);
							
							if (modelRow != null)
							{
								modelIcon = modelRow.faceIcon;
								IconLoader.Instance.loadIcon(modelIcon, heroViewRT.Find("01_Icon").GetComponent<UITexture>());
								rareLv = heroViewRT.Find("01_Label_Star/BackGround").GetComponent<UISprite>();
								rareLv.spriteName = "star" + cardRow.starNumber.ToString();
								heroViewRT.Find("Label_UID").GetComponent<UILabel>().text =  (gDefines.GameMode == gDefines.eGameMode.Develop ? "NO." + uidTmp[i] : string.Empty);
								heroViewRT.gameObject.SetActive(true);
							}
							else
							{
								Debug.LogWarning("card id:" + uidTmp[i] + " the modle id:" + cardRow.modelID + " is not found");
								heroViewRT.gameObject.SetActive(false);
							}
						}
						else
						{
							Debug.LogWarning("card id:" + uidTmp[i] + " is not found");
							heroViewRT.gameObject.SetActive(false);
						}
					}
					else
					{
						heroViewRT.gameObject.SetActive(false);
					}
				}

				// Lose shows while HP is above 0 and Win only at exactly 0. A negative remainHp
				// shows neither.
				pan.Find("Lose").gameObject.SetActive((bossData.remainHp > 0));
				pan.Find("Win").gameObject.SetActive((bossData.remainHp == 0));
				
				pan.Find("Label_number").GetComponent<UILabel>().text = string.Format(TableManager.GetString(427), bossData.conquernum);
				pan.Find("Label_point").GetComponent<UILabel>().text = string.Format(TableManager.GetString(428), bossData.point);
				
				pan = _panInfo.transform;
				
				pan.Find("number/Label_point_1/number").GetComponent<UILabel>().text = bossData.pointtrigger.ToString();
				pan.Find("number/Label_point_2/number").GetComponent<UILabel>().text = bossData.pointfrd.ToString();
				pan.Find("number/Label_point_3/number").GetComponent<UILabel>().text = bossData.pointdmg.ToString();
				pan.Find("number/Label_point_4/number").GetComponent<UILabel>().text = bossData.pointlast.ToString();
				pan.Find("number/Label_point_5/number").GetComponent<UILabel>().text = bossData.pointhelpers.ToString();
				pan.Find("number/Label_point_6/number").GetComponent<UILabel>().text = bossData.pointdefeat.ToString();
				pan.Find("number/Label_point_7/number").GetComponent<UILabel>().text = bossData.point.ToString();

				// Only the data path makes the window visible, through forceVisible.
				forceVisible = true;
			}
		}
	}

	/// <summary>
	/// Shows the selected boss with its name, conquer count, 3D model and two fight buttons, plus a
	/// panel for the player's own boss that either shows it or offers to call one, with a cooldown.
	/// It ties the list, choose and reward windows together and drives the model setter spawned by
	/// the proc.
	/// </summary>
	class UIBOSSFight : WndBase
	{
		private GameObject _btnFight;
		private GameObject _btnFightAllIn;
		
		private GameObject _panCallBossON;
		private GameObject _panCallBossOFF;
		private GameObject _btnCallOwnBoss;
		private UIButton _btnCall;

		private GameObject	_gbShareZone;
		private GameObject _btnRotate;

		private UILabel _labBossName;
		private UILabel _labTotalCount;

		private UIModelSetter uiModelSetter;

		/// <summary>
		/// UID of the boss currently displayed, set only by SetBossInfo. SetFightBtn and the proc's
		/// enter-boss reply compare against it. _selfbossUID is the player's own boss as last found
		/// by CheckBossNow, or empty.
		/// </summary>
		private string _bossUID = string.Empty;
		private string _selfbossUID = string.Empty;

		public string bossUID
		{
			get
			{
				return _bossUID;
			}
		}
		
		public string selfbossUID
		{
			get
			{
				return _selfbossUID;
			}
		}
		
		public UIBOSSFight(ProcBase proc) : base(proc)
		{	
			_prefabName = "UIBoss_Fight";
			_bUIRoot = false;
			_pixelPerfect = false;
		}
		
		protected override void V_Create()
		{
			_btnFight = _panelTransform.Find("FightBtn").gameObject;
			_btnFightAllIn = _panelTransform.Find("FightBtn_allin").gameObject;
			_gbShareZone = _panelTransform.Find("ShareZone").gameObject;
			
			_panCallBossON = _panelTransform.Find("MyBossData/CallBOSS_ON").gameObject;
			_panCallBossOFF = _panelTransform.Find("MyBossData/CallBOSS_OFF").gameObject;
			
			// The call button is looked up only when the OFF panel was found. Both panels start
			// hidden until CheckBossNow picks one.
			if(_panCallBossOFF != null)
			{
				_btnCallOwnBoss = _panCallBossOFF.transform.Find("Button_call").gameObject;
				_btnCall = _btnCallOwnBoss.GetComponent<UIButton>();
			}
			
			_panCallBossON.SetActive(false);
			_panCallBossOFF.SetActive(false);

			_labBossName = _panelTransform.Find("Label_BossName").GetComponent<UILabel>();
			_labTotalCount = _labBossName.gameObject.transform.Find("Label_Total").GetComponent<UILabel>();

			_btnRotate = _panelTransform.Find("Char_Collider").gameObject;
		}
		
		protected override void V_Create_End()
		{
			_labBossName.text = string.Empty;
			_labTotalCount.text = string.Empty;

			_labBossName.gameObject.SetActive(false);

			// _bossUID is still empty here, so SetFightBtn's guard passes and both fight buttons
			// are hidden until a boss is set.
			SetFightBtn(_bossUID, false);

			// Registers CheckCallTime with Main under the key "CheckCallTime" with 1.0f. V_Destroy
			// removes the same key.
			Main.Instance.IkRegInvoke(new RegInvokeData("CheckCallTime", 1.0f, new IK_Func(CheckCallTime)));
		}
		
		protected override void V_postVisible(bool isVisible)
		{
			// The boss list window is shown and hidden together with this window.
			_proc.GetWndClass<UIBOSSListScroll>(DefWndNameID.UI_BOSS_LIST).forceVisible = isVisible;

			if(isVisible)
			{
				MainBaseBehaviour.procMgr.setReturnProcFunc(_proc.procID, (_proc as ProcBOSS).onReturn);

				// On show, the player's own boss becomes the selection only if nothing else is
				// selected. On hide the selection is cleared, so the two calls below then blank
				// the boss info and LoadBossModel hides the model.
				if (selfbossUID != string.Empty && PlayerData.instance.bossMgr.selectedBossUID == string.Empty)
				{
					PlayerData.instance.bossMgr.selectedBossUID = selfbossUID;
				}
			}
			else
			{
				PlayerData.instance.bossMgr.selectedBossUID = string.Empty;
			}

			this.CheckBossNow(PlayerData.instance.bossMgr.selectedBossUID);
			this.SetBossInfo(PlayerData.instance.bossMgr.selectedBossUID);
		}

		protected override void V_ProcessLabel()
		{
			FormulaRow formula = TableManager.GetItem<FormulaTable, FormulaRow>(305);

			// The two cost labels show param1 and param2 of formula 305, truncated to int. The
			// click handler compares AP against these same fields.
			_btnFight.transform.Find("Label_BP").GetComponent<UILabel>().text = string.Format(TableManager.GetString(423), (int)formula.param1);
			_btnFight.transform.Find("Label_btn").GetComponent<UILabel>().text = TableManager.GetString(408);

			_btnFightAllIn.transform.Find("Label_BP").GetComponent<UILabel>().text = string.Format(TableManager.GetString(423), (int)formula.param2);
			_btnFightAllIn.transform.Find("Label_btn").GetComponent<UILabel>().text = TableManager.GetString(409);
			
			_panCallBossOFF.transform.Find("Label_call").GetComponent<UILabel>().text = TableManager.GetString(485);
			((UILabel)_btnCall.transform.Find ("Label").GetComponent<UILabel>()).text = TableManager.GetString (486);
	
			// The all-in button label is written again here, formatted with param7 of formula 8,
			// or blank without that row. This replaces the label text set a few lines above.
			formula = TableManager.GetItem<FormulaTable, FormulaRow>(8);

			if (formula != null)
			{
				SetUILabel("FightBtn_allin/Label_btn", string.Format(TableManager.GetString(409), formula.param7));
			}
			else
			{
				SetUILabel("FightBtn_allin/Label_btn", string.Empty);
			}

		}
		
		protected override void V_Destroy()
		{
			Main.Instance.IkUnRegInvoke("CheckCallTime");
		}
		
		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			bool bReturn = false;
			
			if(e.eventType == NguiEventType.onClick)
			{
				if(e.fromGameObj == null)
				{
					bReturn = false;
				}
				else
				{
					// Both fight buttons need AP of at least their formula 305 cost and
					// bossMgr.canFight. canFight is cleared right after the request, so further
					// clicks send nothing until it is true again.
					FormulaRow formula = TableManager.GetItem<FormulaTable, FormulaRow>(305);

					if(e.fromGameObj.Equals(_btnFight))
					{
						if (PlayerData.instance.ap < formula.param1)
						{
							MainBaseBehaviour.procMgr.showErrorMsgBox(ReturnCode.NOT_ENOUGH_POINT);
						}
						else if (PlayerData.instance.bossMgr.canFight)
						{
							NetRequest.instance.requestEnterBoss(PlayerData.instance.bossMgr.selectedBossUID, (int)BOSSFightType.HALF);
							MainBaseBehaviour.procMgr.showWaiting(true);
							PlayerData.instance.bossMgr.canFight = false;
						}
					}
					else if(e.fromGameObj.Equals(_btnFightAllIn))
					{
						if (PlayerData.instance.ap < formula.param2)
						{
							MainBaseBehaviour.procMgr.showErrorMsgBox(ReturnCode.NOT_ENOUGH_POINT);
						}
						else if (PlayerData.instance.bossMgr.canFight)
						{
							NetRequest.instance.requestEnterBoss(PlayerData.instance.bossMgr.selectedBossUID, (int)BOSSFightType.FULL);
							MainBaseBehaviour.procMgr.showWaiting(true);
							PlayerData.instance.bossMgr.canFight = false;
						}
					}
					else if(e.fromGameObj.Equals (_btnCallOwnBoss))
					{
						// While the own-boss cooldown is still running, the call button offers a
						// paid cooldown removal at param1 gold of formula 449 instead of opening
						// the picker. Too little gold shows the money error, and enough gold asks
						// for confirmation first.
						if (Mars.GameTime.instance.calcServerTimeLeft((int)PlayerData.instance.bossMgr.selfBossCreateTime) > 0)
						{
							FormulaRow formulaRow = TableManager.GetItem<FormulaTable, FormulaRow>(449);

							if (formulaRow != null)
							{
								if (PlayerData.instance.gold < formulaRow.param1)
								{
									MainBaseBehaviour.procMgr.showErrorMsgBox(ReturnCode.NEED_MONEY);
								}
								else
								{
									MainBaseBehaviour.procMgr.showMsgBox2(string.Empty, string.Format(TableManager.GetString(2057), formulaRow.param1), removeCDTimeCB);
								}
							}

							return true;
						}

						// With no cooldown left, the difficulty picker opens.
						_proc.GetWndClass<UIBOSSChoose>(DefWndNameID.UI_BOSS_CHOOSE).visible = true;
					}
					else if(e.fromGameObj.Equals(_panCallBossON))
					{
						// Clicking the own-boss panel selects that boss and, if its fight is over,
						// shows its result.
						this.SetReward(_selfbossUID);
					}
					
					bReturn = true;
				}
			}
			else if (e.eventType == NguiEventType.onDrag)
			{
				// Drags from objects under the model setter are passed on as OnDrag messages,
				// which reach the SpinWithMouse added to the model. DontRequireReceiver keeps
				// objects without a handler from raising an error.
				if (e.fromGameObj != null && e.fromGameObj.transform.IsChildOf(uiModelSetter.transform))
				{
					e.fromGameObj.SendMessage("OnDrag", e.value, SendMessageOptions.DontRequireReceiver);

					bReturn = true;
				}
			}
			
			return bReturn;
		}
		
		public void SetReward(string strBossUID)
		{
			// An unknown UID resets and hides the reward popup. A known boss is selected for
			// display in any case.
			Boss bossData = PlayerData.instance.bossMgr.getBoss(strBossUID);

			if(bossData == null)
			{
				_proc.GetWndClass<UIBOSSReward>(DefWndNameID.UI_BOSS_REWARD).SetRewardInfo();

				return;
			}

			SetBossInfo(strBossUID);

			if (((ProcBOSS)proc).isFightDone(bossData))
			{
			
				// A finished boss with negative points has its result fetched from the server
				// (flag true) with a waiting overlay. The proc's reply case calls SetReward again
				// once it arrives. Points of 0 or more are shown directly.
				if(bossData.point < 0)
				{
					NetRequest.instance.requestAskBossReward(strBossUID, true);
					MainBaseBehaviour.procMgr.showWaiting(true);
				}
				else
				{
					_proc.GetWndClass<UIBOSSReward>(DefWndNameID.UI_BOSS_REWARD).SetRewardInfo(bossData);
				}
			}
		}

		public void CheckFriendBoss(bool bHasBoss)
		{
			// The "no shared boss" text shows only when no other player's boss is listed.
			Transform pan = _gbShareZone.transform.Find("Sprite_bg/Label");
			pan.GetComponent<UILabel>().text = TableManager.GetString(463);
			pan.gameObject.SetActive(!bHasBoss);
		}

		/// <summary>
		/// Refreshes the own-boss panel. A found boss fills the ON panel through setupBoss, by
		/// default the list window's method, records _selfbossUID and closes the difficulty picker.
		/// Without a boss the OFF panel shows, and the wait text replaces the call text while
		/// selfBossCreateTime still lies in the future.
		/// </summary>
		public void CheckBossNow(string bossUID, System.Action<Boss, GameObject> setupBoss = null)
		{
			Boss bossData = PlayerData.instance.bossMgr.getBoss(bossUID);
			
			bool bCanCall = true;

			if(bossData != null) // show my boss data
			{
				_panCallBossON.SetActive(true);

				_proc.GetWndClass<UIBOSSChoose>(DefWndNameID.UI_BOSS_CHOOSE).visible = false;

				if(setupBoss == null)
				{
					setupBoss = _proc.GetWndClass<UIBOSSListScroll>(DefWndNameID.UI_BOSS_LIST).setupBoss;
				}

				_selfbossUID = bossData.bossUID;

				setupBoss(bossData, _panCallBossON);
				
				_panCallBossOFF.SetActive(false);
			}
			else // my boss is null, show callboss
			{
				_selfbossUID = string.Empty;

				_panCallBossON.SetActive(false);
				_panCallBossOFF.SetActive(true);

				if (Mars.GameTime.instance.calcServerTimeLeft((int)PlayerData.instance.bossMgr.selfBossCreateTime) > 0)
				{
					bCanCall = false;
				}
			}
			
			// The call and wait labels are toggled even when the OFF panel is hidden, so they are
			// already correct when it appears.
			Transform imgCallTransRT = _panCallBossOFF.transform;
			imgCallTransRT.Find("Label_call").gameObject.SetActive(bCanCall);
			imgCallTransRT.Find("Label_wait").gameObject.SetActive(!bCanCall);

			_btnCall.isEnabled = true;
		}

		/// <summary>
		/// Called by the registered invoke. With an own boss known it only re-runs CheckBossNow.
		/// Otherwise, when a cooldown end time is stored, it shows the remaining time, and once the
		/// time is up it restores the call text and zeroes selfBossCreateTime so later ticks return
		/// early.
		/// </summary>
		private void CheckCallTime(object arg = null)
		{
			if (_selfbossUID != string.Empty)
			{
				this.CheckBossNow(_selfbossUID);

				return;
			}

			uint end = PlayerData.instance.bossMgr.selfBossCreateTime;

			if (end == 0)
			{
				return;
			}

			Transform imgCallTransRT = _panCallBossOFF.transform;
			UILabel labTxt = _btnCall.transform.GetComponentInChildren<UILabel>();

			// Seconds until the cooldown ends. Example: an end time 90 seconds ahead gives 90,
			// formatted into the wait label, and 0 or less switches back to the call label.
			int diff = TimeCounter.getServerTimeLeft((int)end);

			if (diff > 0)
			{
				imgCallTransRT.Find("Label_call").gameObject.SetActive(false);
				imgCallTransRT.Find("Label_wait").gameObject.SetActive(true);
				
				string remainTime = ToolsHelp.convertTimeToStr(diff, true, true);
				
				imgCallTransRT.Find("Label_wait").GetComponent<UILabel>().text = string.Format(TableManager.GetString(450), remainTime);

				if (labTxt != null)
				{
					labTxt.text = TableManager.GetString(2056);
				}
			}
			else
			{
				imgCallTransRT.Find("Label_call").gameObject.SetActive(true);
				imgCallTransRT.Find("Label_wait").gameObject.SetActive(false);

				if (labTxt != null)
				{
					labTxt.text = TableManager.GetString(486);
				}

				PlayerData.instance.bossMgr.selfBossCreateTime = 0;
			}

			_btnCall.isEnabled = true;
		}

		/// <summary>
		/// Displays a boss by UID or clears the display. A found boss becomes the selection, the
		/// name and conquer count are shown, the fight buttons appear only if isFightDone is false,
		/// and its model load starts. With no boss everything is cleared and the model load gets a
		/// null row.
		/// </summary>
		public void SetBossInfo(string bossUID = null)
		{
			Boss bossData = PlayerData.instance.bossMgr.getBoss(bossUID);

			if(bossData != null)
			{
				BossRow bossRow = TableManager.GetItem<BossTable, BossRow>((uint)bossData.bossID);
				PlayerData.instance.bossMgr.selectedBossUID = bossUID;
				_bossUID = bossUID;

				_labBossName.gameObject.SetActive(true);
				_labBossName.text = TableManager.GetString((uint)bossRow.nameID);
				_labTotalCount.text = string.Format(TableManager.GetString(472), bossData.conquernum);

				bool bClickable = ((ProcBOSS)_proc).isFightDone(bossData);

				// SetFightBtn's guard passes here because _bossUID was just set to this same UID.
				SetFightBtn(_bossUID, (bClickable == false));

				proc.StartRoutine(LoadBossModel(bossRow));
			}
			else
			{
				PlayerData.instance.bossMgr.selectedBossUID = string.Empty;
				_bossUID = string.Empty;
				
				_labBossName.text = string.Empty;
				_labTotalCount.text = string.Empty;

				_labBossName.gameObject.SetActive(false);

				SetFightBtn(_bossUID, false);

				proc.StartRoutine(LoadBossModel(null));
			}
		}

		public void SetFightBtn(string bossUID, bool bEnable)
		{
			// Only the displayed boss may toggle the buttons. checkBoss calls this for every list
			// row, so a row for boss B is ignored while boss A is displayed.
			if (_bossUID.Equals(bossUID) == false)
			{
				return;
			}

			_btnFight.SetActive(bEnable);
			_btnFightAllIn.SetActive(bEnable);
		}

		void removeCDTimeCB(ArrayList arg)
		{
			// Runs after the cooldown-removal confirmation is accepted. It shows the waiting
			// overlay and asks the server to remove the boss cooldown.
			MainBaseBehaviour.procMgr.showWaiting(true);
			NetRequest.instance.requestCommand((int)CommandType.REMOVE_BOSS_CD);
		}

		IEnumerator LoadBossModel(BossRow bossData)
		{
			// Waits frame by frame for the proc's coroutine to create the model-setter object,
			// since SetBossInfo can run before it exists.
			while ((proc as ProcBOSS).objBoss == null)
			{
				yield return 0;
			}

			if (this.uiModelSetter == null)
			{
				this.uiModelSetter = (proc as ProcBOSS).objBoss.GetComponent<UIModelSetter>();
			}

			// The model object follows the window's visibility. A hidden window stops here without
			// loading anything.
			uiModelSetter.gameObject.SetActive(visible);

			// The rotate collider's forward target is cleared before loading, so drags do not
			// reach a model that is being replaced.
			_btnRotate.GetComponent<UjAddon_ForwardEvents>().fromGameObj = null;

			if (this.visible == false)
			{ 
				yield break;
			}

			// The BadGuy row from the boss's cardID supplies the model ID. Without that row the
			// raw cardID is used, and with no boss row at all, 0.
			BadGuyRow cardRow = TableManager.GetItem<BadGuyTable, BadGuyRow>((uint)(bossData == null ? 0 : bossData.cardID));

			Main.Instance.StartCoroutine(uiModelSetter.LoadModel(cardRow == null ? (bossData == null? 0 : bossData.cardID) : cardRow.modelID));

			// Waits for the setter's load coroutine to report FinishLoad before using the model
			// object.
			while (uiModelSetter.FinishLoad == false)
			{
				yield return 0;
			}

			if (uiModelSetter.GetModelObj(0) != null)
			{
				// SpinWithMouse is added at most once per model object. The collider then forwards
				// events to it so the model can be rotated.
				if (uiModelSetter.GetModelObj(0).GetComponent<SpinWithMouse>() == null)
				{
					uiModelSetter.GetModelObj(0).AddComponent<SpinWithMouse>();
				}

				_btnRotate.GetComponent<UjAddon_ForwardEvents>().fromGameObj = uiModelSetter.GetModelObj(0);

				// A boss scale of 0 counts as unset and becomes 1.0. Example: 0 gives 1.0 and 1.5
				// stays 1.5.
				uiModelSetter.SetScale(bossData != null ? (bossData.scale == 0 ? 1.0f : bossData.scale) : 1.0f);
			}
		}
	}

	/// <summary>
	/// Scroll list of bosses owned by other players. It keeps their UIDs in _bossList, and the
	/// ScrollList callbacks SetItemData, CheckItemData and OnSelectItem index into that list. The
	/// player's own boss is routed to the fight window's own-boss panel instead of being listed.
	/// </summary>
	class UIBOSSListScroll : WndBase, IScrillListCB
	{
		private ScrollList _bossSView;
			
		private List<string>	_bossList;

		/// <summary>
		/// Counts alpha-tween restarts in setupBoss. It is not reset in this class, so only the
		/// first TotalBossCount setups replay the tween.
		/// </summary>
		private int initCount;

		public UIBOSSListScroll(ProcBase proc) : base(proc)
		{	
			_prefabName = "SV_BossList";
			_bUIRoot = false;
			_pixelPerfect = false;
		}

		protected override void V_Create()
		{
			this._bossSView = this._panelTransform.Find("Grid").GetComponent<ScrollList>();
			this._bossSView.WndRouser("Item_bossList");
			this._bossSView.SetCallback(this);

			this._bossList = new List<string>();
		}

		protected override void V_Create_End()
		{
			// Registers checkAllTime with Main under the key "checkAllTime" with 1.0f to refresh
			// the timers of the rows. V_Destroy removes the same key.
			Main.Instance.IkRegInvoke(new RegInvokeData("checkAllTime", 1.0f, checkAllTime));
		}

		protected override void V_Destroy()
		{
			Main.Instance.IkUnRegInvoke("checkAllTime");	
		}
		
		protected override void V_ProcessLabel()
		{
		}
		
		protected override void V_postVisible(bool isVisible)
		{
			if(isVisible) // request update
			{
				// Each show requests the boss list and opens the loading overlay. The proc's
				// ON_UPDATE_BOSSLIST_REPLY case rebuilds the list and closes the overlay.
				NetRequest.instance.requestCommand((int)CommandType.GET_BOSS_LIST,
				                                  PlayerData.instance.bossMgr.TotalBossCount);
				MainBaseBehaviour.procMgr.showLoading(true);
			}
		}

		public void SetItemData(int nItemIndex, GameObject item)
		{
			// nItemIndex is a position in _bossList. If the boss has since gone from bossMgr,
			// setupBoss receives null and returns without drawing.
			Boss bossitem = PlayerData.instance.bossMgr.getBoss(this._bossList[nItemIndex]);

			this.setupBoss(bossitem, item);
		}

		public void CheckItemData(int nItemIndex, GameObject item)
		{
			Boss bossitem = PlayerData.instance.bossMgr.getBoss(this._bossList[nItemIndex]);
			
			this.checkBoss(bossitem, item);
		}

		public void OnSelectItem(int nItemIndex, GameObject item)
		{
			_proc.GetWndClass<UIBOSSFight>(DefWndNameID.UI_BOSS_FIGHT).SetReward(this._bossList[nItemIndex]);
		}

		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			// Swallows every event. Row selection arrives through OnSelectItem instead.
			bool bReturn = true;

			return bReturn;
		}
		
		void checkAllTime(object arg = null)
		{
			// Uses each live row's own itemIndex, not the loop counter, to find its boss, since
			// row slots need not line up with list positions.
			for (int i = 0; i < _bossSView.getListCount(); i++)
			{
				if (_bossSView.GetItem(i) != null)
				{
					this.CheckItemData(_bossSView.GetItem(i).itemIndex, _bossSView.GetItem(i).gameObject);
				}
			}
		}

		/// <summary>
		/// Rebuilds _bossList from bossMgr. Own bosses are skipped and, while visible, passed to
		/// the fight window. When visible it then updates the shared-boss label and creates one row
		/// per boss still known to bossMgr, and the ScrollList fills each row through SetItemData.
		/// </summary>
		public void UpdateListAll()
		{
			this._bossList.Clear();

			BossManager _bossMgr = PlayerData.instance.bossMgr;

			Boss tmp = null;

			// prepare boss list
			for (int i = 0; i < _bossMgr.TotalBossCount; i++)
			{
				tmp = _bossMgr.getBossByIndex(i);

				// Bosses whose ownerPID equals the player's pid are never listed. While the list
				// is visible, such a boss is shown in the fight window's own panel and also
				// becomes the displayed boss.
				if (PlayerData.instance.pid.Equals(tmp.ownerPID))
				{
					if (this.visible)
					{
						this._proc.GetWndClass<UIBOSSFight>(DefWndNameID.UI_BOSS_FIGHT).CheckBossNow(tmp.bossUID, setupBoss);
						this._proc.GetWndClass<UIBOSSFight>(DefWndNameID.UI_BOSS_FIGHT).SetBossInfo(tmp.bossUID);
					}

					continue;
				}

				this._bossList.Add(tmp.bossUID);
			}

			// A hidden list still gets fresh _bossList data but creates no rows.
			if (this.visible == false)
			{
				return;
			}
			
			// ============== // 
			this._proc.GetWndClass<UIBOSSFight>(DefWndNameID.UI_BOSS_FIGHT).CheckFriendBoss(this._bossList.Count > 0);
			// Old rows are cleared first, and NewItem then adds one row per known boss.
			_bossSView.ClearItems();

			for(int i = 0; i < _bossList.Count; i++)
			{
				tmp = _bossMgr.getBoss(_bossList[i]);

				if(tmp == null)
				{
					continue;
				}

				this._bossSView.NewItem();
			}
		}

		/// <summary>
		/// Draws one boss into a row or into the fight window's own-boss panel, since CheckBossNow
		/// passes this method along. A null boss or a missing boss row draws nothing. The level is
		/// shown through the grid's Reposition(level), the caller text is a table string plus the
		/// owner's nickname, and the timers are drawn last by checkBoss.
		/// </summary>
		public void setupBoss(Boss bossitem, GameObject obj)
		{
			if(bossitem == null)
			{
				return;
			}
			
			BossRow bossRow = TableManager.GetItem<BossTable, BossRow>((uint)bossitem.bossID);
			
			if(bossRow == null)
			{
				return;
			}
			
			BadGuyRow cardRow = TableManager.GetItem<BadGuyTable, BadGuyRow>((uint)bossRow.cardID);
			
			ModelRow modelRow = TableManager.GetItem<ModelTable, ModelRow>((uint)cardRow.modelID);

			Transform cardPR = obj.transform;

				if (initCount < PlayerData.instance.bossMgr.TotalBossCount)
				{
					// The level label's alpha tween is restarted only while initCount is below
					// TotalBossCount. Example: with 3 bosses, the first three setups replay it and
					// later ones do not.
					cardPR.Find("Label_bossLevel").GetComponent<TweenAlpha>().ResetToBeginning();
					initCount++;
				}
				cardPR.Find("Label_bossLevel/Grid").GetComponent<UIHorizontalCenterGrid>().Reposition(bossitem.level);
				cardPR.Find("Label_bossName").GetComponent<UILabel>().text = TableManager.GetString((uint)bossRow.nameID);
				cardPR.Find("Label_whocall").GetComponent<UILabel>().text = TableManager.GetString(461) + bossitem.ownerNickname;

				UITexture textureicon = cardPR.Find("Texture_icon").GetComponent<UITexture>();
				textureicon.enabled = true;
				// A missing model row loads the icon named "0" instead.
				IconLoader.Instance.loadIcon(modelRow == null ? "0" : modelRow.faceIcon, textureicon);

			//check boss
			this.checkBoss(bossitem, obj);
		}

		/// <summary>
		/// Updates the time-dependent parts of a row. Time left is shown only while the boss is
		/// alive and both validTime and destroyTime lie ahead. The row is grayed when HP is 0 or
		/// below or either time has run out, and the fight buttons follow the gray state for the
		/// displayed boss only.
		/// </summary>
		private void checkBoss(Boss bossitem, GameObject obj)
		{
			if(bossitem == null)
			{
				return;
			}
			
			BossRow bossRow = TableManager.GetItem<BossTable, BossRow>((uint)bossitem.bossID);
			
			if(bossRow == null)
			{
				return;
			}

			Transform cardPR = obj.transform;
			 
			int iValidTime = TimeCounter.getServerTimeLeft((int)bossitem.validTime);
			int iDestroyTime = TimeCounter.getServerTimeLeft((int)bossitem.destroyTime);

			// The time text shows how long validTime has left, prefixed by a table string. A dead
			// or expired boss gets an empty label.
			cardPR.Find("Label_bossTime").GetComponent<UILabel>().text = (bossitem.remainHp > 0 && (iValidTime > 0) && (iDestroyTime > 0) ? TableManager.GetString(460) + ToolsHelp.convertTimeToStr(iValidTime, false, true) : string.Empty);

			bool bGray = (bossitem.remainHp <= 0 || (iDestroyTime <= 0) || (iValidTime <= 0));

			Transform maskObj = cardPR.Find("Mask");

			if (maskObj != null)
			{
				maskObj.gameObject.SetActive(bGray);
			}


			// The highlight marks the row of the boss currently displayed in the fight window.
			if (this._proc.GetWndClass<UIBOSSFight>(DefWndNameID.UI_BOSS_FIGHT).bossUID == bossitem.bossUID)
			{
				cardPR.Find("Sprite (shared_white_bg)").gameObject.SetActive(true);
			}
			else
			{
				cardPR.Find("Sprite (shared_white_bg)").gameObject.SetActive(false);
			}

			// SetFightBtn ignores this unless the row's boss is the one displayed, so only that
			// row's state can enable or hide the buttons.
			this._proc.GetWndClass<UIBOSSFight>(DefWndNameID.UI_BOSS_FIGHT).SetFightBtn(bossitem.bossUID, bGray == false);

			if (bossRow.total > 0)
			{
				// HP is shown as a fraction of the boss row's total. Example: 250 of 1000 gives
				// 0.25 and the label "25.0%". A total of 0 or less shows an empty bar and "0%".
				float progress = (float)bossitem.remainHp / (float)bossRow.total;

				cardPR.Find("Progress Bar").GetComponent<UISlider>().value = progress;
				cardPR.Find("Progress Bar/Label").GetComponent<UILabel>().text = (progress * 100f).ToString("F1") + "%";
			}
			else
			{
				cardPR.Find("Progress Bar").GetComponent<UISlider>().value = 0;
				cardPR.Find("Progress Bar/Label").GetComponent<UILabel>().text = "0%";
			}
		}

	}

	/// <summary>
	/// Rules popup with a scroll view holding a single text entry. It closes through its cancel
	/// button or a press on the dark background.
	/// </summary>
	class UIBOSSRule : WndBase
	{
		private GameObject _bgObj;
		private GameObject _btnClose;

		private UjScrollView _rulesView;

		public UIBOSSRule(ProcBase proc) : base(proc)
		{	
			_prefabName = "UIRuleHelp";
			_bUIRoot = false;
			_pixelPerfect = false;
		}

		protected override void V_Create()
		{
			// The scroll view is linked to its own object and laid out, and the template row is
			// hidden so only rows made by SetContent appear.
			this._rulesView = this._panelTransform.Find("UIRuleList").GetComponent<UjScrollView>();
			this._rulesView.InitLink(this._rulesView.gameObject);
			this._rulesView.Reposition();
			this._rulesView.templateObject.SetActive(false);
			this._bgObj = this._panelTransform.Find("Main/Sprite_bg_black").gameObject;
			this._btnClose = this._panelTransform.Find("Main/Button_cancel").gameObject;
		}
		
		protected override void V_ProcessLabel()
		{
			this.SetUILabel("Main/title/Label", TableManager.GetString (407));
		}

		protected override void V_postVisible(bool isVisible)
		{
			if (isVisible)
			{
				UITweener[] uiTweens = _panelGameObj.GetComponentsInChildren<UITweener>();

				foreach (UITweener uiTween in uiTweens)
				{
					uiTween.ResetToBeginning();
					uiTween.PlayForward();
				}

				// Each show restarts the popup's tweens and rebuilds the content with exactly one
				// entry.
				this._rulesView.SetContent(1, this.SetItemData);
			}
		}
		#region bossRules
		/// <summary>
		/// Fills one rule row: it activates it, makes sure it has a KeyDataScript holding its
		/// index, sets the rule text and takes the row height from the first item's BoxCollider
		/// size.y.
		/// </summary>
		void SetItemData(Transform item, int nItemIndex)
		{
			item.gameObject.SetActive(true);
			
			KeyDataScript keyData = item.GetComponent<KeyDataScript>();

			if (keyData == null)
			{
				keyData = item.gameObject.AddComponent<KeyDataScript>();
			}
			
			keyData.key = nItemIndex;

			item.GetComponent<UILabel>().text = TableManager.GetString(499);

			_rulesView.cellHeight = _rulesView.GetItem<int>(0).GetComponent<BoxCollider>().size.y;
		}
		#endregion
		/// <summary>
		/// Clicks are reported handled whenever a source object exists, but only the close button
		/// hides the window. A press hides it only when it comes from the background.
		/// </summary>
		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			bool bReturn = false;
			
			if (e.eventType == NguiEventType.onClick)
			{
				if (e.fromGameObj != null)
				{
					if(e.fromGameObj.Equals(_btnClose))
					{
						this.forceVisible = false;
					}

					bReturn = true;
				}
			}
			else if(e.eventType == NguiEventType.onPress)
			{
				if(e.fromGameObj.Equals(_bgObj))
				{
					this.forceVisible = false;

					bReturn = true;
				}
			}
			
			return bReturn;
		}

	}

}
#endregion
