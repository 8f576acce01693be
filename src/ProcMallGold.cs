/*
 * Runs the gold store screen. The process owns one UIMallGold window, listens for the goods-list,
 * billing and data-update replies, and offers processLabel and checkAndShow as entry points.
 * checkAndShow chooses between an external payment route, a selection panel and the in-app store,
 * using app settings and the player level. Opening the store raises a waiting overlay and asks
 * BillingManagerV2 for the goods list; loadInfos then merges the store goods kept in PlayerData
 * with the platform SKU info, shows the window and fills seven item slots. A buy click requests
 * the purchase and keeps the overlay up until the billing reply handler hides it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Mars;
using LitJson;
using EldaTor;

public class ProcMallGold:ProcBase {
    UIMallGold _uiMallGold;

    public ProcMallGold() {
    }

    protected override void V_Proc_Create() {
        // bEnableAddWnd is set true just around the AddWnd call and reset right after it, the same
        // pattern ProcMsgBox uses.
        bEnableAddWnd = true;
            _uiMallGold = new UIMallGold(this);
        AddWnd(DefWndNameID.UI_MALL_GOLD,_uiMallGold);
        bEnableAddWnd = false;
    }

    protected override void V_Create_End() {
        // The window starts hidden and is shown only when checkAndShow or loadInfos make the
        // process visible.
        _uiMallGold.visible = false;
        // Replies on these subjects arrive in V_onNetReplySubjectNotify, where they are told apart
        // by eSubjectKind.
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd_Shared.GetGoodsList_reply).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd_Shared.BillingActionV2_reply).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_DATA_REPLY).observer);
    }

    protected override void V_Proc_Destroy() {
        _uiMallGold = null;
        ObserverLinker_Destroy();
    }

    protected override void V_postVisible(bool bVisible) {
        // Every visibility change of the process is passed to the window, which restarts its
        // opening tween when shown.
        _uiMallGold.visible = bVisible;
    }

    protected override void V_OnNguiEvent(aNguiEvent e) {
    }

    protected override void V_onNetReplySubjectNotify(Subject suject, eSubjectKind notifyKind, ArrayList args) {
        switch (notifyKind) {
        // Rebuilds the store goods list. The manager is cleared first, so a repeated reply
        // replaces the old entries instead of adding to them. Entries are read by the string form
        // of their index ("0", "1", ...).
        case eSubjectKind.NC_GET_GOODS_INFO_REPLY: {
            Debug.Log("ProcMallGold GetGoodsInfoReply");
            var data = (JsonData)args[0];
            // The full reply is dumped only in Develop mode; an exception while serializing it is
            // logged as a warning and the list is still built.
            if (gDefines.GameMode == gDefines.eGameMode.Develop) {
                try {
                    Debug.Log(string.Format("ProcMallGold::V_onNetReplySubjectNotify {0}",data.ToJson()));
                }
                catch (System.Exception ex) {
                    Debug.LogWarning("ProcMallGold::V_onNetReplySubjectNotify Exception:" + ex);
                }
            }
            // 商品清單
            JsonData goodsList = data["goods"];
            // 將商品清單放入StoreGoodsDataManager
            PlayerData.instance.storeGoodsDataManager.ClearAllStoreGoodsData();
            for (int index=0;index<goodsList.Count;index++) {
                JsonData goodsData = goodsList[index.ToString()];
                //賣場商品ID
                int id=(int)goodsData["id"];
                //賣場商品數量
                int amount=(int)goodsData["amount"];
                //賣場商品列表圖片ID
                string icon=(string)goodsData["icon"];
                //Google內購ID
                string productId=(string)goodsData["productId"];
                //道具ID
                int itemId=(int)goodsData["itemId"];
                //道具數量
                int itemAmount=(int)goodsData["itemAmount"];
                //道具參數1
                int itemParam1 = (int)goodsData["itemParam1"];
                //道具參數2
                int itemParam2=(int)goodsData["itemParam2"];
                //售價 
                double price = Convert.ToDouble(goodsData["price"].ToString());
                PlayerData.instance.storeGoodsDataManager.AddStoreGoodsData(new StoreGoodsData(
                    id,
                    amount,
                    icon,
                    productId,
                    itemId,
                    itemAmount,
                    itemParam1,
                    itemParam2,
                    price
                ));
            }
            } 
            break;
        // A non-OK status is shown to the player as "billing error:" followed by the enum name.
        // The waiting overlay raised by the buy click is hidden whatever the status.
        case eSubjectKind.NC_BILLINGACTION_REPLY: {
            JsonData data = (JsonData)args[0];
            BillingActionV2Reply.BillingActionV2ReplyEnum status=(BillingActionV2Reply.BillingActionV2ReplyEnum)(int)data["status"];
            if (status!=BillingActionV2Reply.BillingActionV2ReplyEnum.OK) {
                string msg = string.Format("billing error:{0}",status);
                EldaTor.MainBaseBehaviour.procMgr.showMsgBox(string.Empty,msg);
            }
            EldaTor.MainBaseBehaviour.procMgr.showWaiting(false);
            } 
            break;
        // Only the first-buy markers are refreshed; setFirstBuyInfo does nothing while the window
        // is hidden.
        case eSubjectKind.ON_UPDATE_PURCHASEBONUS: {
            _uiMallGold.setFirstBuyInfo();
            }
            break;
        }
    }

    public void processLabel() {
        _uiMallGold.processLabel();
    }

    /// <summary>
    /// Entry point for opening or closing the gold store; the window decides which block, if any,
    /// to show.
    /// </summary>
    public void checkAndShow(bool show) {
        _uiMallGold.checkAndShow(show);
    }

    /// <summary>
    /// Window for the UIBuyGold prefab. It holds a selection block ("MyCard") and the store block
    /// ("MainFrame_Android") under one panel, with only one active at a time, plus seven item slots
    /// bound to Item_1..Item_7.
    /// </summary>
    sealed class UIMallGold:WndBase {

        /// <summary>
        /// V_Create expects children Item_1 to Item_7 and builds the last one as MallVipItem.
        /// </summary>
        const int MAX_ITEM_COUNT=7;
        
        ProcMallGold       _procMallGold;
        GameObject _selectBlockObj;
        GameObject _mallGoldBlockObj;
        GameObject _myCardInSelectObj;
        GameObject _mallGoldInSelectObj;
        GameObject _closeBtnObj;
        GameObject _maskBtnObj;
        /// <summary>
        /// After updateItems, slot i shows the i-th entry of _storeGoodsData; slots past the end of
        /// the list hold ID 0 and empty text.
        /// </summary>
        MallGoldItem[] _mallGoldItems=new MallGoldItem[MAX_ITEM_COUNT];
        Dictionary<string,string> _skuPrice=new Dictionary<string,string>();
        /// <summary>
        /// Maps productId to platform SKU info; updateItems reads it to put the platform price into
        /// each slot's help label.
        /// </summary>
        Dictionary<string,GoogleSkuInfo> _platformGoodsInfos=new Dictionary<string,GoogleSkuInfo>();
        /// <summary>
        /// The list taken from the manager in loadInfos. Click handling and the first-buy markers
        /// read this list, not the manager.
        /// </summary>
        List<StoreGoodsData> _storeGoodsData=new List<StoreGoodsData>();
        TweenScale _ani;
        public UIMallGold(ProcBase proc):base(proc) {
            _pixelPerfect=false;
            _prefabName="UIBuyGold";
            _procMallGold=proc as ProcMallGold;
        }

        protected override void V_Create() {
            _selectBlockObj=_panelTransform.Find("MyCard").gameObject;
            _myCardInSelectObj=_selectBlockObj.transform.Find("Item_Mycard").gameObject;
            _mallGoldInSelectObj=_selectBlockObj.transform.Find("Item_Google").gameObject;
            _maskBtnObj=_selectBlockObj.transform.Find("Btn_cancel").gameObject;

            // The generic MainFrame is switched off here and never used; MainFrame_Android serves
            // as the store block.
            _panelTransform.Find("MainFrame").gameObject.SetActive(false);
            _mallGoldBlockObj=_panelTransform.Find("MainFrame_Android").gameObject;
            _closeBtnObj=_mallGoldBlockObj.transform.Find("Btn_cancel").gameObject;

            _ani=_mallGoldBlockObj.GetComponent<TweenScale>();

            // The loop runs 1..7 to match the child names, and item i goes to array index i-1.
            for (int i = 1; i <= MAX_ITEM_COUNT; i++) {
                MallGoldItem item;
                if (i == MAX_ITEM_COUNT) {
                    item = new MallVipItem(_mallGoldBlockObj.transform.Find("Item_" + i).gameObject);
                } else {
                    item = new MallGoldItem(_mallGoldBlockObj.transform.Find("Item_" + i).gameObject);
                }
                _mallGoldItems[i - 1] = item;
            }
            // A failing Init is caught and only logged, so the window still builds; showMallGold
            // checks IsPlatformBillingSupport before it uses billing.
            try {
                BillingManagerV2.Init(BillingManagerCb);
            } catch {
                Debug.LogWarning("is not support billing!!");
            }
        }

        public void BillingManagerCb() {

        }
        protected override void V_Destroy () {

        }

        protected override void V_ProcessLabel () {
            processLabel();
        }

        protected override void V_postVisible (bool isVisible) {
            if (isVisible) {
                // _ani is null when MainFrame_Android has no TweenScale; otherwise the tween
                // replays from its first frame on every show.
                if (_ani != null) {
                    _ani.ResetToBeginning();
                    _ani.PlayForward();
                }
            }
        }

        protected override bool V_OnNguiWndEvent (aNguiEvent e) {
            bool haveEvent=false;
            // Buy slots are checked before the other buttons; the first matching slot wins and
            // ends the loop.
            if (e.eventType==NguiEventType.onClick) {
                for (int i=0;i<MAX_ITEM_COUNT;i++) {
                    if (_mallGoldItems[i].isBtnEquals(e.fromGameObj)) {
                        EldaTor.MainBaseBehaviour.procMgr.showWaiting(true);
                        Debug.Log("RequestPurchaseProduct:" + _mallGoldItems[i].getID());
                        BillingManagerV2.RequestPurchaseProduct(_mallGoldItems[i].getID());
                        // The selection is reset first, then filled from the store goods whose id
                        // matches the slot. If several match, the last one wins; if none match,
                        // the name stays empty and the price stays 0.
                        PlayerData.instance.storeGoodsDataManager.selectedItemName=string.Empty;
                        PlayerData.instance.storeGoodsDataManager.selectedItemPrice=0;
                        foreach (StoreGoodsData data in _storeGoodsData) {
                            if (data.id==_mallGoldItems[i].getID()) {
                                PlayerData.instance.storeGoodsDataManager.selectedItemName=data.productId;
                                PlayerData.instance.storeGoodsDataManager.selectedItemPrice=data.price;
                            }
                        }
                        haveEvent=true;
                        break;
                    }
                }
                // Selection block buttons: clickMyCard hides the store and starts the external
                // payment, the second item switches to the in-app store, and the close or mask
                // button only hides.
                if (!haveEvent) {
                    if (e.fromGameObj.Equals(_myCardInSelectObj)) {
                        clickMyCard();
                        _procMallGold.visible=false;
                        haveEvent=true;
                    } else if (e.fromGameObj.Equals(_mallGoldInSelectObj)) {
                        _procMallGold.visible=false;
                        showMallGold(true);
                        haveEvent=true;
                    } else if (e.fromGameObj.Equals(_closeBtnObj) || e.fromGameObj.Equals(_maskBtnObj)) {
                        _procMallGold.visible=false;
                        haveEvent=true;
                    }
                }
            }
            // true tells the caller the click was handled here; non-click events and clicks on
            // other objects return false.
            return haveEvent;
        }

        public void processLabel() {
            SetUILabel("MainFrame_Android/Label_title",TableManager.GetString(1047));
            SetUILabel("MyCard/Label_title",TableManager.GetString(656));
            SetUILabel("MyCard/Item_Mycard/Label",TableManager.GetString(657));
            SetUILabel("MyCard/Label",TableManager.GetString(658));
        }

        /// <summary>
        /// Example: with OnlyThirdParty off and ShowThirdParty 10, a level 12 player gets the
        /// selection block and a level 5 player goes straight to the store. With ShowThirdParty 0
        /// or less, every player goes straight to the store. With OnlyThirdParty on, only show true
        /// acts, by calling clickMyCard.
        /// </summary>
        public void checkAndShow(bool show) {
            if (UjApplicationSetting.OnlyThirdParty) {
                if (show) {
                    clickMyCard();
                }
            } else {
                if (UjApplicationSetting.ShowThirdParty > 0) {
                    if (PlayerData.instance.level >= UjApplicationSetting.ShowThirdParty) {
                        showSelect(show);
                    } else {
                        showMallGold(show);
                    }
                } else {
                    showMallGold(show);
                }
            }
        }

        void showSelect(bool show) {
            Debug.Log("ProcMallGold::showSelect "+show);
            if (show) {
                _selectBlockObj.SetActive(true);
                _mallGoldBlockObj.SetActive(false);
                _procMallGold.visible=true;
            } else {
                _procMallGold.visible=false;
            }
        }

        /// <summary>
        /// Starts an external payment flow chosen by PackageConfig.operatorID: a webview token
        /// request after setting the redirect values, a browser page, or a platform payment call
        /// with the player pid. Any other operator value does nothing.
        /// </summary>
        void clickMyCard() {
            Debug.Log("ProcMallGold::clickMyCard");
            if (PackageConfig.operatorID=="UJ") {
                gDefines.useMyCard=true;
                EldaTor.MainBaseBehaviour.ujPluginRedirectNo=3;
                EldaTor.MainBaseBehaviour.ujPluginShowType=0;
                EldaTor.MainBaseBehaviour.RequestGetWebviewUjToken();
            } else if(PackageConfig.operatorID=="taldebex"){
                Application.OpenURL("http://payments.example/payment/heroes");
            } else if(PackageConfig.operatorID=="beluga") {
                BelugaAndroid.startMOLPayment(PlayerData.instance.pid);
            }
        }

        void showMallGold(bool show) {
            Debug.Log("ProcMallGold::showMallGold "+show);
            if (show) {
                // The overlay stays up until loadInfos runs after the store reply arrives (or billing is not supported).
                EldaTor.MainBaseBehaviour.procMgr.showWaiting(true);
                // Without platform billing, the overlay is dropped at once and a message box is
                // shown. The blocks are left as they were and no request is sent.
                if (!BillingManagerV2.IsPlatformBillingSupport) {
                    EldaTor.MainBaseBehaviour.procMgr.showWaiting(false);
                    EldaTor.MainBaseBehaviour.procMgr.showMsgBox(string.Empty,"is not support billing!!");
                    return;
                }

                // loadInfos runs when the goods list arrives. The store block is activated now,
                // but the process is made visible only in loadInfos.
                BillingManagerV2.RequestGetStoreGoodsListFromServer(loadInfos);
                _selectBlockObj.SetActive(false);
                _mallGoldBlockObj.SetActive(true);
            } else {
                _procMallGold.visible=false;
            }
        }

        /// <summary>
        /// Merges store goods with the platform SKU list. Example: if the platform returns SKU A at
        /// "0.99" and SKU B at "4.99", both maps get keys A and B, and a store goods whose
        /// productId is B then shows "0.99"'s neighbour "4.99" as its help text. Dictionary.Add
        /// throws if the platform list holds the same productId twice.
        /// </summary>
        void loadInfos(List<GoogleSkuInfo> platformGoodsInfo) {
            // 放入賣場商品資訊
            _storeGoodsData=PlayerData.instance.storeGoodsDataManager.getStoreGoodsList();
            // 放入平台商品資訊
            _platformGoodsInfos.Clear();
            foreach (GoogleSkuInfo info in platformGoodsInfo) {
                _platformGoodsInfos.Add(info.productId, info);
            }

            // Merge Info
            _skuPrice.Clear();
            int count = platformGoodsInfo.Count;
            for (int i = 0; i < count; ++i) {
                _skuPrice.Add(platformGoodsInfo[i].productId, platformGoodsInfo[i].price);
            }

            // The process is shown before updateItems runs, because setFirstBuyInfo at the end of
            // updateItems skips its work while the window is not visible.
            EldaTor.MainBaseBehaviour.procMgr.showWaiting(false);
            _procMallGold.visible=true;

            updateItems();
        }

        void updateItems() {
            
            //處理首購翻倍顯示
            int first_time_up=2;

            //3倍
            FormulaRow fr=TableManager.GetItem<FormulaTable,FormulaRow>(455);
            if (fr!=null) {
                if (fr.param1==2) {
                    first_time_up=2;
                } else if (fr.param1==3) {
                    first_time_up=3;
                }
            }

            List<StoreGoodsData> storeGoodsDataList=_storeGoodsData;
            StoreGoodsData storeGoodsData=null;
            for (int i = 0; i < MAX_ITEM_COUNT; i++) {
                // 檢查index是否超過
                if (i>=storeGoodsDataList.Count) {
                    _mallGoldItems[i].setID(0);
                    _mallGoldItems[i].setIcon("0");
                    _mallGoldItems[i].setTitle(string.Empty);
                    _mallGoldItems[i].setHelp(string.Empty);
                } else {
                    storeGoodsData=storeGoodsDataList[i];
                    _mallGoldItems[i].setID(storeGoodsData.id);
                    _mallGoldItems[i].setIcon(storeGoodsData.icon);
                    // Help text is the platform price when the SKU is known; an unknown productId
                    // clears it.
                    if (_platformGoodsInfos.ContainsKey(storeGoodsData.productId)) {
                        GoogleSkuInfo info = _platformGoodsInfos [storeGoodsData.productId];
                        if (info != null) {
                            _mallGoldItems[i].setHelp(info.price);
                        }
                    } else {
                        _mallGoldItems[i].setHelp(string.Empty);
                    }
                    // Goods with id 7 use fixed strings 622 and 623 for title and description and
                    // a first-buy label built from string 652. All other goods use string 1048 for
                    // both the title and the first-buy count.
                    if (storeGoodsData.id==7) {
                        _mallGoldItems[i].setTitle(TableManager.GetString(622));
                        _mallGoldItems[i].setDesc(TableManager.GetString(623));
                        _mallGoldItems[i].setFirstBuyLabel(String.Format(TableManager.GetString(652),storeGoodsData.amount*first_time_up));
                    } else {
                        _mallGoldItems[i].setTitle(String.Format(TableManager.GetString(1048),storeGoodsData.amount));
                        _mallGoldItems[i].setFirstBuyCount(storeGoodsData.amount*first_time_up);
                    }
                }
            }
            setFirstBuyInfo();
        }

        /// <summary>
        /// A slot shows the first-buy marker when it has goods and PlayerData.purchaseBonus is null
        /// or has no key equal to that goods' amount. Example: if purchaseBonus holds key 100, a
        /// 100-gold slot hides the marker and a 500-gold slot shows it. Empty slots always hide it.
        /// </summary>
        public void setFirstBuyInfo() {
            if (!visible) {
                return;
            }
            List<StoreGoodsData> storeGoodsDataList=_storeGoodsData;
            for (int i = 0; i < MAX_ITEM_COUNT; i++) {
                _mallGoldItems[i].setFirstBuy(i<storeGoodsDataList.Count && (PlayerData.instance.purchaseBonus==null || PlayerData.instance.purchaseBonus.ContainsKey(storeGoodsDataList[i].amount)==false));
            }
        }

        /// <summary>
        /// One slot. The slot GameObject itself is the buy button, and the ID set by updateItems is
        /// what a click purchases.
        /// </summary>
        class MallGoldItem {
            

            GameObject _buyBtnObj;
            GameObject _firstBuy;
            UITexture  _icon;
            UILabel    _titleLabel;
            UILabel    _helpLabel;

            UILabel    _descLabel;
            UILabel    _firstBuyCount;
            UISprite   _bounsSprite;

            int _id;

            public MallGoldItem(GameObject gameObj) {
                Transform t=gameObj.transform;
                _buyBtnObj=gameObj;
                _firstBuy=t.Find("Firstbuy").gameObject;
                _icon=t.Find("Texture_item").GetComponent<UITexture>();
                _titleLabel=t.Find("Label").GetComponent<UILabel>();
                _helpLabel=t.Find("Label_help").GetComponent<UILabel>();
                // Label_desc and Firstbuy/Sprite_bonus are optional; setDesc ignores a missing
                // description label.
                if (t.Find("Label_desc")!=null) {
                    _descLabel=t.Find("Label_desc").GetComponent<UILabel>();
                }
                _firstBuyCount=t.Find("Firstbuy/Label").GetComponent<UILabel>();
                if (t.Find("Firstbuy/Sprite_bonus")!=null) {
                    _bounsSprite=t.Find("Firstbuy/Sprite_bonus").GetComponent<UISprite>();
                }
                // The bonus badge follows the same formula row 455 as the multiplier in
                // updateItems. Any other param1 leaves the prefab's sprite.
                FormulaRow fr=TableManager.GetItem<FormulaTable,FormulaRow>(455);
                if (fr!=null && _bounsSprite!=null) {
                    if (fr.param1 == 2) {
                        _bounsSprite.spriteName="bonusX2";
                    } else if(fr.param1 == 3) {
                        _bounsSprite.spriteName="bonusX3";
                    }
                }
            }

            public void setID (int id) {
                _id = id;
            }

            public int getID () {
                return _id;
            }

            public bool isBtnEquals (GameObject obj) {
                return obj.Equals(_buyBtnObj);
            }

            public void setIcon (string str) {
                IconLoader.Instance.loadIcon(str,_icon);
            }

            public void setTitle (string str) {
                _titleLabel.text = str;
            }

            public void setHelp (string str) {
                _helpLabel.text = str;
            }

            public void setDesc (string str) {
                if (_descLabel!=null) {
                    _descLabel.text=str;
                }
            }

            public void setFirstBuy(bool isFirst) {
                _firstBuy.SetActive(isFirst);
            }

            public void setFirstBuyCount(int count){
                setFirstBuyLabel(String.Format(TableManager.GetString(1048),count));
            }

            public void setFirstBuyLabel(string str){
                _firstBuyCount.text=str;
            }
        }

        /// <summary>
        /// Variant for the last slot. It requires a Label_desc child and fills it with string 623
        /// at once. Its _descLabel is separate from the base class's private field, but the base
        /// constructor bound that field to the same child, so setDesc still reaches this label.
        /// </summary>
        class MallVipItem:MallGoldItem {
            UILabel    _descLabel;
            public MallVipItem(GameObject gameObj):base(gameObj) {
                Transform t=gameObj.transform;
                _descLabel=t.Find("Label_desc").GetComponent<UILabel>();
                _descLabel.text=TableManager.GetString(623);
            }
        }
    }
}
