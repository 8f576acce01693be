/*
 * Drives the player status display: a header window showing EP against its maximum, money and shop
 * money; a popup for spending or buying items that refill EP, BP, AP or CP; and a level-up panel
 * listing limit increases. ProcPlayerInfo creates the three nested windows, hides them once
 * creation ends, subscribes to server replies and routes each reply to the window that needs
 * refreshing. The windows call back into the proc for actions that cross windows, such as the
 * header's EP plus button opening the popup, or the level-up panel reading and clearing the proc's
 * close callback. Player values reach the header and popup through PlayerData update events that
 * each window registers in V_Create and removes in V_Destroy.
 */
using Mars;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EldaTor;

public class ProcPlayerInfo : ProcBase
{
    /// <summary>
    /// Type codes passed to showAdd and kept in UIPlayerAdd._currType. Each code selects the
    /// popup's title, help text, refill timer, slot item IDs and mall entry, and the ItemType that
    /// checkItem and canUse require.
    /// </summary>
    public const int ADD_TYPE_EP = 1;
    public const int ADD_TYPE_BP = 2;
    public const int ADD_TYPE_AP = 3;
    public const int ADD_TYPE_CP = 4;
    /// <summary>
    /// Aliases three of the add-type codes, so ENERGY is 2, POWER is 3 and SKILL is 4; code 1 has
    /// no member here.
    /// </summary>
    public enum propertyIndex { ENERGY = ADD_TYPE_BP, POWER = ADD_TYPE_AP, SKILL = ADD_TYPE_CP }

    /// <summary>
    /// One instance of each nested window, created in V_Proc_Create and set to null in
    /// V_Proc_Destroy. The null checks in the reply handler and in updateAllValue cover calls made
    /// after that reset.
    /// </summary>
    UIPlayerInfo _uiPlayerInfo = null;
    UIPlayerAdd _uiPlayerAdd = null;
    UILevelUp _uiLevelUp = null;

    /// <summary>
    /// Builds the three windows with this proc as owner and registers each under its window ID.
    /// bEnableAddWnd is raised only while these AddWnd calls run and is lowered afterwards.
    /// </summary>
    protected override void V_Proc_Create()
    {
        bEnableAddWnd = true;

        // window create & add
        _uiPlayerInfo = new UIPlayerInfo(this);
        AddWnd(DefWndNameID.UI_PLAYER_INFO, _uiPlayerInfo);

        _uiPlayerAdd = new UIPlayerAdd(this);
        AddWnd(DefWndNameID.UI_PLAYER_ADD, _uiPlayerAdd);

        _uiLevelUp = new UILevelUp(this);
        AddWnd(DefWndNameID.UI_LEVELUP, _uiLevelUp);

        bEnableAddWnd = false;
    }

    /// <summary>
    /// Runs after creation and starts with every window hidden, so nothing appears until a caller
    /// asks for it. It then subscribes to the replies handled in V_onNetReplySubjectNotify.
    /// </summary>
    protected override void V_Create_End()
    {
        _uiPlayerInfo.visible = false;
        _uiPlayerAdd.visible = false;
        _uiLevelUp.visible = false;

        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_DATA_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_LOAD_INFO_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_DATA_2_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_ADD_ITEM_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_ADD_MALL_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_MALL_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_CONTROL_GUI_BY_SERVER_REPLY).observer);

        // Fills the header once from current PlayerData; later refreshes come from the load-info
        // reply and from PlayerData update events.
        updateAllValue();
    }

    /// <summary>
    /// Drops the window references, then detaches the reply observers attached in V_Create_End.
    /// </summary>
    protected override void V_Proc_Destroy()
    {
        _uiPlayerInfo = null;
        _uiPlayerAdd = null;
        _uiLevelUp = null;

        ObserverLinker_Destroy();
    }

    /// <summary>
    /// Showing or hiding the proc affects only the header window; the popup and the level-up panel
    /// keep their own visibility.
    /// </summary>
    protected override void V_postVisible(bool bVisible)
    {
        _uiPlayerInfo.visible = bVisible;
    }

    protected override void V_OnNguiEvent(aNguiEvent e)
    {
    }

    /// <summary>
    /// Dispatches on notifyKind; kinds without a case fall through the switch and are ignored.
    /// </summary>
    protected override void V_onNetReplySubjectNotify(Subject suject, eSubjectKind notifyKind, ArrayList args)
    {
        switch (notifyKind)
        {
            case eSubjectKind.ON_UPDATE_ITEM_REPLY:
            case eSubjectKind.ON_ADD_ITEM_REPLY:
                {
                    // Only an open popup is refreshed. A hidden popup is rebuilt by showAdd(true,
                    // ...) when it next opens, so a skipped update is not lost.
                    if (_uiPlayerAdd != null && _uiPlayerAdd.visible == true)
                    {
                        // args[0] is unboxed as an int item ID, so the reply must carry a boxed
                        // int there, otherwise the cast throws InvalidCastException.
                        _uiPlayerAdd.updateItemCount((int)args[0]);
                    }
                }
                break;
            case eSubjectKind.ON_ADD_MALL_REPLY:
            case eSubjectKind.ON_UPDATE_MALL_REPLY:
                {
                    // Closes the waiting indicator that the popup's buy button opened with
                    // showWaiting(true), whether or not the popup is still visible.
                    MainBaseBehaviour.procMgr.showWaiting(false);

                    if (_uiPlayerAdd != null && _uiPlayerAdd.visible == true)
                    {
                        // The confirmation message appears only while the popup is open, so a
                        // purchase reply that arrives after the popup was closed completes without
                        // a message.
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(613));
                    }
                }
                break;
            case eSubjectKind.ON_CONTROL_GUI_BY_SERVER_REPLY:
                {
                    // The header's updateGoldBtn has an empty body, so this reply leaves the
                    // header unchanged.
                    updateGoldBtn();
                }
                break;
            case eSubjectKind.ON_LOAD_INFO_REPLY:
                {
                    updateAllValue();
                }
                break;
        }
    }

    /// <summary>
    /// The null check covers calls made after V_Proc_Destroy has cleared the reference.
    /// </summary>
    private void updateAllValue()
    {
        if (_uiPlayerInfo != null)
        {
            _uiPlayerInfo.updateAllValue();
        }
    }

    /// <summary>
    /// Callback for when the player dismisses the level-up panel. UILevelUp invokes it from its
    /// cancel button and clears it whenever the panel is hidden.
    /// </summary>
    public delegate void CloseLevelUpUIDelegate();
    public CloseLevelUpUIDelegate closeLevelUpUIEvent;

    #region public
    #region ui
    /// <summary>
    /// Forwards to the header, which ignores an X equal to the last one and otherwise moves the
    /// panel and its slide tween to that column.
    /// </summary>
    public void setPos(int posX)
    {
        _uiPlayerInfo.setPos(posX);
    }

    /// <summary>
    /// Showing makes the header visible and slides it in with the forward tween; hiding switches it
    /// off directly, with no reverse tween.
    /// </summary>
    public void showUI(bool show)
    {
        if (show == true)
        {
            _uiPlayerInfo.visible = true;
            _uiPlayerInfo.playTweenPos(true);
        }
        else
        {
            _uiPlayerInfo.visible = false;
        }
    }

    /// <summary>
    /// The header is made visible first so that a reverse tween plays on screen rather than on a
    /// hidden panel. The header stays visible after either direction.
    /// </summary>
    public void playPlayerInfoTween(bool forward)
    {
        if (_uiPlayerInfo.visible == false)
        {
            _uiPlayerInfo.visible = true;
        }

        _uiPlayerInfo.playTweenPos(forward);
    }
    #endregion

    /// <summary>
    /// The popup also closes itself through this path: its cancel and background handlers call back
    /// here with show false.
    /// </summary>
    public void showAdd(bool show, int type)
    {
        _uiPlayerAdd.showAdd(show, type);
    }

    /// <summary>
    /// The header plays an effect only for ADD_EP and ADD_MONEY; it ignores any other event type.
    /// </summary>
    public void PlayItemPickUpEffect(GameEventType eventType)
    {
        _uiPlayerInfo.PlayItemPickUpEffect(eventType);
    }

    /// <summary>
    /// Assignment replaces any callback left over from an earlier call, and passing null leaves
    /// none. The callback is stored before the panel is shown; only hiding the panel clears it.
    /// </summary>
    public void ShowLevelUpUI(int oldLevel, int newLevel, CloseLevelUpUIDelegate closeUIEvent = null)
    {
        closeLevelUpUIEvent = closeUIEvent;

        _uiLevelUp.visible = true;
        _uiLevelUp.ShowLevelUpUI(oldLevel, newLevel);
    }

    /// <summary>
    /// Forwards to the header; the server GUI-control reply also calls it.
    /// </summary>
    public void updateGoldBtn()
    {
        _uiPlayerInfo.updateGoldBtn();
    }
    #endregion

    /// <summary>
    /// Level-up panel that shows the new level, replays its intro tweens and fills up to three
    /// bonus rows with limit increases read from the level table. Its cancel button cannot be
    /// clicked for two seconds after each show.
    /// </summary>
    class UILevelUp : WndBase
    {
        private GameObject cancelBtnObj;
        private BoxCollider cancelBtnCollider;
        private ProcPlayerInfo procPlayerInfo;
        private SpriteNumber spriteNum;
        /// <summary>
        /// Holds three structs, one per Get/titleN row. Because this is an array of a struct type,
        /// bonusInfoArray[i].Method() changes the element in place; copying an element into a local
        /// first would change only the copy.
        /// </summary>
        private LevelBonusInfo[] bonusInfoArray = new LevelBonusInfo[3];
        private UITweenCollector tweenCollector;

        /// <summary>
        /// Keeps the owner cast to ProcPlayerInfo so the panel can invoke and clear the proc's
        /// closeLevelUpUIEvent; an owner of another type would leave the field null.
        /// </summary>
        public UILevelUp(ProcBase proc) : base(proc)
        {
            _pixelPerfect = false;
            _anchor = UIAnchor.Side.Center;
            _prefabName = "UITeamLevelUp";
            procPlayerInfo = proc as ProcPlayerInfo;
        }

        /// <summary>
        /// Binds the prefab's children. The bonus rows are looked up as Get/title0, Get/title1 and
        /// Get/title2, each with a num child, and the prefab must contain them because each Find
        /// result is used without a null check.
        /// </summary>
        protected override void V_Create()
        {
            cancelBtnObj = _panelTransform.Find("NoBtn").gameObject;
            cancelBtnCollider = cancelBtnObj.GetComponent<BoxCollider>();
            spriteNum = _panelTransform.Find("Level").GetComponent<SpriteNumber>();

            Transform titleTrans = null;
            Transform numTrans = null;
            for (int i = 0; i < bonusInfoArray.Length; i++)
            {
                titleTrans = _panelTransform.Find("Get/title" + i.ToString());
                numTrans = titleTrans.Find("num");
                // SetBonusLabel also hides the row and marks it empty, so all three rows start
                // blank.
                bonusInfoArray[i].SetBonusLabel(titleTrans, numTrans);
            }

            tweenCollector = _panelTransform.GetComponent<UITweenCollector>();
        }

        /// <summary>
        /// When the panel hides, every delegate in the callback's invocation list is removed and
        /// the field is set to null. A callback registered for one level-up therefore cannot fire
        /// for a later one.
        /// </summary>
        protected override void V_postVisible(bool isVisible)
        {
            if (!isVisible)
            {
                if (procPlayerInfo.closeLevelUpUIEvent != null)
                {
                    var invokeList = procPlayerInfo.closeLevelUpUIEvent.GetInvocationList();
                    for (int i = 0; i < invokeList.Length; i++)
                    {
                        procPlayerInfo.closeLevelUpUIEvent -= (CloseLevelUpUIDelegate)invokeList[i];
                    }
                    procPlayerInfo.closeLevelUpUIEvent = null;
                }
            }
        }

        /// <summary>
        /// Handles clicks only. The cancel button invokes the callback before hiding because hiding
        /// runs V_postVisible, which clears the callback; swapping the two steps would drop the
        /// call.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            if (e.eventType != NguiEventType.onClick) { return false; }

            if (e.fromGameObj.Equals(cancelBtnObj))
            {
                if (procPlayerInfo.closeLevelUpUIEvent != null)
                {
                    procPlayerInfo.closeLevelUpUIEvent();
                }

                visible = false;
                return true;
            }

            return false;
        }

        protected override bool V_OnPlaySound(aNguiEvent e)
        {
            return true;
        }

        /// <summary>
        /// One bonus row: the title and number labels plus the row's GameObject, which is active
        /// only while the row holds content. SetLevelBonusContent uses bIsHavingContent to find the
        /// next free row.
        /// </summary>
        struct LevelBonusInfo
        {
            UILabel titleLabel;
            UILabel numLabel;

            GameObject infoObj;

            bool bIsHavingContent;
            public bool IsHavingContent { get { return bIsHavingContent; } }

            public void SetBonusLabel(Transform titleTrans, Transform numTrans)
            {
                titleLabel = titleTrans.GetComponent<UILabel>();
                numLabel = numTrans.GetComponent<UILabel>();
                infoObj = titleTrans.gameObject;

                infoObj.SetActive(false);
                bIsHavingContent = false;
            }

            /// <summary>
            /// The null checks let a row record content even if a label is missing; the row counts
            /// as used either way.
            /// </summary>
            public void SetBonusContent(string title, string num)
            {
                if (infoObj != null)
                {
                    infoObj.SetActive(true);
                }
                if (titleLabel != null)
                {
                    titleLabel.text = title;
                }
                if (numLabel != null)
                {
                    numLabel.text = num;
                }

                bIsHavingContent = true;
            }

            /// <summary>
            /// Hides the row, blanks both labels and frees the slot for the next
            /// SetLevelBonusContent call.
            /// </summary>
            public void ClearContent()
            {
                if (infoObj != null)
                {
                    infoObj.SetActive(false);
                }
                if (titleLabel != null)
                {
                    titleLabel.text = string.Empty;
                }
                if (numLabel != null)
                {
                    numLabel.text = string.Empty;
                }

                bIsHavingContent = false;
            }
        }

        /// <summary>
        /// Writes into the first empty row with a plus sign, so num 5 becomes "+5". When all three
        /// rows are already filled the call does nothing, and that bonus is not shown.
        /// </summary>
        private void SetLevelBonusContent(string titleText, int num)
        {
            for (int i = 0; i < bonusInfoArray.Length; i++)
            {
                if (!bonusInfoArray[i].IsHavingContent)
                {
                    bonusInfoArray[i].SetBonusContent(titleText, "+" + num.ToString());
                    break;
                }
            }
        }

        private void ClearLevelBonusContent()
        {
            for (int i = 0; i < bonusInfoArray.Length; i++)
            {
                bonusInfoArray[i].ClearContent();
            }
        }

        /// <summary>
        /// Resets the panel for a new level-up: old rows are cleared first so they don't occupy
        /// slots, the cancel button is blocked, the level number is set and the tween collection
        /// restarts from its beginning.
        /// </summary>
        public void ShowLevelUpUI(int oldLevel, int newLevel)
        {
            ClearLevelBonusContent();

            cancelBtnCollider.enabled = false;

            spriteNum.SetNum(newLevel);

            tweenCollector.ResetToBeginning();
            tweenCollector.PlayForward();

            // Both rows come from the level table keyed by level and are dereferenced without a
            // null check, so both levels must exist in the table.
            LevelRow oldLevelRow = TableManager.GetItem<LevelTable, LevelRow>((uint)oldLevel);
            LevelRow newLevelRow = TableManager.GetItem<LevelTable, LevelRow>((uint)newLevel);

            // Each limit that grew adds a row with the difference, in this fixed order: EP, BP,
            // card, friend, item, skill, deck. Only the first three increases fit. For example, if
            // maxEp goes from 50 to 55, the first row reads +5.
            if (newLevelRow.maxEp > oldLevelRow.maxEp)
            {
                SetLevelBonusContent(TableManager.GetString(848), newLevelRow.maxEp - oldLevelRow.maxEp);
            }
            if (newLevelRow.maxBp > oldLevelRow.maxBp)
            {
                SetLevelBonusContent(TableManager.GetString(849), newLevelRow.maxBp - oldLevelRow.maxBp);
            }
            if (newLevelRow.maxCard > oldLevelRow.maxCard)
            {
                SetLevelBonusContent(TableManager.GetString(850), newLevelRow.maxCard - oldLevelRow.maxCard);
            }
            if (newLevelRow.maxFriend > oldLevelRow.maxFriend)
            {
                SetLevelBonusContent(TableManager.GetString(851), newLevelRow.maxFriend - oldLevelRow.maxFriend);
            }
            if (newLevelRow.maxItem > oldLevelRow.maxItem)
            {
                SetLevelBonusContent(TableManager.GetString(852), newLevelRow.maxItem - oldLevelRow.maxItem);
            }	
            if (newLevelRow.maxSkill > oldLevelRow.maxSkill)
            {
                SetLevelBonusContent(TableManager.GetString(853), newLevelRow.maxSkill - oldLevelRow.maxSkill);
            }
            if (newLevelRow.maxDeck > oldLevelRow.maxDeck)
            {
                SetLevelBonusContent(TableManager.GetString(854), newLevelRow.maxDeck - oldLevelRow.maxDeck);
            }

            UIAudio.Instance.PlaySound(UISound.FinalResult);

            // Runs on Main's coroutine runner, and the coroutine re-enables the cancel collider
            // after two seconds of scaled game time.
            Main.Instance.StartCoroutine(DelayEnableCancelCollider());
        }

        IEnumerator DelayEnableCancelCollider()
        {
            yield return new WaitForSeconds(2f);
            cancelBtnCollider.enabled = true;
        }
    }

    /// <summary>
    /// Refill popup for one of the four add types. It lists three items that restore the chosen
    /// value and lets the player use one if they own it and the value is below its cap. When none
    /// of the third item is owned, its use button is replaced by a mall purchase.
    /// </summary>
    class UIPlayerAdd : WndBase
    {
        private const int MAX_ITEM_COUNT = 3;

        private ProcPlayerInfo _procPlayerInfo = null;
        private GameObject _item1BtnObj = null;
        private GameObject _item2BtnObj = null;
        private GameObject _item3BtnObj = null;

        private GameObject _buyBtnObj = null;
        private GameObject _bgObj = null;
        private GameObject _cancelBtnObj = null;

        private UITexture _item1Icon = null;
        private UITexture _item2Icon = null;
        private UITexture _item3Icon = null;

        private UIButton _item1Btn;
        private UIButton _item2Btn;

        private UILabel _item1BtnStr;
        private UILabel _item2BtnStr;

        private TweenScale _ani = null;

        /// <summary>
        /// Set by showAdd; the item IDs, mall entry, every text update and the validation in
        /// checkItem and canUse all depend on it.
        /// </summary>
        private int _currType = ADD_TYPE_EP;
        /// <summary>
        /// Slot item IDs and the mall entry for the buy button, filled by updateItems for the
        /// current type. They hold zeros until the popup is first shown.
        /// </summary>
        private int[] _itemIDs = new int[MAX_ITEM_COUNT];
        private int _mallID = 0;
        /// <summary>
        /// Use-request cooldown, set after each request and counted down by Tick_UIPlayerAdd.
        /// Further use clicks are ignored while it is above zero.
        /// </summary>
        private int _timer = 0;

        public UIPlayerAdd(ProcBase proc)
            : base(proc)
        {
            _pixelPerfect = false;
            _prefabName = "UIAdd";
            _procPlayerInfo = proc as ProcPlayerInfo;
        }

        /// <summary>
        /// Caches child objects and hides the buy button until updateItem3 decides whether to show
        /// it. Registers for the four PlayerData value updates, and registers Tick_UIPlayerAdd with
        /// Main under that name to drive the cooldown.
        /// </summary>
        protected override void V_Create()
        {
            _item1BtnObj = _panelTransform.Find("MainFrame/Item_1/Btn_use1").gameObject;
            _item2BtnObj = _panelTransform.Find("MainFrame/Item_2/Btn_use2").gameObject;
            _item3BtnObj = _panelTransform.Find("MainFrame/Item_3/Btn_use3").gameObject;

            _buyBtnObj = _panelTransform.Find("MainFrame/Item_3/Btn_buy").gameObject;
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

            _ani = _panelTransform.GetComponent<TweenScale>();

            PlayerData.instance.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_EP, localGameUpdater);
            PlayerData.instance.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_BP, localGameUpdater);
            PlayerData.instance.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_AP, localGameUpdater);
            PlayerData.instance.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_CP, localGameUpdater);

            Main.Instance.IkRegInvoke(new Main.RegInvokeData("Tick_UIPlayerAdd", 1, Tick_UIPlayerAdd));
        }

        protected override void V_Destroy()
        {
            PlayerData.instance.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_EP, localGameUpdater);
            PlayerData.instance.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_BP, localGameUpdater);
            PlayerData.instance.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_AP, localGameUpdater);
            PlayerData.instance.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_CP, localGameUpdater);
        }

        /// <summary>
        /// The three use buttons share one table string; the buy button gets a different one.
        /// </summary>
        protected override void V_ProcessLabel()
        {
            string tempStr = TableManager.GetString(1038);

            SetUILabel("MainFrame/Item_1/Btn_use1/Label", tempStr);
            SetUILabel("MainFrame/Item_2/Btn_use2/Label", tempStr);
            SetUILabel("MainFrame/Item_3/Btn_use3/Label", tempStr);

            tempStr = TableManager.GetString(1039);
            SetUILabel("MainFrame/Item_3/Btn_buy/Label", tempStr);
        }

        /// <summary>
        /// Each time the popup opens, its scale tween restarts from the beginning so the opening
        /// animation plays again.
        /// </summary>
        protected override void V_postVisible(bool isVisible)
        {
            if (isVisible && _ani != null)
            {
                _ani.ResetToBeginning();
                _ani.PlayForward();
            }
        }

        /// <summary>
        /// Handles clicks on the three use buttons, buy and cancel, plus clicks or presses on the
        /// background. ov starts true and every branch keeps it true, so this returns true for
        /// every event.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool ov = true;
            if (e.eventType == NguiEventType.onClick)
            {
                if (e.fromGameObj.Equals(_item1BtnObj))
                {
                    // canUse runs first and shows its own message when it refuses. A click that
                    // canUse accepts is still dropped while _timer is above zero.
                    if (canUse(_itemIDs[0]))
                    {
                        if (_timer <= 0)
                        {
                            NetRequest.instance.requestUseItem(_itemIDs[0]);
                            // Starts the cooldown, so rapid repeat clicks send at most one request
                            // per tick.
                            _timer = 1;
                        }
                    }

                    ov = true;
                }
                else if (e.fromGameObj.Equals(_item2BtnObj))
                {
                    if (canUse(_itemIDs[1]))
                    {
                        if (_timer <= 0)
                        {
                            NetRequest.instance.requestUseItem(_itemIDs[1]);
                            _timer = 1;
                        }
                    }

                    ov = true;
                }
                else if (e.fromGameObj.Equals(_item3BtnObj))
                {
                    if (canUse(_itemIDs[2]))
                    {
                        if (_timer <= 0)
                        {
                            NetRequest.instance.requestUseItem(_itemIDs[2]);
                            _timer = 1;
                        }
                    }

                    ov = true;
                }
                else if (e.fromGameObj.Equals(_buyBtnObj))
                {

                    {
                        #region add for coin 
                        // Looks up the mall row for _mallID of the current type; if the row is
                        // missing, the click ends with nothing sent.
                        MallRow row = TableManager.GetItem<MallTable, MallRow>((uint)_mallID);
                        if (row == null)
                        {
                            return true;
                        }

                        // Compares gold with the current price from mallMgr rather than a fixed
                        // table price. For example, gold 40 against a cost of 50 shows the
                        // LessCoin error and sends nothing.
                        if (PlayerData.instance.gold < PlayerData.instance.mallMgr.getNowCost(row.id))
                        {
                            MainBaseBehaviour.procMgr.showErrorMsgBox((int)ERROR_ID.LessCoin, null, null);
                            return true;
                        }
                        #endregion

                        NetRequest.instance.requestBuyMallItem(_mallID);
                        // The waiting indicator stays up until the proc receives the add-mall or
                        // update-mall reply and calls showWaiting(false).
                        MainBaseBehaviour.procMgr.showWaiting(true);

                        ov = true;
                    }

                }

                else if (e.fromGameObj.Equals(_cancelBtnObj) || e.fromGameObj.Equals(_bgObj))
                {
                    // Closes through the proc, which calls back into showAdd(false, _currType);
                    // the type is passed on unchanged.
                    _procPlayerInfo.showAdd(false, _currType);
                    ov = true;
                }

            }
            else if (e.eventType == NguiEventType.onPress)
            {
                // A press on the background also closes, so the popup is dismissed on touch-down
                // without waiting for a click.
                if (e.fromGameObj.Equals(_bgObj))
                {
                    _procPlayerInfo.showAdd(false, _currType);
                    ov = true;
                }
            }
            return ov;
        }

        /// <summary>
        /// Refreshes only the refill-time label, and only when the updated value matches the open
        /// type; a BP update is ignored while EP is shown. This runs whether or not the popup is
        /// visible.
        /// </summary>
        private void localGameUpdater(eGameDataUpdate eventName, ArrayList args)
        {
            switch (eventName)
            {
                case eGameDataUpdate.ON_UPDATE_EP:
                    {
                        if (_currType == ADD_TYPE_EP)
                        {
                            updateTime();
                        }
                    }
                    break;
                case eGameDataUpdate.ON_UPDATE_BP:
                    {
                        if (_currType == ADD_TYPE_BP)
                        {
                            updateTime();
                        }
                    }
                    break;
                case eGameDataUpdate.ON_UPDATE_AP:
                    {
                        if (_currType == ADD_TYPE_AP)
                        {
                            updateTime();
                        }
                    }
                    break;
                case eGameDataUpdate.ON_UPDATE_CP:
                    {
                        if (_currType == ADD_TYPE_CP)
                        {
                            updateTime();
                        }
                    }
                    break;
                case eGameDataUpdate.ON_UPDATE_AP_MAX:
                    break;
                case eGameDataUpdate.ON_UPDATE_AP_TIME:
                    break;
            }
        }

        /// <summary>
        /// Counts _timer down by one per call and stops at zero.
        /// </summary>
        private void Tick_UIPlayerAdd(object arg)
        {
            if (_timer > 0)
            {
                _timer--;
            }
        }

        /// <summary>
        /// visible is set before _currType, and content is rebuilt only when opening. Closing still
        /// overwrites _currType with the passed type.
        /// </summary>
        public void showAdd(bool show, int type)
        {
            visible = show;
            _currType = type;

            if (show == true)
            {
                updateAll();
            }
        }

        /// <summary>
        /// Refreshes every slot whose ID matches, then the help text. An ID that is not in the
        /// current slots refreshes only the help text.
        /// </summary>
        public void updateItemCount(int itemID)
        {
            for (int i = 0; i < MAX_ITEM_COUNT; i++)
            {
                if (_itemIDs[i] != itemID) { continue; }

                if (i == 0)
                {
                    updateItem1();
                }
                else if (i == 1)
                {
                    updateItem2();
                }
                else if (i == 2)
                {
                    updateItem3();
                }
            }

            updateHelp();
        }

        #region private
        /// <summary>
        /// Full rebuild for the current type; updateItems also reloads the slot IDs that
        /// updateItemCount and the click handlers read.
        /// </summary>
        private void updateAll()
        {
            updateTitle();
            updateHelp();
            updateTime();
            updateItems();
        }

        /// <summary>
        /// An unknown type leaves the title label as it was.
        /// </summary>
        private void updateTitle()
        {
            switch (_currType)
            {
                case ADD_TYPE_EP:
                    SetUILabel("MainFrame/Label_title", TableManager.GetString(1031));
                    break;
                case ADD_TYPE_BP:
                    SetUILabel("MainFrame/Label_title", TableManager.GetString(1032));
                    break;
                case ADD_TYPE_AP:
                    SetUILabel("MainFrame/Label_title", TableManager.GetString(1206));
                    break;
                case ADD_TYPE_CP:
                    SetUILabel("MainFrame/Label_title", TableManager.GetString(1211));
                    break;
            }
        }

        /// <summary>
        /// An unknown type sets the help label to an empty string.
        /// </summary>
        private void updateHelp()
        {
            string tempStr = string.Empty;
            switch (_currType)
            {
                case ADD_TYPE_EP:
                    tempStr = TableManager.GetString(1033);
                    break;
                case ADD_TYPE_BP:
                    tempStr = TableManager.GetString(1034);
                    break;
                case ADD_TYPE_AP:
                    tempStr = TableManager.GetString(1207);
                    break;
                case ADD_TYPE_CP:
                    tempStr = TableManager.GetString(1213);
                    break;
            }

            SetUILabel("MainFrame/Label_Help", tempStr);
        }

        // for update time
        private void updateTime()
        {
            // The full-time value is divided by 60 with integer division, so 150 gives 2 and 59
            // gives 0. A value of zero or less leaves the label empty.
            string tempStr = string.Empty;
            int tempInt = 0;

            switch (_currType)
            {
                case ADD_TYPE_EP:
                    tempInt = PlayerData.instance.getEpFullTime();
                    if (tempInt > 0)
                    {
                        tempStr = string.Format(TableManager.GetString(1044), tempInt / 60);
                    }
                    break;
                case ADD_TYPE_BP:
                    tempInt = PlayerData.instance.getBpFullTime();
                    if (tempInt > 0)
                    {
                        tempStr = string.Format(TableManager.GetString(1045), tempInt / 60);
                    }
                    break;
                case ADD_TYPE_AP:
                    tempInt = PlayerData.instance.getApFullTime();
                    if (tempInt > 0)
                    {
                        tempStr = string.Format(TableManager.GetString(1209), tempInt / 60);
                    }
                    break;
                case ADD_TYPE_CP:
                    tempInt = PlayerData.instance.getCpFullTime();
                    if (tempInt > 0)
                    {
                        tempStr = string.Format(TableManager.GetString(1215), tempInt / 60);
                    }
                    break;
            }

            SetUILabel("MainFrame/Label_time", tempStr);
        }

        /// <summary>
        /// Assigns the three item IDs and the mall ID for each type. For an unknown type it returns
        /// early, which keeps the previous IDs and leaves the slots as they were.
        /// </summary>
        private void updateItems()
        {
            switch (_currType)
            {
                case ADD_TYPE_EP:
                    _itemIDs[0] = 522;
                    _itemIDs[1] = 523;
                    _itemIDs[2] = 524;
                    _mallID = 1;
                    break;
                case ADD_TYPE_BP:
                    _itemIDs[0] = 525;
                    _itemIDs[1] = 526;
                    _itemIDs[2] = 527;
                    _mallID = 3;
                    break;
                case ADD_TYPE_AP:
                    _itemIDs[0] = 544;
                    _itemIDs[1] = 545;
                    _itemIDs[2] = 546;
                    _mallID = 22;
                    break;
                case ADD_TYPE_CP:
                    _itemIDs[0] = 547;
                    _itemIDs[1] = 548;
                    _itemIDs[2] = 549;
                    _mallID = 23;
                    break;

                default://ERROR
                    return;
            }

            updateItem1();
            updateItem2();
            updateItem3();
        }

        /// <summary>
        /// Builds slot 1: it validates the item against the type, formats its description with
        /// row.param1, loads its icon and owned count, and enables the use button only when at
        /// least one is owned.
        /// </summary>
        private void updateItem1()
        {
            int itemID = _itemIDs[0];

            // A failing checkItem has already shown a message; returning here leaves the slot's
            // previous contents on screen.
            ItemRow row = checkItem(itemID);
            if (row == null) { return; }

            string tempStr = string.Empty;
            // Only EP and BP items have a description format here. For AP or CP items tempStr
            // stays empty, so string.Format yields an empty label.
            if (row.type1 == (int)ItemType.EP)
            {
                tempStr = TableManager.GetString(1035);
            }
            else if (row.type1 == (int)ItemType.BP)
            {
                tempStr = TableManager.GetString(1036);
            }

            SetUILabel("MainFrame/Item_1/Label_item_1", string.Format(tempStr, row.param1));

            IconLoader.Instance.loadIcon(TableManager.getItemIcon((uint)itemID), _item1Icon);

            int haveNum = PlayerData.instance.itemMgr.GetItemNum(itemID);

            // The owned count is shown as x followed by the number, for example x3.
            SetUILabel("MainFrame/Item_1/Label", string.Format("x{0}", haveNum));

            // The enabled and disabled states set isEnabled, the button state and its colour
            // together, and tint the label white or grey to match.
            if (haveNum > 0)
            {
                _item1Btn.isEnabled = true;
                _item1Btn.state = UIButtonColor.State.Normal;
                _item1Btn.UpdateColor(true);
                _item1BtnStr.color = Color.white;
            }
            else
            {
                _item1Btn.isEnabled = false;
                _item1Btn.state = UIButtonColor.State.Disabled;
                _item1Btn.UpdateColor(true);
                _item1BtnStr.color = Color.grey;
            }
        }

        /// <summary>
        /// Same steps as updateItem1, applied to slot 2 with its own button and label references.
        /// </summary>
        private void updateItem2()
        {
            int itemID = _itemIDs[1];

            ItemRow row = checkItem(itemID);
            if (row == null) { return; }

            string tempStr = string.Empty;
            if (row.type1 == (int)ItemType.EP)
            {
                tempStr = TableManager.GetString(1035);
            }
            else if (row.type1 == (int)ItemType.BP)
            {
                tempStr = TableManager.GetString(1036);
            }

            SetUILabel("MainFrame/Item_2/Label_item_2", string.Format(tempStr, row.param1));

            IconLoader.Instance.loadIcon(TableManager.getItemIcon((uint)itemID), _item2Icon);

            int haveNum = PlayerData.instance.itemMgr.GetItemNum(itemID);

            SetUILabel("MainFrame/Item_2/Label", string.Format("x{0}", haveNum));

            if (haveNum > 0)
            {
                _item2Btn.isEnabled = true;
                _item2Btn.state = UIButtonColor.State.Normal;
                _item2Btn.UpdateColor(true);
                _item2BtnStr.color = Color.white;
            }
            else
            {
                _item2Btn.isEnabled = false;
                _item2Btn.state = UIButtonColor.State.Disabled;
                _item2Btn.UpdateColor(true);
                _item2BtnStr.color = Color.grey;
            }
        }

        /// <summary>
        /// Slot 3 differs: with none owned, its use button is hidden and the buy button shown in
        /// its place. The price comes from mallMgr's current cost for _mallID, or is left blank if
        /// the mall row is missing.
        /// </summary>
        private void updateItem3()
        {
            int itemID = _itemIDs[2];

            ItemRow row = checkItem(itemID);
            if (row == null) { return; }

            string tempStr = string.Empty;
            if (row.type1 == (int)ItemType.EP)
            {
                tempStr = TableManager.GetString(1035);
            }
            else if (row.type1 == (int)ItemType.BP)
            {
                tempStr = TableManager.GetString(1036);
            }

            SetUILabel("MainFrame/Item_3/Label_item_3", string.Format(tempStr, row.param1));

            IconLoader.Instance.loadIcon(TableManager.getItemIcon((uint)itemID), _item3Icon);

            int haveNum = PlayerData.instance.itemMgr.GetItemNum(itemID);

            SetUILabel("MainFrame/Item_3/Label", string.Format("x{0}", haveNum));

            if (haveNum > 0)
            {
                _item3BtnObj.SetActive(true);
                _buyBtnObj.SetActive(false);
            }
            else
            {
                _item3BtnObj.SetActive(false);
                _buyBtnObj.SetActive(true);
                MallRow mallRow = TableManager.GetItem<MallTable, MallRow>((uint)_mallID);

                if (mallRow != null)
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
        /// Returns the item row only if it exists and its type1 matches the ItemType for _currType.
        /// Any failure shows a message box and returns null.
        /// </summary>
        private ItemRow checkItem(int itemID)
        {
            ItemRow row = TableManager.GetItem<ItemTable, ItemRow>((uint)itemID);
            if (row == null) { MainBaseBehaviour.procMgr.showMsgBox(string.Empty, itemID + " item is null"); return null; }

            if (_currType == ADD_TYPE_EP)
            {
                if (row.type1 != (int)ItemType.EP)
                {
                    MainBaseBehaviour.procMgr.showMsgBox(string.Empty, itemID + " item type is not ep");
                    return null;
                }
            }
            else if (_currType == ADD_TYPE_BP)
            {
                if (row.type1 != (int)ItemType.BP)
                {
                    MainBaseBehaviour.procMgr.showMsgBox(string.Empty, itemID + " item type is not bp");
                    return null;
                }
            }
            else if (_currType == ADD_TYPE_AP)
            {
                if (row.type1 != (int)ItemType.AP)
                {
                    MainBaseBehaviour.procMgr.showMsgBox(string.Empty, itemID + " item type is not ap");
                    return null;
                }
            }
            else if (_currType == ADD_TYPE_CP)
            {
                if (row.type1 != (int)ItemType.CP)
                {
                    MainBaseBehaviour.procMgr.showMsgBox(string.Empty, itemID + " item type is not cp");
                    return null;
                }
            }
            else
            {
                MainBaseBehaviour.procMgr.showMsgBox(string.Empty, "add type is error");
                return null;
            }

            return row;
        }

        /// <summary>
        /// Decides whether a use request may be sent: the item must exist, be owned and match the
        /// current type, and the value must be below its cap. Each refusal shows a message before
        /// returning false.
        /// </summary>
        private bool canUse(int itemID)
        {
            ItemRow row = TableManager.GetItem<ItemTable, ItemRow>((uint)itemID);
            if (row == null) { MainBaseBehaviour.procMgr.showMsgBox(string.Empty, itemID + " item is null"); return false; }

            int haveNum = PlayerData.instance.itemMgr.GetItemNum(itemID);
            if (haveNum <= 0)
            {
                MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(1029));
                return false;
            }

            if (_currType == ADD_TYPE_EP)
            {
                if (row.type1 != (int)ItemType.EP)
                {
                    MainBaseBehaviour.procMgr.showMsgBox(string.Empty, itemID + " item type is not ep");
                    return false;
                }

                // EP's cap comes from param1 of the formula table's max_ep row when that row
                // exists, otherwise from PlayerData.epLimit. With a cap of 100 and ep of 100, the
                // difference is not above zero, so the full message is shown.
                FormulaRow epLimitRow = TableManager.GetItem<FormulaTable, FormulaRow>((uint)FormulaKeys.max_ep);
                if (epLimitRow == null)
                {
                    if (PlayerData.instance.epLimit - PlayerData.instance.ep > 0)
                    {
                        return true;
                    }
                }
                else
                {
                    if (epLimitRow.param1 - PlayerData.instance.ep <= 0)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(1040));
                        return false;
                    }

                    return true;
                }
            }
            else if (_currType == ADD_TYPE_BP)
            {
                if (row.type1 != (int)ItemType.BP)
                {
                    MainBaseBehaviour.procMgr.showMsgBox(string.Empty, itemID + " item type is not bp");
                    return false;
                }

                // BP, AP and CP apply the same cap test using their PlayerData limit fields, and
                // the difference must be positive. For example, bpLimit 30 with bp 29 allows use.
                if (PlayerData.instance.bpLimit - PlayerData.instance.bp <= 0)
                {
                    MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(1041));
                    return false;
                }

                return true;
            }
            else if (_currType == ADD_TYPE_AP)
            {
                if (row.type1 != (int)ItemType.AP)
                {
                    MainBaseBehaviour.procMgr.showMsgBox(string.Empty, itemID + " item type is not ap");
                    return false;
                }

                if (PlayerData.instance.apLimit - PlayerData.instance.ap <= 0)
                {
                    MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(1208));
                    return false;
                }

                return true;
            }
            else if (_currType == ADD_TYPE_CP)
            {
                if (row.type1 != (int)ItemType.CP)
                {
                    MainBaseBehaviour.procMgr.showMsgBox(string.Empty, itemID + " item type is not cp");
                    return false;
                }

                if (PlayerData.instance.cpLimit - PlayerData.instance.cp <= 0)
                {
                    MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(1214));
                    return false;
                }

                return true;
            }

            MainBaseBehaviour.procMgr.showMsgBox(string.Empty, "add type is error");
            return false;
        }

        /// <summary>
        /// Requests the third slot's item and sets a two-tick cooldown, guarded by the same _timer
        /// as the click handlers.
        /// </summary>
        private void onOKCB(ArrayList args)
        {
            if (_timer <= 0)
            {
                NetRequest.instance.requestUseItem(_itemIDs[2]);
                _timer = 2;
            }
        }
        #endregion
    }

    /// <summary>
    /// Header window that shows EP against its maximum with a refill timer, plus money and shop
    /// money. Its plus buttons open the refill popup, the gold mall or the add-money window. Values
    /// arrive through five PlayerData update events registered in V_Create and removed in
    /// V_Destroy.
    /// </summary>
    class UIPlayerInfo : WndBase
    {
        private ProcPlayerInfo _procPlayerInfo = null;

        #region ui object
        private GameObject
            _epLabelObj = null,
            _epMaxLabelObj = null,
            _epTimeLabelObj = null,
            _epPlusObj = null,

            _moneyLabelObj = null,
            _moneyPlusObj = null,

            _shopMoneyLabelObj = null,
            _shopMoneyPlusObj = null;

        private UILabel
            _epLabel = null,
            _epMaxLabel = null,
            _epTimeLabel = null,
            _moneyLabel = null,
            _shopMoneyLabel = null;

        private TweenPosition _tweenPos = null;
        #endregion

        /// <summary>
        /// Last EP and maximum written by setEp and setEpMax; setEp and setEpTime compare them to
        /// decide when to show the full text.
        /// </summary>
        private int _ep = 0;
        private int _maxEp = 0;
        /// <summary>
        /// The effect managers load their prefabs from Resources when UIPlayerInfo is constructed;
        /// their parents are attached later in V_Create.
        /// </summary>
        private ItemPickUpEffectMgr addEPEffect = new ItemPickUpEffectMgr("FX/UIEffect/PlayerInfo/UIFX_ItemPickupEP");
        private ItemPickUpEffectMgr addMoneyEffect = new ItemPickUpEffectMgr("FX/UIEffect/PlayerInfo/UIFX_ItemPickupMoney");
        /// <summary>
        /// Last X passed to setPos. It starts at 0, so a first call of setPos(0) returns early
        /// without moving the panel.
        /// </summary>
        private float curPosX = 0.0f;

        private UIPanel _uiPanel;

        public UIPlayerInfo(ProcBase proc)
            : base(proc)
        {
            _pixelPerfect = false;
            _prefabName = "UIHomeInfo";
            // fullStr is declared further down with an empty initializer. Field initializers run
            // before this constructor body, so this table string is the value that stays.
            fullStr = TableManager.GetString(1046);
            _procPlayerInfo = proc as ProcPlayerInfo;
        }

        /// <summary>
        /// The prefab must contain the EP, Money and ShopMoney children named here. After binding
        /// them, the window registers for updates, attaches the effect parents and fills all values
        /// once from PlayerData.
        /// </summary>
        protected override void V_Create()
        {
            _epLabelObj = _panelTransform.Find("EP/EPLabel").gameObject;
            _epMaxLabelObj = _panelTransform.Find("EP/EPLabel_Max").gameObject;
            _epTimeLabelObj = _panelTransform.Find("EP/EPtimeLabel").gameObject;
            _epPlusObj = _panelTransform.Find("EP/EP_Plus").gameObject;

            _moneyLabelObj = _panelTransform.Find("Money/MoneyLabel").gameObject;
            _moneyPlusObj = _panelTransform.Find("Money/Money_Plus").gameObject;

            _shopMoneyLabelObj = _panelTransform.Find("ShopMoney/ShopMoneyLabel").gameObject;
            _shopMoneyPlusObj = _panelTransform.Find("ShopMoney/ShopMoney_Plus").gameObject;

            _epLabel = _epLabelObj.GetComponent<UILabel>();
            _epMaxLabel = _epMaxLabelObj.GetComponent<UILabel>();
            _epTimeLabel = _epTimeLabelObj.GetComponent<UILabel>();
            _moneyLabel = _moneyLabelObj.GetComponent<UILabel>();
            _shopMoneyLabel = _shopMoneyLabelObj.GetComponent<UILabel>();

            _tweenPos = _panelGameObj.GetComponent<TweenPosition>();

            _uiPanel = _panelGameObj.GetComponent<UIPanel>();

            PlayerData.instance.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_EP, localGameUpdater);
            PlayerData.instance.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_EP_MAX, localGameUpdater);
            PlayerData.instance.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_EP_TIME, localGameUpdater);
            PlayerData.instance.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_GOLD, localGameUpdater);
            PlayerData.instance.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_MONEY, localGameUpdater);

            addEPEffect.SetParent(_panelTransform.Find("EP/EP_Icon"));
            addMoneyEffect.SetParent(_panelTransform.Find("Money/Money_Icon"));

            updateAllValue();
        }

        protected override void V_Destroy()
        {
            PlayerData.instance.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_EP, localGameUpdater);
            PlayerData.instance.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_EP_MAX, localGameUpdater);
            PlayerData.instance.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_EP_TIME, localGameUpdater);
            PlayerData.instance.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_GOLD, localGameUpdater);
            PlayerData.instance.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_MONEY, localGameUpdater);
        }

        protected override void V_ProcessLabel()
        {
        }

        /// <summary>
        /// The EP plus button opens this proc's refill popup for EP, shop money's plus opens the
        /// gold mall and money's plus opens the add-money window. Returns true for every event.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool ov = true;
            if (e.eventType == NguiEventType.onClick)
            {
                if (e.fromGameObj.Equals(_epPlusObj))
                {
                    _procPlayerInfo.showAdd(true, ADD_TYPE_EP);
                    ov = true;
                }
                else if (e.fromGameObj.Equals(_shopMoneyPlusObj))
                {
                    MainBaseBehaviour.procMgr.showMallGold(true);
                    ov = true;
                }
                else if (e.fromGameObj.Equals(_moneyPlusObj))
                {
                    MainBaseBehaviour.procMgr.showAddmoneyWnd(true);
                    ov = true;
                }
            }

            return ov;
        }

        /// <summary>
        /// Each update re-reads its value from PlayerData instead of using args.
        /// </summary>
        private void localGameUpdater(eGameDataUpdate eventName, ArrayList args)
        {
            switch (eventName)
            {
                case eGameDataUpdate.ON_UPDATE_EP:
                    {
                        setEp(PlayerData.instance.ep);
                    }
                    break;
                case eGameDataUpdate.ON_UPDATE_EP_MAX:
                    {
                        setEpMax(PlayerData.instance.epLimit);
                    }
                    break;
                case eGameDataUpdate.ON_UPDATE_EP_TIME:
                    {
                        setEpTime(PlayerData.instance.epCDTime);
                    }
                    break;
                case eGameDataUpdate.ON_UPDATE_MONEY:
                    {
                        setMoney(PlayerData.instance.money);
                    }
                    break;
                case eGameDataUpdate.ON_UPDATE_GOLD:
                    {
                        setShopMoney(PlayerData.instance.gold);
                    }
                    break;
            }
        }

        #region public
        public void updateAllValue()
        {
            setEpMax(PlayerData.instance.epLimit);
            setEp(PlayerData.instance.ep);
            setEpTime(PlayerData.instance.epCDTime);
            setMoney(PlayerData.instance.money);
            setShopMoney(PlayerData.instance.gold);
        }

        /// <summary>
        /// Places the panel at the given X and rebuilds the slide tween from Y 400 down to Y 0 at
        /// the same X, so later playTweenPos calls slide vertically in that column.
        /// </summary>
        public void setPos(int posX)
        {
            if (curPosX == posX)
            {
                return;
            }

            curPosX = posX;

            _panelTransform.localPosition = new Vector3(posX, 1.0f, 0);
            _tweenPos.from = new Vector3(posX, 400.0f, 0);
            _tweenPos.to = new Vector3(posX, 0.0f, 0);
        }

        /// <summary>
        /// Colours the value and shows the full text once EP reaches _maxEp. _maxEp is set by
        /// setEpMax, which updateAllValue calls before setEp.
        /// </summary>
        public void setEp(int ep)
        {
            _ep = ep;

            if (_ep >= _maxEp)
            {
                // At or above the maximum, the value is wrapped in an NGUI colour tag and the
                // timer label switches to the full text.
                _epLabel.text = string.Format("[E8FF56]{0}[-]", ep);
                _epTimeLabel.text = fullStr;
            }
            else
            {
                _epLabel.text = string.Format("{0}", ep);
            }
        }

        /// <summary>
        /// Changing the maximum does not recolour the current EP label; that waits for the next
        /// setEp.
        /// </summary>
        public void setEpMax(int ep)
        {
            _epMaxLabel.text = string.Format("/{0}", ep);
            _maxEp = ep;
        }

        /// <summary>
        /// A zero or negative time shows the full text only when EP has reached the maximum.
        /// Otherwise, and for any positive time, the time is formatted by
        /// ToolsHelp.convertTimeToStr.
        /// </summary>
        public void setEpTime(int time)
        {
            if (time <= 0)
            {
                if (_maxEp > _ep)
                {
                    _epTimeLabel.text = ToolsHelp.convertTimeToStr(time);
                }
                else
                {
                    _epTimeLabel.text = fullStr;
                }
            }
            else
            {
                _epTimeLabel.text = ToolsHelp.convertTimeToStr(time);
            }
        }

        public void setMoney(int money)
        {
            // Concatenating with an empty string converts the int to its decimal text.
            _moneyLabel.text = string.Empty + money;
        }

        public void setShopMoney(int money)
        {
            _shopMoneyLabel.text = string.Empty + money;
        }

        /// <summary>
        /// widgetsAreStatic is cleared before the tween plays so the panel redraws the moving
        /// widgets; EndTweenEvent sets it back to true.
        /// </summary>
        public void playTweenPos(bool forward)
        {
            if (_tweenPos != null)
            {
                _uiPanel.widgetsAreStatic = false;

                if (forward == false)
                {
                    _tweenPos.PlayReverse();
                }
                else
                {
                    _tweenPos.PlayForward();
                }
            }
        }

        public void PlayItemPickUpEffect(GameEventType eventType)
        {
            if (eventType == GameEventType.ADD_EP)
            {
                addEPEffect.Play();
            }
            else if (eventType == GameEventType.ADD_MONEY)
            {
                addMoneyEffect.Play();
            }
        }
        #endregion

        private string fullStr = string.Empty;

        public void updateGoldBtn()
        {
        }

        /// <summary>
        /// Restores the static-widget flag that playTweenPos cleared.
        /// </summary>
        private void EndTweenEvent()
        {
            _uiPanel.widgetsAreStatic = true;
        }
    }

    #region private class
    /// <summary>
    /// Spawns pickup effect instances under a parent transform and destroys them all together once
    /// one second passes with no new Play call.
    /// </summary>
    class ItemPickUpEffectMgr
    {
        Object effectPrefab;
        Transform parentTrans;
        /// <summary>
        /// True while a WaitForEffectFinish coroutine is running, so Play starts at most one at a
        /// time.
        /// </summary>
        bool bIsWaitingFinish;

        List<GameObject> curEffectObjList = new List<GameObject>();
        float waitTime = 1.0f;

        public ItemPickUpEffectMgr(string effectObjPath)
        {
            // A missing prefab is only logged here; construction still completes.
            effectPrefab = Resources.Load(effectObjPath);

            if (effectPrefab == null)
            {
                Debug.LogWarning("effectObj == null in ItemPickUpEffectMgr() " + effectObjPath);
            }
        }

        public void SetParent(Transform parent)
        {
            if (parent != null)
            {
                parentTrans = parent;
            }
            else
            {
                Debug.LogWarning("parent = null in SetParent()");
            }
        }

        /// <summary>
        /// Each call resets the countdown to one second, so instances pile up while plays keep
        /// coming. For example, plays at 0 s and 0.5 s are both destroyed near 1.5 s.
        /// </summary>
        public void Play()
        {
            waitTime = 1.0f;

            GameObject effectObj = Object.Instantiate(effectPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            Transform effectTrans = effectObj.transform;

            // The instance is placed at the parent's origin with unit scale, so it sits on the
            // icon whatever position it was instantiated at.
            effectTrans.parent = parentTrans;
            effectTrans.localPosition = Vector3.zero;
            effectTrans.localScale = Vector3.one;

            curEffectObjList.Add(effectObj);

            if (!bIsWaitingFinish)
            {
                Main.Instance.StartCoroutine(WaitForEffectFinish());
            }
        }

        IEnumerator WaitForEffectFinish()
        {
            bIsWaitingFinish = true;

            // Subtracts the frame time each frame until the shared waitTime, which Play may reset,
            // runs out; yield return 0 waits one frame.
            while (waitTime > 0)
            {
                waitTime -= Time.deltaTime;
                yield return 0;
            }

            // Destroys every instance collected so far, then clears the list and the flag so the
            // next Play starts a fresh wait.
            for (int i = 0; i < curEffectObjList.Count; i++)
            {
                Object.Destroy(curEffectObjList[i]);
            }

            curEffectObjList.Clear();
            bIsWaitingFinish = false;
        }
    }
    #endregion
}
