/*
 * Runs the guild screen: ProcGuild registers nine windows (background, member panel, guild list,
 * lobby, creation form, rename dialog, guild overview, player card and rules help), subscribes to
 * guild-related server replies, and on creation asks the server for the guild details while a
 * loading indicator shows. Replies arrive in V_onNetReplySubjectNotify, which hides the waiting
 * and loading indicators, shows table-driven result messages and picks the overview (player has
 * guild members) or the lobby (no members). Windows confirm actions through a two-button message
 * box whose callback, ButtonAction, calls a NetRequest method named by the first element of the
 * confirm list. The windows share the icon name list strIcon and switch one another on and off
 * through forceVisible.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;
using System;
using System.Reflection;

using EldaTor;
using GameBGAudioMgrDefine;
using Mars;

public class ProcGuild : ProcBase
{
    /// <summary>
    /// Texture names of the selectable guild icons; a stored guild picture index is a position in
    /// this list. UIGuildBuild.GetIconString fills it in its V_Create_End, and UIGuildList,
    /// UIGuildBuild and UIGuildView index into it, so those lookups rely on it having been filled
    /// first.
    /// </summary>
    protected internal List<string> strIcon = new List<string>();

    /// <summary>
    /// Adds no setup of its own; windows are created later in V_Proc_Create.
    /// </summary>
    public ProcGuild():base(){

    }

    /// <summary>
    /// Chat room process cached from the process manager. setPrivateMsgInfo fetches it again on
    /// every call, while showChatRoom and UpdateChatRoomOnAir fetch it only when this is still
    /// null.
    /// </summary>
    private ProcChatRoom _uiChatRoom = null;

    /// <summary>
    /// Registers every guild window under its DefWndNameID, so later GetWnd and GetWndClass lookups
    /// with the same ID reach these instances. The window-add flag is raised only around these
    /// calls and lowered again at the end.
    /// </summary>
    protected override void V_Proc_Create()
	{
        bEnableAddWnd = true;

        // Windows are created in this order, so a window whose V_Create_End reads data filled by
        // another window's V_Create_End depends on the order of these AddWnd calls.
        AddWnd(DefWndNameID.UI_GUILD_BG, new UIGuildBG(this));
        AddWnd(DefWndNameID.UI_GUILD_MEMBER, new UIGuildMember(this));
        AddWnd(DefWndNameID.UI_GUILD_LIST, new UIGuildList(this));
        AddWnd(DefWndNameID.UI_GUILD, new UIGuild(this));
        AddWnd(DefWndNameID.UI_GUILD_BUILD, new UIGuildBuild(this));
        AddWnd(DefWndNameID.UI_NAME, new UIGuildName(this));
        AddWnd(DefWndNameID.UI_GUILD_VIEW, new UIGuildView(this));
        AddWnd(DefWndNameID.UI_GUILD_MSGBOX, new UIGuildMsgBox(this));
        AddWnd(DefWndNameID.UI_GUILD_RULE, new UIGuildRule(this));

        bEnableAddWnd = false;
	}

    /// <summary>
    /// Runs after the windows exist: subscribes this process to each guild reply command, so
    /// V_onNetReplySubjectNotify below receives the matching eSubjectKind values.
    /// </summary>
    protected override void V_Create_End()
    {
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_ERROR_CODE_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_MAIL_GET_LIST_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_GUILD_LIST_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_SEARCH_GUILD_FAIL_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_GUILD_DETAIL_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_CREATE_GUILD_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_DEMOLISH_GUILD_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_GUILD_MEMBERLIST_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_APPLY_GUILD_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_APPROVAL_GUILD_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_KICK_GUILD_MEMBER_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_LEAVE_GUILD_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_PROMOTE_GUILD_POSITION_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_DEMOTE_GUILD_POSITION_REPLY).observer);

        // The rules popup starts hidden and is opened only from the overview's rule button.
        GetWnd(DefWndNameID.UI_GUILD_RULE).visible = false;
        // The first detail request starts the flow. The loading indicator stays up until a guild
        // list reply arrives or a detail reply finds the player in a guild; in the no-guild branch
        // of the detail reply it is not hidden.
        NetRequest.instance.requestGuildDetail();
        MainBaseBehaviour.procMgr.showLoading(true);
    }

    protected override void V_Proc_Destroy()
    {
    }

    /// <summary>
    /// Central handler for guild replies. Every handled case first hides the waiting spinner shown
    /// by the request; most then show a message whose text ID depends on the success flag in
    /// args[0]. args is an ArrayList of boxed values, so each cast assumes the reply put a bool or
    /// int at that position.
    /// </summary>
    protected override void V_onNetReplySubjectNotify(Subject suject, eSubjectKind notifyKind, ArrayList args)
    {
        // Formula row 446 is read once per notification; its param7 fills the placeholder of
        // several messages, and 1 is used when the row is missing. For example, with param7 =
        // 24.0, message 3047 is formatted with 24.
        FormulaRow info = TableManager.GetItem<FormulaTable, FormulaRow>(446);
        switch (notifyKind)
        {
            // args[0] is the error code, unboxed as int. Only codes -56, -44 and -40 produce a
            // message here; any other code just hides the spinner.
            case eSubjectKind.ON_ERROR_CODE_REPLY:
                MainBaseBehaviour.procMgr.showWaiting(false);
                if (args.Count >= 1)
                {
                    switch ((int)args[0])
                    {
                        case -56:
                            MainBaseBehaviour.procMgr.showMsgBox(string.Empty, string.Format(TableManager.GetString(3053), info == null ? 1 : (int)info.param7));
                            break;
                        case -44:
                            MainBaseBehaviour.procMgr.showMsgBox(string.Empty, string.Format(TableManager.GetString(3069), info == null ? 1 : (int)info.param7));
                            break;
                        case -40:
                            MainBaseBehaviour.procMgr.showMsgBox(string.Empty, string.Format(TableManager.GetString(3054), info == null ? 1 : (int)info.param7));
                            break;
                    }
                }
                break;
            // Both loading and waiting indicators are hidden, because this reply can answer either
            // the first detail request or a search or refresh. The list window is refreshed only
            // while it still exists.
            case eSubjectKind.ON_UPDATE_GUILD_LIST_REPLY:
                MainBaseBehaviour.procMgr.showLoading(false);
                MainBaseBehaviour.procMgr.showWaiting(false);
                if (!GetWnd(DefWndNameID.UI_GUILD_LIST).beDestroyed)
                {
                    GetWndClass<UIGuildList>(DefWndNameID.UI_GUILD_LIST).UpdateListAll();
                }
                // A null args or a false args[0] shows message 3085 after the list has already
                // been refreshed.
                if (args == null || !(bool)args[0])
                {
                    MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(3085));
                }
                break;
            // A non-empty member list means the player belongs to a guild: the guild search list
            // is cleared, loading is hidden and the overview is forced visible. Otherwise the
            // lobby is forced visible. The background is shown in both cases.
            case eSubjectKind.ON_UPDATE_GUILD_DETAIL_REPLY:
                MainBaseBehaviour.procMgr.showWaiting(false);
                if (PlayerData.instance.guildMgr._members.Count > 0)
                {
                    PlayerData.instance.guildMgr.clearAllGuilds();
                    MainBaseBehaviour.procMgr.showLoading(false);
                    if (!GetWnd(DefWndNameID.UI_GUILD_VIEW).beDestroyed)
                    {
                        GetWnd(DefWndNameID.UI_GUILD_VIEW).forceVisible = true;
                    }
                }
                else if (!GetWnd(DefWndNameID.UI_GUILD).beDestroyed)
                {
                    GetWnd(DefWndNameID.UI_GUILD).forceVisible = true;
                }
                GetWnd(DefWndNameID.UI_GUILD_BG).forceVisible = true;
                break;
            case eSubjectKind.ON_CREATE_GUILD_REPLY:
                MainBaseBehaviour.procMgr.showWaiting(false);
                // Message 3035 on success and 3036 on failure or missing args; the casts are
                // needed because the conditional yields an int and GetString takes a uint.
                MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString((uint)(args == null || !(bool)args[0] ? 3036 : 3035)));
                break;
            case eSubjectKind.ON_DEMOLISH_GUILD_REPLY:
                MainBaseBehaviour.procMgr.showWaiting(false);
                if (args != null && (bool)args[0])
                {
                    MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(3062));
                }
                break;
            // Only a successful apply shows a message. args[1] picks its text: true gives 3038,
            // and false or a missing second element gives 3092.
            case eSubjectKind.ON_APPLY_GUILD_REPLY:
                MainBaseBehaviour.procMgr.showWaiting(false);
                if (args != null && (bool)args[0])
                {
                    MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString((uint)(args.Count <= 1 || !(bool)args[1] ? 3092 : 3038)));
                }
                break;
            // When args is present it must hold two bools, success and approval. Nothing is shown
            // on failure; on success 3076 reports approval and 3077 rejection.
            case eSubjectKind.ON_APPROVAL_GUILD_REPLY:
                MainBaseBehaviour.procMgr.showWaiting(false);
                bool bSuccess = false;
                bool bApproved = false;
                if (args != null)
                {
                    bSuccess = (bool)args[0];
                    bApproved = (bool)args[1];
                }
                if (bSuccess)
                {
                    MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString((uint)(!bApproved ? 3077 : 3076)));
                }
                break;
            // A successful leave shows 3047 with param7 of row 446 filled in, or 1 when the row is
            // missing.
            case eSubjectKind.ON_LEAVE_GUILD_REPLY:
                MainBaseBehaviour.procMgr.showWaiting(false);
                if (args != null && (bool)args[0])
                {
                    MainBaseBehaviour.procMgr.showMsgBox(string.Empty, string.Format(TableManager.GetString(3047), info == null ? 1 : (int)info.param7));
                }
                break;
            case eSubjectKind.ON_KICK_GUILD_MEMBER_REPLY:
                MainBaseBehaviour.procMgr.showWaiting(false);
                if (args != null && (bool)args[0])
                {
                    MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(3056));
                }
                break;
            case eSubjectKind.ON_PROMOTE_GUILD_MEMBER_REPLY:
                MainBaseBehaviour.procMgr.showWaiting(false);
                if (args != null && (bool)args[0])
                {
                    MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(3083));
                }
                break;
            case eSubjectKind.ON_DEMOTE_GUILD_MEMBER_REPLY:
                MainBaseBehaviour.procMgr.showWaiting(false);
                if (args != null && (bool)args[0])
                {
                    MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(3084));
                }
                break;
        }
    }

    /// <summary>
    /// Looks up the chat room process anew and passes it the whisper target; does nothing when no
    /// chat room process is returned.
    /// </summary>
    public void setPrivateMsgInfo(string pid, string name)
    {
        _uiChatRoom = MainBaseBehaviour.procMgr.GetRegularProc(eProcID.ChatRoom) as ProcChatRoom;
        if (_uiChatRoom != null)
        {
            _uiChatRoom.setPrivateMsgInfo(pid, name);
        }
    }

    /// <summary>
    /// Opens or closes the chat room on a given page. Only an opening call fetches the process when
    /// it is not cached; it is hidden right after fetching so the visibility change at the end
    /// takes effect. A closing call with nothing cached does nothing. Callers use page 1 for the
    /// guild room tile and page 2 for whispers from the player card.
    /// </summary>
    public void showChatRoom(bool show, int channel)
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
            // Each call sets the page, shows the waiting spinner and adds SettingChatRoomBtnIsHide
            // to the close callback before changing visibility.
            _uiChatRoom._currentPage = channel;
            MainBaseBehaviour.procMgr.showWaiting(true);
            _uiChatRoom.CB_WndClose += SettingChatRoomBtnIsHide;
            _uiChatRoom.visible = show;
        }
    }

    /// <summary>
    /// Close callback of the chat room: stops the invoke registered as "ChatRoomAutoUpdate" if one
    /// exists, then clears CB_WndClose entirely, which removes every handler added by showChatRoom,
    /// so the next opening starts with exactly one.
    /// </summary>
    public void SettingChatRoomBtnIsHide()
    {
        if (Main.Instance.IkContain("ChatRoomAutoUpdate"))
        {
            Main.Instance.IkUnRegInvoke("ChatRoomAutoUpdate");
        }
        if (_uiChatRoom != null)
        {
            _uiChatRoom.CB_WndClose = null;
        }
    }

    /// <summary>
    /// Requests public chat for the chat room's current channel, using the timestamp stored under
    /// "ChatTimeStamp" in PlayerPrefs, parsed as an int. The argument is not read.
    /// </summary>
    public void UpdateChatRoomOnAir(object arg)
    {
        if (_uiChatRoom == null)
        {
            _uiChatRoom = MainBaseBehaviour.procMgr.GetRegularProc(eProcID.ChatRoom) as ProcChatRoom;
        }
        string timeStamp = PlayerPrefs.GetString("ChatTimeStamp");
        NetRequest.instance.requestPublicChat(_uiChatRoom._currentChannel, string.Empty, int.Parse(timeStamp));
    }

    /// <summary>
    /// Confirm callback for the two-button message boxes. ary[0] must name one public NetRequest
    /// method; it is removed, and the remaining elements become that method's arguments in order,
    /// so their count and types must match its parameters. For example, {"requestGuildKick", pid}
    /// calls requestGuildKick(pid). The caller's list is changed in place.
    /// </summary>
    internal void ButtonAction(ArrayList ary)
    {
        MethodInfo method = NetRequest.instance.GetType().GetMethod(ary[0] as string);
        ary.RemoveAt(0);
        method.Invoke(NetRequest.instance, ary.ToArray());
        // The spinner is shown after the request and stays until the matching reply handler hides
        // it.
        MainBaseBehaviour.procMgr.showWaiting(true);
    }

    /// <summary>
    /// Full-screen backdrop of the guild screen; its only logic is the view-specific background
    /// below.
    /// </summary>
    class UIGuildBG : WndBase
    {
        public UIGuildBG(ProcBase proc) : base(proc)
        {
            _prefabName = DefWndNameID.UI_GUILD_BG;
            _pixelPerfect = false;
        }

        protected override void V_Create()
        {
        }

        protected override void V_ProcessLabel()
        {
        }

        protected override void V_postVisible(bool isVisible)
        {
            // The overview background is active only while the player's guild has members; it is
            // re-evaluated each time the backdrop's visibility changes.
            _panelTransform.Find("Texture_View_bg").gameObject.SetActive(PlayerData.instance.guildMgr._members.Count > 0);
        }
    }

    /// <summary>
    /// Member panel with three tabs, members, event log and join applications, each backed by its
    /// own scroll view; row buttons open confirm boxes whose confirm lists go to
    /// ProcGuild.ButtonAction.
    /// </summary>
    class UIGuildMember : WndBase
    {
        public UIGuildMember(ProcBase proc) : base(proc)
        {
            _prefabName = DefWndNameID.UI_GUILD_MEMBER;
            _anchor = UIAnchor.Side.Center;
            _pixelPerfect = false;
        }

        /// <summary>
        /// Caches the controls and links each scroll view to its row template by name. All three
        /// lists start hidden; ProcessGo shows the one that matches the active tab.
        /// </summary>
        protected override void V_Create()
        {
            _bgObj = _panelTransform.Find("Main/Sprite_bg_black").gameObject;
            _objClose = _panelTransform.Find("Main/Btn_close").gameObject;
            _panOption = _panelTransform.Find("Main/Toggle").gameObject;
            _lblMemberCount = _panelTransform.Find("Main/Label_Number").GetComponent<UILabel>();
            _btnAddMaxCount = _panelTransform.Find("Main/Btn_buy").gameObject;

            _scrlMemberList = _panelTransform.Find("SV_UIGuild_MList").GetComponent<UjScrollView>();
            _scrlMemberList.InitLink(_scrlMemberList.gameObject, "Item_UIGuild_MList");
            _scrlMemberList.Reposition(null);
            _scrlMemberList.gameObject.SetActive(false);

            _scrlEventList = _panelTransform.Find("SV_UIGuild_MsgList").GetComponent<UjScrollView>();
            _scrlEventList.InitLink(_scrlEventList.gameObject, "Item_UIGuild_MsgList");
            _scrlEventList.Reposition(null);
            _scrlEventList.gameObject.SetActive(false);

            _scrlApplyList = _panelTransform.Find("SV_UIGuild_apply").GetComponent<UjScrollView>();
            _scrlApplyList.InitLink(_scrlApplyList.gameObject, "Item_UIGuild_apply");
            _scrlApplyList.Reposition(null);
            _scrlApplyList.gameObject.SetActive(false);
        }

        /// <summary>
        /// Subscribes the window itself to detail replies, so its ID lists and the Apply tab are
        /// rebuilt whenever the guild data changes. The panel starts hidden until the overview's
        /// member tile opens it.
        /// </summary>
        protected override void V_Create_End()
        {
            attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_GUILD_DETAIL_REPLY).observer);
            attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_GUILD_MEMBERLIST_REPLY).observer);
            forceVisible = false;
        }

        /// <summary>
        /// Label 3022 is formatted as current member count and maximum, so the count is refreshed
        /// each time labels are processed.
        /// </summary>
        protected override void V_ProcessLabel()
        {
            SetUILabel("Main/Toggle/Toggle_Member/Label", TableManager.GetString(3017));
            SetUILabel("Main/Toggle/Toggle_Msg/Label", TableManager.GetString(3029));
            SetUILabel("Main/Toggle/Toggle_Apply/Label", TableManager.GetString(3030));
            SetUILabel("Main/Label_Number", string.Format(TableManager.GetString(3022), PlayerData.instance.guildMgr._members.Count, PlayerData.instance.guildMgr.maxmember));
        }

        /// <summary>
        /// Handles clicks only. Checks run in order and the first match wins, so the close button
        /// and the background are tested before the broader hierarchy tests. Unity's
        /// Transform.IsChildOf is also true for the transform itself, which is why row equality is
        /// checked before the child test in the list branches.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool res = false;
            if(e.eventType.Equals(NguiEventType.onClick)){

                if(e.fromGameObj.Equals(_objClose))
                {
                    forceVisible = false;
                    res = true;
                }
                else if(e.fromGameObj.transform.IsChildOf(_panOption.transform))
                {
                    // The tab name comes from the first toggle whose value is on; if none is on,
                    // the empty name matches no tab and ProcessGo leaves every list hidden.
                    string listOpenName = string.Empty;

                    foreach(UIToggle toggle in _panOption.GetComponentsInChildren<UIToggle>())
                    {
                        if(toggle.value)
                        {
                            listOpenName = toggle.name;
                            break;
                        }
                    }
                   
                   ProcessGo(listOpenName);
                }
                else if(e.fromGameObj.Equals(_btnAddMaxCount))
                {
                    // Buying more member slots: the confirm text uses param6 and param5 of row
                    // 446, and the confirm list resends the guild's current name, picture index,
                    // message and minimum level, followed by true, to requestGuildDetailUpdate.
                    FormulaRow info = TableManager.GetItem<FormulaTable, FormulaRow>(446);
                    (MainBaseBehaviour.procMgr as GameProcMgr).showMsgBox2(string.Empty, string.Format(TableManager.GetString(3088),
                                                                                                          (int)info.param6, (int)info.param5),
                                                                                (proc as ProcGuild).ButtonAction,
                                                                                new ArrayList(){
                                                                                        "requestGuildDetailUpdate",
                                                                                        PlayerData.instance.guildMgr.guildname,
                                                                                        PlayerData.instance.guildMgr.picindex,
                                                                                        PlayerData.instance.guildMgr.guildmsg,
                                                                                        PlayerData.instance.guildMgr.minlevel,
                                                                                        true});
                }
                else if (e.fromGameObj.transform.IsChildOf(_scrlMemberList.transform))
                {
                    // Walks every member key: a click on the row itself only selects it, while a
                    // click on a child object is matched by the child's name. The loop stops at
                    // the first row containing the clicked child.
                    foreach (string strKey in _scrlMemberList.GetAllKey<string>())
                    {
                        if (e.fromGameObj.Equals(_scrlMemberList.GetItem<string>(strKey)))
                        {
                            Select(strKey, _scrlMemberList, e.fromGameObj);
                        }
                        else if (e.fromGameObj.transform.IsChildOf(_scrlMemberList.GetItem<string>(strKey).transform))
                        {
                            if (e.fromGameObj.name.Equals(@"1Btn_invitefriend"))
                            {
                                (MainBaseBehaviour.procMgr as GameProcMgr).showMsgBox2(string.Empty, TableManager.GetString(715),
                                                                                            (proc as ProcGuild).ButtonAction,
                                                                                            new ArrayList(){
                                                                                                "requestInviteFriend",
                                                                                                strKey
                                                                                            });
                            }
                            else if (e.fromGameObj.name.Equals(@"4Btn_fire"))
                            {
                                (MainBaseBehaviour.procMgr as GameProcMgr).showMsgBox2(string.Empty, TableManager.GetString(3055),
                                                                                            (proc as ProcGuild).ButtonAction,
                                                                                            new ArrayList(){
                                    "requestGuildKick",
                                    strKey
                                    });
                            }
                            else if (e.fromGameObj.name.Equals(@"2Btn_chairman"))
                            {
                                // The confirm text depends on the target's current type: 64 or
                                // above uses 3058, anything lower uses 3057. Both send
                                // requestGuildPromote with the target's key.
                                int iType = PlayerData.instance.guildMgr.getMember(strKey).iType;

                                (MainBaseBehaviour.procMgr as GameProcMgr).showMsgBox2(string.Empty, TableManager.GetString((uint)(iType >= 64 ? 3058 : 3057)),
                                                                                            (proc as ProcGuild).ButtonAction,
                                                                                            new ArrayList(){
                                                                                               "requestGuildPromote",
                                                                                                strKey
                                                                                            });
                            }
                            else if (e.fromGameObj.name.Equals(@"3Btn_Demote"))
                            {
                                (MainBaseBehaviour.procMgr as GameProcMgr).showMsgBox2(string.Empty, TableManager.GetString(3060),
                                                                                            (proc as ProcGuild).ButtonAction,
                                                                                            new ArrayList(){
                                   "requestGuildDemote",
                                    strKey
                                    });
                            }
                            else if (e.fromGameObj.name.Equals(@"playerPic"))
                            {
                                // The member key is the player ID. Clicking another member's
                                // picture opens the player card with their name and level;
                                // clicking one's own picture shows message 9407 instead.
                                GuildMember member = PlayerData.instance.guildMgr.getMember(strKey);
                                if (!strKey.Equals(PlayerData.instance.pid))
                                {
                                    (proc as ProcGuild).GetWndClass<UIGuildMsgBox>(DefWndNameID.UI_GUILD_MSGBOX).OpenMsgBox(strKey, member.nickname, member.level);
                                }
                                else
                                {
                                    MainBaseBehaviour.procMgr.showMsgBox(string.Empty, Main.GetDefString(9407));
                                }
                            }
                            res = true;
                            break;
                        }
                    }
                }
                else if (e.fromGameObj.transform.IsChildOf(_scrlApplyList.transform))
                {
                    // Applicant rows work like member rows. Btn_ok and Btn_no both call
                    // requestGuildAppvoval with the applicant key and true or false respectively,
                    // each after its own confirmation text.
                    foreach (string strKey in _scrlApplyList.GetAllKey<string>())
                    {
                        if (e.fromGameObj.Equals(_scrlApplyList.GetItem<string>(strKey)))
                        {
                            Select(strKey, _scrlApplyList, e.fromGameObj);
                        }
                        else if (e.fromGameObj.transform.IsChildOf(_scrlApplyList.GetItem<string>(strKey).transform))
                        {
                            if (e.fromGameObj.name.Equals("Btn_ok"))
                            {
                                (MainBaseBehaviour.procMgr as GameProcMgr).showMsgBox2(string.Empty, TableManager.GetString(3074),
                                                                                                (proc as ProcGuild).ButtonAction,
                                                                                                new ArrayList(){
                                    "requestGuildAppvoval",
                                    strKey,
                                    true
                                    });
                            }
                            else if (e.fromGameObj.name.Equals("Btn_no"))
                            {
                                (MainBaseBehaviour.procMgr as GameProcMgr).showMsgBox2(string.Empty, TableManager.GetString(3075),
                                                                                                (proc as ProcGuild).ButtonAction,
                                                                                                new ArrayList(){
                                    "requestGuildAppvoval",
                                    strKey,
                                    false
                                    });
                            }
                            res = true;
                            break;
                        }
                    }
                }
                else if(e.fromGameObj.Equals(_bgObj))
                {
                    // Clicking the dimmed background closes the panel, like the close button.
                    forceVisible = false;
                    res = true;
                }
            }
            return res;
        }

        /// <summary>
        /// On showing, the first toggle found under the tab panel is switched on and its list is
        /// drawn, so the panel always opens on that tab whatever tab was open before.
        /// </summary>
        protected override void V_postVisible(bool bVisible)
        {
            if (bVisible)
            {
                UIToggle toggle = _panOption.GetComponentInChildren<UIToggle>();
                if (toggle != null)
                {
                    toggle.value = true;
                    ProcessGo(toggle.gameObject.name);
                }
            }
        }

        /// <summary>
        /// Rebuilds the row key lists: getAllID(10) for members and getAllID(11) for applicants.
        /// The Apply tab is active only when the player's own member type is at least 64. Labels
        /// are refreshed, and the tab that is currently on is redrawn with the new data.
        /// </summary>
        protected override void V_onNetReplySubjectNotify(Subject suject, eSubjectKind notifyKind, ArrayList args)
        {
            switch (notifyKind)
            {
                case eSubjectKind.ON_UPDATE_GUILD_DETAIL_REPLY:
                    _memberlistID = PlayerData.instance.guildMgr.getAllID(10);
                    _applylistID = PlayerData.instance.guildMgr.getAllID(11);

                    if (PlayerData.instance.guildMgr.getMember(PlayerData.instance.pid) != null)
                    {
                        _panOption.transform.Find(@"Toggle_Apply").gameObject.SetActive(PlayerData.instance.guildMgr.getMember(PlayerData.instance.pid).iType >= 64);
                    }

                    V_ProcessLabel();

                    _panOption.GetComponentsInChildren<UIToggle>().ForEach(toggle =>
                        {
                            if (toggle.value)
                            {
                                ProcessGo(toggle.name);
                            }
                        });
                    break;
            }
        }

        /// <summary>
        /// Hides all three lists and shows the one whose tab shares the clicked toggle's name. The
        /// tab panel's children must therefore stay in the order members, events, applications: a
        /// name equal to child 1's name, for example, shows the event list sized to the current
        /// event count.
        /// </summary>
        private void ProcessGo(string listString = null)
        { 
            _scrlMemberList.gameObject.SetActive(false);
            _scrlEventList.gameObject.SetActive(false);
            _scrlApplyList.gameObject.SetActive(false);

            if (listString.Equals(_panOption.transform.GetChild(0).name))
            {
                _scrlMemberList.Reposition(null);
                _scrlMemberList.SetContent(_memberlistID.Count, UpdateMember);
                _scrlMemberList.gameObject.SetActive(true);
            }
            else if (listString.Equals(_panOption.transform.GetChild(1).name))
            {
                _scrlEventList.Reposition(null);
                _scrlEventList.SetContent(PlayerData.instance.guildMgr._events.Count, UpdateEvent);
                _scrlEventList.gameObject.SetActive(true);
            }
            else if (listString.Equals(_panOption.transform.GetChild(2).name))
            {
                _scrlApplyList.Reposition(null);
                _scrlApplyList.SetContent(_applylistID.Count, UpdateApply);
                _scrlApplyList.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Row callback of the member scroll view: tags the row with a KeyDataScript holding the
        /// member's player ID, which Select later compares, then draws it.
        /// </summary>
        private void UpdateMember(Transform obj, int index)
        {
            obj.gameObject.SetActive(true);
            KeyDataScript strIndex = obj.GetComponent<KeyDataScript>();
            if (strIndex == null)
            {
                strIndex = obj.gameObject.AddComponent<KeyDataScript>();
            }
            strIndex.stringKey = _memberlistID[index];
            this.setupMember(obj.gameObject, PlayerData.instance.guildMgr.getMember(_memberlistID[index]));
        }

        /// <summary>
        /// Fills one member row. The UID label is filled only in Develop game mode. Job and star
        /// sprites come from the member's card row and fall back to 0 when that row is missing.
        /// </summary>
        void setupMember(GameObject obj, GuildMember member)
        {
            if (obj == null)
            {
                return;
            }
            Transform parent = obj.transform;

            parent.Find("playerPic/Label_UID").GetComponent<UILabel>().text = gDefines.GameMode != gDefines.eGameMode.Develop ? string.Empty : member.PID;
            parent.Find("playerPic/01_Icon_Property").GetComponent<UISprite>().spriteName = string.Format("Property_{0}", member.cardForce);

            GoodGuyRow goodguyInfo = TableManager.GetItem<GoodGuyTable, GoodGuyRow>((uint)member.cardID);
            parent.Find("playerPic/01_Icon_Job").GetComponent<UISprite>().spriteName = string.Format("profession_{0}", goodguyInfo == null ? 0 : goodguyInfo.classID);
            parent.Find("playerPic/01_Label_Star/BackGround").GetComponent<UISprite>().spriteName = string.Format("star{0}", goodguyInfo == null ? 0 : goodguyInfo.starNumber);
            UITexture tex = parent.Find("playerPic/01_Icon").GetComponent<UITexture>();
            tex.enabled = true;
            IconLoader.Instance.loadIcon(TableManager.getCardIcon((uint)member.cardID), tex);

            parent.Find("Label_playerName").GetComponent<UILabel>().text = string.Format("{0}  ({1})", member.nickname, string.Format(TableManager.GetString(1002), member.level));
            parent.Find("Label_Point").GetComponent<UILabel>().text = string.Format(TableManager.GetString(3032), member.iContribution);

            // Only the CHAIRMAN and VICE types get a title sprite; every other type clears it.
            UISprite tilte = parent.Find("Sprite_playerTilteicon").gameObject.GetComponent<UISprite>();
            if (tilte != null)
            {
                switch ((GuildMemberType)member.iType)
                { 
                    case GuildMemberType.CHAIRMAN:
                       tilte.spriteName = "Guild_001";
                       break;
                    case GuildMemberType.VICE:
                       tilte.spriteName = "Guild_002";
                       break;
                    default:
                       tilte.spriteName = string.Empty;
                       break;
                }
            }
            parent.Find("playerPic/01_Label_Level/Text").GetComponent<UILabel>().text = member.cardLevel.ToString();
            // The friend marker is shown only for friends other than the player.
            parent.Find("Sprite_f").gameObject.SetActive(member.isFriend == true && !PlayerData.instance.pid.Equals(member.PID));

            // The server time difference for the last login is shown by its magnitude, whatever
            // its sign; for example, -3600 is shown as 3600.
            int leftTIme = TimeCounter.getServerTimeLeft((int)member.lastloginTime);
            if (leftTIme < 0)
            {
                leftTIme = -leftTIme;
            }
            parent.Find("Label_loginTime").GetComponent<UILabel>().text = string.Format(TableManager.GetString(3033) + ToolsHelp.convertTimeToStr(leftTIme), new object[0]);
            // The action buttons appear only on the selected row, the one whose Sprite_Choose
            // Select has switched on.
            parent.Find("Button_job").gameObject.SetActive(parent.Find("Sprite_Choose").gameObject.activeSelf);

            if (parent.Find("Sprite_Choose").gameObject.activeSelf)
            {
                // Button rules compare the target's type with the player's own. For example, with
                // own type 64 and target 1, promote is shown (1 < 128 and 1 < 64) and demote and
                // kick are hidden; with own type 128 and target 64, promote, demote and kick are
                // all shown. No action button other than invite is ever shown on the player's own
                // row, and invite is hidden there too.
                bool bShow = false;
                GuildMember mywlefInfo = PlayerData.instance.guildMgr.getMember(PlayerData.instance.pid);

                bShow = !member.isFriend && !mywlefInfo.PID.Equals(member.PID);
                parent.Find("Button_job/1Btn_invitefriend").gameObject.SetActive(bShow);

                bShow = member.iType < 128 && member.iType < mywlefInfo.iType && !mywlefInfo.PID.Equals(member.PID);
                parent.Find("Button_job/2Btn_chairman").gameObject.SetActive(bShow);

                bShow = member.iType > 1 && member.iType <= mywlefInfo.iType && !mywlefInfo.PID.Equals(member.PID);
                parent.Find("Button_job/3Btn_Demote").gameObject.SetActive(bShow);

                bShow = mywlefInfo.iType == 128 && !mywlefInfo.PID.Equals(member.PID);
                parent.Find("Button_job/4Btn_fire").gameObject.SetActive(bShow);

                // Hidden buttons leave gaps, so the grid is told to re-lay out its visible
                // children.
                parent.Find("Button_job").GetComponent<UIGrid>().repositionNow = true;
            }
        }

        /// <summary>
        /// Row callback of the event list: indexes past the current event count hide the row, and
        /// the row's key is the event's index rather than an ID.
        /// </summary>
        private void UpdateEvent(Transform obj, int index)
        {
            if (index >= PlayerData.instance.guildMgr._events.Count)
            {
                obj.gameObject.SetActive(false);
                return;
            }

            obj.gameObject.SetActive(true);
            KeyDataScript strIndex = obj.GetComponent<KeyDataScript>();
            if (strIndex == null)
            {
                strIndex = obj.gameObject.AddComponent<KeyDataScript>();
            }
            strIndex.key = index;
            this.setupEvent(obj.gameObject, PlayerData.instance.guildMgr._events[index]);
        }

        /// <summary>
        /// Builds the event text from its type. A promotion whose value is 128 uses text 3405, any
        /// other promotion 3404, and an unlisted event type leaves the label empty.
        /// </summary>
        void setupEvent(GameObject obj, GuildEvent gevent)
        {
            if (gevent == null)
            {
                return;
            }
            if (obj == null)
            {
                return;
            }

            Transform parent = obj.transform;
            string msgStr = string.Empty;
            switch ((GuildEventType)gevent.iType)
            {
                case GuildEventType.GUILDMEMBERADD:
                   msgStr = string.Format(TableManager.GetString(3401), gevent.nicknametarget, gevent.nicknameaction);
                   break;
                case GuildEventType.GUILDMEMBERLEAVE:
                   msgStr = string.Format(TableManager.GetString(3402), gevent.nicknametarget);
                   break;
                case GuildEventType.GUILDMEMBERKICK:
                   msgStr = string.Format(TableManager.GetString(3403), gevent.nicknametarget);
                   break;
                case GuildEventType.GUILDMEMBERPROMOTE:
                   int iMsgID = gevent.iValue == 128 ? 3405 : 3404;
                   msgStr = string.Format(TableManager.GetString((uint)iMsgID), gevent.nicknametarget, gevent.nicknameaction);
                   break;
                case GuildEventType.GUILDMEMBERDEMOTE:
                   msgStr = string.Format(TableManager.GetString(3406), gevent.nicknametarget, gevent.nicknameaction);
                   break;
            }
            parent.Find("Label_news").GetComponent<UILabel>().text = msgStr;
            

            // The event time is shown by its magnitude, as in setupMember, using template 3034.
            int leftTIme = TimeCounter.getServerTimeLeft((int)gevent.iTime);
            if (leftTIme < 0)
            {
                leftTIme = -leftTIme;
            }
            parent.Find("Label_loginTime").GetComponent<UILabel>().text = string.Format(TableManager.GetString(3034), ToolsHelp.convertTimeToStr(leftTIme));
        }

        /// <summary>
        /// Row callback of the applicant list: the row key is the applicant's ID from _applylistID,
        /// and the row is drawn from getApply for that ID.
        /// </summary>
        private void UpdateApply(Transform obj, int index)
        {
            obj.gameObject.SetActive(true);
            KeyDataScript strIndex = obj.GetComponent<KeyDataScript>();
            if (strIndex == null)
            {
                strIndex = obj.gameObject.AddComponent<KeyDataScript>();
            }
            strIndex.stringKey = _applylistID[index];
            this.setupApply(obj.gameObject, PlayerData.instance.guildMgr.getApply(_applylistID[index]));
        }

        /// <summary>
        /// Fills one applicant row in the same layout as a member row, with team level and
        /// application time instead of contribution and login.
        /// </summary>
        void setupApply(GameObject obj, GuildApply apply)
        {
            if (obj == null)
            {
                return;
            }
            Transform parent = obj.transform;

            parent.Find("playerPic/Label_UID").GetComponent<UILabel>().text = gDefines.GameMode != gDefines.eGameMode.Develop ? string.Empty : (string)apply.PID;

            parent.Find("playerPic/01_Icon_Property").GetComponent<UISprite>().spriteName = string.Format("Property_{0}", apply.cardForce);

            GoodGuyRow goodguyInfo = TableManager.GetItem<GoodGuyTable, GoodGuyRow>((uint)apply.cardID);
            parent.Find("playerPic/01_Icon_Job").GetComponent<UISprite>().spriteName = string.Format("profession_{0}", goodguyInfo == null ? 0 : goodguyInfo.classID);

            parent.Find("playerPic/01_Label_Star/BackGround").GetComponent<UISprite>().spriteName = string.Format("star{0}", goodguyInfo == null ? 0 : goodguyInfo.starNumber);
            UITexture tex = parent.Find("playerPic/01_Icon").GetComponent<UITexture>();
            tex.enabled = true;
            IconLoader.Instance.loadIcon(TableManager.getCardIcon((uint)apply.cardID), tex);

            parent.Find("Label_playerName").GetComponent<UILabel>().text = apply.nickname;
            parent.Find("Label_teamLevel").GetComponent<UILabel>().text = string.Format(TableManager.GetString(1002), (int)apply.level);
            parent.Find("playerPic/01_Label_Level/Text").GetComponent<UILabel>().text = apply.cardLevel.ToString();

            int leftTIme = TimeCounter.getServerTimeLeft((int)apply.applyTime);
            if (leftTIme < 0)
            {
                leftTIme = -leftTIme;
            }
            parent.Find("Label_loginTime").GetComponent<UILabel>().text = string.Format(TableManager.GetString(3031), ToolsHelp.convertTimeToStr(leftTIme));
            // The accept and reject buttons show only on the selected applicant row.
            parent.Find("Btn_Apply").gameObject.SetActive(parent.Find("Sprite_Choose").gameObject.activeSelf);
        }

        /// <summary>
        /// Selects the row with the given key in the given list. Keys not in the list are ignored.
        /// The loop then clears every row's choose marker and switches on only the row whose
        /// KeyDataScript key matches, so exactly one row stays marked. UpdateContent redraws the
        /// rows so setupMember and setupApply re-evaluate the button visibility tied to that
        /// marker.
        /// </summary>
        private void Select(string strId, UjScrollView scrl, GameObject obj = null)
        {
            if(!scrl.GetAllKey<string>().Contains(strId)){
                return;
            }
            if (obj != null)
            {
                obj.transform.Find("Sprite_Choose").gameObject.SetActive(true);
            }
            Transform trans = null;
            GameObject item = null;
            foreach (string strKey in scrl.GetAllKey<string>())
            {
                // Rows that GetItem does not return are skipped.
                item = scrl.GetItem<string>(strKey, true);
                if (item == null)
                {
                    continue;
                }
                trans = item.transform;
                trans.Find("Sprite_Choose").gameObject.SetActive(false);
                if (strId.Equals(trans.GetComponent<KeyDataScript>().stringKey))
                {
                    trans.Find("Sprite_Choose").gameObject.SetActive(true);
                }

                if (trans.Find("Button_job") != null)
                {
                    trans.Find("Button_job").GetComponent<UIGrid>().repositionNow = true;
                }
            }

            scrl.UpdateContent(null);
        }

        /// <summary>
        /// Cached controls found in V_Create; _panOption is the tab panel whose children name the
        /// three lists.
        /// </summary>
        private GameObject _bgObj = null;
        private GameObject _objClose = null;
        private GameObject _panOption = null;
        private UILabel _lblMemberCount = null;
        private GameObject _btnAddMaxCount = null;
        private UjScrollView _scrlMemberList = null;
        private UjScrollView _scrlEventList = null;
        private UjScrollView _scrlApplyList = null;

        /// <summary>
        /// Member player IDs in display order; a member row's index is a position in this list.
        /// </summary>
        private List<string> _memberlistID = new List<string>();
        /// <summary>
        /// Applicant IDs in display order, from getAllID(11), used the same way by UpdateApply.
        /// </summary>
        private List<string> _applylistID = new List<string>(); 
    }

    /// <summary>
    /// Scrollable list of guilds returned by a search or refresh; each row offers applying or
    /// withdrawing an application.
    /// </summary>
    class UIGuildList : WndBase
    {
        public UIGuildList(ProcBase proc) : base(proc)
        {
            _prefabName = DefWndNameID.UI_GUILD_LIST;
            _bUIRoot = false;
            _pixelPerfect = false;
        }

        protected override void V_Create()
        {
            // The scroll view sits on the window's own panel, and its rows use the
            // "Item_UIGuildList" template.
            _ScrollView = _panelTransform.GetComponent<UjScrollView>();
            _ScrollView.InitLink(_ScrollView.gameObject, "Item_UIGuildList");
            _ScrollView.Reposition(null);
        }

        protected override void V_Create_End()
        {
            // Fills the list as soon as the window exists, from whatever guild IDs are already
            // loaded.
            UpdateListAll();
        }

        /// <summary>
        /// Any click on or inside a row is passed to OnSelectItem with that row's key; clicks
        /// outside the rows are not consumed.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool res = false;
            if (e.eventType.Equals(NguiEventType.onClick))
            {
                foreach (string strKey in _ScrollView.GetAllKey<string>())
                {
                    if (e.fromGameObj.transform.IsChildOf(_ScrollView.GetItem<string>(strKey).transform))
                    {
                        OnSelectItem(strKey, e.fromGameObj);
                        res = true;
                        break;
                    }
                }

            }
            return res;
        }

        protected override void V_ProcessLabel()
        {
            // Redrawing the rows reapplies their localized texts.
            _ScrollView.UpdateContent(null);
        }

        /// <summary>
        /// Showing the list hides the creation form and the member panel.
        /// </summary>
        protected override void V_postVisible(bool isVisible)
        {
            if (isVisible)
            {
                proc.GetWnd(DefWndNameID.UI_GUILD_BUILD).forceVisible = false;
                proc.GetWnd(DefWndNameID.UI_GUILD_MEMBER).forceVisible = false;
            }
        }

        protected override void V_Destroy()
        {
            forceVisible = false;
        }

        /// <summary>
        /// Row callback: indexes past the guild count hide the row; otherwise the row is tagged
        /// with the guild ID and drawn.
        /// </summary>
        private void UpdateItem(Transform obj, int index)
        {
            if (index >= _guildList.Count)
            {
                obj.gameObject.SetActive(false);
                return;
            }

            obj.gameObject.SetActive(true);
            KeyDataScript strIndex = obj.GetComponent<KeyDataScript>();
            if (strIndex == null)
            {
                strIndex = obj.gameObject.AddComponent<KeyDataScript>();
            }
            strIndex.stringKey = _guildList[index];
            this.SetItemData(index, obj.gameObject);
        }

        /// <summary>
        /// Draws the guild at the given index; indexes past the list are ignored.
        /// </summary>
        private void SetItemData(int nItemIndex, GameObject item)
        {
            if (nItemIndex < _guildList.Count)
            {
                Guild data = PlayerData.instance.guildMgr.getGuild(_guildList[nItemIndex]);
                setupObj(data, item);
            }
        }

        /// <summary>
        /// Button_delete withdraws an application and Button_give sends one, both through
        /// requestGuildApply with the guild ID and false or true, after confirmation texts 3071 and
        /// 3041. Other clicks on a row do nothing.
        /// </summary>
        private void OnSelectItem(string ID, GameObject item)
        {
            if (item.name.Equals("Button_delete"))
            {
                (MainBaseBehaviour.procMgr as GameProcMgr).showMsgBox2(string.Empty, TableManager.GetString(3071),
                                                                            (proc as ProcGuild).ButtonAction,
                                                                            new ArrayList(){
                                   "requestGuildApply",
                                    ID,
                                    false
                                   });
            }
            else if (item.name.Equals("Button_give"))
            {

                (MainBaseBehaviour.procMgr as GameProcMgr).showMsgBox2(string.Empty, TableManager.GetString(3041),
                                                                            (proc as ProcGuild).ButtonAction,
                                                                            new ArrayList(){
                                   "requestGuildApply",
                                    ID,
                                    true
                                   });
            }
        }

        /// <summary>
        /// Replaces the key list with getAllID(0) and resizes the scroll view to it, then lets the
        /// lobby check whether a search returned exactly the searched guild.
        /// </summary>
        public void UpdateListAll()
        {
            _guildList.Clear();
            _guildList = PlayerData.instance.guildMgr.getAllID(0);
            _ScrollView.SetContent(_guildList.Count, UpdateItem);

            if (proc.GetWnd(DefWndNameID.UI_GUILD) != null)
            {
                (proc.GetWndClass<UIGuild>(DefWndNameID.UI_GUILD)).IsSearch();
            }
        }

        /// <summary>
        /// Draws one guild row. A picture index at or past the icon list is clamped to the last
        /// icon; for example, with 5 icons an index of 7 loads icon 4.
        /// </summary>
        void setupObj(Guild guild, GameObject obj = null)
        {
            Transform parent = obj.transform;

            UITexture tex = parent.Find("playerPic/01_Icon").GetComponent<UITexture>();
            tex.enabled = true;

            int picIndex = guild.iPicIndex;
            if (picIndex >= (proc as ProcGuild).strIcon.Count)
            {
                picIndex = (proc as ProcGuild).strIcon.Count - 1;
            }
            IconLoader.Instance.loadIcon((proc as ProcGuild).strIcon[picIndex], tex);



            if (parent.Find("playerPic/Label_UID") != null)
            {
                parent.Find("playerPic/Label_UID").GetComponent<UILabel>().text = gDefines.GameMode != gDefines.eGameMode.Develop ? string.Empty : (string)guild.ID;
            }
            parent.Find("Label_GuildName").GetComponent<UILabel>().text = guild.strName;
            parent.Find("Label_Num").GetComponent<UILabel>().text = string.Format(TableManager.GetString(3022), guild.iMemCount, guild.iMaxMem);
            parent.Find("Label_teamLevel").GetComponent<UILabel>().text = string.Format(TableManager.GetString(3005), guild.iMinLevel);
            // The apply button and the applying label with its cancel button are mutually
            // exclusive, driven by bIsApplying.
            parent.Find("Button_give").gameObject.SetActive(!guild.bIsApplying);
            parent.Find("Button_delete").gameObject.SetActive(guild.bIsApplying);
            parent.Find("Label_have").gameObject.SetActive(guild.bIsApplying);

            //多語系
            parent.Find("Button_give/Label").GetComponent<UILabel>().text = TableManager.GetString(3006);
            parent.Find("Label_have").GetComponent<UILabel>().text = TableManager.GetString(3007);
        }

        /// <summary>
        /// Guild IDs in display order, replaced by UpdateListAll.
        /// </summary>
        private UjScrollView _ScrollView;
        private List<string> _guildList = new List<string>();
    }

    /// <summary>
    /// Lobby for players without a guild: two tabs switch between the guild list and the creation
    /// form, with a search box and a refresh button for the list.
    /// </summary>
    class UIGuild : WndBase
    {
        private GameObject _refreshBtn;
        private GameObject _searchPanel;
        private GameObject _searchBtn;
        private UILabel _lbsearchID;
        private GameObject _togglePanel;

        public UIGuild(ProcBase proc) : base(proc)
		{
           _prefabName = DefWndNameID.UI_GUILD;
           _pixelPerfect = false;
		}

        protected override void V_Create()
		{
            _refreshBtn=_panelTransform.Find("Btn_Fresh").gameObject;
            _searchPanel = _panelTransform.Find("Search").gameObject;
            _searchBtn=_searchPanel.transform.Find("Button_search").gameObject;
            _lbsearchID=_searchPanel.transform.Find("Input_search/Label").GetComponent<UILabel>();
            _togglePanel = _panelTransform.Find("ToggleList").gameObject;
        }

		protected override void V_Create_End()
		{
            base.V_Create_End();
        }

        protected override void V_postVisible(bool isVisible)
        {
            // The guild list follows the lobby's visibility. Hiding the lobby also hides the
            // creation form, while showing it hides the overview.
            proc.GetWnd(DefWndNameID.UI_GUILD_LIST).forceVisible = isVisible;

            _searchPanel.SetActive(isVisible);
            _refreshBtn.SetActive(isVisible);

            if (!isVisible)
            {
                proc.GetWnd(DefWndNameID.UI_GUILD_BUILD).forceVisible = isVisible;
            }
            else
            {
                proc.GetWnd(DefWndNameID.UI_GUILD_VIEW).forceVisible = !isVisible;
            }
        }

        protected override void V_ProcessLabel()
        {
            SetUILabel("ToggleList/Toggle_List/Label", TableManager.GetString(3002));
            SetUILabel("ToggleList/Toggle_Build/Label", TableManager.GetString(3003));
            SetUILabel("Search/Input_search/Label", TableManager.GetString(3008));
            SetUILabel("Search/Button_search/Label", TableManager.GetString(3009));
            SetUILabel("Btn_Fresh/Label", TableManager.GetString(410));
            SetUILabel("Title/Label", TableManager.GetString(3001));
        }

		/// <summary>
		/// Every click is consumed (res is set true for any click). Search, tab and refresh clicks
		/// each trigger their own action below.
		/// </summary>
		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
            bool res = false;
            if (e.eventType == NguiEventType.onClick)
            {
                if (e.fromGameObj.Equals(_searchBtn))
                {
                    // The search text is sent only if it parses as an unsigned 64-bit number; any
                    // other text is sent as an empty string. For example, "12345" is sent as is
                    // and "abc" as "".
                    string str = _lbsearchID.text;
                    try
                    {
                        Convert.ToUInt64(str);
                    }
                    catch (FormatException)
                    {
                        str = string.Empty;
                    }

                    NetRequest.instance.requestGuildSearch(str);
                    MainBaseBehaviour.procMgr.showWaiting(true);
                }
                else if (e.fromGameObj.transform.IsChildOf(_togglePanel.transform))
                {
                    // Tabs are told apart by whether their name contains "List" or "Build"; search
                    // and refresh are only active on the list tab.
                    if (e.fromGameObj.name.Contains("List"))
                    {
                        proc.GetWnd(DefWndNameID.UI_GUILD_LIST).forceVisible = true;
                        _searchPanel.SetActive(true);
                        _refreshBtn.SetActive(true);
                    }
                    else if (e.fromGameObj.name.Contains("Build"))
                    {
                        proc.GetWnd(DefWndNameID.UI_GUILD_BUILD).forceVisible = true;
                        _searchPanel.SetActive(false);
                        _refreshBtn.SetActive(false);
                    }
                }
                else if (e.fromGameObj.Equals(_refreshBtn))
                {
                    // Refresh requests the guild details again; the reply hides the spinner.
                    NetRequest.instance.requestGuildDetail();
                    MainBaseBehaviour.procMgr.showWaiting(true);
                }

                res = true;
            }

            return res;
		}

        /// <summary>
        /// Called after each list update. When the search box is not empty, exactly one guild came
        /// back and its ID equals the search text, the player is offered a confirm box with that
        /// guild's name, member count, maximum and minimum level to apply at once, unless an
        /// application is already pending.
        /// </summary>
        public void IsSearch()
        { 
            if(_lbsearchID.text.Length == 0)
            {
                return;
            }

            List<string> data = PlayerData.instance.guildMgr.getAllID(0);

            if (data.Count == 1 && data[0].Equals(_lbsearchID.text))
            {
                Guild guild = PlayerData.instance.guildMgr.getGuild(data[0]);

                if (!guild.bIsApplying)
                {
                    (MainBaseBehaviour.procMgr as GameProcMgr).showMsgBox2(string.Empty, string.Format(TableManager.GetString(3064), guild.strName, guild.iMemCount, guild.iMaxMem, guild.iMinLevel),
                                                                            (proc as ProcGuild).ButtonAction,
                                                                            new ArrayList(){
                                   "requestGuildApply",
                                    guild.ID,
                                    true
                                    });
                }
            }
        }
    }

    /// <summary>
    /// Small player card opened from the member list; it keeps the selected player's ID and name
    /// until closed so the whisper button can pass them to the chat room.
    /// </summary>
    class UIGuildMsgBox : WndBase
    {
        private GameObject _close = null;
        private GameObject _whisper = null;

        private UILabel _teamName = null;
        private UILabel _playerLevel = null;
        private UILabel _playerGuild = null;
        private string _pid = string.Empty;
        private string _name = string.Empty;

        public UIGuildMsgBox(ProcBase proc)
            : base(proc)
        {
            // Uses the chat room's card prefab rather than a DefWndNameID entry.
            _prefabName = "UI_ChatRoom_secret";
            _pixelPerfect = false;
        }

        protected override void V_Create()
        {
            _close = _panelTransform.Find("Main/Button_cancel").gameObject;
            _whisper = _panelTransform.Find("Main/Btn_SentPrivateChat").gameObject;
            _teamName = _panelTransform.Find("Main/Info/Label_TeamName").GetComponent<UILabel>();
            _playerLevel = _panelTransform.Find("Main/Info/Label_PlayerLevel").GetComponent<UILabel>();
            _playerGuild = _panelTransform.Find("Main/Info/Label_PlayeGuild").GetComponent<UILabel>();

            forceVisible = false;
        }

        protected override void V_ProcessLabel()
        {
            SetUILabel("Main/Btn_SentPrivateChat/Label", TableManager.GetString(9403));
        }

        protected override void V_postVisible(bool isVisible)
        {
            // The guild line of the card is always hidden when shown; hiding the card resets the
            // stored ID and name.
            if (isVisible)
            {
                _playerGuild.gameObject.SetActive(false);
            }
            else
            {
                _pid = string.Empty;
                _name = string.Empty;
            }
        }

        /// <summary>
        /// Every event is reported as handled. The whisper button opens the chat room on page 2 and
        /// passes the stored target before the card is hidden, while _pid and _name still hold the
        /// values that V_postVisible resets on hiding; the member panel is closed too.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            if (e.eventType.Equals(NguiEventType.onClick))
            {
                if (e.fromGameObj.Equals(_close))
                {
                    visible = false;
                }
                else if (e.fromGameObj.Equals(_whisper))
                {
                    (_proc as ProcGuild).showChatRoom(true, 2);
                    (_proc as ProcGuild).setPrivateMsgInfo(_pid, _name);
                    visible = false;
                    (_proc as ProcGuild).GetWndClass<UIGuildMember>(DefWndNameID.UI_GUILD_MEMBER).visible = false;
                }
            }
            return true;
        }

        /// <summary>
        /// Does nothing while the card is already open, so a second picture click cannot replace
        /// the shown player. The labels use fixed English prefixes rather than table strings.
        /// </summary>
        public void OpenMsgBox(string pid, string name, int level)
        {
            if (visible)
            {
                return;
            }
            visible = true;

            _teamName.text = string.Format("TeamName:{0}", name);
            _playerLevel.text = string.Format("PlayerLevel:{0}", level);

            _pid = pid;
            _name = name;
        }
    }

    /// <summary>
    /// Guild creation form: name input, icon choice and a money or gem cost toggle.
    /// checkGuildCondition keeps the build button's state in step with the input.
    /// </summary>
    class UIGuildBuild : WndBase
    {
        UIButton _createBtn;
        UIInput _guildnameInput;

        /// <summary>
        /// Position in ProcGuild.strIcon of the chosen icon, sent with the create request.
        /// </summary>
        int iPicIndex = 0;
        GameObject _picBtn;
        GameObject _Chooseicon;
        UIToggle _toggleGold;
        public UIGuildBuild(ProcBase proc)
            : base(proc)
        {
            _prefabName = DefWndNameID.UI_GUILD_BUILD;
            _bUIRoot = false;
            _pixelPerfect = false;
        }

        protected override void V_Create()
        {
            _createBtn = _panelTransform.Find("Button_build").GetComponent<UIButton>();
            _guildnameInput = _panelTransform.Find("Input_search").GetComponent<UIInput>();
            // Selection changes of the name input are forwarded as events, so typing re-runs the
            // silent check.
            _guildnameInput.gameObject.GetComponent<UjAddon_ForwardEvents>().onSelectionChange = true;
            _picBtn = _panelTransform.Find("Texture_icon").gameObject;
            _Chooseicon = _panelTransform.Find("Chooseicon").gameObject;

            _toggleGold = _panelTransform.Find("Toggle_Gem").GetComponent<UIToggle>();
        }

        /// <summary>
        /// Builds the shared icon list, shows icon 0 on the picture button, then runs the silent
        /// check so the build button starts disabled for the empty name. The form starts hidden.
        /// </summary>
        protected override void V_Create_End()
        {
            GetIconString();
            IconLoader.Instance.loadIcon((proc as ProcGuild).strIcon[iPicIndex], _picBtn.GetComponent<UITexture>());
            checkGuildCondition(false);
            forceVisible = false;
        }

        /// <summary>
        /// Clicks on the build button, the two cost toggles, the picture button and the icon
        /// chooser are handled; every click is reported as handled, while selection changes and
        /// submit only re-run the silent check.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool res = false;
            if (e.eventType == NguiEventType.onClick)
            {
                if (e.fromGameObj.Equals(_panelTransform.Find("Button_build").gameObject))
                {
                    // Create is sent only when the check passes with messages on. The cost type is
                    // 1 when the Toggle_Gem toggle is off and 2 when it is on.
                    if (checkGuildCondition(true))
                    {
                        NetRequest.instance.requestGuildCreate(_toggleGold.value == false ? 1 : 2, _guildnameInput.value, iPicIndex);
                        MainBaseBehaviour.procMgr.showWaiting(true);
                    }
                }
                else if (e.fromGameObj.Equals(_toggleGold.gameObject)
                    || e.fromGameObj.Equals(_panelTransform.Find("Toggle_Money").gameObject))
                {
                    checkGuildCondition(false);
                }
                else if (e.fromGameObj.Equals(_picBtn))
                {
                    _Chooseicon.SetActive(true);
                }
                else if (e.fromGameObj.transform.IsChildOf(_Chooseicon.transform))
                {
                    // Only clicks on an icon with a texture change the choice. FindIndex gives the
                    // texture's position in strIcon, or -1 when the name is not in it. The check
                    // mark moves to the icon's position within the grid. Any click inside the
                    // chooser closes it.
                    if (e.fromGameObj.transform.IsChildOf(_Chooseicon.transform.Find("Grid_icon")))
                    {
                        UITexture tex = e.fromGameObj.GetComponent<UITexture>();
                        if (tex.mainTexture != null)
                        {
                            iPicIndex = (proc as ProcGuild).strIcon.FindIndex((str) => { return str.CompareTo(tex.mainTexture.name) == 0; });
                            IconLoader.Instance.loadIcon(tex.mainTexture.name, _picBtn.GetComponent<UITexture>());
                            _Chooseicon.transform.Find("Sprite_Check").transform.localPosition = tex.transform.localPosition + tex.transform.parent.localPosition;
                        }
                    }
                    _Chooseicon.SetActive(false);
                }

                res = true;
            }
            else if (e.eventType == NguiEventType.onSelectionChange)
            {
                checkGuildCondition(false);
            }
            else if (e.eventType == NguiEventType.onSubmit)
            {
                checkGuildCondition(false);
            }
            return res;
        }

        protected override void V_postVisible(bool isVisible)
        {
            // Showing the form hides the guild list.
            if (isVisible)
            {
                proc.GetWnd(DefWndNameID.UI_GUILD_LIST).forceVisible = false;
            }
        }

        protected override void V_ProcessLabel()
        {
            _guildnameInput.defaultText = TableManager.GetString(3015);
            SetUILabel("Label_Name", TableManager.GetString(3010));
            SetUILabel("Label_icon", TableManager.GetString(3011));
            SetUILabel("Label_Money", TableManager.GetString(3012));
            SetUILabel("Button_build/Label", TableManager.GetString(3013));
            SetUILabel("Chooseicon/Sprite_title/Label", TableManager.GetString(3014));

            // Cost labels show param1 (money) and param2 (gem) of row 446 as integers.
            SetUILabel("Toggle_Money/Sprite_Money/Label", Convert.ToInt32(TableManager.GetItem<FormulaTable, FormulaRow>(446).param1).ToString());
            SetUILabel("Toggle_Gem/Sprite_Gem/Label", Convert.ToInt32(TableManager.GetItem<FormulaTable, FormulaRow>(446).param2).ToString());
        }

        private void GetIconString()
        {
            // Collects the names of all textures under the chooser grid, inactive ones included.
            // If none are found the previous list is kept; textures with no mainTexture are
            // skipped, so positions in strIcon can differ from child order.
            UITexture[] tex = _Chooseicon.transform.Find("Grid_icon").GetComponentsInChildren<UITexture>(true);
            if (tex == null || tex.Length == 0)
            {
                return;
            }

            (proc as ProcGuild).strIcon.Clear();
            foreach (UITexture item in tex)
            {
                if (item.mainTexture != null)
                {
                    (proc as ProcGuild).strIcon.Add(item.mainTexture.name);
                }
            }
        }

        /// <summary>
        /// Validates the typed guild name and updates the build button. With bShowMsg each failing
        /// check shows its own message, so several can appear in turn; without it, affordability is
        /// also checked. Returns true only when every check passes.
        /// </summary>
        private bool checkGuildCondition(bool bShowMsg = false)
        {
            bool bRes = true;

            string str = _guildnameInput.value;

            //字數除錯
            int SwordCount = 0;
            // Characters that take one UTF-8 byte count 1 and all others count 2, and the total
            // must be 1 to 14. For example, "Guild" counts 5, four CJK characters count 8, and
            // eight CJK characters count 16 and are rejected.
            int totalCount = 0;
            foreach (char c in str)
            {
                if (System.Text.Encoding.UTF8.GetByteCount(c.ToString()) <= 1)
                {
                    SwordCount = 1;
                }
                else
                {
                    SwordCount = 2;
                }
                totalCount += SwordCount;
            }
            if (totalCount == 0)
            {
                if (bShowMsg)
                {
                    MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(3068));
                }
                bRes = false;
            }
            else if (totalCount > 14)
            {
                if (bShowMsg)
                {
                    MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(1067));
                }
                bRes = false;
            }

            // The bad-word check is skipped when the filter table is not loaded.
            BadWordFilterTable tableInst = TableManager.GetTable<BadWordFilterTable>();
            if (tableInst != null && tableInst.isBadWord(str))
            {
                if (bShowMsg)
                {
                    MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(64));
                }
                bRes = false;
            }
            // Rejects names containing any of the listed punctuation marks or a double quote.
            if (System.Text.RegularExpressions.Regex.IsMatch(str, "[~`!@#$%^&*()_+|\\\\=\\-?.>,<';:\\]\\}\\[\\{\\/]+", System.Text.RegularExpressions.RegexOptions.IgnoreCase) || str.Contains("\""))
            {
                if (bShowMsg)
                {
                    MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(64));
                }
                bRes = false;
            }
            // Rejects names that start with a space.
            if (str.IndexOf(" ") == 0)
            {
                if (bShowMsg)
                {
                    MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(64));
                }
                bRes = false;
            }

            // Only the silent check compares gold against param2 or money against param1 of row
            // 446, so the button is disabled when the player cannot pay, and the click-time check
            // relies on that.
            if (!bShowMsg)
            {
                if (_toggleGold.value)
                {
                    bRes &= (PlayerData.instance.gold >= Convert.ToInt32(TableManager.GetItem<FormulaTable, FormulaRow>(446).param2));
                }
                else
                {
                    bRes &= (PlayerData.instance.money >= Convert.ToInt32(TableManager.GetItem<FormulaTable, FormulaRow>(446).param1));
                }
            }

            if (_createBtn != null)
            {
                _createBtn.SetButton(bRes);
            }

            return bRes;
        }
    }

    /// <summary>
    /// Overview of the player's guild: name, icon, announcement and a grid of feature tiles. A
    /// settings panel with its own icon chooser edits name, icon, announcement and minimum level
    /// and sends them in one update request.
    /// </summary>
    class UIGuildView : WndBase
    {
        UILabel _lbGuildName;
        UITexture _texIcon;
        UILabel _lbAnnounce;
        GameObject _gridGuildFunc;
        GameObject _btnSetting = null;
        GameObject _panGuildSetting = null;
        GameObject _panIconChooser = null;
        GameObject _picBtn = null;
        GameObject _btnRule = null;

        /// <summary>
        /// Icon position chosen in the settings panel; sent on OK.
        /// </summary>
        int iPicIndex = 0;
        UjScrollView _scrollView;
        public UIGuildView(ProcBase proc)
            : base(proc)
        {
            _prefabName = DefWndNameID.UI_GUILD_VIEW;
            _pixelPerfect = false;
        }

        protected override void V_Create()
        {
            _lbGuildName = _panelTransform.Find("Main/Name/Label").GetComponent<UILabel>();
            _texIcon = _panelTransform.Find("Main/Info/Texture_icon").GetComponent<UITexture>();
            _lbAnnounce = _panelTransform.Find("Main/Sprite_Announce/Label_Announce").GetComponent<UILabel>();
            _btnSetting = _panelTransform.Find("Main/Btn_Set").gameObject;
            _btnRule = _panelTransform.Find("Main/Btn_rule").gameObject;
            _gridGuildFunc = _panelTransform.Find("SV/Grid").gameObject;

            _panGuildSetting = _panelTransform.Find("GuildSetting").gameObject;
            _picBtn = _panGuildSetting.transform.Find("Texture_icon").gameObject;
            _panIconChooser = _panGuildSetting.transform.Find("Chooseicon_2").gameObject;
        }

        /// <summary>
        /// Settings and icon chooser start closed and the overview starts hidden until a detail
        /// reply opens it.
        /// </summary>
        protected override void V_Create_End()
        {
            _panIconChooser.SetActive(false);
            _panGuildSetting.SetActive(false);

            forceVisible = false;
        }

        protected override void V_ProcessLabel()
        {
            SetUILabel("Main/Title/Label", TableManager.GetString(3001));
            SetUILabel("SV/Grid/Item1_Shop/Label", TableManager.GetString(3016));
            SetUILabel("SV/Grid/Item2_Member/Label", TableManager.GetString(3017));
            SetUILabel("SV/Grid/Item3_War/Label", TableManager.GetString(3018));
            SetUILabel("SV/Grid/Item4_Room/Label", TableManager.GetString(3086));
            SetUILabel("SV/Grid/Item5_Out/Label_1", TableManager.GetString(3020));
            SetUILabel("SV/Grid/Item5_Out/Label_2", TableManager.GetString(3019));

            // ID, member count and contribution are formatted from the current guild data each
            // time labels are processed.
            SetUILabel("Main/Info/Label_ID", string.Format(TableManager.GetString(3021), PlayerData.instance.guildMgr.guildID));
            SetUILabel("Main/Info/Label_Number", string.Format(TableManager.GetString(3022), PlayerData.instance.guildMgr._members.Count, PlayerData.instance.guildMgr.maxmember));
            SetUILabel("Main/Info/Label_Points", string.Format(TableManager.GetString(3023), PlayerData.instance.guildMgr.contribution));

            SetUILabel("GuildSetting/Title/Label_Title", TableManager.GetString(3024));
            SetUILabel("GuildSetting/Label_Title/Label_Name", TableManager.GetString(3010));
            SetUILabel("GuildSetting/Label_Title/Label_icon", TableManager.GetString(3011));
            SetUILabel("GuildSetting/Label_Title/Label_Announce", TableManager.GetString(3026));
            SetUILabel("GuildSetting/Label_Title/Label_Lv", TableManager.GetString(3028));


            SetUILabel("GuildSetting/Btn_changename/Label", TableManager.GetString(3025));
            _panGuildSetting.transform.Find("Input_Announce").GetComponent<UIInput>().defaultText = TableManager.GetString(3027);
        }

        /// <summary>
        /// Receives a new name from the rename dialog; it only changes the pending name label in
        /// the settings panel and is sent with the other settings on OK.
        /// </summary>
        internal void SetInfo(string strName)
        {
            _panGuildSetting.transform.Find("Label_Gname").GetComponent<UILabel>().text = strName;
        }

        /// <summary>
        /// Refreshes labels and header from the guild data, then sets each feature tile's lock
        /// marker. Shop, war and room tiles are locked when formula row 448 is missing or its
        /// param1, param2 or param3 is not positive. Member and leave tiles are locked when the
        /// player has no guild. Tiles with any other name are hidden. A player not found among the
        /// members counts as type 0.
        /// </summary>
        public void SetInfo()
        {
            V_ProcessLabel();

            _lbGuildName.text = PlayerData.instance.guildMgr.guildname;
            _lbAnnounce.text = PlayerData.instance.guildMgr.guildmsg;
            iPicIndex = PlayerData.instance.guildMgr.picindex;
            IconLoader.Instance.loadIcon((proc as ProcGuild).strIcon[PlayerData.instance.guildMgr.picindex], _texIcon);
            bool bIsGulid = PlayerData.instance.guildMgr._members.Count > 0;
            FormulaRow guildRow = TableManager.GetItem<FormulaTable, FormulaRow>(448);
            GuildMember member = PlayerData.instance.guildMgr.getMember(PlayerData.instance.pid);
            int contactMeiType = member != null ? member.iType : 0;
            foreach (Transform item in _gridGuildFunc.transform)
            {
                Transform label = item.FindChild("Sprite_Close");
                switch (item.name)
                { 
                    case "Item1_Shop":
                        if (label != null)
                        {
                            label.gameObject.SetActive(guildRow == null || guildRow.param1 <= 0);
                        }
                        break;
                    case "Item2_Member":
                        if (label != null)
                        {
                            label.gameObject.SetActive(!bIsGulid);
                        }
                        break;
                    case "Item3_War":
                        if (label != null)
                        {
                            label.gameObject.SetActive(guildRow == null || guildRow.param2 <= 0);
                        }
                        break;
                    case "Item4_Room":
                        if (label != null)
                        {
                            label.gameObject.SetActive(guildRow == null || guildRow.param3 <= 0);
                        }
                        break;
                    case "Item5_Out":
                        // Own type below 128 shows the first leave text, otherwise the second;
                        // neither shows without a guild.
                        bool bLeave = contactMeiType < 128;
                        item.Find("Label_1").gameObject.SetActive(bLeave && bIsGulid);
                        item.Find("Label_2").gameObject.SetActive(!bLeave && bIsGulid);
                        if (label != null)
                        {
                            label.gameObject.SetActive(!bIsGulid);
                        }
                        break;
                    default:
                        item.gameObject.SetActive(false);
                        break;
                }
            }

            //沒權限就不能設定
            _btnSetting.SetActive(contactMeiType > 1);
        }

        //重置其他需要編輯內容
        private void ResetEditInfo()
        {
            // Copies the saved guild values into the settings panel each time it opens, so edits
            // that were never sent are discarded; the check mark moves to the saved icon.
            _panGuildSetting.transform.Find("Label_Gname").GetComponent<UILabel>().text = PlayerData.instance.guildMgr.guildname;
            iPicIndex = PlayerData.instance.guildMgr.picindex;
            IconLoader.Instance.loadIcon((proc as ProcGuild).strIcon[iPicIndex], _picBtn.GetComponent<UITexture>());

            _panGuildSetting.transform.Find("Input_Announce").GetComponent<UIInput>().value = PlayerData.instance.guildMgr.guildmsg;

            _panGuildSetting.transform.Find("Label_Lv").GetComponent<UILabel>().text = PlayerData.instance.guildMgr.minlevel.ToString();

            _panIconChooser.transform.Find("Grid_icon").GetComponentsInChildren<UITexture>(true).ForEach(tex =>
                {
                    if (tex.mainTexture != null)
                    {
                        if (tex.mainTexture.name == (proc as ProcGuild).strIcon[iPicIndex])
                        {
                            _panIconChooser.transform.Find("Sprite_Check").transform.localPosition = tex.transform.localPosition + tex.transform.parent.localPosition;
                        }
                    }
                });
        }

        protected override void V_postVisible(bool isVisible)
        {
            // Showing the overview hides the lobby and redraws everything from the guild data.
            if (isVisible)
            {
                proc.GetWnd(DefWndNameID.UI_GUILD).forceVisible = false;
                SetInfo();
            }
        }

        /// <summary>
        /// Order of checks matters: the settings panel branch catches every click inside that panel
        /// before the feature tile checks below.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool res = false;
            if (e.eventType == NguiEventType.onClick)
            {
                if (e.fromGameObj.Equals(_btnSetting))
                {
                    _panGuildSetting.SetActive(true);
                    ResetEditInfo();
                    res = true;
                }
                else if (e.fromGameObj.Equals(_btnRule))
                {
                    proc.GetWnd(DefWndNameID.UI_GUILD_RULE).visible = true;
                }
                else if (e.fromGameObj.Equals(_picBtn))
                {
                    _panIconChooser.SetActive(true);
                }
                else if (e.fromGameObj.transform.IsChildOf(_panGuildSetting.transform))
                {
                    // Renaming first confirms the cost, param8 of row 446; confirming opens the
                    // rename dialog, which returns the name through SetInfo(string).
                    if (e.fromGameObj.Equals(_panGuildSetting.transform.Find("Btn_changename").gameObject))
                    {
                        MainBaseBehaviour.procMgr.showMsgBox2(string.Empty, string.Format(TableManager.GetString(3094), Convert.ToInt32(TableManager.GetItem<FormulaTable, FormulaRow>(446).param8)),
                                                                                (args) => {
                                                                                proc.GetWnd(DefWndNameID.UI_NAME).forceVisible = true;
                                                                                });
                    }
                    else if (e.fromGameObj.transform.IsChildOf(_panIconChooser.transform.Find("Grid_icon")))
                    {
                        // Same icon choice as the creation form: FindIndex sets the chosen
                        // position, the preview and check mark follow, and the chooser closes
                        // after any click in its grid.
                        UITexture tex = e.fromGameObj.GetComponent<UITexture>();
                        if (tex.mainTexture != null)
                        {
                            iPicIndex = (proc as ProcGuild).strIcon.FindIndex((str) => { return str.CompareTo(tex.mainTexture.name) == 0; });
                            IconLoader.Instance.loadIcon(tex.mainTexture.name, _picBtn.GetComponent<UITexture>());
                            _panIconChooser.transform.Find("Sprite_Check").transform.localPosition = tex.transform.localPosition + tex.transform.parent.localPosition;

                        }
                        _panIconChooser.SetActive(false);
                    }
                    else if (e.fromGameObj.Equals(_panGuildSetting.transform.Find("Btn_Lvdown").gameObject))
                    {
                        // Lowering stops at param18 of row 407; for example, with a floor of 10,
                        // 12 becomes 11 and 10 stays 10.
                        int last = Convert.ToInt32(_panGuildSetting.transform.Find("Label_Lv").GetComponent<UILabel>().text);
                        if (last > Convert.ToInt32(TableManager.GetItem<FormulaTable, FormulaRow>(407).param18))
                        {
                            last -= 1;
                        }
                        _panGuildSetting.transform.Find("Label_Lv").GetComponent<UILabel>().text = last.ToString();
                    }
                    else if (e.fromGameObj.Equals(_panGuildSetting.transform.Find("Btn_Lvup").gameObject))
                    {
                        // Raising adds 1 to the shown level.
                        int last = Convert.ToInt32(_panGuildSetting.transform.Find("Label_Lv").GetComponent<UILabel>().text);
                        last += 1;
                        _panGuildSetting.transform.Find("Label_Lv").GetComponent<UILabel>().text = last.ToString();
                    }
                    else if (e.fromGameObj.Equals(_panGuildSetting.transform.Find("Button_ok").gameObject))
                    {
                        // The announcement uses the same weighting as names (1 per single-byte
                        // UTF-8 character, 2 otherwise) and must total at most 100. If it fits,
                        // name label, icon position, announcement and level label are sent
                        // together and the panel closes while the spinner waits for the reply.
                        string announceStr = _panGuildSetting.transform.Find("Input_Announce").GetComponent<UIInput>().value;

                        int totalCount = 0;
                        int SwordCount = 0;
                        foreach (char c in announceStr)
                        {
                            if (System.Text.Encoding.UTF8.GetByteCount(c.ToString()) <= 1)
                            {
                                SwordCount = 1;
                            }
                            else
                            {
                                SwordCount = 2;
                            }
                            totalCount += SwordCount;
                        }
                        if (totalCount > 100)
                        {
                            MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(1067));
                        }
                        else
                        {
                            NetRequest.instance.requestGuildDetailUpdate(_panGuildSetting.transform.Find("Label_Gname").GetComponent<UILabel>().text, 
                                iPicIndex, 
                                announceStr, 
                                Convert.ToInt32(_panGuildSetting.transform.Find("Label_Lv").GetComponent<UILabel>().text));
                            _panGuildSetting.SetActive(false);
                            MainBaseBehaviour.procMgr.showWaiting(true);
                        }
 
                        res = true;
                    }
                    else if (e.fromGameObj.Equals(_panGuildSetting.transform.Find("Sprite_bg_black").gameObject))
                    {
                        // The dimmed background closes the icon chooser first if it is open, and
                        // the whole settings panel otherwise.
                        if(_panIconChooser.activeSelf)
                        {
                            _panIconChooser.SetActive(false);
                        }
                        else
                        {
                            _panGuildSetting.SetActive(false);
                        }
                        res = true;
                    }
                    else if (e.fromGameObj.Equals(_panGuildSetting.transform.Find("Btn_close").gameObject))
                    {
                        _panGuildSetting.SetActive(false);
                        res = true;
                    }
                }
                else if (e.fromGameObj.Equals(_gridGuildFunc.transform.Find("Item1_Shop").gameObject))
                {
                    // Each tile click first checks its lock marker set by SetInfo and shows
                    // message 448 when locked. An unlocked shop tile switches to the SecretShop
                    // process with the guild coin currency.
                    if (e.fromGameObj.transform.Find("Sprite_Close").gameObject.activeSelf)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(448));
                    }
                    else
                    {
                        MainBaseBehaviour.procMgr.switchToProc(eProcID.SecretShop, new ArrayList() { ShopCurrencyType.SC_GUILDCOIN });
                    }
                }
                else if (e.fromGameObj.Equals(_gridGuildFunc.transform.Find("Item2_Member").gameObject))
                {
                    if (e.fromGameObj.transform.Find("Sprite_Close").gameObject.activeSelf)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(448));
                    }
                    else
                    {
                        // Unlocked member tile opens the member panel.
                        proc.GetWnd(DefWndNameID.UI_GUILD_MEMBER).forceVisible = true;
                    }
                }
                else if (e.fromGameObj.Equals(_gridGuildFunc.transform.Find("Item3_War").gameObject))
                {
                    if (e.fromGameObj.transform.Find("Sprite_Close").gameObject.activeSelf)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(448));
                    }
                }
                else if (e.fromGameObj.Equals(_gridGuildFunc.transform.Find("Item4_Room").gameObject))
                {
                    if (e.fromGameObj.transform.Find("Sprite_Close").gameObject.activeSelf)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(448));
                    }
                    else
                    {
                        (_proc as ProcGuild).showChatRoom(true, 1);
                    }
                }
                else if (e.fromGameObj.Equals(_gridGuildFunc.transform.Find("Item5_Out").gameObject))
                {
                    // The leave tile is locked without a guild, so getMember for the player is
                    // only reached for members. Types below 128 are asked to confirm leaving,
                    // others to confirm demolishing the guild.
                    if (e.fromGameObj.transform.Find("Sprite_Close").gameObject.activeSelf)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(448));
                    }
                    else if (PlayerData.instance.guildMgr.getMember(PlayerData.instance.pid).iType < 128)
                    {
                        (MainBaseBehaviour.procMgr as GameProcMgr).showMsgBox2(string.Empty, TableManager.GetString(3045),
                                                                    (proc as ProcGuild).ButtonAction,
                                                                    new ArrayList(){
                                   "requestGuildLeave"
                                   });
                    }
                    else
                    {
                        (MainBaseBehaviour.procMgr as GameProcMgr).showMsgBox2(string.Empty, TableManager.GetString(3061),
                                                                    (proc as ProcGuild).ButtonAction,
                                                                    new ArrayList(){
                                   "requestGuildDemolish"
                                   });
                    }
                }
                else if (e.fromGameObj.Equals(_gridGuildFunc.transform.Find("Item6_BOSS").gameObject))
                {
                    if (e.fromGameObj.transform.Find("Sprite_Close").gameObject.activeSelf)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(448));
                    }
                }
            }
            return res;
        }
    }

    /// <summary>
    /// Help popup showing one text entry in a scroll view.
    /// </summary>
    class UIGuildRule : WndBase
    {

        UjScrollView _rulesView;
        GameObject _bgObj = null;
        GameObject _btnClose = null;

        public UIGuildRule(ProcBase proc) : base(proc)
        {
            // Uses the shared "UIRuleHelp" prefab rather than a DefWndNameID entry.
            _prefabName = @"UIRuleHelp";
            _bUIRoot = false;
            _pixelPerfect = false;
        }

        protected override void V_Create()
        {
            _rulesView = _panelTransform.Find("UIRuleList").GetComponent<UjScrollView>();
            _rulesView.InitLink(_rulesView.gameObject);
            _rulesView.Reposition(null);
            // The template row is hidden; the visible row comes from SetContent.
            _rulesView.templateObject.SetActive(false);

            _bgObj = _panelTransform.Find(@"Main/Sprite_bg_black").gameObject;
            _btnClose = _panelTransform.Find(@"Main/Button_cancel").gameObject;
        }

        protected override void V_ProcessLabel()
        {
            SetUILabel(@"Main/title/Label", TableManager.GetString(407));
        }

        protected override void V_postVisible(bool isVisible)
        {
            // Each opening replays the popup's tweens from the start and rebuilds a list with a
            // single entry.
            if (isVisible)
            {
                foreach (UITweener item in _panelGameObj.GetComponentsInChildren<UITweener>())
                {
                    item.ResetToBeginning();
                    item.PlayForward();
                }
                _rulesView.SetContent(1, SetItemData);
            }
        }

        /// <summary>
        /// Fills the single entry with text 3095 and sets the scroll view's cell height to the
        /// height of the first item's BoxCollider, so the step size matches the row.
        /// </summary>
        private void SetItemData(Transform item, int nItemIndex)
        {
            item.gameObject.SetActive(true);
            KeyDataScript strIndex = item.GetComponent<KeyDataScript>();
            if (strIndex == null)
            {
                strIndex = item.gameObject.AddComponent<KeyDataScript>();
            }
            strIndex.key = nItemIndex;
            item.GetComponent<UILabel>().text = TableManager.GetString(3095);

            _rulesView.cellHeight = _rulesView.GetItem<int>(0).GetComponent<BoxCollider>().size.y;
        }

        /// <summary>
        /// Every click on an object is consumed but only the close button hides the popup; pressing
        /// the dimmed background hides it too.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool res = false;
            if (e.eventType == NguiEventType.onClick)
            {
                if (e.fromGameObj != null)
                {
                    if (e.fromGameObj.Equals(_btnClose))
                    {
                        forceVisible = false;
                    }
                    res = true;
                }
            }
            else if (e.eventType == NguiEventType.onPress)
            {
                if (e.fromGameObj.Equals(_bgObj))
                {
                    forceVisible = false;
                    res = true;
                }
            }
            return res;
        }

    }

    /// <summary>
    /// Rename dialog for the guild; a valid name is handed to the overview's settings panel rather
    /// than sent to the server.
    /// </summary>
    class UIGuildName : WndBase
    {

        /// <summary>
        /// _2BtnObj holds the OK and cancel layout, _okBtnObj the single OK layout; showRename
        /// decides which one is active.
        /// </summary>
        GameObject _2BtnObj = null;
        GameObject _2OkBtnObj = null;
        GameObject _2CanaelBtnObj = null;
        GameObject _okBtnObj = null;
        GameObject _randBtnObj = null;
        UILabel _titleLabel = null;
        UIInput _input = null;
        string _defInputStr = string.Empty;

        public UIGuildName(ProcBase proc)
            : base(proc)
        {
            _prefabName = DefWndNameID.UI_NAME;
            _anchor = UIAnchor.Side.Center;
            _pixelPerfect = false;
        }

        protected override void V_Create()
        {
            _2BtnObj = _panelTransform.Find(@"main/2btn").gameObject;
            _2OkBtnObj = _panelTransform.Find(@"main/2btn/Button_ok").gameObject;
            _2CanaelBtnObj = _panelTransform.Find(@"main/2btn/Button_cancel").gameObject;
            _okBtnObj = _panelTransform.Find(@"main/Button_ok").gameObject;
            _randBtnObj = _panelTransform.Find(@"main/Button_Random").gameObject;
            _titleLabel = _panelTransform.Find(@"main/Label").GetComponent<UILabel>();
            _input = _panelTransform.Find(@"main/Input_search").GetComponent<UIInput>();

        }

        protected override void V_Create_End()
        {
            forceVisible = false;

        }

        protected override void V_Destroy()
        {
        }

        protected override void V_ProcessLabel()
        {
            // The input is cleared whenever labels are processed, and the default text is kept to
            // reject it as a name.
            _titleLabel.text = TableManager.GetString(3015);
            _defInputStr = TableManager.GetString(21);
            _input.defaultText = _defInputStr;
            _input.value = string.Empty;
            SetUILabel(@"main/Button_Random/Label", TableManager.GetString(22));

            SetUILabel(@"main/Button_ok/Label", TableManager.GetString(1018));
            SetUILabel(@"main/2btn/Button_ok/Label", TableManager.GetString(1018));
            SetUILabel(@"main/2btn/Button_cancel/Label", TableManager.GetSysString(1027));
        }

        /// <summary>
        /// Both OK buttons run the same checks in order, each returning after its message: length
        /// weight 1 to 14 (1 per single-byte UTF-8 character, 2 otherwise), not the default text,
        /// no bad word, no listed punctuation or double quote. On success the name goes to
        /// UIGuildView.SetInfo(string) and the dialog hides.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            if (e.eventType == NguiEventType.onClick)
            {
                if (e.fromGameObj.Equals(_okBtnObj) || e.fromGameObj.Equals(_2OkBtnObj))
                {
                    //檢查字數
                    int Scount = 0;
                    int TotalCount = 0;
                    string str = _input.value;
                    foreach (char c in str)
                    {
                        Scount = System.Text.Encoding.UTF8.GetByteCount(c.ToString());
                        if (Scount > 1)
                        {
                            TotalCount += 2;
                        }
                        else
                        {
                            TotalCount += Scount;
                        }
                    }
                    if (TotalCount > 14 || TotalCount <= 0)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(1067));
                        return true;
                    }
                    if (_defInputStr == _input.value)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(1068));
                        return true;
                    }

                    //文字檢查
                    BadWordFilterTable tableInst = TableManager.GetTable<BadWordFilterTable>();
                    if (tableInst != null && tableInst.isBadWord(_input.value))
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(64));
                        return true;
                    }
                    if (System.Text.RegularExpressions.Regex.IsMatch(_input.value, "[~`!@#$%^&*()_+|\\\\=\\-?.>,<';:\\]\\}\\[\\{\\/]+", System.Text.RegularExpressions.RegexOptions.IgnoreCase) || _input.value.Contains("\""))
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(64));
                        return true;
                    }

                    proc.GetWndClass<UIGuildView>(DefWndNameID.UI_GUILD_VIEW).SetInfo(_input.value);
                    forceVisible = false;
                    return true;
                }
                else if (e.fromGameObj.Equals(_2CanaelBtnObj))
                {
                    forceVisible = false;
                }
                else if (e.fromGameObj.Equals(_randBtnObj))
                {
                    // Fills the input with a generated name; it is checked like typed text when OK
                    // is pressed.
                    _input.value = randomStr();
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 亂數產生命名
        /// </summary>
        /// <returns></returns>
        private string randomStr()
        {
            // Builds a name from a random row of AutoName1 and AutoName2 and, on about half the
            // calls, a third part from AutoName3. Rows are picked with System.Random, while the
            // coin flip uses UnityEngine.Random. Parts whose table is empty stay empty.
            string str1 = string.Empty;
            string str2 = string.Empty;
            string str3 = string.Empty;


            int index = -1;
            System.Random rndRow = new System.Random();

            AutoName1Table at1 = TableManager.GetTable<AutoName1Table>();
            List<uint> totalID = new List<uint>(at1.GetAllID());
            int total = totalID.Count;
            if (total > 0)
            {
                index = rndRow.Next(total);

                AutoName1Row item = at1.GetItem(totalID[index]);
                if (item != null)
                {
                    str1 = item.str;
                }
            }

            AutoName2Table at2 = TableManager.GetTable<AutoName2Table>();
            totalID = new List<uint>(at2.GetAllID());
            total = totalID.Count;
            if (total > 0)
            {
                index = rndRow.Next(total);

                AutoName2Row item = at2.GetItem(totalID[index]);
                if (item != null)
                {
                    str2 = item.str;
                }
            }

            // UnityEngine.Random.value is in [0, 1], so the third part is added when it reaches
            // 0.5.
            if (UnityEngine.Random.value >= 0.5)
            {
                AutoName3Table at3 = TableManager.GetTable<AutoName3Table>();
                totalID = new List<uint>(at3.GetAllID());
                total = totalID.Count;
                if (total > 0)
                {
                    index = rndRow.Next(total);
                    AutoName3Row item = at3.GetItem(totalID[index]);
                    if (item != null)
                    {
                        str3 = item.str;
                    }
                }
            }

            return str1 + str2 + str3;
        }

        /// <summary>
        /// 顯示
        /// </summary>
        /// <param name="show"></param>
        /// <param name="canCancel">是否有取消,目前用於新玩家註冊中途退出不可取消,老玩家改名可取消.true有取消</param>
        public void showRename(bool show, bool canCancel = true)
        {
            // Exactly one of the two button layouts is active after this, and visible is then set
            // to show.
            if (canCancel)
            {
                _okBtnObj.SetActive(false);
                _2BtnObj.SetActive(true);
            }
            else {
                _okBtnObj.SetActive(true);
                _2BtnObj.SetActive(false);
            }

            visible = show;
        }
    }
}
