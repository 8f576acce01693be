/*
 * Runs a shop screen whose currency comes from the first process parameter, with a grid of
 * secret-shop slots and a separate mall list filtered by tabs. V_Proc_Create builds five windows:
 * background, item-info popup, secret-shop grid, mall list and tab bar. V_Create_End subscribes to
 * six network reply subjects, whose notifications arrive in V_onNetReplySubjectNotify and make the
 * matching window rebuild. A purchase takes several steps. A click stores the pending secret-shop
 * slot in _shopIndex or the mall row in _mallID, a confirm box sends the buy request, and the
 * matching update reply reads that field to show rewards before clearing it. Both list windows
 * also register on the mall manager's time updater, which keeps prices and countdowns current and
 * re-requests the shop once its refresh time passes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mars;

public class ProcSecretShop : EldaTor.ProcBase
{
    /// <summary>
    /// Mall row ID chosen in the mall list and waiting for confirmation or a server reply; 0 means
    /// nothing is pending. The mall list's click handler sets it, its cancel callback clears it,
    /// and the ON_UPDATE_MALL_REPLY branch acts only when it is nonzero and then resets it to 0.
    /// </summary>
    uint _mallID;
    /// <summary>
    /// Grid slot index of the secret-shop item being bought; -1 means none. The confirm callbacks
    /// return early when it is negative, and the ON_UPDATE_SHOP_REPLY branch shows rewards only
    /// when it is 0 or more.
    /// </summary>
    int _shopIndex = -1;
    /// <summary>
    /// Tab filter for the mall list: UIShoppingMallListScroll.UpdateListAll skips every row whose
    /// type differs from this value.
    /// </summary>
    eMallItemType _currentSelectType = eMallItemType.MIT_NORMAL;

    /// <summary>
    /// Changing the tab also redraws the mall list. It uses UpdateListAll(false), so the cached,
    /// already filtered ID list is reused and only the type filter is applied again. The tab bar
    /// sets this property with the tab index cast to eMallItemType.
    /// </summary>
    eMallItemType SelectType
    {
        get
        {
            return _currentSelectType;
        }
        set
        {
            _currentSelectType = value;
            // The window object can outlive its torn-down view, so the rebuild runs only while the
            // list window is not destroyed.
            if (!GetWndClass<UIShoppingMallListScroll>(DefWndNameID.UI_MALLLIST).beDestroyed)
            {
                GetWndClass<UIShoppingMallListScroll>(DefWndNameID.UI_MALLLIST).UpdateListAll(false);
            }
        }
    }

    protected override void V_Proc_Create()
    {
        // A missing or empty parameter list means currency 0. The value is stored on the shared
        // mall manager, so every window, label and request in this process reads the same
        // currency. Only currency 0 lets the mall button appear in UISecretShop.
        PlayerData.instance.mallMgr.Currency = (parList == null || parList.Count == 0) ? 0 : (int)parList[0];
        bEnableAddWnd = true;
        // Each window is registered under a DefWndNameID key, and every later GetWnd or
        // GetWndClass call looks it up by that same key.
        AddWnd(DefWndNameID.UI_MALLBG, new UIBG(this));
        AddWnd(DefWndNameID.UI_MALLITEMINFO, new UIItemInfo(this));
        AddWnd(DefWndNameID.UI_SECRETSHOP, new UISecretShop(this));
        AddWnd(DefWndNameID.UI_MALLLIST, new UIShoppingMallListScroll(this));
        AddWnd(DefWndNameID.UI_MALLTABLIST, new UIMallTabList(this));
        bEnableAddWnd = false;
    }

    protected override void V_Create_End()
    {
        // Only the secret-shop grid starts forced visible. The item info opens from an info
        // button. The mall list and tab bar become visible in the ON_MALL_LIST_REPLY branch.
        GetWnd(DefWndNameID.UI_MALLITEMINFO).forceVisible = false;
        GetWnd(DefWndNameID.UI_MALLLIST).forceVisible = false;
        GetWnd(DefWndNameID.UI_MALLTABLIST).forceVisible = false;
        GetWnd(DefWndNameID.UI_SECRETSHOP).forceVisible = true;
        // Every reply subject attached here reports back through V_onNetReplySubjectNotify below.
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_SHOP_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_ERROR_CODE_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_SHOP_LIST_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_DATA_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_MALL_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_MALL_LIST_REPLY).observer);
        // A RefreshTime of 0 means no shop data is held, and checkAllTime also resets it to 0 once
        // it has passed. In that case the loading indicator is shown and request 40 is sent with
        // the currency. The ON_SHOP_LIST_REPLY branch hides the indicator again.
        if (PlayerData.instance.mallMgr.RefreshTime == 0)
        {
            EldaTor.MainBaseBehaviour.procMgr.showLoading(true);
            NetRequest.instance.requestCommand(40, PlayerData.instance.mallMgr.Currency, true);
        }
        else
        {
            // With data already held, the shop-list subject is fired locally with null args. This
            // runs the same ON_SHOP_LIST_REPLY branch (grid rebuild, refresh-time label) without a
            // server round trip.
            NetReplyCollect.GetReplySubject(eNetCmd.NC_SHOP_LIST_REPLY).SubjectNotify(eSubjectKind.ON_SHOP_LIST_REPLY, null);
        }
    }

    protected override void V_Proc_Destroy()
    {
    }

    /// <summary>
    /// When the player holds at least one accessory item, opens a two-button box whose text is
    /// table string 640 formatted with RefreshCost. Confirming calls confirmSellAccessory. This
    /// check runs on every shop-list reply.
    /// </summary>
    void checkBagItem()
    {
        if (PlayerData.instance.itemMgr.getAccessoryItemCount() > 0)
        {
            EldaTor.MainBaseBehaviour.procMgr.showMsgBox2(string.Empty,
                string.Format(TableManager.GetString((uint)640), PlayerData.instance.mallMgr.RefreshCost.ToString()),
                confirmSellAccessory);
        }
    }

    /// <summary>
    /// Delegates to the mall list window, which answers from its own filtered ID list. The tab bar
    /// uses the answer to decide which tabs stay visible.
    /// </summary>
    bool CheckMerchantTypeCount(int iType)
    {
        return GetWndClass<UIShoppingMallListScroll>(DefWndNameID.UI_MALLLIST).CheckMerchantTypeCount(iType);
    }

    /// <summary>
    /// Counts the mall rows the player can buy right now, and returns 0 when the mall table is
    /// missing. It applies the same enable, level, sub-zone and sold-out checks as the mall list's
    /// RefreshItemList. It also skips mall IDs 1, 3, 22 and 23 and any row outside its start and
    /// end time. Callers only compare the result with 0 to show or hide the mall button.
    /// </summary>
    int CheckMallListEnableCount()
    {
        MallTable table = TableManager.GetTable<MallTable>();
        if (table == null)
        {
            return 0;
        }

        MallRow itemData = null;
        Mall mallData = null;
        // IDs are collected only to be counted, so only the final Count matters.
        List<uint> enableList = new List<uint>();
        List<Mall> dataList = PlayerData.instance.mallMgr.getMallList();
        int len = dataList.Count;
        for (int i = 0; i < len; ++i)
        {
            mallData = dataList[i];
            if (mallData == null)
            {
                continue;
            }

            itemData = table.GetItem((uint)mallData.ID);
            if (itemData == null)
            {
                continue;
            }

            if (itemData.enable == 0)
            {
                continue;
            }

            // These four IDs are left out of this count only. The mall list's own RefreshItemList
            // does not exclude them, so the mall button can be hidden while such rows would still
            // be listed.
            if (mallData.ID == 1 || mallData.ID == 3 || mallData.ID == 22 || mallData.ID == 23)
            {
                continue;
            }

            if (PlayerData.instance.level < itemData.unlockLevel)
            {
                continue;
            }

            if (itemData.unlockSubZone > 0 && PlayerData.instance.subZoneMgr.GetSubZone(itemData.unlockSubZone) == null)
            {
                continue;
            }

            // The sign of limit is ignored through Mathf.Abs, and a limit of 0 means unlimited.
            // For example, limit -3 with buyCount 3 counts as sold out and is skipped, while
            // buyCount 2 is still counted.
            if ((itemData.limit != 0) && (mallData.buyCount == Mathf.Abs(itemData.limit)))
            {
                continue;
            }

            // An empty startTime means no start bound. Otherwise the string is parsed with
            // Convert.ToDateTime under the current culture and compared with local DateTime.Now,
            // and a start still in the future skips the row. A string that cannot be parsed throws
            // FormatException out of this method.
            if (!itemData.startTime.Equals(string.Empty))
            {
                DateTime startTime = System.Convert.ToDateTime(itemData.startTime);
                if ((DateTime.Now - startTime).TotalSeconds < 0d)
                {
                    continue;
                }
            }

            if (!itemData.endTime.Equals(string.Empty))
            {
                // Same parsing as the start time; a row whose end time has already passed is
                // skipped.
                DateTime endTime = System.Convert.ToDateTime(itemData.endTime);
                if ((DateTime.Now - endTime).TotalSeconds > 0d)
                {
                    continue;
                }
            }
            enableList.Add((uint)mallData.ID);
        }
        return enableList.Count;
    }

    /// <summary>
    /// Confirm callback of the box opened in checkBagItem. It sends request 33 with argument 26 and
    /// shows the waiting indicator. A later reply branch that calls showWaiting(false) hides the
    /// indicator again.
    /// </summary>
    void confirmSellAccessory(ArrayList args)
    {
        NetRequest.instance.requestCommand(33, 26, true);
        EldaTor.MainBaseBehaviour.procMgr.showWaiting(true);
    }

    /// <summary>
    /// The list and its tab bar are always shown or hidden together. The mall-list reply shows them
    /// and the tab bar's close button hides them.
    /// </summary>
    void ShowMallList(bool visible)
    {
        GetWnd(DefWndNameID.UI_MALLLIST).visible = visible;
        GetWnd(DefWndNameID.UI_MALLTABLIST).visible = visible;
    }

    protected override void V_onNetReplySubjectNotify(Subject suject, eSubjectKind notifyKind, ArrayList args)
    {
        // Each branch handles one reply kind. Most branches first hide the waiting indicator that
        // the request sender turned on, then redraw only windows that are not destroyed.
        switch (notifyKind)
        {
            // After an error the grid and the mall list are both reloaded from the mall manager
            // with UpdateListAll(true), so the views show the stored state again.
            case eSubjectKind.ON_ERROR_CODE_REPLY:
                EldaTor.MainBaseBehaviour.procMgr.showWaiting(false);
                if (!GetWnd(DefWndNameID.UI_SECRETSHOP).beDestroyed)
                {
                    GetWndClass<UISecretShop>(DefWndNameID.UI_SECRETSHOP).UpdateListAll(true);
                }
                if (!GetWndClass<UIShoppingMallListScroll>(DefWndNameID.UI_MALLLIST).beDestroyed)
                {
                    GetWndClass<UIShoppingMallListScroll>(DefWndNameID.UI_MALLLIST).UpdateListAll(true);
                }
                break;

            case eSubjectKind.ON_UPDATE_MONEY_REPLY:
                // args[0] is read as a success flag and args[1] as an int amount. Only on success
                // is the waiting indicator hidden. The message with table string 641 and the
                // amount is shown only while the add-money window is not visible.
                if ((bool)args[0])
                {
                    EldaTor.MainBaseBehaviour.procMgr.showWaiting(false);
                    if (!EldaTor.MainBaseBehaviour.procMgr.GetRegularProc(eProcID.Addmoney).GetWnd(DefWndNameID.UI_ADD_MONEY).visible)
                    {
                        EldaTor.MainBaseBehaviour.procMgr.showMsgBox(string.Empty, string.Format(TableManager.GetString((uint)641), (int)args[1]));
                    }
                }
                break;

            // args[0] is passed to updateGuildCoin, which redraws the header label from OwnCredit
            // rather than from this value.
            case eSubjectKind.ON_UPDATE_GUILDCOIN_REPLY:
                EldaTor.MainBaseBehaviour.procMgr.showWaiting(false);
                if (!GetWnd(DefWndNameID.UI_SECRETSHOP).beDestroyed)
                {
                    GetWndClass<UISecretShop>(DefWndNameID.UI_SECRETSHOP).updateGuildCoin((int)args[0]);
                }
                break;

            // Runs only while a slot purchase is pending. The row's items string is a '_' list of
            // "id,count" pairs: "101,5_202,1" gives itemid [101, 202] and itemnum [5, 1]. The
            // needed bag space is then totalled per include type, checked with IsFull, and passed
            // to the reward window.
            case eSubjectKind.ON_UPDATE_SHOP_REPLY:
                EldaTor.MainBaseBehaviour.procMgr.showWaiting(false);
                if (_shopIndex >= 0)
                {
                    Shop shopData = PlayerData.instance.mallMgr.getShopByIndex(_shopIndex);
                    string[] saryranditemstring = ToolsHelp.StringToStrArry(TableManager.GetItem<SecretShopTable, SecretShopRow>((uint)shopData.ID).items, '_');
                    string[] saryranditem = null;
                    int[] itemid = new int[saryranditemstring.Length];
                    int[] itemnum = new int[saryranditemstring.Length];

                    Dictionary<ItemManager.eItemIncludeType, int> itemenough = new Dictionary<ItemManager.eItemIncludeType, int>();

                    ItemManager.eItemIncludeType itemtype = ItemManager.eItemIncludeType.II_NONE;
                    for (int i = 0; i < saryranditemstring.Length; ++i)
                    {
                        saryranditem = ToolsHelp.StringToStrArry(saryranditemstring[i], ',');
                        itemid[i] = System.Convert.ToInt32(saryranditem[0]);
                        itemnum[i] = System.Convert.ToInt32(saryranditem[1]);
                        itemtype = (ItemManager.eItemIncludeType)ItemManager.convertItemTypeToItemIncludeType(TableManager.GetItem<ItemTable, ItemRow>((uint)itemid[i]).type1);
                        // Normal items need their full count. Any other type needs 1 slot only
                        // when the player owns none of that item, otherwise 0. For example, a
                        // normal item with count 5 plus an unowned non-normal item gives
                        // {II_NORMAL: 5, that type: 1}.
                        int itemCount = itemtype == ItemManager.eItemIncludeType.II_NORMAL ? itemnum[i] : (PlayerData.instance.itemMgr.GetItemNum(itemid[i]) == 0 ? 1 : 0);
                        if (itemenough.ContainsKey(itemtype))
                        {
                            itemenough[itemtype] += itemCount;
                        }
                        else
                        {
                            itemenough.Add(itemtype, itemCount);
                        }
                    }

                    bool bisfull = false;
                    // The flags are ORed, so one full bag type is enough to report the rewards as
                    // not fitting.
                    foreach (KeyValuePair<ItemManager.eItemIncludeType, int> item in itemenough)
                    {
                        bisfull |= PlayerData.instance.itemMgr.IsFull((int)item.Key, item.Value, false);
                    }

                    // The reward window gets the parallel ID and count arrays. bisfull only tells
                    // it whether any bag type is full.
                    EldaTor.MainBaseBehaviour.procMgr.showRewardWnd(itemid, itemnum, bisfull, 0);
                    if (!GetWnd(DefWndNameID.UI_SECRETSHOP).beDestroyed)
                    {
                        GetWndClass<UISecretShop>(DefWndNameID.UI_SECRETSHOP).UpdateListAll(true);
                    }
                    // Back to -1, so a later shop update reply with no new purchase shows no reward.
                    _shopIndex = -1;
                }
                break;

            // A shop-list reply ends both the initial loading and any waiting from refresh or
            // timed re-requests. It then runs the accessory check, rebuilds the grid from fresh
            // data, and recomputes the refresh-time label.
            case eSubjectKind.ON_SHOP_LIST_REPLY:
                EldaTor.MainBaseBehaviour.procMgr.showLoading(false);
                EldaTor.MainBaseBehaviour.procMgr.showWaiting(false);
                checkBagItem();
                if (!GetWnd(DefWndNameID.UI_SECRETSHOP).beDestroyed)
                {
                    GetWndClass<UISecretShop>(DefWndNameID.UI_SECRETSHOP).UpdateListAll(true);
                }
                if (!GetWnd(DefWndNameID.UI_MALLBG).beDestroyed)
                {
                    GetWndClass<UIBG>(DefWndNameID.UI_MALLBG).CalculateRefreshTime();
                }
                break;

            // Runs only while a mall purchase is pending. The items are parsed the same way as in
            // the shop branch, but each item's bag type is checked with a count of 0 instead of
            // per-type totals.
            case eSubjectKind.ON_UPDATE_MALL_REPLY:
                if (_mallID != 0)
                {
                    string[] saryranditemstring = ToolsHelp.StringToStrArry(TableManager.GetItem<MallTable, MallRow>(_mallID).items, '_');
                    string[] saryranditem = null;
                    int[] itemid = new int[saryranditemstring.Length];
                    int[] itemnum = new int[saryranditemstring.Length];
                    bool bisfull = false;
                    for (int i = 0; i < saryranditemstring.Length; ++i)
                    {
                        saryranditem = ToolsHelp.StringToStrArry(saryranditemstring[i], ',');
                        itemid[i] = System.Convert.ToInt32(saryranditem[0]);
                        itemnum[i] = System.Convert.ToInt32(saryranditem[1]);
                        bisfull |= PlayerData.instance.itemMgr.IsFull(TableManager.GetItem<ItemTable, ItemRow>((uint)itemid[i]).type1, 0, false);
                    }

                    EldaTor.MainBaseBehaviour.procMgr.showRewardWnd(itemid, itemnum, bisfull, 0);
                    if (!GetWndClass<UIShoppingMallListScroll>(DefWndNameID.UI_MALLLIST).beDestroyed)
                    {
                        GetWndClass<UIShoppingMallListScroll>(DefWndNameID.UI_MALLLIST).UpdateListAll(true);
                        // Once no enabled mall rows remain, the mall button in the grid window is
                        // hidden.
                        if (CheckMallListEnableCount() <= 0 && !GetWnd(DefWndNameID.UI_SECRETSHOP).beDestroyed)
                        {
                            GetWndClass<UISecretShop>(DefWndNameID.UI_SECRETSHOP).ShowMallBtn(false);
                        }
                    }
                    // Cleared so a later mall update without a new purchase shows no reward.
                    _mallID = 0;
                }
                break;

            // The mall button sends request 21 and shows the waiting indicator. This branch is
            // where the list and its tab bar become visible, rebuilt from fresh mall data.
            case eSubjectKind.ON_MALL_LIST_REPLY:
                EldaTor.MainBaseBehaviour.procMgr.showWaiting(false);
                if (!GetWndClass<UIShoppingMallListScroll>(DefWndNameID.UI_MALLLIST).beDestroyed)
                {
                    ShowMallList(true);
                    GetWndClass<UIShoppingMallListScroll>(DefWndNameID.UI_MALLLIST).UpdateListAll(true);
                }
                break;
        }
    }

    #region UI_SECRETSHOP
    /// <summary>
    /// Grid of secret-shop slots. _itemList holds shop IDs in the order of the mall manager's shop
    /// list. Grid slot i, _itemList[i] and getShopByIndex(i) therefore all refer to the same item,
    /// and click handling and purchase both rely on that alignment.
    /// </summary>
    sealed class UISecretShop : EldaTor.WndBase
    {
        #region constructor
        public UISecretShop(EldaTor.ProcBase proc) : base(proc)
        {
            this._prefabName = DefWndNameID.UI_SECRETSHOP;

            this._bUIRoot = false;
            this._pixelPerfect = false;
        }
        #endregion constructor

        #region callback
        protected override void V_Create()
        {
            // Find returns null when a path is missing from the prefab, and .gameObject would then
            // throw during creation.
            _btnRefresh = _panelTransform.Find("Main/newBtn").gameObject;
            _btnMall = _panelTransform.Find("Main/ShoppingBtn").gameObject;
            // The array is sized to the Grid's child count, and children are looked up by name as
            // Item_Shoppingsecret1 to N. The names must therefore be numbered from 1 without gaps.
            // The sold-out overlay's collider is turned off so it does not catch clicks meant for
            // the slot. Every slot starts hidden until setupItem activates it.
            System.Array.Resize<GameObject>(ref _objShopItems, _panelTransform.Find("Grid").childCount);
            for (int i = 0; i < _objShopItems.Length; ++i)
            {
                _objShopItems[i] = _panelTransform.Find(string.Format("Grid/Item_Shoppingsecret{0}", i + 1)).gameObject;
                _objShopItems[i].transform.Find("Black_Soldout2").collider.enabled = false;
                _objShopItems[i].SetActive(false);
            }

            // Paired with the Unregister in V_Destroy. Both use the same method group, so the
            // delegates compare equal and the handler is removed.
            PlayerData.instance.mallMgr.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_MALL_TIME, localGameUpdater);
        }
        protected override void V_Destroy()
        {
            PlayerData.instance.mallMgr.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_MALL_TIME, localGameUpdater);
        }

        // 應用數值
        protected override void V_ProcessLabel()
        {

            // The title string and currency badge depend on the shop currency. The base shop and
            // unknown values leave currencyType empty, so the badge object is hidden. Honor and
            // guild-coin shops show the badge with their sprite and the OwnCredit balance.
            uint wndNameID = 0;
            string currencyType = string.Empty;
            Transform titleTransform = _panelTransform.Find("Main/Sprite (HonorPoints)");


            switch ((ShopCurrencyType)PlayerData.instance.mallMgr.Currency)
            {
                case ShopCurrencyType.SC_SHOPBASE:
                    wndNameID = 624;
                    break;

                case ShopCurrencyType.SC_HONORPOINT:
                    wndNameID = 637;
                    currencyType = "Item196";
                    break;

                case ShopCurrencyType.SC_GUILDCOIN:
                    wndNameID = 3016;
                    currencyType = "Item195";
                    break;

                default:
                    wndNameID = 624;
                    break;
            }
            if (titleTransform != null)
            {
                titleTransform.gameObject.SetActive(!string.IsNullOrEmpty(currencyType));
                // activeSelf reflects the SetActive just applied, so the label and sprite are only
                // written while the badge is shown.
                if (titleTransform.gameObject.activeSelf)
                {
                    titleTransform.GetComponentInChildren<UILabel>().text = OwnCredit((ShopCurrencyType)PlayerData.instance.mallMgr.Currency).ToString();
                    titleTransform.FindChild("Sprite_Points").GetComponent<UISprite>().spriteName = currencyType;
                }
            }
            SetUILabel("Main/Title/Label_title", TableManager.GetString((uint)wndNameID));
            SetUILabel("Main/newBtn/Label", TableManager.GetString((uint)625));
            SetUILabel("Main/ShoppingBtn/Label", TableManager.GetString((uint)661));
        }

        /// <summary>
        /// When the window is shown in the base-currency shop, NewList on the mall manager is
        /// cleared. The mall button appears only for currency 0 and when CheckMallListEnableCount
        /// finds at least one buyable row.
        /// </summary>
        protected override void V_postVisible(bool isVisible)
        {
            if(isVisible)
            {
                if (PlayerData.instance.mallMgr.Currency == 0)
                    PlayerData.instance.mallMgr.NewList = false;

                if ((_proc as ProcSecretShop).CheckMallListEnableCount() > 0 && PlayerData.instance.mallMgr.Currency == 0)
                {
                    ShowMallBtn(true);
                }
                else
                {
                    ShowMallBtn(false);
                }
            }
        }

        /// <summary>
        /// Every click with a source object is reported as handled. The refresh button opens a
        /// confirm box, the mall button sends request 21 with a waiting indicator, and any other
        /// click is matched against the grid slots and their info buttons.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool bret = false;

            if (e.fromGameObj != null && e.eventType == NguiEventType.onClick)
            {
                bret = true;

                if (e.fromGameObj.Equals(_btnRefresh))
                {
                    // 16行商會.確認重新整理·商品
                    EldaTor.MainBaseBehaviour.procMgr.showMsgBox2(string.Empty,
                        string.Format(TableManager.GetString((uint)632), PlayerData.instance.mallMgr.RefreshCost.ToString()),
                        confirmRefresh);
                }
                else if (e.fromGameObj.Equals(_btnMall))
                {
                    EldaTor.MainBaseBehaviour.procMgr.showWaiting(true);
                    NetRequest.instance.requestCommand(21, 0, true);
                }
                else
                {
                    GameObject objItem = null;
                    SecretShopRow itemData = null;
                    Shop shopData = null;
                    // Slots without shop data or a table row are skipped, so neither they nor
                    // their info buttons react to clicks.
                    for (int i = 0; i < _objShopItems.Length; ++i)
                    {
                        objItem = _objShopItems[i];
                        shopData = PlayerData.instance.mallMgr.getShopByIndex(i);
                        if (shopData == null)
                        {
                            continue;
                        }
                        itemData = TableManager.GetItem<SecretShopTable, SecretShopRow>((uint)shopData.ID);
                        if (itemData == null)
                        {
                            continue;
                        }
                        if (e.fromGameObj.Equals(objItem))
                        {
                            // Already bought shows error -23. Too little credit clears any pending
                            // slot and shows an error chosen by the row's currency code: 2 gives
                            // -8, 3 gives -27, 4 gives -32, and anything else keeps -7.
                            if (shopData.bHasBought)
                            {
                                EldaTor.MainBaseBehaviour.procMgr.showErrorMsgBox(-23);
                            }
                            else if (OwnCredit((ShopCurrencyType)PlayerData.instance.mallMgr.Currency, itemData.currency) < PlayerData.instance.mallMgr.getNowShopCost(itemData))
                            {
                                (_proc as ProcSecretShop)._shopIndex = -1;

                                int itemResonTableID = -7;
                                switch (itemData.currency)
                                {
                                    case 2:
                                        itemResonTableID = -8;
                                        break;
                                    case 3:
                                        itemResonTableID = -27;
                                        break;
                                    case 4:
                                        itemResonTableID = -32;
                                        break;
                                }
                                EldaTor.MainBaseBehaviour.procMgr.showErrorMsgBox(itemResonTableID);
                            }
                            else
                            {
                                (_proc as ProcSecretShop)._shopIndex = i;

                                // _itemList[i] and shopData.ID are the same ID because both follow
                                // the shop list order. The tip starts with the slot's name label.
                                // A single-item row adds table string 635 with the owned count,
                                // looked up through pcMgr for item type 10, equipMgr for types 27
                                // to 29, and itemMgr otherwise. A multi-item row adds table string
                                // 609 instead.
                                SecretShopRow shopItem = TableManager.GetItem<SecretShopTable, SecretShopRow>(_itemList[i]);
                                // Takes the ID from the first "id,count" pair of the items string;
                                // for "101,5_202,1" that is 101.
                                ItemRow firstItem = TableManager.GetItem<ItemTable, ItemRow>(System.Convert.ToUInt32(ToolsHelp.StringToStrArry(ToolsHelp.StringToStrArry(shopItem.items, '_')[0], ',')[0]));
                                string tipString = string.Empty;
                                Transform itemNumberTransform = objItem.transform.FindChild("Label_itemName");
                                if (itemNumberTransform != null)
                                {
                                    tipString = itemNumberTransform.GetComponent<UILabel>().text;
                                }

                                string extraLine = string.Empty;
                                if (ToolsHelp.StringToStrArry(shopItem.items, '_').Length == 1)
                                {
                                    if (firstItem.type1 == 10)
                                    {
                                        extraLine = string.Format("\r\n{0}", string.Format(TableManager.GetString((uint)635), PlayerData.instance.pcMgr.GetPCCount(firstItem.param1)));
                                    }
                                    else if (firstItem.type1 == 29 || firstItem.type1 == 27 || firstItem.type1 == 28)
                                    {
                                        extraLine = string.Format("\r\n{0}", string.Format(TableManager.GetString((uint)635), PlayerData.instance.equipMgr.getEquipmentCount(firstItem.param1)));
                                    }
                                    else
                                    {
                                        extraLine = string.Format("\r\n{0}", string.Format(TableManager.GetString((uint)635), PlayerData.instance.itemMgr.GetItemNum(firstItem.id)));
                                    }
                                }
                                else
                                {
                                    extraLine = string.Format("\r\n{0}", TableManager.GetString((uint)609));
                                }
                                tipString += extraLine;

                                // Confirm continues in confirmCountCallBack, which checks bag
                                // space. Cancel clears _shopIndex through cancelCallBack.
                                EldaTor.MainBaseBehaviour.procMgr.showMsgBox2(string.Empty,
                                tipString, confirmCountCallBack, cancelCallBack);
                            }
                            // Stops scanning once the clicked slot is found, whatever the outcome.
                            break;
                        }
                        else if (e.fromGameObj.Equals(objItem.transform.Find("Button_info").gameObject))
                        {
                            // The popup is filled before it is forced visible. Hiding it destroys
                            // the cloned entries again.
                            proc.GetWndClass<UIItemInfo>(DefWndNameID.UI_MALLITEMINFO).SetItem(itemData);
                            proc.GetWndClass<UIItemInfo>(DefWndNameID.UI_MALLITEMINFO).forceVisible = true;
                            break;
                        }
                    }
                }
            }

            return bret;
        }
        #endregion callback

        #region private method
        /// <summary>
        /// Called on every ON_UPDATE_MALL_TIME tick from the mall manager; it only forwards that
        /// event.
        /// </summary>
        void localGameUpdater(eGameDataUpdate eventName, ArrayList args)
        {
            switch (eventName)
            {
                case eGameDataUpdate.ON_UPDATE_MALL_TIME:
                    {
                        checkAllTime();
                    }
                    break;
            }
        }

        /// <summary>
        /// Has three outcomes in priority order. If the stored refresh time has passed on the
        /// server clock, request 40 is sent and RefreshTime is reset to 0 so this fires once. If
        /// GameTime's today time equals its adjusted time, _bRefresh is armed. On the first tick
        /// after that, _bRefresh is consumed, request 40 is re-sent and the message box process is
        /// hidden. Only when none of these hold are the slot prices refreshed.
        /// </summary>
        private void checkAllTime()
        {

            if ((PlayerData.instance.mallMgr.RefreshTime != 0) && (TimeCounter.getServerTimeLeft(PlayerData.instance.mallMgr.RefreshTime) < 0))
            {
                NetRequest.instance.requestCommand(40, (int)PlayerData.instance.mallMgr.Currency, true);
                PlayerData.instance.mallMgr.RefreshTime = 0;
                EldaTor.MainBaseBehaviour.procMgr.showWaiting(true);
                return;
            }
            else
            if(GameTime.instance.getTodayTime() == GameTime.instance.getAdjustTime())
            {
                _bRefresh = true;
            }
            else
            if (_bRefresh)
            {
                _bRefresh = false;
                NetRequest.instance.requestCommand(40, (int)PlayerData.instance.mallMgr.Currency, true);
                EldaTor.MainBaseBehaviour.procMgr.GetRegularProc(eProcID.MsgBox).visible = false;
                EldaTor.MainBaseBehaviour.procMgr.showWaiting(true);
                return;
            }


            // Bounded by both lengths, so a list longer than the grid never indexes past the
            // slots.
            for(int i = 0; i < _itemList.Count && i < _objShopItems.Length;++i)
            {
                checkTime((int)_itemList[i], _objShopItems[i]);
            }
        }
        /// <summary>
        /// Redraws one slot's discount badge and price. The badge shows only when the current cost
        /// differs from the list price and the row's discount is nonzero. The price gets the NGUI
        /// color tag [FF0000] when the player cannot afford it, e.g. cost 80 with 50 credit shows
        /// "[FF0000]80".
        /// </summary>
        private void checkTime(int ID, GameObject obj)
        {
            if (obj == null)
            {
                return;
            }
            SecretShopRow mallitem = TableManager.GetItem<SecretShopTable, SecretShopRow>((uint)ID);
            if (mallitem == null)
            {
                return;
            }

            Transform mytf = obj.transform;

            bool bIsDiscount = (PlayerData.instance.mallMgr.getNowShopCost(mallitem) - mallitem.price != 0);
            mytf.Find("Limit").gameObject.SetActive(bIsDiscount ? mallitem.discount != 0 : false);

            mytf.Find("Label_price").GetComponent<UILabel>().text = string.Format("{0}{1}",
                (OwnCredit((ShopCurrencyType)PlayerData.instance.mallMgr.Currency, mallitem.currency) >= PlayerData.instance.mallMgr.getNowShopCost(mallitem)) ? string.Empty : "[FF0000]",
            PlayerData.instance.mallMgr.getNowShopCost(mallitem));
        }

        /// <summary>
        /// Rebuilds _itemList from the shop list's IDs in order, with no filtering. When the table
        /// is missing, the old list is kept.
        /// </summary>
        void RefreshItemList()
        {
            SecretShopTable table = TableManager.GetTable<SecretShopTable>();
            if (table == null)
            {
                return;
            }
            _itemList.Clear();
            Shop shopData = null;
            List<Shop> dataList = PlayerData.instance.mallMgr.getShopList();
            for (int i = 0; i < dataList.Count; ++i)
            {
                shopData = dataList[i];
                _itemList.Add((uint)shopData.ID);
            }
        }

        /// <summary>
        /// With bRefresh the ID list is reloaded first. Then the header credit label is redrawn and
        /// setupItem is run for each listed ID that has a table row and a grid slot.
        /// </summary>
        public void UpdateListAll(bool bRefresh = false)
        {
            if (bRefresh)
            {
                RefreshItemList();
            }
            SetUILabel("Main/Sprite (HonorPoints)/Label_HonorPoints", OwnCredit((ShopCurrencyType)PlayerData.instance.mallMgr.Currency).ToString());
            SecretShopRow item = null;
            Shop shopData = null;
            for (int i = 0; i < _itemList.Count; ++i)
            {
                shopData = PlayerData.instance.mallMgr.getShopByIndex(i);
                item = TableManager.GetItem<SecretShopTable, SecretShopRow>(_itemList[i]);
                if (item == null)
                {
                    continue;
                }
                if(i < _objShopItems.Length)
                    setupItem(shopData, item, _objShopItems[i]);
            }
        }
        /// <summary>
        /// Each slot is hidden first and shown again only when both the shop entry and the row
        /// exist, so stale data never stays visible. Rows with a packageid use the package name
        /// string and their own icon. Other rows take name and icon from the first item in their
        /// items string.
        /// </summary>
        void setupItem(Shop shop, SecretShopRow item, GameObject itemObj)
        {
            itemObj.SetActive(false);
            if (shop == null)
            {
                return;
            }
            if (item == null)
            {
                return;
            }

            itemObj.SetActive(true);

            Transform mytf = itemObj.transform;
            mytf.Find("Texture_icon").GetComponent<UITexture>().enabled = true;
            mytf.Find("Puzzle").gameObject.SetActive(false);
            mytf.Find("Sprite_star").gameObject.SetActive(true);

            UjAddon_ForwardEvents infoforward = mytf.Find("Button_info").GetComponent<UjAddon_ForwardEvents>();
            infoforward.panelGameobj = _panelGameObj;



            {
                string strnum = string.Empty;
                string strname = string.Empty;
                string iconName = string.Empty;
                string starspritename = string.Empty;
                if (item.packageid > 0)
                {
                    strnum = string.Empty;
                    strname = TableManager.GetString((uint)item.packageid);
                    iconName = item.iconID;

                }
                else
                {
                    string[] saryranditemstring = ToolsHelp.StringToStrArry(item.items, '_');

                    string[] saryranditem = null;
                    int itemCount = 0;

                    // Only single-item rows get a frame color, a puzzle marker for the listed chip
                    // natures, a star sprite "star{n}" and a count label, which reads "xN" when N
                    // is greater than 1.
                    if (saryranditemstring.Length == 1)
                    {
                        saryranditem = ToolsHelp.StringToStrArry(saryranditemstring[0], ',');

                        ItemRow tabledata = TableManager.GetItem<ItemTable, ItemRow>(System.Convert.ToUInt32(saryranditem[0]));
                        if (tabledata != null)
                        {
                            Color framecolor = PlayerData.instance.equipMgr.getEquipColorByItemID(tabledata.id);
                            mytf.Find("Texture_icon/frame").GetComponent<UISprite>().color = framecolor;
                            mytf.Find("Puzzle").gameObject.SetActive(tabledata.IsChip((Mars.eItemNature.IT_TEMP_03 | Mars.eItemNature.IT_TEMP_04 | Mars.eItemNature.IT_TEMP_05)));
                            if (tabledata.IsChip((Mars.eItemNature.IT_TEMP_03 | Mars.eItemNature.IT_TEMP_04 | Mars.eItemNature.IT_TEMP_05)))
                            {
                                mytf.Find("Puzzle/Sprite (puzzle)").GetComponent<UISprite>().color = framecolor;
                            }
                            starspritename = string.Format("star{0}", tabledata.iStarNumber);

                        }
                        itemCount = System.Convert.ToInt32(saryranditem[1]);
                        if (itemCount > 1)
                        {
                            strnum = string.Format("x{0}", itemCount.ToString());
                        }
                    }
                    // For multi-item rows saryranditem is still null here, so the first pair is
                    // parsed now. Single-item rows reuse the pair parsed above.
                    saryranditem = saryranditem ?? ToolsHelp.StringToStrArry(saryranditemstring[0], ',');
                    strname = TableManager.getItemName(System.Convert.ToUInt32(saryranditem[0]));
                    iconName = TableManager.getItemIcon(System.Convert.ToUInt32(saryranditem[0]));
                }

                mytf.Find("Label_itemNum").GetComponent<UILabel>().text = strnum;
                mytf.Find("Label_itemName").GetComponent<UILabel>().text = strname;
                mytf.Find("Sprite_star").GetComponent<UISprite>().spriteName = starspritename;
                // The row ID is shown only in Develop game mode and left blank otherwise.
                mytf.Find("Label_UID").GetComponent<UILabel>().text = (gDefines.GameMode == gDefines.eGameMode.Develop ? item.id.ToString() : string.Empty);

                UITexture texIcon = mytf.Find("Texture_icon").GetComponent<UITexture>();
                IconLoader.Instance.loadIcon(iconName, texIcon);
            }
            {
                string strItemCredit = string.Empty;
                // A currency code outside the four cases leaves the sprite name empty.
                switch (item.currency)
                {
                    case (int)eShopCurrency.SC_MONEY:
                        strItemCredit = "gamemoney";
                        break;
                    case (int)eShopCurrency.SC_GOLD:
                        strItemCredit = "mall";
                        break;
                    case (int)eShopCurrency.SC_HONOR:
                        strItemCredit = "Item196";
                        break;
                    case (int)eShopCurrency.SC_GUILDCOIN:
                        strItemCredit = "Item195";
                        break;
                }
                mytf.Find("money/Sprite_money").GetComponent<UISprite>().spriteName = strItemCredit;

            }

            {
                // The sold-out overlay follows bHasBought. The discount badge needs the current
                // cost to be below the list price and a nonzero discount. Its text is table string
                // 631 formatted with getShopDiscount.
                mytf.Find("Black_Soldout2").gameObject.SetActive(shop.bHasBought);

                int nowCost = PlayerData.instance.mallMgr.getNowShopCost(item);

                bool bIsDiscount = (nowCost < item.price);

                mytf.Find("Limit/Label_limit").GetComponent<UILabel>().text = string.Format(TableManager.GetString((uint)631), PlayerData.instance.mallMgr.getShopDiscount(item));

                mytf.Find("Limit").gameObject.SetActive(bIsDiscount ? item.discount != 0 : false);

                mytf.Find("Label_price").GetComponent<UILabel>().text = nowCost.ToString();
            }
        }


        /// <summary>
        /// Confirm callback of the refresh button. It sends request 41 with the currency and shows
        /// the waiting indicator; the amount in the box was RefreshCost.
        /// </summary>
        void confirmRefresh(ArrayList args)
        {
            NetRequest.instance.requestCommand(41, (int)PlayerData.instance.mallMgr.Currency, true);
            EldaTor.MainBaseBehaviour.procMgr.showWaiting(true);
        }

        /// <summary>
        /// Returns if the selection was cancelled in the meantime. It computes the same per-type
        /// totals as the ON_UPDATE_SHOP_REPLY branch, but calls IsFull with true and then reads
        /// strFullMsg. A full bag gets a second confirm box that appends table string 1186.
        /// Otherwise the purchase goes straight on.
        /// </summary>
        void confirmCountCallBack(ArrayList args)
        {
            if ((_proc as ProcSecretShop)._shopIndex < 0)
            {
                return;
            }

            string[] saryranditemstring = ToolsHelp.StringToStrArry(TableManager.GetItem<SecretShopTable, SecretShopRow>(_itemList[(_proc as ProcSecretShop)._shopIndex]).items, '_');
            string[] saryranditem = null;
            int[] itemid = new int[saryranditemstring.Length];
            int[] itemnum = new int[saryranditemstring.Length];

            Dictionary<ItemManager.eItemIncludeType, int> itemenough = new Dictionary<ItemManager.eItemIncludeType, int>();

            ItemManager.eItemIncludeType itemtype = ItemManager.eItemIncludeType.II_NONE;
            for (int i = 0; i < saryranditemstring.Length; ++i)
            {
                saryranditem = ToolsHelp.StringToStrArry(saryranditemstring[i], ',');
                itemid[i] = System.Convert.ToInt32(saryranditem[0]);
                itemnum[i] = System.Convert.ToInt32(saryranditem[1]);
                itemtype = (ItemManager.eItemIncludeType)ItemManager.convertItemTypeToItemIncludeType(TableManager.GetItem<ItemTable, ItemRow>((uint)itemid[i]).type1);
                int itemCount = itemtype == ItemManager.eItemIncludeType.II_NORMAL ? itemnum[i] : (PlayerData.instance.itemMgr.GetItemNum(itemid[i]) == 0 ? 1 : 0);
                if (itemenough.ContainsKey(itemtype))
                {
                    itemenough[itemtype] += itemCount;
                }
                else
                {
                    itemenough.Add(itemtype, itemCount);
                }
            }

            bool bisfull = false;
            foreach (KeyValuePair<ItemManager.eItemIncludeType, int> item in itemenough)
            {
                bisfull |= PlayerData.instance.itemMgr.IsFull((int)item.Key, item.Value, true);
            }

            string strFull = PlayerData.instance.itemMgr.strFullMsg;
            if (bisfull)
            {
                strFull += TableManager.GetString((uint)1186);
                EldaTor.MainBaseBehaviour.procMgr.showMsgBox2(string.Empty
                                                               , strFull, confirmCallBack, cancelCallBack);
            }
            else
            {
                // Called directly with an empty list, which confirmCallBack does not read.
                confirmCallBack(new ArrayList());
            }
        }
        /// <summary>
        /// Sends the buy request with the slot index, RefreshTime and currency. _shopIndex is kept
        /// so the ON_UPDATE_SHOP_REPLY branch knows which slot's rewards to show.
        /// </summary>
        void confirmCallBack(ArrayList args)
        {
            if ((_proc as ProcSecretShop)._shopIndex < 0)
            {
                return;
            }
            NetRequest.instance.requestBuyShopItem((_proc as ProcSecretShop)._shopIndex, PlayerData.instance.mallMgr.RefreshTime, PlayerData.instance.mallMgr.Currency);
            EldaTor.MainBaseBehaviour.procMgr.showWaiting(true);
        }
        /// <summary>
        /// Clears the pending slot so neither later confirm nor the update reply acts on it.
        /// </summary>
        void cancelCallBack(ArrayList args)
        {
            (_proc as ProcSecretShop)._shopIndex = -1;
        }

        /// <summary>
        /// Returns the balance spent in this shop. The base shop returns gold or money depending on
        /// the row's currency code. The honor and guild-coin shops return honor or guildcoin when
        /// the code is SC_SHOPBASE or their own currency. Every other combination returns 0.
        /// </summary>
        int OwnCredit(ShopCurrencyType currencyType = ShopCurrencyType.SC_SHOPBASE, int icurrency = 0)
        {
            int curcredit = 0;
            ShopCurrencyType ctype = currencyType;
            switch (ctype)
            {
                case ShopCurrencyType.SC_SHOPBASE:
                    {
                        if (icurrency == (int)eShopCurrency.SC_GOLD)
                        {
                            curcredit = PlayerData.instance.gold;
                        }
                        else if (icurrency == (int)eShopCurrency.SC_MONEY)
                        {
                            curcredit = PlayerData.instance.money;
                        }
                    }
                    break;
                case ShopCurrencyType.SC_HONORPOINT:
                    {
                        if (icurrency == (int)eShopCurrency.SC_SHOPBASE || icurrency == (int)eShopCurrency.SC_HONOR)
                        {
                            curcredit = PlayerData.instance.honor;
                        }
                    }
                    break;
                case ShopCurrencyType.SC_GUILDCOIN:
                    {
                        if(icurrency == (int)eShopCurrency.SC_SHOPBASE || icurrency == (int)eShopCurrency.SC_GUILDCOIN)
                        {
                            curcredit = PlayerData.instance.guildcoin;
                        }
                    }
                    break;
            }
            return curcredit;
        }

        /// <summary>
        /// Redraws the header balance from OwnCredit; the coin argument is not read.
        /// </summary>
        public void updateGuildCoin(int coin)
        {
            SetUILabel("Main/Sprite (HonorPoints)/Label_HonorPoints", OwnCredit((ShopCurrencyType)PlayerData.instance.mallMgr.Currency).ToString());
        }

        public void ShowMallBtn(bool visible)
        {
            // _btnMall is only set in V_Create, so calls that arrive before then do nothing.
            if(_btnMall != null)
            {
                _btnMall.SetActive(visible);
            }
        }
        #endregion private method

        #region private member
        /// <summary>
        /// Shop IDs in grid slot order, filled by RefreshItemList.
        /// </summary>
        List<uint> _itemList = new List<uint>();
        GameObject _btnRefresh, _btnMall;
        
        GameObject[] _objShopItems;

        /// <summary>
        /// Armed when GameTime's today time equals its adjusted time, and consumed on the next
        /// mall-time tick to re-request the shop once.
        /// </summary>
        bool _bRefresh;
        #endregion private member
    }
    #endregion UI_SECRETSHOP

    #region 選商品說明
    /// <summary>
    /// Popup listing the items of one shop or mall row. It clones the hidden template _itemgb once
    /// per item and keeps their IDs in the parallel _listItemID. Clicking a clone shows that item's
    /// help text, and hiding the popup destroys all clones.
    /// </summary>
    sealed class UIItemInfo : EldaTor.WndBase
    {
        #region constructor
        public UIItemInfo(EldaTor.ProcBase proc) : base(proc)
        {
            this._prefabName = "UI_ShoppingHehp";
            this._pixelPerfect = false;
        }
        #endregion constructor

        #region function
        protected override void V_Create()
        {
            _itemgb = _panelTransform.Find("Main/Item_icon").gameObject;
            _itemgb.SetActive(false);
            _bgObj = _panelTransform.Find("BGSprite").gameObject;
            _btnCancel = _panelTransform.Find("Main/2btn/Button_no").gameObject;
            _labeldes = _panelTransform.Find("Main/Label_content").GetComponent<UILabel>();
            _title = _panelTransform.Find("Main/Label_title").GetComponent<UILabel>();
        }

        protected override void V_ProcessLabel()
        {
            // Describes item ID 0 before any SetItem call. If no row exists for that ID, the
            // description text is empty.
            SetDescription("0");
        }

        protected override void V_postVisible(bool isVisible)
        {
            // Clones are destroyed and both lists cleared on hide, so the next SetItem appends to
            // empty lists and list indexes line up with the new row's items.
            if (isVisible == false)
            {
                for (int i = 0; i < _listItem.Count; ++i)
                {
                    GameObject.Destroy(_listItem[i]);
                }
                _listItem.Clear();
                _listItemID.Clear();
            }
            else
            {
                // Restarts the first tween found under the panel each time the popup opens.
                UITweener tweener = _panelTransform.GetComponentInChildren<UITweener>();
                tweener.ResetToBeginning();
                tweener.PlayForward();
            }
        }

        /// <summary>
        /// Clicks on the cancel button hide the popup, and clicks on a clone switch the
        /// description. A press on the background also hides it. Both clicks and presses are
        /// reported as handled.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool bret = false;

            if (e.eventType == NguiEventType.onClick)
            {
                if (e.fromGameObj.Equals(_btnCancel))
                {
                    visible = false;
                }
                else
                {
                    for (int i = 0; i < _listItem.Count; ++i)
                    {
                        if (e.fromGameObj.Equals(_listItem[i]))
                        {
                            SetDescription((string)_listItemID[i]);
                        }
                    }
                }
                bret = true;
            }
            else if (e.eventType == NguiEventType.onPress)
            {
                if (e.fromGameObj.Equals(_bgObj))
                {
                    visible = false;
                }
                bret = true;
            }
            return bret;
        }

        /// <summary>
        /// Fills the description from the item's help text, turning literal "\n" sequences into
        /// line breaks. The selection sprite is shown only on the clone with this ID, and only when
        /// there is more than one clone. The title is the item's name.
        /// </summary>
        private void SetDescription(string itemID)
        {
            string strName = string.Empty;

            ItemRow tabledata = TableManager.GetItem<ItemTable, ItemRow>(uint.Parse(itemID));
            if (tabledata != null)
            {
                strName = TableManager.getItemHelp((uint)tabledata.id);
            }

            _labeldes.text = strName.Replace("\\n", "\n");

            for (int i = 0; i < _listItem.Count; ++i)
            {
                _listItem[i].transform.Find("Sprite_Selected").gameObject.SetActive((_listItem.Count > 1 && _listItemID[i].Equals(itemID)));
            }

            _title.text = TableManager.getItemName(uint.Parse(itemID));
        }
        #endregion function
        #region public method
        /// <summary>
        /// Turns the template on so the clones come out active, makes one clone per "id,count" pair
        /// and fills each. It then selects the first item and turns the template off again. For
        /// "101,5_202,1" that gives two clones labelled x5 and x1, with item 101 described.
        /// </summary>
        public void SetItem(SecretShopRow secretitem)
        {
            _itemgb.SetActive(true);
            string[] saryranditemstring = ToolsHelp.StringToStrArry(secretitem.items, '_');
            string[] saryranditem = null; ;
            _listItem.AddRange(ToolsHelp.CloneGameObject(_itemgb, saryranditemstring.Length));

            for (int i = 0; i < _listItem.Count; ++i)
            {
                saryranditem = ToolsHelp.StringToStrArry(saryranditemstring[i], ',');
                ItemRow itemData = TableManager.GetItem<ItemTable, ItemRow>(uint.Parse(saryranditem[0]));
                if (itemData == null)
                {
                    continue;
                }
                Color framecolor = PlayerData.instance.equipMgr.getEquipColorByItemID(itemData.id);

                // Frame and puzzle tint follow the equipment color for this item ID, just as the
                // grid slots do.
                _listItem[i].transform.Find("Sprite (Shared_playerframe)").GetComponent<UISprite>().color = framecolor;
                _listItem[i].transform.Find("Puzzle/Sprite (puzzle)").GetComponent<UISprite>().color = framecolor;

                _listItem[i].transform.Find("Label_count").GetComponent<UILabel>().text = "x" + saryranditem[1];
                _listItem[i].transform.Find("Sprite_Selected").gameObject.SetActive(false);

                _listItem[i].transform.Find("Puzzle").gameObject.SetActive(itemData.IsChip((Mars.eItemNature.IT_TEMP_03 | Mars.eItemNature.IT_TEMP_04 | Mars.eItemNature.IT_TEMP_05)));
                _listItem[i].transform.Find("Sprite_star").gameObject.SetActive(true);
                _listItem[i].transform.Find("Sprite_star").GetComponent<UISprite>().spriteName =
                    string.Format("star{0}", itemData.iStarNumber);

                IconLoader.Instance.loadIcon(TableManager.getItemIcon((uint)itemData.id), _listItem[i].transform.Find("Icon").GetComponent<UITexture>());

                // The event forwarder is added once per clone and pointed at this panel, so clone
                // clicks reach V_OnNguiWndEvent above.
                if (_listItem[i].GetComponent<UjAddon_ForwardEvents>() == null)
                {
                    UjAddon_ForwardEvents tempevf = _listItem[i].AddComponent<UjAddon_ForwardEvents>();
                    tempevf.panelGameobj = _panelGameObj;
                    tempevf.onClick = true;
                }
                _listItemID.Add(saryranditem[0]);
            }

            SetDescription((string)_listItemID[0]);
            _itemgb.SetActive(false);
        }

        /// <summary>
        /// Same as the shop-row overload, except that the frame and puzzle colors are not set.
        /// </summary>
        public void SetItem(MallRow mallitem)
        {
            _itemgb.SetActive(true);
            string[] saryranditemstring = ToolsHelp.StringToStrArry(mallitem.items, '_');
            string[] saryranditem = null; ;
            _listItem.AddRange(ToolsHelp.CloneGameObject(_itemgb, saryranditemstring.Length));

            for (int i = 0; i < _listItem.Count; ++i)
            {
                saryranditem = ToolsHelp.StringToStrArry(saryranditemstring[i], ',');
                ItemRow itemData = TableManager.GetItem<ItemTable, ItemRow>(uint.Parse(saryranditem[0]));
                if (itemData == null)
                {
                    continue;
                }

                _listItem[i].transform.Find("Label_count").GetComponent<UILabel>().text = "x" + saryranditem[1];
                _listItem[i].transform.Find("Sprite_Selected").gameObject.SetActive(false);

                _listItem[i].transform.Find("Puzzle").gameObject.SetActive(itemData.IsChip((Mars.eItemNature.IT_TEMP_03 | Mars.eItemNature.IT_TEMP_04 | Mars.eItemNature.IT_TEMP_05)));
                _listItem[i].transform.Find("Sprite_star").gameObject.SetActive(true);
                _listItem[i].transform.Find("Sprite_star").GetComponent<UISprite>().spriteName =
                    string.Format("star{0}", itemData.iStarNumber);

                IconLoader.Instance.loadIcon(TableManager.getItemIcon((uint)itemData.id), _listItem[i].transform.Find("Icon").GetComponent<UITexture>());

                if (_listItem[i].GetComponent<UjAddon_ForwardEvents>() == null)
                {
                    UjAddon_ForwardEvents tempevf = _listItem[i].AddComponent<UjAddon_ForwardEvents>();
                    tempevf.panelGameobj = _panelGameObj;
                    tempevf.onClick = true;
                }
                _listItemID.Add(saryranditem[0]);
            }

            SetDescription((string)_listItemID[0]);
            _itemgb.SetActive(false);
        }

        #endregion public method
        #region private member
        GameObject _itemgb, _bgObj, _btnCancel;

        List<string> _listItemID = new List<string>();

        List<GameObject> _listItem = new List<GameObject>();

        UILabel _labeldes, _title;
        #endregion private member
    }
    #endregion 選商品說明

    #region 商城BG
    /// <summary>
    /// Shop background plus a help label that shows when the shop next refreshes.
    /// </summary>
    sealed class UIBG : EldaTor.WndBase
    {
        #region constructor
        public UIBG(EldaTor.ProcBase proc) : base(proc)
        {
            this._prefabName = "UIShopping_bg";
            this._pixelPerfect = false;

        }
        #endregion constructor

        #region function
        protected override void V_Create()
        {
            // Keeps only the BG child named "Texture_00" plus currency+1, e.g. currency 2 gives
            // Texture_003, and hides every other child. When no child matches, Texture_001 is
            // turned on.
            string prefix = string.Format("Texture_00{0}", (PlayerData.instance.mallMgr.Currency + 1));
            bool bGoldBG = false;
            foreach (Transform tf in _panelTransform.Find("BG"))
            {
                bGoldBG |= tf.name.Equals(prefix);
                tf.gameObject.SetActive(tf.name.Equals(prefix));
            }
            if (!bGoldBG)
            {
                _panelTransform.Find("BG/Texture_001").gameObject.SetActive(true);
            }
        }

        protected override void V_ProcessLabel()
        {
            SetUILabel("Label_help/Label", string.Empty);
            // _strRefreshTime is empty until CalculateRefreshTime has run after a shop-list reply.
            SetUILabel("Label_help/Label_UIShoppingsecret", _strRefreshTime);
        }
        #endregion function
        #region udpate

        /// <summary>
        /// Converts RefreshTime and the adjusted game time from Unix timestamps. It picks table
        /// string 627 when both fall on the same day of the month and 628 otherwise, and 629 before
        /// noon and 630 from noon on. The hour is written on a 12-hour clock with two digits: 15:30
        /// gives "03:30", while 12:05 stays "12:05" and 00:10 stays "00:10".
        /// </summary>
        public void CalculateRefreshTime()
        {
            DateTime refreshTime = GameTime.instance.UnixTimeStampToDateTime(System.Convert.ToDouble(PlayerData.instance.mallMgr.RefreshTime));
            DateTime todayTime = GameTime.instance.UnixTimeStampToDateTime(System.Convert.ToDouble(GameTime.instance.getAdjustTime()));
            string strTime = string.Format("{0} {1} {2:D2}:{3:D2}",
                TableManager.GetString((uint)((refreshTime.Day == todayTime.Day) ? 627 : 628)),
                TableManager.GetString((uint)((refreshTime.Hour >= 12) ? 630 : 629)),
                refreshTime.Hour - (refreshTime.Hour > 12 ? 12 : 0),
                refreshTime.Minute);

            uint refreshMessageTableID = 626;
            // The surrounding message depends on the currency: 659 for the base shop, 626 for
            // honor points and any other value, and 660 for guild coin.
            switch ((ShopCurrencyType)PlayerData.instance.mallMgr.Currency)
            {
                case ShopCurrencyType.SC_SHOPBASE:
                    refreshMessageTableID = 659;
                    break;

                case ShopCurrencyType.SC_HONORPOINT:
                    refreshMessageTableID = 626;
                    break;
                case ShopCurrencyType.SC_GUILDCOIN:
                    refreshMessageTableID = 660;
                    break;
            }
            _strRefreshTime = string.Format(TableManager.GetString(refreshMessageTableID), strTime);
            SetUILabel("Label_help/Label_UIShoppingsecret", _strRefreshTime);
        }
        #endregion udpate

        #region private member
        string _strRefreshTime = string.Empty;
        #endregion private member
    }
    #endregion 商城BG

    #region 選擇商品類型
    /// <summary>
    /// Five tabs in fixed order, whose list index plus 1 is the eMallItemType value they select. On
    /// creation, tabs with no rows are hidden and the later tabs slide left to close the gap. All
    /// tabs are hidden when at most one would remain.
    /// </summary>
    sealed class UIMallTabList : EldaTor.WndBase
    {
        #region constructor
        public UIMallTabList(EldaTor.ProcBase proc) : base(proc)
        {
            this._prefabName = "UIShopping";
            this._pixelPerfect = false;

        }
        #endregion constructor

        #region function
        protected override void V_Create()
        {
            // This order must match the item type values 1 to 5 used by CheckMerchantTypeCount and
            // the click handler.
            _tabList.Add(_panelTransform.Find("Toggle_normal").gameObject);
            _tabList.Add(_panelTransform.Find("Toggle_discount").gameObject);
            _tabList.Add(_panelTransform.Find("Toggle_material").gameObject);
            _tabList.Add(_panelTransform.Find("Toggle_luckybag").gameObject);
            _tabList.Add(_panelTransform.Find("Toggle_activity").gameObject);
            _btnClose = _panelTransform.Find("Newframe/Button_Cancel").gameObject;

            // moveX adds up the spacing of each hidden tab to its right neighbor. For tabs at x 0,
            // 100 and 200 with the second hidden, moveX becomes 100 and the third moves to 100. A
            // hidden last tab adds nothing.
            float moveX = 0;
            int iVisibleMerchant = 0;
            for (int i = 0; i < _tabList.Count;++i )
            {
                // Reads the mall list's filtered ID list, which that window fills in its own
                // V_Create through UpdateListAll(true).
                if((_proc as ProcSecretShop).CheckMerchantTypeCount(i + 1))
                {
                    Vector3 vPos = _tabList[i].transform.localPosition;
                    vPos.x -= moveX;
                    _tabList[i].transform.localPosition = vPos;
                    iVisibleMerchant++;
                }
                else
                {
                    if(i < _tabList.Count - 1)
                    {
                        moveX += Mathf.Abs(_tabList[i + 1].transform.localPosition.x - _tabList[i].transform.localPosition.x);
                    }
                    _tabList[i].SetActive(false);
                }
            }

            (_proc as ProcSecretShop).SelectType = eMallItemType.MIT_NORMAL;


            // With one tab or none left there is nothing to choose, so the whole bar is hidden.
            if(iVisibleMerchant <= 1)
            {
                foreach (GameObject obj in _tabList)
                {
                    obj.SetActive(false);
                }
            }
        }

        protected override void V_ProcessLabel()
        {
            _panelTransform.Find("Title/Label_title").GetComponent<UILabel>().text = TableManager.GetString((uint)601);
            _tabList[0].transform.Find("Label").GetComponent<UILabel>().text = TableManager.GetString((uint)602);
            _tabList[1].transform.Find("Label").GetComponent<UILabel>().text = TableManager.GetString((uint)603);
            _tabList[2].transform.Find("Label").GetComponent<UILabel>().text = TableManager.GetString((uint)611);
            _tabList[3].transform.Find("Label").GetComponent<UILabel>().text = TableManager.GetString((uint)612);
            _tabList[4].transform.Find("Label").GetComponent<UILabel>().text = TableManager.GetString((uint)610);
            SetUILabel("Newframe/Label", TableManager.GetString((uint)662));
        }

        /// <summary>
        /// The while loop only serves as a block that break can leave. On a click, the close button
        /// hides the list and the tab bar, and a tab click sets SelectType, which redraws the list.
        /// Control then falls through to bret = false unless the source check breaks out first.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool bret = true;
            while (true)
            {
                if (e.eventType == NguiEventType.onClick)
                {
                    if (e.fromGameObj.Equals(_btnClose))
                    {
                        (_proc as ProcSecretShop).ShowMallList(false);
                    }

                    // Tab index i maps straight to eMallItemType i. The break leaves only this for
                    // loop.
                    for (int i = 1; i <= 5; ++i)
                    {
                        if (e.fromGameObj.Equals(_tabList[i - 1]))
                        {
                            (_proc as ProcSecretShop).SelectType = (eMallItemType)i;
                            break;
                        }
                    }

                    if (e.fromGameObj == null)
                    {
                        break;
                    }
                }
                bret = false;
                break;
            }
            return bret;
        }
        #endregion function

        #region
        List<GameObject> _tabList = new List<GameObject>();
        GameObject _btnClose;
        #endregion
    }
    #endregion 選擇商品類型

    #region UI_MALLLIST
    /// <summary>
    /// Scroll list of mall rows. _itemList holds the filtered IDs sorted by the table's order
    /// field. UpdateListAll empties the scroll view and adds one entry per row of the current tab
    /// type, keyed by mall ID.
    /// </summary>
    sealed class UIShoppingMallListScroll : EldaTor.WndBase
    {
        #region constructor
        public UIShoppingMallListScroll(EldaTor.ProcBase proc) : base(proc)
        {
            this._prefabName = "UIShoppingList";
            this._bUIRoot = false;
            this._pixelPerfect = false;
        }
        #endregion constructor

        #region callback
        protected override void V_Create()
        {
            _MallSView = new EldaTor.ScrollUI(_panelGameObj, "Item_Shopping", -1);
            
            _itemList = new List<uint>();
            // Filled right away so the tab bar's CheckMerchantTypeCount has data when it is built.
            UpdateListAll(true);

            PlayerData.instance.mallMgr.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_MALL_TIME, localGameUpdater);
        }

        protected override void V_Destroy()
        {
            PlayerData.instance.mallMgr.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_MALL_TIME, localGameUpdater);
            _MallSView.destroy();
        }

        // 應用數值
        protected override void V_ProcessLabel()
        {

        }

        /// <summary>
        /// Scans every entry in the scroll view by key. A row click checks gold against getNowCost.
        /// If there is too little, it clears _mallID and shows error -8. Otherwise it stores the ID
        /// and opens a confirm box with the mall name and table string 609. An info button click
        /// fills and shows the item popup.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool bret = true;

            while (true)
            {
                if (e.eventType == NguiEventType.onClick)
                {
                    GameObject objItem = null;
                    // Keys are copied into a list before the scan.
                    List<int> _authorityIDlist = new List<int>(_MallSView.getAllKey());
                    MallRow itemData = null;

                    int len = _authorityIDlist.Count;
                    int ID = 0;
                    for (int i = 0; i < len; ++i)
                    {
                        ID = _authorityIDlist[i];
                        objItem = _MallSView.getItem(ID);
                        itemData = TableManager.GetItem<MallTable, MallRow>((uint)ID);
                        if (itemData == null)
                        {
                            continue;
                        }
                        if (e.fromGameObj.Equals(objItem))
                        {
                            if (PlayerData.instance.gold < PlayerData.instance.mallMgr.getNowCost(ID))
                            {
                                (_proc as ProcSecretShop)._mallID = 0;

                                EldaTor.MainBaseBehaviour.procMgr.showErrorMsgBox(-8);
                            }
                            else
                            {
                                (_proc as ProcSecretShop)._mallID = (uint)ID;
                                string tipString = string.Empty;
                                tipString = TableManager.getMallName((uint)itemData.id);
                                tipString += "\r\n" + TableManager.GetString((uint)609);
                                EldaTor.MainBaseBehaviour.procMgr.showMsgBox2(string.Empty,
                                    tipString, confirmCallBack, cancelCallBack);
                            }
                            // Stops the scan once the clicked row is handled. A match on an info
                            // button does not stop it.
                            break;
                        }
                        else if (e.fromGameObj.Equals(objItem.transform.Find("Button_info").gameObject))
                        {
                            proc.GetWndClass<UIItemInfo>(DefWndNameID.UI_MALLITEMINFO).SetItem(itemData);
                            proc.GetWndClass<UIItemInfo>(DefWndNameID.UI_MALLITEMINFO).visible = true;
                        }
                    }
                    if (e.fromGameObj == null)
                    {
                        break;
                    }
                }
                bret = false;
                break;
            }
            return bret;
        }
        #endregion callback

        #region private method
        void localGameUpdater(eGameDataUpdate eventName, ArrayList args)
        {
            switch (eventName)
            {
                case eGameDataUpdate.ON_UPDATE_MALL_TIME:
                    {
                        checkAllTime();
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs on every mall-time tick and redraws the countdown of each entry in the scroll view.
        /// </summary>
        private void checkAllTime()
        {
            Dictionary<int, GameObject>.KeyCollection mallItemKey = _MallSView.getAllKey();
            foreach (int ID in mallItemKey)
            {
                checkTime(ID, _MallSView.getItem(ID));
            }
        }

        /// <summary>
        /// Mall entries with endTime -1 have no end, so their label is blank. Other entries show
        /// the server time left, formatted by convertTimeToStr.
        /// </summary>
        private void checkTime(int ID, GameObject obj)
        {
            if (obj == null)
            {
                return;
            }
            Mall mall = PlayerData.instance.mallMgr.getMall(ID);
            if (mall == null)
            {
                return;
            }

            Transform mytf = obj.transform;

            UILabel timeLabel = mytf.Find("Limit/Label_buyTime").GetComponent<UILabel>();
            int endtime = mall.endTime;
            if (endtime == -1)
            {
                timeLabel.text = string.Empty;
            }
            else
            {
                timeLabel.text = ToolsHelp.convertTimeToStr(TimeCounter.getServerTimeLeft(endtime), false, true);
            }
        }

        /// <summary>
        /// True when any row in the filtered ID list has this type, whatever tab is selected.
        /// </summary>
        public bool CheckMerchantTypeCount(int iType)
        {
            bool bVisible = false;
            MallRow itemData = null;
            for(int i = 0; i < _itemList.Count;++i)
            {
                itemData = TableManager.GetItem<MallTable, MallRow>((uint)_itemList[i]);
                if (itemData == null)
                {
                    continue;
                }
                if (itemData.type == iType)
                {
                    bVisible = true;
                    break;
                }
            }
            return bVisible;
        }

        /// <summary>
        /// Orders rows by the table's order field, ascending. List.Sort is not stable, so rows with
        /// equal order may come out in any sequence.
        /// </summary>
        public int SortItem(uint formerid, uint latterid)
        {
            MallRow former = TableManager.GetItem<MallTable, MallRow>(formerid);
            MallRow latter = TableManager.GetItem<MallTable, MallRow>(latterid);
            if (former.order < latter.order)
            {
                return -1;
            }
            else if (former.order > latter.order)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Keeps rows that are enabled, unlocked by level and sub-zone, and not sold out, using the
        /// same |limit| rule as CheckMallListEnableCount. Unlike that count, it does not check
        /// start and end times and does not exclude fixed IDs. If the table is missing, the old
        /// list is kept.
        /// </summary>
        void RefreshItemList()
        {
            MallTable table = TableManager.GetTable<MallTable>();
            if (table == null)
            {
                return;
            }
            _itemList.Clear();

            MallRow itemData = null;
            Mall mallData = null;

            List<Mall> dataList = PlayerData.instance.mallMgr.getMallList();
            int len = dataList.Count;
            for (int i = 0; i < len; ++i)
            {
                mallData = dataList[i];
                if (mallData == null)
                {
                    continue;
                }
                
                itemData = table.GetItem((uint)mallData.ID);

                if (itemData == null)
                {
                    continue;
                }

                if (itemData.enable == 0)
                {
                    continue;
                }

                if (PlayerData.instance.level < itemData.unlockLevel)
                {
                    continue;
                }

                if (itemData.unlockSubZone > 0 && PlayerData.instance.subZoneMgr.GetSubZone(itemData.unlockSubZone) == null)
                {
                    continue;
                }

                if ((itemData.limit != 0) && (mallData.buyCount == Mathf.Abs(itemData.limit)))
                {
                    continue;
                }
                _itemList.Add((uint)mallData.ID);
            }
            _itemList.Sort(SortItem);
        }

        public void UpdateListAll(bool bRefresh = false)
        {
            // The scroll view is emptied on every call, so all entries are rebuilt even when
            // bRefresh is false.
            _MallSView.removeAll();

            if (bRefresh)
            {
                RefreshItemList();
            }

            MallRow item = null;
            Mall mallData = null;
            for (int i = 0; i < _itemList.Count; ++i)
            {
                mallData = PlayerData.instance.mallMgr.getMall((int)_itemList[i]);
                if (mallData == null)
                {
                    continue;
                }
                item = TableManager.GetItem<MallTable, MallRow>(_itemList[i]);
                if (item == null)
                {
                    continue;
                }
                // The tab filter is read straight from the owning process field.
                if (item.type != (int)(_proc as ProcSecretShop)._currentSelectType)
                {
                    continue;
                }

                // Entries are keyed by mall ID, and the click handler and checkAllTime look them
                // up by that key.
                GameObject itemObj = _MallSView.addItemWithKey(mallData.ID, true);
                setupItem(mallData, item, itemObj);
            }

            _MallSView.reposition(false);
        }
        /// <summary>
        /// Fills one list entry: key, icon, limited-time widgets, purchase limit, price, name,
        /// description and count label.
        /// </summary>
        void setupItem(Mall mall, MallRow item, GameObject itemObj)
        {
            if (mall == null)
            {
                return;
            }
            if (item == null)
            {
                return;
            }
            Debug.Log("item id:" + mall.ID);

            Transform mytf = itemObj.transform;

            // The entry's KeyDataScript carries the mall row ID.
            mytf.GetComponent<KeyDataScript>().key = item.id;

            mytf.Find("Texture_icon").GetComponent<UITexture>().enabled = true;
            
            UjAddon_ForwardEvents infoforward = mytf.Find("Button_info").GetComponent<UjAddon_ForwardEvents>();
            infoforward.panelGameobj = _panelGameObj;
            
            UITexture texIcon = mytf.Find("Texture_icon").GetComponent<UITexture>();
            IconLoader.Instance.loadIcon(item.iconID, texIcon);

            string strItemCredit = string.Empty;
            {
                {
                    bool bendless = false;
                    // An endTime of -1 hides the hourglass, limited-time sprite and countdown.
                    // checkTime is called here only for such endless rows, where it blanks the
                    // label. Countdown text for timed rows comes from the mall-time tick.
                    if (mall.endTime == -1)
                    {
                        bendless = true;
                    }

                    mytf.Find("Limit/Label_buyTime").gameObject.SetActive(!bendless);

                    mytf.Find("Limit/Label_limit").GetComponent<UILabel>().text = TableManager.GetString((uint)608);
                    mytf.Find("Limit/Label_limit").gameObject.SetActive(!bendless);
                    mytf.Find("Limit/Sprite (hourglass)").gameObject.SetActive(!bendless);
                    mytf.Find("Limit/Sprite (limitedtime)").gameObject.SetActive(!bendless);

                    if (bendless)
                    {
                        checkTime(mall.ID, itemObj);
                    }
                }
                {

                    // Remaining purchases are |limit| minus buyCount. For example, limit -5 with 2
                    // bought gives 3, formatted with table string 607, with literal "\n" turned
                    // into a line break.
                    mytf.Find("Limit/Label_sellTitle").gameObject.SetActive(item.limit != 0);
                    if (item.limit != 0)
                    {
                        int iLimitCount = Mathf.Abs(item.limit) - (mall == null ? 0 : mall.buyCount);
                        strItemCredit = string.Format(TableManager.GetString((uint)607), iLimitCount);

                        mytf.Find("Limit/Label_sellTitle").GetComponent<UILabel>().text = strItemCredit.Replace("\\n", "\n");
                    }

                    mytf.Find("Label_price").GetComponent<UILabel>().text = PlayerData.instance.mallMgr.getNowCost(mall.ID).ToString();
                }
            }
            {
                // The name and description labels are written only when the row has a string ID
                // for them; otherwise they are left as they are.
                if (item.nameStrID > 0)
                {
                    strItemCredit = TableManager.getMallName((uint)item.id);
                    mytf.Find("Label_itemName").GetComponent<UILabel>().text = strItemCredit;
                }
            }
            {
                if (item.contentStrID > 0)
                {
                    strItemCredit = TableManager.getMallDescription((uint)item.id);
                    UILabel label = mytf.Find("Label_itemHelp").GetComponent<UILabel>();
                    label.text = strItemCredit.Replace("\\n", "\n");
                }
            }
            {
                // Only single-item rows with a count above 1 get "xN". Multi-item rows and a count
                // of 1 leave the label empty.
                strItemCredit = string.Empty;
                string[] saryranditemstring = ToolsHelp.StringToStrArry(item.items, '_');
                if (saryranditemstring.Length == 1)
                {
                    int itemCount = System.Convert.ToInt32(ToolsHelp.StringToStrArry(saryranditemstring[0], ',')[1]);
                    if (itemCount > 1)
                    {
                        strItemCredit = "x" + ToolsHelp.StringToStrArry(saryranditemstring[0], ',')[1];
                    }
                }
                mytf.Find("Label_itemNum").GetComponent<UILabel>().text = strItemCredit;
            }

            ItemRow tabledata = TableManager.GetItem<ItemTable, ItemRow>((uint)item.id);
            if (tabledata == null)
            {
                return;
            }
        }







        /// <summary>
        /// Buys the pending mall row; unlike the secret-shop purchase, no waiting indicator is
        /// shown. _mallID is left set so the ON_UPDATE_MALL_REPLY branch can show the rewards.
        /// </summary>
        void confirmCallBack(ArrayList args)
        {
            if ((_proc as ProcSecretShop)._mallID == 0)
            {
                return;
            }
            NetRequest.instance.requestBuyMallItem((int)(_proc as ProcSecretShop)._mallID, false);
        }
        /// <summary>
        /// Clears the pending row so a later mall update reply shows no reward.
        /// </summary>
        void cancelCallBack(ArrayList args)
        {
            (_proc as ProcSecretShop)._mallID = 0;
        }
        #endregion private method

        #region private member
        /// <summary>
        /// Owned by this window and destroyed in V_Destroy.
        /// </summary>
        EldaTor.ScrollUI _MallSView;

        /// <summary>
        /// Filtered and sorted mall IDs, rebuilt by RefreshItemList and read by
        /// CheckMerchantTypeCount.
        /// </summary>
        List<uint> _itemList;
        #endregion private member
    }
    #endregion UI_MALLLIST
}
