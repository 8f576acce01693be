/*
 * Shows a back button over the current proc and, when it is pressed, decides which proc to switch
 * to. Two tables drive the choice: currProc2Parent maps a proc to the proc it returns to, and
 * parent2funcs maps a proc to a callback that takes over the press. Both tables are filled only
 * while the button is visible. The nested window handles the click, or a hardware back key routed
 * through HandleRetureInputFromAndroidButton, then checks the stored parent, a registered callback
 * and per-proc overrides, falling back to Home. Going Home empties both tables, and each handled
 * press ends by shrinking the shortcut proc.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EldaTor;
using UnityEngine;

public class ProcReturn : ProcBase
{
    private ProcReturn.UIReturn _uiReturn;

    /// <summary>
    /// Maps a proc to the proc the back button leads to. A stored eProcID.None means go Home and
    /// reset both tables.
    /// </summary>
    private Dictionary<eProcID, eProcID> _currProc2Parent = new Dictionary<eProcID, eProcID>();
    /// <summary>
    /// Callback run instead of a proc switch; it receives the ID of the proc being left.
    /// </summary>
    public delegate void CALL_FUNC(eProcID procID);
    /// <summary>
    /// Per-proc callbacks that take over the back press. An entry is removed just before it runs,
    /// so each registration fires at most once.
    /// </summary>
    private Dictionary<eProcID, ProcReturn.CALL_FUNC> _parent2funcs = new Dictionary<eProcID, ProcReturn.CALL_FUNC>();

    public Dictionary<eProcID, eProcID> currProc2Parent { get { return _currProc2Parent; } }
    public Dictionary<eProcID, CALL_FUNC> parent2funcs { get { return _parent2funcs; } }

    protected override void V_Proc_Create()
    {
        bEnableAddWnd = true;
        this._uiReturn = new ProcReturn.UIReturn(this);
        base.AddWnd(DefWndNameID.UI_RETURN, this._uiReturn);
        bEnableAddWnd = false;
    }

    protected override void V_Create_End()
    {
        // The button starts hidden, and setParentProc and setReturnProcFunc ignore calls while it
        // is hidden, so nothing is registered until it is shown.
        this._uiReturn.visible = false;
    }

    protected override void V_Proc_Destroy()
    {
        _uiReturn = null;
    }

    protected override void V_postVisible(bool bVisible)
    {
        // Visibility is only forwarded once the window's panel object exists, so showing or hiding
        // the proc before the panel is built leaves the window alone.
        if (_uiReturn.GetPanelGameObj() != null)
        {
            _uiReturn.visible = bVisible;
        }
    }

    /// <summary>
    /// Ignored while the button is hidden. An existing non-null callback wins: registering A and
    /// then B for the same proc keeps A until A is consumed or the table is cleared, but a stored
    /// null is replaced.
    /// </summary>
    public void setReturnProcFunc(eProcID procID, CALL_FUNC func)
    {
        if (!this._uiReturn.visible)
        {
            return;
        }
        if (!this._parent2funcs.ContainsKey(procID))
        {
            this._parent2funcs.Add(procID, func);
            return;
        }
        if (this._parent2funcs[procID] == null)
        {
            this._parent2funcs[procID] = func;
        }
    }

    public void clearAllReturnProcFunc()
    {
        this._parent2funcs.Clear();
    }

    /// <summary>
    /// Same rules as setReturnProcFunc: ignored while hidden, and the first parent is kept unless
    /// it is eProcID.None, which a later call overwrites.
    /// </summary>
    public void setParentProc(eProcID curr, eProcID parent)
    {
        if (!this._uiReturn.visible)
        {
            return;
        }
        if (!this._currProc2Parent.ContainsKey(curr))
        {
            this._currProc2Parent.Add(curr, parent);
            return;
        }
        if (this._currProc2Parent[curr] == eProcID.None)
        {
            this._currProc2Parent[curr] = parent;
        }
    }

    public void showReturnBtn(bool show)
    {
        _uiReturn.visible = show;
    }

    /// <summary>
    /// Entry point for a hardware back key; the nested method forwards it only if the on-screen
    /// button is actually hit.
    /// </summary>
    public void HandleRetureInputFromAndroidButton()
    {
        _uiReturn.HandleRetureInputFromAndroidButton();
    }

    private class UIReturn : WndBase
    {
        private ProcReturn _procReturn;
        private GameObject _returnObj;
        private Transform returnObjTrans;
        /// <summary>
        /// Rotation tweens on the background and three sprites, restarted from the beginning each
        /// time the button is shown.
        /// </summary>
        private TweenRotation _bgTweenR, _tweenR1, _tweenR2, _tweenR3;

        public UIReturn(
                ProcBase proc ): base( proc ) 
        {
            this._anchor = UIAnchor.Side.TopLeft;
            this._prefabName = "UI_Btn_return";
            this._pixelPerfect = false;
            // The as cast leaves _procReturn null if the owning proc is not a ProcReturn.
            this._procReturn = proc as ProcReturn;
        }

        protected override void V_Create()
        {
            // Expects the prefab to hold Btn_return with the children Background, Sprite_1,
            // Sprite_2 and Sprite_3; play() skips any tween that comes back null.
            returnObjTrans = _panelTransform.Find("Btn_return");
            _returnObj = returnObjTrans.gameObject;

            Transform t = returnObjTrans.Find("Background");
            _bgTweenR = t.GetComponent<TweenRotation>();
            t = returnObjTrans.Find("Sprite_1");
            _tweenR1 = t.GetComponent<TweenRotation>();
            t = returnObjTrans.Find("Sprite_2");
            _tweenR2 = t.GetComponent<TweenRotation>();
            t = returnObjTrans.Find("Sprite_3");
            _tweenR3 = t.GetComponent<TweenRotation>();      
        }

        protected override void V_postVisible(bool bVisible)
        {
            // Replays the spin animation on each show; hiding leaves the tweens as they are.
            if (bVisible) play();
        }

        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool result = true;
            // The do/while(false) runs once, and break only leaves the block. The method returns
            // true only for a click on the return button and false for every other event.
            do 
            { 
                if (e.eventType == NguiEventType.onClick && e.fromGameObj.Equals(_returnObj))
                {
                    HandleRetureInput();				
                }
                else 
                { 
                    result = false ; 
                    break; 
                }
            } while(false);
            return result ;     
        }

        protected override bool V_OnPlaySound(aNguiEvent e)
        {
            // The back sound plays for the same click that V_OnNguiWndEvent handles.
            if (e.eventType == NguiEventType.onClick && e.fromGameObj.Equals(_returnObj))
            {
                UIAudio.Instance.PlaySound(UISound.Back);
                return true;
            }
            return false;
        }

        public void HandleRetureInputFromAndroidButton()
        {
            // Projects a point 10 units in front of the button into screen space and raycasts
            // there. The click is sent only when the button is the hovered object, so nothing is
            // sent if another object lies on top of it.
            Vector3 p = UICamera.eventHandler.cachedCamera.WorldToScreenPoint(returnObjTrans.position + Vector3.forward*10);
            if(UICamera.Raycast(p) && UICamera.hoveredObject == _returnObj)
            {
                // Goes through the button's own OnClick receivers rather than calling
                // HandleRetureInput directly.
                _returnObj.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
            } 
        }

        public void HandleRetureInput()
        {
            // A press while the button is hidden does nothing, not even the shortcut shrink at the
            // end.
            if (!visible) return;

            MainBaseBehaviour.procMgr.showWaiting(false);

            // Only procs with a stored parent get the detailed handling; any other proc goes Home
            // with both tables cleared.
            if (_procReturn.currProc2Parent.ContainsKey(MainBaseBehaviour.procMgr.curProcID))
            {
                var nextPiD = _procReturn.currProc2Parent[MainBaseBehaviour.procMgr.curProcID];

				// A stored None parent leads Home and drops the whole chain.
				if (nextPiD == eProcID.None)
				{
					MainBaseBehaviour.procMgr.switchToProc(eProcID.Home);
					_procReturn.currProc2Parent.Clear();
                    _procReturn.parent2funcs.Clear();
				}
                else if (MainBaseBehaviour.procMgr.curProcID == eProcID.TrainMain)
                {
                    // TrainMain always returns Home and ignores both its parent and any callback;
                    // unlike the None case, the tables are left as they are.
                    MainBaseBehaviour.procMgr.switchToProc(eProcID.Home);
                }
                else if (_procReturn.parent2funcs.ContainsKey(MainBaseBehaviour.procMgr.curProcID))
                {
                    // In this branch no proc switch happens and currProc2Parent is untouched, so
                    // the callback alone decides what the press does.
                    CALL_FUNC func = _procReturn.parent2funcs[MainBaseBehaviour.procMgr.curProcID];
                    // Removed before the call, so a callback that registers itself again stays.
                    _procReturn.parent2funcs.Remove(MainBaseBehaviour.procMgr.curProcID);
                    if (func != null)
                    {
                        func(MainBaseBehaviour.procMgr.curProcID);
                    }
                }
                else
                {
                    // Per-proc overrides of the stored parent. From Mail with parent Zone, nextPiD
                    // becomes Home. From Ranking with parent PVP the parent is kept, but with
                    // parent Zone it becomes Home. HeroInfo keeps its parent and only resets the
                    // two material UIDs.
                    switch (MainBaseBehaviour.procMgr.curProcID)
                    {
                        case eProcID.HeroInfo:
                            {
                                PlayerData.instance.upgradeMatUID = 0;
                                PlayerData.instance.revolutionMatUID = 0;
                            }
                            break;
                        case eProcID.Zone:
                        case eProcID.HeroDoor:
                        case eProcID.Mail:
                        case eProcID.PVP:
                        case eProcID.BOSS:
                        case eProcID.Achievement:
                        case eProcID.Arena:
                        case eProcID.Gift:
                            {
                                nextPiD = eProcID.Home;         //直接回到主畫面
                            }
                            break;
                        case eProcID.HeroListAll:
                        case eProcID.BagItem:
                        case eProcID.PCBOOK:
                            {
                                nextPiD = eProcID.TrainMain;
                            }
                            break;
                        case eProcID.Ranking:
                            if (nextPiD != eProcID.PVP && nextPiD != eProcID.BOSS && nextPiD != eProcID.Arena && nextPiD != eProcID.War)      //防呆
                            {
                                nextPiD = eProcID.Home;
                            }
                            break;
                        case eProcID.EditTeam:
                            {
                                if (PlayerData.instance.deckMgr.updateCurrDeckFlag == true)
                                {
                                    // The selected deck is sent to the server only when the flag
                                    // marks a change, then the flag is cleared so a later exit
                                    // does not send it again.
                                    NetRequest.instance.requestSetCurrentDeck((uint)PlayerData.instance.deckMgr.GetCurrDeckID(0));
                                    PlayerData.instance.deckMgr.updateCurrDeckFlag = false;
                                }
                                nextPiD = eProcID.TrainMain;
                            }
                            break;
                        case eProcID.Friend:
                            {
                                nextPiD = eProcID.Home;
                            }
                            break;
                    }
                    // Entries for the proc being left are dropped, so a later visit can register
                    // fresh ones.
                    _procReturn.currProc2Parent.Remove(MainBaseBehaviour.procMgr.curProcID);
                    _procReturn.parent2funcs.Remove(MainBaseBehaviour.procMgr.curProcID);

                    switch (nextPiD)
                    {
                        // A parent of InGame is never re-entered by the back button; it is mapped
                        // to Home.
                        case eProcID.InGame:  /* go back instead forward  */
                            nextPiD = eProcID.Home;
                            break;
                    }
                    
                    // Reaching Home resets the whole chain, whether the parent or an override
                    // chose it.
                    if (nextPiD == eProcID.Home)
                    {
                        _procReturn.currProc2Parent.Clear();
                        _procReturn.parent2funcs.Clear();
                    }
                    if (nextPiD == eProcID.BagItem)
                    {
                        // BagItem is opened with one fixed argument; every other target is
                        // switched to with none.
                        ArrayList args = new ArrayList();
                        args.Add(113246424);

                        MainBaseBehaviour.procMgr.switchToProc(nextPiD, args);
                    }
                    else
                    {
						MainBaseBehaviour.procMgr.switchToProc(nextPiD);
                    }
                }
            }
            else
            {
                MainBaseBehaviour.procMgr.switchToProc(eProcID.Home);       //退到不認識的頁面一律退回主畫面
                _procReturn.currProc2Parent.Clear();
                _procReturn.parent2funcs.Clear();
            }

            // Every handled press reaches this line whichever branch ran, including the callback
            // branch.
            var procShotCut = MainBaseBehaviour.procMgr.GetRegularProc(eProcID.Shortcut) as ProcShotcut;
            procShotCut.shrinkShortCut();
        }

        /// <summary>
        /// Restarts each tween that was found from its start; null ones are skipped.
        /// </summary>
        public void play()
        {
            if(_bgTweenR != null) {
                _bgTweenR.ResetToBeginning();
                _bgTweenR.PlayForward();
            }
            if(_tweenR1 != null) {
                _tweenR1.ResetToBeginning();
                _tweenR1.PlayForward();
            }
            if(_tweenR2 != null) {
                _tweenR2.ResetToBeginning();
                _tweenR2.PlayForward();
            }
            if(_tweenR3 != null) {
                _tweenR3.ResetToBeginning();
                _tweenR3.PlayForward();
            }
        }
    }
}
