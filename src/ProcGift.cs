/*
 * Runs the gift screen. One process owns a background, a tab bar and five page windows: top-up
 * rewards, spending rewards, level-up gifts, invite code and roulette. It also owns shared
 * pop-ups, and showPage shows one page at a time. V_Proc_Create registers all the windows, then
 * V_Create_End hides the pages, subscribes to the server replies it handles and picks the starting
 * page. Replies arrive in V_onNetReplySubjectNotify, which refreshes the affected window or opens
 * a reward or message box. Page windows call back into the process to open the shared item pop-up,
 * and the tab bar reads the process's nowPage and activityList.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Mars;
using EldaTor;
using UnityEngine;

public partial class ProcGift : ProcBase
{
    /// <summary>
    /// Page indexes used by showPage. UIGiftToggle passes the literal values 0 to 4 for the same
    /// pages, and a caller-supplied _parList[0] is passed straight through as one of them.
    /// </summary>
    private const int MoneyPage = 0;
    private const int ExpendPage = 1;
    private const int LevelPage = 2;
    private const int RecommandPage = 3;
    private const int RoulettePage = 4;

    /// <summary>
    /// Each window is created once in V_Proc_Create. The nested window classes reach each other
    /// through these private fields, for example the roulette window reads
    /// _uiRoulettePackage.chosenPackage.
    /// </summary>
    private UIGiftBg _uiGiftBg;
    private UIGiftToggle _uiGiftToggle;
    private UIGiftMoney _uiGiftMoney;
    private UIGiftExpend _uiGiftExpend;
    private UIGiftLevel _uiGiftLevel;
    private UIRecommend _uiRecommend;
    /// <summary>
    /// One UIItemInfo instance serves the top-up, spending and level pages. The three show…ItemInfo
    /// methods below differ only in the title text they set.
    /// </summary>
    private UIItemInfo _uiCrazyMoneyItemInfo;
    private UIGiftRoulette _uiGiftRoulette;
    private UIRoulettePackage _uiRoulettePackage;
    private UIRouletteCollider _uiRouletteCollider;
    private UIRuleTip _uiRuleTip;

    /// <summary>
    /// -1 means no page has been shown yet, so the first showPage call never takes its early
    /// return.
    /// </summary>
    private int nowPage = -1;
    /// <summary>
    /// Roulette activities, refreshed on every roulette-info reply. UIGiftToggle.activeRoulettePage
    /// reveals the roulette tab only when this list is non-empty.
    /// </summary>
    private List<Activity> activityList = new List<Activity>();

    public ProcGift()
    {
    }

    /// <summary>
    /// Creates and registers every window of the screen, then asks the server for roulette data.
    /// The roulette reply later fills the roulette window and may reveal its tab.
    /// </summary>
    protected override void V_Proc_Create()
    {
        // Every AddWnd call of this process sits between this assignment and the reset to false
        // after the last window.
        bEnableAddWnd = true;

        _uiGiftBg = new UIGiftBg(this);
        AddWnd(DefWndNameID.UI_GIFT_BG, _uiGiftBg);

        _uiGiftToggle = new UIGiftToggle(this);
        AddWnd(DefWndNameID.UI_GIFT_TOGGLE, _uiGiftToggle);

        _uiGiftMoney = new UIGiftMoney(this);
        AddWnd(DefWndNameID.UI_GIFT_MONEY, _uiGiftMoney);

        _uiGiftExpend = new UIGiftExpend(this);
        AddWnd(DefWndNameID.UI_GIFT_EXPEND, _uiGiftExpend);

        _uiGiftLevel = new UIGiftLevel(this);
        AddWnd(DefWndNameID.UI_Gift_LEVEL, _uiGiftLevel);

        _uiRecommend = new UIRecommend(this);
        AddWnd(DefWndNameID.UI_RECOMMEND, _uiRecommend);

        // Created once and reused by the item-info helpers. Its clones are destroyed whenever it
        // is hidden.
        _uiCrazyMoneyItemInfo = new UIItemInfo(this);
        AddWnd(DefWndNameID.UI_CRAZY_MONEY_ITEM_INFO, _uiCrazyMoneyItemInfo);

        _uiRoulettePackage = new UIRoulettePackage(this);
        AddWnd(DefWndNameID.UI_ROULETTE_PACKAGE, _uiRoulettePackage);

        _uiGiftRoulette = new UIGiftRoulette(this);
        AddWnd(DefWndNameID.UI_ROULETTE, _uiGiftRoulette);

        _uiRouletteCollider = new UIRouletteCollider(this);
        AddWnd(DefWndNameID.UI_INFO_COLLIDER, _uiRouletteCollider);

        _uiRuleTip = new UIRuleTip(this);
        AddWnd(DefWndNameID.UI_RULE_TIP, _uiRuleTip);

        bEnableAddWnd = false;

        // The roulette data requested here is handled in the ON_UPDATE_ROULETTE_REPLY branch,
        // which also refreshes activityList.
        NetRequest.instance.requestUpdateRoulette();
    }

    protected override void V_Create_End()
    {
        // Resetting to -1 makes the showPage call below apply visibility even if the same page
        // index was shown before.
        nowPage = -1;

        // Only the background and tab bar start visible. The showPage call below turns on exactly
        // one of the five pages, and the pop-ups stay hidden until something opens them.
        _uiGiftBg.visible = true;
        _uiGiftToggle.visible = true;
        _uiGiftMoney.visible = false;
        _uiGiftExpend.visible = false;
        _uiGiftLevel.visible = false;
        _uiRecommend.visible = false;
        _uiCrazyMoneyItemInfo.visible = false;
        _uiGiftRoulette.visible = false;
        _uiRoulettePackage.visible = false;
        _uiRouletteCollider.visible = false;
        _uiRuleTip.visible = false;

        // Subscribes to the server replies that V_onNetReplySubjectNotify handles: level-gift
        // data, claim and buy, recommend, data update, and roulette info and start.
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_GET_LVUPALLDATA_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_GET_LVUPGIFTDATA_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_GET_LVUPBUYDATA_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_GET_LVUPGIFT_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_BUY_LVUPGIFT_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_RECOMMEND_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_DATA_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_ROULETTE_INFO_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_START_ROULETTE_REPLY).observer);

        // Picks the starting page. A page index passed in _parList wins, then the top-up page if
        // the player has an activity ID, else the level page. Example: no parameters and
        // activityID 0 open LevelPage (2).
        if (_parList != null && _parList.Count > 0)
        {
            int page = (int)_parList[0];
            showPage(page);
        }
        else if (PlayerData.instance.activityID > 0)
        {
            showPage(MoneyPage);
        }
        else
        {
            showPage(LevelPage);
        }

        // Runs after showPage so the tab highlight matches nowPage. checkShow then sets the level
        // tab's badge from the player's unclaimed gifts.
        _uiGiftToggle.setLvUpGiftBtn(nowPage);
        _uiGiftToggle.checkShow();
    }

    /// <summary>
    /// Clears the references to the gift, toggle, recommend and item-info windows before
    /// ObserverLinker_Destroy runs.
    /// </summary>
    protected override void V_Proc_Destroy()
    {
        _uiGiftBg = null;
        _uiGiftToggle = null;
        _uiGiftMoney = null;
        _uiGiftExpend = null;
        _uiGiftLevel = null;
        _uiRecommend = null;
        _uiCrazyMoneyItemInfo = null;

        ObserverLinker_Destroy();
    }

    /// <summary>
    /// Handles server replies by kind. args is read by position with casts, so each branch depends
    /// on the order and types in which that reply packs its values.
    /// </summary>
    protected override void V_onNetReplySubjectNotify(Subject suject, eSubjectKind notifyKind, System.Collections.ArrayList args)
    {
        switch (notifyKind)
        {
            // Any of the three level-gift data replies redraws the level list and recomputes the
            // badge. OnGetData redraws only while the level page is visible.
            case eSubjectKind.ON_GETLVUPALLDATA_REPLY:
            case eSubjectKind.ON_GETLVUPGIFTDATA_REPLY:
            case eSubjectKind.ON_GETLVUPBUYDATA_REPLY:
                _uiGiftLevel.OnGetData();
                _uiGiftToggle.checkShow();
                break;

            // Claiming and buying a level gift share this reward path. args[1] and args[2] are
            // parallel lists of item IDs and counts, converted to arrays for the reward window.
            case eSubjectKind.ON_GETLVUPGIFT_REPLY:
            case eSubjectKind.ON_BUYLVUPGIFT_REPLY:
                {
                    MainBaseBehaviour.procMgr.showWaiting(false);
                    List<int> itemIDs = (List<int>)args[1];
                    List<int> itemCounts = (List<int>)args[2];
                    string title = TableManager.GetString(2121U);
                    // The boolean passed to the reward window is true once the general item count
                    // has reached the player's itemLimit.
                    MainBaseBehaviour.procMgr.showRewardWnd2(itemIDs.ToArray(), itemCounts.ToArray(), PlayerData.instance.itemLimit <= PlayerData.instance.itemMgr.getGeneralItemCount(), title);
                }
                break;

            // A non-empty recommender after the reply shows a confirmation message. updateInput
            // then replaces the code entry with the finished label; an empty recommender leaves
            // the input in place.
            case eSubjectKind.ON_RECOMMEND_REPLY:
                if (PlayerData.instance.recommender != string.Empty)
                {
                    MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(762U));
                }
                _uiRecommend.updateInput();
                break;

            // Refreshes only the invited-player count label.
            case eSubjectKind.ON_PRESENTEE_COUNT_REPLY:
                _uiRecommend.updatePresenteeCount();
                break;

            // args[0] to args[2] are pool gold, remaining spins and deposit count. activityList is
            // refreshed first because activeRoulettePage reads it, and initItemInfo redraws the
            // wheel for the package currently chosen in the picker.
            case eSubjectKind.ON_UPDATE_ROULETTE_REPLY:
                activityList = PlayerData.instance.activityMgr.getActivityListByType((int)ActivityType.ROULETTE);
                _uiGiftRoulette.poolGold = (int)args[0];
                _uiGiftRoulette.rouletteAccessableCount = (int)args[1];
                _uiGiftRoulette.rouletteDepositCount = (int)args[2];
                _uiGiftRoulette.initRouletteInfo(false);
                _uiGiftRoulette.initItemInfo(_uiRoulettePackage.chosenPackage);
                _uiGiftToggle.activeRoulettePage();
                break;

            // When args[0] is false, a message box opens and returns to the Home process once it
            // is closed, and the rest of the branch is skipped.
            case eSubjectKind.ON_START_ROULETTE_REPLY:
                if (!(bool)args[0])
                {
                    MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(663U), returnToHome);
                    return;
                }
                // On success args[1] to args[4] are the big-prize flag, item ID, item count and
                // remaining spins. initRouletteInfo(true) keeps the start button hidden while the
                // wheel spins; the spin itself restores it.
                _uiGiftRoulette.startRoulette((bool)args[1], (int)args[2], (int)args[3]);
                _uiGiftRoulette.rouletteAccessableCount = (int)args[4];
                _uiGiftRoulette.initRouletteInfo(true);
                MainBaseBehaviour.procMgr.showWaiting(false);
                break;
        }
    }

    /// <summary>
    /// Message-box callback for a failed spin; its args are ignored.
    /// </summary>
    private void returnToHome(System.Collections.ArrayList args)
    {
        MainBaseBehaviour.procMgr.switchToProc(eProcID.Home, null);
    }

    /// <summary>
    /// Calling with the current page does nothing. Otherwise each of the five page windows is
    /// visible only when its constant equals page, so any value outside 0 to 4 hides every page.
    /// </summary>
    public void showPage(int page)
    {
        if (nowPage == page)
            return;

        nowPage = page;

        _uiGiftMoney.visible = page == MoneyPage;
        _uiGiftExpend.visible = page == ExpendPage;
        _uiGiftLevel.visible = page == LevelPage;
        _uiRecommend.visible = page == RecommandPage;
        _uiGiftRoulette.visible = page == RoulettePage;
    }

    /// <summary>
    /// SetTitle must come after SetItem, because SetItem ends in SetDescription, which writes the
    /// item name into the same title label. visible is set first, so the hide cleanup in UIItemInfo
    /// never runs after the new clones are added.
    /// </summary>
    public void showCrazyMoneyItemInfo(bool visible, int itemID, int itemCount)
    {
        if (_uiCrazyMoneyItemInfo != null)
        {
            _uiCrazyMoneyItemInfo.visible = visible;
            _uiCrazyMoneyItemInfo.SetItem(itemID, itemCount);
            _uiCrazyMoneyItemInfo.SetTitle(TableManager.GetString(604U));
        }
    }

    /// <summary>
    /// Same flow as showCrazyMoneyItemInfo, with the title formatted from the required level. The
    /// level page always passes a count of 1.
    /// </summary>
    public void showLvUpGiftItemInfo(bool visible, int itemID, int itemCount, int reqLv)
    {
        if (_uiCrazyMoneyItemInfo != null)
        {
            _uiCrazyMoneyItemInfo.visible = visible;
            _uiCrazyMoneyItemInfo.SetItem(itemID, itemCount);
            _uiCrazyMoneyItemInfo.SetTitle(string.Format(TableManager.GetString(2119U), reqLv));
        }
    }

    /// <summary>
    /// Same flow again for the paid level gift, with its own title text formatted from the required
    /// level.
    /// </summary>
    public void showLvUpBuyGiftItemInfo(bool visible, int itemID, int itemCount, int reqLv)
    {
        if (_uiCrazyMoneyItemInfo != null)
        {
            _uiCrazyMoneyItemInfo.visible = visible;
            _uiCrazyMoneyItemInfo.SetItem(itemID, itemCount);
            _uiCrazyMoneyItemInfo.SetTitle(string.Format(TableManager.GetString(2123U), reqLv));
        }
    }

    /// <summary>
    /// Static background window; it only names its prefab.
    /// </summary>
    public class UIGiftBg : WndBase
    {
        public UIGiftBg(ProcBase proc) : base(proc)
        {
            _prefabName = "UIGift_bg";
            _pixelPerfect = false;
        }
    }

    /// <summary>
    /// Tab bar. Clicks map to showPage indexes, and each tab's visibility depends on a server flag
    /// or player data.
    /// </summary>
    public class UIGiftToggle : WndBase
    {
        private ProcGift _procGift;

        private GameObject _btnMoney;
        private GameObject _btnExpend;
        private GameObject _btnLevel;
        private GameObject _btnRecommand;
        private GameObject _btnRoulette;

        private GameObject _showObj;

        public UIGiftToggle(ProcBase proc) : base(proc)
        {
            _prefabName = "UIGiftToggle";
            _pixelPerfect = false;

            // The cast requires this window to be created by a ProcGift, as it is in
            // V_Proc_Create.
            _procGift = (ProcGift)proc;
        }

        /************************************************************************/
        /* NGUI implimentations.                                                */
        /************************************************************************/

        protected override void V_Create()
        {
            // Each path must exist in the UIGiftToggle prefab; if Find returns null, reading
            // .gameObject throws.
            _btnMoney = _panelTransform.Find("Grid/StoredValue").gameObject; //儲值幸運金錢
            _btnExpend = _panelTransform.Find("Grid/SpendValue").gameObject; //消費幸運金錢
            _btnLevel = _panelTransform.Find("Grid/LevelUp").gameObject; //升等禮物
            _btnRecommand = _panelTransform.Find("Grid/InviteCode").gameObject; //好友邀請碼
            _btnRoulette = _panelTransform.Find("Grid/LuckyRotaryTable").gameObject; //幸運轉盤

            // Badge under the level tab, switched by checkShow.
            _showObj = _btnLevel.transform.Find("Show").gameObject;

            // The roulette tab starts hidden, and only activeRoulettePage turns it on.
            _btnRoulette.SetActive(false);
        }

        protected override void V_ProcessLabel()
        {
            SetUILabel("Grid/StoredValue/Label", TableManager.GetString(98U));
            SetUILabel("Grid/SpendValue/Label", TableManager.GetString(2159U));
            SetUILabel("Grid/LevelUp/Label", TableManager.GetString(2117U));
            SetUILabel("Grid/InviteCode/Label", TableManager.GetString(1065U));
            SetUILabel("Grid/LuckyRotaryTable/Label", TableManager.GetString(642U));
        }

        /// <summary>
        /// Tab clicks switch pages using the literal indexes. The roulette tab first rebuilds the
        /// wheel for the chosen package, so the slots are current before the page appears.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            var isEventUsed = false;
            if (e.eventType == NguiEventType.onClick)
            {
                if (e.fromGameObj.Equals(_btnMoney))
                {
                    _procGift.showPage(0);

                    isEventUsed = true;
                }
                else if (e.fromGameObj.Equals(_btnExpend))
                {
                    _procGift.showPage(1);

                    isEventUsed = true;
                }
                else if (e.fromGameObj.Equals(_btnLevel))
                {
                    _procGift.showPage(2);

                    isEventUsed = true;
                }
                else if (e.fromGameObj.Equals(_btnRecommand))
                {
                    _procGift.showPage(3);

                    isEventUsed = true;
                }
                else if (e.fromGameObj.Equals(_btnRoulette))
                {
                    // initItemInfo runs before showPage so the wheel already matches the picker's
                    // choice when it becomes visible.
                    _procGift._uiGiftRoulette.initItemInfo(_procGift._uiRoulettePackage.chosenPackage);
                    _procGift.showPage(4);

                    isEventUsed = true;
                }
            }
            return isEventUsed;
        }

        /************************************************************************/
        /* GiftToggle Functions.                                                */
        /************************************************************************/
        public void setLvUpGiftBtn(int nowPage)
        {
            // Tab visibility rules: the level tab follows a server flag, and the top-up and spend
            // tabs need a positive activity ID. The invite tab needs the player's level to reach
            // param15 of formula row 407.
            _btnLevel.SetActive(guiControlbyServer.lvUpGiftBtn);

            _btnMoney.SetActive(PlayerData.instance.activityID > 0);
            _btnExpend.SetActive(PlayerData.instance.expendGoldActivityID > 0);
            _btnRecommand.SetActive(PlayerData.instance.level >= TableManager.GetItem<FormulaTable, FormulaRow>(407U).param15);

            // Sets the UIToggle values so the highlighted tab matches the starting page. For
            // nowPage 4 or -1 none of these branches runs and the toggles keep their current
            // values.
            if (nowPage == 0)
            {
                _btnMoney.GetComponent<UIToggle>().value = true;
                _btnExpend.GetComponent<UIToggle>().value = false;
                _btnLevel.GetComponent<UIToggle>().value = false;
                _btnRecommand.GetComponent<UIToggle>().value = false;
            }
            else if (nowPage == 1)
            {
                _btnMoney.GetComponent<UIToggle>().value = false;
                _btnExpend.GetComponent<UIToggle>().value = true;
                _btnLevel.GetComponent<UIToggle>().value = false;
                _btnRecommand.GetComponent<UIToggle>().value = false;
            }
            else if (nowPage == 2)
            {
                _btnMoney.GetComponent<UIToggle>().value = false;
                _btnExpend.GetComponent<UIToggle>().value = false;
                _btnLevel.GetComponent<UIToggle>().value = true;
                _btnRecommand.GetComponent<UIToggle>().value = false;
            }
            else if (nowPage == 3)
            {
                _btnMoney.GetComponent<UIToggle>().value = false;
                _btnExpend.GetComponent<UIToggle>().value = false;
                _btnLevel.GetComponent<UIToggle>().value = false;
                _btnRecommand.GetComponent<UIToggle>().value = true;
            }
        }

        /// <summary>
        /// Shows the level badge when some gift is claimable, meaning the player's level is at
        /// least that entry's Params[0] and the entry ID is not claimed yet. Example: at level 15
        /// with unclaimed entries for levels 10 and 20, the level-10 entry turns the badge on. With
        /// the server flag off, the badge is left as it was.
        /// </summary>
        public void checkShow()
        {
            if (!guiControlbyServer.lvUpGiftBtn)
                return;

            bool show = false;

            // The LevelGift enum value is cast and used directly as the row ID in the point-bonus
            // table.
            PointBonusRow pointBonusRow = TableManager.GetItem<PointBonusTable, PointBonusRow>((uint)PointBonusRow.Type.LevelGift);

            if (pointBonusRow != null && pointBonusRow.pointBonusList.Count > 0)
            {
                foreach (ArgumentData pointBonus in pointBonusRow.pointBonusList)
                {
                    // Entries above the player's level are skipped, and the loop stops at the
                    // first reachable unclaimed entry.
                    if (PlayerData.instance.level < (int)pointBonus.Params[0])
                        continue;

                    if (!PlayerData.instance.alreadyGetLvUpGift(pointBonus.ID))
                    {
                        show = true;
                        break;
                    }
                }
            }

            // The badge is hidden when the row is missing, empty or has nothing claimable.
            _showObj.SetActive(show);
        }

        /// <summary>
        /// This method can only reveal the roulette tab, never hide it. Reposition lets UIGrid lay
        /// the tabs out again now that one more button is active.
        /// </summary>
        public void activeRoulettePage()
        {
            if (guiControlbyServer.rouletteBtn && _procGift.activityList.Count != 0)
            {
                _btnRoulette.SetActive(true);
                // Without this call the newly activated button would keep the grid's earlier
                // layout.
                _panelTransform.Find("Grid").GetComponent<UIGrid>().Reposition();
            }
        }
    }

    /// <summary>
    /// Top-up reward page. It compares the player's purchaseCount with the thresholds in the
    /// activity's point-bonus row and marks the ones already reached.
    /// </summary>
    public class UIGiftMoney : WndBase
    {
        private ProcGift _procGift;

        private UILabel _purchaseCount;
        private UILabel _endTime;
        private GameObject _doPurchase;

        private UjScrollView _ujScrollUI;

        /// <summary>
        /// The sort in updateList and the Finish check in setup both read this value, so
        /// showWndAndSetData sets it before calling updateList.
        /// </summary>
        private int _moneyCount; //玩家獲得的幸運金幣數量
        /// <summary>
        /// The same list object as the table row's pointBonusList, which updateList sorts in place.
        /// KeyDataScript keys on rows are indexes into its current order.
        /// </summary>
        private List<ArgumentData> _pointBonusList;

        /************************************************************************/
        /* NGUI functions to be implimented.                                    */
        /************************************************************************/

        //Constructor
        public UIGiftMoney(ProcBase proc) : base(proc)
        {
            _prefabName = "UICrazymoneyList";
            _pixelPerfect = false;

            _procGift = (ProcGift)proc;
        }

        /***************
        * NGUI implimentations.
        ***************/
        protected override void V_Create()
        {
            _purchaseCount = _panelTransform.Find("Main/Label_money").GetComponent<UILabel>();
            _endTime = _panelTransform.Find("Main/Label_time").GetComponent<UILabel>();
            _doPurchase = _panelTransform.Find("Main/Button_buygold").gameObject;

            GameObject sv = _panelTransform.Find("SV").gameObject;
            _ujScrollUI = sv.GetComponent<UjScrollView>();
            // Binds the scroll view to the Item_CrazymoneyList row template; SetContent later
            // fills rows through dynamicUpdateItem.
            _ujScrollUI.InitLink(_panelGameObj, sv, "Item_CrazymoneyList");
            _ujScrollUI.Reposition();
        }

        protected override void V_ProcessLabel()
        {
            SetUILabel("Main/Label_money/Label_moneytitle", TableManager.GetString(2104U));
            SetUILabel("Main/Label_help", TableManager.GetString(2103U));
            SetUILabel("Main/Button_buygold/Label", TableManager.GetString(2101U));
        }

        /// <summary>
        /// Reloads from PlayerData every time the page becomes visible, so the count and list
        /// reflect the latest values.
        /// </summary>
        protected override void V_postVisible(bool isVisible)
        {
            if (isVisible)
                showWndAndSetData(PlayerData.instance.activityID, PlayerData.instance.purchaseCount);
        }

        /// <summary>
        /// The buy button opens the gold mall. A click on a row carrying KeyDataScript opens the
        /// shared pop-up for that entry's reward, with Params[0] as item and Params[1] as count.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            var isEventUsed = false;
            if (e.eventType == NguiEventType.onClick)
            {
                if (e.fromGameObj.Equals(_doPurchase))
                {
                    MainBaseBehaviour.procMgr.showMallGold(true);

                    isEventUsed = true;

                }
                else
                {
                    // Rows get KeyDataScript in dynamicUpdateItem. Its key is the row index into
                    // _pointBonusList as sorted by the last updateList.
                    var keyData = e.fromGameObj.GetComponent<KeyDataScript>();
                    if (keyData != null)
                    {
                        ArgumentData pointBonus = _pointBonusList[keyData.key];

                        if (pointBonus != null)
                        {
                            _procGift.showCrazyMoneyItemInfo(true, (int)pointBonus.Params[0], (int)pointBonus.Params[1]);
                        }
                        isEventUsed = true;
                    }

                }
            }

            return isEventUsed;
        }

        /************************************************************************/
        /* UIGiftMoney Functions.                                               */
        /************************************************************************/
        public void showWndAndSetData(int activityID, int money)
        {
            // An unknown activity ID returns before any label or list is touched, so the page
            // keeps whatever it last showed.
            ActivityRow actData = TableManager.GetItem<ActivityTable, ActivityRow>((uint)activityID);
            if (actData == null)
                return;

            _moneyCount = money;

            _purchaseCount.text = string.Format(TableManager.GetString(99U), _moneyCount);
            _endTime.text = string.Format(TableManager.GetString(100U), actData.endTime);

            updateList(activityID);
        }

        /// <summary>
        /// Each failed check empties the scroll view by setting a count of 0. The checks are a
        /// missing activity, an activity type other than 7, a non-positive bonus ID, a missing
        /// bonus row and an empty bonus list.
        /// </summary>
        private void updateList(int activityID)
        {
            ActivityRow actData = TableManager.GetItem<ActivityTable, ActivityRow>((uint)activityID);
            if (actData == null)
            {
                _ujScrollUI.SetContent(0, dynamicUpdateItem, false);
                return;
            }

            // Only type 7 activities feed this page; UIGiftExpend accepts type 13 instead.
            if (actData.type != 7)
            {
                _ujScrollUI.SetContent(0, dynamicUpdateItem, false);
                return;
            }

            int pointID = actData.pointBonusID;

            if (pointID <= 0)
            {
                _ujScrollUI.SetContent(0, dynamicUpdateItem, false);
                return;
            }

            PointBonusRow pointData = TableManager.GetItem<PointBonusTable, PointBonusRow>((uint)pointID);
            if (pointData == null)
            {
                _ujScrollUI.SetContent(0, dynamicUpdateItem, false);
                return;
            }

            if (pointData.pointBonusList.Count <= 0)
            {
                _ujScrollUI.SetContent(0, dynamicUpdateItem, false);
                return;
            }

            _pointBonusList = pointData.pointBonusList;
            // Entries not yet reached (ID above _moneyCount) come first and reached ones last,
            // each group ascending by ID. Example: with _moneyCount 300 and IDs 100, 500 and 1000
            // the order becomes 500, 1000, 100.
            _pointBonusList.Sort((x, y) =>   //依照是否完成來排序
            {
                if ((_moneyCount >= x.ID && _moneyCount >= y.ID || _moneyCount < x.ID && _moneyCount < y.ID))
                {
                    if (x.ID > y.ID)
                        return 1;
                    else if (x.ID == y.ID)
                        return 0;
                    else
                        return -1;
                }
                else if (_moneyCount >= x.ID)
                {
                    return 1;
                }
                else if (_moneyCount >= y.ID)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            });

            // The row count comes from the freshly sorted list, so row indexes handed to
            // dynamicUpdateItem follow that order.
            _ujScrollUI.SetContent(_pointBonusList.Count, dynamicUpdateItem, false);
        }

        /// <summary>
        /// An index at or past the list end hides the row. Otherwise the row is shown, its index is
        /// stored in KeyDataScript for clicks, and setup fills it from the entry.
        /// </summary>
        private void dynamicUpdateItem(Transform obj, int index)
        {
            GameObject item = obj.gameObject;

            if (index >= _pointBonusList.Count)
            {
                item.SetActive(false);
                return;
            }

            item.SetActive(true);

            // The component is added the first time a row object is filled and reused when the
            // scroll view refills the same object.
            KeyDataScript keyData = obj.GetComponent<KeyDataScript>();
            if (keyData == null)
                keyData = item.AddComponent<KeyDataScript>();

            ArgumentData pointBonus = _pointBonusList[index];

            // A key stored here is valid only until the next updateList, which may re-sort the
            // list.
            keyData.key = index;

            setup(item, pointBonus.ID, (int)pointBonus.Params[0], (int)pointBonus.Params[1]);
        }

        /// <summary>
        /// Fills one reward row: the threshold label, the reached marker and up to five item slots.
        /// </summary>
        private void setup(GameObject obj, int range, int itemID, int itemCnt)
        {
            if (obj == null)
                return;

            Transform itemTrans = obj.transform;

            UILabel rangeLabel = itemTrans.Find("Label_itemName").GetComponent<UILabel>();
            rangeLabel.text = string.Format(TableManager.GetString(2102U), range);

            // The Finish marker is on when _moneyCount >= range. Example: a count of 300 has
            // reached 100 but not 500.
            if (_moneyCount >= range)
            {
                itemTrans.Find("Finish").gameObject.SetActive(true);
            }
            else
            {
                itemTrans.Find("Finish").gameObject.SetActive(false);
            }

            int[] itemArray = null;
            int[] itemCntArray = null;

            // A plain item fills the first slot and pads the rest with ID 0. A drop box expands to
            // its five drop entries, but only when its drop row exists and loopTime is 0. An
            // unknown item, a missing drop row or a nonzero loopTime leaves itemArray null.
            ItemRow itemData = TableManager.GetItem<ItemTable, ItemRow>((uint)itemID);
            if (itemData != null)
            {
                if (itemData.type1 != (int)eCLASSIFY.ItemDropbox)
                {
                    itemArray = new int[] { itemID, 0, 0, 0, 0 };
                    itemCntArray = new int[] { itemCnt, 0, 0, 0, 0 };
                }
                else
                {
                    DropItemRow dropItemData = TableManager.GetItem<DropItemTable, DropItemRow>((uint)itemData.param1);
                    if (dropItemData != null && dropItemData.loopTime == 0)
                    {
                        itemArray = new int[] { dropItemData.item1ID, dropItemData.item2ID, dropItemData.item3ID, dropItemData.item4ID, dropItemData.item5ID };
                        itemCntArray = new int[] { dropItemData.item1Count, dropItemData.item2Count, dropItemData.item3Count, dropItemData.item4Count, dropItemData.item5Count };
                    }
                }
            }

            // With nothing to show, all five slots are hidden and the row keeps only its label and
            // marker.
            if (itemArray == null)
            {
                for (int i = 0; i < 5; ++i)
                {
                    Transform emptyTrans = itemTrans.Find("Grid/Item_" + (i + 1));
                    if (emptyTrans != null)
                        emptyTrans.gameObject.SetActive(false);
                }
                return;
            }

            Transform tagItemTrans = null;
            GameObject tagItemObj = null;
            UITexture icon = null;
            GameObject starObj = null;
            UISprite star = null;
            GameObject chipObj = null;
            UILabel cnt = null;

            // Slots are named Item_1 to Item_5, and missing ones are skipped. A slot whose item ID
            // has no ItemRow, the zero padding included, is hidden. The others get an icon, star
            // and chip markers by item class, and a count.
            for (int i = 0; i < 5; ++i)
            {
                tagItemTrans = itemTrans.Find("Grid/Item_" + (i + 1));
                if (tagItemTrans == null)
                    continue;

                tagItemObj = tagItemTrans.gameObject;

                itemData = TableManager.GetItem<ItemTable, ItemRow>((uint)itemArray[i]);
                if (itemData == null)
                {
                    tagItemObj.SetActive(false);
                    continue;
                }

                tagItemObj.SetActive(true);

                icon = tagItemTrans.Find("Icon").GetComponent<UITexture>();
                IconLoader.Instance.loadIcon(TableManager.getItemIcon((uint)itemArray[i]), icon);

                starObj = tagItemTrans.Find("Sprite_star").gameObject;
                star = starObj.GetComponent<UISprite>();

                chipObj = tagItemTrans.Find("Puzzle").gameObject;

                // PBox shows stars only, while stones and equipment chips show the chip marker
                // only. Equipment shows both, and any other class shows neither.
                switch (itemData.type1)
                {
                    case (int)eCLASSIFY.PBox:
                        starObj.SetActive(true);
                        chipObj.SetActive(false);
                        star.spriteName = string.Format("star{0}", itemData.iStarNumber);
                        break;

                    case (int)eCLASSIFY.ItemStone:
                    case (int)eCLASSIFY.ItemEquipChip:
                        starObj.SetActive(false);
                        chipObj.SetActive(true);
                        break;

                    case (int)eCLASSIFY.ItemEquip:
                        starObj.SetActive(true);
                        chipObj.SetActive(true);
                        star.spriteName = string.Format("star{0}", itemData.iStarNumber);
                        break;

                    default:
                        starObj.SetActive(false);
                        chipObj.SetActive(false);
                        break;
                }

                cnt = tagItemTrans.Find("Label_count").GetComponent<UILabel>();
                // Count text is "x" followed by the entry's count, for example x5.
                cnt.text = "x" + itemCntArray[i];
            }
        }
    }

    /// <summary>
    /// Spending reward page. It uses the same layout and logic as UIGiftMoney, but reads
    /// expendGoldActivityID and expendCount, accepts only activity type 13 and uses its own label
    /// strings.
    /// </summary>
    public class UIGiftExpend : WndBase
    {
        private ProcGift _procGift;

        private UILabel _expendCount;
        private UILabel _endTime;
        private GameObject _doPurchase;

        private UjScrollView _ujScrollUI;

        /// <summary>
        /// Holds the player's spend count; the sort and the Finish check compare thresholds against
        /// it.
        /// </summary>
        private int _moneyCount; //玩家獲得的幸運金幣數量
        private List<ArgumentData> _pointBonusList;

        /************************************************************************/
        /* NGUI functions to be implimented.                                    */
        /************************************************************************/

        //Constructor
        public UIGiftExpend(ProcBase proc) : base(proc)
        {
            _prefabName = "UISpendmoneyList";
            _pixelPerfect = false;

            _procGift = (ProcGift)proc;
        }

        /***************
        * NGUI implimentations.
        ***************/
        protected override void V_Create()
        {
            _expendCount = _panelTransform.Find("Main/Label_money").GetComponent<UILabel>();
            _endTime = _panelTransform.Find("Main/Label_time").GetComponent<UILabel>();
            _doPurchase = _panelTransform.Find("Main/Button_buygold").gameObject;

            GameObject sv = _panelTransform.Find("SV").gameObject;
            _ujScrollUI = sv.GetComponent<UjScrollView>();
            _ujScrollUI.InitLink(_panelGameObj, sv, "Item_CrazymoneyList");
            _ujScrollUI.Reposition();
        }

        protected override void V_ProcessLabel()
        {
            SetUILabel("Main/Label_money/Label_moneytitle", TableManager.GetString(2158U));
            SetUILabel("Main/Label_help", TableManager.GetString(2157U));
            SetUILabel("Main/Button_buygold/Label", TableManager.GetString(2101U));
        }

        /// <summary>
        /// Reloads from PlayerData on every show, passing the spend activity and spend count.
        /// </summary>
        protected override void V_postVisible(bool isVisible)
        {
            if (isVisible)
                showWndAndSetData(PlayerData.instance.expendGoldActivityID, PlayerData.instance.expendCount);
        }

        /// <summary>
        /// Same handling as the top-up page: the buy button opens the gold mall, and a row click
        /// opens the shared pop-up for that row's reward.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            var isEventUsed = false;
            if (e.eventType == NguiEventType.onClick)
            {
                if (e.fromGameObj.Equals(_doPurchase))
                {
                    MainBaseBehaviour.procMgr.showMallGold(true);

                    isEventUsed = true;

                }
                else
                {
                    var keyData = e.fromGameObj.GetComponent<KeyDataScript>();
                    if (keyData != null)
                    {
                        ArgumentData pointBonus = _pointBonusList[keyData.key];

                        if (pointBonus != null)
                        {
                            _procGift.showCrazyMoneyItemInfo(true, (int)pointBonus.Params[0], (int)pointBonus.Params[1]);
                        }
                        isEventUsed = true;
                    }
                }
            }

            return isEventUsed;
        }

        /************************************************************************/
        /* UIGiftExpend Functions.                                              */
        /************************************************************************/
        public void showWndAndSetData(int activityID, int money)
        {
            // An unknown activity ID leaves the labels and the list untouched.
            ActivityRow actData = TableManager.GetItem<ActivityTable, ActivityRow>((uint)activityID);
            if (actData == null)
                return;

            _moneyCount = money;

            _expendCount.text = string.Format(TableManager.GetString(99U), _moneyCount);
            _endTime.text = string.Format(TableManager.GetString(100U), actData.endTime);

            updateList(activityID);
        }

        /// <summary>
        /// Same checks as UIGiftMoney.updateList, except that the activity type must be 13.
        /// </summary>
        private void updateList(int activityID)
        {
            ActivityRow actData = TableManager.GetItem<ActivityTable, ActivityRow>((uint)activityID);
            if (actData == null)
            {
                _ujScrollUI.SetContent(0, dynamicUpdateItem, false);
                return;
            }

            // Only type 13 activities feed this page.
            if (actData.type != 13)
            {
                _ujScrollUI.SetContent(0, dynamicUpdateItem, false);
                return;
            }

            int pointID = actData.pointBonusID;

            if (pointID <= 0)
            {
                _ujScrollUI.SetContent(0, dynamicUpdateItem, false);
                return;
            }

            PointBonusRow pointData = TableManager.GetItem<PointBonusTable, PointBonusRow>((uint)pointID);
            if (pointData == null)
            {
                _ujScrollUI.SetContent(0, dynamicUpdateItem, false);
                return;
            }

            if (pointData.pointBonusList.Count <= 0)
            {
                _ujScrollUI.SetContent(0, dynamicUpdateItem, false);
                return;
            }

            _pointBonusList = pointData.pointBonusList;
            // Same rule as the top-up page: unreached thresholds first, reached last, each
            // ascending by ID. Example: with a spend count of 0 nothing is reached, so the list is
            // plain ascending by ID.
            _pointBonusList.Sort((x, y) =>   //依照是否完成來排序
            {
                if ((_moneyCount >= x.ID && _moneyCount >= y.ID || _moneyCount < x.ID && _moneyCount < y.ID))
                {
                    if (x.ID > y.ID)
                        return 1;
                    else if (x.ID == y.ID)
                        return 0;
                    else
                        return -1;
                }
                else if (_moneyCount >= x.ID)
                {
                    return 1;
                }
                else if (_moneyCount >= y.ID)
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            });

            _ujScrollUI.SetContent(_pointBonusList.Count, dynamicUpdateItem, false);
        }

        /// <summary>
        /// Same recycling and keying as UIGiftMoney.dynamicUpdateItem.
        /// </summary>
        private void dynamicUpdateItem(Transform obj, int index)
        {
            GameObject item = obj.gameObject;

            if (index >= _pointBonusList.Count)
            {
                item.SetActive(false);
                return;
            }

            item.SetActive(true);

            KeyDataScript keyData = obj.GetComponent<KeyDataScript>();
            if (keyData == null)
                keyData = item.AddComponent<KeyDataScript>();

            ArgumentData pointBonus = _pointBonusList[index];

            keyData.key = index;

            setup(item, pointBonus.ID, (int)pointBonus.Params[0], (int)pointBonus.Params[1]);
        }

        /// <summary>
        /// Same row fill as UIGiftMoney.setup, with the spend threshold label text.
        /// </summary>
        private void setup(GameObject obj, int range, int itemID, int itemCnt)
        {
            Transform itemTrans = obj.transform;

            UILabel rangeLabel = itemTrans.Find("Label_itemName").GetComponent<UILabel>();
            rangeLabel.text = string.Format(TableManager.GetString(2156U), range);

            if (_moneyCount >= range)
            {
                itemTrans.Find("Finish").gameObject.SetActive(true);
            }
            else
            {
                itemTrans.Find("Finish").gameObject.SetActive(false);
            }

            int[] itemArray = null;
            int[] itemCntArray = null;

            // Same expansion rule: a plain item fills one slot, and a drop box with loopTime 0
            // fills five.
            ItemRow itemData = TableManager.GetItem<ItemTable, ItemRow>((uint)itemID);
            if (itemData != null)
            {
                if (itemData.type1 != (int)eCLASSIFY.ItemDropbox)
                {
                    itemArray = new int[] { itemID, 0, 0, 0, 0 };
                    itemCntArray = new int[] { itemCnt, 0, 0, 0, 0 };
                }
                else
                {
                    DropItemRow dropItemData = TableManager.GetItem<DropItemTable, DropItemRow>((uint)itemData.param1);
                    if (dropItemData != null && dropItemData.loopTime == 0)
                    {
                        itemArray = new int[] { dropItemData.item1ID, dropItemData.item2ID, dropItemData.item3ID, dropItemData.item4ID, dropItemData.item5ID };
                        itemCntArray = new int[] { dropItemData.item1Count, dropItemData.item2Count, dropItemData.item3Count, dropItemData.item4Count, dropItemData.item5Count };
                    }
                }
            }

            if (itemArray == null)
            {
                for (int i = 0; i < 5; ++i)
                {
                    Transform emptyTrans = itemTrans.Find("Grid/Item_" + (i + 1));
                    if (emptyTrans != null)
                        emptyTrans.gameObject.SetActive(false);
                }
                return;
            }

            Transform tagItemTrans = null;
            GameObject tagItemObj = null;
            UITexture icon = null;
            GameObject starObj = null;
            UISprite star = null;
            GameObject chipObj = null;
            UILabel cnt = null;

            for (int i = 0; i < 5; ++i)
            {
                tagItemTrans = itemTrans.Find("Grid/Item_" + (i + 1));
                if (tagItemTrans == null)
                    continue;

                tagItemObj = tagItemTrans.gameObject;

                itemData = TableManager.GetItem<ItemTable, ItemRow>((uint)itemArray[i]);
                if (itemData == null)
                {
                    tagItemObj.SetActive(false);
                    continue;
                }

                tagItemObj.SetActive(true);

                icon = tagItemTrans.Find("Icon").GetComponent<UITexture>();
                IconLoader.Instance.loadIcon(TableManager.getItemIcon((uint)itemArray[i]), icon);

                starObj = tagItemTrans.Find("Sprite_star").gameObject;
                star = starObj.GetComponent<UISprite>();

                chipObj = tagItemTrans.Find("Puzzle").gameObject;

                switch (itemData.type1)
                {
                    case (int)eCLASSIFY.PBox:
                        starObj.SetActive(true);
                        chipObj.SetActive(false);
                        star.spriteName = string.Format("star{0}", itemData.iStarNumber);
                        break;

                    case (int)eCLASSIFY.ItemStone:
                    case (int)eCLASSIFY.ItemEquipChip:
                        starObj.SetActive(false);
                        chipObj.SetActive(true);
                        break;

                    case (int)eCLASSIFY.ItemEquip:
                        starObj.SetActive(true);
                        chipObj.SetActive(true);
                        star.spriteName = string.Format("star{0}", itemData.iStarNumber);
                        break;

                    default:
                        starObj.SetActive(false);
                        chipObj.SetActive(false);
                        break;
                }

                cnt = tagItemTrans.Find("Label_count").GetComponent<UILabel>();
                cnt.text = "x" + itemCntArray[i];
            }
        }
    }

    /// <summary>
    /// Level-gift page. Each entry has a required level (Params[0]), a free gift item (Params[1]),
    /// a paid gift item (Params[2]) and a gold price (Params[3]). A row moves from locked to
    /// claimable, then buyable, then finished.
    /// </summary>
    public class UIGiftLevel : WndBase
    {
        private ProcGift _procGift;

        private UjScrollView _ujScrollUI;

        /// <summary>
        /// Sorted in place by updateList; KeyDataScript keys index into it.
        /// </summary>
        private List<ArgumentData> _pointBonusList;

        /************************************************************************/
        /* NGUI functions to be implimented.                                    */
        /************************************************************************/

        //Constructor
        public UIGiftLevel(ProcBase proc) : base(proc)
        {
            _prefabName = "UILevelPackageList";
            _pixelPerfect = false;

            _procGift = (ProcGift)proc;
        }

        /***************
        * NGUI implimentations.
        ***************/
        protected override void V_Create()
        {
            GameObject sv = _panelTransform.Find("SV").gameObject;
            _ujScrollUI = sv.GetComponent<UjScrollView>();
            _ujScrollUI.InitLink(_panelGameObj, sv, "Item_LevelPackageList");
            _ujScrollUI.Reposition();
        }

        protected override void V_ProcessLabel()
        {
            SetUILabel("Main/Label_title", TableManager.GetString(2118U));
        }

        /// <summary>
        /// Redraws on every show, so claim and purchase state always come from PlayerData.
        /// </summary>
        protected override void V_postVisible(bool isVisible)
        {
            if (isVisible)
                showWndAndSetData();
        }

        /// <summary>
        /// A click may come from a row, which carries KeyDataScript, or from its BuyBtn child, in
        /// which case the parent row is used to find the entry.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            var isEventUsed = false;
            if (e.eventType == NguiEventType.onClick)
            {
                // target stays null when the clicked object is neither a keyed row nor BuyBtn.
                GameObject target = null;
                if (e.fromGameObj.GetComponent<KeyDataScript>() != null)
                {
                    target = e.fromGameObj;
                }
                else if (e.fromGameObj.name == "BuyBtn")
                {
                    target = e.fromGameObj.transform.parent.gameObject;
                }

                KeyDataScript keyData = target.GetComponent<KeyDataScript>();
                if (keyData != null)
                {
                    ArgumentData pointBonus = _pointBonusList[keyData.key];
                    if (pointBonus != null)
                    {
                        int pointID = pointBonus.ID;
                        int levelNum = (int)pointBonus.Params[0];

                        // Below the required level, a click only previews the free gift.
                        if (PlayerData.instance.level < levelNum)
                        {
                            _procGift.showLvUpGiftItemInfo(true, (int)pointBonus.Params[1], 1, levelNum);
                        }
                        else
                        {
                            // Level reached but unclaimed: the free gift is claimed and the reply
                            // shows the reward. Once claimed and not bought, a row click previews
                            // the paid gift and BuyBtn starts the purchase. Once bought, clicks
                            // only consume the event.
                            if (!PlayerData.instance.alreadyGetLvUpGift(pointID))
                            {
                                MainBaseBehaviour.procMgr.showWaiting(true);
                                NetRequest.instance.requestGetLvUpGift(pointID);
                            }
                            else
                            {
                                if (!PlayerData.instance.alreadyBuyLvUpGift(pointID))
                                {
                                    if (e.fromGameObj.GetComponent<KeyDataScript>() != null)
                                    {
                                        _procGift.showLvUpBuyGiftItemInfo(true, (int)pointBonus.Params[2], 1, levelNum);
                                    }
                                    else if (e.fromGameObj.name == "BuyBtn")
                                    {
                                        // The check is strictly less-than. Example: a price of 300
                                        // with 250 gold shows the no-gold error, while exactly 300
                                        // gold opens the confirmation.
                                        if (PlayerData.instance.gold < (int)pointBonus.Params[3])
                                        {
                                            MainBaseBehaviour.procMgr.showErrorMsgBox((int)eNetError.NE_NO_GOLD);
                                        }
                                        else
                                        {
                                            // The entry ID travels in the message box's ArrayList
                                            // and comes back to doBuyGift as args[0].
                                            MainBaseBehaviour.procMgr.showMsgBox2(TableManager.GetString(2117U),
                                                                  string.Format(TableManager.GetString(2124U), (int)pointBonus.Params[3]),
                                                                  doBuyGift, new System.Collections.ArrayList() { pointID });
                                        }
                                    }
                                }
                            }
                        }
                        // The event counts as used for any found entry, even when no branch acted.
                        isEventUsed = true;
                    }
                }
            }
            return isEventUsed;
        }

        /// <summary>
        /// Sends the purchase after confirmation. The waiting indicator shown here is cleared in
        /// the ON_BUYLVUPGIFT_REPLY branch of the process.
        /// </summary>
        private void doBuyGift(System.Collections.ArrayList args)
        {
            int pointID = (int)args[0];
            MainBaseBehaviour.procMgr.showWaiting(true);
            NetRequest.instance.requestBuyLvUpGift(pointID);
        }

        /// <summary>
        /// Data replies redraw the list only while the page is visible; a hidden page reloads in
        /// V_postVisible when it is next shown.
        /// </summary>
        public void OnGetData()
        {
            if (!visible) return;

            showWndAndSetData();
        }

        /************************************************************************/
        /* UIGiftLevel Functions.                                               */
        /************************************************************************/
        public void showWndAndSetData()
        {
            updateList();
        }

        /// <summary>
        /// Unlike the top-up and spending pages, the list comes from the fixed LevelGift
        /// point-bonus row rather than from an activity.
        /// </summary>
        private void updateList()
        {
            PointBonusRow pointBonusRow = TableManager.GetItem<PointBonusTable, PointBonusRow>((uint)PointBonusRow.Type.LevelGift);

            if (pointBonusRow == null)
            {
                _ujScrollUI.SetContent(0, dynamicUpdateItem, false);
                return;
            }

            if (pointBonusRow.pointBonusList.Count <= 0)
            {
                _ujScrollUI.SetContent(0, dynamicUpdateItem, false);
                return;
            }

            _pointBonusList = pointBonusRow.pointBonusList;
            // Entries not yet bought come first and bought ones last, each group ascending by
            // required level. Example: levels 10 (bought), 20 and 30 sort as 20, 30, 10.
            _pointBonusList.Sort((x, y) =>   //依照是否完成來排序
            {
                if ((PlayerData.instance.alreadyBuyLvUpGift(x.ID) && PlayerData.instance.alreadyBuyLvUpGift(y.ID) || !PlayerData.instance.alreadyBuyLvUpGift(x.ID) && !PlayerData.instance.alreadyBuyLvUpGift(y.ID)))
                {
                    if ((int)x.Params[0] > (int)y.Params[0])
                        return 1;
                    else if ((int)x.Params[0] == (int)y.Params[0])
                        return 0;
                    else
                        return -1;
                }
                else if (PlayerData.instance.alreadyBuyLvUpGift(x.ID))
                {
                    return 1;
                }
                else if (PlayerData.instance.alreadyBuyLvUpGift(y.ID))
                {
                    return -1;
                }
                else
                {
                    return 0;
                }
            });

            _ujScrollUI.SetContent(_pointBonusList.Count, dynamicUpdateItem, false);
        }

        /// <summary>
        /// Same recycling as the other lists. Keys are row indexes into the sorted list.
        /// </summary>
        private void dynamicUpdateItem(Transform obj, int index)
        {
            GameObject item = obj.gameObject;

            if (index >= _pointBonusList.Count)
            {
                item.SetActive(false);
                return;
            }

            item.SetActive(true);

            KeyDataScript keyData = obj.GetComponent<KeyDataScript>();
            if (keyData == null)
                keyData = item.AddComponent<KeyDataScript>();

            ArgumentData pointBonus = _pointBonusList[index];

            keyData.key = index;

            // Both gift counts are fixed at 1, and Params[3] is passed as the price.
            setup(item, pointBonus.ID, (int)pointBonus.Params[0], (int)pointBonus.Params[1], 1, (int)pointBonus.Params[2], 1, (int)pointBonus.Params[3]);
        }

        /// <summary>
        /// Fills one level row: the level label, the buy button, the state markers and the gift
        /// slots.
        /// </summary>
        private void setup(GameObject obj, int id, int range, int itemID, int itemCnt, int itemID2, int itemCnt2, int buyCost)
        {
            if (obj == null)
                return;

            Transform itemTrans = obj.transform;

            UILabel rangeLabel = itemTrans.Find("Label_itemName").GetComponent<UILabel>();
            rangeLabel.text = string.Format(TableManager.GetString(2120U), range);

            GameObject buyBtn = itemTrans.Find("BuyBtn").gameObject;
            // Points the button's ForwardEvents at this panel so BuyBtn clicks reach
            // V_OnNguiWndEvent, where the button is found by its name.
            buyBtn.GetComponent<UjAddon_ForwardEvents>().panelGameobj = _panelGameObj;
            buyBtn.transform.Find("Label").GetComponent<UILabel>().text = TableManager.GetString(2140U);

            // Row states: below the level nothing shows. Reached and unclaimed shows the get
            // marker, and claimed but unbought shows BuyBtn with the price. Bought shows Finish.
            if (PlayerData.instance.level < range)
            {
                itemTrans.Find("Finish").gameObject.SetActive(false);
                itemTrans.Find("Sprite_get").gameObject.SetActive(false);
                itemTrans.Find("BuyBtn").gameObject.SetActive(false);
            }
            else
            {
                if (!PlayerData.instance.alreadyGetLvUpGift(id))
                {
                    itemTrans.Find("Finish").gameObject.SetActive(false);
                    itemTrans.Find("Sprite_get").gameObject.SetActive(true);
                    itemTrans.Find("BuyBtn").gameObject.SetActive(false);
                }
                else
                {
                    if (!PlayerData.instance.alreadyBuyLvUpGift(id))
                    {
                        itemTrans.Find("Finish").gameObject.SetActive(false);
                        itemTrans.Find("Sprite_get").gameObject.SetActive(false);
                        itemTrans.Find("BuyBtn").gameObject.SetActive(true);
                        buyBtn.transform.Find("Label_money").GetComponent<UILabel>().text = buyCost.ToString();
                    }
                    else
                    {
                        itemTrans.Find("Finish").gameObject.SetActive(true);
                        itemTrans.Find("Sprite_get").gameObject.SetActive(false);
                        itemTrans.Find("BuyBtn").gameObject.SetActive(false);
                    }
                }
            }

            // Once the free gift is claimed, the slots switch to the paid gift. Example: Params[1]
            // is shown until the claim, then Params[2].
            itemID = PlayerData.instance.alreadyGetLvUpGift(id) ? itemID2 : itemID;
            itemCnt = PlayerData.instance.alreadyGetLvUpGift(id) ? itemCnt2 : itemCnt;

            int[] itemArray = null;
            int[] itemCntArray = null;

            // From here on, the slot fill is the same as in the other list pages.
            ItemRow itemData = TableManager.GetItem<ItemTable, ItemRow>((uint)itemID);
            if (itemData != null)
            {
                if (itemData.type1 != (int)eCLASSIFY.ItemDropbox)
                {
                    itemArray = new int[] { itemID, 0, 0, 0, 0 };
                    itemCntArray = new int[] { itemCnt, 0, 0, 0, 0 };
                }
                else
                {
                    DropItemRow dropItemData = TableManager.GetItem<DropItemTable, DropItemRow>((uint)itemData.param1);
                    if (dropItemData != null && dropItemData.loopTime == 0)
                    {
                        itemArray = new int[] { dropItemData.item1ID, dropItemData.item2ID, dropItemData.item3ID, dropItemData.item4ID, dropItemData.item5ID };
                        itemCntArray = new int[] { dropItemData.item1Count, dropItemData.item2Count, dropItemData.item3Count, dropItemData.item4Count, dropItemData.item5Count };
                    }
                }
            }

            if (itemArray == null)
            {
                for (int i = 0; i < 5; ++i)
                {
                    Transform emptyTrans = itemTrans.Find("Grid/Item_" + (i + 1));
                    if (emptyTrans != null)
                        emptyTrans.gameObject.SetActive(false);
                }
                return;
            }

            Transform tagItemTrans = null;
            GameObject tagItemObj = null;
            UITexture icon = null;
            GameObject starObj = null;
            UISprite star = null;
            GameObject chipObj = null;
            UILabel cnt = null;

            for (int i = 0; i < 5; ++i)
            {
                tagItemTrans = itemTrans.Find("Grid/Item_" + (i + 1));
                if (tagItemTrans == null)
                    continue;

                tagItemObj = tagItemTrans.gameObject;

                itemData = TableManager.GetItem<ItemTable, ItemRow>((uint)itemArray[i]);
                if (itemData == null)
                {
                    tagItemObj.SetActive(false);
                    continue;
                }

                tagItemObj.SetActive(true);

                icon = tagItemTrans.Find("Icon").GetComponent<UITexture>();
                IconLoader.Instance.loadIcon(TableManager.getItemIcon((uint)itemArray[i]), icon);

                starObj = tagItemTrans.Find("Sprite_star").gameObject;
                star = starObj.GetComponent<UISprite>();

                chipObj = tagItemTrans.Find("Puzzle").gameObject;

                switch (itemData.type1)
                {
                    case (int)eCLASSIFY.PBox:
                        starObj.SetActive(true);
                        chipObj.SetActive(false);
                        star.spriteName = string.Format("star{0}", itemData.iStarNumber);
                        break;

                    case (int)eCLASSIFY.ItemStone:
                    case (int)eCLASSIFY.ItemEquipChip:
                        starObj.SetActive(false);
                        chipObj.SetActive(true);
                        break;

                    case (int)eCLASSIFY.ItemEquip:
                        starObj.SetActive(true);
                        chipObj.SetActive(true);
                        star.spriteName = string.Format("star{0}", itemData.iStarNumber);
                        break;

                    default:
                        starObj.SetActive(false);
                        chipObj.SetActive(false);
                        break;
                }

                cnt = tagItemTrans.Find("Label_count").GetComponent<UILabel>();
                cnt.text = "x" + itemCntArray[i];
            }
        }
    }

    /// <summary>
    /// Invite-code page. The player can enter another player's 9-digit code once and share their
    /// own code through Facebook. The page also shows the bonus table and the invited-player count.
    /// </summary>
    public class UIRecommend : WndBase
    {
        /// <summary>
        /// Fills one bonus row from a RecommendBonusRow.
        /// </summary>
        private class RewardItem
        {
            private UILabel _uidLable;
            private UITexture _icon;
            private UILabel _countLable;
            private UILabel _nameLable;
            private UILabel _helpLable;
            private GameObject _alreadyGet;

            /// <summary>
            /// Looks up its child labels each time it is called, so the same row object can be
            /// filled again.
            /// </summary>
            public void setup(GameObject parentObj, RecommendBonusRow row)
            {
                Transform t = parentObj.transform;
                _uidLable = t.Find("Label_UID").GetComponent<UILabel>();
                _icon = t.Find("Texture_icon").GetComponent<UITexture>();
                _countLable = t.Find("Label_itemNum").GetComponent<UILabel>();
                _nameLable = t.Find("Label_itemName").GetComponent<UILabel>();
                _helpLable = t.Find("Label_itemHelp").GetComponent<UILabel>();
                _alreadyGet = t.Find("Sprite").gameObject;

                // The bonus row ID is shown only in Develop mode.
                if (gDefines.GameMode == gDefines.eGameMode.Develop)
                    _uidLable.text = row.id.ToString();
                else
                    _uidLable.text = string.Empty;
                IconLoader.Instance.loadIcon(TableManager.getItemIcon((uint)row.rewardItemID), _icon);
                _countLable.text = "x" + row.rewardItemCount;
                _nameLable.text = TableManager.getItemName((uint)row.rewardItemID);
                _helpLable.text = TableManager.getRecommendBonusDescription((uint)row.id);
                // The received marker shows when the bonus ID is in the player's recommenderBonus
                // list.
                _alreadyGet.SetActive(PlayerData.instance.recommenderBonus.Contains(row.id));
            }
        }

        /// <summary>
        /// Input and send button are swapped with the finished label by updateInput.
        /// </summary>
        private GameObject _inputObj;
        private GameObject _sendBtnObj;
        private GameObject _finishObj;
        private GameObject _facebookBtnObj;

        private UIInput _input;
        private UITexture _icon;

        private List<RewardItem> _items = new List<RewardItem>();
        /************************************************************************/
        /*  NGUI functions to be implimented.                                   */
        /************************************************************************/
        //Constructor
        public UIRecommend(ProcBase proc) : base(proc)
        {
            _pixelPerfect = false;
            _prefabName = "UIInviteCode";
        }

        /*****************
         * NGUI implimentations.
         *******************/
        protected override void V_Create()
        {
            _inputObj = _panelTransform.Find("main/InputCode/Input_search").gameObject;
            _sendBtnObj = _panelTransform.Find("main/InputCode/Button_search").gameObject;
            _finishObj = _panelTransform.Find("main/InputCode/Label_finish").gameObject;
            _facebookBtnObj = _panelTransform.FindChild("main/MyCode/Share/Button_1").gameObject;
            _input = _inputObj.GetComponent<UIInput>();
            _icon = _panelTransform.Find("main/InputCode/Texture").GetComponent<UITexture>();

            // Command 32 is sent only when recommendTimer is at least 180, and the timer is reset
            // to 0 right after.
            if (PlayerData.instance.recommendTimer >= 180)
            {
                NetRequest.instance.requestCommand(32, 0, true);
                PlayerData.instance.recommendTimer = 0;
            }

            updateUI();
        }

        protected override void V_Destroy()
        {
        }

        protected override void V_ProcessLabel()
        {
            SetUILabel("main/Title/Label_title", TableManager.GetString(1065U));
            SetUILabel("main/CountLabel/Label_title", TableManager.GetString(10U));
            SetUILabel("main/InputCode/Button_search/Label", TableManager.GetString(18U));
            SetUILabel("main/InputCode/Label", TableManager.GetString(11U));
            SetUILabel("main/MyCode/Label_1", TableManager.GetString(13U));
            SetUILabel("main/MyCode/Label_2", TableManager.GetString(16U));
            SetUILabel("RewardList_title/Label", TableManager.GetString(15U));
            // Clears leftover input text whenever labels are processed.
            _input.value = string.Empty;
            _input.defaultText = TableManager.GetString(17U);
            SetUILabel("main/InputCode/Label_finish", TableManager.GetString(12U));
            // The count label is refreshed again by updatePresenteeCount, and the own-code label
            // shows the player's pid.
            SetUILabel("main/CountLabel/Label", PlayerData.instance.presenteeCount.ToString());
            SetUILabel("main/MyCode/Label_ID", PlayerData.instance.pid);

        }

        protected override void V_postVisible(bool isVisible)
        {
            if (isVisible)
            {
                updateUI();
            }
        }

        /// <summary>
        /// Handles the send and share buttons. The send path returns early with true on every
        /// rejection, so the input keeps its text.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            var isEventUsed = false;
            if (e.eventType == NguiEventType.onClick)
            {
                if (e.fromGameObj.Equals(_sendBtnObj))
                {
                    // A player who already has a recommender cannot send again; the click is
                    // consumed with only a log line.
                    if (PlayerData.instance.recommender != string.Empty)
                    {
                        Debug.LogWarning("already have recommender");
                        return true;
                    }
                    // A code is accepted only when it is all digits and exactly 9 characters long.
                    // Example: 12345678a fails the pattern, and 12345678 fails the length.
                    if (!Regex.IsMatch(_input.value, @"^[0-9]*$", RegexOptions.IgnoreCase) || _input.value.Length != 9)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(24U));
                        return true;
                    }
                    else if (_input.value == PlayerData.instance.pid)
                    {
                        // The player's own pid is rejected after the format check.
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(25U));
                        return true;
                    }
                    else
                    {
                        // Input is cleared after sending. ON_RECOMMEND_REPLY then updates the
                        // input area.
                        NetRequest.instance.requestRecommend(_input.value);
                        _input.value = string.Empty;
                    }

                    isEventUsed = true;
                }
                else if (e.fromGameObj.Equals(_facebookBtnObj))
                {
                    // Shows a waiting text, starts the invite-code post and subscribes
                    // CB_FBInviteCodePost, which unsubscribes itself and hides the indicator.
                    MainBaseBehaviour.procMgr.showWaiting(true);
                    MainBaseBehaviour.procMgr.SetWaitingText(TableManager.GetString(2133U));
                    FacebookFunctions.Instance.FBOrderSetting(FacebookFunctions.TaskList.InviteCodePost, string.Empty);
                    FacebookFunctions.Instance.FBRequestComplete += CB_FBInviteCodePost;
                    isEventUsed = true;
                }
            }
            return isEventUsed;
        }

        private void localGameUpdater(eGameDataUpdate eventName, System.Collections.ArrayList args)
        {
        }

        /// <summary>
        /// Rebuilds the bonus display from the RecommendBonusTable in GetAllID order, and does
        /// nothing when the table is missing.
        /// </summary>
        private void updateUI()
        {
            RecommendBonusTable bonusTable = TableManager.GetTable<RecommendBonusTable>();
            if (bonusTable == null)
                return;

            // _items is cleared, and the rows below are filled directly on their panel objects.
            _items.Clear();
            List<uint> ids = new List<uint>(bonusTable.GetAllID());
            int count = ids.Count;
            GameObject itemGO = null;
            RecommendBonusRow row = null;
            RewardItem item = null;
            for (int idx = 0; idx < count; ++idx)
            {
                row = bonusTable.GetItem(ids[idx]);
                // The first row fills the reward icon and count beside the code input instead of a
                // list row.
                if (idx == 0)
                {
                    IconLoader.Instance.loadIcon(TableManager.getItemIcon((uint)row.rewardItemID), _icon);
                    SetUILabel("main/InputCode/Texture/Label_Num", "x" + row.rewardItemCount);
                    continue;
                }
                // Later rows map to RewardList/Item_01, Item_02 and so on by index. Example: idx 3
                // finds Item_03.
                itemGO = _panelTransform.Find("main/RewardList/Item_" + string.Format("{0:00}", idx)).gameObject;
                if (itemGO == null)
                    break;
                item = new RewardItem();
                item.setup(itemGO, row);
            }
            updateInput();
        }

        /// <summary>
        /// With a recommender, the input and send button are hidden and the finished label shows;
        /// otherwise the reverse.
        /// </summary>
        public void updateInput()
        {
            if (PlayerData.instance.recommender != string.Empty)
            {
                _inputObj.SetActive(false);
                _sendBtnObj.SetActive(false);
                _finishObj.SetActive(true);
            }
            else
            {
                _inputObj.SetActive(true);
                _sendBtnObj.SetActive(true);
                _finishObj.SetActive(false);
            }
        }

        /// <summary>
        /// Called from the presentee-count reply to refresh only this label.
        /// </summary>
        public void updatePresenteeCount()
        {
            SetUILabel("main/CountLabel/Label", PlayerData.instance.presenteeCount.ToString());
        }

        /// <summary>
        /// A result of 0 shows the success text. Any other result is used directly as the
        /// string-table ID of the message shown.
        /// </summary>
        public void CB_FBInviteCodePost(int result)
        {
            MainBaseBehaviour.procMgr.showWaiting(false);
            FacebookFunctions.Instance.FBRequestComplete -= CB_FBInviteCodePost;
            if (result == 0)
            {
                MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(2132U));
            }
            else
            {
                MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString((uint)result));
            }
        }
    }

    /// <summary>
    /// Item pop-up. It clones a template slot for each reward, one for a plain item and one per
    /// drop entry for a drop box, and shows the selected item's name and help text. The clones are
    /// destroyed when the pop-up is hidden.
    /// </summary>
    public sealed class UIItemInfo : WndBase
    {
        private GameObject _itemgb;
        private GameObject _bgObj;
        private GameObject _btnCancel;
        private UILabel _labeldes;
        private UILabel _title;

        /// <summary>
        /// Parallel lists: _listItemID[i] is the item ID string of clone _listItem[i].
        /// </summary>
        private List<string> _listItemID = new List<string>();
        private List<GameObject> _listItem = new List<GameObject>();

        public UIItemInfo(ProcBase proc) : base(proc)
        {
            _prefabName = "UI_ShoppingHehp";
            _pixelPerfect = false;
        }

        protected override void V_Create()
        {
            _itemgb = _panelTransform.Find("Main/Item_icon").gameObject;
            // The template stays inactive; SetItem activates it only while cloning.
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

        protected override void V_postVisible(bool isVisible)
        {
            // Hiding destroys every clone and clears both lists, so the next SetItem starts again
            // at index 0.
            if (!isVisible)
            {
                for (int i = 0; i < _listItem.Count; ++i)
                {
                    UnityEngine.Object.Destroy(_listItem[i]);
                }
                _listItem.Clear();
                _listItemID.Clear();
            }
            else
            {
                // Replays the first tweener found under the panel each time the pop-up opens.
                UITweener tween = _panelTransform.GetComponentInChildren<UITweener>();
                tween.ResetToBeginning();
                tween.PlayForward();
            }
        }

        /// <summary>
        /// Cancel closes the pop-up, and clicking a clone selects it and shows its description. A
        /// press on the background also closes it. Every click and press is consumed.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool isUsed = false;
            if (e.eventType == NguiEventType.onClick)
            {
                if (e.fromGameObj.Equals(_btnCancel)) //關掉本視窗
                {
                    visible = false;
                }
                else
                {
                    for(int i=0;i<_listItem.Count;++i)
                    {
                        if(e.fromGameObj.Equals(_listItem[i]))
                        {
                            SetDescription(_listItemID[i]);
                        }
                    }
                }
                isUsed = true;
            }
            else if(e.eventType == NguiEventType.onPress)
            {
                if (e.fromGameObj.Equals(_bgObj)) //關掉本視窗
                {
                    visible = false;
                }
                isUsed = true;
            }
            return isUsed;
        }

        /// <summary>
        /// itemID is parsed with uint.Parse, so it must be a decimal number string. Literal \n
        /// sequences in the help text become line breaks. The title label is overwritten with the
        /// item name, which is why callers set their own title after SetItem.
        /// </summary>
        private void SetDescription(string itemID)
        {
            string description = string.Empty;
            ItemRow item = TableManager.GetItem<ItemTable, ItemRow>(uint.Parse(itemID));
            if (item != null)
            {
                description = TableManager.getItemHelp((uint)item.id);
            }
            _labeldes.text = description.Replace(@"\n", "\n");

            for(int i=0;i< _listItem.Count;++i)
            {
                // The selection marker appears only when there is more than one clone, on the
                // clone whose ID equals itemID.
                _listItem[i].transform.Find("Sprite_Selected").gameObject.SetActive(_listItem.Count>1 && _listItemID[i].Equals(itemID));
            }
            _title.text = TableManager.getItemName(uint.Parse(itemID));
        }

        /// <summary>
        /// Writes the title label; it must run after SetItem, or SetDescription overwrites it.
        /// </summary>
        public void SetTitle(string titleStr)
        {
            _panelTransform.Find("Main/Label_title").GetComponent<UILabel>().text = titleStr;
        }

        /// <summary>
        /// Builds "id,count" strings and one clone per string, then fills each clone and shows the
        /// first ID's description. Example: a drop-box reward string of 101,2_102,5 gives two
        /// clones showing x2 and x5.
        /// </summary>
        public void SetItem(int itemID, int itemCnt)
        {
            _itemgb.SetActive(true);
            ItemRow data = TableManager.GetItem<ItemTable, ItemRow>((uint)itemID);
            //dropBox
            string[] itemStr;
            string[] sArray=null;
            // A drop box reads its drop row's reward string and splits it on '_'. Any other item
            // becomes a single "id,count" entry.
            if (data.type1 == (int)eCLASSIFY.ItemDropbox)
            {
                DropItemRow dataDropItem = TableManager.GetItem<DropItemTable, DropItemRow>((uint)data.param1);
                itemStr = dataDropItem.GetRewardStr().Split('_');
            }
            else
            {
                itemStr = new string[] { string.Format("{0},{1}",itemID,itemCnt) };
            }

            // CloneGameObject is given the number of entries, and the clones are appended after
            // any clones already in the list.
            _listItem.AddRange(ToolsHelp.CloneGameObject(_itemgb, itemStr.Length));
            for (int i = 0; i < _listItem.Count; ++i)
            {
                // sArray[0] is the item ID and sArray[1] the count text. A clone whose item is
                // unknown is left unfilled and adds no ID.
                sArray = ToolsHelp.StringToStrArry(itemStr[i], ',');
                ItemRow dataItem = TableManager.GetItem<ItemTable, ItemRow>(uint.Parse(sArray[0]));
                if (dataItem == null)
                    continue;


                // The star sprite is always shown, and the chip marker and its color follow
                // IsChip. The frame color comes from the equip manager for that item.
                _listItem[i].transform.Find("Label_count").GetComponent<UILabel>().text = "x" + sArray[1];
                _listItem[i].transform.Find("Sprite_Selected").gameObject.SetActive(false);
                _listItem[i].transform.Find("Puzzle").gameObject.SetActive(dataItem.IsChip());
                _listItem[i].transform.Find("Sprite_star").gameObject.SetActive(true);
                _listItem[i].transform.Find("Sprite_star").GetComponent<UISprite>().spriteName = string.Format("star{0}", dataItem.iStarNumber);
                IconLoader.Instance.loadIcon(TableManager.getItemIcon((uint)dataItem.id), _listItem[i].transform.Find("Icon").GetComponent<UITexture>());
                _listItem[i].transform.Find("Sprite (Shared_playerframe)").GetComponent<UISprite>().color = PlayerData.instance.equipMgr.getEquipColorByItemID(dataItem.id);
                if (dataItem.IsChip())
                {
                    _listItem[i].transform.Find("Puzzle/Sprite (puzzle)").GetComponent<UISprite>().color = PlayerData.instance.equipMgr.getEquipColorByItemID(dataItem.id);
                }
                // ForwardEvents is added only once per clone, so clone clicks reach this panel's
                // handler and feed the selection branch.
                if (_listItem[i].GetComponent<UjAddon_ForwardEvents>() == null)
                {
                    UjAddon_ForwardEvents addon = _listItem[i].AddComponent<UjAddon_ForwardEvents>();
                    addon.panelGameobj = _panelGameObj;
                    addon.onClick = true;
                }
                _listItemID.Add(sArray[0]);
            }
            // Shows the first reward's text. The template is then deactivated again so it never
            // appears in the list.
            SetDescription(_listItemID[0]);
            _itemgb.SetActive(false);
        }
    }
}
