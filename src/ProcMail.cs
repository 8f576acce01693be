/*
 * Runs the mailbox screen, which has three tabs: notice, temporary and gift. Each tab lists mail
 * items held on the server that can be claimed one at a time or all at once. ProcMail creates four
 * windows, attaches observers for the mail network replies and opens on the notice tab.
 * switchToggle records the current tab and pushes it to the tab window (toggles and counter) and
 * to the list window (row ids). Claims check expiry and inventory room locally, then send a
 * command and show a waiting indicator. The reply handler later hides the indicator and refreshes
 * the counts and rows. ProcMail and UIMailList each keep their own copy of the current tab.
 */
using Mars;
using System.Collections;
using System.Collections.Generic;
using EldaTor;
using UnityEngine;

/// <summary>
/// Owns the four mail windows and the current tab. The nested windows call back into it through
/// RetrieveAllItem and switchToggle, and it routes network replies back to them.
/// </summary>
public class ProcMail : ProcBase
{
    /// <summary>
    /// Tab ids shared by the outer class and every nested window. UIMail.updateCount compares
    /// against the literals 1, 2 and 3, so these values have to stay as they are.
    /// </summary>
    const int	TOGGLE_TYPE_NONE            = 0;
    const int	TOGGLE_TYPE_NOTICE          = 1;
    const int	TOGGLE_TYPE_TEMPORARY       = 2;
    const int	TOGGLE_TYPE_GIFT            = 3;

    /// <summary>
    /// Command ids passed to NetRequest.requestCommand. The single-item commands carry the mail
    /// UID, and the get-all commands carry 0.
    /// </summary>
    const int	NET_CMD_GET_NOTICE_ITEM         = 9;
    const int	NET_CMD_GET_ALL_NOTICE_ITEM     = 10;
    const int	NET_CMD_GET_TEMP_ITEM           = 12;
    const int	NET_CMD_GET_ALL_TEMP_ITEM       = 13;
    const int	NET_CMD_GET_GIFT_ITEM           = 15;
    const int	NET_CMD_GET_ALL_GIFT_ITEM       = 16;

    /// <summary>
    /// Window holding only the claim-all button. It acts on whichever tab ProcMail currently has
    /// selected.
    /// </summary>
    public class UIGetAllBtn : WndBase
    {
        ProcMail _procMail;
        GameObject _getallBtn;

        public UIGetAllBtn(ProcBase proc): base(proc)
        {
            _prefabName = "UI_Btn_getall";
            // Kept to forward clicks. The outer RetrieveAllItem is private but reachable from here
            // because this class is nested.
            _procMail = proc as ProcMail;
            _pixelPerfect = false;
        }
        
        protected override void	V_Create()
        {
            _getallBtn = _panelTransform.Find("Btn_getall").gameObject;
        }
        
        /// <summary>
        /// A click on the button forwards to ProcMail.RetrieveAllItem, which supplies ProcMail's
        /// current tab.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool r = true;

            if (e.eventType == NguiEventType.onClick)
            {
                if (e.fromGameObj.Equals( _getallBtn ))
                {
                    _procMail.RetrieveAllItem();
                }
                else
                {
                    return r;
                }

                r = true;
            }

            return r;
        }


        protected override void	V_ProcessLabel()
        {
            SetUILabel("Btn_getall/Label" , TableManager.GetString(4));
        }
        
    }

    /// <summary>
    /// Tab strip, per-tab markers, count label and claim-all checks. It keeps no current tab of its
    /// own and receives the tab as an argument each time.
    /// </summary>
    class UIMail : WndBase
    {
        /// <summary>
        /// Include-type codes compared against the results of
        /// ItemManager.convertItemTypeToItemIncludeType. Only the ITEM, EQUIP and PC codes are
        /// counted toward capacity in checkRetrieveAll, and ALL serves only as the starting value
        /// there.
        /// </summary>
        const int ITEM_INCLUDE_ALL      = 113305560;
        const int ITEM_INCLUDE_ITEM     = 1024;
        const int ITEM_INCLUDE_EQUIP    = 57344;
        const int ITEM_INCLUDE_PC       = 113246424;

        ProcMail _procMail;
        GameObject _noticeTabBtn;
        /// <summary>
        /// The "Show" child of each tab, made visible by updateCount while that tab holds any mail.
        /// </summary>
        GameObject _noticeTipObj;
        GameObject _tempTabBtn;
        GameObject _tempTipObj;
        GameObject _giftTabBtn;
        GameObject _giftTipObj;

        public UIToggle             _noticeToggle;
        public UIToggle             _tempToggle;
        public UIToggle             _giftToggle;

        public UILabel	            _countLabel;

        public UIMail(ProcBase proc): base(proc)
        {
            _prefabName = "UIMail";
            _procMail = proc as ProcMail;
            _pixelPerfect = false;
        }
        
        protected override void	V_Create()
        {
            // The tab buttons are matched by reference in V_OnNguiWndEvent. The same transforms
            // also supply the UIToggle components below.
            _noticeTabBtn = _panelTransform.Find("Toggle_Sys").gameObject;
            _noticeTipObj = _panelTransform.Find("Toggle_Sys/Show").gameObject;
            _tempTabBtn = _panelTransform.Find("Toggle_Temp").gameObject;
            _tempTipObj = _panelTransform.Find("Toggle_Temp/Show").gameObject;
            _giftTabBtn = _panelTransform.Find("Toggle_Friends").gameObject;
            _giftTipObj = _panelTransform.Find("Toggle_Friends/Show").gameObject;
            _noticeToggle = _panelTransform.Find("Toggle_Sys").GetComponent<UIToggle>();
            _tempToggle = _panelTransform.Find("Toggle_Temp").GetComponent<UIToggle>();
            _giftToggle = _panelTransform.Find("Toggle_Friends").GetComponent<UIToggle>();
            _countLabel = _panelTransform.Find("CountLabel/Label").GetComponent<UILabel>();
        }

        protected override void	V_Destroy()
        {
        }
        
        protected override void	V_ProcessLabel()
        {
            // Title and tab captions come from the string table by id.
            SetUILabel("Title/Label" , TableManager.GetString(1));
			SetUILabel("Toggle_Sys/Label" , TableManager.GetString(2));
            SetUILabel("Toggle_Temp/Label" , TableManager.GetString(3));
            SetUILabel("Toggle_Friends/Label" , TableManager.GetString(2116));
        }

        /// <summary>
        /// Tab clicks go through ProcMail.switchToggle rather than this class's switchToggle, so
        /// the outer current tab, the counter and the list are all updated together. Returns true
        /// only for a click on one of the three tabs.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool r = false;

            if (e.eventType == NguiEventType.onClick)
            {
                if (e.fromGameObj.Equals(_noticeTabBtn))
                {
                    _procMail.switchToggle(TOGGLE_TYPE_NOTICE);
                }
                else if (e.fromGameObj.Equals(_tempTabBtn))
                {
                    _procMail.switchToggle(TOGGLE_TYPE_TEMPORARY);
                }
                else if (e.fromGameObj.Equals(_giftTabBtn))
                {
                    _procMail.switchToggle(TOGGLE_TYPE_GIFT);
                }
                else
                {
                    return r;
                }

                r = true;
            }

            return r;
        }

        /// <summary>
        /// Sets exactly one toggle on and the other two off. An unknown type leaves all three
        /// unchanged.
        /// </summary>
        public void switchToggle(int type)
        {
            if (type == TOGGLE_TYPE_NOTICE)
            {
                _noticeToggle.value = true;
                _tempToggle.value = false;
                _giftToggle.value = false;
            }
            else if (type == TOGGLE_TYPE_TEMPORARY)
            {
                _noticeToggle.value = false;
                _tempToggle.value = true;
                _giftToggle.value = false;
            }
            else if (type == TOGGLE_TYPE_GIFT)
            {
                _noticeToggle.value = false;
                _tempToggle.value = false;
                _giftToggle.value = true;
            }
        }

        /// <summary>
        /// Reads all three counts on every call. The label shows only the selected tab's count over
        /// a fixed 100; for example, 7 notices on the notice tab gives "7/100". Each tab's marker
        /// follows its own count whatever tab is selected. An unknown type leaves the label text as
        /// it was but still updates the markers.
        /// </summary>
        public void updateCount(int type)
        {
            int noticeCount = PlayerData.instance.noticeMgr.GetNoticeCount();
            int tempCount = PlayerData.instance.temporaryMgr.GetTemporaryCount();
            int giftCount = PlayerData.instance.giftMgr.GetGiftCount();

            if (type == 1)
            {
                _countLabel.text = noticeCount + "/" + 100;
            }
            else if (type == 2)
            {
                _countLabel.text = tempCount + "/" + 100;
            }
            else if (type == 3)
            {
                _countLabel.text = giftCount + "/" + 100;
            }


            if (noticeCount > 0)
            {
                _noticeTipObj.SetActive(true);
            }
            else
            {
                _noticeTipObj.SetActive(false);
            }

            if (tempCount > 0)
            {
                _tempTipObj.SetActive(true);
            }
            else
            {
                _tempTipObj.SetActive(false);
            }

            if (giftCount > 0)
            {
                _giftTipObj.SetActive(true);
            }
            else
            {
                _giftTipObj.SetActive(false);
            }
        }
       
        /// <summary>
        /// Claim-all for one tab. checkRetrieveAll may reject with its own message box. Otherwise
        /// one get-all command with parameter 0 is sent and the waiting indicator is shown, and
        /// V_onNetReplySubjectNotify hides it when the get-all reply arrives.
        /// </summary>
        public void RetrieveAllItem(int type)
        {
            if (!checkRetrieveAll(type))
            {
                return;
            }

            if (type == TOGGLE_TYPE_NOTICE)
            {
                NetRequest.instance.requestCommand(NET_CMD_GET_ALL_NOTICE_ITEM, 0);
            }
            else if (type == TOGGLE_TYPE_TEMPORARY)
            {
                NetRequest.instance.requestCommand(NET_CMD_GET_ALL_TEMP_ITEM, 0);
            }
            else if (type == TOGGLE_TYPE_GIFT)
            {
                NetRequest.instance.requestCommand(NET_CMD_GET_ALL_GIFT_ITEM, 0);
            }

			// Reached only after checkRetrieveAll has passed, and that needs a known tab, so one
			// of the three commands has always been sent before this line.
			MainBaseBehaviour.procMgr.showWaiting(true);
        }


        /// <summary>
        /// Returns false and lets nothing be sent in three cases. The tab holds any expired mail,
        /// which shows an error box. Its item lists are missing, empty or of unequal length, which
        /// fails silently. Or adding its items would overfill any inventory category, which shows a
        /// message box.
        /// </summary>
        bool checkRetrieveAll(int type)
        {
            List<int> itemIDList = null;
            List<int> itemCountList = null;
            
            if (type == TOGGLE_TYPE_NOTICE)
            {
                if (PlayerData.instance.noticeMgr.haveOvertimeNotice())
                {
                    MainBaseBehaviour.procMgr.showErrorMsgBox(-25);
                    return false;
                }
                
                itemIDList = PlayerData.instance.noticeMgr.getItemIDList();
                itemCountList = PlayerData.instance.noticeMgr.getItemCountList();
            }
            else if (type == TOGGLE_TYPE_TEMPORARY)
            {
                if (PlayerData.instance.temporaryMgr.haveOvertimeTemporary())
                {
                    MainBaseBehaviour.procMgr.showErrorMsgBox(-24);
                    return false;
                }
                
                itemIDList = PlayerData.instance.temporaryMgr.getItemIDList();
                itemCountList = PlayerData.instance.temporaryMgr.getItemCountList();
            }
            else if (type == TOGGLE_TYPE_GIFT)
            {
                if (PlayerData.instance.giftMgr.haveOvertimeGift())
                {
                    MainBaseBehaviour.procMgr.showErrorMsgBox(-31);
                    return false;
                }
                
                itemIDList = PlayerData.instance.giftMgr.getItemIDList();
                itemCountList = PlayerData.instance.giftMgr.getItemCountList();
            }

            // An unknown type also lands here, because both lists stay null.
            if (itemIDList == null || itemCountList == null || itemIDList.Count <= 0)
            {
                return false;
            }

            if (itemIDList.Count != itemCountList.Count)
            {
                return false;
            }
            
            // Totals per include type, keyed by the converted code. For example, ids [A, B, C]
            // with counts [5, 3, 2], where A and B convert to ITEM and C to EQUIP, give {ITEM: 8,
            // EQUIP: 1}. Equipment and PC entries count one each whatever their quantity.
            Dictionary<int, int> itemMap = new Dictionary<int, int>();
            ItemRow itemRow = null;
            int includeType = ITEM_INCLUDE_ALL;
            int currCount = 0;
            
            for(int i = 0, j = itemIDList.Count; i < j; i++)
            {
                itemRow = TableManager.GetItem<ItemTable, ItemRow>((uint)itemIDList[i]);
                // Ids with no item table row are ignored and add nothing to any category.
                if (itemRow == null) continue;
                includeType = ItemManager.convertItemTypeToItemIncludeType((int)itemRow.type1);

                currCount = 0;
                switch (includeType)
                {
                    case ITEM_INCLUDE_ITEM:
                        currCount = itemCountList[i];
                        break;
                    case ITEM_INCLUDE_EQUIP:
                    case ITEM_INCLUDE_PC:
                        currCount = 1;
                        break;
                    // Any other include type is skipped entirely and never reaches IsFull.
                    default:
                        continue;
                }
                
                if (itemMap.ContainsKey(includeType))
                {
                    itemMap[includeType] += currCount;
                }
                else
                {
                    itemMap.Add(includeType, currCount);
                }
            }

            bool bFull = false;
            // The |= operator on bool does not short-circuit, so IsFull runs for every category
            // even after one has already reported full.
            foreach (KeyValuePair<int, int> kv in itemMap)
            {
                bFull |= PlayerData.instance.itemMgr.IsFull(kv.Key, kv.Value, true);
            }
            
            // Read only after every IsFull call has run. The string-table text is appended to it
            // and the combined text is shown.
            string fullMsg = PlayerData.instance.itemMgr.strFullMsg;
            if (bFull)
            {
                fullMsg += TableManager.GetString(2109);
                MainBaseBehaviour.procMgr.showMsgBox(string.Empty, fullMsg);
                return false;
            }

            return true;
        }
    }
    
    /// <summary>
    /// Background window with a help label and no events or state.
    /// </summary>
    public class UIMailBG : WndBase
    {
        public UIMailBG(ProcBase proc): base(proc)
        {
            _prefabName = "UIMail_bg";
            _pixelPerfect = false;
        }
        
        protected override void	V_Create()
        {
        }

        protected override void	V_ProcessLabel()
        {
            SetUILabel("Label_help/Label" , TableManager.GetString(8));
        }
    }
    
    /// <summary>
    /// Scrolling list of mail rows for one tab. UpdateListAll sets the list's own tab and id list.
    /// The scroll view then calls dynamicUpdateItem per row, which tags the row with its UID so
    /// that a click can be resolved back to the mail in Retrieve.
    /// </summary>
    class UIMailList : WndBase
    {
        /// <summary>
        /// Format string built in V_ProcessLabel with a {0} slot that transLeftTime fills.
        /// </summary>
        string _timeStr = string.Empty;

        UjScrollView _ujScrollUI = null;
        /// <summary>
        /// Scratch references reassigned for each row that InitItem fills and by checkTime. They
        /// point at whichever row was touched last, not at one fixed widget.
        /// </summary>
        UILabel  _itemNameLabel = null;
        UILabel _mailTimeLabel = null;
        UILabel _mailTitleLabel = null;
        UITexture _itemIcon = null;
        GameObject _jobObj = null;
        GameObject _starObj = null;
        UISprite _jobSprite = null;
        UISprite _starSprite = null;
        GameObject _puzzleObj = null;

        /// <summary>
        /// Set only by UpdateListAll for a known tab, and read by Retrieve, InitItem and
        /// checkAllTime. It is separate from ProcMail._currToggle.
        /// </summary>
        int _currToggle;
        /// <summary>
        /// Inventory counts last read in Retrieve. Each one is overwritten just before it is
        /// compared.
        /// </summary>
        int _currCardCount;
        int _currChipCount;
        int _currItemCount;
        /// <summary>
        /// Mail UIDs of the current tab in display order: row index i shows _idList[i].
        /// </summary>
        List<uint> _idList;

        public UIMailList(ProcBase proc): base(proc)
        {
            _prefabName = "UIMailList";
            _pixelPerfect = false;
        }
        
        protected override void	V_Create()
        {
            // Linked to the row prefab name before Reposition. Rows are filled later through
            // SetContent.
            _ujScrollUI = _panelGameObj.GetComponent<UjScrollView>();
            _ujScrollUI.InitLink(_panelGameObj, "Item_mailList");
            _ujScrollUI.Reposition();

            // Only the notice manager's time event is registered here. V_Destroy unregisters the
            // same event and handler pair, so the handler does not stay attached after the window
            // is destroyed.
            PlayerData.instance.noticeMgr.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_NOTICE_TIME, localGameUpdater);
            visible = true;
        }

        protected override void V_Destroy()
        {
            PlayerData.instance.noticeMgr.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_NOTICE_TIME, localGameUpdater);
        }

        protected override void V_ProcessLabel()
        {
            _timeStr = TableManager.GetString(1004) + "{0}";
        }

        /// <summary>
        /// The clicked object is the row's button, so its parent is the row that dynamicUpdateItem
        /// gave a KeyDataScript. That key is the mail UID passed to Retrieve. A click whose parent
        /// has no key does not reach Retrieve.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool r = true;

            if (e.eventType == NguiEventType.onClick)
            {
                GameObject gameObj = null;
               
                gameObj = e.fromGameObj.transform.parent.gameObject;
                KeyDataScript keyData = gameObj.GetComponent<KeyDataScript>();
                if (keyData != null)
                {
                    Retrieve(gameObj, keyData.key);
                    return true;
                }
            }

            return r;
        }

        /// <summary>
        /// Any of the three time events refreshes the time labels of all rows for the list's
        /// current tab.
        /// </summary>
        void localGameUpdater(eGameDataUpdate eventName, ArrayList args)
        {
            eGameDataUpdate lsEventName = eventName;

            switch (lsEventName)
            {
                case eGameDataUpdate.ON_UPDATE_NOTICE_TIME:
                case eGameDataUpdate.ON_UPDATE_TEMP_TIME:
                case eGameDataUpdate.ON_UPDATE_GIFT_TIME:
                    checkAllTime();
                    break;
            }
        }

        /// <summary>
        /// Claims one mail item from the current tab. It returns without a request when the mail is
        /// gone, when its destroy time has passed (a tab-specific error box), when the item row is
        /// missing, or when the item's category has no room. Otherwise it sends the tab's
        /// single-item command with the UID and shows the waiting indicator.
        /// </summary>
        public void Retrieve(GameObject gameObject, int UID)
        {
            int currID = 0;
            int currNum = 0;

            if (_currToggle == TOGGLE_TYPE_NOTICE)
            {
                Notice notice = PlayerData.instance.noticeMgr.GetNotice((uint)UID);
                if (notice == null) return;
                // A time left of zero or less counts as expired.
                if (TimeCounter.getServerTimeLeft((int)notice.destroyTime) <= 0)
                {
                    MainBaseBehaviour.procMgr.showErrorMsgBox(-25);
                    return;
                }
                currID = notice.itemID;
                currNum =  notice.num;
            }
            else if (_currToggle == TOGGLE_TYPE_TEMPORARY)
            {
                Temporary temporary = PlayerData.instance.temporaryMgr.GetTemporary((uint)UID);
                if (temporary == null) return;
                if (TimeCounter.getServerTimeLeft((int)temporary.destroyTime) <= 0)
                {
                    MainBaseBehaviour.procMgr.showErrorMsgBox(-24);
                    return;
                }
                currID = temporary.itemID;
                currNum = temporary.num;
            }
            else if (_currToggle == TOGGLE_TYPE_GIFT)
            {
                Gift gift = PlayerData.instance.giftMgr.GetGift((uint)UID);
                if (gift == null) return;
                if (TimeCounter.getServerTimeLeft((int)gift.destroyTime) <= 0)
                {
                    MainBaseBehaviour.procMgr.showErrorMsgBox(-31);
                    return;
                }
                currID = gift.itemID;
                currNum = gift.num;
            }
            else
            {
                return;
            }

            ItemRow item = TableManager.GetItem<ItemTable, ItemRow>((uint)currID);
            if (item == null)
            {
                MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(8));
                return;
            }

            // Room checks by item type. Types not listed here are sent without any check.
            switch ((eET_Item)item.type1)
            {
                case eET_Item.ET_GOODGUY:
                    // Cards check the current count plus the mail's quantity. With 48 cards, 3 in
                    // the mail and a limit of 50, the total of 51 exceeds 50 and blocks the claim.
                    _currCardCount = PlayerData.instance.pcMgr.GetPCCount(0);
                    if (_currCardCount + currNum > PlayerData.instance.cardLimit)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(33));
                        return;
                    }
                    break;
                case eET_Item.ET_MIXED_PART_CLASS:
                case eET_Item.ET_MIXED_PART_OUT:
                case eET_Item.ET_MIXED_PART_IN:
                    // If an item with this id is already held, the chip limit check is skipped.
                    if (PlayerData.instance.itemMgr.GetItem(currID) != null) break;
                    _currChipCount = PlayerData.instance.itemMgr.getChipItemCount();
                    if (_currChipCount > PlayerData.instance.chipLimit)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(36));
                        return;
                    }
                    break;
                case eET_Item.ET_UNSOLD:
                case eET_Item.ET_FRAGMENT:
                case eET_Item.ET_CONSUME:
                case eET_Item.ET_OTHER_ITEM:
                    // The same skip applies to an already-held item. Otherwise the claim is
                    // blocked once the general item count has reached the limit, for example 200
                    // of 200.
                    if (PlayerData.instance.itemMgr.GetItem(currID) != null) break;
                    _currItemCount = PlayerData.instance.itemMgr.getGeneralItemCount();
                    if (_currItemCount >= PlayerData.instance.itemLimit)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(34));
                        return;
                    }
                    break;
            }

            if (_currToggle == TOGGLE_TYPE_NOTICE)
            {
                NetRequest.instance.requestCommand(NET_CMD_GET_NOTICE_ITEM, UID);
            }
            else if (_currToggle == TOGGLE_TYPE_TEMPORARY)
            {
                NetRequest.instance.requestCommand(NET_CMD_GET_TEMP_ITEM, UID);
            }
            else if (_currToggle == TOGGLE_TYPE_GIFT)
            {
                NetRequest.instance.requestCommand(NET_CMD_GET_GIFT_ITEM, UID);
            }

            MainBaseBehaviour.procMgr.showWaiting(true);
        }

        /// <summary>
        /// Called for delete replies with the deleted UID. An id not in the list leaves the scroll
        /// content untouched; otherwise the row count is reset so the rows close up.
        /// </summary>
        public void removeItem(int key)
        {
            if (_idList != null && _idList.Contains((uint)key))
            {
                _idList.Remove((uint)key);
                if (_ujScrollUI != null)
                {
                    _ujScrollUI.SetContent(_idList.Count, dynamicUpdateItem);
                }
            }
        }

        /// <summary>
        /// An unknown type keeps the previous tab and id list. If a list exists, the scroll content
        /// is still reset from it.
        /// </summary>
        public void UpdateListAll(int type)
        {
            if (type == TOGGLE_TYPE_NOTICE)
            {
                _currToggle = type;
                _idList = PlayerData.instance.noticeMgr.getIDList();
            }
            else if (type == TOGGLE_TYPE_TEMPORARY)
            {
                _currToggle = type;
                _idList = PlayerData.instance.temporaryMgr.getIDList();
            }
            else if (type == TOGGLE_TYPE_GIFT)
            {
                _currToggle = type;
                _idList = PlayerData.instance.giftMgr.getIDList();
            }

            if (_ujScrollUI != null && _idList != null)
            {
                _ujScrollUI.SetContent(_idList.Count, dynamicUpdateItem, false);
            }
        }

        /// <summary>
        /// Fills one row from the mail with this UID: button caption, time left, title, icon, "name
        /// x count", frame colour, and job, star and puzzle markers by item type. The item parts
        /// are filled only when a mail with a non-zero item id was found.
        /// </summary>
        void InitItem(int type ,uint UID, GameObject itemObj)
        {           
            _itemNameLabel = itemObj.transform.Find("Label_itemName").GetComponent<UILabel>();
            _mailTimeLabel = itemObj.transform.Find("Label_mailTime").GetComponent<UILabel>();
            _mailTitleLabel = itemObj.transform.Find("Label_mailTitle").GetComponent<UILabel>();
            _itemIcon = itemObj.transform.Find("Texture_icon").GetComponent<UITexture>();
            _jobObj = itemObj.transform.Find("Sprite_job").gameObject;
            _jobSprite = _jobObj.GetComponent<UISprite>();
            _starObj = itemObj.transform.Find("Sprite_star").gameObject;
            _starSprite = _starObj.GetComponent<UISprite>();
            _puzzleObj = itemObj.transform.Find("Puzzle").gameObject;
            
            // The caption is written on every fill because the same row object is reused for
            // different mails.
            itemObj.transform.Find("Button/Label").GetComponent<UILabel>().text = TableManager.GetString(326);

            _itemIcon.CalculateBounds();
            int currID = 0;
            int currNum = 0;
            if (type == TOGGLE_TYPE_NOTICE)
            {
                Notice notice = PlayerData.instance.noticeMgr.GetNotice(UID);
                if (notice != null)
                {
                    currID = notice.itemID;
                    currNum = notice.num;
                    _mailTimeLabel.text = transLeftTime(notice.destroyTime);
                    _mailTitleLabel.text = notice.title;
                }
            }
            else if (type == TOGGLE_TYPE_TEMPORARY)
            {
                Temporary temporary = PlayerData.instance.temporaryMgr.GetTemporary(UID);
                if (temporary != null)
                {
                    currID = temporary.itemID;
                    currNum = temporary.num;
                    _mailTimeLabel.text = transLeftTime(temporary.destroyTime);
                    _mailTitleLabel.text = temporary.title;
                }
            }
            else if (type == TOGGLE_TYPE_GIFT)
            {
                Gift gift = PlayerData.instance.giftMgr.GetGift(UID);
                if (gift != null)
                {
                    currID = gift.itemID;
                    currNum = gift.num;
                    _mailTimeLabel.text = transLeftTime(gift.destroyTime);
                    _mailTitleLabel.text = gift.title;
                }
            }
            else
            {
                Debug.LogWarning("reward is not notice or temporary");
                return;
            }

            if (currID != 0)
            {
                IconLoader.Instance.loadIcon(TableManager.getItemIcon((uint)currID), _itemIcon);
                _itemNameLabel.text = TableManager.getItemName((uint)currID) + " x " + currNum;

                // One colour from the equip manager tints both the icon frame and the puzzle
                // sprite.
                Vector4 color = PlayerData.instance.equipMgr.getEquipColorByItemID(currID);
                itemObj.transform.Find("Texture_icon/Sprite_itemframe").GetComponent<UISprite>().color = color;
                itemObj.transform.Find("Puzzle/Sprite (puzzle)").GetComponent<UISprite>().color = color;

                ItemRow item = TableManager.GetItem<ItemTable, ItemRow>((uint)currID);
                if (item != null)
                {
                    // Each branch sets all three markers. Rows are reused, so any marker not set
                    // here would keep the previous mail's state.
                    switch ((eET_Item)item.type1)
                    {
                        case eET_Item.ET_GOODGUY:
                            _jobObj.SetActive(true);
                            _starObj.SetActive(true);
                            _puzzleObj.SetActive(false);
                            // The sprite name is "star" plus the star count, for example "star3"
                            // for 3 stars.
                            _starSprite.spriteName = string.Format("star{0}", item.iStarNumber);
                            // param1 of a card item is used as the GoodGuy table id. That row's
                            // class id picks a "profession_" sprite, for example "profession_2".
                            GoodGuyRow goodguy = TableManager.GetItem<GoodGuyTable, GoodGuyRow>((uint)item.param1);
                            if (goodguy != null)
                            {
                                _jobSprite.spriteName = "profession_" + goodguy.classID.ToString();
                            }
                            break;
                        case eET_Item.ET_MIXED_PART_IN:
                        case eET_Item.ET_MIXED_PART_OUT:
                            _jobObj.SetActive(false);
                            _starObj.SetActive(false);
                            _puzzleObj.SetActive(true);
                            break;
                        case eET_Item.ET_MIXED_PART_CLASS:
                            _jobObj.SetActive(false);
                            _starObj.SetActive(true);
                            _puzzleObj.SetActive(true);
                            _starSprite.spriteName = string.Format("star{0}", item.iStarNumber);
                            break;
                        default:
                            _jobObj.SetActive(false);
                            _starObj.SetActive(false);
                            _puzzleObj.SetActive(false);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Time left until destroyTime, turned to text by convertTimeToStr and placed in the {0}
        /// slot of _timeStr.
        /// </summary>
        string transLeftTime(uint destroyTime)
        {
            int lLeftTime = (int)TimeCounter.getServerTimeLeft((int)destroyTime);
            return string.Format(_timeStr, ToolsHelp.convertTimeToStr(lLeftTime, false));
        }

        /// <summary>
        /// Scroll view callback for the row at index. Rows past the end of _idList are hidden. Each
        /// row gets a KeyDataScript once and its key is rewritten on every call, so clicks resolve
        /// to the UID the row currently shows.
        /// </summary>
        void dynamicUpdateItem(Transform obj, int index)
        {
            GameObject gameObject = obj.gameObject;
            if (index >= _idList.Count)
            {
                gameObject.SetActive(false);
                return;
            }
            else
            {
                gameObject.SetActive(true);
            }
            
            KeyDataScript keyData = obj.GetComponent<KeyDataScript>();
            if (keyData == null)
            {
                keyData = gameObject.AddComponent<KeyDataScript>();
            }

            uint uid = _idList[index];
            keyData.key = (int)uid; 
            
            InitItem(_currToggle, uid, gameObject);
        }

        /// <summary>
        /// Walks every row the scroll view currently holds and refreshes only its time label.
        /// </summary>
        void checkAllTime()
        {
            List<int> allKey = _ujScrollUI.GetAllKey<int>();
            foreach (int id in allKey)
            {
                checkTime(_currToggle, id, _ujScrollUI.GetItem<int>(id));
            }
        }

        /// <summary>
        /// Null rows and mails that no longer exist are skipped. Only the time label is rewritten.
        /// </summary>
        void checkTime(int type, int ID, GameObject obj)
        {
            if (obj == null)
            {
                return;
            }

            if (type == TOGGLE_TYPE_NOTICE)
            {
                Notice notice = PlayerData.instance.noticeMgr.GetNotice((uint)ID);
                if (notice != null)
                {
                    _mailTimeLabel = obj.transform.Find("Label_mailTime").GetComponent<UILabel>();
                    _mailTimeLabel.text = transLeftTime(notice.destroyTime);
                }
            }
            else if (type == TOGGLE_TYPE_TEMPORARY)
            {
                Temporary temporary = PlayerData.instance.temporaryMgr.GetTemporary((uint)ID);
                if (temporary != null)
                {
                    _mailTimeLabel = obj.transform.Find("Label_mailTime").GetComponent<UILabel>();
                    _mailTimeLabel.text = transLeftTime(temporary.destroyTime);
                }
            }
            else if (type == TOGGLE_TYPE_GIFT)
            {
                Gift gift = PlayerData.instance.giftMgr.GetGift((uint)ID);
                if (gift != null)
                {
                    _mailTimeLabel = obj.transform.Find("Label_mailTime").GetComponent<UILabel>();
                    _mailTimeLabel.text = transLeftTime(gift.destroyTime);
                }
            }
        }
    }

    /// <summary>
    /// Created in V_Proc_Create and cleared in V_Proc_Destroy. The methods below dereference them,
    /// so they are only usable between those two calls.
    /// </summary>
    UIGetAllBtn _uiGetAllBtn = null;
    UIMailBG _uiMailBG = null;
    UIMail  _uiMail = null;
    UIMailList _uiMailList = null;

	/// <summary>
	/// Current tab, written only by switchToggle and read by updateCount, updateListAll and
	/// RetrieveAllItem.
	/// </summary>
	int _currToggle;

    public ProcMail()
    {
    }
    
    protected override void V_Proc_Create()
    {
        // Windows are added only while bEnableAddWnd is true, in this order: button, background,
        // tabs, list.
        bEnableAddWnd = true;

        // ui get all btn
        _uiGetAllBtn = new UIGetAllBtn(this);
        AddWnd(DefWndNameID.UI_GET_ALL_BTN, _uiGetAllBtn);

        // mail background
        _uiMailBG = new UIMailBG(this);
        AddWnd(DefWndNameID.UI_MAIL_BG, _uiMailBG);

		// mail tabs
		_uiMail = new UIMail(this);
        AddWnd(DefWndNameID.UI_MAIL, _uiMail);

		// mail list
		_uiMailList = new UIMailList(this);
        AddWnd(DefWndNameID.UI_MAIL_LIST, _uiMailList);

        bEnableAddWnd = false;
    }

    protected override void V_Create_End()
    {
        _uiGetAllBtn.visible = true;
        _uiMailBG.visible = true;
        _uiMail.visible = true;
        _uiMailList.visible = true;

        // One observer per mail reply subject. V_Proc_Destroy releases them through
        // ObserverLinker_Destroy.
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_DATA_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_NOTICE_LIST_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_DEL_NOTICE_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_GET_NOTICE_ITEM_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_TEMPORARY_LIST_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_DEL_TEMPORARY_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_GET_TEMPORARY_ITEM_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_GIFT_LIST_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_DEL_GIFT_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_GET_GIFT_ITEM_REPLY).observer);

        // Opens on the notice tab. This call needs _uiMail and _uiMailList, which are created in
        // V_Proc_Create.
        switchToggle(TOGGLE_TYPE_NOTICE);
    }

    protected override void V_Proc_Destroy()
    {
        _uiGetAllBtn = null;
        _uiMailBG = null;
        _uiMail = null;
        _uiMailList = null;
        ObserverLinker_Destroy();
    }

    /// <summary>
    /// List replies hide the waiting indicator and rebuild the counts and rows. Delete replies
    /// update the counts and drop args[0] from the list without touching the indicator. Single-item
    /// replies show the reward window from the args[0] ids and args[1] counts, passing true once
    /// the general item count is at or above itemLimit. Get-all replies show a message and then
    /// rebuild the counts and rows.
    /// </summary>
    protected override void V_onNetReplySubjectNotify(Subject suject, eSubjectKind notifyKind, ArrayList args)
    {
        switch ((eSubjectKind)notifyKind)
        {
            case eSubjectKind.ON_UPDATE_NOTICE_REPLY:
            case eSubjectKind.ON_UPDATE_TEMP_REPLY:
            case eSubjectKind.ON_UPDATE_GIFT_REPLY:
			    MainBaseBehaviour.procMgr.showWaiting(false);
				updateCount();
				updateListAll();
				break;
            case eSubjectKind.ON_DELETE_NOTICE_REPLY:
            case eSubjectKind.ON_DELETE_TEMP_REPLY:
            case eSubjectKind.ON_DELETE_GIFT_REPLY:
                updateCount();
                _uiMailList.removeItem((int)args[0]);
                break;
            case eSubjectKind.ON_GET_NOTICE_ITEM_REPLY:
            case eSubjectKind.ON_GET_TEMP_ITEM_REPLY:
            case eSubjectKind.ON_GET_GIFT_ITEM_REPLY:
                MainBaseBehaviour.procMgr.showWaiting(false);
                List<int> ids = args[0] as List<int>;
                List<int> counts = args[1] as List<int>;
                MainBaseBehaviour.procMgr.showRewardWnd(ids.ToArray(), counts.ToArray(), PlayerData.instance.itemLimit <= PlayerData.instance.itemMgr.getGeneralItemCount());
                break;
            case eSubjectKind.ON_GET_ALL_NOTICE_ITEM_REPLY:
            case eSubjectKind.ON_GET_ALL_TEMP_ITEM_REPLY:
            case eSubjectKind.ON_GET_ALL_GIFT_ITEM_REPLY:
                MainBaseBehaviour.procMgr.showWaiting(false);
                MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(96));
                updateCount();
                updateListAll();
                break;
        }
    }

    /// <summary>
    /// Called by UIGetAllBtn. The current tab is passed in because UIMail keeps none of its own.
    /// </summary>
    void RetrieveAllItem()
    {
        _uiMail.RetrieveAllItem(_currToggle);
    }

	/// <summary>
	/// Entry point for a tab change. It records the tab, then updates the toggles, the counter and
	/// the list, in that order.
	/// </summary>
	public void switchToggle(int type)
    {
        _currToggle = type;
        _uiMail.switchToggle(type);
        _uiMail.updateCount(type);
        _uiMailList.UpdateListAll(type);
    }

    /// <summary>
    /// Refreshers used by reply handling. Both reuse the stored tab rather than taking one as an
    /// argument.
    /// </summary>
    public void updateCount()
    {
        _uiMail.updateCount(_currToggle);
    }
    
    public void updateListAll()
    {
        _uiMailList.UpdateListAll(_currToggle);
    }
}
