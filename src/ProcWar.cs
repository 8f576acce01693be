/*
 * Runs a war-event screen as one proc that owns seven windows: a background, an info page, a rival
 * select page, a return button, a rules popup, a ranking reward list and an item detail popup.
 * Creation registers the windows, and V_Create_End hides all but the background and info page,
 * attaches reply observers and subscribes to AP/BP/CP updates. The info page shows the activity's
 * daily stages, the two teams' score split and a final win/lose marker. Its join button either
 * sends a rival request or switches straight to the select page. Network replies come back through
 * V_onNetReplySubjectNotify, which swaps pages, starts PVP, opens the Ranking proc or sends the
 * player Home.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EldaTor;
using Mars;

/// <summary>
/// Proc for the war event. Its nested windows reach back through _parentProc to switch pages,
/// return Home or open the reward list, so those entry points live here rather than in the windows.
/// </summary>
public class ProcWar : ProcBase
{
    //===================================================================
    // エリア-宣言
    //===================================================================
    private UIWarBg                  _uiWarBg      = null;
    /// <summary>
    /// Each window is created once in V_Proc_Create and nulled in V_Proc_Destroy. Nested windows
    /// read these private fields directly; for example, the info page's join button toggles
    /// _uiWarSelect and _uiWarReturn.
    /// </summary>
    private UIWarInfoPage            _uiWarInfo    = null;
    private UIWarSelectPage          _uiWarSelect  = null;
    private UIWarReturn              _uiWarReturn  = null;
    private UIWarRule                _uiWarRule    = null;
    private UIRankRewardList         _uiWarReward  = null;
    private UIItemInfo               _uiWarItem    = null;
    /// <summary>
    /// Maps a property value to a string-table ID for the info page's team property labels. Keys
    /// are the values in warMgr.dailyProperty, so any value other than 0 to 3 throws
    /// KeyNotFoundException in showWnd.
    /// </summary>
    public Dictionary<int, int> propertyStrDic = new Dictionary<int, int> { { 0, 502 }, { 1, 2628 }, { 2, 2630 }, { 3, 2629 } };
    /// <summary>
    /// Same key range as propertyStrDic, but read by the select page to name the player's own
    /// property in its team label. The key comes from warMgr.getSelfProperty().
    /// </summary>
    public Dictionary<int, int> propertyStrDic2 = new Dictionary<int, int> { { 0, 502 }, { 1, 175 }, { 2, 176 }, { 3, 177 } };
    //-------------------------------------------------------------------
    protected override void V_Proc_Create()
    {
        // Window registration sits between setting this flag and clearing it at the end of the
        // method, so any further AddWnd call belongs inside that span.
        bEnableAddWnd = true;
        _uiWarBg     = new UIWarBg(this);
        // Windows are registered under DefWndNameID keys. Later lookups by key, such as
        // GetWnd(UI_WAR_RULE) on the help button and GetWndClass<UIItemInfo>(UI_WAR_ITEMINFO) in
        // the reward list, depend on these exact pairings.
        AddWnd(DefWndNameID.UI_War_BG, _uiWarBg);

        // The info page is the starting page; V_Create_End calls its showWnd once every window
        // exists.
        _uiWarInfo   = new UIWarInfoPage(this);
        AddWnd(DefWndNameID.UI_WAR_INFOPAGE, _uiWarInfo);

        // The select page is hidden at first and shown either by the rival-data reply or directly
        // by the join button when rivals are already cached.
        _uiWarSelect = new UIWarSelectPage(this);
        AddWnd(DefWndNameID.UI_WAR_SELECTPAGE, _uiWarSelect);

        _uiWarReturn = new UIWarReturn(this);
        AddWnd(DefWndNameID.UI_WAR_RETURN, _uiWarReturn);

        _uiWarRule   = new UIWarRule(this);
        AddWnd(DefWndNameID.UI_WAR_RULE, _uiWarRule);

        // The reward list and item info windows are popups. The item info window is filled by the
        // reward list through SetItem before it becomes visible.
        _uiWarReward = new UIRankRewardList(this);
        AddWnd(DefWndNameID.UI_WAR_REWARD, _uiWarReward);

        _uiWarItem   = new UIItemInfo(this);
        AddWnd(DefWndNameID.UI_WAR_ITEMINFO, _uiWarItem);

        //-------------------------------------------------------
        bEnableAddWnd = false;
    }

    //-----------------------------------------------------------------------
    protected override void V_Create_End()
    {
        // After creation, only the background and info page stay visible. The select page's
        // V_postVisible fills its data each time it turns visible, so it starts hidden and is
        // filled when first shown.
        _uiWarSelect.visible = false;
        _uiWarReturn.visible = false;
        _uiWarRule.visible   = false;
        _uiWarReward.visible = false;
        _uiWarItem.visible   = false;

        // Six reply subjects are attached. Results arrive in V_onNetReplySubjectNotify as
        // eSubjectKind values, and args[0] carries the result code where one is checked.
        attachNetReplyObserver(NetReplyCollect.GetReplySubject( eNetCmd.NC_GET_WAR_RIVAL_DATA_REPLY).observer );
        attachNetReplyObserver(NetReplyCollect.GetReplySubject( eNetCmd.NC_ENTER_WAR_REPLY).observer );
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_COMPLETE_WAR_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_RANKING_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_DETAIL_DECK_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_BUY_WAR_ENERGY_REPLY).observer);

        // Nine AP/BP/CP events (point, max and timer for each) are routed to localGameUpdater,
        // which forwards point and timer changes to the select page while it is visible.
        PlayerData.instance.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_AP, localGameUpdater);
        PlayerData.instance.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_AP_MAX, localGameUpdater);
        PlayerData.instance.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_AP_TIME, localGameUpdater);
        PlayerData.instance.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_BP, localGameUpdater);
        PlayerData.instance.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_BP_MAX, localGameUpdater);
        PlayerData.instance.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_BP_TIME, localGameUpdater);
        PlayerData.instance.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_CP, localGameUpdater);
        PlayerData.instance.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_CP_MAX, localGameUpdater);
        PlayerData.instance.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_CP_TIME, localGameUpdater);

        // showWnd may itself call returnToHome when the activity row or activity is missing. The
        // loading indicator is hidden either way.
        _uiWarInfo.showWnd();
        MainBaseBehaviour.procMgr.showLoading(false);
    }
    // ------------------------------------------------------
    protected override void V_Proc_Destroy()
    {
        // Window references are dropped here. Nested windows that still run after this point, such
        // as the DailyWarTick callback, reach the proc through their own _parentProc fields.
        _uiWarBg     = null;
        _uiWarInfo   = null;
        _uiWarSelect = null;
        _uiWarReturn = null;
        _uiWarRule   = null;
        _uiWarReward = null;
        _uiWarItem   = null;
        ObserverLinker_Destroy();

        // Removals pass the same localGameUpdater method that was used to register the handlers in
        // V_Create_End.
        PlayerData.instance.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_AP, localGameUpdater);
        PlayerData.instance.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_AP_TIME, localGameUpdater);
        PlayerData.instance.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_BP, localGameUpdater);
        PlayerData.instance.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_BP_TIME, localGameUpdater);
        PlayerData.instance.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_CP, localGameUpdater);
        PlayerData.instance.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_CP_TIME, localGameUpdater);
    }

    //-----------------------------------------------------------------------
    protected override void V_onNetReplySubjectNotify(Subject suject, eSubjectKind notifyKind, ArrayList args)
    {
        // Each handled reply turns off the waiting indicator on its success path. The error paths
        // below show a message box whose close callback is doReturn, leaving the proc for Home.
        switch (notifyKind)
        {
            // Rival-data reply. The result code is compared against 0 here, while the enter-war
            // case compares against eErrCode.NO_ERR.
            case eSubjectKind.ON_GET_WAR_RIVAL_REPLY:
            {
                // A zero result shows string 2625 with doReturn as the close callback. The break
                // inside the braces leaves the whole switch.
                if ((int)args[0] == 0)
                {
                    MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(2625), doReturn);
                    break;
                }
                else
                {
                    // On success, the info page is swapped for the select page plus return button.
                    // Making the select page visible triggers its V_postVisible, which fills rival
                    // and deck data from the rivals just received.
                    MainBaseBehaviour.procMgr.showWaiting(false);
                    _uiWarInfo.visible   = false;
                    _uiWarSelect.visible = true;
                    _uiWarReturn.visible = true;
                }
            }
            break;
            case eSubjectKind.ON_ENTER_WAR_REPLY:
            {
                // Any code other than NO_ERR returns the player Home through the same message box
                // used for the rival-data failure.
                if ((int)args[0] != (int)eErrCode.NO_ERR)
                {
                    MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(2625), doReturn);
                    break;
                }
                else
                {
                    MainBaseBehaviour.procMgr.showWaiting(false);
                    // startPVP is called with (false, true) once entry to the war battle is
                    // accepted.
                    MainBaseBehaviour.procMgr.startPVP(false, true);
                }
            }
            break;
            case eSubjectKind.ON_COMPLETE_WAR_REPLY:
            // Completing a war and receiving a ranking update both move to the Ranking proc. This
            // proc's procID is passed in the argument list, so the Ranking proc receives the
            // caller's ID.
            case eSubjectKind.ON_UPDATE_RANKING_REPLY:
            {
                MainBaseBehaviour.procMgr.showWaiting(false);
                MainBaseBehaviour.procMgr.switchToProc(eProcID.Ranking, new ArrayList { procID });
            }
            break;
            case eSubjectKind.ON_BUY_WAR_ENERGY_REPLY:
            {
                // Confirmation for the buy-all energy request. The counters themselves refresh
                // through the ON_UPDATE_* events handled in localGameUpdater, not here.
                MainBaseBehaviour.procMgr.showWaiting(false);
                MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(613));
            }
            break;
        }
    }
    /// <summary>
    /// Receives player-data update events registered in V_Create_End. Point and timer events
    /// rewrite one label pair on the select page through updatePoint, and the *_MAX cases are
    /// empty. The break inside each guard leaves the switch, skipping the update.
    /// </summary>
    private void localGameUpdater(eGameDataUpdate eventName, ArrayList args)
    {
        switch (eventName)
        {
            case eGameDataUpdate.ON_UPDATE_AP:
            {
                // Updates are skipped while the select page is hidden. This also covers the time
                // before it has ever been shown, when only the counters set by updateAllPoint in
                // its V_Create exist.
                if (!_uiWarSelect.visible)
                {
                    break;
                }
                _uiWarSelect.updatePoint("AP", "POINT");
            }
            break;
            // The max labels are written once in the select page's V_Create, so a limit change is
            // not reflected by this case.
            case eGameDataUpdate.ON_UPDATE_AP_MAX:
            {
            }
            break;
            case eGameDataUpdate.ON_UPDATE_AP_TIME:
            {
                if (!_uiWarSelect.visible)
                {
                    break;
                }
                _uiWarSelect.updatePoint("AP", "TIME");
            }
            break;
            case eGameDataUpdate.ON_UPDATE_BP:
            {
                if (!_uiWarSelect.visible)
                {
                    break;
                }
                _uiWarSelect.updatePoint("BP", "POINT");
            }
            break;
            case eGameDataUpdate.ON_UPDATE_BP_MAX:
            {
            }
            break;
            case eGameDataUpdate.ON_UPDATE_BP_TIME:
            {
                if (!_uiWarSelect.visible)
                {
                    break;
                }
                _uiWarSelect.updatePoint("BP", "TIME");
            }
            break;
            case eGameDataUpdate.ON_UPDATE_CP:
            {
                if (!_uiWarSelect.visible)
                {
                    break;
                }
                _uiWarSelect.updatePoint("CP", "POINT");
            }
            break;
            case eGameDataUpdate.ON_UPDATE_CP_MAX:
            {
            }
            break;
            case eGameDataUpdate.ON_UPDATE_CP_TIME:
            {
                if (!_uiWarSelect.visible)
                {
                    break;
                }
                _uiWarSelect.updatePoint("CP", "TIME");
            }
            break;
            default:
                break;
        }
    }
    // ------------------------------------------------------
    public void doReturn(ArrayList args)
    {
        returnToHome();
    }

    /// <summary>
    /// Switches the proc manager to Home. The info page also calls this when it finds no activity
    /// data.
    /// </summary>
    public void returnToHome()
    {
        MainBaseBehaviour.procMgr.switchToProc(eProcID.Home);
    }

    public void SetResultPara(BattleResult battleResult, int pvpPoint, int level)
    {
    }
    /// <summary>
    /// Undoes the join step: hides the select page and return button, then reshows the info page.
    /// showWnd runs again so stage results, scores and the join button reflect the current warMgr
    /// state.
    /// </summary>
    public void closeSelectPage()
    {
        _uiWarSelect.visible = false;
        _uiWarReturn.visible = false;
        _uiWarInfo.visible = true;
        _uiWarInfo.showWnd();
    }

    /// <summary>
    /// Entry point for the info page's reward button. showReward makes the list visible only when
    /// the current war's activity has a point bonus row.
    /// </summary>
    public void showTotalReward()
    {
        _uiWarReward.showReward();
    }
    //===================================================================
    // エリア-出力コンテンツ
    //===================================================================
    // バックグランド
    class UIWarBg : WndBase
    {
        private ProcWar     _parentProc = null;

        public UIWarBg(ProcBase proc) : base(proc)
        {
            _anchor         = UIAnchor.Side.Center;
            _prefabName     = "UICriticalityWar_bg";
            _parentProc     = _proc as ProcWar;
            _pixelPerfect   = false;
        }
    }

    //戦争普通情報表示Page
    class UIWarInfoPage : WndBase
    {
        /// <summary>
        /// Info page: shows stage progress, team markers, the score split and the final result for
        /// the current war activity.
        /// </summary>
        private ProcWar _parentProc = null;
        private GameObject _joinWar = null;
        private UILabel _firstProcess = null;
        private UILabel _firstTimeStr = null;
        private UILabel _secondProcess = null;
        private UILabel _secondTimeStr = null;
        private UILabel _finalProcess = null;
        private UILabel _finalTimeStr = null;
        /// <summary>
        /// _processStr and _timeStr hold the three stage rows in the order 1st, 2nd, 3rd. The
        /// position of a daily war ID in the activity's strParam1 list indexes both lists, as does
        /// getDailyWarIndex in CheckDailyWarTime.
        /// </summary>
        private List<UILabel> _processStr = null;
        private List<UILabel> _timeStr = null;
        private GameObject _team1Obj = null;
        private GameObject _team2Obj = null;
        private UILabel _team1Property = null;
        private UILabel _team2Property = null;
        private GameObject _leftRanking = null;
        private GameObject _rightRanking = null;
        /// <summary>
        /// The two sliders split one bar. showWnd keeps left + right at 1, and the percent labels
        /// always sum to 100.
        /// </summary>
        private UISlider _leftprogress = null;
        private UISlider _rightprogress = null;
        private UILabel _leftpercentage = null;
        private UILabel _rightpercentage = null;
        private UILabel _leftscore = null;
        private UILabel _rightscore = null;
        /// <summary>
        /// Four result markers. showWnd hides all of them first, and sets them only once every
        /// stage has a result and no daily war is running.
        /// </summary>
        private GameObject _leftWin = null;
        private GameObject _rightWin = null;
        private GameObject _leftLose = null;
        private GameObject _rightLose = null;
        private GameObject _help = null;
        private GameObject _finalReward = null;

        public UIWarInfoPage(ProcBase proc)
            : base(proc)
        {
            _anchor = UIAnchor.Side.Center;
            _prefabName = "UI_CriticalityWarIndex";
            _parentProc = _proc as ProcWar;
            _pixelPerfect = false;
        }
        /// <summary>
        /// Every node is found by a fixed path in the UI_CriticalityWarIndex prefab. A renamed or
        /// missing node makes Find return null, and the chained .gameObject or GetComponent then
        /// throws.
        /// </summary>
        protected override void V_Create()
        {
            _joinWar = _panelTransform.Find("Button_Join").gameObject;
            _firstProcess = _panelTransform.Find("Fighting/1st/Label_process").GetComponent<UILabel>();
            _firstTimeStr = _panelTransform.Find("Fighting/1st/Label_time").GetComponent<UILabel>();
            _secondProcess = _panelTransform.Find("Fighting/2nd/Label_process").GetComponent<UILabel>();
            _secondTimeStr = _panelTransform.Find("Fighting/2nd/Label_time").GetComponent<UILabel>();
            _finalProcess = _panelTransform.Find("Fighting/3rd/Label_process").GetComponent<UILabel>();
            _finalTimeStr = _panelTransform.Find("Fighting/3rd/Label_time").GetComponent<UILabel>();
            _processStr = new List<UILabel> { _firstProcess, _secondProcess, _finalProcess };
            _timeStr = new List<UILabel> { _firstTimeStr, _secondTimeStr, _finalTimeStr };
            _team1Obj = _panelTransform.Find("LeftSide/Sprite_Mark").gameObject;
            _team2Obj = _panelTransform.Find("RightSide/Sprite_Mark").gameObject;
            _team1Property = _panelTransform.Find("LeftSide/Label_2").GetComponent<UILabel>();
            _team2Property = _panelTransform.Find("RightSide/Label_2").GetComponent<UILabel>();
            _leftRanking = _panelTransform.Find("Buttons/Button_leftRank").gameObject;
            _rightRanking = _panelTransform.Find("Buttons/Button_rightRank").gameObject;
            _leftprogress = _panelTransform.Find("ProgressBar/ProgressBar_left").GetComponent<UISlider>();
            _rightprogress = _panelTransform.Find("ProgressBar/ProgressBar_right").GetComponent<UISlider>();
            _leftpercentage = _panelTransform.Find("ProgressBar/ProgressBar_left/Label_leftPercent").GetComponent<UILabel>();
            _rightpercentage = _panelTransform.Find("ProgressBar/ProgressBar_right/Label_rightPercent").GetComponent<UILabel>();
            _leftscore = _panelTransform.Find("ProgressBar/ProgressBar_left/Label_leftPoint").GetComponent<UILabel>();
            _rightscore = _panelTransform.Find("ProgressBar/ProgressBar_right/Label_rightPoint").GetComponent<UILabel>();
            _leftWin = _panelTransform.Find("FinalResult/Win_Left").gameObject;
            _rightWin = _panelTransform.Find("FinalResult/Win_Right").gameObject;
            _leftLose = _panelTransform.Find("FinalResult/Lose_Left").gameObject;
            _rightLose = _panelTransform.Find("FinalResult/Lose_Right").gameObject;
            _help = _panelTransform.Find("Button_Help").gameObject;
            _finalReward = _panelTransform.Find("Button_CampReward").gameObject;
        }

        /// <summary>
        /// Removes the one-second DailyWarTick invoke that showWnd registers when a stage is
        /// running. The contains check skips the call when no tick was registered.
        /// </summary>
        protected override void V_Destroy()
        {
            if (Main.Instance.IkContain("DailyWarTick"))
                Main.Instance.IkUnRegInvoke("DailyWarTick");
        }

        /// <summary>
        /// Static captions for buttons, stage titles and side labels. Both team markers use the
        /// same string 2610.
        /// </summary>
        protected override void V_ProcessLabel()
        {
            SetUILabel("Button_Join/Label", TableManager.GetString(2607));
            SetUILabel("Fighting/1st/Label_title", TableManager.GetString(2603));
            SetUILabel("Fighting/2nd/Label_title", TableManager.GetString(2604));
            SetUILabel("Fighting/3rd/Label_title", TableManager.GetString(2605));
            SetUILabel("Title/Label", TableManager.GetString(2601));
            SetUILabel("Buttons/Button_leftRank/Label", TableManager.GetString(2608));
            SetUILabel("Buttons/Button_rightRank/Label", TableManager.GetString(2609));
            SetUILabel("LeftSide/Label_1", TableManager.GetString(2611));
            SetUILabel("LeftSide/Sprite_Mark/Label_now", TableManager.GetString(2610));
            SetUILabel("RightSide/Label_1", TableManager.GetString(2612));
            SetUILabel("RightSide/Sprite_Mark/Label_now", TableManager.GetString(2610));
        }

        protected override void V_postVisible(bool isVisible)
        {

        }

        /// <summary>
        /// Handles clicks only. Any click is reported as handled, even one that matches none of the
        /// buttons, while other event types return false.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool Handled = false;

            if (e.eventType == NguiEventType.onClick)
            {
                if (e.fromGameObj.Equals(_joinWar))
                {
                    // With no cached rivals, the page stays as it is and a request is sent. The
                    // ON_GET_WAR_RIVAL_REPLY case in the proc then performs the same page swap as
                    // the lines below.
                    if (PlayerData.instance.warMgr.getRivalCount() <= 0)
                    {
                        MainBaseBehaviour.procMgr.showWaiting(true);
                        NetRequest.instance.requestWarRivalData();
                        return true;
                    }
                    visible = false;
                    _parentProc._uiWarSelect.visible = true;
                    _parentProc._uiWarReturn.visible = true;
                }
                else if (e.fromGameObj.Equals(_leftRanking))
                {
                    // Outside war time a message box is shown that sends the player Home on close,
                    // and no ranking is requested.
                    if (!PlayerData.instance.warMgr.isWarTime())
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(2625), _parentProc.doReturn);
                        return true;
                    }
                    // The ranking manager is configured for the WAR type, team 1, index 0 before
                    // the request is sent. The ranking reply then moves to the Ranking proc
                    // through V_onNetReplySubjectNotify.
                    PlayerData.instance.rankingMgr.currType = (int)RankingType.WAR;
                    PlayerData.instance.rankingMgr.warTeamID = 1;
                    MainBaseBehaviour.procMgr.showWaiting(true);
                    PlayerData.instance.rankingMgr.warIndex = 0;
                    // The request always targets the daily war at index 0 of the activity,
                    // regardless of which stage is currently running.
                    int tempWarId = PlayerData.instance.warMgr.getDailyWarIDbyIndex(0);
                    NetRequest.instance.requestUpdateWarRanking(tempWarId, 1);
                    PlayerData.instance.rankingMgr.setUpdateFlag((int)RankingType.WAR, false);
                }
                else if (e.fromGameObj.Equals(_rightRanking))
                {
                    // This is the same flow as the left button, with team 2.
                    if (!PlayerData.instance.warMgr.isWarTime())
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(2625), _parentProc.doReturn);
                        return true;
                    }
                    PlayerData.instance.rankingMgr.currType = (int)RankingType.WAR;
                    PlayerData.instance.rankingMgr.warTeamID = 2;
                    MainBaseBehaviour.procMgr.showWaiting(true);
                    PlayerData.instance.rankingMgr.warIndex = 0;
                    int tempWarId = PlayerData.instance.warMgr.getDailyWarIDbyIndex(0);
                    NetRequest.instance.requestUpdateWarRanking(tempWarId, 2);
                    PlayerData.instance.rankingMgr.setUpdateFlag((int)RankingType.WAR, false);
                }
                else if (e.fromGameObj.Equals(_help))
                {
                    // The rule popup is looked up by window ID instead of the private field, and
                    // fills its one text entry in its own V_postVisible.
                    _parentProc.GetWnd(DefWndNameID.UI_WAR_RULE).visible = true;
                }
                else if (e.fromGameObj.Equals(_finalReward))
                {
                    _parentProc.showTotalReward();
                }
                Handled = true;
            }
            return Handled;
        }
        /// <summary>
        /// Rebuilds the whole page from warMgr: it validates the activity, marks the player's team,
        /// fills the three stage rows, sets the join button and property labels, draws the score
        /// split, then decides the final markers. It is called on creation and again from
        /// closeSelectPage.
        /// </summary>
        public void showWnd()
        {
            ActivityRow activityResource = TableManager.GetItem<ActivityTable, ActivityRow>((uint)PlayerData.instance.warMgr.nowWarID);
            // Without an activity table row or a live activity for nowWarID, the page cannot be
            // drawn and the player is sent Home. The return stops all label updates.
            if (activityResource == null)
            {
                _parentProc.returnToHome();
                return;
            }
            Activity activity = PlayerData.instance.activityMgr.getActivity(PlayerData.instance.warMgr.nowWarID);
            if (activity == null)
            {
                _parentProc.returnToHome();
                return;
            }
            // Only team IDs 1 and 2 light a marker; any other teamID leaves both hidden.
            _team1Obj.SetActive(PlayerData.instance.warMgr.teamID == 1);
            _team2Obj.SetActive(PlayerData.instance.warMgr.teamID == 2);
            //-------------------------------------
            ActivityRow activityRow = TableManager.GetItem<ActivityTable, ActivityRow>((uint)PlayerData.instance.warMgr.nowWarID);
            // strParam1 is a comma-separated list of daily war IDs, for example "11,12,13" for
            // three stages. More than three entries would index past the three-element label lists
            // and throw ArgumentOutOfRangeException.
            string[] dailyIDS = activityRow.strParam1.Split(',');
            int dailyIndex = 0;
            
            foreach (string dailyID in dailyIDS)
            {
                // winCount maps a daily war ID to the list of winning team IDs. A list that does
                // not hold exactly one team, such as a tie with two entries or an empty list, gets
                // string 2613. A single winner gets string 2614 formatted with that team's name.
                if (PlayerData.instance.warMgr.winCount.ContainsKey(Convert.ToInt32(dailyID)))
                {
                    if (PlayerData.instance.warMgr.winCount[Convert.ToInt32(dailyID)].Count != 1)
                    {
                        _processStr[dailyIndex].text = TableManager.GetString(2613);
                        _timeStr[dailyIndex].gameObject.SetActive(false);
                    }
                    else
                    {
                        _processStr[dailyIndex].text = string.Format(TableManager.GetString(2614),
                            PlayerData.instance.warMgr.getTeamName(PlayerData.instance.warMgr.winCount[Convert.ToInt32(dailyID)][0]));
                        _timeStr[dailyIndex].gameObject.SetActive(false);
                    }
                }
                else if (PlayerData.instance.warMgr.nowDailyWarID == Convert.ToInt32(dailyID))
                {
                    // The stage matching nowDailyWarID shows string 2615 and its time label. The
                    // DailyWarTick invoke is registered once by name, firing every 1.0 seconds to
                    // refresh that label through CheckDailyWarTime.
                    _processStr[dailyIndex].text = TableManager.GetString(2615);
                    _timeStr[dailyIndex].gameObject.SetActive(true);
                    if (!Main.Instance.IkContain("DailyWarTick"))
                        Main.Instance.IkRegInvoke(new Mars.NetLibBehaviour.RegInvokeData("DailyWarTick", 1.0f, CheckDailyWarTime));
                }
                else
                {
                    // A stage with no result that is not running shows "---" with its time hidden.
                    _processStr[dailyIndex].text = "---";
                    _timeStr[dailyIndex].gameObject.SetActive(false);
                }
                dailyIndex++;
            }
            //--------------------------------------
            _joinWar.SetActive(PlayerData.instance.warMgr.nowDailyWarID > 0);
            // The join button appears only while a daily war is running, that is, when
            // nowDailyWarID > 0. Property labels read dailyProperty[1] and dailyProperty[2] as
            // teams 1 and 2; with no properties both labels are cleared.
            if (PlayerData.instance.warMgr.dailyProperty != null && PlayerData.instance.warMgr.dailyProperty.Count > 0)
            {

                int property1 = PlayerData.instance.warMgr.dailyProperty[1];
                int property2 = PlayerData.instance.warMgr.dailyProperty[2];
                _team1Property.text = TableManager.GetString((uint)_parentProc.propertyStrDic[property1]);
                _team2Property.text = TableManager.GetString((uint)_parentProc.propertyStrDic[property2]);
            }
            else
            {
                _team1Property.text = string.Empty;
                _team2Property.text = string.Empty;
            }
            // With no score entry for the current daily war, the bar is drawn as an even 50/50
            // split with zero points on each side.
            if (!PlayerData.instance.warMgr.dailyScore.ContainsKey(PlayerData.instance.warMgr.nowDailyWarID))
            {
                _leftprogress.value = 0.5f;
                _rightprogress.value = 0.5f;
                _leftpercentage.text = string.Format("{0}%", "50");
                _rightpercentage.text = string.Format("{0}%", "50");
                _leftscore.text = "0";
                _rightscore.text = "0";
            }
            else
            {
                // A team missing from the score entry counts as 0 points. Example: left 30, right
                // 10 gives leftPer 0.75, sliders 0.75 and 0.25, and labels "75%" and "25%".
                int leftScore = 0;
                int rightScore = 0;
                if (PlayerData.instance.warMgr.dailyScore[PlayerData.instance.warMgr.nowDailyWarID].ContainsKey(1))
                    leftScore = PlayerData.instance.warMgr.dailyScore[PlayerData.instance.warMgr.nowDailyWarID][1];
                if (PlayerData.instance.warMgr.dailyScore[PlayerData.instance.warMgr.nowDailyWarID].ContainsKey(2))
                    rightScore = PlayerData.instance.warMgr.dailyScore[PlayerData.instance.warMgr.nowDailyWarID][2];
                _leftscore.text = leftScore.ToString();
                _rightscore.text = rightScore.ToString();
                // An entry with no points in it is split evenly too, as 0/0 would be NaN.
                float leftPer = (leftScore + rightScore) > 0 ? (float)leftScore / (leftScore + rightScore) : 0.5f;
                float rightPer = 1 - leftPer;
                _leftprogress.value = leftPer;
                _rightprogress.value = rightPer;
                _leftpercentage.text = string.Format("{0}%", (int)(leftPer * 100));
                // The right percentage is 100 minus the truncated left value, so the labels add up
                // to 100. Example: 1 vs 2 gives leftPer 0.333, so "33%" on the left and "67%" on
                // the right.
                _rightpercentage.text = string.Format("{0}%", 100 - (int)(leftPer * 100));

            }
            _leftLose.SetActive(false);
            _rightLose.SetActive(false);
            _leftWin.SetActive(false);
            _rightWin.SetActive(false);
            // While a stage is running, or while fewer stages have results than strParam1 lists,
            // the final markers stay hidden.
            if (PlayerData.instance.warMgr.nowDailyWarID > 0 || PlayerData.instance.warMgr.winCount.Count < dailyIDS.Length)
            {
                _leftWin.SetActive(false);
                _rightWin.SetActive(false);
                _leftLose.SetActive(false);
                _rightLose.SetActive(false);
            }
            else
            {
                // Final result. winnerValue is seeded with teams 1 to param1 at zero, so a team
                // that won no stage still ends up in FinalLoser. Each team's count is its number
                // of appearances across all winCount lists.
                List<int> FinalWinner = new List<int>();
                List<int> FinalLoser = new List<int>();
                Dictionary<int, int> winnerValue = new Dictionary<int, int>();
                for (int i = 1; i <= activityRow.param1; i++)
                {
                    winnerValue.Add(i, 0);
                }
                // tempBestValue tracks the highest win count. Example: winCount {11:[1], 12:[2],
                // 13:[1]} gives team 1 two wins and team 2 one, so tempBestValue is 2.
                int tempBestValue = 0;
                foreach (int daily in PlayerData.instance.warMgr.winCount.Keys)
                {
                    foreach (int towner in PlayerData.instance.warMgr.winCount[daily])
                    {
                        if (!winnerValue.ContainsKey(towner))
                        {
                            winnerValue[towner] = 0;
                        }
                        winnerValue[towner] = winnerValue[towner] + 1;
                        if (winnerValue[towner] > tempBestValue)
                            tempBestValue = winnerValue[towner];
                    }
                }
                // When no team has a single stage win, both sides show the lose marker and the
                // method returns.
                if (tempBestValue <= 0)
                {
                    _leftLose.SetActive(true);
                    _rightLose.SetActive(true);
                    _leftWin.SetActive(false);
                    _rightWin.SetActive(false);
                    return;
                }
                // Every team whose count equals tempBestValue becomes a winner, and the rest
                // become losers. In the example above, FinalWinner is [1] and FinalLoser is [2].
                foreach (int team in winnerValue.Keys)
                {
                    if (winnerValue[team] >= tempBestValue)
                    {
                        FinalWinner.Add(team);
                    }
                    else
                    {
                        FinalLoser.Add(team);
                    }
                }
                // For a tie, a winner is moved to the losers if any daily score entry lacks that
                // team, or if that day's total score from getAllScoreByActivity is below param5 of
                // formula row 456. More than one team can still win after this step.
                if (FinalWinner.Count > 1)
                {
                    List<int> removeTeam = new List<int>();
                    foreach (int team in FinalWinner)
                    {
                        foreach (int daily in PlayerData.instance.warMgr.dailyScore.Keys)
                        {
                            if (!PlayerData.instance.warMgr.dailyScore[daily].ContainsKey(team) || PlayerData.instance.warMgr.getAllScoreByActivity(daily) < (int)TableManager.GetItem<FormulaTable, FormulaRow>(456).param5)
                            {
                                if (!removeTeam.Contains(team))
                                {
                                    removeTeam.Add(team);
                                }
                            }
                        }
                    }
                    if (removeTeam.Count > 0)
                    {
                        foreach (int team in removeTeam)
                        {
                            if (FinalWinner.Contains(team))
                                FinalWinner.Remove(team);
                            if (!FinalLoser.Contains(team))
                                FinalLoser.Add(team);
                        }
                    }

                    // Team 1 maps to the left markers and team 2 to the right. Other team IDs are
                    // ignored, and the loser loop runs last, so a side it touches ends as lose.
                    if (FinalWinner.Count > 0)
                    {
                        foreach (int team in FinalWinner)
                        {
                            if (team == 1)
                            {
                                _leftWin.SetActive(true);
                                _leftLose.SetActive(false);
                            }
                            else if (team == 2)
                            {
                                _rightWin.SetActive(true);
                                _rightLose.SetActive(false);
                            }
                        }
                    }
                    if (FinalLoser.Count > 0)
                    {
                        foreach (int team in FinalLoser)
                        {
                            if (team == 1)
                            {
                                _leftLose.SetActive(true);
                                _leftWin.SetActive(false);
                            }
                            else if (team == 2)
                            {

                                _rightLose.SetActive(true);
                                _rightWin.SetActive(false);
                            }
                        }
                    }

                }
                else
                {
                    // With exactly one winner, that side gets win and the other side lose. A
                    // single winner other than team 1 or 2 leaves all four markers hidden.
                    foreach (int team in FinalWinner)
                    {
                        if (team == 1)
                        {

                            _leftWin.SetActive(true);
                            _leftLose.SetActive(false);
                            _rightLose.SetActive(true);
                            _rightWin.SetActive(false);
                        }
                        else if (team == 2)
                        {
                            _rightWin.SetActive(true);
                            _rightLose.SetActive(false);
                            _leftLose.SetActive(true);
                            _leftWin.SetActive(false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// DailyWarTick callback, run every second. It returns while the page is hidden, when the
        /// running daily activity is missing, once its server time left is negative, or when
        /// getDailyWarIndex returns a negative index. Otherwise it writes the remaining time into
        /// that stage's label.
        /// </summary>
        private void CheckDailyWarTime(object arg = null)
        {
            if (!visible)
                return;
            Activity activity = PlayerData.instance.activityMgr.getActivity(PlayerData.instance.warMgr.nowDailyWarID);
            if (activity == null)
                return;
            if (TimeCounter.getServerTimeLeft(activity.endTime) < 0)
                return;
            int index = PlayerData.instance.warMgr.getDailyWarIndex();
            if (index < 0)
                return;
            _timeStr[index].gameObject.SetActive(true);
            _timeStr[index].text = ToolsHelp.convertTimeToStr(TimeCounter.getServerTimeLeft(activity.endTime));
        }
    }
    //戦争参戦Page
    class UIWarSelectPage : WndBase
    {
        /// <summary>
        /// Select page: lists rivals with their teams, the player's own deck for its property, and
        /// the BP/AP/CP counters with buy buttons.
        /// </summary>
        private ProcWar _parentProc = null;
        /// <summary>
        /// Enemy widget lists are indexed [rival slot 0..2][member 0..3], matching the three
        /// Enemyinfo_N nodes and their four hero views.
        /// </summary>
        private List<List<UISprite>> _enemyProperty = new List<List<UISprite>>();
        private List<List<UITexture>> _enemyIcon = new List<List<UITexture>>();
        private List<List<UISprite>> _enemyClass = new List<List<UISprite>>();
        private List<List<UILabel>> _enemyLevel = new List<List<UILabel>>();
        private List<List<UISprite>> _enemyStar = new List<List<UISprite>>();
        private List<List<UILabel>> _enemyEvo = new List<List<UILabel>>();
        private List<UILabel> _enemyShout = new List<UILabel>();
        private List<UILabel> _enemyAdjustScore = new List<UILabel>();
        private List<UILabel> _enemyCost = new List<UILabel>();
        private List<GameObject> _enemyFight = new List<GameObject>();
        //---------------------------------------------
        private List<UILabel> _enemyName = new List<UILabel>();
        //----------------------------------------------
        private List<UISprite> _selfProperty = new List<UISprite>();
        private List<UITexture> _selfIcon = new List<UITexture>();
        private List<UISprite> _selfClass = new List<UISprite>();
        private List<UILabel> _selfLevel = new List<UILabel>();
        private List<UISprite> _selfStar = new List<UISprite>();
        private List<UILabel> _selfEvo = new List<UILabel>();
        private List<UILabel> _selfNoUse = new List<UILabel>();
        private UILabel _selfTeam = null;
        private UILabel _selfScore = null;

        /// <summary>
        /// Ticket lists are ordered BP at 0, AP at 1, CP at 2, as used by updatePoint and the max
        /// labels in V_Create.
        /// </summary>
        private List<UILabel> _nowEnergy = new List<UILabel>();
        private List<UILabel> _maxEnergy = new List<UILabel>();
        private List<UILabel> _timeStr = new List<UILabel>();
        private GameObject _buyAll = null;
        private List<GameObject> _buyPoints = new List<GameObject>();

        /// <summary>
        /// Parallel to _enemyFight by slot. insertEnemyData rebuilds it so that a fight button's
        /// index selects the pid sent with requestEnterWar.
        /// </summary>
        private List<string> _enemyPid = new List<string>();
        /// <summary>
        /// Read from formula row 456 when the window object is constructed. Each fight needs this
        /// much of each of BP, AP and CP, and the same value is shown on every fight button.
        /// </summary>
        private int costPerFight = (int)TableManager.GetItem<FormulaTable, FormulaRow>(456).param2;

        public UIWarSelectPage(ProcBase proc)
            : base(proc)
        {
            _anchor = UIAnchor.Side.Center;
            _prefabName = "UICriticalityWarFight";
            _parentProc = _proc as ProcWar;
            _pixelPerfect = false;
        }
        /// <summary>
        /// Builds the three rival slots. In each slot, member 1 sits directly under the slot and
        /// members 2 to 4 under Team/. Example: slot 2 uses "Enemyinfo_2/HeroView_1/" for member 1
        /// and "Enemyinfo_2/Team/HeroView_3/" for member 3.
        /// </summary>
        protected override void V_Create()
        {
            string path = string.Empty;
            for (int i = 1; i < 4; i++)
            {
                path = string.Format("Enemyinfo_{0}/", i);
                _enemyName.Add(_panelTransform.Find(path + "Label_Name").GetComponent<UILabel>());
                _enemyShout.Add(_panelTransform.Find(path + "Label_MurMur").GetComponent<UILabel>());
                _enemyAdjustScore.Add(_panelTransform.Find(path + "GetPoint/Label_Point").GetComponent<UILabel>());
                _enemyFight.Add(_panelTransform.Find(path + "Btn_Fight").gameObject);
                _enemyCost.Add(_panelTransform.Find(path + "Btn_Fight/Label_Num").GetComponent<UILabel>());

                _enemyProperty.Add(new List<UISprite>());
                _enemyIcon.Add(new List<UITexture>());
                _enemyClass.Add(new List<UISprite>());
                _enemyLevel.Add(new List<UILabel>());
                _enemyStar.Add(new List<UISprite>());
                _enemyEvo.Add(new List<UILabel>());
                for (int j = 1; j <= 4; j++)
                {
                    if (j > 1)
                    {
                        path = string.Format("Enemyinfo_{0}/Team/HeroView_{1}/", i, j);
                    }
                    else
                    {
                        path = string.Format("Enemyinfo_{0}/HeroView_{1}/", i, j);
                    }
                    _enemyProperty[i - 1].Add(_panelTransform.Find(path + "01_Icon_Property").GetComponent<UISprite>());
                    _enemyIcon[i - 1].Add(_panelTransform.Find(path + "01_Icon").GetComponent<UITexture>());
                    _enemyClass[i - 1].Add(_panelTransform.Find(path + "01_Icon_Job").GetComponent<UISprite>());
                    _enemyLevel[i - 1].Add(_panelTransform.Find(path + "01_Label_Level/Text").GetComponent<UILabel>());
                    _enemyStar[i - 1].Add(_panelTransform.Find(path + "01_Label_Star/BackGround").GetComponent<UISprite>());
                    _enemyEvo[i - 1].Add(_panelTransform.Find(path + "01_Label_Level/Evo").GetComponent<UILabel>());
                }
            }
            // Four own-member views at "Myinfo/Team/HeroView{0}/", where the index follows the
            // name with no underscore, unlike the rival paths.
            for (int i = 1; i <= 4; i++)
            {
                path = string.Format("Myinfo/Team/HeroView{0}/", i);
                _selfProperty.Add(_panelTransform.Find(path + "01_Icon_Property").GetComponent<UISprite>());
                _selfIcon.Add(_panelTransform.Find(path + "01_Icon").GetComponent<UITexture>());
                _selfClass.Add(_panelTransform.Find(path + "01_Icon_Job").GetComponent<UISprite>());
                _selfLevel.Add(_panelTransform.Find(path + "01_Label_Level/Text").GetComponent<UILabel>());
                _selfStar.Add(_panelTransform.Find(path + "01_Label_Star/BackGround").GetComponent<UISprite>());
                _selfEvo.Add(_panelTransform.Find(path + "01_Label_Level/Evo").GetComponent<UILabel>());
                _selfNoUse.Add(_panelTransform.Find(path + "Label_none").GetComponent<UILabel>());

            }
            _selfTeam = _panelTransform.Find("Myinfo/Label_Team").GetComponent<UILabel>();
            _selfScore = _panelTransform.Find("Myinfo/Label_Point").GetComponent<UILabel>();
            ////--------------------------------------------------------------------------
            for (int i = 1; i < 4; i++)
            {
                // Three ticket rows at AllTicket/Ticket1..3. The plus buttons are stored in the
                // same order, so their index selects the case in the buy-button switch.
                path = string.Format("AllTicket/Ticket{0}/", i);
                _nowEnergy.Add(_panelTransform.Find(path + "BossTicketLabel").GetComponent<UILabel>());
                _maxEnergy.Add(_panelTransform.Find(path + "BossTicketLabel_Max").GetComponent<UILabel>());
                _timeStr.Add(_panelTransform.Find(path + "timeLabel").GetComponent<UILabel>());
                _buyPoints.Add(_panelTransform.Find(path + "BossTicket_Plus").gameObject);
            }
            _buyAll = _panelTransform.Find("AllTicket/Button_addAll").gameObject;
            // Counters and timers are filled here, before the page is first shown; later changes
            // arrive through updatePoint. The max labels are written once here only.
            updateAllPoint();
            _maxEnergy[0].text = string.Format("/{0}", PlayerData.instance.bpLimit);
            _maxEnergy[1].text = string.Format("/{0}", PlayerData.instance.apLimit);
            _maxEnergy[2].text = string.Format("/{0}", PlayerData.instance.cpLimit);

        }
        protected override void V_Destroy()
        {

        }

        protected override void V_ProcessLabel()
        {
            SetUILabel("AllTicket/Button_addAll/Label", TableManager.GetString(2617));
            SetUILabel("Myinfo/Team/HeroView1/Label_none", TableManager.GetString(2618));
            SetUILabel("Myinfo/Team/HeroView2/Label_none", TableManager.GetString(2618));
            SetUILabel("Myinfo/Team/HeroView3/Label_none", TableManager.GetString(2618));
            SetUILabel("Myinfo/Team/HeroView4/Label_none", TableManager.GetString(2618));
            SetUILabel("Enemyinfo_1/GetPoint/Label_PointGet", TableManager.GetString(2619));
            SetUILabel("Enemyinfo_2/GetPoint/Label_PointGet", TableManager.GetString(2619));
            SetUILabel("Enemyinfo_3/GetPoint/Label_PointGet", TableManager.GetString(2619));
        }

        /// <summary>
        /// Every time the page turns visible, rival and own-deck widgets are refilled from current
        /// warMgr and deck data. insertResourceData has an empty body.
        /// </summary>
        protected override void V_postVisible(bool isVisible)
        {
            if (isVisible)
            {
                insertEnemyData();
                insertSelfData();
                insertResourceData();
            }
        }

        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool Handled = false;

            if (e.eventType == NguiEventType.onClick)
            {
                // A fight is refused with message 2623 if any one of BP, AP or CP is below
                // costPerFight. Otherwise the request is sent with the rival's pid, and the
                // enter-war reply either starts PVP or returns Home.
                if (_enemyFight.Contains(e.fromGameObj))
                {
                    int index = _enemyFight.IndexOf(e.fromGameObj);
                    if (PlayerData.instance.bp < costPerFight || PlayerData.instance.ap < costPerFight || PlayerData.instance.cp < costPerFight)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(2623));
                        return true;
                    }
                    int tempHeroID = 900001;
                    NetRequest.instance.requestEnterWar(tempHeroID, _enemyPid[index], PlayerData.instance.warMgr.getEnemyProperty());
                    MainBaseBehaviour.procMgr.showWaiting(true);
                }
                else if (_buyPoints.Contains(e.fromGameObj))
                {
                    // Plus buttons open the PlayerInfo proc's add dialog: slot 0 opens ENERGY,
                    // slot 1 POWER and slot 2 SKILL.
                    int index = _buyPoints.IndexOf(e.fromGameObj);
                    switch (index)
                    {
                        case 0:
                            ProcPlayerInfo apProc = MainBaseBehaviour.procMgr.GetRegularProc(eProcID.PlayerInfo) as ProcPlayerInfo;
                            apProc.showAdd(true, (int)ProcPlayerInfo.propertyIndex.ENERGY);
                            break;
                        case 1:
                            ProcPlayerInfo bpProc = MainBaseBehaviour.procMgr.GetRegularProc(eProcID.PlayerInfo) as ProcPlayerInfo;
                            bpProc.showAdd(true, (int)ProcPlayerInfo.propertyIndex.POWER);
                            break;
                        case 2:
                            ProcPlayerInfo cpProc = MainBaseBehaviour.procMgr.GetRegularProc(eProcID.PlayerInfo) as ProcPlayerInfo;
                            cpProc.showAdd(true, (int)ProcPlayerInfo.propertyIndex.SKILL);
                            break;
                    }
                }
                else if (e.fromGameObj.Equals(_buyAll))
                {
                    // Buy-all is refused if BP, AP or CP is already at its limit, checked in that
                    // order with a separate message for each. Otherwise a confirm dialog shows
                    // param3 and param4 of formula row 456, and confirming calls buyAllPoint.
                    if (PlayerData.instance.bp >= PlayerData.instance.bpLimit)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(1041));
                    }
                    else if (PlayerData.instance.ap >= PlayerData.instance.apLimit)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(1208));
                    }
                    else if (PlayerData.instance.cp >= PlayerData.instance.cpLimit)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(1214));
                    }
                    else
                    {
                        int needGold = (int)TableManager.GetItem<FormulaTable, FormulaRow>(456).param3;
                        int onceCost = (int)TableManager.GetItem<FormulaTable, FormulaRow>(456).param4;
                        MainBaseBehaviour.procMgr.showMsgBox2(string.Empty, string.Format(TableManager.GetString(2622), needGold, onceCost), buyAllPoint);
                    }
                }
                Handled = true;
            }
            return Handled;
        }
        /// <summary>
        /// Confirm callback of the buy-all dialog. The waiting indicator it shows is cleared by the
        /// ON_BUY_WAR_ENERGY_REPLY case in the proc.
        /// </summary>
        private void buyAllPoint(ArrayList args)
        {
            MainBaseBehaviour.procMgr.showWaiting(true);
            NetRequest.instance.requestBuyWarEnergy();
        }
        /// <summary>
        /// Fills one slot per entry in warMgr._rivalData, in order. More than three rivals would
        /// index past the three-slot lists and throw ArgumentOutOfRangeException.
        /// </summary>
        public void insertEnemyData()
        {
            _enemyPid.Clear();
            int index = 0;
            foreach (WarData war in PlayerData.instance.warMgr._rivalData)
            {
                int shout = 0;
                _enemyName[index].text = war.nickname;
                _enemyAdjustScore[index].text = war.adjustPoint.ToString();
                _enemyCost[index].text = costPerFight.ToString();
                // The int overload of Random.Range excludes the upper bound, so the shout string
                // ID is picked from 2631 to 2649.
                shout = UnityEngine.Random.Range(2631, 2650);
                if (shout > 0)
                {
                    _enemyShout[index].text = TableManager.GetString((uint)shout);
                }
                else
                {
                    _enemyShout[index].text = TableManager.GetString(2631);
                }
                _enemyPid.Add(war.pid);

                GoodGuyRow chaData = null;

                // Each of the four members gets a card icon and level from the rival data. Star
                // and class sprites come from that member's GoodGuy row, and every member shows
                // the same property sprite from getEnemyProperty.
                IconLoader.Instance.loadIcon(TableManager.getCardIcon((uint)war.member1ID), _enemyIcon[index][0]);
                IconLoader.Instance.loadIcon(TableManager.getCardIcon((uint)war.member2ID), _enemyIcon[index][1]);
                IconLoader.Instance.loadIcon(TableManager.getCardIcon((uint)war.member3ID), _enemyIcon[index][2]);
                IconLoader.Instance.loadIcon(TableManager.getCardIcon((uint)war.member4ID), _enemyIcon[index][3]);
                _enemyLevel[index][0].text = war.member1Lv.ToString();
                _enemyLevel[index][1].text = war.member2Lv.ToString();
                _enemyLevel[index][2].text = war.member3Lv.ToString();
                _enemyLevel[index][3].text = war.member4Lv.ToString();

                // A member ID with no GoodGuy row leaves chaData null, and the starNumber read
                // then throws.
                chaData = TableManager.GetItem<GoodGuyTable, GoodGuyRow>((uint)war.member1ID);
                _enemyStar[index][0].spriteName = "star" + chaData.starNumber;
                _enemyClass[index][0].spriteName = "profession_" + chaData.classID;
                _enemyProperty[index][0].spriteName = "Property_" + PlayerData.instance.warMgr.getEnemyProperty();

                chaData = TableManager.GetItem<GoodGuyTable, GoodGuyRow>((uint)war.member2ID);
                _enemyStar[index][1].spriteName = "star" + chaData.starNumber;
                _enemyClass[index][1].spriteName = "profession_" + chaData.classID;
                _enemyProperty[index][1].spriteName = "Property_" + PlayerData.instance.warMgr.getEnemyProperty();

                chaData = TableManager.GetItem<GoodGuyTable, GoodGuyRow>((uint)war.member3ID);
                _enemyStar[index][2].spriteName = "star" + chaData.starNumber;
                _enemyClass[index][2].spriteName = "profession_" + chaData.classID;
                _enemyProperty[index][2].spriteName = "Property_" + PlayerData.instance.warMgr.getEnemyProperty();

                chaData = TableManager.GetItem<GoodGuyTable, GoodGuyRow>((uint)war.member4ID);
                _enemyStar[index][3].spriteName = "star" + chaData.starNumber;
                _enemyClass[index][3].spriteName = "profession_" + chaData.classID;
                _enemyProperty[index][3].spriteName = "Property_" + PlayerData.instance.warMgr.getEnemyProperty();
                index++;
            }
            // A slot with no rival is hidden, so its fight button cannot be tapped.
            for (int i = 0; i < _enemyFight.Count; i++)
                _enemyFight[i].transform.parent.gameObject.SetActive(i < index);
        }

        /// <summary>
        /// Shows the deck matching the player's property: property N reads deck N + 1, so property
        /// 2 shows deck 3. The team label takes its name from propertyStrDic2 by the same property.
        /// </summary>
        private void insertSelfData()
        {
            int Property = PlayerData.instance.warMgr.getSelfProperty();
            _selfScore.text = string.Format(TableManager.GetString(2620), PlayerData.instance.warMgr.score);
            _selfTeam.text = string.Format(TableManager.GetString(2621), TableManager.GetString((uint)_parentProc.propertyStrDic2[Property]));


            PC pc = null;
            for (int i = 0; i < 4; i++)
            {
                // An empty deck slot, where GetPC returns null, shows the "none" label and hides
                // the icon, level group, star, class and property widgets. A filled slot reverses
                // all six.
                pc = PlayerData.instance.pcMgr.GetPC((uint)PlayerData.instance.deckMgr.GetDeck(Property + 1).GetMember(i));
                if (pc == null)
                {
                    _selfNoUse[i].gameObject.SetActive(true);
                    _selfIcon[i].gameObject.SetActive(false);
                    _selfLevel[i].gameObject.transform.parent.gameObject.SetActive(false);
                    _selfStar[i].gameObject.SetActive(false);
                    _selfClass[i].gameObject.SetActive(false);
                    _selfProperty[i].gameObject.SetActive(false);
                    continue;
                }
                else
                {
                    _selfNoUse[i].gameObject.SetActive(false);
                    _selfIcon[i].gameObject.SetActive(true);
                    _selfLevel[i].gameObject.transform.parent.gameObject.SetActive(true);
                    _selfStar[i].gameObject.SetActive(true);
                    _selfClass[i].gameObject.SetActive(true);
                    _selfProperty[i].gameObject.SetActive(true);
                    IconLoader.Instance.loadIcon(TableManager.getCardIcon((uint)pc.chaData.id), _selfIcon[i]);
                    _selfLevel[i].text = pc.level.ToString();
                    _selfStar[i].spriteName = "star" + pc.chaData.starNumber;
                    _selfClass[i].spriteName = "profession_" + pc.chaData.classID;
                    _selfProperty[i].spriteName = "Property_" + Property;
                }
            }
        }
        private void insertResourceData()
        {

        }
        private void updateAllPoint()
        {
            updatePoint("AP", "POINT");
            updatePoint("AP", "TIME");
            updatePoint("BP", "POINT");
            updatePoint("BP", "TIME");
            updatePoint("CP", "POINT");
            updatePoint("CP", "TIME");
        }

        /// <summary>
        /// type1 selects the counter: "AP" uses ticket 1, "BP" ticket 0 and "CP" ticket 2. type2
        /// "POINT" writes the current value and "TIME" writes the timer; any other string changes
        /// nothing.
        /// </summary>
        public void updatePoint(string type1, string type2)
        {
            switch (type1)
            {
                case "AP":
                {
                    if (type2 == "POINT")
                    {
                        _nowEnergy[1].text = PlayerData.instance.ap.ToString();
                    }
                    else if (type2 == "TIME")
                    {
                        // Below the limit, the timer shows the remaining cooldown from apCDTime.
                        // At or above the limit it shows string 1046, and the BP and CP branches
                        // below use the same rule.
                        if (PlayerData.instance.ap < PlayerData.instance.apLimit)
                        {
                            _timeStr[1].text = ToolsHelp.convertTimeToStr(PlayerData.instance.apCDTime);
                        }
                        else
                        {
                            _timeStr[1].text = TableManager.GetString(1046);
                        }
                    }
                }
                break;
                case "BP":
                {
                    if (type2 == "POINT")
                    {
                        _nowEnergy[0].text = PlayerData.instance.bp.ToString();
                    }
                    else if (type2 == "TIME")
                    {
                        if (PlayerData.instance.bp < PlayerData.instance.bpLimit)
                        {
                            _timeStr[0].text = ToolsHelp.convertTimeToStr(PlayerData.instance.bpCDTime);
                        }
                        else
                        {
                            _timeStr[0].text = TableManager.GetString(1046);
                        }
                    }
                }
                break;
                case "CP":
                {
                    if (type2 == "POINT")
                    {
                        _nowEnergy[2].text = PlayerData.instance.cp.ToString();
                    }
                    else if (type2 == "TIME")
                    {
                        if (PlayerData.instance.cp < PlayerData.instance.cpLimit)
                        {
                            _timeStr[2].text = ToolsHelp.convertTimeToStr(PlayerData.instance.cpCDTime);
                        }
                        else
                        {
                            _timeStr[2].text = TableManager.GetString(1046);
                        }
                    }
                }
                break;
            }
        }
    }
    // 戻るボタン
    class UIWarReturn : WndBase
    {
        /// <summary>
        /// Return button shown alongside the select page; pressing it calls closeSelectPage to go
        /// back to the info page.
        /// </summary>
        private ProcWar _parentProc = null;
        private GameObject _returnBtn = null;
        public UIWarReturn(ProcBase proc)
            : base(proc)
        {
            _prefabName = "UI_Btn_return";
            _pixelPerfect = false;
            _parentProc = proc as ProcWar;
        }
        protected override void V_Create()
        {
            _returnBtn = _panelTransform.Find("Btn_return").gameObject;
        }

        /// <summary>
        /// Raises the window to TOP depth on every visibility change, showing or hiding.
        /// </summary>
        protected override void V_postVisible(bool isVisible)
        {
            SetOrderWithDepth(UIScrollViewItemDepth.TOP);
        }

        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool Handled = false;

            if (e.eventType == NguiEventType.onClick)
            {
                // A click with no source object is still reported as handled. A click on anything
                // other than the return button returns false.
                if (e.fromGameObj == null)
                {
                }
                else if (e.fromGameObj.Equals(_returnBtn))
                {
                    _parentProc.closeSelectPage();
                }
                else
                {
                    return Handled;
                }

                Handled = true;
            }
            return Handled;
        }
    }
    //ルール説明のWindow
    class UIWarRule : WndBase
    {
        /// <summary>
        /// Rules popup, built on a scroll view that holds a single text item.
        /// </summary>
        private GameObject _bgObj = null;
        private GameObject _btnClose = null;
        private UjScrollView _rulesView = null;
        public UIWarRule(ProcBase proc)
            : base(proc)
        {
            _prefabName = "UIRuleHelp";
            _bUIRoot = false;
            _pixelPerfect = false;
        }
        protected override void V_Create()
        {
            // The scroll view is linked and repositioned once, and its template object is hidden
            // so that only items created through SetContent show.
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
                // Every tween under the panel restarts from the beginning on each show, and the
                // single rules entry is rebuilt through SetItemData.
                foreach (UITweener tween in _panelGameObj.GetComponentsInChildren<UITweener>())
                {
                    tween.ResetToBeginning();
                    tween.PlayForward();
                }
                _rulesView.SetContent(1, SetItemData);
            }
        }
        /// <summary>
        /// Fills a scroll item with string 2627 and stores its index in a KeyDataScript, which is
        /// added if missing. The cell height is then taken from item 0's BoxCollider height.
        /// </summary>
        private void SetItemData(Transform item, int nItemIndex)
        {
            item.gameObject.SetActive(true);
            KeyDataScript kds = item.GetComponent<KeyDataScript>();
            if (kds == null)
            {
                kds = item.gameObject.AddComponent<KeyDataScript>();
            }
            kds.key = nItemIndex;
            item.GetComponent<UILabel>().text = TableManager.GetString(2627);

            _rulesView.cellHeight = _rulesView.GetItem<int>(0).GetComponent<BoxCollider>().size.y;
        }
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool Handled = false;
            // Any click with a source object is reported as handled, but only the cancel button
            // hides the window. A press on the dark background also hides it.
            if (e.eventType == NguiEventType.onClick)
            {
                if (e.fromGameObj != null)
                {
                    if (e.fromGameObj.Equals(_btnClose))
                    {
                        forceVisible = false;
                    }
                    Handled = true;
                }
            }
            else if (e.eventType == NguiEventType.onPress)
            {
                if (e.fromGameObj.Equals(_bgObj))
                {
                    forceVisible = false;
                    Handled = true;
                }
            }
            return Handled;
        }
    }
    //宝箱
    class UIRankRewardList : WndBase
    {
        /// <summary>
        /// Ranking reward popup. _idList and _rewardList are filled together by showReward, so the
        /// same index gives a row's ID and its "itemID,count" string.
        /// </summary>
        private GameObject _bgObj = null;
        private GameObject _closeWnd = null;
        private UjScrollView _ujScrollUI = null;
        /// <summary>
        /// These item widgets are re-found for each row in InitItem, so they refer to the most
        /// recently initialized row.
        /// </summary>
        private UILabel _UID = null;
        private UISprite _itemFrame = null;
        private UITexture _itemIcon = null;
        private GameObject _puzzleIcon = null;
        private UISprite _puzzleFrame = null;
        private UILabel _itemCount = null;
        private UILabel _itemName = null;
        private List<GameObject> _rewardObj = new List<GameObject>();
        private List<UITexture> _rewardTexture = new List<UITexture>();
        private List<UISprite> _rewardFrame = new List<UISprite>();
        private List<GameObject> _rewardPuzzleIcon = new List<GameObject>();
        private List<UISprite> _rewardPuzzleFrame = new List<UISprite>();
        private List<UILabel> _rewardCount = new List<UILabel>();
        private List<uint> _idList = new List<uint>();
        private List<string> _rewardList = new List<string>();

        public UIRankRewardList(ProcBase proc)
            : base(proc)
        {
            _prefabName = "UIRankRewardList";
            _bUIRoot = false;
            _pixelPerfect = false;
        }
        /// <summary>
        /// The scroll view is linked with the Item_RankRewardList template and repositioned, and
        /// the window then hides itself until showReward runs.
        /// </summary>
        protected override void V_Create()
        {
           _bgObj = _panelTransform.Find("Main/Sprite_bg_black").gameObject;
           _closeWnd = _panelGameObj.transform.Find("Main/Button_cancel").gameObject;
           _ujScrollUI = _panelGameObj.transform.Find("UIRuleList").GetComponent<UjScrollView>();
           _ujScrollUI.InitLink(_panelGameObj.transform.Find("UIRuleList").gameObject, "Item_RankRewardList");
           _ujScrollUI.Reposition();
           visible = false;
        }
        protected override void V_ProcessLabel()
        {
            SetUILabel("Main/title/Label", TableManager.GetString(415));
        }
        protected override void V_postVisible(bool isVisible)
        {
            if (isVisible)
            {
                // On show, the first tween under the panel and the first tween under UIRuleList
                // both restart from the beginning.
                UITweener tween = _panelTransform.GetComponentInChildren<UITweener>();
                tween.ResetToBeginning();
                tween.PlayForward();
                UITweener tweenObj = _panelGameObj.transform.Find("UIRuleList").gameObject.transform.GetComponentInChildren<UITweener>();
                tweenObj.ResetToBeginning();
                tweenObj.PlayForward();
            }
        }
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            if (e.eventType == NguiEventType.onClick)
            {
                // Clicking a row carrying a KeyDataScript passes that row's reward string to the
                // item info window and forces it visible. Clicks and presses are reported as
                // handled even when nothing matches.
                if (e.fromGameObj.Equals(_closeWnd))
                {
                    visible = false;
                }
                else if (e.fromGameObj.GetComponent<KeyDataScript>() != null)
                {
                    _proc.GetWndClass<UIItemInfo>(DefWndNameID.UI_WAR_ITEMINFO).SetItem(_rewardList[e.fromGameObj.GetComponent<KeyDataScript>().key]);
                    _proc.GetWndClass<UIItemInfo>(DefWndNameID.UI_WAR_ITEMINFO).forceVisible = true;
                }
            }
            else if (e.eventType == NguiEventType.onPress)
            {
                if (e.fromGameObj.Equals(_bgObj))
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
        /// Looks up the current war's activity row and its point bonus row, when pointBonusID &gt;
        /// 0. Without a bonus row, nothing is built and the window stays hidden.
        /// </summary>
        public void showReward()
        {
            PointBonusRow singlePointBonus = null;
            int activityID = PlayerData.instance.warMgr.nowWarID;
            ActivityRow activity = TableManager.GetItem<ActivityTable, ActivityRow>((uint)activityID);
            if (activity != null && activity.pointBonusID > 0)
                singlePointBonus = TableManager.GetItem<PointBonusTable, PointBonusRow>((uint)activity.pointBonusID);
            //---------------------------------------------------------------------------   
            if (singlePointBonus != null)
            {
                // Row i stores ID i and the string "Params[1],Params[2]" of the i-th ranking
                // bonus. For example, bonus params (x, 5001, 3, y) give "5001,3", which
                // UIItemInfo.SetItem later parses.
                _idList.Clear();
                _rewardList.Clear();
                int count = singlePointBonus.rankingBonusList.Count;
                for (int i = 0; i < count; i++)
                {
                    _idList.Add((uint)i);
                    ArgumentData data = singlePointBonus.rankingBonusList[i];
                    _rewardList.Add(string.Format("{0},{1}", data.Params[1], data.Params[2]));
                }
                if (_ujScrollUI != null && _idList != null)
                {
                    _ujScrollUI.SetContent(_idList.Count, dynamicUpdateItem);
                }
                visible = true;
            }
        }
        /// <summary>
        /// Scroll-view fill callback. Recycled items beyond the list are hidden, and each shown
        /// item's KeyDataScript key is set to its index so the click handler can find its reward
        /// string.
        /// </summary>
        private void dynamicUpdateItem(Transform obj, int index)
        {
            GameObject item = obj.gameObject;
            if (index >= _idList.Count)
            {
                item.SetActive(false);
                return;
            }
            item.SetActive(true);
            KeyDataScript kds = obj.GetComponent<KeyDataScript>();
            if (kds == null)
            {
                kds = item.AddComponent<KeyDataScript>();
            }
            uint UIDIndex = _idList[index];
            kds.key = (int)UIDIndex;
            InitItem(UIDIndex, item);
        }
        /// <summary>
        /// Builds one reward row. It finds the row's widgets, collects its five Grid/Reward_N
        /// sub-slots, then redraws the row from the ranking bonus entry at index UID.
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
            int count = 0;
            for (count = 0; count < 5; count++)
            {
                _rewardObj.Add(itemObj.transform.Find(string.Format("Grid/Reward_{0}", count + 1)).gameObject);
                _rewardTexture.Add(itemObj.transform.Find(string.Format("Grid/Reward_{0}/Texture", count + 1)).GetComponent<UITexture>());
                _rewardFrame.Add(itemObj.transform.Find(string.Format("Grid/Reward_{0}/Sprite (skill_frame)", count + 1)).GetComponent<UISprite>());
                _rewardPuzzleIcon.Add(itemObj.transform.Find(string.Format("Grid/Reward_{0}/Puzzle", count + 1)).gameObject);
                _rewardPuzzleFrame.Add(itemObj.transform.Find(string.Format("Grid/Reward_{0}/Puzzle/Sprite (puzzle)", count + 1)).GetComponent<UISprite>());
                _rewardCount.Add(itemObj.transform.Find(string.Format("Grid/Reward_{0}/Label", count + 1)).GetComponent<UILabel>());
            }
            _itemIcon.CalculateBounds();

            // When the row has a ForwardEvents addon, its panelGameobj is set to this panel if the
            // panel has a UjAddon_UIPanel component, and cleared otherwise.
            UjAddon_ForwardEvents ufe = itemObj.GetComponent<UjAddon_ForwardEvents>();

            if (ufe != null)
            {
                if (_panelGameObj.GetComponent<UjAddon_UIPanel>() != null)
                {
                    ufe.panelGameobj = _panelGameObj;
                }
                else
                {
                    ufe.panelGameobj = null;
                }
            }
            //---------------------------------------------------------------------------
            PointBonusRow singlePointBonus = null;
            // The point bonus row is looked up again rather than cached. InitItem runs only after
            // showReward has found it, and the entry is then read without a null check.
            int activityID = PlayerData.instance.warMgr.nowWarID;
            ActivityRow activity = TableManager.GetItem<ActivityTable, ActivityRow>((uint)activityID);
            if (activity != null && activity.pointBonusID > 0)
                singlePointBonus = TableManager.GetItem<PointBonusTable, PointBonusRow>((uint)activity.pointBonusID);
            //---------------------------------------------------------------------------
            ArgumentData data = singlePointBonus.rankingBonusList[(int)UID];
            // The row index is shown only in Develop game mode; other modes show an empty label.
            _UID.text = (gDefines.GameMode == gDefines.eGameMode.Develop ? UID.ToString() : string.Empty);
            IconLoader.Instance.loadIcon(TableManager.getItemIcon(System.Convert.ToUInt32(data.Params[1].ToString())), _itemIcon);
            _itemFrame.color = PlayerData.instance.equipMgr.getEquipColorByItemID(System.Convert.ToInt32(data.Params[1].ToString()));

            ItemRow item = TableManager.GetItem<ItemTable, ItemRow>(System.Convert.ToUInt32(data.Params[1].ToString()));
            _puzzleIcon.SetActive(item.IsChip((uint)ItemRow.TYPE2.CHIP_BEGIN));

            if (item.IsChip((uint)ItemRow.TYPE2.CHIP_BEGIN))
            {
                _puzzleFrame.color = PlayerData.instance.equipMgr.getEquipColorByItemID(System.Convert.ToInt32(data.Params[1].ToString()));
            }
            _itemCount.text = string.Format("x{0}", data.Params[2]);
            // Params[0] picks the name string: 2651 for the PuzzlePercent mode and 2652 otherwise.
            // When Params[3] equals 1, string 526 is appended.
            _itemName.text = (int)data.Params[0] == (int)DropItemListRow.Mode.PuzzlePercent ? TableManager.GetString(2651) : TableManager.GetString(2652);
            if ((int)data.Params[3] == 1)
                _itemName.text += TableManager.GetString(526);
            // Only ITEM_DROP items show their contents in the five sub-slots; any other item type
            // hides all five.
            if (item.type1 != (int)ItemRow.TYPE1.ITEM_DROP)
            {
                for (int i = 0; i < 5; i++)
                {
                    _rewardObj[i].SetActive(false);
                }
            }
            else
            {
                // With no drop row, the method returns before touching the sub-slots, leaving them
                // as a previous row set them.
                DropItemRow itemDrop = TableManager.GetItem<DropItemTable, DropItemRow>((uint)item.param1);
                if (itemDrop == null)
                    return;
                string rewardStr = string.Empty;
                int star = 0;
                // The drop's reward string is a '_'-separated list of "id,count" entries. Example:
                // "1001,2_1002,5," gives "1001,2" and "1002,5", after the trailing comma on the
                // last entry is removed. Entries past five are not shown, and missing or empty
                // ones hide their slot.
                string[] res = itemDrop.GetRewardStr().Split('_');
                for (int i = 0; i < 5; i++)
                {
                    if (res.Length <= i)
                    {
                        _rewardObj[i].SetActive(false);
                        continue;
                    }

                    rewardStr = res[i];
                    if (string.IsNullOrEmpty(rewardStr))
                    {
                        _rewardObj[i].SetActive(false);
                        continue;
                    }

                    star = rewardStr.LastIndexOf(',');
                    if (star == rewardStr.Length - 1)
                    {
                        rewardStr = rewardStr.Remove(star, 1);
                    }
                    string[] rewards = rewardStr.Split(',');
                    _rewardObj[i].SetActive(true);

                    IconLoader.Instance.loadIcon(TableManager.getItemIcon(System.Convert.ToUInt32(rewards[0])), _rewardTexture[i]);
                    _rewardFrame[i].color = PlayerData.instance.equipMgr.getEquipColorByItemID(System.Convert.ToInt32(rewards[0]));
                    ItemRow tempitem = TableManager.GetItem<ItemTable, ItemRow>(System.Convert.ToUInt32(rewards[0]));
                    _rewardPuzzleIcon[i].SetActive(tempitem.IsChip((uint)ItemRow.TYPE2.CHIP_BEGIN));
                    if (tempitem.IsChip((uint)ItemRow.TYPE2.CHIP_BEGIN))
                    {
                        _rewardPuzzleFrame[i].color = PlayerData.instance.equipMgr.getEquipColorByItemID(System.Convert.ToInt32(rewards[0]));
                    }
                    _rewardCount[i].text = string.Format("x{0}", rewards[1]);
                }
            }
        }
    }
    //一個宝箱アイテム情報
    public class UIItemInfo : WndBase
    {
        /// <summary>
        /// Item detail popup. _itemgb is a hidden template that SetItem clones once per reward
        /// entry. _listItem and _listItemID hold the clones and their item IDs, and both are
        /// emptied only when the window hides.
        /// </summary>
        private GameObject _itemgb = null;
        private GameObject _bgObj = null;
        private GameObject _btnCancel = null;
        private UILabel _labeldes = null;
        private UILabel _title = null;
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
            // The template is hidden as soon as it is found; SetItem shows it only while cloning
            // and hides it again afterwards.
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
            // Called with item ID "0" before any item is set. When that ID has no item row, the
            // description is left empty.
            SetDescription("0");
        }
        protected override void V_postVisible(bool isVisible)
        {
            // Hiding destroys every cloned item and clears both lists, so the next SetItem starts
            // from an empty list.
            if (!isVisible)
            {
                for (int i = 0; i < _listItem.Count; i++)
                {
                    UnityEngine.Object.Destroy(_listItem[i]);
                }
                _listItem.Clear();
                _listItemID.Clear();
            }
            else
            {
                UITweener tween = _panelTransform.GetComponentInChildren<UITweener>();
                tween.ResetToBeginning();
                tween.PlayForward();
            }
        }
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool Handled = false;

            if (e.eventType == NguiEventType.onClick)
            {
                // Clicking a cloned item shows that item's description. Any click or press is
                // reported as handled, and the cancel button or the background closes the window.
                if (e.fromGameObj.Equals(_btnCancel))
                {
                    visible = false;
                }
                else
                {
                    for (int i = 0; i < _listItem.Count; i++)
                    {
                        if (e.fromGameObj.Equals(_listItem[i]))
                        {
                            SetDescription(_listItemID[i]);
                        }
                    }
                }
                Handled = true;
            }
            else if (e.eventType == NguiEventType.onPress)
            {
                if (e.fromGameObj.Equals(_bgObj))
                {
                    visible = false;
                }
                Handled = true;
            }
            return Handled;
        }

        /// <summary>
        /// Shows the help text for itemID, with each literal backslash-n in the table text turned
        /// into a real line break. The Selected marker is lit on the matching clone only when more
        /// than one clone exists. The title comes from the item name table.
        /// </summary>
        private void SetDescription(string itemID)
        {
            string context = string.Empty;
            ItemRow item = TableManager.GetItem<ItemTable, ItemRow>(uint.Parse(itemID));
            if (item != null)
            {
                context = TableManager.getItemHelp((uint)item.id);
            }

            _labeldes.text = context.Replace("\\n", "\n");

            for (int i = 0; i < _listItem.Count; i++)
            {
                _listItem[i].transform.Find("Sprite_Selected").gameObject.SetActive(_listItem.Count > 1 && _listItemID[i].Equals(itemID));
            }
            _title.text = TableManager.getItemName(uint.Parse(itemID));
        }

        /// <summary>
        /// Takes "itemID,count", with an optional trailing comma. An ITEM_DROP item expands to its
        /// drop row's '_'-separated reward entries; any other item is split on '_' as given. One
        /// clone is made per entry.
        /// </summary>
        public void SetItem(string itemInfo)
        {
            if (string.IsNullOrEmpty(itemInfo))
            {
                return;
            }
            int star = itemInfo.LastIndexOf(',');
            if (star == itemInfo.Length - 1)
            {
                itemInfo = itemInfo.Remove(star, 1);
            }
            if (string.IsNullOrEmpty(itemInfo))
            {
                return;
            }
            _itemgb.SetActive(true);
            int gameItemID = System.Convert.ToInt32(itemInfo.Split(',')[0]);
            ItemRow item = TableManager.GetItem<ItemTable, ItemRow>((uint)gameItemID);
            string[] args;
            string[] items = null;
            if (item.type1 == (int)ItemRow.TYPE1.ITEM_DROP)
            {
                DropItemRow itemDrop = TableManager.GetItem<DropItemTable, DropItemRow>((uint)item.param1);
                args = itemDrop.GetRewardStr().Split('_');
            }
            else
            {
                args = itemInfo.Split('_');
            }
            _listItem.AddRange(ToolsHelp.CloneGameObject(_itemgb, args.Length));

            for (int i = 0; i < _listItem.Count; i++)
            {
                // Each entry is split into [id, count]. An entry whose ID has no item row is
                // skipped without adding an ID, so only drawn clones get a matching _listItemID
                // entry.
                items = ToolsHelp.StringToStrArry(args[i]);
                ItemRow tempitemrow = TableManager.GetItem<ItemTable, ItemRow>(uint.Parse(items[0]));
                if (tempitemrow == null)
                {
                    continue;
                }
                Transform _subTransform = _listItem[i].transform;
                _subTransform.Find("Label_count").GetComponent<UILabel>().text = "x" + items[1];
                _subTransform.Find("Sprite_Selected").gameObject.SetActive(false);
                _subTransform.Find("Puzzle").gameObject.SetActive(tempitemrow.IsChip((uint)ItemRow.TYPE2.CHIP_BEGIN));
                if (tempitemrow.IsChip((uint)ItemRow.TYPE2.CHIP_BEGIN))
                {
                    _subTransform.Find("Puzzle/Sprite (puzzle)").GetComponent<UISprite>().color = PlayerData.instance.equipMgr.getEquipColorByItemID(tempitemrow.id);
                }
                _subTransform.Find("Sprite_star").gameObject.SetActive(true);
                _subTransform.Find("Sprite_star").GetComponent<UISprite>().spriteName = string.Format("star{0}", tempitemrow.iStarNumber);
                IconLoader.Instance.loadIcon(TableManager.getItemIcon((uint)tempitemrow.id), _listItem[i].transform.Find("Icon").GetComponent<UITexture>());
                _subTransform.Find("Sprite (Shared_playerframe)").GetComponent<UISprite>().color = PlayerData.instance.equipMgr.getEquipColorByItemID(tempitemrow.id);

                // A ForwardEvents addon is added once per clone, with clicks enabled and this
                // panel as target, so clicks on clones reach V_OnNguiWndEvent.
                if (_listItem[i].GetComponent<UjAddon_ForwardEvents>() == null)
                {
                    UjAddon_ForwardEvents ufe = _listItem[i].AddComponent<UjAddon_ForwardEvents>();
                    ufe.panelGameobj = _panelGameObj;
                    ufe.onClick = true;
                }
                _listItemID.Add(items[0]);
            }

            // The first entry's description is shown by default, and the template is hidden again
            // so only the clones remain.
            SetDescription(_listItemID[0]);
            _itemgb.SetActive(false);
        }
    }
}
