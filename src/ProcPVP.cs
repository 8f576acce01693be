/*
 * Runs the PVP screen as a process that owns five windows: a background, an index page with the
 * player's record, deck and battle tickets, a fight page listing three rival players, a return
 * button and a rules popup. The index and fight pages are swapped by switchPage, and the return
 * button is shown together with the fight page. Server replies arrive through observers attached
 * after creation and are routed in V_onNetReplySubjectNotify. There they refresh the rival list,
 * start a fight, open the ranking process or show ranking rewards. Ticket changes come through the
 * player data updater, which feeds the cooldown value the index page draws. A one-shot invoke
 * registered at creation shows any pending point bonus once and then unregisters itself.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Mars;
using EldaTor;
using UnityEngine;

/// <summary>
/// 1.左邊為我的資訊, 提供PVP衝刺排行玩法總類列表的按鈕, 以及pvp戰鬥中會使用到的編隊資訊
/// 2.中間是衝刺PVP排行榜相關計分與獎勵訊息
/// </summary>
public class ProcPVP : ProcBase
{
    /// <summary>
    /// The window fields are created in V_Proc_Create and set to null in V_Proc_Destroy, so
    /// handlers can only use them between those two calls.
    /// </summary>
    private UIPVPBG _uiPVPBG;
    private UIPVPIndex _uiPVPIndex;
    private UIPVPFight _uiPVPFight;
    private UIPVPReturn _uiPVPReturn;
    private UIRuleTip _uiRuleTip;
    /// <summary>
    /// Ticket cooldown copied from bpCDTime on each ON_UPDATE_BP_TIME event; the index page formats
    /// it with convertTimeToStr while tickets are below the limit.
    /// </summary>
    public int _bpTime;

    /// <summary>
    /// Creates the five windows and registers each under its window ID, with bEnableAddWnd set only
    /// for the span of these AddWnd calls. The return button window is registered under the
    /// UI_FAKE_RETURN ID.
    /// </summary>
    protected override void V_Proc_Create()
    {
        bEnableAddWnd = true;

        _uiPVPBG = new UIPVPBG(this);
        AddWnd(DefWndNameID.UI_PVPBG, _uiPVPBG);

        _uiPVPIndex = new UIPVPIndex(this);
        AddWnd(DefWndNameID.UI_PVP_INDEX, _uiPVPIndex);

        _uiPVPFight = new UIPVPFight(this);
        AddWnd(DefWndNameID.UI_PVP_FIGHT, _uiPVPFight);

        _uiPVPReturn = new UIPVPReturn(this);
        AddWnd(DefWndNameID.UI_FAKE_RETURN, _uiPVPReturn);

        _uiRuleTip = new UIRuleTip(this);
        AddWnd(DefWndNameID.UI_RULE_TIP, _uiRuleTip);

        bEnableAddWnd = false;
    }

    /// <summary>
    /// Shows the background and index page and hides the fight page, return button and rules popup.
    /// It then attaches observers for six reply commands, registers for three ticket events and
    /// hides the loading screen. Last, it schedules invoke_CheckBonus under the name "ProcPVP",
    /// which is the name V_Proc_Destroy and invoke_CheckBonus look up to unregister it.
    /// </summary>
    protected override void V_Create_End()
    {
        _uiPVPBG.visible = true;
        _uiPVPIndex.visible = true;
        _uiPVPFight.visible = false;
        _uiPVPReturn.visible = false;
        _uiRuleTip.visible = false;

        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_PVP_RIVAL_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_PVP_INFO_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_ENTER_PVP_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_RANKING_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_CLEAR_RANKING_BONUS_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_DATA_2_REPLY).observer);

        PlayerData.instance.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_BP, localGameUpdater);
        PlayerData.instance.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_BP_MAX, localGameUpdater);
        PlayerData.instance.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_BP_TIME, localGameUpdater);

        MainBaseBehaviour.procMgr.showLoading(false);
        Main.Instance.IkRegInvoke(new Mars.NetLibBehaviour.RegInvokeData("ProcPVP", 1, new Mars.NetLibBehaviour.IK_Func(this.invoke_CheckBonus)));
    }

    /// <summary>
    /// Undoes V_Create_End. Observers are dropped through ObserverLinker_Destroy, and the three
    /// updater registrations are removed with the same callback. The bonus invoke is unregistered
    /// only if it is still registered, since it removes itself after running.
    /// </summary>
    protected override void V_Proc_Destroy()
    {
        _uiPVPBG = null;
        _uiPVPIndex = null;
        _uiPVPFight = null;
        _uiPVPReturn = null;
        _uiRuleTip = null;
        ObserverLinker_Destroy();
        PlayerData.instance.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_BP, localGameUpdater);
        PlayerData.instance.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_BP_MAX, localGameUpdater);
        PlayerData.instance.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_BP_TIME, localGameUpdater);

        if (Main.Instance.IkContain("ProcPVP"))
            Main.Instance.IkUnRegInvoke("ProcPVP");
    }

    /// <summary>
    /// Redraws ticket info on ticket changes. A cooldown change first copies bpCDTime into _bpTime,
    /// because updateBpInfo reads the cached field rather than player data.
    /// </summary>
    private void localGameUpdater(eGameDataUpdate eventName, ArrayList args)
    {
        switch (eventName)
        {
            case eGameDataUpdate.ON_UPDATE_BP:
                _uiPVPIndex.updateBpInfo();
                break;
            case eGameDataUpdate.ON_UPDATE_BP_TIME:
                _bpTime = PlayerData.instance.bpCDTime;
                _uiPVPIndex.updateBpInfo();
                break;
        }
    }

    /// <summary>
    /// Routes server replies by subject kind. Waiting indicators raised by the index and fight
    /// buttons are lowered here when the matching reply arrives.
    /// </summary>
    protected override void V_onNetReplySubjectNotify(Mars.Subject suject, eSubjectKind notifyKind, ArrayList args)
    {
        switch (notifyKind)
        {
            // The info reply refreshes the fight page's pid snapshot and hides the loading screen.
            case eSubjectKind.ON_UPDATE_PVP_INFO_REPLY:
                _uiPVPFight.SetPVPPidList();
                MainBaseBehaviour.procMgr.showLoading(false);
                break;
            case eSubjectKind.ON_UPDATE_PVP_RIVAL_REPLY:
                // The rival reply also refreshes the snapshot that EnterPVP maps slot picks
                // through.
                _uiPVPFight.SetPVPPidList();
                // A list of fewer than three is not redrawn, as the redraw would ask for a new one again.
                if (_uiPVPFight.visible && PlayerData.instance.pvpMgr.getPVPPids().Count >= 3)
                    _uiPVPFight.updateEnemyInfo();
                break;
            // The enter reply lowers the waiting indicator raised in EnterPVP and starts the
            // battle.
            case eSubjectKind.ON_ENTER_PVP_REPLY:
                MainBaseBehaviour.procMgr.showWaiting(false);
                MainBaseBehaviour.procMgr.startPVP();
                break;
            // This reply follows the ranking button's update request; it opens the ranking process
            // and passes this process's ID in the argument list.
            case eSubjectKind.ON_UPDATE_RANKING_REPLY:
                MainBaseBehaviour.procMgr.showWaiting(false);
                MainBaseBehaviour.procMgr.switchToProc(eProcID.Ranking, new ArrayList { procID });
                break;
            // The claim reply refreshes the join button label, because the pending bonus that
            // label checks may now be gone. Args hold the ranking kind first. For kind 6, the kind
            // this screen uses throughout, they then hold the rank, the item IDs and the item
            // counts, which are shown in a reward window.
            case eSubjectKind.ON_CLEAR_RANKING_BONUS_REPLY:
                {
                    MainBaseBehaviour.procMgr.showWaiting(false);
                    _uiPVPIndex.updateJoinBtn();
                    int rankingKind = (int)args[0];
                    if (rankingKind == 6)
                    {
                        int rankIndex = (int)args[1];
                        List<int> itemIDs = (List<int>)args[2];
                        List<int> itemCounts = (List<int>)args[3];
                        string messageContent = string.Format(TableManager.GetString(500), rankIndex);
                        // The third argument is true when the general item count has reached
                        // itemLimit.
                        MainBaseBehaviour.procMgr.showRewardWnd2(itemIDs.ToArray(), itemCounts.ToArray(), PlayerData.instance.itemLimit <= PlayerData.instance.itemMgr.getGeneralItemCount(), messageContent);
                    }
                }
                break;
            // The index window may already be destroyed, so its state is checked before the player
            // data is refreshed.
            case eSubjectKind.ON_UPDATE_POINT:
                if (!GetWnd(DefWndNameID.UI_PVP_INDEX).beDestroyed)
                {
                    GetWndClass<UIPVPIndex>(DefWndNameID.UI_PVP_INDEX).refreshMyData();
                }
                break;
        }
    }

    /// <summary>
    /// Runs through the invoke registered in V_Create_End. A nonzero pointOfBonus means a bonus is
    /// pending, so a message is built from its points, item name and count. All three fields are
    /// then zeroed so the message is shown only once. Either way the invoke unregisters itself, so
    /// it runs at most once per registration.
    /// </summary>
    void invoke_CheckBonus(object arg)
    {
        if (PlayerData.instance.pvpMgr.pointOfBonus != 0)
        {
            // 轉出獎勵訊息
            MainBaseBehaviour.procMgr.showMsgBox(String.Empty, String.Format(TableManager.GetString(2004),
                PlayerData.instance.pvpMgr.pointOfBonus,
                TableManager.getItemName((uint)PlayerData.instance.pvpMgr.itemOfBonus),
                PlayerData.instance.pvpMgr.cntOfBonus));

            PlayerData.instance.pvpMgr.pointOfBonus = 0;
            PlayerData.instance.pvpMgr.itemOfBonus = 0;
            PlayerData.instance.pvpMgr.cntOfBonus = 0;
        }

        if (Main.Instance.IkContain("ProcPVP"))
            Main.Instance.IkUnRegInvoke("ProcPVP");
    }

    /// <summary>
    /// True shows the index page and hides the fight page and its return button; false does the
    /// reverse. The background and rules popup are left as they are.
    /// </summary>
    void switchPage(bool isIndex)
    {
        _uiPVPIndex.visible = isIndex;
        _uiPVPFight.visible = !isIndex;
        _uiPVPReturn.visible = !isIndex;
    }
    /// <summary>
    /// Fills one deck card from a character. When pc is null it hides every card part and shows the
    /// empty-slot label with string 489 instead. The ID label text is filled only in Develop mode
    /// and left empty otherwise.
    /// </summary>
    void SetCard(CardItem card, PC pc)
    {
        HeroListItem item = card.itemObj.GetComponent<HeroListItem>();
        UILabel noHeroLabel = card.itemObj.transform.Find("Label_none").GetComponent<UILabel>();

        item.uIDLabel.enabled = (gDefines.GameMode == gDefines.eGameMode.Develop);
        if (pc != null)
        {
            item.uIDLabel.enabled = true;
            item.levelLabel.enabled = true;
            item.iconProperty.enabled = true;
            item.starBG.enabled = true;
            item.icon.enabled = true;
            item.jobSprite.enabled = true;
            item.lvSprite.enabled = true;
            // The plus label shows upgradeCount minus one and appears only above 1: a count of 3
            // gives "+2", and a count of 1 leaves the label empty and disabled.
            item.upgradeLabel.enabled = pc.chaData.upgradeCount > 1;

            // Set Value
            if (gDefines.GameMode == gDefines.eGameMode.Develop) { item.uIDLabel.text = pc.UID.ToString(); }
            else { item.uIDLabel.text = string.Empty; }
            // Sprite names are built by appending the value, so starNumber 4 gives "star4"; the
            // atlas needs a sprite for every value that can occur.
            item.iconProperty.spriteName = "Property_" + pc.force;
            item.starBG.spriteName = "star" + pc.chaData.starNumber;
            item.jobSprite.spriteName = "profession_" + pc.chaData.classID;
            item.upgradeLabel.text = pc.chaData.upgradeCount <= 1 ? string.Empty : "+" + (pc.chaData.upgradeCount - 1);
            item.setLevel(pc);

            // Load Icon
            IconLoader.Instance.loadIcon(pc.faceIcon, item.icon);

            noHeroLabel.enabled = false;
        }
        else
        {
            item.uIDLabel.enabled = false;
            item.levelLabel.enabled = false;
            item.iconProperty.enabled = false;
            item.starBG.enabled = false;
            item.icon.enabled = false;
            item.jobSprite.enabled = false;
            item.lvSprite.enabled = false;
            item.upgradeLabel.enabled = false;

            noHeroLabel.enabled = true;
            noHeroLabel.text = TableManager.GetString(489);
        }
    }

    /// <summary>
    /// Shared by both pages to turn a rank number into its name from the table.
    /// </summary>
    public string getRankText(int rank)
    {
        return TableManager.getRankName((uint)rank);
    }

    /// <summary>
    /// Index page showing the player's name, win/loss record, title, points, ranking place and next
    /// point reward. It also shows the ticket count and cooldown, and the PVP deck with left and
    /// right buttons that cycle through decks.
    /// </summary>
    public class UIPVPIndex : WndBase
    {
        private ProcPVP _procPVP;
        private GameObject _joinBtn, _rankBtn, _tipBtn, _trainBtn, _leftBtn, _rightBtn;
        private UILabel _nameLabel, _rankLabel, _teamLabel, _titleLabel, _pointLabel, _nextPointLabel, _rankingLabel;
        private GameObject _addBpBtn;
        private UILabel _curBpLabel, _maxBpLabel, _cooldownLabel;

        /// <summary>
        /// Four member slots per deck and five deck bubbles, matching the HeroView1-4 and Team1-5
        /// objects looked up in V_Create.
        /// </summary>
        private CardItem[] deckCard = new CardItem[4];
        private UISprite[] _teamBubble = new UISprite[5];
        /// <summary>
        /// Index of the deck on show; it is written back to deckMgr as the current PVP deck each
        /// time it changes.
        /// </summary>
        public int _curTeam;
        /// <summary>
        /// Neighbours of _curTeam, computed by refreshTeamNum just before a left or right click
        /// uses them.
        /// </summary>
        private int preTeam, nextTeam;

        public UIPVPIndex(ProcBase proc) : base(proc)
        {
            _prefabName = "UIPVP_Index";
            _pixelPerfect = false;
            _procPVP = proc as ProcPVP;
        }

        /// <summary>
        /// Looks up child objects by path, so renaming an object in the UIPVP_Index prefab breaks
        /// these lookups. It then reads the stored PVP deck and draws the player data, deck and
        /// tickets.
        /// </summary>
        protected override void V_Create()
        {
            _joinBtn = _panelTransform.Find("Button_Join").gameObject;
            _rankBtn = _panelTransform.Find("Button_Rank").gameObject;
            _tipBtn = _panelTransform.Find("Button_Reward").gameObject;
            _trainBtn = _panelTransform.Find("Button_Train").gameObject;
            _leftBtn = _panelTransform.Find("Myinfo/Button_Left").gameObject;
            _rightBtn = _panelTransform.Find("Myinfo/Button_Right").gameObject;

            _nameLabel = _panelTransform.Find("Myinfo/Label_name").GetComponent<UILabel>();
            _rankLabel = _panelTransform.Find("Myinfo/Label_Rank").GetComponent<UILabel>();
            _teamLabel = _panelTransform.Find("Myinfo/Label_Team").GetComponent<UILabel>();
            _titleLabel = _panelTransform.Find("Myinfo/Label_Title").GetComponent<UILabel>();
            _pointLabel = _panelTransform.Find("Point/Label_now").GetComponent<UILabel>();
            _nextPointLabel = _panelTransform.Find("Point/Label_next").GetComponent<UILabel>();
            _rankingLabel = _panelTransform.Find("Point/Label_rank").GetComponent<UILabel>();

            _addBpBtn = _panelTransform.Find("PVPTicket/PVPTicket_Plus").gameObject;
            _curBpLabel = _panelTransform.Find("PVPTicket/PVPTicketLabel").GetComponent<UILabel>();
            _maxBpLabel = _panelTransform.Find("PVPTicket/PVPTicketLabel_Max").GetComponent<UILabel>();
            _cooldownLabel = _panelTransform.Find("PVPTicket/timeLabel").GetComponent<UILabel>();

            for (int i = 0; i < 4; i++)
            {
                deckCard[i] = new CardItem();
                deckCard[i].initTrainCard(_panelTransform.Find("Myinfo/HeroView" + (i + 1)).gameObject);
            }
            for (int i = 0; i < 5; i++)
            {
                _teamBubble[i] = _panelTransform.Find("Myinfo/TeamPoint/Team" + (i + 1) + "/Checkmark").GetComponent<UISprite>();
            }
            _curTeam = PlayerData.instance.deckMgr.GetCurrDeckID((int)DeckType.PVP);
            refreshMyData();
            updateMyTeam();
            updateBpInfo();
        }

        protected override void V_Create_End()
        {
            // Requests a point retrieval with argument 6 once the window is built.
            NetRequest.instance.requestCommand((int)CommandType.RETRIEVE_POINT, 6, true);
        }

        /// <summary>
        /// Redraws on every show, since decks, points and tickets can change while the page is
        /// hidden.
        /// </summary>
        protected override void V_postVisible(bool isVisible)
        {
            if (isVisible)
            {
                refreshMyData();
                updateMyTeam();
                updateBpInfo();
            }
        }

        protected override void V_ProcessLabel()
        {
            // The join label depends on whether a ranking bonus is waiting, so it is set here with
            // the other labels and set again after a claim reply.
            updateJoinBtn();
            SetUILabel("Title/Label", TableManager.GetString(401));      // PVP闯关
            SetUILabel("Button_Rank/Label", TableManager.GetString(403));   // 阶级排行
            SetUILabel("Button_Reward/Label", TableManager.GetString(407)); // 规则说明
            SetUILabel("Button_Train/Label", TableManager.GetString(406));  // 编辑阵法
        }

        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool bIsTouch = true;
            if (e.eventType == NguiEventType.onClick)
            {
                // When a ranking bonus is waiting, the join button claims it and waits for the
                // clear reply instead of opening the fight page, so the player must press again to
                // fight. Either way the shortcut bar is shrunk.
                if (e.fromGameObj.Equals(_joinBtn))
                {
                    PVPRankingBonusData bonusInfo = PlayerData.instance.rankingMgr.getRankingBonus(6) as PVPRankingBonusData;
                    if (bonusInfo != null)
                    {
                        NetRequest.instance.requestCommand((int)CommandType.AWARD_RANKING_BONUS, 6, true);
                        MainBaseBehaviour.procMgr.showWaiting(true);
                    }
                    else
                    {
                        _procPVP.switchPage(false);
                    }

                    var shortCutCls = MainBaseBehaviour.procMgr.GetRegularProc(eProcID.Shortcut) as ProcShotcut;
                    shortCutCls.shrinkShortCut();
                }
                else if (e.fromGameObj.Equals(_rankBtn))
                {
                    // Makes ranking kind 6 current. When its update flag is set, the list is
                    // requested, the flag is cleared, and the reply handler opens the ranking
                    // process. Otherwise the ranking process is opened at once.
                    PlayerData.instance.rankingMgr.currType = 6;
                    if (PlayerData.instance.rankingMgr.getUpdateFlag(6))
                    {
                        MainBaseBehaviour.procMgr.showWaiting(true);
                        NetRequest.instance.requestUpdatePVPPointRanking();
                        PlayerData.instance.rankingMgr.setUpdateFlag(6, false);
                    }
                    else
                    {
                        MainBaseBehaviour.procMgr.switchToProc(eProcID.Ranking, new ArrayList { proc.procID });
                    }
                }
                else if (e.fromGameObj.Equals(_tipBtn))
                {
                    // Opens the rules popup over this page without hiding the page.
                    _procPVP._uiRuleTip.visible = true;
                    return bIsTouch;
                }
                else if (e.fromGameObj.Equals(_trainBtn))
                {
                    MainBaseBehaviour.procMgr.switchToProc(eProcID.TrainMain, null);
                }
                else if (e.fromGameObj.Equals(_leftBtn))
                {
                    // Neighbours are recomputed from the current deck before moving, and the new
                    // deck is saved as the current PVP deck before the redraw.
                    refreshTeamNum();
                    _curTeam = preTeam;
                    PlayerData.instance.deckMgr.SetCurrDeckID(_curTeam, (int)DeckType.PVP);
                    updateMyTeam();
                }
                else if (e.fromGameObj.Equals(_rightBtn))
                {
                    refreshTeamNum();
                    _curTeam = nextTeam;
                    PlayerData.instance.deckMgr.SetCurrDeckID(_curTeam, (int)DeckType.PVP);
                    updateMyTeam();
                }
                else if (e.fromGameObj.Equals(_addBpBtn))
                {
                    // Asks the player info process to show its add panel with argument 2.
                    var shortCutCls = MainBaseBehaviour.procMgr.GetRegularProc(eProcID.PlayerInfo) as ProcPlayerInfo;
                    shortCutCls.showAdd(true, 2);
                }
            }
            else
            {
                bIsTouch = false;
            }

            return bIsTouch;
        }

        /// <summary>
        /// Shows tickets as "current / limit". Below the limit the cached cooldown _bpTime is
        /// formatted; at or above the limit string 1046 is shown instead.
        /// </summary>
        public void updateBpInfo()
        {
            _maxBpLabel.text = " / " + PlayerData.instance.bpLimit;
            _curBpLabel.text = PlayerData.instance.bp.ToString();

            if (PlayerData.instance.bp < PlayerData.instance.bpLimit)
            {
                _cooldownLabel.text = ToolsHelp.convertTimeToStr(_procPVP._bpTime, true, true);
            }
            else
            {
                _cooldownLabel.text = TableManager.GetString(1046);
            }
        }

        /// <summary>
        /// Computes the previous and next deck, wrapping around deckLimit decks. With 5 decks, deck
        /// 0 gives 4 and 1, and deck 4 gives 3 and 0. With 2 decks, both neighbours are the other
        /// deck. With one deck the fields are left unchanged, which is 0 unless set earlier.
        /// </summary>
        private void refreshTeamNum()
        {
            if (PlayerData.instance.deckLimit == 1) return;

            if (_curTeam == 0)
            {
                preTeam = PlayerData.instance.deckLimit - 1;
                nextTeam = _curTeam + 1;
            }
            else if (_curTeam == PlayerData.instance.deckLimit - 1)
            {
                preTeam = _curTeam - 1;
                nextTeam = 0;
            }
            else
            {
                preTeam = _curTeam - 1;
                nextTeam = _curTeam + 1;
            }
        }

        /// <summary>
        /// The label uses string 481 when getRankingBonus(6) returns PVPRankingBonusData and string
        /// 404 otherwise; the join click makes the same test.
        /// </summary>
        public void updateJoinBtn()
        {
            PVPRankingBonusData bonusInfo = PlayerData.instance.rankingMgr.getRankingBonus(6) as PVPRankingBonusData;
            if (bonusInfo != null)
            {
                SetUILabel("Button_Join/Label", TableManager.GetString(481)); // 領獎!
            }
            else
            {
                SetUILabel("Button_Join/Label", TableManager.GetString(404)); // 闖關!
            }
        }

        /// <summary>
        /// Each of the four slots looks up the member ID for _curTeam and that slot. A PC lookup
        /// that yields null draws the empty slot.
        /// </summary>
        public void updateMyTeam()
        {
            for (int i = 0; i < 4; i++)
            {
                uint memPCID = (uint)PlayerData.instance.deckMgr.GetDeckMember(_curTeam, i);
                PC pc = PlayerData.instance.pcMgr.GetPC(memPCID);
                _procPVP.SetCard(deckCard[i], pc);
            }

            // Decks 0 and 1 use string 444. From deck 2 on, the format string is 855 plus the
            // index minus 2, so deck 3 uses string 856 and is given the one-based number 4.
            _teamLabel.text = string.Format(TableManager.GetString(_curTeam >= 2 ? 855 + (uint)(_curTeam - 2) : 444),
                _curTeam + 1); // 编队 {0}

            // Only the bubble of the current deck is lit, so a deck index of 5 or more lights
            // none.
            for (int i = 0; i < 5; i++)
            {
                _teamBubble[i].enabled = (i == _curTeam);
            }
        }

        /// <summary>
        /// Draws the name with level, the win/loss counts, the deck number, the rank title, the
        /// points, the ranking place and the distance to the next point reward.
        /// </summary>
        public void refreshMyData()
        {
            string playerLvText = string.Format(TableManager.GetString(1002), PlayerData.instance.level);
            _nameLabel.text = string.Format("{0}[00CC00]({1})[-]", PlayerData.instance.nickname, playerLvText);    // 名稱 + 等级
            _rankLabel.text = string.Format(TableManager.GetString(445), PlayerData.instance.pvpMgr.winCount	, PlayerData.instance.pvpMgr.loseCount);
            _teamLabel.text = string.Format(TableManager.GetString(444), PlayerData.instance.deckMgr.GetCurrDeckID((int)DeckType.PVP) + 1); // 编队 {0}
            _titleLabel.text = _procPVP.getRankText(PlayerData.instance.rank);
            _pointLabel.text = string.Format(TableManager.GetString(451), PlayerData.instance.pvpMgr.point); // 目前积分

            // 排名
            int myOrder = PlayerData.instance.rankingMgr.getMyOrder(6);
            // A place of zero or below is shown as string 497 instead of a number.
            if (myOrder <= 0)
            {
                _rankingLabel.text = TableManager.GetString(497);
            }
            else
            {
                _rankingLabel.text = string.Format(TableManager.GetString(418), myOrder);
            }

            // 下次改變
            PointBonusRow pbr = TableManager.GetItem<PointBonusTable, PointBonusRow>((uint)PointBonusID.PVP);
            // Walks the PVP reward thresholds in list order and stops at the first one above the
            // current points. It shows the gap, the reward item name from Params[0] and the count
            // from Params[1]; for example, 120 points with thresholds 100 and 200 gives a gap of
            // 80. Past the last threshold, each pass writes string 484, and an empty list leaves
            // the label as it was.
            for (int i = 0; i < pbr.pointBonusList.Count; i++)
            {
                if (PlayerData.instance.pvpMgr.point < pbr.pointBonusList[i].ID)
                {
                    _nextPointLabel.gameObject.SetActive(true);
                    _nextPointLabel.text = string.Format(TableManager.GetString(465),
                        (pbr.pointBonusList[i].ID - PlayerData.instance.pvpMgr.point),	// 距離下一個獎勵還差幾分
                        TableManager.getItemName(Convert.ToUInt32(pbr.pointBonusList[i].Params[0])),	// 道具ID
                        Convert.ToUInt32(pbr.pointBonusList[i].Params[1])); // 道具數量
                    break;
                }
                else
                {
                    _nextPointLabel.text = TableManager.GetString(484); // 已無獎勵
                }
            }
        }
    }

    /// <summary>
    /// Fight page with three rival slots picked at random from the server's rival pid list, a
    /// refresh button that re-picks them, and a challenge button per slot.
    /// </summary>
    public class UIPVPFight : WndBase
    {
        private ProcPVP _procPVP;
        private GameObject[] _pvpBtn = new GameObject[3];
        private UILabel[] _enemyNameLabel = new UILabel[3];
        private UILabel[] _enemyTitleLabel = new UILabel[3];
        private UILabel[] _enemyPointLabel = new UILabel[3];
        private GameObject _refreshBtn;
        private CardItem[] enemyCard = new CardItem[3];
        private UILabel _streakLabel;
        /// <summary>
        /// Indices into the rival pid list for the three slots, filled by randNum without repeats.
        /// </summary>
        private List<int> _enemyNum = new List<int>();
        /// <summary>
        /// Snapshot of the rival list taken by SetPVPPidList on creation and on info or rival
        /// replies; EnterPVP maps a slot's index through this list.
        /// </summary>
        private List<string> curPidList = new List<string>();
        /// <summary>
        /// Read from the formula table when the window object is constructed.
        /// </summary>
        private int clearCdGold = (int)TableManager.GetItem<FormulaTable, FormulaRow>((uint)Define.FormulaTableShareID.PVPChallengeCD).param1;
        public bool waitReply = false;

        public UIPVPFight(ProcBase proc) : base(proc)
        {
            _prefabName = "UIPVP_Fight";
            _pixelPerfect = false;
            _procPVP = proc as ProcPVP;
        }

        protected override void V_Create()
        {
            _refreshBtn = _panelTransform.Find("Button_refresh").gameObject;
            _streakLabel = _panelTransform.Find("Label_Rank").GetComponent<UILabel>();

            for (int i = 0; i < 3; i++)
            {
                _pvpBtn[i] = _panelTransform.Find("Enemyinfo_" + (i + 1) + "/PVPBtn").gameObject;
                _enemyNameLabel[i] = _panelTransform.Find("Enemyinfo_" + (i + 1) + "/Label_Name").GetComponent<UILabel>();
                _enemyTitleLabel[i] = _panelTransform.Find("Enemyinfo_" + (i + 1) + "/Label_Title").GetComponent<UILabel>();
                _enemyPointLabel[i] = _panelTransform.Find("Enemyinfo_" + (i + 1) + "/Label_Point").GetComponent<UILabel>();
                enemyCard[i] = new CardItem();
                enemyCard[i].initTrainCard(_panelTransform.Find("Enemyinfo_" + (i + 1) + "/HeroView").gameObject);


            }
            // Takes the pid snapshot at creation so EnterPVP has a list before any rival reply
            // arrives.
            SetPVPPidList();
        }

        /// <summary>
        /// Showing the page draws the rivals, which requests a new list when fewer than three are
        /// known.
        /// </summary>
        protected override void V_postVisible(bool isVisible)
        {
            if (isVisible)
            {
                updateEnemyInfo();
            }
        }

        protected override void V_ProcessLabel()
        {
            SetUILabel("Button_refresh/Label", TableManager.GetString(410));    // 更新对手
            SetUILabel("Button_PlayerInfo/Label", TableManager.GetString(476));
            SetUILabel("Enemyinfo_1/PVPBtn/Label_btn", TableManager.GetString(408));    // 挑戦
            SetUILabel("Enemyinfo_2/PVPBtn/Label_btn", TableManager.GetString(408));
            SetUILabel("Enemyinfo_3/PVPBtn/Label_btn", TableManager.GetString(408));

            // Each challenge button shows the ticket cost, the same param1 value that EnterPVP
            // checks.
            FormulaRow pvp_bp = TableManager.GetItem<FormulaTable, FormulaRow>((uint)Define.FormulaTableShareID.PVPConsumeStamina); 
            SetUILabel("Enemyinfo_1/PVPBtn/Label_BP", string.Format(TableManager.GetString(423),pvp_bp.param1));
            SetUILabel("Enemyinfo_2/PVPBtn/Label_BP", string.Format(TableManager.GetString(423), pvp_bp.param1));
            SetUILabel("Enemyinfo_3/PVPBtn/Label_BP", string.Format(TableManager.GetString(423), pvp_bp.param1));
        }

        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool bIsTouch = true;
            if (e.eventType == NguiEventType.onClick)
            {
                // Refresh re-picks three slots from the list already held and redraws them; a new
                // list is requested only if that list holds fewer than three pids.
                if (e.fromGameObj.Equals(_refreshBtn))
                {
                    randNum();
                    updateEnemyInfo();
                }
                else
                {
                    // Each challenge button enters a fight of type 0 for its own slot index.
                    for (int i = 0; i < 3; i++)
                    {
                        if (e.fromGameObj.Equals(_pvpBtn[i]))
                        {
                            EnterPVP(0, i);
                        }
                    }
                }
            }
            // Returns true for every event, whether or not it is a click.
            return bIsTouch;
        }

        /// <summary>
        /// Sends the cooldown clear request only when gold exceeds clearCdGold; with equal or less
        /// gold, nothing happens.
        /// </summary>
        private void clearCD(ArrayList args)
        {
            // 银两不足
            if (PlayerData.instance.gold <= clearCdGold) return;
            MainBaseBehaviour.procMgr.showWaiting(true);
            NetRequest.instance.requestCommand((int)CommandType.CLEAR_PVP_COOLDOWN, 0, true);
        }

        /// <summary>
        /// Picks distinct random indices in [0, pidCount) until it holds three, or all of them when
        /// there are fewer; with 5 pids it might hold 3, 0, 4. With no pids the list stays empty.
        /// Each call creates a new System.Random.
        /// </summary>
        private void randNum()
        {
            _enemyNum.Clear();
            System.Random ran = new System.Random();
            int pidCount = PlayerData.instance.pvpMgr.getPVPPids().Count;

            while (_enemyNum.Count < 3 && _enemyNum.Count < pidCount)
            {
                int ranNum = ran.Next(0, pidCount);
                if (!_enemyNum.Contains(ranNum))
                {
                    _enemyNum.Add(ranNum);
                }
            }
        }

        /// <summary>
        /// With at least three rivals and three picks, fills each slot from the picked pid's data:
        /// name and level, rank title, points, leader stars, class, upgrade mark and face icon.
        /// Without three picks it picks and redraws once, and that second call finds three picks
        /// and stops.
        /// </summary>
        public void updateEnemyInfo()
        {
            List<string> pidList = new List<string>();
            pidList = PlayerData.instance.pvpMgr.getPVPPids();
            PVPData pvpData = null;
            _streakLabel.text = string.Format(TableManager.GetString(447), PlayerData.instance.pvpMgr.combo); // 目前连胜: {0}

            if (pidList.Count >= 3)
            {
                if (_enemyNum.Count == 3)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        // A pick past the end means the list shrank after picking, so the picks
                        // are redone, the whole page is redrawn and this pass stops.
                        if (_enemyNum[i] >= pidList.Count)
                        {
                            Debug.LogWarning("rand num burst!!!");
                            randNum();
                            updateEnemyInfo();
                            break;
                        }
                        else
                        {
                            var item = enemyCard[i].itemObj.GetComponent<HeroListItem>();
                            pvpData = PlayerData.instance.pvpMgr.getPVPData(pidList[_enemyNum[i]]);

                            GoodGuyRow gg = TableManager.GetItem<GoodGuyTable, GoodGuyRow>((uint)pvpData.leaderID);
                            ModelRow mdl = gg != null ? TableManager.GetItem<ModelTable, ModelRow>((uint)gg.modelID) : null;
                            // A leader missing from the hero or model table skips that slot, which
                            // then keeps whatever it showed before.
                            if (gg == null || mdl == null) continue;

                            _enemyNameLabel[i].text = pvpData.nickname + "[00CC00]" + "(Lv." + pvpData.level + ")" + "[-]";
                            _enemyTitleLabel[i].text = _procPVP.getRankText(pvpData.rank);
                            _enemyPointLabel[i].text = string.Format(TableManager.GetString(446), pvpData.point); // 积分: ×××××

                            if (gDefines.GameMode == gDefines.eGameMode.Develop)
                            {
                                // In Develop mode the ID label shows the pick index and the pid.
                                item.uIDLabel.text = "#" + _enemyNum[i] + ",pid = " + pvpData.pid;
                            }
                            else
                            {
                                item.uIDLabel.text = string.Empty;
                            }
                            item.levelLabel.text = pvpData.leaderLv.ToString();
                            item.starBG.spriteName = "star" + gg.starNumber;
                            item.iconProperty.enabled = false;
                            item.jobSprite.spriteName = "profession_" + gg.classID;
                            // Same plus-label rule as SetCard: upgradeCount 3 shows "+2".
                            item.upgradeLabel.text = gg.upgradeCount <= 1 ? string.Empty : "+" + (gg.upgradeCount - 1);

                            IconLoader.Instance.loadIcon(mdl.faceIcon, item.icon);
                        }
                    }
                }
                else
                {
                    randNum();
                    updateEnemyInfo();
                    return;
                }
            }
            else
            {
                // With fewer than three opponents known, ask the server for a new rival list; the
                // rival reply handler redraws this window when it is visible and the list holds three.
                NetRequest.instance.requestChangePVP();
                return;
            }
        }

        /// <summary>
        /// Starts a challenge against the rival in slot posIndex. Client testing starts the battle
        /// directly with no request. Only fightType 0 goes on, and only when tickets are at least
        /// the PVPConsumeStamina cost; too few tickets show the ticket error box.
        /// </summary>
        public void EnterPVP(int fightType, int posIndex)
        {
            if (Main.Instance.IsClientTesting)
            {
                MainBaseBehaviour.procMgr.startPVP();
                return;
            }

            // An empty snapshot means no rival list has arrived, so nothing is sent.
            if (curPidList.Count == 0) { Debug.LogWarning("curPidList.Count == 0"); return; }

            if (fightType == 0)	// 战斗
            {
                FormulaRow row = TableManager.GetItem<FormulaTable, FormulaRow>((uint)Define.FormulaTableShareID.PVPConsumeStamina); //FormulaTable
                if (PlayerData.instance.bp < row.param1) // 挑战券
                {
                    MainBaseBehaviour.procMgr.showErrorMsgBox((int)eMsgBoxErrorType.Error_BP);
                    return;
                }
            }
            else
            {
                return;
            }

            // The waiting indicator stays up until the enter reply in V_onNetReplySubjectNotify
            // lowers it.
            MainBaseBehaviour.procMgr.showWaiting(true);
            // The selected pid is replaced when the picks fit in the list (three picks of three
            // pids included).
            if (_enemyNum.Count <= curPidList.Count)
            {
                PlayerData.instance.pvpMgr.selectedPid = curPidList[_enemyNum[posIndex]];
            }
            // The zone is drawn at random from the sub-zone list stored under key 900000. Range
            // with int bounds excludes the upper bound, so any index in the list can come up.
            List<int> fromList = TableManager.dictZone2SubZone[900000]; // PVP入口
            int ranIndex = UnityEngine.Random.Range(0, fromList.Count);
            int zoneID = fromList[ranIndex];
            // If there were more picks than pids in the snapshot, selectedPid keeps its previous
            // value and that pid is sent.
            NetRequest.instance.requestEnterPVP(zoneID, PlayerData.instance.pvpMgr.selectedPid, fightType);
        }

        /// <summary>
        /// Replaces the snapshot with the list getPVPPids returns at this moment.
        /// </summary>
        public void SetPVPPidList()
        {
            curPidList = PlayerData.instance.pvpMgr.getPVPPids();
        }
    }

    /// <summary>
    /// Return button shown with the fight page; pressing it goes back to the index page and shrinks
    /// the shortcut bar.
    /// </summary>
    private class UIPVPReturn : WndBase
    {
        private ProcPVP _procPVP;
        private GameObject _returnBtn;

        public UIPVPReturn(ProcBase proc) : base(proc)
        {
            _prefabName = "UI_Btn_return";
            _pixelPerfect = false;
            _procPVP = proc as ProcPVP;
        }

        protected override void V_Create()
        {
            _returnBtn = _panelTransform.Find("Btn_return").gameObject;
        }

        protected override void V_postVisible(bool isVisible)
        {
            // Depth 72 is applied again on every visibility change, whether the window is shown or
            // hidden.
            SetOrderWithDepth(72);
        }

        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool bIsTouch = false;
            if (e.eventType == NguiEventType.onClick)
            {
                // A click with no source object is not handled.
                if (e.fromGameObj == null) return bIsTouch;

                if (e.fromGameObj.Equals(_returnBtn))
                {
                    _procPVP.switchPage(true);
                    var shortCutCls = MainBaseBehaviour.procMgr.GetRegularProc(eProcID.Shortcut) as ProcShotcut;
                    shortCutCls.shrinkShortCut();
                }
                else
                    return bIsTouch;

                bIsTouch = true;
            }

            return bIsTouch;
        }
    }


    #region UIPVP BG
    /// <summary>
    /// Background window that builds nothing and only sets its help label.
    /// </summary>
    public class UIPVPBG : WndBase
    {
        public UIPVPBG(ProcBase proc) : base(proc)
        {
            _prefabName = "UIPvp_bg";
            _pixelPerfect = false;
        }

        protected override void V_Create()
        {

        }

        protected override void V_ProcessLabel()
        {
            SetUILabel("Label_help/Label", TableManager.GetString(411));
        }
    }
    #endregion

    /// <summary>
    /// Rules popup with a one-item scroll list, closed by its cancel button or by pressing the dark
    /// background.
    /// </summary>
    private sealed class UIRuleTip : WndBase
    {
        private GameObject _bgObj;
        private GameObject _btnClose;
        private UjScrollView _rulesView;

        public UIRuleTip(ProcBase proc) : base(proc)
        {
            _prefabName = "UIRuleHelp";
            _bUIRoot = false;
            _pixelPerfect = false;
        }
        protected override void V_Create()
        {
            // The scroll view's template is hidden after linking, and SetItemData activates each
            // item it fills.
            _rulesView = _panelTransform.Find("UIRuleList").GetComponent<UjScrollView>();
            _rulesView.InitLink(_rulesView.gameObject, null);
            _rulesView.Reposition();
            _rulesView.templateObject.SetActive(false);
            _bgObj = _panelTransform.Find("Main/Sprite_bg_black").gameObject;
            _btnClose= _panelTransform.Find("Main/Button_cancel").gameObject;
        }
        protected override void V_ProcessLabel()
        {
            SetUILabel("Main/title/Label", TableManager.GetString(407));      // 規則
        }

        protected override void V_postVisible(bool isVisible)
        {
            // Each show replays every tween from the start and refills the list with one item.
            if (isVisible)
            {
                foreach (UITweener tw in _panelGameObj.GetComponentsInChildren<UITweener>())
                {
                    tw.ResetToBeginning();
                    tw.PlayForward();
                }

                _rulesView.SetContent(1, SetItemData);
            }
        }

        /// <summary>
        /// Fills one list item. It makes sure the item carries a KeyDataScript keyed by its index
        /// and sets the rules text. It then takes the cell height from the first item's collider,
        /// so the layout follows that collider's size.
        /// </summary>
        void SetItemData(Transform item, int nItemIndex)
        {
            item.gameObject.SetActive(true);

            KeyDataScript keyScript = item.GetComponent<KeyDataScript>();
            if (keyScript == null)
                keyScript=item.gameObject.AddComponent<KeyDataScript>();
            keyScript.key = nItemIndex;

            item.GetComponent<UILabel>().text = TableManager.GetString(498); // 規則
            _rulesView.cellHeight = _rulesView.GetItem<int>(0).GetComponent<BoxCollider>().size.y;
        }

        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool bIsTouch = false;

            // Any click with a source object counts as handled, so clicks do not pass through the
            // popup; only the cancel button hides it.
            if (e.eventType == NguiEventType.onClick)
            {
                if(e.fromGameObj!=null)
                {
                    if (e.fromGameObj.Equals(_btnClose))
                    {
                        forceVisible = false;
                    }
                    bIsTouch = true;
                }
            }else if(e.eventType==NguiEventType.onPress)
            {
                // A press on the dark background also hides the popup.
                if(e.fromGameObj.Equals(_bgObj))
                {
                    forceVisible = false;
                    bIsTouch = true;
                }
            }
            return bIsTouch;
        }
    }


    #region pvp獎勵說明按鈕
    /// <summary>
    /// Claim button for a ranking bonus. A click on the panel itself shows string 488 when no bonus
    /// is waiting. Otherwise it shows a confirm box with the rank, item name and count, whose OK
    /// sends the claim request.
    /// </summary>
    private sealed class UIPVPBonusBtn : WndBase
    {
        public UIPVPBonusBtn(ProcBase proc) : base(proc)
        {
            _anchor = UIAnchor.Side.Center;
            _prefabName = "UIPVPBonusBtn";
            _pixelPerfect = false;
        }
        protected override void V_Create()
        {
        }
        protected override void V_ProcessLabel()
        {
            SetUILabel("Static/MailBtn/Label", TableManager.GetString(481));      // 領獎!
        }
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool bIsTouch = true;
            // The endless loop runs once and acts as a block that break leaves early; any event
            // other than a click on the panel falls through and returns false.
            for (; ; )
            {
                if (e.eventType == NguiEventType.onClick && e.fromGameObj.Equals(_panelGameObj))
                {
                    PVPRankingBonusData bonusInfo = PlayerData.instance.rankingMgr.getRankingBonus(6) as PVPRankingBonusData;
                    if (bonusInfo == null)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(String.Empty, TableManager.GetString(488));
                        break;
                    }
                    string message = string.Format(TableManager.GetString(492), bonusInfo.ranking, TableManager.getItemName((uint)bonusInfo.itemID), bonusInfo.itemCount);
                    MainBaseBehaviour.procMgr.showMsgBox2(String.Empty, message, onOKCB);
                    break;
                }
                bIsTouch = false;
                break;
            }
            return bIsTouch;
        }
        void onOKCB(ArrayList args)
        {
            // Claims ranking kind 6; the result comes back as the clear-bonus reply that the
            // process handles.
            NetRequest.instance.requestCommand((int)CommandType.AWARD_RANKING_BONUS, 6, true);
        }
    }
    #endregion
}
