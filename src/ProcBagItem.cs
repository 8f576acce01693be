/*
 * Runs the bag screen. ProcBagItem creates a scroll grid, a filter bar, a background and several
 * popups as nested windows, and listens for item, data and money replies. After every reply it
 * reapplies the current filter so the grid matches what the player holds. UIBagList keeps the
 * chosen type mask and star and has UIBagItemListScroll rebuild its ID list. Clicking a cell opens
 * UIBagItemInfo for selling or UIExchange for exchanging and selling, and these write the proc's
 * _resultItemID and _isSell before the reply is read. UIExchangeOmni opens a hero recycling view
 * where UIExHeroList and UIExHeroInfo share one selection list, which is sent as a card exchange
 * request.
 */
using System.Collections;
using System.Collections.Generic;
using Mars;
using EldaTor;
using P31RestKit;
using UnityEngine;

/// <summary>
/// Nested windows reach each other through GetWnd and GetWndClass by DefWndNameID, so every ID
/// looked up anywhere here must be one added in V_Proc_Create.
/// </summary>
public class ProcBagItem : ProcBase
{
    /// <summary>
    /// Sentinel passed as step to the SetSellNum and SetExchangeNum counters, meaning "jump to the
    /// maximum" instead of adding a step. It must stay distinct from the -1/+1 steps and 0 (refresh
    /// only). UIBagItemInfo passes the same value as the literal -2.
    /// </summary>
    private const int MAXCODE = -2;
    /// <summary>
    /// Upper end of the item ID range that UIExchangeOmni counts. Panel n reads item ITEMIDSTARMAX
    /// - (STARMAX - n), so panel 1 reads 9994 and panel 6 reads 9999.
    /// </summary>
    private const int ITEMIDSTARMAX = 9999;
    /// <summary>
    /// Number of panels that range spans. Together with ITEMIDSTARMAX it puts the last panel on the
    /// top ID.
    /// </summary>
    private const int STARMAX = 6;
    /// <summary>
    /// Mask used when no parameter is passed. UIBagList.V_ProcessLabel also matches it exactly to
    /// choose the title.
    /// </summary>
    private const int ITEM_TYPE_BIT = 113246424;
    /// <summary>
    /// Mask matched exactly in UIBagList.V_ProcessLabel to pick its own title. It is otherwise
    /// treated like any non-chip mask.
    /// </summary>
    private const int BOX_TYPE_BIT = 768;
    /// <summary>
    /// Chip mask. A filter mask that overlaps it gets the chip layout: a shifted, narrower panel,
    /// new-tag flags, the chip limit in the counter, no buy-slot button and the chip help text.
    /// </summary>
    private const int CHIP_TYPE_BIT = 57344;
    /// <summary>
    /// Reward item ID. UIExchange.SetInfo sets it, the ON_UPDATE_EXCHANGE_OK reply reads it for the
    /// reward window, and it is then reset to 0.
    /// </summary>
    private int _resultItemID = 0;
    /// <summary>
    /// Set by the sell buttons in both popups. Only a money reply that follows a sell shows the
    /// sold message, and the flag is cleared once that message appears.
    /// </summary>
    private bool _isSell = false;

    /// <summary>
    /// Kept so showItemSource and the info popup's info button can open the item source window
    /// directly.
    /// </summary>
    private UIItemSource _uiItemSource = null;
    public ProcBagItem()
    {
    }

    #region virtual function

    /// <summary>
    /// Each AddWnd sits between bEnableAddWnd true and false, and ReadParamater uses the same
    /// bracket when it rebuilds the list. The four observers send their replies to
    /// V_onNetReplySubjectNotify.
    /// </summary>
    protected override void V_Proc_Create()
    {
        bEnableAddWnd = true;
        AddWnd( DefWndNameID.UI_BAGLIST_SCROLL, new UIBagItemListScroll(this) );
        AddWnd( DefWndNameID.UI_BAGBG, new UIBagBG(this) );
        AddWnd( DefWndNameID.UI_BAGLIST, new UIBagList(this) );
        AddWnd( DefWndNameID.UI_BAGITEMINFO, new UIBagItemInfo(this) );
        AddWnd( DefWndNameID.UI_EXCHANGE, new UIExchange(this) );
        AddWnd( DefWndNameID.UI_HERO_LIST_BG, new UIHeroListBG(this) );
        AddWnd( DefWndNameID.UI_SELL_HERO, new UIExHeroList(this) );
        AddWnd( DefWndNameID.UI_SELL_HERO_INFO, new UIExHeroInfo(this) );
        AddWnd( DefWndNameID.UI_EXCHANGEOMNI, new UIExchangeOmni(this) );
        // Created on its own line so the reference survives in _uiItemSource for showItemSource.
        _uiItemSource = new UIItemSource(this);
        AddWnd( DefWndNameID.UI_ITEM_SOURCE, _uiItemSource );
        bEnableAddWnd = false;
        this.attachNetReplyObserver( NetReplyCollect.GetReplySubject( eNetCmd.NC_ITEM_LIST_REPLY ).observer );
        this.attachNetReplyObserver( NetReplyCollect.GetReplySubject( eNetCmd.NC_UPDATE_DATA_REPLY ).observer );
        this.attachNetReplyObserver( NetReplyCollect.GetReplySubject( eNetCmd.NC_UPDATE_DATA_2_REPLY ).observer );
        this.attachNetReplyObserver( NetReplyCollect.GetReplySubject( eNetCmd.NC_ADD_ITEM_REPLY ).observer );
    }

    /// <summary>
    /// Every popup starts hidden, so only the list, the grid and the background appear. The loading
    /// overlay is dismissed once the windows exist.
    /// </summary>
    protected override void V_Create_End()
    {
        GetWnd( DefWndNameID.UI_BAGITEMINFO ).forceVisible = false;
        GetWnd( DefWndNameID.UI_EXCHANGE ).forceVisible = false;
        GetWnd( DefWndNameID.UI_SELL_HERO_INFO ).forceVisible = false;
        GetWnd( DefWndNameID.UI_EXCHANGEOMNI ).forceVisible = false;
        GetWnd( DefWndNameID.UI_ITEM_SOURCE ).forceVisible = false;

        MainBaseBehaviour.procMgr.showLoading( false );
    }

    /// <summary>
    /// Drops the item source reference, so showItemSource must not be called after the proc is
    /// destroyed.
    /// </summary>
    protected override void V_Proc_Destroy()
    {
        _uiItemSource = null;
    }

    #endregion virtual function

    #region virtual event function
    /// <summary>
    /// Handles the three reply kinds that need feedback. Every notify, handled or not, then
    /// refreshes the list.
    /// </summary>
    protected override void V_onNetReplySubjectNotify(Subject suject, eSubjectKind notifyKind, ArrayList args)
    {
        switch ( notifyKind )
        {
            // args[0] is the reward count. The reward window gets _resultItemID, that count, and
            // whether that many of the reward's type1 would fill the bag. The item table lookup
            // needs _resultItemID to have been set by UIExchange.SetInfo.
            case eSubjectKind.ON_UPDATE_EXCHANGE_OK:
                MainBaseBehaviour.procMgr.showWaiting(false);
                MainBaseBehaviour.procMgr.showRewardWnd( _resultItemID, (int)args[0], PlayerData.instance.itemMgr.IsFull(TableManager.GetItem<ItemTable,ItemRow>((uint)_resultItemID).type1,(int)args[0]));
                _resultItemID = 0;
                break;
            case eSubjectKind.ON_EXCHANGE_OMNI_REPLY:
                MainBaseBehaviour.procMgr.showWaiting(false);
                MainBaseBehaviour.procMgr.showRewardWnd((int)args[0], (int)args[1]);
                break;
            // args[0] reports success. A money reply that does not follow a sell leaves _isSell
            // and the dialogs alone.
            case eSubjectKind.ON_UPDATE_MONEY_REPLY:
                if ((bool)args[0] && _isSell)
                {
                    MainBaseBehaviour.procMgr.showWaiting(false);
                    MainBaseBehaviour.procMgr.showMsgBox( string.Empty, TableManager.GetString(359) );
                    _isSell = false;
                }
                break;
            default:
                break;
        }

        // FilterCheck(0, -1) keeps the stored type mask and star and rebuilds the grid from
        // current holdings. Example: after a sell it drops or recounts the sold item. This is
        // skipped once the list window is destroyed.
        if( !GetWnd(DefWndNameID.UI_BAGLIST).beDestroyed )
            GetWndClass<UIBagList>(DefWndNameID.UI_BAGLIST).FilterCheck(0, -1);
    }

    #endregion virtual event function

    /// <summary>
    /// Stores the parameter list, whose first element is the type mask. If the list window already
    /// exists it is removed and added again, so its V_Create_End reads the new mask and star. If it
    /// does not exist, nothing is rebuilt here.
    /// </summary>
    public override void ReadParamater(ArrayList tmpParList)
    {
        _parList = tmpParList;

        if ( HasWnd( DefWndNameID.UI_BAGLIST ) )
        {
            bEnableAddWnd = true;
            RemoveWnd( DefWndNameID.UI_BAGLIST );
            AddWnd( DefWndNameID.UI_BAGLIST, new UIBagList( this ) );
            bEnableAddWnd = false;
        }        
    }

    /// <summary>
    /// Opens the item source window for sourceItem, which defaults to 0.
    /// </summary>
    public void showItemSource(int sourceItem = 0)
    {
        _uiItemSource.showItemSource(sourceItem);
    }

    private void ShowInfo()
    {
        GetWnd( DefWndNameID.UI_BAGITEMINFO ).forceVisible = true;
    }

    /// <summary>
    /// UIExHeroInfo registers this as the back handler. While the bag list is visible, back goes to
    /// the previous proc. Otherwise the hero sell view is showing, and hiding its info window swaps
    /// the bag windows back in through UIExHeroInfo.V_postVisible.
    /// </summary>
    public void Return( eProcID pID )
    {
        if ( GetWnd( DefWndNameID.UI_BAGLIST ).visible )
        {
            MainBaseBehaviour.procMgr.switchToProc( MainBaseBehaviour.procMgr.preProcID );
        }
        else
        {
            GetWnd( DefWndNameID.UI_SELL_HERO_INFO ).forceVisible = false;
        }
    }

    #region WindowList

    /// <summary>
    /// Scrollable grid of bag items. It keeps the filtered item IDs in _itemList and fills recycled
    /// cells on demand through UpdateItem.
    /// </summary>
    class UIBagItemListScroll : WndBase
    {
        private UjScrollView _bagScrollView;
        /// <summary>
        /// IDs that pass the current filter, in the order ItemManager holds after Sort.
        /// </summary>
        private List<int> _itemList;

        public UIBagItemListScroll( ProcBase proc ) : base( proc )
        {
            _prefabName = "SV_BagList";
            _bUIRoot = false;
            _pixelPerfect = false;
        }

        protected override void V_Create()
        {
            // The prefab root carries the scroll view, and its cells are linked to the
            // Item_BagView template.
            _bagScrollView = _panelTransform.GetComponent<UjScrollView>();
            _bagScrollView.InitLink(_bagScrollView.gameObject, "Item_BagView");
            _bagScrollView.Reposition();
        }

        protected override void V_Create_End()
        {
            // Allocated at create end, so FilterCheck and UpdateListAll must not run before it.
            _itemList = new List<int>();
        }

        /// <summary>
        /// Rebuilds _itemList from every held item. A type of 0 accepts every type; otherwise a row
        /// passes only if bit type1 is set in type. An iStar below 0 accepts every star; otherwise
        /// iStarNumber must equal it, so iStar 2 keeps only two-star rows and 0 keeps only rows
        /// with star 0. The returned flags are gathered before filtering, so they cover all chips
        /// and not just the visible star.
        /// </summary>
        public bool[] FilterCheck(int type, int iStar)
        {
            _itemList.Clear();

            ItemManager IM = PlayerData.instance.itemMgr;
            IM.Sort();
            Item item = null;
            // A positive star count n marks slot n-1, and any other count marks slot 5. This order
            // matches UIBagList's six sort toggles.
            bool[] bShowNewItemTag = new bool[6];

            for ( int i = 0; i < IM.TotalItemDataCount; i++ )
            {
                item = IM.GetItemByIndex(i);
                ItemRow row = TableManager.GetItem<ItemTable, ItemRow>((uint)item.itemID);
                // Items without a table row are neither shown nor counted.
                if ( row == null )
                    continue;

                // Flags are only gathered when the mask overlaps the chip mask; other views return
                // six false values.
                if ( (type & CHIP_TYPE_BIT) > 0 )
                {
                    if ( row.iStarNumber > 0 )
                        bShowNewItemTag[row.iStarNumber - 1] |= item.CanChange();
                    else
                        bShowNewItemTag[6 - 1] |= item.CanChange();
                }

                if ( type != 0 && ((1 << row.type1) & type) == 0 )
                    continue;

                if ( iStar >= 0 && row.iStarNumber != iStar )
                    continue;

                _itemList.Add( IM.GetItemByIndex( i ).itemID );
            }

            // The counter and the empty-list help are updated before the cells, using the count
            // after filtering.
            _proc.GetWndClass<UIBagList>(DefWndNameID.UI_BAGLIST).SetItemCount(_itemList.Count);

            // The chip layout moves the panel 40 to the right and sets both the clip width and the
            // background width to 540 instead of 630.
            UIPanel panel = _panelGameObj.GetComponent<UIPanel>();
            _panelTransform.localPosition = new Vector3( (type & CHIP_TYPE_BIT) != 0 ? 40.0f : 0, _panelTransform.localPosition.y, _panelTransform.localPosition.z );
            panel.baseClipRegion = new Vector4( panel.baseClipRegion.x, panel.baseClipRegion.y, (type & CHIP_TYPE_BIT) != 0 ? 540.0f : 630.0f, panel.baseClipRegion.w );
            _bagScrollView.backgroundWidget.width = (type & CHIP_TYPE_BIT) != 0 ? 540 : 630; 
            _bagScrollView.Reposition();

            // UpdateListAll removes IDs whose item has gone and then redraws the cells.
            UpdateListAll();

            return bShowNewItemTag;
        }

        /// <summary>
        /// Scroll view callback. Cells past the end of the list are hidden because recycled cells
        /// can outnumber items. Each shown cell carries its item ID in a KeyDataScript, which is
        /// added on first use.
        /// </summary>
        private void UpdateItem( Transform obj, int index )
        {
            if ( index >= _itemList.Count )
            {
                obj.gameObject.SetActive(false);
                return;
            }

            obj.gameObject.SetActive(true);

            KeyDataScript dataScript = obj.GetComponent<KeyDataScript>();
            if (dataScript == null)
            {
                dataScript = obj.gameObject.AddComponent<KeyDataScript>();
            }

            int modelID = _itemList[index];
            dataScript.key = modelID;

            SetItemData(index, obj.gameObject);
        }

        /// <summary>
        /// Looks up the live item by ID. setupItem ignores a null result, so the cell keeps
        /// whatever it showed before.
        /// </summary>
        void SetItemData( int nItemIndex, GameObject item )
        {
            if ( nItemIndex < _itemList.Count )
            {
                Item itemData = PlayerData.instance.itemMgr.GetItem(_itemList[nItemIndex]);
                setupItem(itemData, item);
            }
        }

        /// <summary>
        /// A type1 of 13, 14 or 15 opens the exchange popup; every other type opens the plain info
        /// and sell popup.
        /// </summary>
        private void OnSelectItem( int iID, GameObject item )
        {
            int type1 = TableManager.GetItem<ItemTable, ItemRow>((uint)iID).type1;
            switch ( type1 )
            {
                case 13:
                case 14:
                case 15:
                    _proc.GetWndClass<UIExchange>( DefWndNameID.UI_EXCHANGE ).SetInfo( iID );
			        break;
		        default:
                    _proc.GetWndClass<UIBagItemInfo>( DefWndNameID.UI_BAGITEMINFO ).SetInfo( iID );
			        break;
            }
        }

        /// <summary>
        /// A click is compared with each cell the scroll view keys by ID. The first match opens its
        /// popup and consumes the click; anything else passes through.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool bConsume = false;

            if ( e.eventType == NguiEventType.onClick )
            {
                foreach ( int key in _bagScrollView.GetAllKey<int>() )
                {
                    if ( e.fromGameObj.Equals( _bagScrollView.GetItem<int>( key ) ) )
                    {
                        OnSelectItem( key, e.fromGameObj );
                        bConsume = true;
                        break;
                    }
                }
            }

            return bConsume;
        }

		/// <summary>
		/// update the list
		/// </summary>
	    public void UpdateListAll() 
        {
		    // Drops IDs whose item no longer exists, for example after selling the last one,
		    // before the view is resized to the new count.
		    _itemList.RemoveAll(index => PlayerData.instance.itemMgr.GetItem(index) == null);

            _bagScrollView.SetContent(_itemList.Count, UpdateItem, true);
        }

        /// <summary>
        /// Cells with a null item or an unknown row are left unchanged. The star sprite is cleared
        /// first so a recycled cell does not keep an old star. Only chips get the tinted puzzle
        /// overlay, the Show marker when CanChange allows it, and a star sprite named star plus the
        /// count.
        /// </summary>
        private void setupItem(Item bagitem, GameObject itemObj = null)
        {
            if ( bagitem == null )
                return;

            ItemRow row = TableManager.GetItem<ItemTable, ItemRow>((uint)bagitem.itemID);
            if ( row == null )
                return;

            Transform thisTransform = itemObj.transform;
            UITexture icon = thisTransform.Find( "Icon" ).GetComponent<UITexture>();
            icon.enabled = true;
            IconLoader.Instance.loadIcon(TableManager.getItemIcon((uint)row.id), icon);
            // The ID label is filled only in develop mode and is blank otherwise.
            thisTransform.Find( "Label_UID" ).GetComponent<UILabel>().text = gDefines.GameMode != gDefines.eGameMode.Develop ? string.Empty : row.id.ToString();
            thisTransform.Find("Label_Num").GetComponent<UILabel>().text = bagitem.num.ToString();

            UISprite sprite_star = thisTransform.Find("Sprite_star").GetComponent<UISprite>();
            sprite_star.spriteName = string.Empty;

            Color frameColor = PlayerData.instance.equipMgr.getEquipColorByItemID( row.id );
            thisTransform.Find( "frame" ).GetComponent<UISprite>().color = frameColor;

            bool bIsEmblem = row.IsChip(CHIP_TYPE_BIT);
            Transform tranPuzzle = thisTransform.Find("Puzzle");
            if ( tranPuzzle != null )
            {
                tranPuzzle.gameObject.SetActive( bIsEmblem );
            }

            if (bIsEmblem)
            {
                tranPuzzle.Find("Sprite (puzzle)").GetComponent<UISprite>().color = frameColor;
                tranPuzzle = thisTransform.Find("Show");
                if (tranPuzzle != null)
                {
                    tranPuzzle.gameObject.SetActive(bagitem.CanChange(row));
                }

                if (row.iStarNumber > 0)
                {
                    sprite_star.spriteName = string.Format("star{0}", row.iStarNumber);
                }
            }
        }
    }

    /// <summary>
    /// Info popup for non-exchange items with two panels. Main shows the name, help text, owned
    /// count and unit price; Sell holds the amount stepper and the total. _itemData is the item
    /// shown and _iSellCount the amount chosen.
    /// </summary>
    class UIBagItemInfo : WndBase
    {
        private GameObject _objMainItem = null;
        private UILabel _descripLabel = null;
        private UILabel _ownLabel = null;
        private GameObject _bgObj = null;
        private GameObject _closeBtn = null;
        private UILabel _mainMoney;

        private GameObject _objSellItem = null;
        private UILabel _descripsellLabel = null;
        private UILabel _ownsellLabel = null;
        private UILabel _sellNumLabel;
        private UILabel _sellMoneyLabel;
        private GameObject _confirmBtn = null;

        private GameObject _infoBtn;
        private GameObject _btnSellMAX;
        private GameObject _btnSellMinus;
        private GameObject _btnSellPlus;

        private ItemRow _itemData = null;
        /// <summary>
        /// Amount to sell. It is reset to 1 on hide and clamped to holdings by SetSellNum.
        /// </summary>
        private int _iSellCount;

        public UIBagItemInfo( ProcBase proc ) : base( proc )
        {
            _prefabName = "UIBagItemInfo_all";
            _pixelPerfect = false;
        }

        protected override void V_Create()
        {
            Transform thisTransform = _panelTransform.Find("Main");
            _objMainItem = thisTransform.Find("Item_BagView").gameObject;
            _descripLabel = thisTransform.Find("Label_content").GetComponent<UILabel>();
            _ownLabel = thisTransform.Find("Label_own").GetComponent<UILabel>();
            _bgObj = _panelTransform.Find("BGSprite").gameObject;
            _closeBtn = thisTransform.Find("Button_cancel").gameObject;
            _mainMoney = thisTransform.Find("sellMoney/ShowMoney_label").GetComponent<UILabel>();

            thisTransform = _panelTransform.Find("Sell");
            _objSellItem = thisTransform.Find("Item_BagView").gameObject;
            _descripsellLabel = thisTransform.Find("Label_content").GetComponent<UILabel>();
            _ownsellLabel = thisTransform.Find("Label_own").GetComponent<UILabel>();
            _sellNumLabel = thisTransform.Find("Amount/Label_Num").GetComponent<UILabel>();
            _sellMoneyLabel = thisTransform.Find("getMoney/ShowMoney_label").GetComponent<UILabel>();
            _confirmBtn = thisTransform.Find("Button_sell").gameObject;

            _infoBtn = _panelTransform.Find("Main/1btn/Button_info").gameObject;
            _btnSellMAX = _panelTransform.Find("Sell/Amount/Button_MAX").gameObject;
            _btnSellMinus = _panelTransform.Find("Sell/Amount/Button_Minus").gameObject;
            _btnSellPlus = _panelTransform.Find("Sell/Amount/Button_Plus").gameObject;
        }

        protected override void V_ProcessLabel()
        {
            SetUILabel( "Main/1btn/Button_sell/Label", TableManager.GetString(316) );
            SetUILabel( "Main/1btn/Button_info/Label", TableManager.GetString(491) );
            SetUILabel( "Main/sellMoney/ShowMoney_title", TableManager.GetString(732) );
            SetUILabel( "Sell/Button_sell/Label", TableManager.GetString(316) );
            SetUILabel( "Sell/Amount/Label_title", TableManager.GetString(733) );
            SetUILabel( "Sell/Amount/Button_MAX/Label", TableManager.GetString(738) );
            SetUILabel( "Sell/getMoney/ShowMoney_title", TableManager.GetString(734) );
        }

        /// <summary>
        /// Clicks on the Sell cancel, sell, info and stepper buttons are consumed. A press on the
        /// background closes the popup.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool bConsume = false;

            if ( e.eventType == NguiEventType.onClick )
            {
                if ( e.fromGameObj.Equals( _closeBtn ) )
                {
                    forceVisible = false;
                }

                if ( e.fromGameObj.Equals( _panelTransform.Find("Sell/Button_cancel").gameObject ) )
                {
                    forceVisible = false;
                }
                else if ( e.fromGameObj.Equals( _confirmBtn ) )
                {
                    // Sells _iSellCount of the shown item. It then sends OnClick to the Sell
                    // cancel button so that button's own handlers run, and sets _isSell so the
                    // proc shows the sold message when the money reply arrives.
                    NetRequest.instance.requestSellItem( _itemData.id, _iSellCount );
                    _panelTransform.Find("Sell/Button_cancel").gameObject.SendMessage("OnClick");
                    (_proc as ProcBagItem)._isSell = true;
                    forceVisible = false;
                }
                else if (e.fromGameObj.Equals(_infoBtn))
                {
                    ProcBagItem procBagItem = proc as ProcBagItem;
                    // Opens the source window for this item through the proc's reference, then
                    // hides this popup.
                    procBagItem._uiItemSource.showItemSource(_itemData.id);
                    forceVisible = false;
                }
                else if (e.fromGameObj.Equals(_btnSellMAX))
                {
                    // -2 equals MAXCODE, which sets the amount to everything held.
                    SetSellNum(-2);
                }
                else if (e.fromGameObj.Equals(_btnSellMinus))
                {
                    SetSellNum(-1);
                }
                else if (e.fromGameObj.Equals(_btnSellPlus))
                {
                    SetSellNum(1);
                }
                else
                {
                    return bConsume;
                }

                bConsume = true;
            }
            else if (e.eventType == NguiEventType.onPress)
            {
                if (e.fromGameObj.Equals(_bgObj))
                {
                    forceVisible = false;
                    bConsume = true;
                }
            }

            return bConsume;
        }

        /// <summary>
        /// On show, every tween is rewound but only the tween on the panel root plays forward.
        /// SetSellNum then clamps the amount to current holdings; it reads _itemData, so SetInfo
        /// must assign the item before the popup becomes visible.
        /// </summary>
        protected override void V_postVisible(bool isVisible)
        {
            // force play
            if ( isVisible )
            {
                foreach ( UITweener tween in _panelTransform.GetComponentsInChildren<UITweener>() )
                {
                    tween.ResetToBeginning();

                    if ( _panelTransform.Equals( tween.transform ) )
                    {
                        tween.PlayForward();
                    }
                }

                SetSellNum();
            }
            else
            {
                // Cleared on hide so the next opening starts from an amount of 1.
                _itemData = null;
                _iSellCount = 1;
            }
        }

        /// <summary>
        /// Returns without showing anything when the item has no table row or is not in the bag.
        /// Both panels get the same name, owned text and icon, and the popup is shown last.
        /// </summary>
        public void SetInfo( int itemID )
        {
            ItemRow itemData = TableManager.GetItem<ItemTable, ItemRow>( ( uint )itemID );
            if ( itemData == null )
            { return; }

            Item bagItemData = PlayerData.instance.itemMgr.GetItem( itemID );
            if ( bagItemData == null )
            { return; }

            _itemData = itemData;

            string name = TableManager.getItemName((uint)_itemData.id);
            _descripLabel.text = name;
            // The help text is appended after a blank line, and only when the row has a help
            // string.
            if (itemData.helpStrID != 0)
            {
                _descripLabel.text += string.Format("\n\n{0}", TableManager.getItemHelp((uint)itemData.id));
            }

            _ownLabel.text = string.Format(TableManager.GetString(768), bagItemData.num.ToString());
            _mainMoney.text = itemData.price.ToString();
            setupItem( _itemData, _objMainItem );

            _descripsellLabel.text = name;
            _ownsellLabel.text = _ownLabel.text;
            setupItem( _itemData, _objSellItem );

            forceVisible = true;
        }

        /// <summary>
        /// The icon is disabled before the null check, so a null row leaves an empty cell. The
        /// puzzle overlay is always hidden in this popup.
        /// </summary>
        private void setupItem(ItemRow itemData, GameObject itemObj = null)
        {
            if ( itemObj == null )
                return;

            Transform thisTransform = itemObj.transform;
            UITexture icon = thisTransform.Find( "Icon" ).GetComponent<UITexture>();
            icon.enabled = false;

            if ( itemData == null )
                return;

            icon.enabled = true;
            IconLoader.Instance.loadIcon(TableManager.getItemIcon((uint)itemData.id), icon);
            thisTransform.Find( "Label_UID" ).GetComponent<UILabel>().text = gDefines.GameMode != gDefines.eGameMode.Develop ? string.Empty : itemData.id.ToString();
            Color frameColor = PlayerData.instance.equipMgr.getEquipColorByItemID( itemData.id );
            thisTransform.Find( "frame" ).GetComponent<UISprite>().color = frameColor;

            Transform tranPuzzle = thisTransform.Find("Puzzle");
            if ( tranPuzzle != null )
            {
                tranPuzzle.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// set sell item amount
        /// </summary>
        /// <param name="step"></param>
        private void SetSellNum(int step = 0)
        {
            // Example with 5 held: count 5 and step +1 gives min(6, 5) = 5, and count 1 with step
            // -1 gives 0, which disables selling. Count 0 with step -1 is negative and falls to
            // the last branch. With nothing held, every step ends at 0 with the button disabled.
            bool isActive = true;

            int haveCount = PlayerData.instance.itemMgr.GetItemNum(_itemData.id);

            if (step == MAXCODE)
            {
                _iSellCount = haveCount;
                isActive = (_iSellCount > 0 ? true : false);
            }
            else if (haveCount > 0 && (_iSellCount + step) >= 0)
            {
                _iSellCount = Mathf.Min(_iSellCount + step, haveCount);
                isActive = (_iSellCount > 0 ? true : false);
            }
            else
            {
                _iSellCount = 0;
                isActive = false;
            }

            _sellNumLabel.text = _iSellCount.ToString();
            // The total is unit price times count, so a count of 0 shows 0.
            _sellMoneyLabel.text = (_itemData.price * _iSellCount).ToString();

            _confirmBtn.GetComponent<UIButton>().SetButton(isActive);
        }
    }

    /// <summary>
    /// Filter bar and counter above the grid. It keeps the chosen type mask and star in
    /// _selectedType and _iStar and passes them to the scroll window. From the result it sets the
    /// six toggles' new markers, the buy-slot button and the background help text.
    /// </summary>
    class UIBagList : WndBase
    {
        private ProcBagItem _procBagItem;
        private UILabel _countLabel = null;

        /// <summary>
        /// Six sort toggles. The first five filter stars 1 to 5, and the last filters star 0.
        /// </summary>
        private GameObject[] _btnSort = new GameObject[6];
        /// <summary>
        /// Starting mask, replaced in V_Create_End by the parameter mask or ITEM_TYPE_BIT.
        /// </summary>
        private int _selectedType = 113305560;
        private int _iTotalCount;
        /// <summary>
        /// Star filter. 0 is passed on as an exact match on star 0, not as every star.
        /// </summary>
        private int _iStar = 0;
        private GameObject _plusBtnObj;
        private GameObject _btnPuzzle;
        private GameObject _btnExchangeOmni;

        public UIBagList( ProcBase proc )
            : base( proc )
        {
            _prefabName = "UIBagList";
            _pixelPerfect = false;
            _procBagItem = proc as ProcBagItem;
        }

        protected override void V_Create()
        {
            _countLabel = _panelTransform.Find("CountLabel/Label").GetComponent<UILabel>();
            _plusBtnObj = _panelTransform.Find("CountLabel/Sprite (plus)").gameObject;
            // Toggles are looked up as Puzzle/Toggle/Toggle_1 to Toggle_6, which matches the size
            // of _btnSort.
            _btnPuzzle = _panelTransform.Find("Puzzle").gameObject;
            if (_btnPuzzle != null)
            {
                // set sort button
                Transform temp = _btnPuzzle.transform;
                for (int i = 0; i < _btnSort.Length; i++)
                {
                    _btnSort[i] = temp.Find("Toggle/" + "Toggle_" + (i + 1)).gameObject;
                }
            }

            _btnExchangeOmni = _panelTransform.Find("OmniPuzzleBtn").gameObject;

            // Both limit events go to localGameUpdater, which acts only on the item limit. Both
            // are unregistered in V_Destroy.
            PlayerData.instance.gameDataUpdater.Register( eGameDataUpdate.ON_UPDATE_ITEM_LIMIT, localGameUpdater );
            PlayerData.instance.gameDataUpdater.Register( eGameDataUpdate.ON_UPDATE_CHIP_LIMIT, localGameUpdater );
        }

        protected override void V_Create_End()
        {
            // A chip mask starts on star 1, and other masks keep star 0. With no parameter, the
            // plain item mask is used.
            if (_proc.parList != null && ((int)_proc.parList[0] & CHIP_TYPE_BIT) != 0)
            {
                _iStar = 1;
            }
            FilterCheck( _proc.parList == null ? ITEM_TYPE_BIT : (int)_proc.parList[0], _iStar );
        }

        protected override void V_Destroy()
        {
            PlayerData.instance.gameDataUpdater.Unregister( eGameDataUpdate.ON_UPDATE_ITEM_LIMIT, localGameUpdater );
            PlayerData.instance.gameDataUpdater.Unregister( eGameDataUpdate.ON_UPDATE_CHIP_LIMIT, localGameUpdater );
        }

        /// <summary>
        /// The grid's visibility follows this bar, so hiding the bar for the hero sell view hides
        /// the grid as well.
        /// </summary>
        protected override void V_postVisible(bool isVisible)
        {
            _proc.GetWnd( DefWndNameID.UI_BAGLIST_SCROLL ).forceVisible = isVisible;
        }

        /// <summary>
        /// The title and the two buttons depend on the exact mask. A mask equal to none of the
        /// three constants leaves the title ID at 0 and the buttons as they were.
        /// </summary>
        protected override void V_ProcessLabel()
        {
            uint titleLabelID = 0;
            switch ( _proc.parList == null ? ITEM_TYPE_BIT : (int)_proc.parList[0] )
            {
                case ITEM_TYPE_BIT:
                    titleLabelID = 337;
	                _btnPuzzle.SetActive(false);
	                _btnExchangeOmni.SetActive(false);
	                break;

                case BOX_TYPE_BIT:
                    titleLabelID = 338;
	                _btnPuzzle.SetActive(false);
	                _btnExchangeOmni.SetActive(false);
	                break;

                case CHIP_TYPE_BIT:
                    titleLabelID = 339;
                    _btnPuzzle.SetActive(true);
                    _btnExchangeOmni.SetActive(true);
                    break;
            }

            SetUILabel( "Title/Label_title", TableManager.GetString( titleLabelID ) );
            SetUILabel( "OmniPuzzleBtn/Label", TableManager.GetString(749));
            SetUILabel("Puzzle/Sprite_bg/Label_help", TableManager.GetString(759));
            // The last toggle gets its own text, set on both its background and checked states.
            _btnSort[_btnSort.Length - 1].transform.Find("Background/Label").GetComponent<UILabel>().text = TableManager.GetString(719);
            _btnSort[_btnSort.Length - 1].transform.Find("Checkmark/Label").GetComponent<UILabel>().text = TableManager.GetString(719);
        }

        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool bConsume = false;

            if ( e.eventType == NguiEventType.onClick )
            {
                // The for(;;) runs once and acts as a breakable block. It stops at the purchase
                // limit, stops with an error if gold is below the cost, and otherwise asks for
                // confirmation. Formula 301 gives the limit in param1 and the cost in param3, and
                // param2 also appears in the prompt.
                if (e.fromGameObj.Equals(_plusBtnObj))
                {
				    for ( ;; )
				    {
					    FormulaRow data = TableManager.GetItem<FormulaTable,FormulaRow>(301);
					    if ( data == null )
						    break;
					    int max = (int)data.param1;
					    if ( PlayerData.instance.buyItemLimitCount >= max )
					    {
						    MainBaseBehaviour.procMgr.showMsgBox( string.Empty, TableManager.GetString(1052) );
						    break;
					    }
					    if ( PlayerData.instance.gold < data.param3 )
					    {
						    MainBaseBehaviour.procMgr.showErrorMsgBox( -8 );
						    break;
					    }

					    string dtsStr = TableManager.GetString(1051);
					    MainBaseBehaviour.procMgr.showMsgBox2( string.Empty, string.Format(dtsStr, data.param3, data.param2), onOKCB );
					    break;
				    }

				    bConsume = true;
                }
                else if (e.fromGameObj.transform.IsChildOf(_btnPuzzle.transform))
                {
                    // Toggle i below 5 filters star i+1 with mask 8192, and toggle 5 filters star
                    // 0 with mask 32768. Either mask replaces _selectedType.
                    for ( int i = 0; i < _btnSort.Length; i++ )
				    {
					    if ( e.fromGameObj.Equals( _btnSort[i] ) )
					    {
                            if (i < 5)
                            {
                                FilterCheck(8192, i + 1);
                            }
                            else
                            {
                                FilterCheck(32768, 0);
                            }

						    bConsume = true;
					    }
				    }
                }
                else if (e.fromGameObj.Equals(_btnExchangeOmni))
                {
                    // The wildcard window opens only at or above the level in param16 of formula
                    // 407. Otherwise a message names that level.
                    FormulaRow data = TableManager.GetItem<FormulaTable, FormulaRow>(407);

                    if (PlayerData.instance.level >= (int)data.param16)
                    {
                        _proc.GetWnd(DefWndNameID.UI_EXCHANGEOMNI).forceVisible = true;
                    }
                    else
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, string.Format(TableManager.GetString(471), ((int)data.param16).ToString()));
                    }

                    bConsume = true;
                }
            }

            return bConsume;
        }

        /// <summary>
        /// ON_UPDATE_ITEM_LIMIT follows the buy-slot request from onOKCB. It redraws the counter
        /// with the new limit, removes the waiting overlay and shows a confirmation. Chip limit
        /// updates are ignored.
        /// </summary>
        private void localGameUpdater( eGameDataUpdate eventName, ArrayList args )
        {
            switch ( eventName )
            {
                case eGameDataUpdate.ON_UPDATE_ITEM_LIMIT:
                {
                    SetItemCount(_iTotalCount);
                    MainBaseBehaviour.procMgr.showWaiting(false);
                    MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(358));
                }
                break;
            }
        }

        /// <summary>
        /// A type of 0 and an iStar below 0 keep the stored filter, so (0, -1) just runs it again.
        /// Example: after choosing star 3 in the chip view, FilterCheck(0, -1) rebuilds the star 3
        /// chips.
        /// </summary>
        public void FilterCheck(int type = 0, int iStar = -1)
        {
            if (type != 0)
            {
                _selectedType = type;
            }

            if (iStar >= 0)
            {
                _iStar = iStar;
            }

            // The new-tag flags come back in toggle order, so flag i drives toggle i's Show
            // marker.
            bool[] bShowNewTag = _proc.GetWndClass<UIBagItemListScroll>(DefWndNameID.UI_BAGLIST_SCROLL).FilterCheck(_selectedType, _iStar);
            for (int i = 0; i < _btnSort.Length; i++)
            {
                _btnSort[i].transform.Find("Show").gameObject.SetActive(bShowNewTag[i]);
            }
            // The buy-slot button only appears for masks that do not overlap the chip mask.
            _plusBtnObj.SetActive(( _selectedType & CHIP_TYPE_BIT ) == 0);
            _proc.GetWndClass<UIBagBG>(DefWndNameID.UI_BAGBG).SetMessage(_selectedType);
        }

        /// <summary>
        /// The counter reads total / limit, using the chip limit when the mask overlaps the chip
        /// mask. The puzzle help label shows only when the list is empty.
        /// </summary>
        public void SetItemCount(int iTotalCount)
        {
            _iTotalCount = iTotalCount;
            _btnPuzzle.transform.Find("Sprite_bg/Label_help").gameObject.SetActive(iTotalCount == 0);
            _countLabel.text = string.Format( "{0} / {1}", iTotalCount, ( CHIP_TYPE_BIT & _selectedType ) <= 0 ? PlayerData.instance.itemLimit : PlayerData.instance.chipLimit );
        }

        /// <summary>
        /// Sends command 24 and shows the waiting overlay. localGameUpdater removes the overlay
        /// when ON_UPDATE_ITEM_LIMIT arrives.
        /// </summary>
        private void onOKCB(ArrayList args)
        {
            NetRequest.instance.requestCommand( 24 );
            MainBaseBehaviour.procMgr.showWaiting( true );
        }
    }

    /// <summary>
    /// Background with a help line whose string ID depends on whether the current mask includes
    /// chips.
    /// </summary>
    class UIBagBG : WndBase
    {
        private uint _iMsgID = 0;

        public UIBagBG(ProcBase proc)
            : base( proc)
        {
            _prefabName = "UIBag_bg";
            _pixelPerfect = false;
        }

        protected override void V_Create()
        {

        }

        protected override void V_ProcessLabel()
        {
            // Writes the label with the current ID, which is 0 until SetMessage runs.
            V_postVisible(true);
        }

        protected override void V_postVisible(bool isVisible)
        {
            SetUILabel("Label_help/Label", TableManager.GetString(_iMsgID));
        }

        /// <summary>
        /// UIBagList calls this on every filter change. The ID is 702 without chips and 748 with
        /// chips, and V_postVisible writes it to the label.
        /// </summary>
        public void SetMessage(int type)
        {
            if ((type & CHIP_TYPE_BIT) == 0)
            {
                _iMsgID = 702;
            }
            else
            {
                _iMsgID = 748;
            }
            forceVisible = visible; 
        }
    }

    /// <summary>
    /// Popup for exchangeable items with three panels. Main summarises the exchange and its price,
    /// Exchange picks how many rewards to make and whether wildcards are used, and Sell repeats the
    /// plain sell flow. _itemData is the held item and _exchangeData its exchange row;
    /// SetExchangeNum and SetSellNum clamp the counts.
    /// </summary>
    class UIExchange : WndBase
    {
        private GameObject _objMainItem = null;
        private UILabel _lblMainContent = null;
        private UILabel _lblMainOwn = null;
        private UILabel _lblMainMoney;
        private GameObject _bgObj = null;

        private GameObject _btnCancel = null;

        private GameObject _objExchangeItem = null;
        private GameObject _objExchangeHero = null;
        private UILabel _lblExchangeContent = null;
        private UILabel _lblExchangeMoney = null;
        private GameObject _btnExchangeMAX;
        private GameObject _btnExchangeMinus;
        private GameObject _btnExchangePlus;
        private GameObject _btnExchangeOmni;
        /// <summary>
        /// Original colour of the fee label, restored whenever the player can afford the fee.
        /// </summary>
        private Color _colExchangeMoney;

        private UILabel _lblExchangeNum;
        private GameObject _btnExchange;
        private GameObject _btnExchangeCancel;

        private GameObject _objSellItem;
        private UILabel _lblSellContent;
        private UILabel _lblSellOwn;
        private UILabel _lblSellMoney;
        private GameObject _btnSellMAX;
        private GameObject _btnSellMinus;
        private GameObject _btnSellPlus;
        private UILabel _lblSellNum;
        private GameObject _btnSell;
        private GameObject _btnSellCancel;

        private ItemRow _itemData = null;
        private ExchangeRow _exchangeData = null;
        private int _iExchangeCount;
        /// <summary>
        /// Cached wildcard preference, refreshed from PlayerPrefs each time _BUseOmni is read.
        /// </summary>
        private bool _bUseOmni = false;

        private int _iSellCount;
        /// <summary>
        /// Tween started by a Main button. While it is set, a background press does not close the
        /// popup.
        /// </summary>
        private UIPlayTween _currPT = null;

        public UIExchange( ProcBase proc ) : base( proc )
        {
            _prefabName = "UIExchange";
            _pixelPerfect = false;
        }

        /// <summary>
        /// Backs the preference with the UseOmni PlayerPrefs key, which defaults to on. Reading it
        /// also syncs the hook sprite, so even a read changes the UI.
        /// </summary>
        private bool _BUseOmni
        {
            get
            {
                _bUseOmni = PlayerPrefs.GetInt("UseOmni", 1) > 0 ? true : false;
                _btnExchangeOmni.transform.Find("Sprite (photos status_hook)").gameObject.SetActive(_bUseOmni);
                return _bUseOmni;
            }
            set
            {
                _btnExchangeOmni.transform.Find("Sprite (photos status_hook)").gameObject.SetActive(value);
                _bUseOmni = value;
                PlayerPrefs.SetInt("UseOmni", value ? 1 : 0);
            }
        }

        protected override void V_Create()
        {
            Transform thisTransform = _panelTransform.Find("Main");
            _objMainItem = thisTransform.Find("Item_BagView").gameObject;
            _lblMainContent = thisTransform.Find("Label_content").GetComponent<UILabel>();
            _lblMainOwn = thisTransform.Find("Label_own").GetComponent<UILabel>();
            _lblMainMoney = thisTransform.Find("sellMoney/ShowMoney_label").GetComponent<UILabel>();
            _bgObj = _panelTransform.Find("BGSprite").gameObject;

            _btnCancel = thisTransform.Find("Button_cancel").gameObject;

            thisTransform = _panelTransform.Find("Exchange");
            _objExchangeItem = thisTransform.Find("Item_BagView").gameObject;
            _objExchangeHero = thisTransform.Find("Item_HeroView_nolv").gameObject;
            _lblExchangeContent = thisTransform.Find("Label_content").GetComponent<UILabel>();
            _lblExchangeMoney = thisTransform.Find("getMoney/ShowMoney_label").GetComponent<UILabel>();
            _colExchangeMoney = _lblExchangeMoney.color;
            _btnExchangeMAX = thisTransform.Find("Amount/Button_MAX").gameObject;
            _btnExchangeMinus = thisTransform.Find("Amount/Button_Minus").gameObject;
            _btnExchangePlus = thisTransform.Find("Amount/Button_Plus").gameObject;
            _btnExchangeOmni = thisTransform.Find("useSubstitute/Sprite (skill_frame2)").gameObject;
            _lblExchangeNum = thisTransform.Find("Amount/Label_Num").GetComponent<UILabel>();
            _btnExchange = thisTransform.Find("Button_exchange").gameObject;
            _btnExchangeCancel = thisTransform.Find("Button_cancel").gameObject;

            thisTransform = _panelTransform.Find("Sell");
            _objSellItem = thisTransform.Find("Item_BagView").gameObject;
            _lblSellContent = thisTransform.Find("Label_content").GetComponent<UILabel>();
            _lblSellOwn = thisTransform.Find("Label_own").GetComponent<UILabel>();
            _lblSellMoney = thisTransform.Find("getMoney/ShowMoney_label").GetComponent<UILabel>();
            _btnSellMAX = thisTransform.Find("Amount/Button_MAX").gameObject;
            _btnSellMinus = thisTransform.Find("Amount/Button_Minus").gameObject;
            _btnSellPlus = thisTransform.Find("Amount/Button_Plus").gameObject;
            _lblSellNum = thisTransform.Find("Amount/Label_Num").GetComponent<UILabel>();
            _btnSell = thisTransform.Find("Button_sell").gameObject;
            _btnSellCancel = thisTransform.Find("Button_cancel").gameObject;
        }

        protected override void V_ProcessLabel()
        {
            SetUILabel( "Main/Button_exchange/Label", TableManager.GetString(727) );
            SetUILabel( "Main/Button_sell/Label", TableManager.GetString(718) );
            SetUILabel( "Main/sellMoney/ShowMoney_title", TableManager.GetString(732) );
            SetUILabel( "Exchange/Button_exchange/Label", TableManager.GetString(727) );
            SetUILabel( "Exchange/Amount/Button_MAX/Label", TableManager.GetString(738) );
            SetUILabel( "Exchange/getMoney/ShowMoney_title", TableManager.GetString(736) );
            SetUILabel( "Sell/Button_sell/Label", TableManager.GetString(718) );
            SetUILabel( "Sell/Amount/Label_title", TableManager.GetString(733) );
            SetUILabel( "Sell/Amount/Button_MAX/Label", TableManager.GetString(738) );
            SetUILabel( "Sell/getMoney/ShowMoney_title", TableManager.GetString(734) );
        }

        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool bConsume = false;

            if ( e.eventType == NguiEventType.onClick )
            {
                if ( e.fromGameObj.Equals( _btnCancel ) )
                {
                    Close();
                }
                else if ( e.fromGameObj.Equals( _panelTransform.Find("Main/Button_exchange").gameObject)
                    || e.fromGameObj.Equals( _panelTransform.Find("Main/Button_sell").gameObject) )
                {
                    // The tween's finish callback clears _currPT. It is added only when the
                    // callback list is empty, so repeated clicks do not stack callbacks.
                    _currPT = e.fromGameObj.GetComponent<UIPlayTween>();
                    if ( _currPT.onFinished.Count == 0 )
                    {
                        _currPT.onFinished.Add( new EventDelegate( delegate() {
                            _currPT = null;
                        }) );
                    }
                }
                else if ( e.fromGameObj.Equals( _btnExchangeCancel ) )
                {
                    Close();
                }
                else if ( e.fromGameObj.Equals( _btnSellCancel ) )
                {
                    Close();
                }
                else if ( e.fromGameObj.Equals( _btnExchange ) )
                {
                    // Uses the cached _bUseOmni, which the click handlers refresh through
                    // _BUseOmni. The proc handles the reply as ON_UPDATE_EXCHANGE_OK, using the
                    // _resultItemID set in SetInfo.
                    NetRequest.instance.requestExchangeChipItem( _itemData.id, _iExchangeCount, _bUseOmni );
                    MainBaseBehaviour.procMgr.showWaiting(true);
                    _btnExchangeCancel.SendMessage("OnClick");
                }
                else if ( e.fromGameObj.Equals( _btnExchangeOmni ) )
                {
                    // Flips the stored preference. Turning it on with a count of 0 steps to 1, so
                    // the wildcards can make one exchange possible; otherwise step 0 only clamps
                    // the count again.
                    _BUseOmni = !_bUseOmni;
                    SetExchangeNum(_BUseOmni, _BUseOmni ? (_iExchangeCount == 0 ? 1 : 0) : 0);
                }
                else if ( e.fromGameObj.Equals( _btnExchangeMAX ) )
                {
                    SetExchangeNum(_BUseOmni, MAXCODE);
                }
                else if ( e.fromGameObj.Equals( _btnExchangeMinus ) )
                {
                    SetExchangeNum(_BUseOmni, -1);
                }
                else if ( e.fromGameObj.Equals( _btnExchangePlus ))
                {
                    SetExchangeNum(_BUseOmni, 1);
                }
                else if ( e.fromGameObj.Equals( _btnSell ) )
                {
                    // Same sell flow as UIBagItemInfo plus the waiting overlay. The cancel
                    // button's OnClick then closes the popup.
                    NetRequest.instance.requestSellItem( _itemData.id, _iSellCount );
                    MainBaseBehaviour.procMgr.showWaiting(true);
                    (_proc as ProcBagItem)._isSell = true;
                    _btnSellCancel.SendMessage("OnClick");
                }
                else if ( e.fromGameObj.Equals( _btnSellMAX ) )
                {
                    SetSellNum(MAXCODE);
                }
                else if ( e.fromGameObj.Equals( _btnSellMinus ) )
                {
                    SetSellNum(-1);
                }
                else if ( e.fromGameObj.Equals( _btnSellPlus ))
                {
                    SetSellNum(1);
                }
                else
                {
                    return bConsume;
                }

                bConsume = true;
            }
            else if ( e.eventType == NguiEventType.onPress )
            {
                if ( e.fromGameObj.Equals(_bgObj) )
                {
                    // A background press is always consumed, but it closes the popup only when no
                    // Main tween is running.
                    if ( _currPT == null )
                    {
                        Close();
                    }
                    bConsume = true;
                }
            }

            return bConsume;
        }

        /// <summary>
        /// On show, the tweens are rewound and both counts are clamped against holdings, which
        /// needs _itemData and _exchangeData from SetInfo. On hide, all state is cleared and both
        /// counts return to 1.
        /// </summary>
        protected override void V_postVisible(bool isVisible)
        {
            // force play
            if ( isVisible )
            {
                foreach ( UITweener tween in _panelTransform.GetComponentsInChildren<UITweener>() )
                {
                    tween.ResetToBeginning();
                }

                SetExchangeNum(_BUseOmni, 0);
                SetSellNum();
            }
            else
            {
                _itemData = null;
                _exchangeData = null;
                _iExchangeCount = 1;
                _iSellCount = 1;
                _currPT = null;
            }
        }

        private void Close()
        {
            forceVisible = false;
        }

        /// <summary>
        /// Unlike the info popup's version, this one clears the star sprite first, always shows the
        /// puzzle overlay tinted with the frame colour, and shows the row's star.
        /// </summary>
        private void setupItem(ItemRow itemData, GameObject itemObj = null)
        {
            if ( itemObj == null )
                return;

            Transform thisTransform = itemObj.transform;
            UITexture icon = thisTransform.Find( "Icon" ).GetComponent<UITexture>();
            icon.enabled = false;

            UISprite sprite_star = thisTransform.Find("Sprite_star").GetComponent<UISprite>();
            sprite_star.spriteName = string.Empty;

            if ( itemData == null )
                return;

            icon.enabled = true;
            IconLoader.Instance.loadIcon(TableManager.getItemIcon((uint)itemData.id), icon);
            thisTransform.Find( "Label_UID" ).GetComponent<UILabel>().text = gDefines.GameMode != gDefines.eGameMode.Develop ? string.Empty : itemData.id.ToString();
            Color frameColor = PlayerData.instance.equipMgr.getEquipColorByItemID( itemData.id );
            thisTransform.Find( "frame" ).GetComponent<UISprite>().color = frameColor;

            Transform tranPuzzle = thisTransform.Find("Puzzle");
            if ( tranPuzzle != null )
            {
                tranPuzzle.Find( "Sprite (puzzle)" ).GetComponent<UISprite>().color = frameColor;
                tranPuzzle.gameObject.SetActive(true);
            }

            if (itemData.iStarNumber > 0)
            {
                sprite_star.spriteName = string.Format("star{0}", itemData.iStarNumber);
            }
        }

        /// <summary>
        /// Shows the exchange reward. For the HERO group, the reward item's param1 names a GoodGuy
        /// row whose model supplies the face icon, along with force and star sprites. Any other
        /// group uses the reward item's own icon. A null row clears the sprites and ID label and
        /// hides the icon.
        /// </summary>
        private void setupHero(ExchangeRow exchangeData, GameObject itemObj = null)
        {
            if ( itemObj == null )
                return;

            Transform thisTransform = itemObj.transform;
            UITexture icon = thisTransform.Find( "01_Icon" ).GetComponent<UITexture>();
            UISprite forceSprite = thisTransform.Find( "01_Icon_Property" ).GetComponent<UISprite>();
            forceSprite.spriteName = string.Empty;

            UISprite starSprite = thisTransform.Find( "01_Label_Star/BackGround" ).GetComponent<UISprite>();
            starSprite.spriteName = string.Empty;

            UILabel lblUID = thisTransform.Find( "Label_UID" ).GetComponent<UILabel>();
            lblUID.text = string.Empty;

            if ( exchangeData == null )
            {
                icon.gameObject.SetActive(false);
                return;
            }

            icon.gameObject.SetActive(true);
            ItemRow itemData = TableManager.GetItem<ItemTable, ItemRow>( ( uint )exchangeData.rewardID );
            Color frameColor = PlayerData.instance.equipMgr.getEquipColorByItemID( itemData.id );
            thisTransform.Find( "01_frame" ).GetComponent<UISprite>().color = frameColor;

            ExchangeType exchangeType = ( ExchangeType )exchangeData.groupID;
            switch ( exchangeType )
            {
                case ExchangeType.HERO:
                {
                    GoodGuyRow goodguyRow = TableManager.GetItem<GoodGuyTable, GoodGuyRow>( (uint)itemData.param1 );
                    ModelRow modelRow = TableManager.GetItem<ModelTable, ModelRow>( (uint)goodguyRow.modelID );
                
                    IconLoader.Instance.loadIcon(modelRow.faceIcon, icon);
                    forceSprite.spriteName = "Property_" + goodguyRow.forceID;
                    starSprite.spriteName = "star" + goodguyRow.starNumber;
				    lblUID.text = gDefines.GameMode != gDefines.eGameMode.Develop ? string.Empty : ( "NO." + goodguyRow.id );

                    break;
                }
                default:
                {
                    IconLoader.Instance.loadIcon(itemData.iconID, icon);
				    if ( gDefines.GameMode == gDefines.eGameMode.Develop )
				    {
					    lblUID.text = "NO." + itemData.id;
				    }
				    else
				    {
                        lblUID.text = string.Empty;
				    }
			        break;
                }
            }
        }

        /// <summary>
        /// Returns without showing anything when the item has no row or is not held. The exchange
        /// row is the item's param1, and its reward ID is stored on the proc for the reward window.
        /// Labels here use the counts as they stand, and the clamping in V_postVisible then
        /// rewrites the amount labels.
        /// </summary>
        public void SetInfo( int itemID )
        {
            ItemRow itemData = TableManager.GetItem<ItemTable, ItemRow>( ( uint )itemID );
            if ( itemData == null )
            { return; }

            Item bagItemData = PlayerData.instance.itemMgr.GetItem( itemID );
            if ( bagItemData == null )
            { return; }

            ExchangeRow exchangeData = TableManager.GetItem<ExchangeTable, ExchangeRow>( ( uint )itemData.param1 );
            _itemData = itemData;
            _exchangeData = exchangeData;
            (_proc as ProcBagItem)._resultItemID = TableManager.GetItem<ItemTable, ItemRow>( ( uint )_exchangeData.rewardID ).id;

            string name = TableManager.getItemName((uint)_itemData.id);
            _lblMainContent.text = string.Format(TableManager.GetString(730), name, exchangeData.chipNum, exchangeData.GetRewardName());
            // The owned count goes in the first or second format slot depending on whether it is
            // below chipNum, so the string can style the two cases differently. The last values
            // are wildcards held and the per-exchange cap times the current count.
            _lblMainOwn.text = string.Format(TableManager.GetString(731), bagItemData.num < exchangeData.chipNum ? bagItemData.num.ToString() : string.Empty, bagItemData.num < exchangeData.chipNum ? string.Empty : bagItemData.num.ToString(), exchangeData.chipNum, PlayerData.instance.itemMgr.GetItemNum( exchangeData.omnichipID ), exchangeData.maxomniperexchange * _iExchangeCount);
            _lblMainMoney.text = itemData.price.ToString();

            setupItem( itemData, _objMainItem );

            _lblSellContent.text = name;
            string haveCountStr = string.Format(TableManager.GetString(768), bagItemData.num.ToString());
            _lblSellOwn.text = haveCountStr;
            _lblSellMoney.text = (itemData.price * _iSellCount).ToString();
            setupItem( itemData, _objSellItem );

            _lblExchangeContent.text = exchangeData.GetRewardName();
            _lblExchangeMoney.text = exchangeData == null ? "0" : (exchangeData.fee * _iExchangeCount).ToString();

            setupItem( itemData, _objExchangeItem );
            setupHero( exchangeData, _objExchangeHero );

            forceVisible = true;
        }

        /// <summary>
        /// set exchange item amount
        /// </summary>
        /// <param name="bUseOmni"></param>
        /// <param name="step"></param>
        private void SetExchangeNum(bool bUseOmni, int step = 0)
        {
            bool isActive = true;

            // The wildcard toggle row only appears when at least one wildcard is held.
            int haveCountOmniPuzzle = PlayerData.instance.itemMgr.GetItemNum(_exchangeData.omnichipID);
            _btnExchangeOmni.transform.parent.gameObject.SetActive(haveCountOmniPuzzle > 0);

            // For MAXCODE every held wildcard counts at first. The loops below then apply the
            // per-exchange cap and the money limit.
            int omniUsed = haveCountOmniPuzzle;
            if (step != MAXCODE)
            {
                // Wildcards needed for the proposed count, capped by the per-exchange allowance.
                // Example: chipNum 10, maxomniperexchange 3, 25 chips owned, current count 1, step
                // +1 gives min(3*2, 20-25) = -5, which is clamped to 0 because the owned chips
                // already cover two exchanges.
                omniUsed = Mathf.Min(_exchangeData.maxomniperexchange * (_iExchangeCount + step), (_exchangeData.chipNum * (_iExchangeCount + step)) - PlayerData.instance.itemMgr.GetItemNum(_exchangeData.chipID));
                if (omniUsed < 0)
                {
                    omniUsed = 0;
                }
            }

            // Chips available for this step, adding wildcards only when bUseOmni is on. cardCount
            // is how many full exchanges they cover; for example, 25 chips with chipNum 10 and no
            // wildcards gives 2.
            int chipUserHave = PlayerData.instance.itemMgr.GetItemNum(_exchangeData.chipID) + (bUseOmni ? omniUsed : 0);
            int cardCount = chipUserHave / _exchangeData.chipNum;

            // MAX example: chipNum 10, cap 3, 25 chips, 10 wildcards, wildcards on gives 35 / 10 =
            // 3. Each exchange needs at least 10 - 3 = 7 real chips, and 3 * 7 = 21 <= 25, so 3
            // stays. The count then drops until that many fees fit the money held.
            if (step == MAXCODE)
            {
                while(cardCount * (_exchangeData.chipNum - _exchangeData.maxomniperexchange) > PlayerData.instance.itemMgr.GetItemNum(_exchangeData.chipID))
                {
                    cardCount--;
                }

                while (cardCount * _exchangeData.fee > PlayerData.instance.money && cardCount > 0)
                {
                    cardCount--;
                }
                _iExchangeCount = cardCount;
                isActive = (_iExchangeCount > 0 ? true : false);
            }
            else if (cardCount > 0 && (_iExchangeCount + step) >= 0)
            {
                // Step example with the same data, count 1 and step +1: cardCount is 3, so the
                // count becomes 2. Since 2 * 10 - 25 is negative, no wildcards are missing and it
                // stays 2. If the new count needs more wildcards than are held, it goes down by
                // one.
                _iExchangeCount = Mathf.Min(_iExchangeCount + step, cardCount);
                if (_iExchangeCount * _exchangeData.chipNum - PlayerData.instance.itemMgr.GetItemNum(_exchangeData.chipID) > PlayerData.instance.itemMgr.GetItemNum(_exchangeData.omnichipID))
                {
                    _iExchangeCount--;
                }
                isActive = (_iExchangeCount > 0 ? true : false);
            }
            else
            {
                _iExchangeCount = 0;
                isActive = false;
            }

            // Wildcards used by the final count, using the same formula as above. The amount and
            // wildcard labels show this value.
            omniUsed = Mathf.Min(_exchangeData.maxomniperexchange * _iExchangeCount, (_exchangeData.chipNum * _iExchangeCount) - PlayerData.instance.itemMgr.GetItemNum(_exchangeData.chipID));
            if (omniUsed < 0)
            {
                omniUsed = 0;
            }

            // The fee turns red when it exceeds the money held. Only the MAX branch limits the
            // count by money.
            int totalPrice = _exchangeData.fee * _iExchangeCount;

            _lblExchangeNum.text = _iExchangeCount.ToString();
            _lblExchangeMoney.color = (totalPrice > PlayerData.instance.money ? Color.red : _colExchangeMoney);
            _lblExchangeMoney.text = totalPrice.ToString();
            _btnExchange.GetComponent<UIButton>().SetButton( isActive );

            // The amount title puts held chips in one of two slots depending on whether they cover
            // one exchange. It then shows chipNum, chips needed, real chips used and wildcards
            // used; the last two read 0 when the count is 0.
            SetUILabel("Exchange/Amount/Label_title", string.Format(TableManager.GetString(735), PlayerData.instance.itemMgr.GetItemNum(_exchangeData.chipID) < _exchangeData.chipNum ? PlayerData.instance.itemMgr.GetItemNum(_exchangeData.chipID).ToString() : string.Empty, PlayerData.instance.itemMgr.GetItemNum(_exchangeData.chipID) < _exchangeData.chipNum ? string.Empty : PlayerData.instance.itemMgr.GetItemNum(_exchangeData.chipID).ToString(), _exchangeData.chipNum, _exchangeData.chipNum * _iExchangeCount, _iExchangeCount != 0 ? _exchangeData.chipNum * _iExchangeCount - omniUsed : 0, _iExchangeCount != 0 ? omniUsed : 0));
            // An exchange whose omnichipID is 0 hides the wildcard row and shows a notice instead.
            if (_exchangeData.omnichipID != 0)
            {
                _panelTransform.Find("Exchange/useSubstitute").gameObject.SetActive(true);
                _panelTransform.Find("Exchange/Label_noOmniPuzzle").gameObject.SetActive(false);
                SetUILabel("Exchange/useSubstitute/ShowMoney_label", string.Format(TableManager.GetString(737), _iExchangeCount != 0 ? omniUsed : 0, PlayerData.instance.itemMgr.GetItemNum(_exchangeData.omnichipID)));
            }
            else
            {
                _panelTransform.Find("Exchange/useSubstitute").gameObject.SetActive(false);
                _panelTransform.Find("Exchange/Label_noOmniPuzzle").gameObject.SetActive(true);
                SetUILabel("Exchange/Label_noOmniPuzzle", TableManager.GetString(769));
            }
        }

        /// <summary>
        /// set sell item amount
        /// </summary>
        /// <param name="step"></param>
        private void SetSellNum(int step = 0)
        {
            // Same clamping as UIBagItemInfo.SetSellNum: MAXCODE sells everything held, steps stay
            // between 0 and holdings, and nothing held gives 0 with the sell button disabled.
            bool isActive = true;

            int haveCount = PlayerData.instance.itemMgr.GetItemNum(_itemData.id);

            if (step == MAXCODE)
            {
                _iSellCount = haveCount;
                isActive = (_iSellCount > 0 ? true : false);
            }
            else if (haveCount > 0 && (_iSellCount + step) >= 0)
            {
                _iSellCount = Mathf.Min(_iSellCount + step, haveCount);
                isActive = (_iSellCount > 0 ? true : false);
            }
            else
            {
                _iSellCount = 0;
                isActive = false;
            }

            _lblSellNum.text = _iSellCount.ToString();
            _lblSellMoney.text = (_itemData.price * _iSellCount).ToString();

            _btnSell.GetComponent<UIButton>().SetButton(isActive);
        }
    }

    /// <summary>
    /// Wildcard info window with one panel per star index. Each panel shows the wildcards held and,
    /// from panel 2 on, how many exchanges the eligible heroes allow. Clicking a panel opens the
    /// hero selection for that index.
    /// </summary>
    class UIExchangeOmni : WndBase
    {
        private GameObject _bgObj = null;
        private GameObject _btnClose;
        private GameObject[] _objOmni;

        public UIExchangeOmni(ProcBase proc) : base(proc)
        {
            _prefabName = "UIOmniPuzzleInfo";
            _pixelPerfect = false;
        }

        protected override void V_Create()
        {
            _bgObj = _panelTransform.Find("BGSprite_black").gameObject;
            _btnClose = _panelTransform.Find("Btn_Cancel").gameObject;
            // The array is sized from the OmniPuzzleInfo child count, so the children must be
            // named 1Star, 2Star and so on without gaps.
            System.Array.Resize<GameObject>(ref _objOmni, _panelTransform.Find("OmniPuzzleInfo").childCount);
            for (int i = 0; i < _objOmni.Length; i++)
            {
                _objOmni[i] = _panelTransform.Find(string.Format("OmniPuzzleInfo/{0}Star", i + 1)).gameObject;
            }
        }

        protected override void V_ProcessLabel()
        {
            SetUILabel("Label", TableManager.GetString(749));
            SetUILabel("Label_help", TableManager.GetString(757));

            for (int i = 0; i < _objOmni.Length; i++)
            {
                // Panel 1 has no exchange button and no count.
                if (i == 0)
                {
                    _objOmni[i].transform.Find("ExchageBtn").gameObject.SetActive(false);
                    _objOmni[i].transform.Find("ExchageNum").gameObject.SetActive(false);
                }
                SetUILabel( string.Format("OmniPuzzleInfo/{0}Star/Title/Label", i + 1), string.Format(TableManager.GetString(750), i + 1));
                SetUILabel( string.Format("OmniPuzzleInfo/{0}Star/ExchageBtn/Label", i + 1), TableManager.GetString(751));
                SetUILabel( string.Format("OmniPuzzleInfo/{0}Star/ExchageNum/LabelTitle", i + 1), TableManager.GetString(756));
                SetUILabel( string.Format("OmniPuzzleInfo/{0}Star/Num/LabelTitle", i + 1), TableManager.GetString(754));
            }
        }

        /// <summary>
        /// Recomputed on every visibility change. Eligible heroes for index i are those of star
        /// filter i, excluding classID 4, deck members and locked heroes. The shown count is
        /// eligible heroes divided by the formula's param1 and truncated, so 7 eligible with param1
        /// 3 gives 2.
        /// </summary>
        protected override void V_postVisible(bool isVisible)
        {
            FormulaRow row = null;
            List<PC> PCArray = new List<PC>();
            int userCount = 0;
            for (int i = 0; i < _objOmni.Length; i++)
            {                
                SetUILabel(string.Format("OmniPuzzleInfo/{0}Star/Num/Label", i + 1), PlayerData.instance.itemMgr.GetItemNum(ITEMIDSTARMAX - (STARMAX - (i + 1))).ToString());
                if (i == 0)
                {
                    continue;
                }
                PCArray = PlayerData.instance.pcMgr.getListByOrder(PCManager.ListOrderType.LIST_ORDER_TYPE_STAR_ADV, 0, PCManager.JobSiftType.JOB_SIFT_NONE, (PCManager.StarSiftType)(i), PCManager.PropertySiftType.PROP_SIFT_NONE, PCManager.LockSiftType.LOCK_SIFT_DISABLE, PCManager.RevolutionSiftType.REV_SIFT_DISABLE)
                    .FindAll(pc => pc.chaData.classID != 4 && !PlayerData.instance.deckMgr.CheckInDeck((int)pc.UID) && !pc.isLocked );
                // Formula IDs run on from Formula_ID_RecycleStar3, so index 1 uses that ID and
                // each later index the next one. UIExHeroInfo.SortedList uses the same offset.
                row = TableManager.GetItem<FormulaTable, FormulaRow>((uint)((int)FormulaRow.ENUM_ID.Formula_ID_RecycleStar3 + i - 1));
                userCount = PCArray.Count;
                SetUILabel(string.Format("OmniPuzzleInfo/{0}Star/ExchageNum/Label", i + 1), row != null ? ((int)(userCount / row.param1)).ToString() : "0");
            }
        }

        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool b = false;

            if (e.eventType == NguiEventType.onClick)
            {
                if(e.fromGameObj.Equals( _btnClose ))
                {
                    forceVisible = false;
                    b = true;
                }
                else
                {
                    // A click anywhere inside panel i calls SortedList(i), which loads heroes for
                    // that index and opens the sell view.
                    for (int i = 0; i < _objOmni.Length; i++ )
                    {
                        if (e.fromGameObj.transform.IsChildOf(_objOmni[i].transform))
                        {
                            _proc.GetWndClass<UIExHeroInfo>(DefWndNameID.UI_SELL_HERO_INFO).SortedList(i);
                            b = true;
                            break;
                        }
                    }
                }
            }
            else if (e.eventType == NguiEventType.onPress)
            {
                if (e.fromGameObj.Equals(_bgObj))
                {
                    forceVisible = false;
                    b = true;
                }
            }

            return b;
        }
    }
    /// <summary>
    /// Scrollable hero grid for recycling. _itemList holds hero UIDs, while the selection lives in
    /// UIExHeroInfo.SelectList and each selected cell shows its 1-based position there.
    /// </summary>
    public class UIExHeroList : WndBase
    {
        private UjScrollView _cardSView;
        private List<int> _itemList;

        public UIExHeroList( ProcBase proc ) : base( proc )
        {
            _prefabName = "SV_HeroList_New";
            _bUIRoot = false;
            _pixelPerfect = false;
        }

        /// <summary>
        /// Listed heroes that are neither in the deck nor locked; a UID with no PC counts as
        /// unlocked. AddAll selects these, and the select-all label compares the selection against
        /// their count.
        /// </summary>
        protected internal List<int> CardListWithoutTeamAndLock
        {
            get
            {
                return _itemList.FindAll(
                        index =>
                        {
                            PC pc = PlayerData.instance.pcMgr.GetPC((uint)index);
                            return !(PlayerData.instance.deckMgr.CheckInDeck((int)index) || (pc != null ? pc.isLocked : false));
                        });
            }
        }

        protected override void V_Create()
        {
            _cardSView = _panelGameObj.GetComponent<UjScrollView>();
            _cardSView.InitLink(_panelGameObj, "Item_HeroView");
            _cardSView.Reposition();
           
        }

        protected override void V_Create_End()
        {
            this._itemList = new List<int>();
        }

        protected override void V_ProcessLabel()
        {
            base.V_ProcessLabel();

        }

        /// <summary>
        /// Hiding the grid clears the whole selection, which also resets the price panel.
        /// </summary>
        protected override void V_postVisible(bool isVisible)
        {
            if (!isVisible)
            {
                clearSelected();
            }
        }

        /// <summary>
        /// Every press is consumed: holding a keyed cell for 0.3 seconds shows that hero's info,
        /// and releasing cancels it. Every click is consumed and passed to buttonProcess.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool b = false;

            // onpress for skill tips
            if ( e.eventType == NguiEventType.onPress )
            {
                GameObject obj = e.fromGameObj.gameObject;
                KeyDataScript indexScript = obj.GetComponent<KeyDataScript>();
                if ( indexScript != null )
                {
                    if ( (bool)e.value )
                    {
                        PressPresenter.press( onPress, indexScript.key, 0.3f );
                    }
                    else
                    {
                        PressPresenter.cancel();
                    }
                }
                return true;
            }
            else if ( e.eventType == NguiEventType.onClick ) 
            {
                buttonProcess( e.fromGameObj );

                b = true;
            }

            return b;
        }

        private void onPress( object arg )
        {
            PC pc = PlayerData.instance.pcMgr.GetPC( ( uint )( int )arg );
            MainBaseBehaviour.procMgr.showPressInfo(pc);
        }

        /// <summary>
        /// deal card selected event
        /// </summary>
        /// <param name="ID"></param>
        protected internal void buttonProcess( int ID )
        {
            // Selects by UID. A cell bound to that UID goes through the normal toggle. Without
            // such a cell, the UID is only added if it is absent, without the deck and lock
            // checks.
            GameObject target = _cardSView.GetItem(ID);
            if (target != null)
            {
                buttonProcess( target );
            }
            else
            {
                if (!_proc.GetWndClass<UIExHeroInfo>(DefWndNameID.UI_SELL_HERO_INFO).Contains(ID))
                {
                    _proc.GetWndClass<UIExHeroInfo>(DefWndNameID.UI_SELL_HERO_INFO).Add(ID);
                }
            }
        }

        /// <summary>
        /// Toggles the cell's hero. Adding needs the cell to show no team tag and no lock, while
        /// removing is always allowed. Numbers are renumbered after each change, and the card is
        /// redrawn from the current state.
        /// </summary>
        private void buttonProcess(GameObject obj)
        {
            HeroListItem heroListItem = obj.GetComponent<HeroListItem>();

            KeyDataScript keydata = obj.GetComponent<KeyDataScript>();

            bool isTeamMember = _proc.GetWndClass<UIExHeroInfo>(DefWndNameID.UI_SELL_HERO_INFO).Contains(keydata.key);

            if ( !isTeamMember )
            {
                if (!heroListItem.teamTagObj.activeSelf && !heroListItem.lockSprite.enabled )
                {
                    heroListItem.isSelecting = true;
                    _proc.GetWndClass<UIExHeroInfo>(DefWndNameID.UI_SELL_HERO_INFO).Add(keydata.key);
                    refreshCountLabel();
                }
            }
            else
            {
                heroListItem.isSelecting = false;
                _proc.GetWndClass<UIExHeroInfo>(DefWndNameID.UI_SELL_HERO_INFO).Remove(keydata.key);
                refreshCountLabel();
            }
            setupCard( (uint)keydata.key, obj);
        }

        /// <summary>
        /// Renumbers selected heroes that have a cell, each getting its 1-based index in
        /// SelectList. Example: removing the first of three selected turns labels 2 and 3 into 1
        /// and 2.
        /// </summary>
        protected internal void refreshCountLabel()
        {
            List<int> tmplist = _proc.GetWndClass<UIExHeroInfo>(DefWndNameID.UI_SELL_HERO_INFO).SelectList;
            tmplist.FindAll(
                    index =>
                    {
                        return _cardSView.GetAllKey<int>().Contains(index);
                    }
                ).ForEach(
                    index =>
                    {
                        GameObject target = _cardSView.GetItem(index);
                        if (target != null)
                        {
                            target.GetComponent<HeroListItem>().checkNumLabel.text = ( tmplist.FindIndex( idx => idx == index ) + 1 ).ToString();
                        }
                    }
                );
        }

        /// <summary>
        /// close all check num tag
        /// </summary>
        public void clearSelected()
        {
            // Resets the marks on cells bound to selected heroes, then clears the list, which also
            // refreshes the price and button.
            List<int> tmplist = _proc.GetWndClass<UIExHeroInfo>(DefWndNameID.UI_SELL_HERO_INFO).SelectList;
            HeroListItem temp;
            GameObject target = null;
            for ( int i = 0; i < tmplist.Count; i++)
            {
                target = _cardSView.GetItem(tmplist[i]);
                if ( target != null)
                {
                    temp = target.GetComponent<HeroListItem>();
                    temp.checkNumObj.SetActive(false);
                    temp.mask.enabled = false;
                    temp.isSelecting = false;
                }
            }

            _proc.GetWndClass<UIExHeroInfo>(DefWndNameID.UI_SELL_HERO_INFO).Clear();
        }

        /// <summary>
        /// update the heroList Data
        /// </summary>
        /// <param name="iType"></param>
        public void updateHeroListData( int iType = 0 )
        {

            // Rebuilds the UIDs for star filter iType, skipping classID 4 heroes, then sets the
            // empty-list label and redraws the grid. Deck members and locked heroes stay listed
            // but cannot be selected.
            _itemList.Clear();

            List<PC> sortPCArray = PlayerData.instance.pcMgr.getListByOrder(PCManager.ListOrderType.LIST_ORDER_TYPE_STAR_ADV, 0, PCManager.JobSiftType.JOB_SIFT_NONE, (PCManager.StarSiftType)iType, PCManager.PropertySiftType.PROP_SIFT_NONE, PCManager.LockSiftType.LOCK_SIFT_DISABLE, PCManager.RevolutionSiftType.REV_SIFT_DISABLE);

            for (int i = 0; i < sortPCArray.Count; i++)
            {
                if (sortPCArray[i].chaData.classID == 4)
                {
                    continue;
                }
                _itemList.Add((int)sortPCArray[i].UID);
            }

            _proc.GetWndClass<UIHeroListBG>(DefWndNameID.UI_HERO_LIST_BG).setNoneLabel(_itemList.Count == 0);

            updateTeamCardList();
        }

        /// <summary>
        /// update teamcard list show
        /// </summary>
        private void updateTeamCardList()
        {
            // Does nothing before V_Create and V_Create_End have set up the view and the list.
            if ( _cardSView != null && _itemList != null )
            {
                _cardSView.SetContent( _itemList.Count, dynamicUpdateItem, false );
            }
        }

        /// <summary>
        /// Same recycling rules as the bag grid: cells past the end are hidden, and shown cells
        /// carry their UID in a KeyDataScript.
        /// </summary>
        private void dynamicUpdateItem( Transform obj, int index )
        {
            GameObject itemObj = obj.gameObject;
            if ( index >= _itemList.Count )
            {
                itemObj.SetActive(false);
                return;
            }

            itemObj.SetActive(true);

            KeyDataScript dataScript = obj.GetComponent<KeyDataScript>();
            if ( dataScript == null )
            {
                dataScript = itemObj.AddComponent<KeyDataScript>();
            }
            dataScript.key = _itemList[index];

            setupCard( (uint)_itemList[index], itemObj);
        }

        /// <summary>
        /// Unknown UIDs leave the cell unchanged. The cell is reset first, then its selection state
        /// and order number are read from UIExHeroInfo. The 0.6 alpha mask covers deck members,
        /// selected heroes and locked heroes. An upgradeCount of 1 or less shows nothing, and 3
        /// shows +2.
        /// </summary>
        private void setupCard(uint UID, GameObject cardObj)
        {
            PC pcData = PlayerData.instance.pcMgr.GetPC(UID);
            if (pcData == null)
                return;

            HeroListItem item = cardObj.GetComponent<HeroListItem>();
            item.mask.enabled = false;
            item.mask.alpha = 0.6f;
            item.checkNumObj.SetActive(false);
            item.isSelecting = false;
            item.iconProperty.spriteName = "Property_" + pcData.force;
            item.starBG.spriteName = "star" + pcData.chaData.starNumber;
            item.jobSprite.spriteName = "profession_" + pcData.chaData.classID;
            // set upgrade
            item.upgradeLabel.text = pcData.chaData.upgradeCount <= 1 ? string.Empty : "+" + (pcData.chaData.upgradeCount - 1 );
            item.lockSprite.gameObject.SetActive( pcData.isLocked );
            item.lockSprite.enabled = pcData.isLocked;
            IconLoader.Instance.loadIcon(pcData.faceIcon, item.icon);
            if (gDefines.GameMode == gDefines.eGameMode.Develop)
            {
                item.uIDLabel.text = "NO." + UID + "-" + pcData.chaData.id;
            }

            item.isSelecting = _proc.GetWndClass<UIExHeroInfo>(DefWndNameID.UI_SELL_HERO_INFO).Contains((int)UID);
            item.checkNumObj.SetActive(item.isSelecting);
            if (item.isSelecting)
            {
                int findIndex = _proc.GetWndClass<UIExHeroInfo>(DefWndNameID.UI_SELL_HERO_INFO).SelectList.FindIndex(id => id == (int)UID);
                if (findIndex >= 0)
                {
                    item.checkNumLabel.text = (findIndex + 1).ToString();
                }
            }

            // set is in team
            bool isTeamMember = PlayerData.instance.deckMgr.CheckInDeck((int)UID);

            item.teamTagObj.SetActive(isTeamMember);
            item.checkNumObj.SetActive(item.isSelecting);
            item.mask.enabled = isTeamMember || item.isSelecting || pcData.isLocked;
            if (isTeamMember)
            {
                item.teamLabel.text = TableManager.GetString(1049);
            }

            item.setLevel(pcData);
            item.lvSprite.enabled = true;
        }
    }

    /// <summary>
    /// Side panel of the hero sell view, holding the selection list and the recycle formula.
    /// Showing it swaps the bag windows for the hero windows and sets the back handler. Confirm
    /// runs one or two confirmation boxes before sending the card exchange.
    /// </summary>
    public class UIExHeroInfo : WndBase
    {
        private GameObject _confirmBtn;
        private GameObject _selectallBtn = null;
        private UILabel _choseNumLabel;
        private UILabel _priceNumLabel;

        /// <summary>
        /// Index chosen in UIExchangeOmni, sent with the exchange request.
        /// </summary>
        private int _iType;
        private Color _colMoney;

        private List<int> _selectList = new List<int>();

        public List<int> SelectList
        {
            get { return _selectList; }
        }

        /// <summary>
        /// Recycle formula for _iType: param1 is the group size and param2 the price per group.
        /// Null makes the price 0.
        /// </summary>
        private FormulaRow _formula;

        public UIExHeroInfo( ProcBase proc ) : base( proc )
        {
            _prefabName = "UISellHeroInfo";
            _pixelPerfect = false;
        }

        protected override void V_Create()
        {
            _confirmBtn = _panelTransform.Find("Button_sell").gameObject;

		    _selectallBtn = _panelTransform.Find("Btn_Selectall").gameObject;
		    _selectallBtn.SetActive(true);
		    _panelTransform.Find("CountLabel").gameObject.SetActive(false);
            _choseNumLabel = _panelTransform.Find("Chose/Label_Chose_Num").GetComponent<UILabel>();
            _priceNumLabel = _panelTransform.Find("Price/Label_LevelUp_Num").GetComponent<UILabel>();
            _colMoney = _priceNumLabel.color;
            // reset label
            _choseNumLabel.text = "0";
            _priceNumLabel.text = "0";

            // Money replies and card limit updates both refresh the price and button state.
            attachNetReplyObserver( NetReplyCollect.GetReplySubject( eNetCmd.NC_UPDATE_DATA_REPLY ).observer );
            PlayerData.instance.gameDataUpdater.Register( eGameDataUpdate.ON_UPDATE_CARD_LIMIT, localGameUpdater );
        }

        protected override void V_Destroy()
        {
            this.ObserverLinker_Destroy();

            PlayerData.instance.gameDataUpdater.Unregister( eGameDataUpdate.ON_UPDATE_CARD_LIMIT, localGameUpdater );
            _formula = null;
        }

        protected override void V_onNetReplySubjectNotify( Subject suject, eSubjectKind notifyKind, ArrayList args )
        {
            switch ( notifyKind )
            {
                case eSubjectKind.ON_UPDATE_MONEY_REPLY:
                    updateSellInfo();
                    break;
                default:
                    break;
            }
        }

        protected override void V_postVisible(bool isVisible)
        {
            if (isVisible)
            {
                // While this panel is up, back from the proc goes to ProcBagItem.Return. The
                // wildcard window is hidden.
                MainBaseBehaviour.procMgr.setReturnProcFunc(proc.procID, (proc as ProcBagItem).Return);
                _proc.GetWnd(DefWndNameID.UI_EXCHANGEOMNI).forceVisible = false;
            }
            else
            {
                _formula = null;
            }
            // The hero list and its background follow this panel, while the bag list and bag
            // background take the opposite state.
            _proc.GetWnd(DefWndNameID.UI_SELL_HERO).forceVisible = isVisible;
            _proc.GetWnd(DefWndNameID.UI_BAGLIST).forceVisible = !isVisible;
            _proc.GetWnd(DefWndNameID.UI_HERO_LIST_BG).forceVisible = isVisible;
            _proc.GetWnd(DefWndNameID.UI_BAGBG).forceVisible = !isVisible;

            updateSellInfo();
        }

        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool bConsume = true;

            // The do/while(false) runs once. Only a click with no sender breaks out early with
            // bConsume still true; every other path clears it.
            do
            {
                if ( e.eventType == NguiEventType.onClick )
                {
                    if ( e.fromGameObj == null )
                        break;

                    // The confirmation box's OK goes to msgCheck.
                    if (e.fromGameObj.Equals(_confirmBtn)) // 出售
                    {
                        MainBaseBehaviour.procMgr.showMsgBox2( string.Empty, TableManager.GetString(752), TableManager.GetString(1050),msgCheck );
                    }
                    else if (e.fromGameObj.Equals(_selectallBtn))
                    {
                        AddAll();
                    }
                }

                bConsume = false;
            }
            while ( false );

            return bConsume;
        }

        protected override void V_ProcessLabel()
        {
            SetUILabel( "Chose/Label_Chose", TableManager.GetString(315) );
            SetUILabel( "Price/Label_LevelUp", TableManager.GetString(758) );
            SetUILabel( "Button_sell/Label", TableManager.GetString( 751 ) );
            SetUILabel( "Title/Label_title", TableManager.GetString( 755 ) );
            SetUILabel( "Btn_Selectall/Label", TableManager.GetString( 765 ) );
        }

        private void localGameUpdater( eGameDataUpdate eventName, ArrayList args )
        {
            switch ( eventName )
            {
                case eGameDataUpdate.ON_UPDATE_CARD_LIMIT:
                {
                    updateSellInfo();
                }
                break;
            }
        }

        /// <summary>
        /// The price is whole groups times param2. Example: param1 3, param2 100 and 7 selected
        /// gives 7 / 3 truncated to 2, for a total of 200.
        /// </summary>
        private int getTotalPrice()
        {
            if (_formula == null)
                return 0;

            return (int)(_formula.param2 * (int)(_selectList.Count / _formula.param1));
        }

        public void updateSellInfo()
        {
            _choseNumLabel.text = _selectList.Count.ToString();

            int totalMoney = getTotalPrice();
            _priceNumLabel.text = totalMoney.ToString();
            _priceNumLabel.color = (totalMoney > PlayerData.instance.money ? Color.red : _colMoney);
            // Confirm needs at least one full group; with no formula the minimum is 0.
            _confirmBtn.GetComponent<UIButton>().SetButton(_selectList.Count >= (_formula != null ? _formula.param1 : 0));

            // The label switches to string 766 once every eligible hero is selected, and shows 765
            // otherwise.
            SetUILabel("Btn_Selectall/Label", TableManager.GetString(_selectList.Count >= _proc.GetWndClass<UIExHeroList>(DefWndNameID.UI_SELL_HERO).CardListWithoutTeamAndLock.Count ? 766u : 765u));
        }

        /// <summary>
        /// Loads heroes for iType, picks the matching recycle formula and shows the panel.
        /// V_postVisible then swaps the windows and refreshes the price.
        /// </summary>
        public void SortedList( int iType )
        {
            _iType = iType;
            _proc.GetWndClass<UIExHeroList>(DefWndNameID.UI_SELL_HERO).updateHeroListData(iType);
            _formula = TableManager.GetItem<FormulaTable, FormulaRow>((uint)((int)FormulaRow.ENUM_ID.Formula_ID_RecycleStar3 + iType - 1));
            forceVisible = true;
        }

        /// <summary>
        /// No duplicate check is made here; callers check Contains first.
        /// </summary>
        public void Add(int ID)
        {
            _selectList.Add(ID);
            updateSellInfo();
        }

        public void Remove(int ID)
        {
            _selectList.Remove(ID);
            updateSellInfo();
        }

        public void Clear()
        {
            _selectList.Clear();
            updateSellInfo();
        }

        /// <summary>
        /// With fewer selected than eligible, each eligible hero not yet selected goes through the
        /// grid's buttonProcess(int). Otherwise the whole selection is cleared, so the same button
        /// toggles between the two.
        /// </summary>
        private void AddAll()
        {
            List<int> tmp = _proc.GetWndClass<UIExHeroList>(DefWndNameID.UI_SELL_HERO).CardListWithoutTeamAndLock;
            if ( _selectList.Count < tmp.Count)
            {
                tmp.FindAll(
                        index =>
                        {
                            return !_selectList.Contains(index);
                        }
                    ).ForEach(
                        _proc.GetWndClass<UIExHeroList>(DefWndNameID.UI_SELL_HERO).buttonProcess
                    );

                updateSellInfo();
            }
            else
            {
                _proc.GetWndClass<UIExHeroList>(DefWndNameID.UI_SELL_HERO).clearSelected();
            }
        }

        public bool Contains(int ID)
        {
            if (_selectList == null)
                return false;
            return _selectList.Contains(ID);
        }

        /// <summary>
        /// Shows a second warning box when any selected hero has upgradeCount above 1 or 3 or more
        /// stars. Otherwise the request is sent straight away.
        /// </summary>
        private void msgCheck(ArrayList args)
        {
            bool isCheck = false;
            isCheck |= _selectList.FindAll(index => TableManager.GetItem<GoodGuyTable, GoodGuyRow>((uint)PlayerData.instance.pcMgr.GetPC((uint)index).ID).upgradeCount > 1).Count > 0;
            isCheck |= _selectList.FindAll(index => TableManager.GetItem<GoodGuyTable, GoodGuyRow>((uint)PlayerData.instance.pcMgr.GetPC((uint)index).ID).starNumber >= 3).Count > 0;

            if (isCheck)
            {
                MainBaseBehaviour.procMgr.showMsgBox2(string.Empty, TableManager.GetString(117), TableManager.GetString(1050), msgCallback);
            }
            else
            {
                msgCallback(args);
            }
        }

        /// <summary>
        /// Sends the index and the UID list, shows the waiting overlay and hides the panel.
        /// </summary>
        private void msgCallback( ArrayList args )
        {
            NetRequest.instance.requestExchangeCard( _iType, _selectList );
            MainBaseBehaviour.procMgr.showWaiting( true );
            forceVisible = false;
        }
    }
    #endregion
}
