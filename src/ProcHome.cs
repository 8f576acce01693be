/*
 * Runs the home screen. On creation it adds a fixed set of child windows: function buttons, badge
 * buttons, the player info strip, the marquee bulletin, the ad button and, when a static flag
 * allows, the announcement board. Popups such as daily quests, login combo, rename, password and
 * player detail are built only on first request through the show methods. V_Create_End runs once
 * per creation: it sets initial visibility, attaches the network reply observers and requests
 * login, and V_onNetReplySubjectNotify then routes each reply to the window it affects or opens
 * another process. Child windows read shared state from PlayerData.instance and call back into
 * ProcHome through _proc, and openGiftPage carries a gift page from a click to the
 * purchase-activity reply.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EldaTor;
using UnityEngine.EventSystems;
using System.IO;
using System.IO.Compression;
using Mars;
using LitJson;
using System.Text.RegularExpressions;
using System;

/// <summary>
/// 遊戲主頁
/// </summary>
public class ProcHome : ProcBase
{
    #region 子Ui類定義
    /// <summary>
    /// 活動按紐
    /// </summary>
    private class UIAchievementBtn : WndBase
    {
        private GameObject _achievementShow;
        private TweenRotation _tweenRotation;
        public UIAchievementBtn(ProcBase proc)
            : base(proc)
        {
            // This constructor only configures the window: anchor side, prefab name and
            // pixel-perfect flag. The panel's children are looked up later, in V_Create, through
            // _panelTransform.
            _anchor = UIAnchor.Side.Top;
            _prefabName = "UIAchievementBtn";
            _pixelPerfect = false;
        }
        protected override void V_Create()
        {
            // Both lookups assume the prefab holds these exact paths. Transform.Find returns null
            // for a missing path, and the chained .gameObject or GetComponent call would then
            // throw here at creation time.
            _achievementShow = _panelTransform.Find("Static/Achievement/Show").gameObject;
            _tweenRotation = _panelTransform.Find("Dynamic/Background").GetComponent<TweenRotation>();
        }
        protected override void V_ProcessLabel()
        {
            SetUILabel("Static/Achievement/Label", TableManager.GetString(304));
        }
        /// <summary>
        /// The while(true) block runs at most once, and its break falls through to returning false.
        /// So only a click whose source is the panel root itself is consumed, because
        /// ReferenceEquals rejects children; it switches to the Achievement process. Every other
        /// event is reported as not handled.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            const bool EVENT_PASS = true;
            while (true)
            {
                if (e.eventType == NguiEventType.onClick
                    && ReferenceEquals(e.fromGameObj, _panelGameObj))
                {
                    MainBaseBehaviour.procMgr.switchToProc(eProcID.Achievement);
                    return EVENT_PASS;
                }

                break;
            }

            return !EVENT_PASS;
        }

        /// <summary>
        /// The badge and the spinning background both follow achievementMgr.rewardable, so they
        /// appear and stop together. ProcHome calls this in V_Create_End and again on each
        /// achievement-complete reply.
        /// </summary>
        public void updateStatus()
        {
            _achievementShow.SetActive(PlayerData.instance.achievementMgr.rewardable);
            _tweenRotation.enabled = PlayerData.instance.achievementMgr.rewardable;
        }
    }
    /// <summary>
    /// 廣告按鈕
    /// </summary>
    private class UIAdBtn : WndBase
    {
        private UILabel _showLabel;

        /// <summary>
        /// Only sets anchor, prefab and pixel-perfect flag; the label and the data-update
        /// subscription are set up in V_Create.
        /// </summary>
        public UIAdBtn(ProcBase proc)
            : base(proc)
        {
            _anchor = UIAnchor.Side.Top;
            _prefabName = "UIADBtn";
            _pixelPerfect = false;
        }
        protected override void V_Create()
        {
            _showLabel = _panelTransform.Find("Dynamic/BTN/Label").GetComponent<UILabel>();
            // Subscribes to ad-time updates so the countdown label refreshes. The Unregister in
            // V_Destroy uses the same event and the same method, so the pair balances.
            PlayerData.instance.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_AD_TIME, localGameUpdater);
        }

        protected override void V_Destroy()
        {
            PlayerData.instance.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_AD_TIME, localGameUpdater);
        }

        protected override void V_ProcessLabel()
        {

        }
        /// <summary>
        /// A click on the root runs the checks in order. If the rewarded ad is not loaded, it shows
        /// a message, calls AppLovinDef.load and hides the button. If a cooldown is still running,
        /// it shows a message and the button stays. If the free count is used up, it shows a
        /// message and hides the button. Otherwise it calls AppLovinDef.show and hides the button.
        /// Each of these paths breaks out and returns true; any other event returns false from
        /// inside the loop.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            const bool EVENT_PASS = true;
            while (true)
            {
                if (e.eventType == NguiEventType.onClick
                    && ReferenceEquals(e.fromGameObj, _panelGameObj))
                {
                    // This check comes first, so a missing ad is reported even when cooldown and
                    // free count would also refuse.
                    if (!AdManager.loadedRewarded)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(2155));
                        AppLovinDef.load();
                        visible = false;
                        break;
                    }

                    // nextTime is the server time left until the stored next-video time. Any
                    // positive value means the cooldown is still running, and the button then
                    // stays visible with message 2153.
                    int nextTime = TimeCounter.getServerTimeLeft((int)PlayerData.instance.adMgr.videoNextTime);
                    if (nextTime > 0)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(2153));
                        break;
                    }

                    if (PlayerData.instance.adMgr.videoFreeCount <= 0)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(2154));
                        visible = false;
                        break;
                    }

                    // Ad
                    AppLovinDef.show();
                    visible = false;
                    break;
                }

                return !EVENT_PASS;
            }

            return EVENT_PASS;
        }

        /// <summary>
        /// Only ON_UPDATE_AD_TIME is acted on, and only while the button is visible, so a hidden
        /// button does no label work.
        /// </summary>
        void localGameUpdater(eGameDataUpdate eventName, System.Collections.ArrayList args)
        {
            switch (eventName)
            {
                case eGameDataUpdate.ON_UPDATE_AD_TIME:
                    if (visible)
                        updateTime();
                    break;

                default:

                    break;
            }
        }

        /// <summary>
        /// Visibility is decided by three gates checked in order: the server flag rewardVideoBtn, a
        /// non-empty AppLovinDef.sdkKey, and videoFreeCount above zero. Failing any one hides the
        /// button and returns. Passing all three shows it and refreshes the countdown label. Called
        /// from V_Create_End and on each reward-video reply.
        /// </summary>
        public void updateStatus()
        {
            if (!guiControlbyServer.rewardVideoBtn)
            {
                visible = false;
                return;
            }

            if (AppLovinDef.sdkKey == string.Empty)
            {
                visible = false;
                return;
            }

            if (PlayerData.instance.adMgr.videoFreeCount <= 0)
            {
                visible = false;
                return;
            }

            visible = true;
            updateTime();
        }

        /// <summary>
        /// The null check lets this run before V_Create has cached the label. A positive remaining
        /// time is formatted with ToolsHelp.convertTimeToStr; zero or below shows the literal FREE.
        /// </summary>
        void updateTime()
        {
            if (_showLabel != null)
            {
                int nextTime = TimeCounter.getServerTimeLeft((int)PlayerData.instance.adMgr.videoNextTime);
                if (nextTime > 0)
                    _showLabel.text = ToolsHelp.convertTimeToStr(nextTime);
                else
                    _showLabel.text = "FREE";
            }
        }
    }
    /// <summary>
    /// 17年10月6日新增
    /// 公告
    /// </summary>
    private class UIAnnounce : WndBase
    {
        private GameObject _bgObj;
        private GameObject _objClose;
        private GameObject _panOption;
        private GameObject _objBack;
        private GameObject _objGo;
        private GameObject _objUrl;
        private UILabel _lblHelp;
        /// <summary>
        /// IDs of announcement rows whose date window is currently valid, filled once in
        /// V_Create_End. Its count drives HaveAnnounce and the number of list cells.
        /// </summary>
        private List<int> _listID = new List<int>();
        private UjScrollView _scrlAnnounceList;
        private UjScrollView _scrlAnnounceInfo;
        /// <summary>
        /// The row shown in the detail view. It is reset to null each time the window is shown and
        /// replaced by OpenInfo, and ProcessGo only acts while it is set.
        /// </summary>
        private AnnounceRow _announce;
        /// <summary>
        /// Maps AnnounceRow.procID, used as an index, to a process; index 0 is None, meaning no
        /// target. Some of the 25 entries repeat a process, for example Ranking at 14, 16 and 17
        /// and Gift at 22, 23 and 24. Several procIDs can therefore reach the same process, told
        /// apart by param1 and param2.
        /// </summary>
        private eProcID[] _iprocIDMap = {
                                                   eProcID.None, eProcID.MallGold,
                                                   eProcID.Startup, eProcID.Home,
                                                   eProcID.Zone, eProcID.HeroDoor,
                                                   eProcID.Mail,
                                                   eProcID.EditTeam, eProcID.Friend,
                                                   eProcID.BagItem, eProcID.SecretShop,
                                                   eProcID.PVP,
                                                   eProcID.BOSS, eProcID.Achievement,
                                                   eProcID.Ranking, eProcID.PCBOOK,
                                                   eProcID.Ranking, eProcID.Ranking,
                                                   eProcID.Guild,eProcID.Arena,
                                                    eProcID.Zone,eProcID.SecretShop,
                                                    eProcID.Gift,eProcID.Gift,
                                                    eProcID.Gift
											   };

        /// <summary>
        /// 是否有公告
        /// </summary>
        public bool HaveAnnounce { get { return _listID.Count > 0; } }

        /// <summary>
        /// Only configures anchor, prefab and pixel-perfect flag; the announcement list itself is
        /// collected later, in V_Create_End.
        /// </summary>
        public UIAnnounce(ProcBase proc)
            : base(proc)
        {
            _prefabName = "UIAnnounce";
            _anchor = UIAnchor.Side.Center;
            _pixelPerfect = false;
        }

        /// <summary>
        /// _objBack, _objGo, _objUrl and _lblHelp are only found when OptionPan exists.
        /// V_postVisible and OpenInfo use them without checks, so the prefab must contain OptionPan
        /// with all four children.
        /// </summary>
        protected override void V_Create()
        {
            _bgObj = _panelTransform.Find("MainFrame/BGSprite").gameObject;
            _objClose = _panelTransform.Find("MainFrame/CloseBtn").gameObject;
            _panOption = _panelTransform.Find("MainFrame/OptionPan").gameObject;
            if (_panOption != null)
            {
                _lblHelp = _panOption.transform.Find("Label_Help").GetComponent<UILabel>();
                _objBack = _panOption.transform.Find("BackBtn").gameObject;
                _objGo = _panOption.transform.Find("GoBtn").gameObject;
                _objUrl = _panOption.transform.Find("UrlBtn").gameObject;
            }

            _scrlAnnounceList = _panelTransform.Find("SV_AnnounceList").GetComponent<UjScrollView>();
            // InitLink binds each scroll view to its cell template. The list is filled later,
            // through SetContent in V_postVisible and OpenInfo.
            _scrlAnnounceList.InitLink(_scrlAnnounceList.gameObject, "Item_AnnounceList");
            _scrlAnnounceList.Reposition();

            _scrlAnnounceInfo = _panelTransform.Find("SV_AnnounceInfo").GetComponent<UjScrollView>();
            _scrlAnnounceInfo.InitLink(_scrlAnnounceInfo.gameObject, "Item_AnnounceInfo");
            _scrlAnnounceInfo.Reposition();
        }
        /// <summary>
        /// Probes IDs 1 through GetCount() in order, so only rows numbered within that range can be
        /// listed. Null rows are skipped, and so are rows whose time_start/time_end window fails
        /// CheckDateTimeValid. Example: a table with rows 1, 2 and 3 where only row 2 is in its
        /// date range leaves _listID = [2].
        /// </summary>
        protected override void V_Create_End()
        {
            AnnounceTable announceTable = TableManager.GetTable<AnnounceTable>();
            AnnounceRow row = null;
            if (announceTable != null)
            {
                for (int i = 0; i < announceTable.GetCount(); i++)
                {
                    row = announceTable.GetItem((uint)(i + 1));
                    if (row == null) continue;

                    if (!ToolsHelp.CheckDateTimeValid(row.time_start, row.time_end, "Announce_公告")) continue;
                    _listID.Add(row.id);
                }
            }
        }
        protected override void V_ProcessLabel()
        {
            SetUILabel("MainFrame/Label_title", TableManager.GetString(53));
            SetUILabel("MainFrame/OptionPan/Label_Help", TableManager.GetString(54));
            SetUILabel("MainFrame/OptionPan/GoBtn/Label", TableManager.GetString(57));
            SetUILabel("MainFrame/OptionPan/BackBtn/Label", TableManager.GetString(58));
        }
        /// <summary>
        /// Returns true for each handled click or press. Close and Go hide the window, and Go then
        /// runs ProcessGo with _announce still set. Back calls OpenInfo(0) to return to the list.
        /// Any other click is matched against the list cells with IsChildOf, which is also true for
        /// the cell's own transform, so a click anywhere inside a cell opens that announcement. A
        /// press on the background closes the window as well.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool igonre = false;
            if (e.eventType.Equals(NguiEventType.onClick))
            {
                if (e.fromGameObj.Equals(_objClose))
                {
                    forceVisible = false;
                    igonre = true;
                }
                else if (e.fromGameObj.Equals(_objBack))
                {
                    OpenInfo(0);
                    igonre = true;
                }
                else if (e.fromGameObj.Equals(_objGo))
                {
                    forceVisible = false;
                    igonre = true;
                    ProcessGo();
                }
                else
                {
                    // The loop stops at the first cell containing the clicked object, so only one
                    // announcement opens per click.
                    foreach (int iKey in _scrlAnnounceList.GetAllKey<int>())
                    {
                        if (e.fromGameObj.transform.IsChildOf(_scrlAnnounceList.GetItem(iKey).transform))
                        {
                            OpenInfo(iKey);
                            igonre = true;
                            break;
                        }
                    }
                }
            }
            else if (e.eventType.Equals(NguiEventType.onPress))
            {
                if (e.fromGameObj.Equals(_bgObj))
                {
                    forceVisible = false;
                    igonre = true;
                }
            }

            return igonre;
        }
        /// <summary>
        /// Showing resets the window to list mode: no selected row, the list visible, and the
        /// detail view and its Back, Go and Url buttons hidden. Hiding repositions the list,
        /// refills it with _listID.Count cells through UpdateItem and turns the help label back on.
        /// The list is then already filled the next time the window is shown.
        /// </summary>
        protected override void V_postVisible(bool bVisible)
        {
            if (bVisible)
            {
                _announce = null;
                _scrlAnnounceList.gameObject.SetActive(true);
                _scrlAnnounceInfo.gameObject.SetActive(false);
                _objBack.SetActive(false);
                _objGo.SetActive(false);
                _objUrl.SetActive(false);
            }
            else
            {
                _scrlAnnounceList.Reposition();
                _scrlAnnounceList.SetContent(_listID.Count, UpdateItem, false);
                _lblHelp.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// 處理進入遊戲需求
        /// </summary>
        private void ProcessGo()
        {
            // Acts only when a detail row is open and its procID is above 0. args receives param1
            // and then param2, each only when positive, and param2 only when param1 was added.
            // Example: param1 2 with param2 0 gives [2]; param1 0 with param2 5 gives null.
            if (_announce != null)
                if (_announce.procID > 0)
                {
                    ArrayList args = null;
                    if (_announce.param1 > 0)
                    {
                        args = new ArrayList();
                        args.Add(_announce.param1);
                        if (_announce.param2 > 0) args.Add(_announce.param2);
                    }

                    // procID + 1 > Length rejects any procID of 25 or more before the array is
                    // indexed. An in-range entry that maps to None is rejected the same way, with
                    // message 2107.
                    if ((_announce.procID + 1 > _iprocIDMap.Length) || (_iprocIDMap[_announce.procID] == eProcID.None))
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(2107));
                        return;
                    }

                    // When GetRegularProc returns an object for the target, only MallGold is acted
                    // on, through showMallGold. For any other target this branch does nothing.
                    if (MainBaseBehaviour.procMgr.GetRegularProc(_iprocIDMap[_announce.procID]) != null)
                    {
                        switch (_iprocIDMap[_announce.procID])
                        {
                            case eProcID.MallGold:
                                MainBaseBehaviour.procMgr.showMallGold(true);
                                break;
                        }
                    }
                    else
                    {
                        // 開啟條件判斷
                        FormulaRow rowOpenlevel = TableManager.GetItem<FormulaTable, FormulaRow>(407);
                        // rowOpenlevel supplies the unlock level for each target: param1 for PVP,
                        // param5 for BOSS, param17 for Arena, param18 for Guild, and param4 or
                        // param3 for Zone depending on args[0]. Targets that get none keep
                        // unlockLevel 0 and pass the level check at any level.
                        bool validToGo = true;
                        int unlockLevel = 0;
                        switch (_iprocIDMap[_announce.procID])
                        {
                            case eProcID.PVP:
                                unlockLevel = (int)rowOpenlevel.param1;
                                break;

                            case eProcID.BOSS:
                                unlockLevel = (int)rowOpenlevel.param5;
                                break;

                            // Ranking picks the board from args[0]: 1 for boss points, 2 for PVP
                            // points, and any other value or no args for the level board. It
                            // switches at once and clears validToGo, so the level gate below is
                            // skipped.
                            case eProcID.Ranking:
                                if (args != null && args.Count > 0)
                                {
                                    switch ((int)args[0])
                                    {
                                        case 1:
                                            PlayerData.instance.rankingMgr.currType = (int)RankingType.BOSS_POINT;
                                            break;
                                        case 2:
                                            PlayerData.instance.rankingMgr.currType = (int)RankingType.PVP_POINT;
                                            break;
                                        default:
                                            PlayerData.instance.rankingMgr.currType = (int)RankingType.LEVEL;
                                            break;
                                    }
                                }
                                else
                                {
                                    PlayerData.instance.rankingMgr.currType = (int)RankingType.LEVEL;
                                }
                                MainBaseBehaviour.procMgr.switchToProc(eProcID.Ranking);
                                validToGo = false;
                                break;
                            case eProcID.Arena:
                                unlockLevel = (int)rowOpenlevel.param17;
                                break;
                            // Gift turns the 1-based param1 into the 0-based page kept in
                            // openGiftPage, so param1 3 becomes page 2; with no args the page is
                            // 0. It then only requests the purchase activity and shows the waiting
                            // mark. ProcHome switches to Gift when ON_PURCHASE_ACTIVITY_REPLY
                            // arrives and passes openGiftPage along.
                            case eProcID.Gift:
                                if (args != null && args.Count > 0)
                                    args[0] = (int)args[0] - 1;
                                (_proc as ProcHome).openGiftPage = (args != null && args.Count > 0) ? (int)args[0] : 0;
                                JsonData jsonData = new JsonData();
                                MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_GET_PURCHASE_ACTIVITY, jsonData);
                                MainBaseBehaviour.procMgr.showWaiting(true);
                                validToGo = false;
                                break;
                            case eProcID.Guild:
                                unlockLevel = (int)rowOpenlevel.param18;
                                break;
                            default:
                                {
                                    switch (_iprocIDMap[_announce.procID])
                                    {
                                        // Home never switches process. With args[0] 1 it opens the
                                        // daily quest popup on this ProcHome; any other value does
                                        // nothing.
                                        case eProcID.Home:
                                            {
                                                if (args != null && args.Count > 0)
                                                {
                                                    switch ((int)args[0])
                                                    {
                                                        case 1:// 小隊任務
                                                            ((ProcHome)_proc).showDailyQuest(true);
                                                            break;
                                                    }
                                                }
                                                validToGo = false;
                                                break;
                                            }


                                        // Zone takes param4 for args[0] 1 and param3 for 3. Other
                                        // values or no args leave unlockLevel at 0, so the switch
                                        // goes ahead at any level.
                                        case eProcID.Zone:
                                            if (args != null && args.Count > 0)
                                            {
                                                switch ((int)args[0])
                                                {
                                                    case 1: // 主線
                                                        unlockLevel = (int)rowOpenlevel.param4;
                                                        break;

                                                    case 3: // 活動
                                                        unlockLevel = (int)rowOpenlevel.param3;
                                                        break;
                                                }
                                            }
                                            break;

                                        default:
                                            break;
                                    }
                                    break;
                                }
                        }

                        // Level gate: a player below unlockLevel gets message 471 with the level
                        // filled in; for example, Arena needing 20 at player level 15 reports 20.
                        // Otherwise it switches and compares curProcID with the target. If the
                        // switch did not take effect, message 2107 is shown.
                        if (validToGo)
                        {
                            if (PlayerData.instance.level < unlockLevel) validToGo = false;

                            if (validToGo)
                            {
                                MainBaseBehaviour.procMgr.switchToProc(_iprocIDMap[_announce.procID], args);
                                if (MainBaseBehaviour.procMgr.curProcID != _iprocIDMap[_announce.procID])
                                    MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(2107));
                            }
                            else
                                MainBaseBehaviour.procMgr.showMsgBox(string.Empty, string.Format(TableManager.GetString(471), unlockLevel));
                        }
                    }
                }
        }

        /// <summary>
        /// iKey 0 means list mode and a positive key means detail mode; the six SetActive calls
        /// flip between the two. When a row is found, a non-empty link swaps the Go button for the
        /// Url button. The Url label is built from string 56 with the link and string 57.
        /// </summary>
        private void OpenInfo(int iKey)
        {
            _objBack.SetActive(iKey > 0);
            _objGo.SetActive(iKey > 0);
            _objUrl.SetActive(iKey > 0);
            _lblHelp.gameObject.SetActive(iKey <= 0);
            _scrlAnnounceList.gameObject.SetActive(iKey <= 0);
            _scrlAnnounceInfo.gameObject.SetActive(iKey > 0);

            _announce = TableManager.GetItem<AnnounceTable, AnnounceRow>((uint)iKey);
            if (_announce != null)
            {
                bool showURL = _announce.link.Length > 0;
                _objGo.SetActive(!showURL);
                _objUrl.SetActive(showURL);
                if (showURL)
                    _objUrl.GetComponent<UILabel>().text = string.Format(TableManager.GetString(56), _announce.link, TableManager.GetString(57));
            }

            // The info view is filled twice. The first pass, UpdateInfo, sizes the cell collider
            // and copies its height into cellHeight. The second pass, UpdateInfoNoPos, lays the
            // same row out again with that height already set and leaves the collider alone.
            _scrlAnnounceInfo.SetContent(1, UpdateInfo, false);
            _scrlAnnounceInfo.SetContent(1, UpdateInfoNoPos, false);
        }
        /// <summary>
        /// Reads the collider height only after setupInfo has run with updatePos true, because that
        /// call writes the height copied into cellHeight here.
        /// </summary>
        private void UpdateInfo(Transform obj, int index)
        {
            obj.gameObject.SetActive(true);
            KeyDataScript scriptKey = obj.GetComponent<KeyDataScript>();
            if (scriptKey == null) scriptKey = obj.gameObject.AddComponent<KeyDataScript>();
            scriptKey.key = index;

            setupInfo(obj.gameObject, _announce, true);
            _scrlAnnounceInfo.cellHeight = _scrlAnnounceInfo.GetItem(0, true).GetComponent<BoxCollider>().size.y;
        }
        private void UpdateInfoNoPos(Transform obj, int index)
        {
            obj.gameObject.SetActive(true);
            KeyDataScript scriptKey = obj.GetComponent<KeyDataScript>();
            if (scriptKey == null) scriptKey = obj.gameObject.AddComponent<KeyDataScript>();
            scriptKey.key = index;

            setupInfo(obj.gameObject, _announce, false);
        }
        /// <summary>
        /// Stacks the banner above the text so together they span the cell. total = banner height
        /// (only when there is an image) + label height; banner y = (total - banner) / 2 and label
        /// y = -banner / 2. Example: banner 200 and label 300 give total 500, banner at 150, label
        /// at -100 and collider height 500. Without an image, paddingTop becomes 0, the label sits
        /// at 0 and the collider is just the label height. A null row hides both parts.
        /// </summary>
        void setupInfo(GameObject obj, AnnounceRow announce, bool updatePos)
        {
            if (obj == null)
                return;

            Transform transform = obj.transform;
            Transform lblContent = transform.Find("Label_Content");
            Transform imgBanner = transform.Find("Banner/Texture");

            lblContent.gameObject.SetActive(true);
            imgBanner.parent.gameObject.SetActive(true);

            // A row counts as having a banner only when its image name is non-empty; this one flag
            // drives visibility, height, positions and collider size below.
            bool haveBanner = (announce == null) ? false : (announce.image.Length > 0);
            if (announce == null)
            {
                lblContent.gameObject.SetActive(false);
                imgBanner.parent.gameObject.SetActive(false);
            }
            else
            {
                UILabel lblDesc = lblContent.GetComponent<UILabel>();
                lblDesc.text = announce.content;

                int height = (haveBanner ? imgBanner.parent.GetComponent<UIWidget>().height : 0) + lblContent.GetComponent<UIWidget>().height;

                imgBanner.parent.gameObject.SetActive(haveBanner);
                Vector3 vPosition = Vector3.zero;
                if (haveBanner)
                {
                    IconLoader.Instance.loadIcon(announce.image, imgBanner.GetComponent<UITexture>());
                    vPosition = imgBanner.localPosition;
                    vPosition.y = ((height - imgBanner.parent.GetComponent<UIWidget>().height) * 0.5f);
                    imgBanner.parent.localPosition = vPosition;
                }
                else { _scrlAnnounceInfo.paddingTop = 0; }

                vPosition = lblContent.localPosition;
                vPosition.y = (!haveBanner ? 0 : -imgBanner.parent.GetComponent<UIWidget>().height * 0.5f);
                lblContent.localPosition = vPosition;
            }
            if (updatePos)
            {
                Vector3 vSize = obj.GetComponent<BoxCollider>().size;
                vSize.y = (!haveBanner ? 0 : imgBanner.parent.GetComponent<UIWidget>().height) + lblContent.GetComponent<UIWidget>().height;
                obj.GetComponent<BoxCollider>().size = vSize;
            }
        }
        /// <summary>
        /// 清單滾動條的內容
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="index"></param>
        void UpdateItem(Transform obj, int index)
        {
            // Cells beyond the list count are hidden, so a grid with more cells than IDs shows
            // only the valid ones. The announcement ID, not the index, is stored in the cell's
            // KeyDataScript.
            if (index >= _listID.Count)
            {
                obj.gameObject.SetActive(false);
                return;
            }

            obj.gameObject.SetActive(true);
            KeyDataScript scriptKey = obj.GetComponent<KeyDataScript>();
            if (scriptKey == null) scriptKey = obj.gameObject.AddComponent<KeyDataScript>();
            int iKey = _listID[index];
            scriptKey.key = iKey;

            setup(iKey, obj.gameObject);
        }
        /// <summary>
        /// 滾動條設定內容
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="obj"></param>
        private void setup(int ID, GameObject obj)
        {
            AnnounceRow row = TableManager.GetItem<AnnounceTable, AnnounceRow>((uint)ID);
            if (row == null)
                return;

            if (obj == null || row == null)
                return;

            Transform transform = obj.transform;

            transform.Find("Banner").gameObject.SetActive(true);
            transform.Find("Word").gameObject.SetActive(true);

            UITexture tBanner = transform.Find("Banner/Texture").GetComponent<UITexture>();
            // There are two layouts. A row with an image shows the banner, with the title only
            // when it is non-empty, and hides the text block. A row without one fills title,
            // outline, date and the content button label, and hides the banner.
            if (row.image != string.Empty)
            {
                if (row.title.Length > 0)
                {
                    transform.Find("Banner/Label_title").gameObject.SetActive(true);
                    UILabel label_title = transform.Find("Banner/Label_title").GetComponent<UILabel>();
                    label_title.text = row.title;
                }
                else
                    transform.Find("Banner/Label_title").gameObject.SetActive(false);

                IconLoader.Instance.loadIcon(row.image, tBanner);

                transform.Find("Word").gameObject.SetActive(false);
            }
            else
            {
                UILabel label_title = transform.Find("Word/Label_infotitle").GetComponent<UILabel>();
                label_title.text = row.title;

                UILabel label_outline = transform.Find("Word/Label_outline").GetComponent<UILabel>();
                label_outline.text = row.outline;

                UILabel label_date = transform.Find("Word/Label_date").GetComponent<UILabel>();
                label_date.text = row.date;

                UILabel UIContentBtn = transform.Find("Word/ContentBtn/Label_content").GetComponent<UILabel>();
                UIContentBtn.text = TableManager.GetString(55);

                transform.Find("Banner").gameObject.SetActive(false);
            }
        }
    }
    /// <summary>
    /// 法術陣按鈕
    /// </summary>
    private class UIBonusBtn : WndBase
    {
        private GameObject _showObj;
        private TweenRotation _tween;
        public UIBonusBtn(ProcBase proc)
            : base(proc)
        {
            _anchor = UIAnchor.Side.Top;
            _prefabName = "UIbonusBtn";
            _pixelPerfect = false;
        }
        /// <summary>
        /// The badge starts hidden; updateStatus, called from ProcHome, decides whether it shows.
        /// </summary>
        protected override void V_Create()
        {
            _showObj = _panelTransform.Find("Static/MailBtn/Show").gameObject;
            _showObj.SetActive(false);
            _tween = _panelTransform.Find("Dynamic/Background").GetComponent<TweenRotation>();
        }
        protected override void V_ProcessLabel()
        {
            SetUILabel("Static/MailBtn/Label", TableManager.GetString(1066));
        }
        /// <summary>
        /// Opens the login combo popup through ProcHome.showLoginComboBonus. The block runs once,
        /// and the break here leads to returning true.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            const bool EVENT_PASS = true;
            while (true)
            {
                if (e.eventType == NguiEventType.onClick
                    && ReferenceEquals(e.fromGameObj, _panelGameObj))
                {
                    (_proc as ProcHome).showLoginComboBonus(true);
                    break;
                }

                return !EVENT_PASS;
            }

            return EVENT_PASS;
        }

        /// <summary>
        /// Badge and tween follow loginBonusMgr.haveComboBonus. ProcHome refreshes them in
        /// V_Create_End and after each login-bonus reply.
        /// </summary>
        public void updateStatus()
        {
            bool result = PlayerData.instance.loginBonusMgr.haveComboBonus();
            if (result)
            {
                _showObj.SetActive(true);
                _tween.enabled = true;
            }
            else
            {
                _showObj.SetActive(false);
                _tween.enabled = false;
            }
        }
    }
    private class UIBulletin : WndBase
    {
        /// <summary>
        /// 跑馬燈公告
        /// </summary>
        public struct sBData
        {
            public string _msg;
            public int _endtime;
            public int _repeatcount;

            /// <summary>
            /// Parses one bulletin from a positional array: index 0 is the end time, 1 the repeat
            /// count and 2 the message text.
            /// </summary>
            public sBData(LitJson.JsonData data)
            {
                _endtime = NetDataFunc.getInt(data, 0);
                _repeatcount = NetDataFunc.getInt(data, 1);
                _msg = NetDataFunc.getString(data, 2);
            }
        }

        /// <summary>
        /// Taken from the panel's TweenAlpha duration in V_Create and handed to IkRegInvoke as the
        /// interval for NextBulletin.
        /// </summary>
        private float _fTimer;
        private int _playCount;// 目前跑馬的圈數
        /// <summary>
        /// Bulletins keyed by the server's numeric key and kept sorted ascending. Entries stay here
        /// across rounds, and expiry and repeat limits decide what each round queues.
        /// </summary>
        private List<KeyValuePair<int, sBData>> listBulletin = new List<KeyValuePair<int, sBData>>();
        /// <summary>
        /// Messages still to show in the current round; NextRoundBulletins refills it when it runs
        /// empty.
        /// </summary>
        private Queue<string> queueBulletin = new Queue<string>();

        public UIBulletin(ProcBase proc)
            : base(proc)
        {
            _pixelPerfect = false;
            _prefabName = DefWndNameID.UI_BULLETIN;
        }

        protected override void V_Create()
        {
            if (_panelGameObj == null)
                return;

            // Leaves _fTimer at 0 when the panel is missing. Every later method returns early in
            // that case.
            _fTimer = _panelGameObj.GetComponent<TweenAlpha>().duration;
        }
        /// <summary>
        /// Starts hidden and listens for bulletin replies. The window becomes visible only once a
        /// reply with a table arrives.
        /// </summary>
        protected override void V_Create_End()
        {
            forceVisible = false;
            attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_BULLETIN_REPLY).observer);
        }
        protected override void V_Destroy()
        {
        }

        /// <summary>
        /// Each non-null entry's key is parsed with Convert.ToInt32, so keys must be numeric
        /// strings. The list is then sorted by key and the window forced visible, which starts the
        /// timer in V_postVisible. A null table hides the window instead.
        /// </summary>
        protected override void onNetReplySubjectNotify(Subject suject, eSubjectKind notifyKind, ArrayList args)
        {
            if (_panelGameObj == null)
                return;

            switch (notifyKind)
            {
                case eSubjectKind.ON_UPDATE_BULLETIN_REPLY:
                    {
                        JsonData table = (JsonData)args[0];
                        if (table == null)
                        {
                            forceVisible = false;
                            return;
                        }

                        JsonData subtable = null;
                        foreach (string key in table.Keys)
                        {
                            subtable = table[key];
                            if (subtable == null)
                                continue;

                            listBulletin.Add(new KeyValuePair<int, sBData>(Convert.ToInt32(key), new sBData(subtable)));
                        }

                        listBulletin.Sort(delegate (KeyValuePair<int, sBData> a, KeyValuePair<int, sBData> b)
                        {
                            return a.Key.CompareTo(b.Key);
                        }
                        );

                        forceVisible = true;
                    }
                    break;
            }
        }
        /// <summary>
        /// Any existing nextbulletin registration is removed first, so at most one timer runs under
        /// that name. Showing registers a new one and displays the first message at once instead of
        /// waiting one interval.
        /// </summary>
        protected override void V_postVisible(bool isVisible)
        {
            if (Main.Instance.IkContain("nextbulletin"))
                Main.Instance.IkUnRegInvoke("nextbulletin");

            if (isVisible)
            {
                Main.Instance.IkRegInvoke(new Mars.NetLibBehaviour.RegInvokeData("nextbulletin", _fTimer, NextBulletin));
                NextBulletin();
            }
        }
        protected override void V_ProcessLabel()
        {
            SetUILabel("Label", string.Empty);
        }

        /// <summary>
        /// 顯示下一條跑馬燈
        /// </summary>
        /// <param name="arg"></param>
        void NextBulletin(object arg = null)
        {
            if (_panelGameObj == null)
            {
                return;
            }
            if (!visible)
                return;

            // When the queue is empty a new round is built. If that round is also empty, the label
            // is cleared and the window hidden, which unregisters the timer through V_postVisible.
            // Otherwise the next message is shown and the fade tween restarts from its beginning.
            if (queueBulletin.Count == 0)
            {
                NextRoundBulletins();
                if (queueBulletin.Count == 0)
                {
                    SetUILabel("Label", string.Empty);
                    forceVisible = false;
                    return;
                }
            }

            SetUILabel("Label", queueBulletin.Dequeue());

            TweenAlpha tween = _panelGameObj.GetComponent<TweenAlpha>();
            if (tween != null)
            {
                tween.ResetToBeginning();
                tween.PlayForward();
            }
        }

        /// <summary>
        /// 每次執行進這段  都是一個新一圈
        /// </summary>
        void NextRoundBulletins()
        {
            // _playCount counts the rounds already built. A bulletin is queued while its repeat
            // count exceeds that number and it has not expired. Example: repeat count 2 is queued
            // in rounds 0 and 1 and skipped from round 2 on. The counter rises even when nothing
            // was queued.
            foreach (var item in listBulletin)
            {
                if (TimeCounter.getServerTimeLeft(item.Value._endtime) < 0)// 判斷這個跑馬是否過期
                    continue;

                if (item.Value._repeatcount <= _playCount)// 判斷這個跑馬已達到應播放次數
                    continue;

                queueBulletin.Enqueue(item.Value._msg);
            }

            _playCount++;
        }
    }
    /// <summary>
    /// 聊天室按鈕
    /// </summary>
    private class UIChatRoomBtn : WndBase
    {
        GameObject _showObj;
        public UIChatRoomBtn(ProcBase proc)
            : base(proc)
        {
            _anchor = UIAnchor.Side.Left;
            _prefabName = "UIChatRoomBtn";
            _pixelPerfect = false;
        }
        /// <summary>
        /// The tip badge starts hidden; ShowTip turns it on when a chat reply reports a positive
        /// count.
        /// </summary>
        protected override void V_Create()
        {
            _showObj = _panelTransform.Find("Dynamic/BTN/Show").gameObject;
            _showObj.SetActive(false);
        }

        protected override void V_postVisible(bool bVisible)
        {

        }

        protected override void V_ProcessLabel()
        {
            SetUILabel("Dynamic/BTN/Show/Label", TableManager.GetString(1066));
        }
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            const bool EVENT_PASS = true;
            while (true)
            {
                if (e.eventType == NguiEventType.onClick
                    && ReferenceEquals(e.fromGameObj, _panelGameObj))
                {
                    (_proc as ProcHome).showChatRoom(true);
                    break;
                }

                return !EVENT_PASS;
            }

            return EVENT_PASS;
        }

        /// <summary>
        /// Only the tip badge changes; the button's visibility is left as it is.
        /// </summary>
        public void ShowTip(bool bVisible)
        {
            _showObj.SetActive(bVisible);
        }

        /// <summary>
        /// Toggles the panel GameObject directly, apart from the WndBase visible flag;
        /// SettingChatRoomBtnIsHide sets both together.
        /// </summary>
        public void SetVisible(bool visible)
        {
            _panelGameObj.SetActive(visible);
        }
    }
    /// <summary>
    /// 大量金錢按鈕
    /// </summary>
    private class UICrazyMoneyBtn : WndBase
    {
        private GameObject _showObj;
        private GameObject _newObj;
        public UICrazyMoneyBtn(ProcBase proc)
            : base(proc)
        {
            _anchor = UIAnchor.Side.Top;
            _prefabName = "UICrazymoneyBtn";
            _pixelPerfect = false;
        }
        /// <summary>
        /// Both badges start hidden until checkShow runs on the next show.
        /// </summary>
        protected override void V_Create()
        {
            _newObj = _panelTransform.Find("Static/CrazymoneyBtn/ShowNEW").gameObject;
            _showObj = _panelTransform.Find("Static/CrazymoneyBtn/Show").gameObject;
            _newObj.SetActive(false);
            _showObj.SetActive(false);
        }
        protected override void V_ProcessLabel()
        {
            SetUILabel("Static/CrazymoneyBtn/Label", TableManager.GetString(195));
        }
        /// <summary>
        /// The badges are recomputed each time the button becomes visible.
        /// </summary>
        protected override void V_postVisible(bool isVisible)
        {
            if (isVisible)
                checkShow();
        }
        /// <summary>
        /// A root click requests the purchase activity with an empty JsonData and shows the waiting
        /// mark. ProcHome opens the Gift process when ON_PURCHASE_ACTIVITY_REPLY arrives and passes
        /// whatever openGiftPage currently holds.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            const bool igonre = true;
            while (true)
            {
                if (e.eventType == NguiEventType.onClick
                    && ReferenceEquals(e.fromGameObj, _panelGameObj))
                {
                    JsonData data = new JsonData();
                    MainBaseBehaviour.netMgr.sendData(eNetCmd.NC_GET_PURCHASE_ACTIVITY, data);
                    MainBaseBehaviour.procMgr.showWaiting(true);
                    break;
                }

                return !igonre;
            }

            return igonre;
        }
        /// <summary>
        /// Stores the current activityID as text under crazyMoneyActivityID, and only when it
        /// differs from what is stored. checkIsNewMoneyActivity then returns false until the server
        /// reports another ID. ProcHome calls this when a purchase-activity reply opens the gift
        /// page.
        /// </summary>
        public void setMoneyActivity()
        {
            if (!checkIsNewMoneyActivity())
                return;

            PlayerPrefs.SetString("crazyMoneyActivityID", PlayerData.instance.activityID.ToString());
        }

        /// <summary>
        /// Compares the stored string with the current activityID as text. With exist true, a
        /// non-positive ID counts as not new. Example: stored 5 and current 6 gives true; stored 6
        /// and current 6 gives false. The two LogWarning calls print both values on every call.
        /// </summary>
        public bool checkIsNewMoneyActivity(bool exist = false)
        {
            Debug.LogWarning("PlayerPrefs.GetString(crazyMoneyActivityID) = " + PlayerPrefs.GetString("crazyMoneyActivityID", string.Empty));
            Debug.LogWarning("PlayerData.instance.activityID.ToString() = " + PlayerData.instance.activityID.ToString());
            if (exist)
            {
                if (PlayerData.instance.activityID <= 0)
                    return false;
            }
            return PlayerPrefs.GetString("crazyMoneyActivityID", string.Empty) != PlayerData.instance.activityID.ToString();
        }

        /// <summary>
        /// The NEW badge takes precedence: when the activity is new it is shown, the other badge is
        /// hidden and the method returns. Otherwise the NEW badge is hidden, and the other badge
        /// shows if some entry of PointBonusTable row 17 has a level in Params[0] the player has
        /// reached and alreadyGetLvUpGift is false for its ID. Example: entries at levels 10 and
        /// 20, player level 15 and the level-10 gift unclaimed show the badge.
        /// </summary>
        public void checkShow()
        {
            if (!visible)
                return;

            bool isShow = false;
            if (checkIsNewMoneyActivity(true))
            {
                _newObj.SetActive(!isShow);
                _showObj.SetActive(isShow);
                return;
            }
            _newObj.SetActive(isShow);

            // 檢查是否有可領取的 升級禮
            PointBonusRow pbRow = TableManager.GetItem<PointBonusTable, PointBonusRow>(17);
            if (pbRow != null && pbRow.pointBonusList.Count > 0)
            {
                foreach (ArgumentData item in pbRow.pointBonusList)
                {
                    if (PlayerData.instance.level < (int)item.Params[0]) continue;

                    if (PlayerData.instance.alreadyGetLvUpGift(item.ID) == false)
                    {
                        isShow = true;
                        break;
                    }
                }
            }

            _showObj.SetActive(isShow);
        }
    }
    /// <summary>
    /// 每日任務介面
    /// </summary>
    private class UIDailyQuest : WndBase
    {
        /// <summary>
        /// Cached cast of the owning proc, used to close this popup through
        /// ProcHome.showDailyQuest.
        /// </summary>
        private ProcHome _procHome;

        private GameObject _bgObj;
        private GameObject _closeBtnObj;
        private GameObject _allClearObj;

        private TweenScale _tween;
        private TweenScale _svTween;

        private EldaTor.ScrollUI _scroll;

        public UIDailyQuest(ProcBase proc)
            : base(proc)
        {
            _prefabName = "UIEverydayQuest";
            _pixelPerfect = false;
            _procHome = proc as ProcHome;
        }
        /// <summary>
        /// Only caches objects and builds the ScrollUI; the list is filled each time the popup is
        /// shown.
        /// </summary>
        protected override void V_Create()
        {
            _bgObj = _panelTransform.Find("MainFrame/BGSprite_black").gameObject;
            _closeBtnObj = _panelTransform.Find("MainFrame/CloseBtn").gameObject;
            _allClearObj = _panelTransform.Find("MainFrame/Label_AllClear").gameObject;

            _tween = _panelTransform.Find("MainFrame").GetComponent<TweenScale>();
            _svTween = _panelTransform.Find("SV").GetComponent<TweenScale>();

            GameObject itemTemp = _panelTransform.Find("SV").gameObject;
            // The grid sorts its cells alphabetically.
            _scroll = new EldaTor.ScrollUI(itemTemp, "Item_EverydayQuest");
            _scroll.sorting = UIGrid.Sorting.Alphabetic;
        }
        protected override void V_ProcessLabel()
        {
            SetUILabel("MainFrame/Label_title", TableManager.GetString(1064));
            SetUILabel("MainFrame/Label_Help", TableManager.GetString(1133));
            SetUILabel("MainFrame/Label_AllClear", TableManager.GetString(188));
        }
        /// <summary>
        /// Showing replays both scale tweens from the start and rebuilds the list, so it reflects
        /// the current mission state each time. Hiding asks UITutorialMgr, when present, to recheck
        /// its tutorial script.
        /// </summary>
        protected override void V_postVisible(bool isVisible)
        {
            if (isVisible)
            {
                _tween.ResetToBeginning();
                _tween.PlayForward();

                _svTween.ResetToBeginning();
                _svTween.PlayForward();

                updateList();
            }
            else
            {
                if (UITutorialMgr.Instance != null) { UITutorialMgr.Instance.CheckUITutorialScript(); }
            }
        }
        /// <summary>
        /// Clicks are handled three ways. Close hides the popup through ProcHome. A click on a cell
        /// itself claims its reward. It does nothing unless the mission exists and canComplete is
        /// true. A DAILY_EP mission is refused with message 1040 when ep already reaches param1 of
        /// FormulaTable row 401. Otherwise GET_DAILY_MISSION is sent and the waiting mark shown,
        /// and the reply reaches getDailyMission. A click on the cell's Button jumps to the
        /// mission's activity and closes the popup. A press on the background hides it.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            const bool igonre = true;
            while (true)
            {
                if (e.eventType == NguiEventType.onClick)
                {
                    if (e.fromGameObj.Equals(_closeBtnObj))
                    {
                        _procHome.showDailyQuest(false);
                        break;
                    }

                    GameObject obj = null;

                    foreach (int iKey in _scroll.getAllKey())
                    {
                        obj = _scroll.getItem(iKey);
                        if (e.fromGameObj.Equals(obj))
                        {
                            DailyMission daily = PlayerData.instance.dailyMissionMgr.getDailyMission(iKey);
                            if (daily == null)
                            {
                                return igonre;
                            }

                            if (!daily.canComplete)
                            {
                                return igonre;
                            }

                            switch ((DailyMissionType)daily.type)
                            {
                                case DailyMissionType.DAILY_EP:
                                    {
                                        FormulaRow rowdd = TableManager.GetItem<FormulaTable, FormulaRow>(401);
                                        if (rowdd == null)
                                        {
                                            break;
                                        }
                                        if (PlayerData.instance.ep >= rowdd.param1)
                                        {
                                            MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(1040));
                                            return igonre;
                                        }
                                    }
                                    break;
                            }

                            NetRequest.instance.requestCommand((ushort)CommandType.GET_DAILY_MISSION, iKey);
                            MainBaseBehaviour.procMgr.showWaiting(true);

                            return igonre;
                        }

                        // Checked only after the cell itself failed to match, so the cell and its
                        // Button child are told apart within each iteration.
                        GameObject btn = obj.transform.Find("Button").gameObject;
                        if (e.fromGameObj.Equals(btn))
                        {
                            DailyMissionRow row = TableManager.GetItem<DailyMissionTable, DailyMissionRow>((uint)iKey);
                            if (row == null)
                            {
                                return igonre;
                            }

                            switch ((DailyMissionType)row.type)
                            {
                                case DailyMissionType.PASS_COUNT:
                                    MainBaseBehaviour.procMgr.switchToProc(eProcID.Zone);
                                    break;

                                case DailyMissionType.ACTIVITY_PASS_COUNT:
                                    MainBaseBehaviour.procMgr.switchToProc(eProcID.Zone, new System.Collections.ArrayList() { 1 });
                                    break;

                                case DailyMissionType.LOTTERY_COUNT:
                                    MainBaseBehaviour.procMgr.switchToProc(eProcID.HeroDoor);
                                    break;

                                case DailyMissionType.VIP:
                                    MainBaseBehaviour.procMgr.showMallGold(true);
                                    break;

                                case DailyMissionType.DAILY_EP:
                                    break;

                                case DailyMissionType.CARD_LEVEL_UP_COUNT:
                                case DailyMissionType.CARD_INLAY_COUNT:
                                    MainBaseBehaviour.procMgr.switchToProc(eProcID.HeroListAll);
                                    break;

                                case DailyMissionType.EXCHANGE_COUNT:
                                    // Chips are exchanged in the bag; 57344 is its chip filter.
                                    MainBaseBehaviour.procMgr.switchToProc(eProcID.BagItem, new System.Collections.ArrayList() { 57344 });
                                    break;

                                case DailyMissionType.PVP_COUNT:
                                case DailyMissionType.PVP_WIN_COUNT:
                                    MainBaseBehaviour.procMgr.switchToProc(eProcID.PVP);
                                    break;

                                case DailyMissionType.BOSS_COUNT:
                                case DailyMissionType.BOSS_WIN_COUNT:
                                    // BOSS is given this process's ID as its argument.
                                    MainBaseBehaviour.procMgr.switchToProc(eProcID.BOSS, new ArrayList() { _proc.procID });
                                    break;

                                case DailyMissionType.GIFT_COUNT:
                                    MainBaseBehaviour.procMgr.switchToProc(eProcID.Friend);
                                    break;

                                case DailyMissionType.DUNGEON_PASS_COUNT:
                                    MainBaseBehaviour.procMgr.switchToProc(eProcID.Zone, new System.Collections.ArrayList() { 3 });
                                    break;

                                case DailyMissionType.BUY_MONEY_COUNT:
                                    MainBaseBehaviour.procMgr.showAddmoneyWnd(true);
                                    break;

                                case DailyMissionType.ARENA_COUNT:
                                    MainBaseBehaviour.procMgr.switchToProc(eProcID.Arena);
                                    break;

                                default:
                                    break;
                            }
                            _procHome.showDailyQuest(false);
                            break;
                        }
                    }
                }
                else if (e.eventType == NguiEventType.onPress
                    && e.fromGameObj.Equals(_bgObj))
                {
                    visible = false;
                    break;
                }

                return !igonre;
            }

            return igonre;
        }

        /// <summary>
        /// 領取小隊任務
        /// </summary>
        /// <param name="dailyMissionID">列表上的key</param>
        public void getDailyMission(int dailyMissionID)
        {
            // The cell is removed before the reward lookup, so it disappears even when the table
            // row is missing. Rewards that pass checkItemCanReceive are gathered, their counts
            // summed per item type1 and each total checked with itemMgr.IsFull. Any full type sets
            // the flag passed to showRewardWnd. Example: two rewards of the same type with counts
            // 5 and 3 are checked once, as 8.
            removeItem(dailyMissionID);
            DailyMissionRow row = TableManager.GetItem<DailyMissionTable, DailyMissionRow>((uint)dailyMissionID);
            if (row != null)
            {
                List<int> listRewardID = new List<int>();
                List<int> listRewardCount = new List<int>();

                if (checkItemCanReceive(row.item1, row.count1))
                {
                    listRewardID.Add(row.item1);
                    listRewardCount.Add(row.count1);
                }

                if (checkItemCanReceive(row.item2, row.count2))
                {
                    listRewardID.Add(row.item2);
                    listRewardCount.Add(row.count2);
                }

                if (checkItemCanReceive(row.item3, row.count3))
                {
                    listRewardID.Add(row.item3);
                    listRewardCount.Add(row.count3);
                }

                Dictionary<int, int> dic = new Dictionary<int, int>();
                int type = 0;
                int count = listRewardID.Count;
                for (int i = 0; i < count; i++)
                {
                    // This ItemTable lookup finds a row here because checkItemCanReceive already
                    // required the item row to exist before the ID was added.
                    type = TableManager.GetItem<ItemTable, ItemRow>((uint)listRewardID[i]).type1;
                    if (dic.ContainsKey(type))
                    {
                        dic[type] += listRewardCount[i];
                    }
                    else
                    {
                        dic.Add(type, listRewardCount[i]);
                    }
                }
                bool isFull = false;
                foreach (var item in dic)
                {
                    isFull |= PlayerData.instance.itemMgr.IsFull(item.Key, item.Value);
                }
                MainBaseBehaviour.procMgr.showRewardWnd(listRewardID.ToArray(), listRewardCount.ToArray(), isFull);
            }
        }

        /// <summary>
        /// 列表中移除指定的item
        /// </summary>
        /// <param name="key">列表上的key</param>
        private void removeItem(int key)
        {
            GameObject removedItem = _scroll.getItem(key);
            if (removedItem == null)
                return;

            _scroll.removeItem(removedItem, key);
            _scroll.reposition();
        }

        /// <summary>
        /// 刷新列表
        /// </summary>
        public void updateList()
        {
            // Rebuilds from scratch. It first gathers the param1 mission IDs of the TEAM_ACTIVITY
            // activities, then keeps table rows that are enabled and no higher than the player's
            // level. A row with no mission record is shown unless it is type 5 and outside the
            // team list. A received mission is dropped. A type-5 mission is dropped once the
            // window after daily.param has passed or when it is outside the team list. The kept
            // IDs are sorted and each gets a cell; an empty result shows the all-clear label.
            _scroll.removeAll();

            DailyMissionTable table = TableManager.GetTable<DailyMissionTable>();
            if (table == null)
            {
                return;
            }

            List<int> listTeamMission = new List<int>();
            List<Activity> activityList = PlayerData.instance.activityMgr.getActivityListByType((int)ActivityType.TEAM_ACTIVITY);
            ActivityRow activityRow = null;
            foreach (Activity item in activityList)
            {
                activityRow = TableManager.GetItem<ActivityTable, ActivityRow>((uint)item.ID);
                if (activityRow == null) continue;

                if (activityRow.param1 > 0)
                {
                    listTeamMission.Add(activityRow.param1);
                }
            }

            List<int> listComplete = new List<int>();

            DailyMission daily = null;
            DailyMissionRow row = null;
            foreach (uint iKey in table.GetAllID())
            {
                row = table.GetItem(iKey);

                if (PlayerData.instance.level < row.level) continue;

                if (row.enable == 0) continue;

                daily = PlayerData.instance.dailyMissionMgr.getDailyMission((int)iKey);

                if (daily == null)
                {
                    if (row.type == 5 && !listTeamMission.Contains((int)iKey)) continue;

                    listComplete.Add((int)iKey);
                    continue;
                }

                if (daily.received)
                {
                    continue;
                }

                // 小隊任務
                if (row.type == 5)
                {
                    // 限時2小時活動
                    if (TimeCounter.getServerTimeLeft(daily.param + 7200) <= 0)
                    {
                        continue;
                    }

                    if (!listTeamMission.Contains((int)iKey))
                    {
                        continue;
                    }
                }

                listComplete.Add((int)iKey);
            }

            listComplete.Sort(sort);

            GameObject itemObj = null;
            int count = listComplete.Count;
            for (int i = 0; i < count; i++)
            {
                row = table.GetItem((uint)listComplete[i]);
                itemObj = _scroll.addItemWithKey(listComplete[i], false);
                setup(listComplete[i], itemObj, row);
            }

            if (count <= 0)
            {
                _allClearObj.SetActive(true);
            }
            else
            {
                _allClearObj.SetActive(false);
            }
            _scroll.reposition();
        }

        /// <summary>
        /// Completable missions come first, and within each group IDs ascend. Example: 7
        /// completable and 3 not gives 7 before 3; 3 and 7 both not completable gives 3 before 7.
        /// </summary>
        private int sort(int former, int latter)
        {
            bool formerHaveFinish = canComplete(former);
            bool latterHaveFinish = canComplete(latter);

            if ((formerHaveFinish && latterHaveFinish) || ((!formerHaveFinish) && (!latterHaveFinish)))
            {
                if (former > latter)
                {
                    return 1;
                }
                else if (former < latter)
                {
                    return -1;
                }
                return 0;
            }
            else if (formerHaveFinish && (!latterHaveFinish))
            {
                return -1;
            }
            else if (latterHaveFinish && (!formerHaveFinish))
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// 是否可以完成此每日任務
        /// </summary>
        /// <param name="missionID"></param>
        private bool canComplete(int missionID)
        {
            // A mission counts as completable only with a table row and a record that has not been
            // received; that is the grouping sort uses.
            DailyMissionRow row = TableManager.GetItem<DailyMissionTable, DailyMissionRow>((uint)missionID);
            if (row == null)
            {
                return false;
            }

            DailyMission daily = PlayerData.instance.dailyMissionMgr.getDailyMission(missionID);
            if (daily == null)
            {
                return false;
            }

            if (daily.received)
            {
                return false;
            }

            return daily.canComplete;
        }

        /// <summary>
        /// Fills one cell: the ID label (only in Develop mode), icon, name, description and up to
        /// three reward slots. The status depends on row.type. Type 4 shows hint 9265 and the
        /// Button unless the mission can complete, which shows the get mark instead. Type 5 never
        /// shows the Button and shows hint 9266 unless completable. Other types show progress with
        /// the count capped at param, so count 12 of 10 shows 10/10; no record shows 0/param.
        /// </summary>
        private void setup(int ID, GameObject obj, DailyMissionRow row)
        {
            if (row == null)
                return;

            Transform transform = obj.transform;

            obj.SetActive(true);

            UILabel lUid = transform.Find("Label_UID").GetComponent<UILabel>();
            if (gDefines.GameMode == gDefines.eGameMode.Develop)
            {
                lUid.text = ID.ToString();
            }
            else
            {
                lUid.text = string.Empty;
            }

            UISprite iconSprite = transform.Find("Sprite_Icon").GetComponent<UISprite>();
            iconSprite.spriteName = row.iconID;

            UILabel itemName = transform.Find("Label_itemName").GetComponent<UILabel>();
            itemName.text = TableManager.getDailyMissionName((uint)ID);

            UILabel itemHelp = transform.Find("Label_itemHelp").GetComponent<UILabel>();
            itemHelp.text = TableManager.getDailyMissionDescription((uint)ID);

            GameObject itemIconObj = transform.Find("Reward_1").gameObject;
            if (itemIconObj != null)
            {
                UITexture itemIcon = transform.Find("Reward_1/Texture").GetComponent<UITexture>();
                UILabel itemLabel = transform.Find("Reward_1/Label").GetComponent<UILabel>();
                setupItem(row.item1, row.count1, itemIconObj, itemIcon, itemLabel);
            }

            itemIconObj = transform.Find("Reward_2").gameObject;
            if (itemIconObj != null)
            {
                UITexture itemIcon = transform.Find("Reward_2/Texture").GetComponent<UITexture>();
                UILabel itemLabel = transform.Find("Reward_2/Label").GetComponent<UILabel>();
                setupItem(row.item2, row.count2, itemIconObj, itemIcon, itemLabel);
            }

            itemIconObj = transform.Find("Reward_3").gameObject;
            if (itemIconObj != null)
            {
                UITexture itemIcon = transform.Find("Reward_3/Texture").GetComponent<UITexture>();
                UILabel itemLabel = transform.Find("Reward_3/Label").GetComponent<UILabel>();
                setupItem(row.item3, row.count3, itemIconObj, itemIcon, itemLabel);
            }

            GameObject getSprite = transform.Find("Sprite_get").gameObject;
            GameObject go_Button = transform.Find("Button").gameObject;
            go_Button.transform.Find("Label").GetComponent<UILabel>().text = TableManager.GetString(1175);
            DailyMission daily = PlayerData.instance.dailyMissionMgr.getDailyMission(ID);
            UILabel itemHint = transform.Find("Label_itemshow").GetComponent<UILabel>();
            if (row.type == 4)
            {
                if (daily == null)
                {
                    itemHint.text = TableManager.GetString(9265);
                    getSprite.SetActive(false);
                    go_Button.SetActive(true);
                }
                else if (daily.canComplete)
                {
                    itemHint.text = string.Empty;
                    getSprite.SetActive(true);
                    go_Button.SetActive(false);
                }
                else
                {
                    itemHint.text = TableManager.GetString(9265);
                    getSprite.SetActive(false);
                    go_Button.SetActive(true);
                }
            }
            // 小隊任務
            else if (row.type == 5)
            {
                getSprite.SetActive(false);
                go_Button.SetActive(false);
                if (daily == null)
                {
                    itemHint.text = TableManager.GetString(9266);
                    getSprite.SetActive(false);
                }
                else if (daily.canComplete)
                {
                    itemHint.text = string.Empty;
                    getSprite.SetActive(true);
                }
                else
                {
                    itemHint.text = TableManager.GetString(9266);
                    getSprite.SetActive(false);
                }
            }
            else if (daily == null)
            {
                itemHint.text = string.Format("0/{0}", row.param);
                getSprite.SetActive(false);
                go_Button.SetActive(true);
            }
            else
            {
                itemHint.text = string.Format("{0}/{1}", ((daily.count < row.param) ? daily.count : row.param), row.param);
                if (daily.canComplete)
                {
                    getSprite.SetActive(true);
                    go_Button.SetActive(false);
                }
                else
                {
                    getSprite.SetActive(false);
                    go_Button.SetActive(true);
                }
            }
        }

        /// <summary>
        /// A reward slot is shown only when checkItemCanReceive accepts its item and count;
        /// otherwise the slot is hidden. The while block runs once and only picks between these two
        /// outcomes.
        /// </summary>
        private void setupItem(int itemID, int itemCnt, GameObject itemIconObj, UITexture itemIcon, UILabel itemLabel)
        {
            if (itemIconObj == null)
            {
                return;
            }

            bool isSuccess = false;
            while (true)
            {
                if (!checkItemCanReceive(itemID, itemCnt))
                {
                    break;
                }

                itemIconObj.SetActive(true);
                IconLoader.Instance.loadIcon(TableManager.getItemIcon((uint)itemID), itemIcon);
                itemLabel.text = string.Format("x{0}", itemCnt);

                isSuccess = true;
                break;
            }
            if (!isSuccess)
            {
                itemIconObj.SetActive(false);
            }
        }
        /// <summary>
        /// 判斷獎勵於客戶端是否有效  同行會有異動才有效
        /// </summary>
        private bool checkItemCanReceive(int itemID, int itemCnt)
        {
            // Rejects a non-positive ID or count, an unknown item, and a guild donation item while
            // the player has no guild ID. setupItem and getDailyMission both use it, so the slots
            // shown and the reward window list agree.
            if (itemID <= 0 || itemCnt <= 0)
                return false;
            ItemRow row = TableManager.GetItem<ItemTable, ItemRow>((uint)itemID);
            if (row == null)
                return false;

            if (row.type1 == (int)ItemDetailType.GUILD_DONATION)
            {
                if (string.IsNullOrEmpty(PlayerData.instance.guildMgr.guildID))
                    return false;
            }

            return true;
        }
    }
    /// <summary>
    /// 每日任務按鈕
    /// </summary>
    private class UIDailyQuestBtn : WndBase
    {
        private ProcHome _procHome;
        private GameObject _showObj;
        private TweenRotation _tween;
        public UIDailyQuestBtn(ProcBase proc)
            : base(proc)
        {
            _anchor = UIAnchor.Side.Top;
            _prefabName = "UIDailyQuestBtn";
            _pixelPerfect = false;
            _procHome = proc as ProcHome;
        }
        protected override void V_Create()
        {
            _showObj = _panelTransform.Find("Static/DailyQuest/Show").gameObject;
            _showObj.SetActive(false);
            _tween = _panelTransform.Find("Dynamic/Background").GetComponent<TweenRotation>();
        }
        protected override void V_ProcessLabel()
        {
            SetUILabel("Static/DailyQuest/Label", TableManager.GetString(1064));
        }
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            const bool EVENT_PASS = true;
            while (true)
            {
                if (e.eventType == NguiEventType.onClick
                    && ReferenceEquals(e.fromGameObj, _panelGameObj))
                {
                    _procHome.showDailyQuest(true);
                    break;
                }

                return !EVENT_PASS;
            }

            return EVENT_PASS;
        }

        /// <summary>
        /// Badge and tween follow haveAnyCompleteMission. ProcHome refreshes them in V_Create_End
        /// and on daily mission list and update replies.
        /// </summary>
        public void updateCompleteStatus()
        {
            bool finish = PlayerData.instance.dailyMissionMgr.haveAnyCompleteMission();
            if (finish)
            {
                _showObj.SetActive(true);
                _tween.enabled = true;
            }
            else
            {
                _showObj.SetActive(false);
                _tween.enabled = false;
            }
        }
    }
    /// <summary>
    /// 輪播介面
    /// </summary>
    private class UIHomeBanner : WndBase
    {
        public UIHomeBanner(ProcBase proc)
            : base(proc)
        {
            _anchor = UIAnchor.Side.Center;
            _prefabName = "UIHomebanner";
        }
        protected override void V_Create()
        {
        }
        protected override void V_ProcessLabel()
        {

        }
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            return false;
        }
    }
    /// <summary>
    /// 功能按鈕們
    /// </summary>
    private class UIHomeBtn : WndBase
    {
        private GameObject _exploreBtn;//探索
        private GameObject _warBtn; // 戰鬥
        private GameObject _strengthBtn; // 強化
        private GameObject _lotteryBtn;//抽抽樂
        private GameObject _friendBtn;//朋友
        private GameObject _mallBtn;//商城
        private GameObject _warShowObj;

        public UIHomeBtn(ProcBase proc)
            : base(proc)
        {
            _pixelPerfect = false;
            _anchor = UIAnchor.Side.Bottom;
            _prefabName = "UIHomeBtn";
        }
        /// <summary>
        /// The badges are refreshed right after the buttons are found, before any network reply
        /// arrives.
        /// </summary>
        protected override void V_Create()
        {
            _exploreBtn = _panelTransform.Find("Static/ExploreBtn").gameObject;
            _warBtn = _panelTransform.Find("Static/PVPBtn").gameObject;
            _strengthBtn = _panelTransform.Find("Static/StrengthBtn").gameObject;
            _lotteryBtn = _panelTransform.Find("Static/CapsuleToyBtn").gameObject;
            _friendBtn = _panelTransform.Find("Static/FriendBtn").gameObject;
            _mallBtn = _panelTransform.Find("Static/ShopBtn").gameObject;
            _warShowObj = _panelTransform.Find("Static/PVPBtn/Show").gameObject;

            updateLotteryCount();
            updateInviteCount();
            updateWarBonus();
            updateSecretShopRefresh();
        }
        protected override void V_ProcessLabel()
        {
            // The explore label uses string 1022 while subZoneMgr.currSubZone is non-zero and 1005
            // otherwise.
            if (PlayerData.instance.subZoneMgr.currSubZone != 0)//巢穴_國際化兩行
                SetUILabel("Static/ExploreBtn/Label", TableManager.GetString(1022));
            else
                SetUILabel("Static/ExploreBtn/Label", TableManager.GetString(1005));
            SetUILabel("Static/PVPBtn/Label", TableManager.GetString(1006));
            SetUILabel("Static/StrengthBtn/Label", TableManager.GetString(1007));
            SetUILabel("Static/CapsuleToyBtn/Label", TableManager.GetString(1008));
            SetUILabel("Static/FriendBtn/Label", TableManager.GetString(1012));
            SetUILabel("Static/ShopBtn/Label", TableManager.GetString(1009));
        }
        /// <summary>
        /// Returns true for every event, matched or not. The war button does not switch process; it
        /// asks the Shortcut process, got through GetRegularProcCalss, to open its war panel.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            const bool EVENT_PASS = true;
            if (e.eventType == NguiEventType.onClick)
            {
                if (e.fromGameObj.Equals(_exploreBtn))
                {
                    MainBaseBehaviour.procMgr.switchToProc(eProcID.Zone);
                }
                else if (e.fromGameObj.Equals(_warBtn))
                {
                    ProcShotcut prop = MainBaseBehaviour.procMgr.GetRegularProcCalss<ProcShotcut>(eProcID.Shortcut);
                    prop.setWarPanel(true);
                }
                else if (e.fromGameObj.Equals(_strengthBtn))
                {
                    MainBaseBehaviour.procMgr.switchToProc(eProcID.TrainMain);
                }
                else if (e.fromGameObj.Equals(_lotteryBtn))
                {
                    MainBaseBehaviour.procMgr.switchToProc(eProcID.HeroDoor);
                }
                else if (e.fromGameObj.Equals(_friendBtn))
                {
                    MainBaseBehaviour.procMgr.switchToProc(eProcID.Friend);
                }
                else if (e.fromGameObj.Equals(_mallBtn))
                {
                    MainBaseBehaviour.procMgr.switchToProc(eProcID.SecretShop);
                }
            }

            return EVENT_PASS;
        }

        /// <summary>
        /// The war badge shows when either the PVP or the BOSS ranking has a bonus, that is,
        /// getRankingBonus returns non-null.
        /// </summary>
        public void updateWarBonus()
        {
            if ((PlayerData.instance.rankingMgr.getRankingBonus((int)RankingType.PVP_POINT) != null) ||
                (PlayerData.instance.rankingMgr.getRankingBonus((int)RankingType.BOSS_POINT) != null))
                _warShowObj.SetActive(true);
            else
                _warShowObj.SetActive(false);
        }

        /// <summary>
        /// Keeps the background at Screen.width minus 100; a 1280-wide screen gives 1180.
        /// </summary>
        public override void Wnd_onWindowSizeChange()
        {
            UIWidget tBg = _panelTransform.Find("Static/Texture_bg").GetComponent<UIWidget>();
            if (tBg != null)
            {
                tBg.width = Screen.width - 100;
            }
        }
        /// <summary>
        /// The capsule badge shows while the free lottery count is above zero; it is refreshed on
        /// lottery and item replies.
        /// </summary>
        public void updateLotteryCount()
        {
            int count = PlayerData.instance.lotteryMgr.getFreeCount();
            if (count <= 0)
            {
                _panelTransform.Find("Static/CapsuleToyBtn/Show").gameObject.SetActive(false);
            }
            else
            {
                _panelTransform.Find("Static/CapsuleToyBtn/Show").gameObject.SetActive(true);
            }
        }
        /// <summary>
        /// The friend badge shows while the invite count is above zero; it is refreshed on
        /// invite-count replies.
        /// </summary>
        public void updateInviteCount()
        {
            int i = PlayerData.instance.inviteMgr.GetInviteCount();
            if (i <= 0)
            {
                _panelTransform.Find("Static/FriendBtn/Show").gameObject.SetActive(false);
            }
            else
            {
                _panelTransform.Find("Static/FriendBtn/Show").gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// The shop badge mirrors mallMgr.NewList and is refreshed on new-shop-list replies.
        /// </summary>
        public void updateSecretShopRefresh()
        {
            _panelTransform.Find("Static/ShopBtn/Show").gameObject.SetActive(PlayerData.instance.mallMgr.NewList);
        }
    }
    /// <summary>
    /// 主頁Banner  左邊那塊  有各種IP
    /// </summary>
    private class UIHomeShow : WndBase
    {
        private GameObject _spriteGB;
        private UISprite _sprite;
        private List<UIAtlas> listAtlas = new List<UIAtlas>();
        public UIHomeShow(ProcBase proc)
            : base(proc)
        {
            _anchor = UIAnchor.Side.Center;
            _prefabName = "UIHomeShow";
            // The atlas list is filled once per window instance, and RandomSprite draws from it.
            UIAtlas ua = Resources.LoadAssetAtPath(BuildAssetStr.AvatarOutPath + "body_1", typeof(UIAtlas)) as UIAtlas;
            if (ua != null)
            {
                listAtlas.Add(ua);
            }
        }
        /// <summary>
        /// _spriteGB and _sprite stay null when the prefab has no hero1 child.
        /// </summary>
        protected override void V_Create()
        {
            Transform tGb = _panelTransform.Find("hero1");
            if (tGb != null)
            {
                _spriteGB = tGb.gameObject;
                _sprite = _spriteGB.GetComponent<UISprite>();
            }
        }
        protected override void V_ProcessLabel()
        {

        }

        /// <summary>
        /// Random.Range with int bounds excludes the upper one, so the index stays within 0 to
        /// Count - 1; with only body_1 loaded, every pick is that atlas.
        /// </summary>
        public void RandomSprite()
        {
            _sprite.atlas = listAtlas[UnityEngine.Random.Range(0, listAtlas.Count)];
        }
    }
    /// <summary>
    /// 邀請碼按鈕
    /// </summary>
    private class UIInviteCodeBtn : WndBase
    {
        public UIInviteCodeBtn(ProcBase proc)
            : base(proc)
        {
            _anchor = UIAnchor.Side.Top;
            _prefabName = "UIInviteCodeBtn";
            _pixelPerfect = false;
        }
        protected override void V_Create()
        {

        }

        protected override void V_ProcessLabel()
        {
            SetUILabel("Static/InviteCode/Label", TableManager.GetString(1065));
        }
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            const bool igonre = true;
            while (true)
            {
                if (e.eventType == NguiEventType.onClick
                    && ReferenceEquals(e.fromGameObj, _panelGameObj))
                {
                    break;
                }

                return !igonre;
            }

            return igonre;
        }
    }
    /// <summary>
    /// 登入連續獎勵介面
    /// </summary>
    private class UILoginCombo : WndBase
    {
        /// <summary>
        /// Wraps one grid cell. It caches the cell's overlay objects and labels and remembers the
        /// bonus and item it was last set up with; the click handler and updateBonus read these.
        /// </summary>
        private class BonusItem
        {
            GameObject _gameObj;

            GameObject _puzzleObj;
            GameObject _starObj;
            GameObject _getObj;
            GameObject _finishObj;
            UITexture _icon;
            UISprite _star;
            UILabel _dayLable;
            UILabel _countLable;
            TweenScale _finishTween;

            int _bonusID;
            int _itemID;
            public BonusItem(GameObject obj)
            {
                _gameObj = obj;
                Transform tTemp = _gameObj.transform;
                _puzzleObj = tTemp.Find("Puzzle").gameObject;
                _starObj = tTemp.Find("Sprite_star").gameObject;
                _getObj = tTemp.Find("get").gameObject;
                _finishObj = tTemp.Find("finish").gameObject;

                _puzzleObj.SetActive(false);
                _starObj.SetActive(false);
                _getObj.SetActive(false);
                _finishObj.SetActive(false);

                _icon = tTemp.Find("Texture_icon").GetComponent<UITexture>();
                _star = _starObj.GetComponent<UISprite>();
                _dayLable = tTemp.Find("Label_dateshow").GetComponent<UILabel>();
                _countLable = tTemp.Find("Label_Count").GetComponent<UILabel>();
                _finishTween = _finishObj.transform.Find("Sprite (photos status_hook)").GetComponent<TweenScale>();
            }

            /// <summary>
            /// Chip-type items show the puzzle overlay, and hero chips also a star sprite named
            /// star plus iStarNumber. Frame and puzzle are tinted with the equip colour for the
            /// item. An item ID missing from ItemTable leaves the overlays and tint as they were.
            /// </summary>
            public void setup(LoginBonusRow row, int dayNum)
            {
                _bonusID = row.id;
                _dayLable.text = dayNum.ToString();
                IconLoader.Instance.loadIcon(TableManager.getItemIcon((uint)row.bonus_id), _icon);
                _countLable.text = "x" + row.bonus_cnt;
                _itemID = row.bonus_id;
                ItemRow item = TableManager.GetItem<ItemTable, ItemRow>((uint)_itemID);
                if (item != null)
                {
                    switch (item.type1)
                    {
                        case ItemType.CHIP_HERO_OMNI:
                        case ItemType.CHIP_EQUIPMENT:
                            _puzzleObj.SetActive(true);
                            _starObj.SetActive(false);
                            break;

                        case ItemType.CHIP_HERO:
                            _puzzleObj.SetActive(true);
                            _starObj.SetActive(true);
                            _star.spriteName = string.Format("star{0}", item.iStarNumber);
                            break;

                        default:
                            _puzzleObj.SetActive(false);
                            _starObj.SetActive(false);
                            break;
                    }

                    Vector4 color = PlayerData.instance.equipMgr.getEquipColorByItemID(_itemID);

                    Transform tTemp = _gameObj.transform;
                    tTemp.Find("Sprite_iconFrame").GetComponent<UISprite>().color = color;
                    tTemp.Find("Puzzle/Sprite (puzzle)").GetComponent<UISprite>().color = color;
                }
            }

            public GameObject getGameObj()
            {
                return _gameObj;
            }

            public int getBonusID()
            {
                return _bonusID;
            }

            public int getItemID()
            {
                return _itemID;
            }

            public void showGet(bool isShow, bool playTween = false)
            {
                if (_getObj != null)
                {
                    _getObj.SetActive(isShow);
                }
            }

            // 有領取獎勵
            public void showFinish(bool isShow, bool playTween = false)
            {
                // The check-mark tween restarts only when showing, so a finished cell animates
                // each time it is marked finished.
                if (_finishObj != null)
                {
                    _finishObj.SetActive(isShow);
                    if (_finishTween != null)
                    {
                        if (isShow)
                        {
                            _finishTween.ResetToBeginning();
                            _finishTween.PlayForward();
                        }
                    }
                }
            }

            // 顯示
            public void show(bool isShow)
            {
                _gameObj.SetActive(isShow);
            }
        }
        /// <summary>
        /// 背景黑洞洞
        /// </summary>
        private GameObject _bgObj;
        /// <summary>
        /// 關閉按鈕
        /// </summary>
        private GameObject _closeBtn;
        /// <summary>
        /// 標題
        /// </summary>
        private UILabel _titleLabel;
        /// <summary>
        /// Banner Icon
        /// </summary>
        private UITexture _texture;
        /// <summary>
        /// 動畫控制元件
        /// </summary>
        private TweenScale _tween;
        /// <summary>
        /// 動畫控制2
        /// </summary>
        private TweenScale _svTween;
        /// <summary>
        /// 物件合集
        /// </summary>
        private Dictionary<int, BonusItem> _items = new Dictionary<int, BonusItem>();
        public UILoginCombo(ProcBase proc)
            : base(proc)
        {
            _anchor = UIAnchor.Side.Center;
            _prefabName = "UILoginReward_day";
            _pixelPerfect = false;
        }
        /// <summary>
        /// Caches frame objects and tweens, then wraps all 31 grid cells up front; the popup fills
        /// them in updateBonusList each time it is shown.
        /// </summary>
        protected override void V_Create()
        {
            _bgObj = _panelTransform.Find("MainFrame/BGSprite_black").gameObject;
            _closeBtn = _panelTransform.Find("MainFrame/CloseBtn").gameObject;
            _titleLabel = _panelTransform.Find("MainFrame/Label_title").GetComponent<UILabel>();
            _texture = _panelTransform.Find("MainFrame/Texture").GetComponent<UITexture>();
            _tween = _panelTransform.Find("MainFrame").GetComponent<TweenScale>();
            _svTween = _panelTransform.Find("SV").GetComponent<TweenScale>();

            GameObject itemObj = null;
            BonusItem item = null;
            // The prefab must hold SV/grid/item_1 through item_31. They are stored under keys 1 to
            // 31, which updateBonusList matches against the cell number in date_v1.
            for (int i = 0; i < 31; i++)
            {
                itemObj = _panelTransform.Find("SV/grid/item_" + (i + 1)).gameObject;
                item = new BonusItem(itemObj);
                _items.Add(i + 1, item);
            }
        }
        protected override void V_ProcessLabel()
        {

        }
        /// <summary>
        /// A click on a cell that is already claimed or not yet claimable explains the reward: item
        /// name as title, and item help plus the cell number through string 38. A claimable cell
        /// sends RECEIVE_LOGIN_BONUS and shows the waiting mark; the reply reaches ProcHome, which
        /// calls updateBonus. Close and a background press hide the popup.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            const bool igonre = true;
            while (true)
            {
                if (e.eventType == NguiEventType.onClick)
                {
                    if (e.fromGameObj.Equals(_closeBtn))
                    {
                        visible = false;
                        break;
                    }

                    int bonusID = 0;
                    foreach (var kv in _items)
                    {
                        if (e.fromGameObj.Equals(kv.Value.getGameObj()))
                        {
                            bonusID = kv.Value.getBonusID();
                            if (PlayerData.instance.loginBonusMgr.inRecord(bonusID))
                            {
                                // 已領取獎勵
                                string iconName = TableManager.getItemName((uint)kv.Value.getItemID());
                                string itemName = TableManager.getItemHelp((uint)kv.Value.getItemID());
                                MainBaseBehaviour.procMgr.showMsgBox(iconName, string.Format(TableManager.GetString(38), itemName, kv.Key));
                                return igonre;
                            }

                            if (!PlayerData.instance.loginBonusMgr.checkHaveBonus(bonusID))
                            {
                                // 沒資格領獎勵
                                string iconName = TableManager.getItemName((uint)kv.Value.getItemID());
                                string itemName = TableManager.getItemHelp((uint)kv.Value.getItemID());
                                MainBaseBehaviour.procMgr.showMsgBox(iconName, string.Format(TableManager.GetString(38), itemName, kv.Key));
                                return igonre;
                            }

                            // 送要領獎勵的ID
                            NetRequest.instance.requestCommand((ushort)CommandType.RECEIVE_LOGIN_BONUS, bonusID);
                            MainBaseBehaviour.procMgr.showWaiting(true);
                            return igonre;
                        }
                    }
                }
                else if (e.eventType == NguiEventType.onPress
                    && e.fromGameObj.Equals(_bgObj))
                {
                    visible = false;
                    break;
                }

                return !igonre;
            }

            return igonre;
        }

        protected override void V_postVisible(bool isVisible)
        {
            if (isVisible)
            {//顯示後執行的地方
                _tween.ResetToBeginning();//設定初始狀態
                _tween.PlayForward();//前進

                _svTween.ResetToBeginning();//設定初始狀態
                _svTween.PlayForward();//前進
                updateBonusList();
            }
        }

        /// <summary>
        /// 更新法陣列表
        /// </summary>
        private void updateBonusList()
        {
            // Each row's date_v1 must look like a#b with b an integer. a is formatted into the
            // title by the first usable row, and b selects cell b (1 to 31). Example: 3#5 puts the
            // bonus in cell 5, whose day label is the bonus's position in the list. The banner
            // takes the icon of the last row that is claimed or claimable.
            List<int> listAllBonus = PlayerData.instance.loginBonusMgr.getComboBonus();//拿回所有法陣

            // 顯示連擊文字
            _titleLabel.text = string.Empty;
            string[] strHave = null;
            string bannerIcon = string.Empty;
            BonusItem bonusItem = null;
            LoginBonusRow row = null;

            int bonusID = 0;
            int count = listAllBonus.Count;
            for (int i = 0; i < count; i++)
            {
                bonusID = listAllBonus[i];
                row = TableManager.GetItem<LoginBonusTable, LoginBonusRow>((uint)bonusID);

                if (row == null)
                {
                    continue;
                }

                if (!row.date_v1.Contains("#"))
                {
                    continue;
                }

                strHave = row.date_v1.Split('#');
                if (strHave.Length <= 1)
                {
                    continue;
                }

                if (!_items.ContainsKey(Convert.ToInt32(strHave[1])))
                {
                    continue;
                }

                if (_titleLabel.text == string.Empty)
                {
                    _titleLabel.text = string.Format(TableManager.GetString(39), strHave[0]);
                }

                bonusItem = _items[Convert.ToInt32(strHave[1])];
                bonusItem.setup(row, (i + 1));
                bonusItem.show(true);

                // 已領取  且取出banner Icon
                if (PlayerData.instance.loginBonusMgr.inRecord(bonusID))
                {
                    bonusItem.showFinish(true, false);
                    bannerIcon = row.icon;
                }
                else
                    bonusItem.showFinish(false, false);

                // 可領取  且取出banner Icon
                if (PlayerData.instance.loginBonusMgr.checkHaveBonus(bonusID))
                {
                    bonusItem.showGet(true, false);
                    bannerIcon = row.icon;
                }
                else
                    bonusItem.showGet(false, false);
            }
            // 設定banner Icon
            IconLoader.Instance.loadIcon(bannerIcon, _texture);


            // 隱藏沒有初始化資訊的物件
            for (int i = count + 1, iMax = 31; i <= iMax; i++)
            {
                // Cells numbered above the bonus count are hidden by number, starting at count +
                // 1.
                bonusItem = _items[i];
                bonusItem.show(false);
            }

            // 法陣
            updateCombo();
        }

        /// <summary>
        /// 更新法陣
        /// 有自己的領取已領獎勵
        /// </summary>
        /// <param name="bonusID"></param>
        public void updateBonus(int bonusID)
        {
            // Finds the cell holding bonusID, marks it finished with the tween, hides its claim
            // mark and recounts the combo. An ID not on any cell changes nothing.
            foreach (var kv in _items)
            {
                if (kv.Value.getBonusID() == bonusID)
                {
                    _items[kv.Key].showFinish(true, true);
                    _items[kv.Key].showGet(false);

                    updateCombo();
                    break;
                }
            }
        }

        /// <summary>
        /// Counts cells whose bonus ID is in the received record and writes the count into string
        /// 40 on the help label.
        /// </summary>
        public void updateCombo()
        {
            int combo = 0;
            foreach (var kv in _items)
            {
                if (PlayerData.instance.loginBonusMgr.inRecord(kv.Value.getBonusID()))
                    combo += 1;
            }

            SetUILabel("MainFrame/Label_Help", string.Format(TableManager.GetString(40), combo));
        }
    }
    /// <summary>
    /// 郵件按鈕
    /// </summary>
    private class UIMailBtn : WndBase
    {
        private GameObject _mailNumObj;
        private TweenRotation _mailTween;

        public UIMailBtn(ProcBase proc)
            : base(proc)
        {
            _anchor = UIAnchor.Side.Top;
            _prefabName = "UIMailBtn";
            _pixelPerfect = false;
        }
        protected override void V_Create()
        {
            _mailNumObj = _panelTransform.Find("Static/MailBtn/Show").gameObject;
            _mailTween = _panelTransform.Find("Dynamic/Background").GetComponent<TweenRotation>();
            updateRewardCount();
        }
        protected override void V_ProcessLabel()
        {
            SetUILabel("Static/MailBtn/Label", TableManager.GetString(1015));
        }
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            const bool igonre = true;
            while (true)
            {
                if (e.eventType == NguiEventType.onClick
                    && ReferenceEquals(e.fromGameObj, _panelGameObj))
                {
                    MainBaseBehaviour.procMgr.switchToProc(eProcID.Mail);
                    break;
                }

                return !igonre;
            }

            return igonre;
        }

        /// <summary>
        /// Badge and tween show when notices, temporary items and gifts add up to more than zero.
        /// ProcHome refreshes them on each notice or temporary list and delete reply.
        /// </summary>
        public void updateRewardCount()
        {
            int count = PlayerData.instance.noticeMgr.GetNoticeCount() + PlayerData.instance.temporaryMgr.GetTemporaryCount() +PlayerData.instance.giftMgr.GetGiftCount();
            if (count == 0)
            {
                _mailNumObj.SetActive(false);
                _mailTween.enabled = false;
            }
            else
            {
                _mailNumObj.SetActive(true);
                _mailTween.enabled = true;
            }
        }
    }
    private class UIPlayerDetail : WndBase
    {
        private GameObject bgObj;
        private GameObject cancelBtnObj;
        private GameObject personalTabObj;
        private GameObject settingTabObj;
        private UIPersonal uiPersonal;
        private UISysSetting uiSysSetting;

        public UIPlayerDetail(ProcBase proc)
            : base(proc)
        {
            _pixelPerfect = false;
            _prefabName = "UISeeMyInfo-t";
        }

        /// <summary>
        /// Both sub-panels are initialised before use. The two data events registered here are
        /// unregistered in V_Destroy with the same handler.
        /// </summary>
        protected override void V_Create()
        {
            bgObj = _panelTransform.Find("Main/BGSprite_black").gameObject;
            cancelBtnObj = _panelTransform.Find("Main/Btn_cancel").gameObject;
            personalTabObj = _panelTransform.Find("Main/Toggle_Personal").gameObject;
            settingTabObj = _panelTransform.Find("Main/Toggle_Setting").gameObject;
            uiPersonal = _panelTransform.Find("Personal").GetComponent<UIPersonal>();
            uiPersonal.Initialize();
            uiSysSetting = _panelTransform.Find("Setting_SV/Setting").GetComponent<UISysSetting>();
            uiSysSetting.Initialize();

            PlayerData.instance.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_NICKNAME, localGameUpdater);
            PlayerData.instance.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_VIP_TIME, localGameUpdater);
        }

        protected override void V_Destroy()
        {
            PlayerData.instance.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_NICKNAME, localGameUpdater);
            PlayerData.instance.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_VIP_TIME, localGameUpdater);
        }

        protected override void V_postVisible(bool bVisible)
        {
            if (bVisible)
            {
                updateAllValue();
            }
        }

        protected override void V_ProcessLabel()
        {
            processLabel();
        }

        /// <summary>
        /// Tab clicks swap which sub-panel shows. Any other click goes to the sub-panel that is
        /// showing and is still reported as not handled. Cancel and a background press hide the
        /// window.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            if (e.eventType == NguiEventType.onClick)
            {
                if (e.fromGameObj.Equals(cancelBtnObj))
                {
                    visible = false;
                    return true;
                }
                else if (e.fromGameObj.Equals(personalTabObj))
                {
                    uiSysSetting.Show(false);
                    uiPersonal.Show(true);
                    return true;
                }
                else if (e.fromGameObj.Equals(settingTabObj))
                {
                    uiSysSetting.Show(true);
                    uiPersonal.Show(false);
                    return true;
                }
                if (uiPersonal.IsShowing)
                    uiPersonal.ProcessInput(e.fromGameObj);
                else if (uiSysSetting.IsShowing)
                    uiSysSetting.ProcessInput(e.fromGameObj);
            }
            else if (e.eventType == NguiEventType.onPress)
            {
                if (e.fromGameObj.Equals(bgObj))
                {
                    visible = false;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Keeps the personal panel's name and VIP time in step with PlayerData while this window
        /// exists.
        /// </summary>
        void localGameUpdater(eGameDataUpdate eventName, System.Collections.ArrayList args)
        {
            switch (eventName)
            {
                case eGameDataUpdate.ON_UPDATE_NICKNAME:
                    setName(PlayerData.instance.nickname);
                    break;

                case eGameDataUpdate.ON_UPDATE_VIP_TIME:
                    setVipTime(PlayerData.instance.vipTime);
                    break;
            }
        }
        public void processLabel()
        {
            SetUILabel("Main/Toggle_Personal/Label", TableManager.GetString(66));
            SetUILabel("Main/Toggle_Setting/Label", TableManager.GetString(67));

            if (uiPersonal != null) uiPersonal.ProcessLanguage();
            if (uiSysSetting != null) uiSysSetting.ProcessLanguage();
        }

        /// <summary>
        /// Pushes nickname, pid, VIP time, team experience and version into the personal panel.
        /// Called on each show and once from ProcHome.V_Create_End.
        /// </summary>
        public void updateAllValue()
        {
            setName(PlayerData.instance.nickname);
            setUID(PlayerData.instance.pid);
            setVipTime(PlayerData.instance.vipTime);
            uiPersonal.UpdateTeamExp();
            uiPersonal.updateVer();
        }

        public void updateSnsBtn()
        {
            uiPersonal.updateSnsBtn();
        }

        public void setName(string name)
        {
            uiPersonal.SetTeamName(name);
        }

        public void setUID(string UID)
        {
            uiPersonal.SetUID(UID);
        }

        public void setVipTime(int time)
        {
            uiPersonal.SetVipTime(time);
        }
    }
    /// <summary>
    /// 玩家命名
    /// </summary>
    private class UIPlayerName : WndBase
    {
        // 暱稱取名
        private GameObject _2BtnObj;
        private GameObject _2OkBtnObj;
        private GameObject _2CanaelBtnObj;
        private GameObject _okBtnObj;
        private GameObject _randBtnObj;
        private UILabel _titleLabel;
        private UIInput _input;
        private string _defInputStr = string.Empty;

        public UIPlayerName(ProcBase proc)
            : base(proc)
        {
            _prefabName = "UIName";
            _anchor = UIAnchor.Side.Center;
            _pixelPerfect = false;
        }
        protected override void V_Create()
        {
            _2BtnObj = _panelTransform.Find("main/2btn").gameObject;
            _2OkBtnObj = _panelTransform.Find("main/2btn/Button_ok").gameObject;
            _2CanaelBtnObj = _panelTransform.Find("main/2btn/Button_cancel").gameObject;
            _okBtnObj = _panelTransform.Find("main/Button_ok").gameObject;
            _randBtnObj = _panelTransform.Find("main/Button_Random").gameObject;

            _titleLabel = _panelTransform.Find("main/Label").GetComponent<UILabel>();
            _input = _panelTransform.Find("main/Input_search").GetComponent<UIInput>();
        }
        protected override void V_Destroy()
        {
        }

        protected override void V_ProcessLabel()
        {
            processLabel();
        }

        /// <summary>
        /// Checks run in order, and the first failure shows a message and keeps the window open:
        /// length weight, unchanged default text, bad-word table, punctuation, then a leading
        /// space. The weight counts a char as 2 when UTF-8 needs more than one byte and 1
        /// otherwise, and must be 1 to 14; two ASCII letters plus two CJK chars weigh 6. A valid
        /// name is sent with requestRename, which also advances the tutorial while its section is
        /// SetTeamName.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            if (e.eventType == NguiEventType.onClick)
            {
                if (e.fromGameObj.Equals(_okBtnObj) || e.fromGameObj.Equals(_2OkBtnObj))
                {
                    int length = 0, wordLength = 0;
                    string currentStr = _input.value;
                    foreach (char ch in currentStr)
                    {
                        length = System.Text.Encoding.UTF8.GetByteCount(ch.ToString());
                        if (length > 1)
                        {
                            wordLength += 2;
                        }
                        else
                            wordLength += length;
                    }

                    if (wordLength > 14 || wordLength <= 0)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(1067));
                        return true;
                    }

                    if (_defInputStr == _input.value)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(1068));
                        return true;
                    }

                    BadWordFilterTable badTable = TableManager.GetTable<BadWordFilterTable>();
                    if (badTable != null && badTable.isBadWord(_input.value))
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(64));
                        return true;
                    }

                    // 需求改了  連 . 或 / 也不行
                    string pattern = @"[~`!@#$%^&*()_+|\\=\-?.>,<';:\]\}\[\{\/]+";
                    // The character class covers the listed punctuation, and the double quote is
                    // tested separately with Contains.
                    if (Regex.IsMatch(_input.value, pattern, RegexOptions.IgnoreCase) || _input.value.Contains("\""))
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(64));
                        return true;
                    }

                    // 開頭不能空白
                    if (_input.value.IndexOf(" ") == 0)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(64));
                        return true;
                    }

                    // In the tutorial the rename request goes out first, then the section is
                    // advanced and the tutorial script rechecked.
                    if (UITutorialMgr.CurTutorialSection == TutorialSection.SetTeamName)
                    {
                        NetRequest.instance.requestRename(_input.value);
                        UITutorialMgr.UpdateToNextSection(TutorialSection.SetTeamName);
                        UITutorialMgr.Instance.CheckUITutorialScript();
                    }
                    else
                        NetRequest.instance.requestRename(_input.value);
                    visible = false;
                    return true;
                }
                else if (e.fromGameObj.Equals(_2CanaelBtnObj))
                {
                    // Cancel hides the window but still returns false.
                    visible = false;
                }
                else if (e.fromGameObj.Equals(_randBtnObj))
                {
                    _input.value = randomStr();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds a name from one random entry of AutoName1 and one of AutoName2, plus one of
        /// AutoName3 when UnityEngine.Random.value is at least 0.5. An empty table adds nothing.
        /// rand.Next(0, length) excludes length, so each index stays in range.
        /// </summary>
        private string randomStr()
        {
            string sName1 = string.Empty;
            string sName2 = string.Empty;
            string sName3 = string.Empty;

            int index = -1;
            System.Random rand = new System.Random();
            AutoName1Table autoName1Table = TableManager.GetTable<AutoName1Table>();
            List<uint> listKeys = new List<uint>(autoName1Table.GetAllID());
            int length = listKeys.Count;
            if (length > 0)
            {
                index = rand.Next(0, length);

                AutoName1Row row1 = autoName1Table.GetItem(listKeys[index]);
                if (row1 != null)
                {
                    sName1 = row1.str;
                }
            }

            AutoName2Table autoName2Table = TableManager.GetTable<AutoName2Table>();
            listKeys = new List<uint>(autoName2Table.GetAllID());
            length = listKeys.Count;
            if (length > 0)
            {
                index = rand.Next(0, length);

                AutoName2Row row1 = autoName2Table.GetItem(listKeys[index]);
                if (row1 != null)
                {
                    sName2 = row1.str;
                }
            }

            if (UnityEngine.Random.value >= 0.5f)
            {
                AutoName3Table autoName3Table = TableManager.GetTable<AutoName3Table>();
                listKeys = new List<uint>(autoName3Table.GetAllID());
                length = listKeys.Count;
                if (length > 0)
                {
                    index = rand.Next(0, length);

                    AutoName3Row row1 = autoName3Table.GetItem(listKeys[index]);
                    if (row1 != null)
                    {
                        sName3 = row1.str;
                    }
                }
            }

            return sName1 + sName2 + sName3;
        }

        /// <summary>
        /// The default text is kept in _defInputStr so the OK handler can refuse it unchanged, and
        /// the input is cleared on each language pass.
        /// </summary>
        public void processLabel()
        {
            _titleLabel.text = TableManager.GetString(20);
            _defInputStr = TableManager.GetString(21);
            _input.defaultText = _defInputStr;
            _input.value = string.Empty;

            SetUILabel("main/Button_Random/Label", TableManager.GetString(22));
            SetUILabel("main/Button_ok/Label", TableManager.GetString(1018));
            SetUILabel("main/2btn/Button_ok/Label", TableManager.GetString(1018));
            SetUILabel("main/2btn/Button_cancel/Label", TableManager.GetSysString(1027));
        }

        /// <summary>
        /// canCancel shows the two-button row with Cancel. false shows only the single OK button,
        /// and the window has no other close path, so the player must submit a name.
        /// </summary>
        public void showRename(bool show, bool canCancel = true)
        {
            if (canCancel)
            {
                _okBtnObj.SetActive(false);
                _2BtnObj.SetActive(true);
            }
            else
            {
                _okBtnObj.SetActive(true);
                _2BtnObj.SetActive(false);
            }

            visible = show;
        }
    }
    /// <summary>
    /// 玩家UID PW
    /// </summary>
    private class UIPlayerPassword : WndBase
    {
        private GameObject _shotBtnObj;
        private GameObject _canaelBtnObj;
        private UILabel _uidLabel;
        private UILabel _pwLabel;
        public UIPlayerPassword(ProcBase proc)
            : base(proc)
        {
            _pixelPerfect = false;
            _prefabName = "UIplayerUIDScn";
        }

        protected override void V_Create()
        {
            // The values are filled as soon as the labels are found, and refreshed again on each
            // show.
            _shotBtnObj = _panelTransform.Find("main/2btn/Button_ok").gameObject;
            _canaelBtnObj = _panelTransform.Find("main/2btn/Button_cancel").gameObject;
            _uidLabel = _panelTransform.Find("main/Label_UID").GetComponent<UILabel>();
            _pwLabel = _panelTransform.Find("main/Label_PW").GetComponent<UILabel>();

            updateAllValue();
        }
        protected override void V_Destroy()
        {
        }

        protected override void V_postVisible(bool bVisible)
        {
            if (bVisible)
            {
                // 更新內容
                updateAllValue();
            }
        }

        protected override void V_ProcessLabel()
        {
            processLabel();
        }

        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            if (e.eventType == NguiEventType.onClick)
            {
                if (e.fromGameObj.Equals(_shotBtnObj))
                {
                    // The screenshot coroutine runs on Main.Instance and calls savePicDoneCB with
                    // the written path when it finishes.
                    Main.Instance.StartCoroutine(saveScreenshotToSDCard(savePicDoneCB));
                    return true;
                }
                else if (e.fromGameObj.Equals(_canaelBtnObj))
                {
                    visible = false;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// When the binding flag stored in PlayerPrefs for Facebook or LINE is 1, the password line
        /// shows string 91 instead of a password. Otherwise it shows PW: plus
        /// LoginManager.GetPassword(), or nothing when that is empty.
        /// </summary>
        private void updateAllValue()
        {
            _uidLabel.text = "UID:" + PlayerData.instance.pid;
            if (UjApplicationSetting.SocialPlatform == (int)SOCIAL_PLATFORM_TYPE.FACEBOOK)
            {
                int val = PlayerPrefs.GetInt("PlatformFacebook", 0);
                if (val == 1)
                {
                    _pwLabel.text = TableManager.GetString(91);
                    return;
                }
            }
            else if (UjApplicationSetting.SocialPlatform == (int)(SOCIAL_PLATFORM_TYPE.LINE))
            {
                int val = PlayerPrefs.GetInt("AccountBindLine", 0);
                if (val == 1)
                {
                    _pwLabel.text = TableManager.GetString(91);
                    return;
                }
            }
            string pw = LoginManager.GetPassword();
            if (string.IsNullOrEmpty(pw))
                _pwLabel.text = string.Empty;
            else
                _pwLabel.text = "PW:" + pw;
        }

        public void processLabel()
        {
            SetUILabel("Main/Toggle_Personal/Label", TableManager.GetString(66));
            SetUILabel("Main/Toggle_Setting/Label", TableManager.GetString(67));
        }

        public void showPassword(bool show)
        {
            visible = show;
        }

        /// <summary>
        /// 存畫完入相簿
        /// </summary>
        /// <param name="path"></param>
        private void savePicDoneCB(string path)
        {
            // Saves the written file to the gallery under a name with the pid and hides the
            // window. An exception is logged and the window stays open.
            try
            {
                bool ret = EtceteraAndroid.saveImageToGallery(path, "SGM_UID_" + PlayerData.instance.pid);
                Debug.Log("UID save to Gallery " + ret);
                visible = false;
            }
            catch (Exception e)
            {
                Debug.LogError("Save UID Pic To Client Error! :" + e.Message);
            }
        }

        /// <summary>
        /// 截圖存到系統路徑
        /// </summary>
        /// <param name="completionHandler"></param>
        /// <returns></returns>
        private IEnumerator saveScreenshotToSDCard(Action<string> completionHandler)
        {
            // Waits half a second, then for the end of frame so ReadPixels reads a fully rendered
            // frame. It captures the whole screen as RGB24, encodes it as PNG and writes it to
            // persistentDataPath. The handler is called even after an exception, with whatever
            // path was set by then, and the texture is destroyed afterwards.
            yield return new WaitForSeconds(0.5f);
            yield return new WaitForEndOfFrame();
            string path = string.Empty;
            byte[] bytes = null;
            Texture2D tex = null;
            try
            {
                string imageName = "SGM_UID_" + PlayerData.instance.pid + ".png";

                // 擷取螢幕畫面
                int width = Screen.width;
                int height = Screen.height;
                tex = new Texture2D(width, height, TextureFormat.RGB24, false);

                tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
                bytes = tex.EncodeToPNG();

                // 檔名
                path = Path.Combine(Application.persistentDataPath, imageName);
                // 寫入
                File.WriteAllBytes(path, bytes);
            }
            catch (Exception e)
            {
                Debug.LogWarning("System IO Write to  Error ! :" + e.Message);
            }

            completionHandler(path);
            Debug.Log(path);

            if (tex != null)
            {
                GameObject.Destroy(tex);
            }
        }
    }
    private class UISubPlayerInfo : WndBase
    {
        private GameObject nameBtn;
        private UISprite rankIcon;
        private UILabel rankLabel;
        private UILabel nameLabel;
        private UILabel levelLabel;
        private UISlider expBar;
        private UILabel expLabel;
        private int minExp;
        private int maxExp;
        /// <summary>
        /// -1 matches no real level, so the first setLevel call computes the experience range.
        /// </summary>
        private int curLevel = -1;

        private ProcHome procHome;

        public UISubPlayerInfo(ProcBase proc)
            : base(proc)
        {
            _anchor = UIAnchor.Side.Top;
            _prefabName = "UISubPlayerInfo";
            _pixelPerfect = false;
            procHome = proc as ProcHome;
        }
        protected override void V_Destroy()
        {
            PlayerData.instance.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_NICKNAME, localGameUpdater);
            PlayerData.instance.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_LEVEL, localGameUpdater);
            PlayerData.instance.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_EXP, localGameUpdater);
        }
        /// <summary>
        /// Registers for nickname, level and experience updates, which are unregistered in
        /// V_Destroy, and fills rank, name and level from PlayerData right away.
        /// </summary>
        protected override void V_Create()
        {
            Transform nameTransform = _panelTransform.Find("NameLabel");
            nameBtn = nameTransform.gameObject;
            rankIcon = nameTransform.Find("Sprite_title").GetComponent<UISprite>();
            rankLabel = nameTransform.Find("Text").GetComponent<UILabel>();
            nameLabel = nameTransform.Find("Text_title").GetComponent<UILabel>();
            levelLabel = nameTransform.Find("Label_PlayerLevel").GetComponent<UILabel>();
            expBar = nameTransform.Find("Progress Bar").GetComponent<UISlider>();
            expLabel = nameTransform.Find("Progress Bar/Label_PlayerLevelper").GetComponent<UILabel>();

            PlayerData.instance.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_NICKNAME, localGameUpdater);
            PlayerData.instance.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_LEVEL, localGameUpdater);
            PlayerData.instance.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_EXP, localGameUpdater);

            setRank(PlayerData.instance.rank);
            setName(PlayerData.instance.nickname);
            setLevel(PlayerData.instance.level);
        }

        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            if (e.eventType != NguiEventType.onClick) return false;

            if (ReferenceEquals(e.fromGameObj, nameBtn))
            {
                procHome.showPlayerDetail();
                return true;
            }

            return false;
        }

        void localGameUpdater(eGameDataUpdate eventName, System.Collections.ArrayList args)
        {
            switch (eventName)
            {
                case eGameDataUpdate.ON_UPDATE_LEVEL:
                    setLevel(PlayerData.instance.level);
                    break;

                case eGameDataUpdate.ON_UPDATE_HEAD:
                    break;

                case eGameDataUpdate.ON_UPDATE_EXP:
                    // Fraction of the way from this level's experience to the next, using the
                    // range cached by setLevel: minExp 100, maxExp 300 and exp 150 give 0.25.
                    float percent = (float)(PlayerData.instance.exp - minExp) / (float)(maxExp - minExp);
                    setExpPercent(percent);
                    break;

                case eGameDataUpdate.ON_UPDATE_RANK:
                    setRank(PlayerData.instance.rank);
                    break;

                case eGameDataUpdate.ON_UPDATE_NICKNAME:
                    setName(PlayerData.instance.nickname);
                    break;

                default:

                    break;
            }
        }

        public void setRank(int rank)
        {
            RankRow row = TableManager.GetItem<RankTable, RankRow>((uint)rank);
            if (row == null)
            {
                rankIcon.spriteName = string.Empty;
                rankLabel.text = string.Empty;
                return;
            }

            rankIcon.spriteName = row.iconID;
            rankLabel.text = TableManager.getRankName((uint)rank);
        }

        private void setName(string name)
        {
            if (name == string.Empty)
            {
                nameLabel.text = "Name";
                return;
            }
            nameLabel.text = name;
        }

        /// <summary>
        /// Skips work when the level is unchanged. With no row for level + 1 the bar shows full.
        /// Otherwise the range runs from this level's playerExp to the next level's, and the bar
        /// and the Lv label are refreshed.
        /// </summary>
        private void setLevel(int level)
        {
            if (curLevel == level)
                return;

            curLevel = level;

            LevelRow rowNext = TableManager.GetItem<LevelTable, LevelRow>((uint)(level + 1));
            if (rowNext == null)
            {
                levelLabel.text = string.Format("Lv.{0}", curLevel);
                setExpPercent(1);
                return;
            }

            LevelRow row = TableManager.GetItem<LevelTable, LevelRow>((uint)level);
            if (row == null)
            {
                return;
            }
            minExp = row.playerExp;
            maxExp = rowNext.playerExp;

            setLevel(curLevel);

            float percent = (float)(PlayerData.instance.exp - minExp) / (float)(maxExp - minExp);
            setExpPercent(percent);
            levelLabel.text = string.Format("Lv.{0}", curLevel);
        }

        /// <summary>
        /// F1 keeps one decimal, so 0.256 shows 25.6%.
        /// </summary>
        private void setExpPercent(float exp)
        {
            expBar.value = exp;
            expLabel.text = string.Format("{0}%", (exp * 100).ToString("F1"));
        }
    }
    #endregion

    /// <summary>
    /// Static, so it outlives ProcHome instances. The announcement board opens automatically only
    /// while this is false, and the first creation sets it true.
    /// </summary>
    private static bool bHideUIAnnounceAtStart = false;

    #region 子Ui類私有變數
    private UIHomeBtn _uiHomeBtn;
    private UIHomeShow _uiHomeShow;
    private UIMailBtn _uiMailBtn;
    private UIAchievementBtn _uiAchievementBtn;
    private UIDailyQuestBtn _uiDailyQuestBtn;
    private UIInviteCodeBtn _uiInviteCodeBtn;
    private UIBonusBtn _uiBonusBtn;
    private UIChatRoomBtn _uiChatRoomBtn;
    private UICrazyMoneyBtn _uiCrazyMoneyBtn;
    private UIAdBtn _uiAdBtn;
    private UIDailyQuest _uiDailyQuest;
    /// <summary>
    /// The popups below stay null until their show method first creates them, which is why
    /// V_Create_End and the reply handler null-check them.
    /// </summary>
    private UILoginCombo _uiLoginComdo;
    private UISubPlayerInfo _uiSubPlayerInfo;
    private UIPlayerDetail _uiPlayerDetail;
    private UIPlayerName _uiPlayerName;
    private UIPlayerPassword _uiPlayerPassword;

    private ProcChatRoom _uiChatRoom;

    /// <summary>
    /// Guards V_Create_End so the observers and the login request happen once per creation;
    /// V_Proc_Create resets it.
    /// </summary>
    bool bHaveCallCreateEnd = false;

    private UILineCopyRight _uiLineCopyright;

    /// <summary>
    /// Zero-based gift page set by the announcement Go action and passed to Gift on
    /// ON_PURCHASE_ACTIVITY_REPLY; it keeps its last value between uses.
    /// </summary>
    public int openGiftPage;

    #endregion

    public ProcHome()
    {

    }
    /// <summary>
    /// Lets other code suppress or re-enable the automatic announcement for the next creation.
    /// </summary>
    public static bool HideUIAnnounceAtStart
    {
        get { return bHideUIAnnounceAtStart; }
        set { bHideUIAnnounceAtStart = value; }
    }

    #region 實作Proc基底
    /// <summary>
    /// Shows the loading screen, which Co_LoadModel hides once the home model is ready. The
    /// permanent child windows are added while bEnableAddWnd is true.
    /// </summary>
    protected override void V_Proc_Create()
    {
        bHaveCallCreateEnd = false;
        MainBaseBehaviour.procMgr.showLoading(true);

        Main.Instance.StartCoroutine(Co_LoadModel());

        bEnableAddWnd = true;
        _uiHomeShow = new UIHomeShow(this);
        AddWnd(DefWndNameID.UI_HOME_SHOW, _uiHomeShow);

        _uiHomeBtn = new UIHomeBtn(this);
        AddWnd(DefWndNameID.UI_HOME_BTN, _uiHomeBtn);

        _uiMailBtn = new UIMailBtn(this);
        AddWnd(DefWndNameID.UI_MAIL_BTN, _uiMailBtn);

        _uiAchievementBtn = new UIAchievementBtn(this);
        AddWnd(DefWndNameID.UI_ACHIEVEMENT_BTN, _uiAchievementBtn);

        _uiDailyQuestBtn = new UIDailyQuestBtn(this);
        AddWnd(DefWndNameID.UI_DAILY_QUEST_BTN, _uiDailyQuestBtn);

        _uiInviteCodeBtn = new UIInviteCodeBtn(this);
        AddWnd(DefWndNameID.UI_INVITE_CODE_BTN, _uiInviteCodeBtn);

        _uiBonusBtn = new UIBonusBtn(this);
        AddWnd(DefWndNameID.UI_BONUS_BTN, _uiBonusBtn);

        _uiChatRoomBtn = new UIChatRoomBtn(this);
        AddWnd(DefWndNameID.UI_CHAT_ROOM_BTN, _uiChatRoomBtn);

        _uiSubPlayerInfo = new UISubPlayerInfo(this);
        AddWnd(DefWndNameID.UI_SUB_PLAYERINFO, _uiSubPlayerInfo);

        _uiCrazyMoneyBtn = new UICrazyMoneyBtn(this);
        AddWnd(DefWndNameID.UI_CRAZY_MONEY_BTN, _uiCrazyMoneyBtn);

        // The bulletin is added without a field; it manages its own visibility from bulletin
        // replies.
        AddWnd(DefWndNameID.UI_BULLETIN, new UIBulletin(this));

        _uiLineCopyright = new UILineCopyRight(this);
        AddWnd(DefWndNameID.LINE_COPYRIGHT_WND, _uiLineCopyright);

        _uiAdBtn = new UIAdBtn(this);
        AddWnd(DefWndNameID.UI_AD_BTN, _uiAdBtn);

        if (!bHideUIAnnounceAtStart)
        {
            // The board is created and shown, then forced visible only if it has announcements.
            // The static flag is set so later creations skip this.
            showUIAnnounce();
            UIAnnounce uiAnnounce = GetWnd(DefWndNameID.UI_ANNOUNCE) as UIAnnounce;
            if (uiAnnounce.HaveAnnounce) uiAnnounce.forceVisible = true; else uiAnnounce.forceVisible = false;

            bHideUIAnnounceAtStart = true;
        }

        bEnableAddWnd = false;
    }

    /// <summary>
    /// 12月26日開始
    /// 有些子UI物件控制權很重
    /// 因此另開CreateEnd
    /// 在此function Open所有Ui 子促要的介面
    /// 畢竟在Create時 其它proc可能還初始話
    /// 會導致與其它提話發生衝突導致當機
    /// </summary>
    protected override void V_Create_End()
    {
        if (bHaveCallCreateEnd)
        {
            return;
        }

        bHaveCallCreateEnd = true;

        _uiHomeShow.visible = true;
        _uiHomeBtn.visible = true;
        _uiCrazyMoneyBtn.visible = false;
        _uiLineCopyright.visible = false;
        if (_uiDailyQuest != null) { _uiDailyQuest.visible = false; }
        if (_uiLoginComdo != null) { _uiLoginComdo.visible = false; }
        if (_uiPlayerName != null) { _uiPlayerName.visible = false; }
        if (_uiPlayerPassword != null) { _uiPlayerPassword.visible = false; }
        if (_uiPlayerDetail != null)
        {
            _uiPlayerDetail.updateAllValue();
            _uiPlayerDetail.visible = false;
        }

        if (_uiAdBtn != null)
        {
            _uiAdBtn.visible = false;
        }

        // The observers are attached before the login request goes out, so replies that arrive
        // afterwards already have a listener.
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_DATA_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_DATA_2_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_GET_PURCHASE_ACTIVITY_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_NOTICE_LIST_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_DEL_NOTICE_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_TEMPORARY_LIST_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_DEL_TEMPORARY_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_LOGIN_BONUS_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_DAILY_MISSION_LIST_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_DAILY_MISSION_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_LOTTERY_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_ACHIEVEMENT_COMPLETE_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_INFO_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd_Shared.RequestBindPlatform_reply).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_CHAT_REPLY).observer);

        NetRequest.instance.requestLogin();

        // Badges are refreshed from the current PlayerData right away; later replies refresh them
        // again.
        _uiDailyQuestBtn.updateCompleteStatus();

        _uiBonusBtn.updateStatus();
        _uiAchievementBtn.updateStatus();
        _uiHomeBtn.updateLotteryCount();
        _uiAdBtn.updateStatus();

        SettingChatRoomBtnIsHide();
        // Runs after the chat button setup, once everything above is in place.
        TitanStack.AndroidBinding.ResumeLibrary();
    }

    protected override void V_Proc_Destroy()
    {
        // Coroutines started on Main.Instance, such as Co_LoadModel, are stopped first, so none
        // runs against the references cleared below.
        Main.Instance.StopCoroutineAll();

        showLoginComboBonus(false);
        _uiHomeBtn = null;
        _uiHomeShow = null;
        _uiMailBtn = null;
        _uiAchievementBtn = null;
        _uiDailyQuestBtn = null;
        _uiInviteCodeBtn = null;
        _uiBonusBtn = null;
        _uiCrazyMoneyBtn = null;
        _uiLoginComdo = null;
        _uiDailyQuest = null;
        _uiLineCopyright = null;
        _uiChatRoomBtn = null;
        _uiAdBtn = null;
        _uiSubPlayerInfo = null;

        // 命名面板設定
        _uiPlayerName = null;
        _uiPlayerPassword = null;
        _uiPlayerDetail = null;

        // The home model is hidden but not destroyed; Co_LoadModel reuses the existing instance
        // next time.
        if (HomeModelSetter.Instance != null)
        {
            HomeModelSetter.Instance.Show(false);
        }

        if (Main.Instance.IkContain("ChatRoomAutoUpdate"))
            Main.Instance.IkUnRegInvoke("ChatRoomAutoUpdate");

        // The chat timer is unregistered above and the model fetcher disposed before observers are
        // detached and memory freed.
        ChaModelGenerator.DisposeAbFetcher();

        ObserverLinker_Destroy();

        UjUtils.MemFree(UjUtils.eMemFree.Everything);
    }
    protected override void V_OnNguiEvent(aNguiEvent e)
    {
    }
    #endregion

    /// <summary>
    /// 網路監聽
    /// </summary>
    /// <param name="suject"></param>
    /// <param name="notifyKind"></param>
    /// <param name="args"></param>
    protected override void V_onNetReplySubjectNotify(Subject suject, eSubjectKind notifyKind, ArrayList args)
    {
        // Routes each reply to the window it affects; reply kinds not listed are ignored. For the
        // login-bonus and daily-mission replies, args[0] carries the bonus or mission ID.
        switch (notifyKind)
        {
            case eSubjectKind.ON_UPDATE_NOTICE_REPLY:
            case eSubjectKind.ON_DELETE_NOTICE_REPLY:
            case eSubjectKind.ON_UPDATE_TEMP_REPLY:
            case eSubjectKind.ON_DELETE_TEMP_REPLY:
                _uiMailBtn.updateRewardCount();
                break;

            case eSubjectKind.ON_INVITE_COUNT_REPLY:
                _uiHomeBtn.updateInviteCount();
                break;

            case eSubjectKind.ON_UPDATE_LOGIN_BONUS_REPLY:
                // The waiting mark shown by the claim click is cleared first, whatever the popup's
                // state.
                MainBaseBehaviour.procMgr.showWaiting(false);
                if (_uiLoginComdo != null && _uiLoginComdo.visible)
                {
                    _uiLoginComdo.updateBonus((int)args[0]);
                }

                _uiBonusBtn.updateStatus();

                // 顯示領崗禮現象
                LoginBonusRow row = TableManager.GetItem<LoginBonusTable, LoginBonusRow>((uint)(int)args[0]);
                if (row != null)
                {
                    // The reward window gets a full flag when itemLimit is at or below the general
                    // item count.
                    MainBaseBehaviour.procMgr.showRewardWnd(row.bonus_id, row.bonus_cnt, PlayerData.instance.itemLimit <= PlayerData.instance.itemMgr.getGeneralItemCount());
                }
                break;

            case eSubjectKind.ON_DAILY_MISSION_LIST_REPLY:
            case eSubjectKind.ON_UPDATE_DAILY_MISSION_REPLY:
                _uiDailyQuestBtn.updateCompleteStatus();
                break;

            case eSubjectKind.ON_GET_DAILY_MISSION_REPLY:
                // Only a visible daily quest popup processes the claim; otherwise only the waiting
                // mark is cleared.
                MainBaseBehaviour.procMgr.showWaiting(false);

                if (_uiDailyQuest != null && _uiDailyQuest.visible)
                {
                    _uiDailyQuest.getDailyMission((int)args[0]);
                }
                break;

            case eSubjectKind.ON_UPDATE_LOTTERY_REPLY:
                _uiHomeBtn.updateLotteryCount();
                break;

            case eSubjectKind.ON_COMPLETE_ACHIEVEMENT_REPLY:
                _uiAchievementBtn.updateStatus();
                break;

            case eSubjectKind.ON_MALL_GOLD_ACTIVITY_REPLY:
                if ((int)args[0] > 0)
                {
                    PlayerData.instance.activityID = (int)args[0];
                }
                // activityID changes only for a positive ID. The money button shows when the
                // server enables the level-up gift button or an activity exists.
                _uiCrazyMoneyBtn.visible = (guiControlbyServer.lvUpGiftBtn) || ((int)args[0] > 0);
                break;

            // !!! 看這裡  這是送到其它的OPEN的PROC  乖乖不要改!!!
            case eSubjectKind.ON_PURCHASE_ACTIVITY_REPLY:
                // Clears the waiting mark from the money-button or announcement request, stores
                // the activity as seen and opens Gift on openGiftPage.
                MainBaseBehaviour.procMgr.showWaiting(false);
                _uiCrazyMoneyBtn.setMoneyActivity();
                ArrayList argList = new ArrayList();
                argList.Add(openGiftPage);
                MainBaseBehaviour.procMgr.switchToProc(eProcID.Gift, argList);
                break;

            // !!! 看這裡!!!
            case eSubjectKind.ON_MALL_GOLD_ACTIVITY_2_REPLY:

                MainBaseBehaviour.procMgr.showWaiting(false);
                // This variant sets activityID and purchaseCount from args[0] and args[1] with no
                // check, and opens Gift without a page.
                PlayerData.instance.activityID = (int)args[0];
                PlayerData.instance.purchaseCount = (int)args[1];
                _uiCrazyMoneyBtn.setMoneyActivity();
                MainBaseBehaviour.procMgr.switchToProc(eProcID.Gift);
                break;

            case eSubjectKind.ON_NEW_SHOP_LIST_REPLY:
                _uiHomeBtn.updateSecretShopRefresh();
                break;

            case eSubjectKind.ON_UPDATE_ITEM_REPLY:
                _uiHomeBtn.updateLotteryCount();
                break;

            case eSubjectKind.ON_UPDATE_INFO_REPLY:
                // A level rise shows the level-up UI and rechecks the money button badge, since
                // the new level may unlock level-up gifts.
                if (PlayerData.instance.oldLevel < PlayerData.instance.level)
                {
                    MainBaseBehaviour.procMgr.showLevelUpUI(PlayerData.instance.oldLevel, PlayerData.instance.level, null);
                    _uiCrazyMoneyBtn.checkShow();
                }
                break;

            // Platform binding reply: Facebook shows message 91 on success and LINE shows none.
            // Either success refreshes the SNS button of an existing detail window.
            case eSubjectKind.third:
                {
                    bool bUpdateResult = false;

                    if (UjApplicationSetting.SocialPlatform == (int)SOCIAL_PLATFORM_TYPE.FACEBOOK)
                    {
                        bUpdateResult = FacebookFunctions.Instance.onBindPlatformReply((int)args[0]);
                        if (bUpdateResult)
                        {
                            MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(91));
                        }
                    }
                    else if (UjApplicationSetting.SocialPlatform == (int)SOCIAL_PLATFORM_TYPE.LINE)
                    {
                        bUpdateResult = LineFunctions.Instance.onBindPlatformReply((int)args[0]);
                    }

                    if (bUpdateResult && _uiPlayerDetail != null)
                    {
                        _uiPlayerDetail.updateSnsBtn();
                    }
                }

                break;

            // Ignored while the chat button is hidden. args[0] is parsed from its text, and any
            // positive count shows the tip.
            case eSubjectKind.ON_CHAT_HOME_REPLY:
                if (!_uiChatRoomBtn.visible) { return; }
                if (int.Parse(args[0].ToString()) > 0)
                    _uiChatRoomBtn.ShowTip(true);
                else
                    _uiChatRoomBtn.ShowTip(false);
                break;
            case eSubjectKind.ON_UPDATE_REWARD_VIDEO_REPLY:
                // The ad button rechecks its three gates whenever the reward-video data changes.
                MainBaseBehaviour.procMgr.showWaiting(false);
                if (_uiAdBtn != null) { _uiAdBtn.updateStatus(); }
                break;
        }
    }

    /// <summary>
    /// Instantiates the model setter prefab only when no instance exists, then yields one frame at
    /// a time until it reports FinishLoad. The loading screen is hidden at the end whether or not
    /// an instance appeared.
    /// </summary>
    private IEnumerator Co_LoadModel()
    {
        if (HomeModelSetter.Instance == null)
        {
            GameObject uiChaModelLoaderPrefab = Resources.Load("gui_prefabs/UIHomeModelSetting", typeof(GameObject)) as GameObject;
            GameObject.Instantiate(uiChaModelLoaderPrefab);
        }
        while (HomeModelSetter.Instance != null && !HomeModelSetter.Instance.FinishLoad)
        {
            yield return 0;
        }

        if (HomeModelSetter.Instance != null)
            HomeModelSetter.Instance.Show(true);
        else
            yield return new WaitForSeconds(0.1f);
        MainBaseBehaviour.procMgr.showLoading(false);
    }

    /// <summary>
    /// Creates the popup only on a request to show; hiding one that was never created does nothing.
    /// </summary>
    public void showLoginComboBonus(bool show)
    {
        if (_uiLoginComdo == null)
        {
            if (show)
            {
                _uiLoginComdo = new UILoginCombo(this);
                AddWnd(DefWndNameID.UI_LOGIN_COMBO, _uiLoginComdo);
                _uiLoginComdo.visible = false;
            }
        }

        if (_uiLoginComdo != null)
        {
            _uiLoginComdo.visible = show;
        }
    }
    /// <summary>
    /// 用戶端顯示每日任務/關閉每日任務
    /// 假如在物件內關閉  會無法再度使用
    /// 因此採以下改寫
    /// </summary>
    public void showDailyQuest(bool show)
    {
        // Same lazy pattern as showLoginComboBonus. The new popup is hidden right after AddWnd, so
        // the final visible assignment decides.
        if (_uiDailyQuest == null)
        {
            if (show)
            {
                _uiDailyQuest = new UIDailyQuest(this);
                AddWnd(DefWndNameID.UI_DAILY_QUEST, _uiDailyQuest);
                _uiDailyQuest.visible = false;
            }
        }

        if (_uiDailyQuest != null)
        {
            _uiDailyQuest.visible = show;
        }
    }

    /// <summary>
    /// Unlike the other popups, this one is created even for show false, and showRename then sets
    /// its buttons and visibility.
    /// </summary>
    public void showRename(bool show, bool canCancel = true)
    {
        if (_uiPlayerName == null)
        {
            _uiPlayerName = new UIPlayerName(this);
            AddWnd(DefWndNameID.UI_PLAYER_NAME, _uiPlayerName);
        }

        _uiPlayerName.showRename(show, canCancel);
    }

    public void showPassword(bool show)
    {
        // Created on first use, then showPassword sets visibility; the values refresh on show.
        if (_uiPlayerPassword == null)
        {
            _uiPlayerPassword = new UIPlayerPassword(this);
            AddWnd(DefWndNameID.UI_PLAYER_PASSWORD, _uiPlayerPassword);
        }

        _uiPlayerPassword.showPassword(show);
    }

    public void showPlayerDetail()
    {
        // Created hidden, then shown, so V_postVisible runs updateAllValue on the transition.
        if (_uiPlayerDetail == null)
        {
            _uiPlayerDetail = new UIPlayerDetail(this);
            AddWnd(DefWndNameID.UI_PLAYER_DETAIL, _uiPlayerDetail);
            _uiPlayerDetail.visible = false;
        }
        _uiPlayerDetail.visible = true;
    }

    public void hideUIAnnounce()
    {
        WndBase wnd = GetWnd(DefWndNameID.UI_ANNOUNCE);
        if (wnd != null) wnd.forceVisible = false;
    }

    public void showUIAnnounce()
    {
        // Creates the board hidden if needed, then forces it visible even with no announcements.
        WndBase wnd = GetWnd(DefWndNameID.UI_ANNOUNCE);
        if (wnd == null)
        {
            wnd = new UIAnnounce(this);
            AddWnd(DefWndNameID.UI_ANNOUNCE, wnd);
            wnd.forceVisible = false;
        }
        wnd.forceVisible = true;
    }

    /// <summary>
    /// Fetches the chat process once. Each call shows the waiting mark, hides the button panel and
    /// adds SettingChatRoomBtnIsHide to CB_WndClose. That method sets CB_WndClose back to null, so
    /// handlers do not pile up across opens.
    /// </summary>
    public void showChatRoom(bool show)
    {
        if (_uiChatRoom == null)
        {
            if (show)
            {
                _uiChatRoom = MainBaseBehaviour.procMgr.GetRegularProc(eProcID.ChatRoom) as ProcChatRoom;
                _uiChatRoom.visible = false;
            }
        }

        if (_uiChatRoom != null)
        {
            MainBaseBehaviour.procMgr.showWaiting(true);
            _uiChatRoomBtn.SetVisible(false);
            _uiChatRoom.CB_WndClose += SettingChatRoomBtnIsHide;
            _uiChatRoom.visible = show;
        }
    }

    #region Function For ChatRoom
    /// <summary>
    /// 剛進首頁時會呼叫一次SERVER的請求
    /// 如果再看聊天室
    /// 進聊天室+退出聊天室前會更新計時器在換進來會重開
    /// </summary>
    public void SettingChatRoomBtnIsHide()
    {
        // FormulaTable row 447 with param1 equal to 1 shows the button and clears its tip; any
        // other value hides it, and a missing row leaves it unchanged. The auto-update timer is
        // then unregistered and CB_WndClose cleared.
        FormulaRow row = TableManager.GetItem<FormulaTable, FormulaRow>(447);
        if (row != null)
        {
            if ((int)row.param1 == 1)
            {
                _uiChatRoomBtn.visible = true;
                _uiChatRoomBtn.SetVisible(true);
                _uiChatRoomBtn.ShowTip(false);
            }
            else
            {
                _uiChatRoomBtn.visible = false;
                _uiChatRoomBtn.SetVisible(false);
            }
        }

        if (Main.Instance.IkContain("ChatRoomAutoUpdate"))
            Main.Instance.IkUnRegInvoke("ChatRoomAutoUpdate");

        // 隱藏聊天室面板呼叫
        if (_uiChatRoom != null)
            _uiChatRoom.CB_WndClose = null;
    }

    public void UpdateChatRoomOnAir(object arg)
    {

        if (_uiChatRoom == null)
        {
            // The chat process is fetched lazily here as well, so this can run before showChatRoom
            // has been called.
            _uiChatRoom = MainBaseBehaviour.procMgr.GetRegularProc(eProcID.ChatRoom) as ProcChatRoom;
        }

        // ChatTimeStamp must hold an integer string for int.Parse; the request then asks for chat
        // on the current channel from that timestamp.
        string lasttimestamp = PlayerPrefs.GetString("ChatTimeStamp");
        NetRequest.instance.requestPublicChat(_uiChatRoom._currentChannel, string.Empty, int.Parse(lasttimestamp));
    }
    #endregion

    /// <summary>
    /// _uiPlayerDetail must already exist, since it is hidden here without a check. The agree
    /// callback is added with +=, and CB_LineCopyrightAgreeLineLogin clears it.
    /// </summary>
    public void ShowLineCopyright()
    {

        Debug.Log("[Line] ShowLineCopyright ~");

        _uiLineCopyright.visible = true;

        //設定後跳後執行的 ~有些時候還是可以反悔~ 但關閉面版 他就不能跑回去幹啥了
        _uiLineCopyright.agreeCallback += CB_LineCopyrightAgreeLineLogin;

        //自己這面板關閉
        _uiPlayerDetail.visible = false;
    }

    /// <summary>
    /// Clears the callback before binding, so it fires once per ShowLineCopyright.
    /// </summary>
    private void CB_LineCopyrightAgreeLineLogin()
    {

        Debug.Log("[Line] Line Bind : CB_LineCopyrightAgreeLineLogin");
        _uiLineCopyright.agreeCallback = null;
        LineFunctions.Instance.BindLine();
    }
}
