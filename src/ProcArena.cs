/*
 * Runs the arena screen. V_Proc_Create builds three windows; V_Create_End then watches seven
 * server replies and the CP values, and asks for the arena info. Every arena reply refreshes
 * UIArenaIndex from PlayerData.instance.arenaMgr, which shows either the rival list or the fight
 * panel depending on arenaState. Clicks in the windows call back into lockRival, enterArena and
 * forfeit; each shows the waiting mark and sends a request, and a later reply hides the mark.
 * Match state lives in ArenaManager; the windows hold only the pids and history keys they are
 * showing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mars;
using EldaTor;

/// <summary>
/// The arena: my record, point and CP; the rivals of UpdateArenaInfoReply. Challenging a rival
/// (or taking revenge from the history) locks the arena on that rival; the rival's three teams
/// (sun, star, moon) are then fought one by one, each fight starting from EnterArenaReply. Two
/// wins or two losses decide the match (TotalCompleteArenaReply); forfeiting or a forced reset
/// frees the arena again.
/// </summary>
public class ProcArena : ProcBase
{
    //! The sun, star and moon teams are the player's decks 2, 3 and 4 in the fights.
    private const int PROPERTY_DECK_OFFSET = 2;
    //! Arena fights are staged in the sub-zones of the PVP entrance zone.
    private const int PVP_ENTRANCE_ZONE_ID = 900000;

    private UIArenaBG _uiArenaBG;
    private UIArenaIndex _uiArenaIndex;
    private UIArenaHistory _uiArenaHistory;

    protected override void V_Proc_Create()
    {
        // The three windows are added while bEnableAddWnd is true, and it is set back to false
        // once they are all registered.
        bEnableAddWnd = true;

        _uiArenaBG = new UIArenaBG(this);
        AddWnd(DefWndNameID.UI_ARENA_BG, _uiArenaBG);

        _uiArenaIndex = new UIArenaIndex(this);
        AddWnd(DefWndNameID.UI_ARENA_INDEX, _uiArenaIndex);

        _uiArenaHistory = new UIArenaHistory(this);
        AddWnd(DefWndNameID.UI_HISTORY, _uiArenaHistory);

        bEnableAddWnd = false;
    }

    protected override void V_Create_End()
    {
        // The history window stays hidden until the history button is clicked.
        _uiArenaBG.visible = true;
        _uiArenaIndex.visible = true;
        _uiArenaHistory.visible = false;

        // Each of these replies arrives in V_onNetReplySubjectNotify as its eSubjectKind.
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_ARENA_INFO_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_LOCK_ARENA_STATE_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_DETAIL_DECK_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_ENTER_ARENA_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_FORFEIT_ARENA_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_FORCE_RESET_ARENA_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_TOTAL_COMPLETE_ARENA_REPLY).observer);

        // PlayerData setters raise these two events when cp or cpLimit changes, so the CP labels
        // follow refills without a server round trip.
        PlayerData.instance.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_CP, localGameUpdater);
        PlayerData.instance.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_CP_MAX, localGameUpdater);

        MainBaseBehaviour.procMgr.showLoading(false);

        // A match decided by the fight just played shows its result on the way back.
        if (PlayerData.instance.arenaMgr.resultType >= ArenaResultType.EVEN)
        {
            // showResult resets resultType to STANDBY, so a decided match is shown once, here or
            // on the TotalCompleteArenaReply, not on every later visit.
            _uiArenaIndex.showResult();
        }

        // The info reply hides the waiting mark shown here and refreshes the index window.
        requestUpdate();
    }

    protected override void V_Proc_Destroy()
    {
        _uiArenaBG = null;
        _uiArenaIndex = null;
        _uiArenaHistory = null;
        // The two Unregister calls matter: _uiArenaIndex is already null at this point, so a CP
        // change reaching localGameUpdater afterwards would throw.
        ObserverLinker_Destroy();
        PlayerData.instance.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_CP, localGameUpdater);
        PlayerData.instance.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_CP_MAX, localGameUpdater);
    }

    private void localGameUpdater(eGameDataUpdate eventName, ArrayList args)
    {
        // The event name and args are ignored; both events only redraw the CP labels.
        _uiArenaIndex.updateCpInfo();
    }

    protected override void V_onNetReplySubjectNotify(Subject suject, eSubjectKind notifyKind, ArrayList args)
    {
        ArenaManager arenaMgr = PlayerData.instance.arenaMgr;
        switch (notifyKind)
        {
            case eSubjectKind.ON_UPDATE_ARENA_INFO_REPLY:
            case eSubjectKind.ON_LOCK_ARENA_REPLY:
                // Both replies end the waiting mark shown by requestUpdate or lockRival.
                MainBaseBehaviour.procMgr.showWaiting(false);
                _uiArenaIndex.refresh();
                // The locked rival's teams are asked for once.
                if (arenaMgr.arenaState == ArenaStateType.CHALLENGE)
                {
                    // No request is sent when the manager has no ArenaDeck for the pid, or when
                    // its teams are already filled. The DetailDeckReply then refreshes the window
                    // so the member cards appear.
                    ArenaDeck deck = arenaMgr.GetDetailDeck(arenaMgr.selectedPid);
                    if (deck != null && !deck.dataFilled)
                    {
                        NetRequest.instance.requestDetailDeck(arenaMgr.selectedPid);
                    }
                }
                break;
            case eSubjectKind.ON_DETAIL_DECK_REPLY:
                _uiArenaIndex.refresh();
                break;
            case eSubjectKind.ON_ENTER_ARENA_REPLY:
                // By this point enterArena has already set ingameDeckIndex, which the PVP fight
                // started here relies on.
                MainBaseBehaviour.procMgr.showWaiting(false);
                MainBaseBehaviour.procMgr.startPVP(isArena: true);
                break;
            case eSubjectKind.ON_FORFEIT_ARENA_REPLY:
            case eSubjectKind.ON_FORCE_RESET_ARENA_REPLY:
                // A forfeit or reset changes arenaState on the server. The info is fetched again
                // so the window drops back to the rival list.
                requestUpdate();
                break;
            case eSubjectKind.ON_TOTAL_COMPLETE_ARENA_REPLY:
                // The result is shown before the new info arrives; showResult reads resultType and
                // resultPoint, which the reply has already set.
                _uiArenaIndex.showResult();
                requestUpdate();
                break;
        }
    }

    private void requestUpdate()
    {
        MainBaseBehaviour.procMgr.showWaiting(true);
        NetRequest.instance.requestUpdateArena();
    }

    //! CP ran short (ErrorCode): the CP refill window.
    public void showAdd()
    {
        // Hides any waiting mark first, then opens the player-info refill window on its CP page.
        MainBaseBehaviour.procMgr.showWaiting(false);
        ProcPlayerInfo procPlayerInfo = MainBaseBehaviour.procMgr.GetRegularProc(eProcID.PlayerInfo) as ProcPlayerInfo;
        procPlayerInfo.showAdd(true, ProcPlayerInfo.ADD_TYPE_CP);
    }

    //! Locks the arena on a rival: ArenaStateType.CHALLENGE from the list, REVENGE from the history.
    private void lockRival(int arenaState, string pid)
    {
        MainBaseBehaviour.procMgr.showWaiting(true);
        // The ON_LOCK_ARENA_REPLY refreshes the window; in CHALLENGE it also asks for the rival's
        // team details.
        NetRequest.instance.requestLockArenaState(arenaState, pid);
    }

    //! Fights the locked rival's team of property 0 (sun), 1 (star) or 2 (moon).
    private void enterArena(int property)
    {
        ArenaManager arenaMgr = PlayerData.instance.arenaMgr;
        // For example, property 1 (star) fights with deck index 3.
        arenaMgr.ingameDeckIndex = property + PROPERTY_DECK_OFFSET;

        List<int> fromList = TableManager.dictZone2SubZone[PVP_ENTRANCE_ZONE_ID];
        // Random.Range with int bounds excludes the upper bound, so any index from 0 to Count - 1
        // can be picked.
        int zoneID = fromList[UnityEngine.Random.Range(0, fromList.Count)];
        MainBaseBehaviour.procMgr.showWaiting(true);
        // The request carries the random sub-zone, the locked rival, whether this is a challenge
        // or a revenge, and which team is fought.
        NetRequest.instance.requestEnterArena(zoneID, arenaMgr.selectedPid, arenaMgr.arenaState, property);
    }

    private void forfeit()
    {
        MainBaseBehaviour.procMgr.showWaiting(true);
        NetRequest.instance.requestForfeitArena();
    }

    //! The rival the arena is locked on, from the rival list or, for revenge, the history.
    private ArenaData getLockedRival()
    {
        ArenaManager arenaMgr = PlayerData.instance.arenaMgr;
        // A revenge rival is looked up in the history by pid; a challenge uses the manager's
        // current arena data.
        return arenaMgr.arenaState == ArenaStateType.REVENGE ? arenaMgr.getRevengeDataByPID(arenaMgr.selectedPid) : arenaMgr.getCurArenaData();
    }

    //! A card showing a hero by its table ID and level; no such hero hides it.
    private static void SetLeaderCard(HeroListItem item, int heroID, int level)
    {
        GoodGuyRow gg = TableManager.GetItem<GoodGuyTable, GoodGuyRow>((uint)heroID);
        // The hero row gives the model row. If either is missing the card is hidden and left as it
        // was.
        ModelRow mdl = gg != null ? TableManager.GetItem<ModelTable, ModelRow>((uint)gg.modelID) : null;
        item.gameObject.SetActive(mdl != null);
        if (mdl == null)
        {
            return;
        }
        item.levelLabel.text = level.ToString();
        // For example, starNumber 5 gives the sprite "star5", and classID 2 gives "profession_2".
        item.starBG.spriteName = "star" + gg.starNumber;
        item.jobSprite.spriteName = "profession_" + gg.classID;
        item.iconProperty.enabled = false;
        // An upgradeCount of 3 shows "+2"; a count of 0 or 1 shows nothing.
        item.upgradeLabel.text = gg.upgradeCount <= 1 ? string.Empty : "+" + (gg.upgradeCount - 1);
        item.uIDLabel.text = string.Empty;
        IconLoader.Instance.loadIcon(mdl.faceIcon, item.icon);
    }

    private class UIArenaBG : WndBase
    {
        public UIArenaBG(ProcBase proc) : base(proc)
        {
            _prefabName = "UIArena_bg";
            _pixelPerfect = false;
        }
    }

    private class UIArenaIndex : WndBase
    {
        /// <summary>
        /// There are four rival slots in the list, and three rival teams (sun, star, moon) in the
        /// fight panel, each with four member cards.
        /// </summary>
        private const int RIVAL_COUNT = 4;
        private const int PROPERTY_COUNT = 3;

        private ProcArena _procArena;
        private UILabel _nameLabel, _titleLabel, _recordLabel, _comboLabel, _pointLabel, _rankingLabel;
        private UILabel _curCpLabel, _maxCpLabel;
        private GameObject _addCpBtn, _historyBtn;

        private GameObject _rivalObj;
        private GameObject[] _rivalBtn = new GameObject[RIVAL_COUNT];
        private HeroListItem[] _rivalCard = new HeroListItem[RIVAL_COUNT];
        private UILabel[] _rivalNameLabel = new UILabel[RIVAL_COUNT];
        private UILabel[] _rivalPointLabel = new UILabel[RIVAL_COUNT];
        /// <summary>
        /// Filled by updateRivals; index i is the pid shown in rival slot i, and the challenge
        /// button of slot i locks that pid.
        /// </summary>
        private List<string> _rivalPids = new List<string>();

        private GameObject _fightObj, _forfeitBtn;
        private UILabel _fightNameLabel;
        private GameObject[] _fightBtn = new GameObject[PROPERTY_COUNT];
        private HeroListItem[] _fightCard = new HeroListItem[PROPERTY_COUNT];
        private HeroListItem[,] _memberCard = new HeroListItem[PROPERTY_COUNT, 4];
        private UILabel[] _fightResultLabel = new UILabel[PROPERTY_COUNT];

        private GameObject _resultObj;
        private UILabel _resultLabel;

        public UIArenaIndex(ProcBase proc) : base(proc)
        {
            _prefabName = "UIArena_Index";
            _pixelPerfect = false;
            _procArena = proc as ProcArena;
        }

        protected override void V_Create()
        {
            _nameLabel = _panelTransform.Find("Myinfo/Label_name").GetComponent<UILabel>();
            _titleLabel = _panelTransform.Find("Myinfo/Label_Title").GetComponent<UILabel>();
            _recordLabel = _panelTransform.Find("Myinfo/Label_Rank").GetComponent<UILabel>();
            _comboLabel = _panelTransform.Find("Myinfo/Label_Combo").GetComponent<UILabel>();
            _pointLabel = _panelTransform.Find("Point/Label_now").GetComponent<UILabel>();
            _rankingLabel = _panelTransform.Find("Point/Label_rank").GetComponent<UILabel>();
            _addCpBtn = _panelTransform.Find("CP/CP_Plus").gameObject;
            _curCpLabel = _panelTransform.Find("CP/CPLabel").GetComponent<UILabel>();
            _maxCpLabel = _panelTransform.Find("CP/CPLabel_Max").GetComponent<UILabel>();
            _historyBtn = _panelTransform.Find("Button_History").gameObject;

            _rivalObj = _panelTransform.Find("Rival").gameObject;
            for (int i = 0; i < RIVAL_COUNT; i++)
            {
                Transform rival = _panelTransform.Find("Rival/Enemyinfo_" + (i + 1));
                _rivalBtn[i] = rival.Find("Button_Challenge").gameObject;
                _rivalCard[i] = rival.Find("HeroView").GetComponent<HeroListItem>();
                _rivalNameLabel[i] = rival.Find("Label_Name").GetComponent<UILabel>();
                _rivalPointLabel[i] = rival.Find("Label_Point").GetComponent<UILabel>();
            }

            _fightObj = _panelTransform.Find("Fight").gameObject;
            _forfeitBtn = _panelTransform.Find("Fight/Button_Forfeit").gameObject;
            _fightNameLabel = _panelTransform.Find("Fight/Label_Name").GetComponent<UILabel>();
            for (int i = 0; i < PROPERTY_COUNT; i++)
            {
                Transform property = _panelTransform.Find("Fight/Property_" + (i + 1));
                _fightBtn[i] = property.Find("Button_Fight").gameObject;
                _fightCard[i] = property.Find("HeroView").GetComponent<HeroListItem>();
                _fightResultLabel[i] = property.Find("Label_Result").GetComponent<UILabel>();
                for (int j = 0; j < 4; j++)
                {
                    _memberCard[i, j] = property.Find("Member_" + (j + 1)).GetComponent<HeroListItem>();
                }
            }

            _resultObj = _panelTransform.Find("Result").gameObject;
            _resultLabel = _panelTransform.Find("Result/Label_point").GetComponent<UILabel>();
            // The result panel stays hidden until showResult.
            _resultObj.SetActive(false);

            // Fills the labels from whatever arenaMgr already holds, before the first info reply
            // arrives.
            refresh();
        }

        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            if (e.eventType != NguiEventType.onClick || e.fromGameObj == null)
            {
                // Only clicks are handled; every other event is reported as not handled.
                return false;
            }

            if (e.fromGameObj.Equals(_addCpBtn))
            {
                _procArena.showAdd();
            }
            else if (e.fromGameObj.Equals(_historyBtn))
            {
                _procArena._uiArenaHistory.visible = true;
            }
            else if (e.fromGameObj.Equals(_forfeitBtn))
            {
                _procArena.forfeit();
            }
            else if (_resultObj.activeSelf && e.fromGameObj.transform.IsChildOf(_resultObj.transform))
            {
                _resultObj.SetActive(false);
            }
            else
            {
                for (int i = 0; i < RIVAL_COUNT; i++)
                {
                    // The Count check skips slots that have no rival behind them.
                    if (e.fromGameObj.Equals(_rivalBtn[i]) && i < _rivalPids.Count)
                    {
                        _procArena.lockRival(ArenaStateType.CHALLENGE, _rivalPids[i]);
                    }
                }
                for (int i = 0; i < PROPERTY_COUNT; i++)
                {
                    if (e.fromGameObj.Equals(_fightBtn[i]))
                    {
                        _procArena.enterArena(i);
                    }
                }
            }
            // Any click that gets this far counts as handled, even one that matched no button.
            return true;
        }

        public void refresh()
        {
            // A net reply can call refresh before V_Create has found the labels. In that case
            // nothing is drawn here, because V_Create calls refresh itself once the labels exist.
            if (_nameLabel == null)
            {
                return;
            }

            ArenaManager arenaMgr = PlayerData.instance.arenaMgr;
            // The level is drawn in green using NGUI color tags; [-] ends the color.
            _nameLabel.text = string.Format("{0}[00CC00]({1})[-]", PlayerData.instance.nickname, string.Format(TableManager.GetString(1002), PlayerData.instance.level));
            _recordLabel.text = string.Format(TableManager.GetString(445), arenaMgr.winCount, arenaMgr.loseCount);
            _comboLabel.text = string.Format(TableManager.GetString(447), arenaMgr.combo);
            _pointLabel.text = string.Format(TableManager.GetString(451), arenaMgr.point);
            _titleLabel.text = TableManager.getRankName((uint)arenaMgr.rank);
            int myOrder = PlayerData.instance.rankingMgr.getMyOrder(RankingType.ARENA_POINT);
            // An order of 0 means the player is not on the arena-point board, which shows string
            // 497; an order of 12 fills string 418 with 12.
            _rankingLabel.text = myOrder <= 0 ? TableManager.GetString(497) : string.Format(TableManager.GetString(418), myOrder);
            updateCpInfo();

            // CHALLENGE and REVENGE both count as locked: the rival list is hidden and the fight
            // panel shown.
            bool isLocked = (arenaMgr.arenaState != ArenaStateType.NORMAL);
            _rivalObj.SetActive(!isLocked);
            _fightObj.SetActive(isLocked);
            if (isLocked)
            {
                updateFight();
            }
            else
            {
                updateRivals();
            }
        }

        public void updateCpInfo()
        {
            if (_curCpLabel == null)
            {
                return;
            }
            _curCpLabel.text = PlayerData.instance.cp.ToString();
            // For example, cp 3 and cpLimit 5 show "3" and " / 5".
            _maxCpLabel.text = " / " + PlayerData.instance.cpLimit;
        }

        private void updateRivals()
        {
            // The pid list is replaced on every refresh, so the slots follow the latest
            // UpdateArenaInfoReply.
            _rivalPids = PlayerData.instance.arenaMgr.getArenaPids();
            for (int i = 0; i < RIVAL_COUNT; i++)
            {
                ArenaData rival = i < _rivalPids.Count ? PlayerData.instance.arenaMgr.getArenaData(_rivalPids[i]) : null;
                // The whole slot (the parent of the challenge button) is hidden when there is no
                // rival for it.
                _rivalBtn[i].transform.parent.gameObject.SetActive(rival != null);
                if (rival == null)
                {
                    continue;
                }
                _rivalNameLabel[i].text = rival.nickname + "[00CC00](Lv." + rival.level + ")[-]";
                _rivalPointLabel[i].text = string.Format(TableManager.GetString(446), rival.point);
                SetLeaderCard(_rivalCard[i], rival.allLeaderID, rival.allLeaderLv);
            }
        }

        private void updateFight()
        {
            ArenaManager arenaMgr = PlayerData.instance.arenaMgr;
            ArenaData rival = _procArena.getLockedRival();
            _fightNameLabel.text = rival == null ? string.Empty : rival.nickname + "[00CC00](Lv." + rival.level + ")[-]";

            // Index 0, 1 and 2 are sun, star and moon, the same property order as _fightBtn and
            // enterArena.
            int[] results = { arenaMgr.sunResult, arenaMgr.starResult, arenaMgr.moonResult };
            // The rival's whole teams come with DetailDeckReply (challenges only).
            ArenaDeck deck = (arenaMgr.arenaState == ArenaStateType.CHALLENGE) ? arenaMgr.GetDetailDeck(arenaMgr.selectedPid) : null;
            for (int i = 0; i < PROPERTY_COUNT; i++)
            {
                if (rival != null)
                {
                    int[] leaderIDs = { rival.sunLeaderID, rival.starLeaderID, rival.moonLeaderID };
                    int[] leaderLvs = { rival.sunLeaderLv, rival.starLeaderLv, rival.moonLeaderLv };
                    // When the locked rival cannot be found, the leader cards are not touched and
                    // keep what they last showed.
                    SetLeaderCard(_fightCard[i], leaderIDs[i], leaderLvs[i]);
                }
                for (int j = 0; j < 4; j++)
                {
                    bool hasMember = (deck != null && deck.dataFilled);
                    _memberCard[i, j].gameObject.SetActive(hasMember);
                    if (hasMember)
                    {
                        // Picks the team arrays that match i; member j uses entry j of both the ID
                        // and the level array.
                        int[] deckIDs = i == 0 ? deck.sunDeckID : i == 1 ? deck.starDeckID : deck.moonDeckID;
                        int[] deckLvs = i == 0 ? deck.sunDeckLv : i == 1 ? deck.starDeckLv : deck.moonDeckLv;
                        SetLeaderCard(_memberCard[i, j], deckIDs[j], deckLvs[j]);
                    }
                }
                // A team already won or lost is not fought again.
                bool isDone = (results[i] == ArenaResultType.WIN || results[i] == ArenaResultType.LOSE);
                // A result other than WIN or LOSE leaves the fight button shown and the result
                // label blank.
                _fightBtn[i].SetActive(!isDone);
                _fightResultLabel[i].text = results[i] == ArenaResultType.WIN ? "WIN" : results[i] == ArenaResultType.LOSE ? "LOSE" : string.Empty;
            }
        }

        //! The match just decided: won, lost or even, and the points it brought.
        public void showResult()
        {
            ArenaManager arenaMgr = PlayerData.instance.arenaMgr;
            int resultType = arenaMgr.resultType;
            // Any value other than WIN or LOSE is shown as EVEN.
            string result = resultType == ArenaResultType.WIN ? "WIN" : resultType == ArenaResultType.LOSE ? "LOSE" : "EVEN";
            // For example, resultPoint 15 gives "WIN +15", -10 gives "LOSE -10", and 0 gives "+0".
            _resultLabel.text = string.Format("{0} {1}{2}", result, arenaMgr.resultPoint >= 0 ? "+" : string.Empty, arenaMgr.resultPoint);
            _resultObj.SetActive(true);
            // Clears the decided result once it has been shown.
            arenaMgr.resultType = ArenaResultType.STANDBY;
        }
    }

    /// <summary>
    /// The arena fights of LoadArenaListReply, newest first: the other side, who won and the
    /// score; a fight open for revenge has a revenge button.
    /// </summary>
    private class UIArenaHistory : WndBase
    {
        private ProcArena _procArena;
        private UjScrollView _historyView;
        private GameObject _closeBtn;
        /// <summary>
        /// The arenaHistory keys in the order the list shows them; index i of the scroll view is
        /// key i.
        /// </summary>
        private List<string> _keys = new List<string>();

        public UIArenaHistory(ProcBase proc) : base(proc)
        {
            _prefabName = "UIHistory";
            _pixelPerfect = false;
            _procArena = proc as ProcArena;
        }

        protected override void V_Create()
        {
            _closeBtn = _panelTransform.Find("Button_cancel").gameObject;
            _historyView = _panelTransform.Find("SV_History").GetComponent<UjScrollView>();
            // The scroll view builds its rows from the "Item_History" template under the view.
            _historyView.InitLink(_historyView.gameObject, "Item_History");
            _historyView.Reposition();
        }

        protected override void V_postVisible(bool isVisible)
        {
            if (isVisible)
            {
                // The key list is rebuilt each time the window opens, so history that arrived
                // while it was hidden shows up on the next open.
                _keys = new List<string>(PlayerData.instance.arenaMgr.arenaHistory.Keys);
                // The sort is descending and ordinal, comparing character by character, so "99"
                // comes before "100".
                _keys.Sort((x, y) => string.CompareOrdinal(y, x));
                _historyView.SetContent(_keys.Count, setItem);
            }
        }

        private void setItem(Transform item, int index)
        {
            // The scroll view can ask for more rows than there are keys; the extra rows are
            // hidden.
            if (index >= _keys.Count)
            {
                item.gameObject.SetActive(false);
                return;
            }
            item.gameObject.SetActive(true);

            // Entry 0 of a record holds the fight (winner pid, score, revenge flag); entry 1 holds
            // the other side's nickname and level.
            List<Dictionary<string, string>> record = PlayerData.instance.arenaMgr.arenaHistory[_keys[index]];
            // The fight counts as a win when the winner pid is the player's own pid.
            bool isWin = record[0][ArenaHistoryKey.Winner] == PlayerData.instance.pid;
            item.Find("Label_Name").GetComponent<UILabel>().text = record[1][ArenaHistoryKey.Nickname] + "[00CC00](Lv." + record[1][ArenaHistoryKey.Level] + ")[-]";
            item.Find("Label_Result").GetComponent<UILabel>().text = (isWin ? "WIN " : "LOSE ") + record[0][ArenaHistoryKey.Score];

            GameObject revengeBtn = item.Find("Button_Revenge").gameObject;
            // The revenge flag is stored as text, so it is compared with REVENGE's number written
            // as a string.
            revengeBtn.SetActive(record[0][ArenaHistoryKey.Revenge] == ArenaStateType.REVENGE.ToString());
            KeyDataScript keyData = revengeBtn.GetComponent<KeyDataScript>();
            // Rows are reused, so the KeyDataScript is added once per row, and its key is
            // rewritten each time the row is filled.
            if (keyData == null)
            {
                keyData = revengeBtn.AddComponent<KeyDataScript>();
            }
            // The key ties a later click on this button to the history entry the row now shows.
            keyData.stringKey = _keys[index];
        }

        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            if (e.eventType != NguiEventType.onClick || e.fromGameObj == null)
            {
                return false;
            }

            if (e.fromGameObj.Equals(_closeBtn))
            {
                visible = false;
                return true;
            }

            KeyDataScript keyData = e.fromGameObj.GetComponent<KeyDataScript>();
            // The clicked button's history key gives the revenge data; a click on an object with
            // no key, or a key with no revenge data, is not handled.
            ArenaData revengeData = keyData != null ? PlayerData.instance.arenaMgr.getRevengeData(keyData.stringKey) : null;
            if (revengeData != null)
            {
                visible = false;
                // The history window closes first, so the index window's fight panel shows once
                // the lock reply refreshes it.
                _procArena.lockRival(ArenaStateType.REVENGE, revengeData.pid);
                return true;
            }
            return false;
        }
    }
}
