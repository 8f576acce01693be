/*
 * Runs a shortcut menu and a war panel as two windows of one process. The menu's buttons jump
 * between main screens, and the panel lists battle modes with level locks, point counters and
 * countdowns. A click either starts a coroutine or changes the target process in place. The
 * coroutine loads the Game scene, waits a frame at a time until the scene manager is no longer
 * busy, then switches process. The in-place path runs when the target is already current: it
 * adjusts that process and hides the panel. The outer process owns both windows and passes network
 * replies and level-up events to the war panel so its locks and counters stay current.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MarsNet;
using MsgProtoBuf;
using Mars;

using UnityEngine;
using EldaTor;

/// <summary>
/// Owns the shortcut menu and the war panel. The nested window classes reach back into it through
/// _procShortcut to open or hide _uiWarPanel and to collapse the menu.
/// </summary>
public class ProcShotcut : ProcBase
{
    #region UIShotcut
    /// <summary>
    /// Shortcut menu window loaded from the UI_ShortCut prefab. Its six buttons each target one
    /// process or the war panel, and _tweenCtrl animates the button list open and closed.
    /// </summary>
    public class UIShotcut : WndBase
    {
        #region private fields
        /// <summary>
        /// Set in V_Create by casting the owning process. It is null if the owner is not a
        /// ProcShotcut, and every branch that reaches _uiWarPanel goes through it.
        /// </summary>
        private ProcShotcut _procShortcut = null;
        private UnityEngine.GameObject _homeBtn;
        private UnityEngine.GameObject _inGameBtn;
        private UnityEngine.GameObject _challengeBtn;
        private UnityEngine.GameObject _teamBtn;
        private UnityEngine.GameObject _debrisBtn;
        private UnityEngine.GameObject _herogateBtn;
        /// <summary>
        /// Tween on Anchor/Menu that expands and collapses the buttons. shrinkShortCut drives it in
        /// reverse to force a collapse.
        /// </summary>
        private UIPlayTween _tweenCtrl;
        #endregion

        public UIShotcut(ProcBase proc): base(proc)
        {
            // The base window loads this prefab, and _panelTransform only exists after that load,
            // so every child lookup waits until V_Create.
            _prefabName = "UI_ShortCut";
            _pixelPerfect = false;
        }

        #region V_Create
        protected override void V_Create()
        {
            // The do/while(false) block runs exactly once. It only gives a block that a break
            // could leave early.
            do
            {
                // Transform.Find returns null when a path does not exist, and .gameObject on that
                // null throws. Each path string must match the prefab hierarchy exactly.
                _homeBtn = _panelTransform.Find("Anchor/Menu/Buttons/Btn_return").gameObject;
                _inGameBtn = _panelTransform.Find("Anchor/Menu/Buttons/Button_1").gameObject;
                _challengeBtn = _panelTransform.Find("Anchor/Menu/Buttons/Button_2").gameObject;
                _teamBtn = _panelTransform.Find("Anchor/Menu/Buttons/Button_3").gameObject;
                _debrisBtn = _panelTransform.Find("Anchor/Menu/Buttons/Button_4").gameObject;
                _herogateBtn = _panelTransform.Find("Anchor/Menu/Buttons/Button_5").gameObject;

                _tweenCtrl = _panelTransform.Find("Anchor/Menu").GetComponent<UIPlayTween>();

                // Unlike UIWarPanel, this window casts its owner here rather than in its
                // constructor. Both windows end up holding the same ProcShotcut.
                _procShortcut = proc as ProcShotcut;

            } while (false);
        }
        #endregion

        #region V_ProcessLabel
        protected override void V_ProcessLabel()
        {
            // Button texts come from the string table by numeric id, so changing a label means
            // changing the id here, not the prefab text.
            SetUILabel("Anchor/Menu/Buttons/Button_1/Label", TableManager.GetString(1005));
            SetUILabel("Anchor/Menu/Buttons/Button_2/Label", TableManager.GetString(1006));
            SetUILabel("Anchor/Menu/Buttons/Button_3/Label", TableManager.GetString(302));
            SetUILabel("Anchor/Menu/Buttons/Button_4/Label", TableManager.GetString(339));
            SetUILabel("Anchor/Menu/Buttons/Button_5/Label", TableManager.GetString(1008));
        }
        #endregion

        #region V_OnNguiWndEvent
        /// <summary>
        /// Handles clicks only. It returns true when the click came from one of the six buttons, so
        /// the event counts as consumed, and false for other event types, a null source or any
        /// other object.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            // Stays false unless a click on a known button reaches the end of the branch chain.
            bool bDone = false;

            do
            {
                if (e.eventType == NguiEventType.onClick)
                {
                    bool bMatched = false;
                    // A click with no source object leaves the block through break, before bDone
                    // is set.
                    if (e.fromGameObj == null)
                    {
                        break;
                    }
                    else if (e.fromGameObj.Equals(_homeBtn))
                    {
                        // When Home is not current, a scene change and switch start. When it
                        // already is, the only effect is hiding the war panel, and bMatched stays
                        // false.
                        if (MainBaseBehaviour.procMgr.curProcID != eProcID.Home)
                        {
                            // Main.Instance hosts the coroutine, because StartCoroutine needs a
                            // MonoBehaviour to run on.
                            Main.Instance.StartCoroutine(DelaySwichProc(eProcID.Home));
                            // Marks that a process switch was started, which clears the
                            // return-process callbacks below.
                            bMatched = true;
                        }
                        else
                        {
                            _procShortcut._uiWarPanel.visible = false;
                        }
                    }
                    else if (e.fromGameObj.Equals(_inGameBtn))
                    {
                        if (MainBaseBehaviour.procMgr.curProcID != eProcID.Zone)
                        {
                            Main.Instance.StartCoroutine(DelaySwichProc(eProcID.Zone));
                            bMatched = true;
                        }
                        else
                        {
                            // Already in the zone process: instead of switching, it resets the
                            // zone to activity mode (0, 0), hides the war panel and collapses the
                            // menu. The as-cast gives null if the zone process is not a
                            // ProcSelectZone.
                            ProcSelectZone procSelect = MainBaseBehaviour.procMgr.getProc(eProcID.Zone) as ProcSelectZone;
                            procSelect.setActivityMode(0, 0);
                            _procShortcut._uiWarPanel.visible = false;
                            shrinkShortCut();
                        }
                    }
                    else if (e.fromGameObj.Equals(_challengeBtn))
                    {
                        // This button never switches process; it opens the war panel. If the PC
                        // book process is current, its info window is forced hidden first.
                        if (MainBaseBehaviour.procMgr.curProcID == eProcID.PCBOOK)
                        {
                            MainBaseBehaviour.procMgr.curProc.GetWnd(DefWndNameID.UI_PCBOOKVIEWINFO).forceVisible = false;
                        }
                        // bMatched stays false on this path, so the return-process callbacks are
                        // kept.
                        _procShortcut._uiWarPanel.visible = true;
                    }
                    else if (e.fromGameObj.Equals(_teamBtn))
                    {
                        if (MainBaseBehaviour.procMgr.curProcID != eProcID.EditTeam)
                        {
                            Main.Instance.StartCoroutine(DelaySwichProc(eProcID.EditTeam));
                            bMatched = true;
                        }
                        else
                        {
                            _procShortcut._uiWarPanel.visible = false;
                        } 
                    }
                    else if (e.fromGameObj.Equals(_debrisBtn))
                    {
                        // The bag item process gets 57344 as its only parameter in both cases.
                        // When it is not current, the value goes through the switch's parameter
                        // list. When it already is, the value goes straight into ReadParamater
                        // without a switch.
                        if (MainBaseBehaviour.procMgr.curProcID != eProcID.BagItem)
                        {
                            ArrayList arg = new ArrayList();
                            arg.Add(57344);
                            Main.Instance.StartCoroutine(DelaySwichProc(eProcID.BagItem, arg));
                            bMatched = true;
                        }
                        else
                        {
                            ProcBase procBagItem = MainBaseBehaviour.procMgr.getProc(eProcID.BagItem);
                            ArrayList arg = new ArrayList();
                            arg.Add(57344);
                            procBagItem.ReadParamater(arg);
                            _procShortcut._uiWarPanel.visible = false;
                            shrinkShortCut();
                        }
                    }
                    else if (e.fromGameObj.Equals(_herogateBtn))
                    {
                        if (MainBaseBehaviour.procMgr.curProcID != eProcID.HeroDoor)
                        {
                            Main.Instance.StartCoroutine(DelaySwichProc(eProcID.HeroDoor));
                            bMatched = true;
                        }
                        else
                        {
                            _procShortcut._uiWarPanel.visible = false;
                        }
                    }
                    else
                    {
                        break;
                    }

                    // Only clicks that started a process switch clear the process manager's return
                    // functions. In-place changes and panel toggles keep them.
                    if (bMatched)
                    {
                        MainBaseBehaviour.procMgr.clearAllReturnProcFunc();
                    }

                    // Reached by any of the six buttons, even when the branch did nothing but hide
                    // the war panel.
                    bDone = true;
                }
            } while (false);

            return bDone;
        }
        #endregion

        #region DelaySwichProc
        /// <summary>
        /// Shared by every switching button in this menu. It closes the player-info windows, hides
        /// the war panel if it is open, and asks for the Game scene. Once the scene manager is
        /// idle, it collapses the menu, switches to the target process with the optional parameter
        /// list and resets the player's flow state.
        /// </summary>
        IEnumerator DelaySwichProc(eProcID proc, ArrayList parList = null)
        {
            Main.Instance.closeRegularWinFromPlayerInfoUI();
            if (_procShortcut._uiWarPanel.visible)
            {
                _procShortcut._uiWarPanel.visible = false;
            }
            // switchToProc must not run until the scene switch finishes, hence the busy loop that
            // follows.
            Main.sceneMgr.SwitchScene("Game");
            while (Main.sceneMgr.busy)
            {
                // Yielding 0 waits one frame. The loop has no timeout, so it ends only when
                // sceneMgr.busy becomes false.
                yield return 0;
            }

            shrinkShortCut();
            MainBaseBehaviour.procMgr.switchToProc(proc, parList);
            // After the switch, the flow type and both material UIDs go back to None and 0, so the
            // new process does not see values set by the previous screen.
            PlayerData.instance.flowType = PlayerData.FlowType.None;
            PlayerData.instance.upgradeMatUID = 0;
            PlayerData.instance.revolutionMatUID = 0;
        }
        #endregion

        /// <summary>
        /// 縮小捷徑動畫
        /// </summary>
        public void shrinkShortCut()
        {
            // Playing in reverse always closes the menu, whatever state it is in. Restoring Toggle
            // afterwards lets the next tap on the menu flip it open and closed as before.
            _tweenCtrl.playDirection = AnimationOrTween.Direction.Reverse;
            _tweenCtrl.Play(true);
            _tweenCtrl.playDirection = AnimationOrTween.Direction.Toggle;
        }

        /// <summary>
        /// 如果當前在遊戲章節，並且regInvoke為ProcSelectZone，直接切換到遊戲，清除regInvoke
        /// </summary>
        private void checkIfAtZone()
        {
            // Acts only while the zone process is current. It removes the ProcSelectZone repeating
            // callback if registered, frees zone memory, and reloads the Game scene.
            if (MainBaseBehaviour.procMgr.curProcID == eProcID.Zone)
            {
                if (Main.Instance.IkContain("ProcSelectZone"))
                {
                    Main.Instance.IkUnRegInvoke("ProcSelectZone");
                }

                Mars.UjUtils.MemFree(Mars.UjUtils.eMemFree.ZONE);
                Main.sceneMgr.SwitchScene("Game");
            }
        }
    }
    #endregion

    #region UIWarPanel
    /// <summary>
    /// War panel window. It holds a grid of six modes: PVP, boss, activity, dungeon, arena and the
    /// war event. Each mode has a lock mask shown below its unlock level and, except the war event,
    /// a current/max point display; the panel also has a ranking button.
    /// </summary>
    public class UIWarPanel : WndBase
    {
        #region private fields
        /// <summary>
        /// Set in the constructor. It is used to collapse the shortcut menu and lives as long as
        /// the window does.
        /// </summary>
        private ProcShotcut _procShortcut = null;
        /// <summary>
        /// Slide-in tween on the panel root. It is rewound and replayed every time the panel is
        /// shown.
        /// </summary>
        private TweenPosition _tweenPos = null;
        private UnityEngine.GameObject _closeWarBtn;
        //pvp
        private UnityEngine.GameObject _pvpBtn;
        private UnityEngine.GameObject _pvpMaskObj;
        private UnityEngine.GameObject _pvpShowObj;
        private UnityEngine.GameObject _pvpPointObj;
        private UILabel _pvpPoint;
        private UILabel _pvpPointMax;
        //boss
        private UnityEngine.GameObject _bossBtn;
        private UnityEngine.GameObject _bossMaskObj;
        private UnityEngine.GameObject _bossShowObj;
        private UnityEngine.GameObject _bossPointObj;
        private UILabel _bossPoint;
        private UILabel _bossPointMax;
        private UILabel _bossCreateTime;
        //活動
        private UnityEngine.GameObject _activityBtn;
        private UnityEngine.GameObject _activityMaskObj;
        private UnityEngine.GameObject _activityPointObj;
        private UILabel _activityPoint;
        private UILabel _activityPointMax;
        //副本
        private UnityEngine.GameObject _dungoenBtn;
        private UnityEngine.GameObject _dungoenMaskObj;
        private UnityEngine.GameObject _dungeonPointObj;
        private UILabel _dungeonPoint;
        private UILabel _dungeonPointMax;
        //弈戰仙局
        private UnityEngine.GameObject _arenaBtn;
        private UnityEngine.GameObject _arenaMaskObj;
        private UnityEngine.GameObject _arenaPointObj;
        private UILabel _arenaPoint;
        private UILabel _arenaPointMax;
        //弈戰三國egg
        private UnityEngine.GameObject _warBtn;
        private UnityEngine.GameObject _warMaskObj;
        private UILabel _warHintStr;
        private UILabel _warTimeStr;
        //排行榜
        private UnityEngine.GameObject _rankingBtn;
        //各模式開啟等級
        int _pvpEnableLevel;
        /// <summary>
        /// These unlock levels are read once in V_Create. updatePVPStatus compares the player's
        /// level against them to set the masks, and updatePointObjStatus uses them to show the
        /// counters.
        /// </summary>
        int _bossEnableLevel;
        int _activityEnableLevel;
        int _dungoenEnableLevel;
        int _arenaEnableLevel;
        int _warEnableLevel;
        #endregion

        public UIWarPanel(ProcBase proc) : base(proc)
        {
            // Prefab loaded for this window. All child paths used in V_Create and V_ProcessLabel
            // are relative to its root.
            _prefabName = "UI_WarPanel_test";
            _pixelPerfect = false;
            // Cast here, unlike UIShotcut, so _procShortcut is already usable before V_Create
            // runs.
            _procShortcut = proc as ProcShotcut;
        }

        #region V_Create
        protected override void V_Create()
        {
            do
            {
                // The TweenPosition sits on the panel root itself, not on a child.
                _tweenPos = _panelTransform.GetComponent<TweenPosition>();
                _closeWarBtn = _panelTransform.Find("Main/close_btn").gameObject;
                // Grid under War holding one child per mode. All mode lookups below are relative
                // to it.
                var girdObj = _panelTransform.Find("War/Grid");

                //pvp
                _pvpEnableLevel = (int)TableManager.GetItem<FormulaTable, FormulaRow>(407).param1;
                // Formula row 407 supplies the unlock levels: param1 for PVP, param5 for boss,
                // param4 for activity, param3 for dungeon and param17 for arena. The war event
                // reads param1 of row 456, and each value is cast to int.
                _pvpBtn = girdObj.Find("01_PVP").gameObject;
                // Every mode follows the same layout. The close child is the lock mask, and
                // Showenergy holds the current-point and max-point labels.
                _pvpMaskObj = girdObj.Find("01_PVP/close").gameObject;
                // Show exists only for PVP and boss. updateWarBonus turns it on when a ranking
                // bonus exists.
                _pvpShowObj = girdObj.Find("01_PVP/Show").gameObject;
                _pvpPointObj = girdObj.Find("01_PVP/Showenergy").gameObject;
                _pvpPoint = girdObj.Find("01_PVP/Showenergy/Label").GetComponent<UILabel>();
                _pvpPointMax = girdObj.Find("01_PVP/Showenergy/Label_Max").GetComponent<UILabel>();

                //boss
                _bossEnableLevel = (int)TableManager.GetItem<FormulaTable, FormulaRow>(407).param5;
                _bossBtn = girdObj.Find("04_BOSS").gameObject;
                _bossMaskObj = girdObj.Find("04_BOSS/close").gameObject;
                _bossShowObj = girdObj.Find("04_BOSS/Show").gameObject;
                _bossPointObj = girdObj.Find("04_BOSS/Showenergy").gameObject;
                _bossPoint = girdObj.Find("04_BOSS/Showenergy/Label").GetComponent<UILabel>();
                _bossPointMax = girdObj.Find("04_BOSS/Showenergy/Label_Max").GetComponent<UILabel>();
                // The boss mode has an extra label for its creation-time countdown, filled by
                // getNowPoint.
                _bossCreateTime = girdObj.Find("04_BOSS/Showenergy/Label_BOSS").GetComponent<UILabel>();

                //活動
                _activityEnableLevel = (int)TableManager.GetItem<FormulaTable, FormulaRow>(407).param4;
                _activityBtn = girdObj.Find("02_Active").gameObject;
                _activityMaskObj = girdObj.Find("02_Active/close").gameObject;
                _activityPointObj = girdObj.Find("02_Active/Showenergy").gameObject;
                _activityPoint = girdObj.Find("02_Active/Showenergy/Label").GetComponent<UILabel>();
                _activityPointMax = girdObj.Find("02_Active/Showenergy/Label_Max").GetComponent<UILabel>();

                //副本
                _dungoenEnableLevel = (int)TableManager.GetItem<FormulaTable, FormulaRow>(407).param3;
                _dungoenBtn = girdObj.Find("03_Dungeon").gameObject;
                _dungoenMaskObj = girdObj.Find("03_Dungeon/close").gameObject;
                _dungeonPointObj = girdObj.Find("03_Dungeon/Showenergy").gameObject;
                _dungeonPoint = girdObj.Find("03_Dungeon/Showenergy/Label").GetComponent<UILabel>();
                _dungeonPointMax = girdObj.Find("03_Dungeon/Showenergy/Label_Max").GetComponent<UILabel>();

                //弈戰仙局
                _arenaEnableLevel = (int)TableManager.GetItem<FormulaTable, FormulaRow>(407).param17;
                _arenaBtn = girdObj.Find("05_DestinyPVP").gameObject;
                _arenaMaskObj = girdObj.Find("05_DestinyPVP/close").gameObject;
                _arenaPointObj = girdObj.Find("05_DestinyPVP/Showenergy").gameObject;
                _arenaPoint = girdObj.Find("05_DestinyPVP/Showenergy/Label").GetComponent<UILabel>();
                _arenaPointMax = girdObj.Find("05_DestinyPVP/Showenergy/Label_Max").GetComponent<UILabel>();

                //弈戰三國egg
                _warEnableLevel = (int)TableManager.GetItem<FormulaTable, FormulaRow>(456).param1;
                _warBtn = girdObj.Find("06_CriticalityWar").gameObject;
                _warMaskObj = girdObj.Find("06_CriticalityWar/close").gameObject;
                // The war event's lock text is set at runtime by updatePVPStatus, not in
                // V_ProcessLabel, because it shows different strings for no active event and for
                // too low a level.
                _warHintStr = girdObj.Find("06_CriticalityWar/close/Label_close").GetComponent<UILabel>();
                // Countdown label filled and shown by updateWarStatus.
                _warTimeStr = girdObj.Find("06_CriticalityWar/Label_Time").GetComponent<UILabel>();

                //排行榜
                _rankingBtn = _panelTransform.Find("Main/Rank_btn").gameObject;

                // Masks and bonus badges are set at creation. Point labels are filled later by
                // getNowPointOnce, which runs only while the panel is visible.
                updatePVPStatus();
                updateWarBonus();

                // The one-second repeating callback is registered by name. The IkContain check
                // stops a second registration, and V_Destroy removes it by the same name.
                if (!Main.Instance.IkContain("BossCallAtShortCut"))
                {
                    Main.Instance.IkRegInvoke(new Mars.NetLibBehaviour.RegInvokeData("BossCallAtShortCut", 1f, CheckCallTime));
                }
            } while (false);
        }
        #endregion

        #region V_Destroy
        protected override void V_Destroy()
        {
            // Unregistering on destroy stops CheckCallTime from being called after the window is
            // gone.
            if (Main.Instance.IkContain("BossCallAtShortCut"))
            {
                Main.Instance.IkUnRegInvoke("BossCallAtShortCut"); 
            }
        }
        #endregion

        #region V_ProcessLabel
        protected override void V_ProcessLabel()
        {
            // Each lock label formats string 1249 with the same unlock parameter V_Create reads,
            // so the shown level matches the level the mask tests.
            SetUILabel("War/Grid/01_PVP/close/Label_close", string.Format(TableManager.GetString(1249), TableManager.GetItem<FormulaTable, FormulaRow>(407).param1));
            SetUILabel("War/Grid/04_BOSS/close/Label_close", string.Format(TableManager.GetString(1249), TableManager.GetItem<FormulaTable, FormulaRow>(407).param5));
            SetUILabel("War/Grid/02_Active/close/Label_close", string.Format(TableManager.GetString(1249), TableManager.GetItem<FormulaTable, FormulaRow>(407).param4));
            SetUILabel("War/Grid/03_Dungeon/close/Label_close", string.Format(TableManager.GetString(1249), TableManager.GetItem<FormulaTable, FormulaRow>(407).param3));
            SetUILabel("War/Grid/05_DestinyPVP/close/Label_close", string.Format(TableManager.GetString(1249), TableManager.GetItem<FormulaTable, FormulaRow>(407).param17));
            SetUILabel("War/Grid/04_BOSS/Label", TableManager.GetString(402));
            SetUILabel("War/Grid/01_PVP/Label", TableManager.GetString(401));
            SetUILabel("War/Grid/02_Active/Label", TableManager.GetString(801));
            SetUILabel("War/Grid/03_Dungeon/Label", TableManager.GetString(861));
            SetUILabel("War/Grid/05_DestinyPVP/Label", TableManager.GetString(2028));
            SetUILabel("Main/Rank_btnP/Label", TableManager.GetString(403));
            SetUILabel("War/Grid/06_CriticalityWar/Label", TableManager.GetString(2601));
        }
        #endregion

        /// <summary>
        /// On every show it refreshes counters, restarts the slide-in from its first frame, and
        /// shows the war button only if the server-driven flag guiControlbyServer.war is set.
        /// </summary>
        protected override void V_postVisible(bool isVisible)
        {
            if (isVisible)
            {
                getNowPointOnce();
                // Without the reset, a tween that already finished would not play again on later
                // shows.
                _tweenPos.ResetToBeginning();
                _tweenPos.PlayForward();
                _warBtn.SetActive(guiControlbyServer.war);
            }
        }

        #region V_OnNguiWndEvent
        /// <summary>
        /// Same click handling as the shortcut menu. A click on a locked mode returns true at once,
        /// so it is consumed but return callbacks are left alone.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool bDone = false;

            do
            {
                if (e.eventType == NguiEventType.onClick)
                {
                    bool bMatched = false;

                    if (e.fromGameObj == null)
                    {
                        break;
                    }
                    else if (e.fromGameObj.Equals(_closeWarBtn))//關閉按鈕
                    {
                        // Closing hides the panel without setting bMatched, so return callbacks
                        // survive.
                        visible = false;
                    }
                    else if (e.fromGameObj.Equals(_pvpBtn))//切至pvp
                    {
                        // The active state of the mask stands in for the level test, so
                        // updatePVPStatus must have run since the last level change for this to be
                        // right.
                        if (_pvpMaskObj.activeSelf)//尚未開放
                        {
                            return true;
                        }

                        // Clicking PVP while PVP is current does nothing, yet the click still
                        // counts as handled.
                        if (MainBaseBehaviour.procMgr.curProcID != eProcID.PVP)
                        {
                            visible = false;
                            Main.Instance.StartCoroutine(DelaySwichProc(eProcID.PVP));
                            bMatched = true;
                        }
                    }
                    else if (e.fromGameObj.Equals(_bossBtn))//切至boss
                    {
                        if (_bossMaskObj.activeSelf)//尚未開放
                        {
                            return true;
                        }

                        if (MainBaseBehaviour.procMgr.curProcID != eProcID.BOSS)
                        {
                            visible = false;
                            Main.Instance.StartCoroutine(DelaySwichProc(eProcID.BOSS));
                            bMatched = true;
                        }
                    }
                    else if (e.fromGameObj.Equals(_activityBtn))//切至活動
                    {
                        if (_activityMaskObj.activeSelf)//尚未開放
                        {
                            return true;
                        }

                        // Activity and dungeon both use the zone process and differ only in the
                        // mode value. Activity uses 1 and dungeon uses 3, both as the switch
                        // parameter and in setActivityMode when the zone is current.
                        if (MainBaseBehaviour.procMgr.curProcID != eProcID.Zone)
                        {
                            visible = false;
                            ArrayList arg = new ArrayList();
                            arg.Add(1);
                            Main.Instance.StartCoroutine(DelaySwichProc(eProcID.Zone, arg));
                        }
                        else
                        {
                            visible = false;
                            // In client test mode the activity mode is set locally. Otherwise a
                            // waiting indicator shows while the normal activity list is requested
                            // from the server, and the menu collapses.
                            if (Main.Instance.IsClientTesting)
                            {
                                ProcSelectZone procSelectTest = MainBaseBehaviour.procMgr.getProc(eProcID.Zone) as ProcSelectZone;
                                procSelectTest.setActivityMode(1);
                            }
                            else
                            {
                                MainBaseBehaviour.procMgr.showWaiting(true);
                                NetRequest.instance.requestCommand((int)CommandType.GET_ACTIVITY_LIST, (int)eActivityModelReq.MODE_NORMAL_ACTIVITY, true);
                                _procShortcut.shrinkShortCut();
                            }
                        }
                        // Set on both paths, so return callbacks are cleared even when the zone
                        // was only reconfigured in place.
                        bMatched = true;
                    }
                    else if (e.fromGameObj.Equals(_dungoenBtn))//切至副本
                    {
                        if (_dungoenMaskObj.activeSelf)//尚未開放
                        {
                            return true;
                        }

                        if (MainBaseBehaviour.procMgr.curProcID != eProcID.Zone)
                        {
                            visible = false;
                            ArrayList arg = new ArrayList();
                            arg.Add(3);
                            Main.Instance.StartCoroutine(DelaySwichProc(eProcID.Zone, arg));
                        }
                        else
                        {
                            visible = false;
                            // Both test and normal mode set dungeon mode 3 locally. Only normal
                            // mode also collapses the shortcut menu.
                            if (Main.Instance.IsClientTesting)
                            {
                                ProcSelectZone procSelect = MainBaseBehaviour.procMgr.getProc(eProcID.Zone) as ProcSelectZone;
                                procSelect.setActivityMode(3);
                            }
                            else
                            {
                                // 在副本不切換procbase
                                ProcSelectZone procSelect = MainBaseBehaviour.procMgr.getProc(eProcID.Zone) as ProcSelectZone;
                                procSelect.setActivityMode(3);
                                _procShortcut.shrinkShortCut();
                               
                            }
                        }
                        bMatched = true;
                    }
                    else if (e.fromGameObj.Equals(_arenaBtn))//切至弈戰仙局
                    {
                        if (_arenaMaskObj.activeSelf)//尚未開放
                        {
                            return true;
                        }

                        if (MainBaseBehaviour.procMgr.curProcID != eProcID.Arena)
                        {
                            visible = false;
                            Main.Instance.StartCoroutine(DelaySwichProc(eProcID.Arena));
                            bMatched = true;
                        }
                    }
                    else if (e.fromGameObj.Equals(_rankingBtn))//切換到戰勳排行榜
                    {
                        // Ranking type 8 is stored before the request. ON_UPDATE_RANKING_REPLY in
                        // the outer class then hides this panel and switches to the ranking
                        // process.
                        PlayerData.instance.rankingMgr.currType = 8;
                        MainBaseBehaviour.procMgr.showWaiting(true);
                        NetRequest.instance.requestUpdateActivityRanking(0);
                        bMatched = true;
                    }
                    else if (e.fromGameObj.Equals(_warBtn))//切換到弈戰三國
                    {
                        if (_warMaskObj.activeSelf)//尚未開放
                        {
                            return true;
                        }
                        // The war button hides the panel and requests war data behind a waiting
                        // indicator. ON_GET_WAR_DATA_REPLY decides whether the war process opens.
                        visible = false;
                        MainBaseBehaviour.procMgr.showWaiting(true);
                        NetRequest.instance.requestWarData();
                        bMatched = true;
                    }
                    else
                    {
                        break;
                    }

                    if (bMatched)
                    {
                        MainBaseBehaviour.procMgr.clearAllReturnProcFunc();
                    }

                    bDone = true;
                }
            } while (false);

            return bDone;
        }
        #endregion

        /// <summary>
        /// 根據開啟等級設置點數物件顯示
        /// </summary>
        private void updatePointObjStatus()
        {
            // A counter shows at or above its unlock level, the inverse of the mask test. For
            // example, at level 10 with an unlock level of 10, the mask hides and the counter
            // shows.
            _pvpPointObj.SetActive(PlayerData.instance.level >= _pvpEnableLevel);
            _bossPointObj.SetActive(PlayerData.instance.level >= _bossEnableLevel);
            _activityPointObj.SetActive(PlayerData.instance.level >= _activityEnableLevel);
            _dungeonPointObj.SetActive(PlayerData.instance.level >= _dungoenEnableLevel);
            _arenaPointObj.SetActive(PlayerData.instance.level >= _arenaEnableLevel);

            //弈戰三國是開活動開啟，所以放這
            updateWarStatus();
        }

        /// <summary>
        /// 設置弈戰三國物件狀態
        /// </summary>
        private void updateWarStatus()
        {
            // The first WAR_ALL and first WAR_DAILY activities become the current war ids, or 0
            // when none exist. The time label hides when there is no war or it is not war time.
            // Without a daily war it shows the main war's remaining time and string 2626. With a
            // daily war it shows a day-index prefix with string 2606, then the daily war's
            // remaining time.
            string timeHint = string.Empty;
            List<Activity> warList = PlayerData.instance.activityMgr.getActivityListByType((int)ActivityType.WAR_ALL);
            if (warList.Count > 0)
            {
                // Writes to the shared warMgr, so any reader of nowWarID sees the id chosen here.
                // Only the first entry of the list is used.
                PlayerData.instance.warMgr.nowWarID = warList[0].ID;
            }
            else
            {
                PlayerData.instance.warMgr.nowWarID = 0;
            }

            warList = PlayerData.instance.activityMgr.getActivityListByType((int)ActivityType.WAR_DAILY);
            if (warList.Count > 0)
            {
                PlayerData.instance.warMgr.nowDailyWarID = warList[0].ID;
            }
            else
            {
                PlayerData.instance.warMgr.nowDailyWarID = 0;
            }

            if (PlayerData.instance.warMgr.nowWarID <= 0 || !PlayerData.instance.warMgr.isWarTime())//沒有活動時
            {
                _warTimeStr.gameObject.SetActive(false);
            }
            else
            {
                if (PlayerData.instance.warMgr.nowDailyWarID <= 0)//沒有修行弈戰時
                {
                    Activity warActivity = PlayerData.instance.activityMgr.getActivity(PlayerData.instance.warMgr.nowWarID);
                    if (warActivity != null)
                    {
                        // Stays 00:00:00 once the end time has passed, since the remaining time is
                        // only converted while it is positive.
                        string time = "00:00:00";
                        if (TimeCounter.getServerTimeLeft(warActivity.endTime) > 0)
                        {
                            time = ToolsHelp.convertTimeToStr(TimeCounter.getServerTimeLeft(warActivity.endTime));
                        }

                        timeHint = string.Format("{0}{1}{2}", time, "\n", TableManager.GetString(2626));
                    }
                }
                else//進行中修行弈戰
                {
                    // Index 0 gets string 2603 and index 1 gets string 2604. Any other value,
                    // including a negative one, gets string 2605.
                    int leftDay = PlayerData.instance.warMgr.getDailyWarIndex();
                    if (leftDay == 0)
                    {
                        timeHint = string.Format("{0}{1}", TableManager.GetString(2603), TableManager.GetString(2606));
                    }
                    else if (leftDay == 1)
                    {
                        timeHint = string.Format("{0}{1}", TableManager.GetString(2604), TableManager.GetString(2606));
                    }
                    else
                    {
                        timeHint = string.Format("{0}{1}", TableManager.GetString(2605), TableManager.GetString(2606));
                    }
                    Activity warActivity = PlayerData.instance.activityMgr.getActivity(PlayerData.instance.warMgr.nowDailyWarID);
                    if (warActivity != null)
                    {
                        string time = "00:00:00";
                        if (TimeCounter.getServerTimeLeft(warActivity.endTime) > 0)
                        {
                            time = ToolsHelp.convertTimeToStr(TimeCounter.getServerTimeLeft(warActivity.endTime));
                        }
                        // The countdown goes on its own line after the day hint. If the daily
                        // activity cannot be found, only the hint is shown.
                        timeHint = timeHint + "\n" + time;
                    }
                }
                _warTimeStr.text = timeHint;
                _warTimeStr.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// 檢查現在是否能進入pvp
        /// </summary>
        public void updatePVPStatus()
        {
            // Each mask shows when the level is below its unlock level. For example, level 9
            // against an unlock level of 10 shows the mask, and the click handler then treats that
            // mode as locked.
            _pvpMaskObj.SetActive(PlayerData.instance.level < _pvpEnableLevel);
            _bossMaskObj.SetActive(PlayerData.instance.level < _bossEnableLevel);
            _activityMaskObj.SetActive(PlayerData.instance.level < _activityEnableLevel);
            _dungoenMaskObj.SetActive(PlayerData.instance.level < _dungoenEnableLevel);
            _arenaMaskObj.SetActive(PlayerData.instance.level < _arenaEnableLevel);

            // The war event checks for an active event before checking level. With no WAR_ALL
            // activity, string 2602 shows whatever the level. Otherwise, below the unlock level,
            // string 471 shows with the required level.
            if (PlayerData.instance.activityMgr.getActivityListByType((int)ActivityType.WAR_ALL).Count <= 0)
            {
                _warHintStr.text = TableManager.GetString(2602);
                _warMaskObj.SetActive(true);
            }
            else if (PlayerData.instance.level < _warEnableLevel)
            {
                _warHintStr.text = string.Format(TableManager.GetString(471), _warEnableLevel);
                _warMaskObj.SetActive(true);
            }
            else
            {
                _warMaskObj.SetActive(false);
            }
        }

        /// <summary>
        /// 更新宴會獎勵
        /// </summary>
        public void updateWarBonus()
        {
            //pvp
            if (PlayerData.instance.rankingMgr.getRankingBonus(6) != null)
            {
                // The PVP badge follows ranking bonus 6 and the boss badge follows bonus 5. A
                // non-null bonus shows the badge and null hides it.
                _pvpShowObj.SetActive(true);
            }
            else
            {
                _pvpShowObj.SetActive(false);
            }

            //boss
            if (PlayerData.instance.rankingMgr.getRankingBonus(5) != null)
            {
                _bossShowObj.SetActive(true);
            }
            else
            {
                _bossShowObj.SetActive(false);
            }
        }

        #region DelaySwichProc
        /// <summary>
        /// Like the shortcut menu's version, except the callers hide this panel before starting it.
        /// It also collapses the menu before the scene switch rather than after.
        /// </summary>
        IEnumerator DelaySwichProc(eProcID proc, ArrayList parList = null)
        {
            Main.Instance.closeRegularWinFromPlayerInfoUI();

            _procShortcut.shrinkShortCut();
            Main.sceneMgr.SwitchScene("Game");
            while (Main.sceneMgr.busy)
            {
                yield return 0;
            }
            MainBaseBehaviour.procMgr.switchToProc(proc, parList);
            PlayerData.instance.flowType = PlayerData.FlowType.None;
            PlayerData.instance.upgradeMatUID = 0;
            PlayerData.instance.revolutionMatUID = 0;
        }
        #endregion

        /// <summary>
        /// 强行获取点数一次
        /// </summary>
        public void getNowPointOnce()
        {
            // Skipped while hidden. V_postVisible calls it again on show, so the counters are
            // filled whenever they can be seen.
            if (!visible)
            {
                return;
            }

            // The point widgets' visibility must be updated first, because the activeSelf checks
            // below decide which labels get written.
            updatePointObjStatus();

            if (_pvpPointObj.activeSelf)
            {
                // Max values are written with a leading slash, for example /50. Activity and
                // dungeon both use epLimit.
                _pvpPointMax.text = string.Format("/{0}", PlayerData.instance.bpLimit.ToString());
            }

            if (_bossPointObj.activeSelf)
            {
                _bossPointMax.text = string.Format("/{0}", PlayerData.instance.apLimit.ToString());
            }

            if (_activityPointObj.activeSelf)
            {
                _activityPointMax.text = string.Format("/{0}", PlayerData.instance.epLimit.ToString());
            }

            if (_dungeonPointObj.activeSelf)
            {
                _dungeonPointMax.text = string.Format("/{0}", PlayerData.instance.epLimit.ToString());
            }

            if (_arenaPointObj.activeSelf)
            {
                _arenaPointMax.text = string.Format("/{0}", PlayerData.instance.cpLimit.ToString());
            }

            // Current values come last, from getNowPoint, which the one-second callback also uses.
            getNowPoint();
        }

        /// <summary>
        /// 用訂閱送來的資訊更新點數
        /// </summary>
        private void getNowPoint()
        {
            if (_pvpPointObj.activeSelf)
            {
                _pvpPoint.text = PlayerData.instance.bp.ToString();
            }

            if (_bossPointObj.activeSelf)
            {
                _bossPoint.text = PlayerData.instance.ap.ToString();
                //BOSS出現時間
                int leftTime = TimeCounter.getServerTimeLeft((int)PlayerData.instance.bossMgr.selfBossCreateTime);
                // When the boss creation time has passed or is now, string 2049 shows. Otherwise
                // string 2048 is formatted with the converted remaining time.
                if (leftTime <= 0)
                {
                    _bossCreateTime.text = TableManager.GetString(2049);
                }
                else
                {
                    _bossCreateTime.text = string.Format(TableManager.GetString(2048), ToolsHelp.convertTimeToStr(leftTime));
                }
            }

            if (_activityPointObj.activeSelf)
            {
                _activityPoint.text = PlayerData.instance.ep.ToString();
            }

            if (_dungeonPointObj.activeSelf)
            {
                _dungeonPoint.text = PlayerData.instance.ep.ToString();
            }

            if (_arenaPointObj.activeSelf)
            {
                _arenaPoint.text = PlayerData.instance.cp.ToString();
            }
        }

        /// <summary>
        /// regInvoke呼叫更新
        /// </summary>
        /// <param name="arg"></param>
        void CheckCallTime(object arg = null)
        {
            // Runs every second from the registered invoke and returns at once while hidden. It
            // refreshes current points and the war countdown, but not max values or masks.
            if(!visible)
            {
                return;
            }

            getNowPoint();
            updateWarStatus();
        }
    }
    #endregion

    /// <summary>
    /// Both windows are created in V_Proc_Create and set to null in V_Proc_Destroy. The nested
    /// window classes read _uiWarPanel directly.
    /// </summary>
    private UIShotcut _uiShotcut;
    private UIWarPanel _uiWarPanel;

    public ProcShotcut() { }

    #region V_Proc_Create
    protected override void V_Proc_Create()
    {
        // bEnableAddWnd is set true for the two AddWnd calls below and set back to false after
        // them.
        bEnableAddWnd = true;

        _uiShotcut = new UIShotcut(this);
        AddWnd(DefWndNameID.UI_SHORTCUT, _uiShotcut);

        _uiWarPanel = new UIWarPanel(this);
        AddWnd(DefWndNameID.UI_WAR_PANEL, _uiWarPanel);

        bEnableAddWnd = false;
    }
    #endregion

    #region V_Create_End
    protected override void V_Create_End()
    {
        // Starting state: the menu is visible, and the war panel stays hidden until the challenge
        // button or setWarPanel opens it.
        _uiShotcut.visible = true;
        _uiWarPanel.visible = false;

        // Subscribes to the ranking bonus, load info, ranking and war data replies.
        // V_onNetReplySubjectNotify handles them, and V_Proc_Destroy calls ObserverLinker_Destroy.
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_RANKING_BONUS_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_LOAD_INFO_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_RANKING_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_GET_WAR_DATA_REPLY).observer);

        // A level-up re-runs the unlock checks through localGameUpdater. The same delegate is
        // unregistered in V_Proc_Destroy.
        PlayerData.instance.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_LEVEL, localGameUpdater);
    }
    #endregion

    #region V_Proc_Destroy
    protected override void V_Proc_Destroy()
    {
        ObserverLinker_Destroy();

        PlayerData.instance.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_LEVEL, localGameUpdater);

        _uiShotcut = null;
        _uiWarPanel = null;
    }
    #endregion

    protected override void V_postVisible(bool bVisible)
    {
        // Visibility passes to the menu only once its panel object exists. On show, masks and
        // bonus badges refresh; point counters wait for the war panel's own show.
        if (_uiShotcut.GetPanelGameObj() != null)
        {
            _uiShotcut.visible = bVisible;
            if (bVisible)
            {
                _uiWarPanel.updatePVPStatus();
                _uiWarPanel.updateWarBonus();
            }
        }
    }

    #region V_onNetReplySubjectNotify
    protected override void V_onNetReplySubjectNotify(Subject suject, eSubjectKind notifyKind, ArrayList args)
    {
        eSubjectKind kind = notifyKind;

        switch (kind)
        {
            // A ranking bonus result only refreshes the PVP and boss badges.
            case eSubjectKind.ON_UPDATE_RANKING_BONUS_REPLY://宴會結算
                {
                    _uiWarPanel.updateWarBonus();
                }
                break;
            case eSubjectKind.ON_UPDATE_RANKING_REPLY://更新戰勳排行榜
                {
                    // Acts only while the war panel is open, so ranking replies from requests made
                    // elsewhere do not cause a switch here.
                    if (_uiWarPanel == null || !_uiWarPanel.visible)
                    {
                        break;
                    }

                    MainBaseBehaviour.procMgr.showWaiting(false);
                    if (_uiWarPanel != null)
                    {
                        _uiWarPanel.visible = false;
                    }
                    if (MainBaseBehaviour.procMgr.curProcID != eProcID.Ranking)
                    {
                        ArrayList procList = new ArrayList();
                        // Passes this process's id as the ranking process's only parameter.
                        procList.Add(procID);
                        MainBaseBehaviour.procMgr.switchToProc(eProcID.Ranking, procList);
                    }
                }
                break;
            case eSubjectKind.ON_LOAD_INFO_REPLY://處理初始封包
                {
                    // After the initial load info, masks and counters are recomputed.
                    // getNowPointOnce does nothing if the panel is hidden.
                    _uiWarPanel.updatePVPStatus();
                    _uiWarPanel.getNowPointOnce();
                }
                break;
            case eSubjectKind.ON_GET_WAR_DATA_REPLY://取回弈戰三國資料
                {
                    // args[0] is cast to int. A value of 0 clears the waiting indicator, shows
                    // message 2625 and returns without switching; any other value opens the war
                    // process.
                    if ((int)args[0] == 0)
                    {
                        MainBaseBehaviour.procMgr.showWaiting(false);
                        MainBaseBehaviour.procMgr.showMsgBox("", TableManager.GetString(2625));
                        return;
                    }
                    MainBaseBehaviour.procMgr.showWaiting(false);
                    MainBaseBehaviour.procMgr.switchToProc(eProcID.War, null);
                }
                break;
        }
    }
    #endregion

    /// <summary>
    /// Level-up callback registered in V_Create_End. It re-runs the lock masks and, if the war
    /// panel is visible, its point counters.
    /// </summary>
    private void localGameUpdater(eGameDataUpdate eventName, ArrayList args)
    {
        do
        {
            if (eventName == eGameDataUpdate.ON_UPDATE_LEVEL)
            {
                _uiWarPanel.updatePVPStatus();
                _uiWarPanel.getNowPointOnce();
            }

        } while (false);
    }

    /// <summary>
    /// 切换到某个宴会
    /// </summary>
    /// <param name="isActive"></param>
    public void setWarPanel(bool isActive)
    {
        // Sets this process's visibility from the argument, but always hides the menu and shows
        // the war panel, whatever isActive is.
        visible = isActive;
        _uiShotcut.visible = false;
        _uiWarPanel.visible = true;
    }

    /// <summary>
    /// 縮小捷徑動畫
    /// </summary>
    public void shrinkShortCut()
    {
        // Passes the call on to the menu window so the war panel can collapse the menu through its
        // owner.
        _uiShotcut.shrinkShortCut();
    }
}
