/*
 * Shows modal message boxes with one, two or three buttons through a single UIMsgBox window.
 * showMsgBox either shows a message at once or, if a box is already open and recording is on, adds
 * it to a queue. When the process is hidden, V_postVisible takes the oldest queued message and
 * shows it instead of hiding. UIMsgBox keeps the current button callbacks and their argument
 * lists, calls the matching callback on a click and then closes. DisableRecordMsg empties the
 * queue, so later messages replace the one on screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EldaTor;

public class ProcMsgBox:ProcBase {
    /// <summary>
    /// The type selects the button layout: 1 is a single button, 2 is yes/no, and 3 uses
    /// yes/no/cancel colliders.
    /// </summary>
    public const int MSG_BOX_TYPE1=1;
    public const int MSG_BOX_TYPE2=2;
    public const int MSG_BOX_TYPE3=3;

    /// <summary>
    /// A callback receives the ArrayList at its own index in the args array, or a new empty
    /// ArrayList when none is given.
    /// </summary>
    public delegate void CB_messageBoxBtn(ArrayList args);

    /// <summary>
    /// A stored showMsgBox call, replayed later through UIMsgBox.showMsgBox(MsgInfo).
    /// </summary>
    struct MsgInfo {
        public int type;
        public string title;
        public string content;
        public string[] btns;
        public CB_messageBoxBtn[] funcs;
        public ArrayList[] args;
    }

    UIMsgBox _uiMsgBox;

    /// <summary>
    /// First in, first out: new entries go to the end, and V_postVisible takes index 0.
    /// </summary>
    List<MsgInfo> msgInfoList=new List<MsgInfo>();
    /// <summary>
    /// When false, showMsgBox never queues, and a new message overwrites the box that is open.
    /// </summary>
    bool enableRecordMsg=true;

    public ProcMsgBox() {

    }

    protected override void V_Proc_Create() {
        bEnableAddWnd=true;
        _uiMsgBox=new UIMsgBox(this);
        AddWnd(DefWndNameID.UI_MSG_BOX,_uiMsgBox);
        bEnableAddWnd=false;
    }

    protected override void V_Create_End() {
        _uiMsgBox.visible=false;
    }

    protected override void V_Proc_Destroy() {
        _uiMsgBox=null;
        msgInfoList.Clear();
    }

    protected override void V_postVisible(bool bVisible) {
        // Hiding works through the queue one message at a time. Example: with box C open and A
        // then B queued, closing C shows A, closing A shows B, and closing B finally hides the
        // window and clears the stored callbacks.
        if (!bVisible) {
            if (msgInfoList.Count > 0) {
                visible=true;
                _uiMsgBox.showMsgBox(msgInfoList[0]);
                msgInfoList.RemoveAt(0);
            } else {
                _uiMsgBox.ClearReference();
                _uiMsgBox.visible=bVisible;
            }
        } else {
            _uiMsgBox.visible=bVisible;
        }
    }

    protected override void V_onNetReplySubjectNotify(Mars.Subject suject,eSubjectKind notifyKind,ArrayList args) {

    }

    /// <summary>
    /// Empties the queue but leaves the current box open.
    /// </summary>
    public void ClearAllMsg() {
        msgInfoList.Clear();
    }

    public void DisableRecordMsg() {
        enableRecordMsg=false;
        msgInfoList.Clear();
    }

    public void EnableRecordMsg() {
        enableRecordMsg=true;
    }

    public void showMsgBox(int type,string title,string content,string[] btns,CB_messageBoxBtn[] funcs,ArrayList[] args) {
        // Calls made before V_Proc_Create or after V_Proc_Destroy are dropped without effect.
        if (_uiMsgBox == null) {
            return;
        }
        if (_uiMsgBox.visible && enableRecordMsg) {
            MsgInfo msgInfo;
            msgInfo.type=type;
            msgInfo.title=title;
            msgInfo.content=content;
            msgInfo.btns=btns;
            msgInfo.funcs=funcs;
            msgInfo.args=args;
            msgInfoList.Add(msgInfo);
        } else {
            _uiMsgBox.showMsgBox(type,title,content,btns,funcs,args);
        }
    }

    #region ui msg box
    /// <summary>
    /// Window for the UI_MessageBox2 prefab. The visible buttons live in the UI/Main groups, while
    /// clicks are matched against separate objects under Colliders.
    /// </summary>
    class UIMsgBox:WndBase {
        ProcMsgBox _procMsgBox;
        UnityEngine.GameObject _titleObj;
        UnityEngine.GameObject _contentObj;
        UnityEngine.GameObject _btnGroupObj1;
        UnityEngine.GameObject _yesBtnObj1;

        UnityEngine.GameObject _btnGroupObj2;
        UnityEngine.GameObject _yesBtnObj2;
        UnityEngine.GameObject _noBtnObj2;

        UnityEngine.GameObject _btnGroupObj3;
        UnityEngine.GameObject _yesBtnObj3;
        UnityEngine.GameObject _noBtnObj3;
        UnityEngine.GameObject _cancelBtnObj3;

        UILabel _titleLabel;
        UILabel _contentLabel;

        string[] _btnStrs;
        CB_messageBoxBtn[] _funcs;
        ArrayList[] _args;
        UITweener _tweener;

        /// <summary>
        /// Type of the box on screen; V_OnNguiWndEvent uses it to choose which colliders to
        /// compare.
        /// </summary>
        int _currType;
        /// <summary>
        /// Incremented on each successful show; a click compares it before and after the callbacks
        /// to tell whether a callback opened a new box.
        /// </summary>
        int _showCount;

        public UIMsgBox(ProcBase proc) : base(proc) {
            _anchor=UIAnchor.Side.Center;
            _prefabName="UI_MessageBox2";
            _pixelPerfect=false;
            _procMsgBox=proc as ProcMsgBox;
        }

        protected override void V_Create() {
            _titleObj=_panelTransform.Find("UI/Main/Label_title").gameObject;
            _contentObj=_panelTransform.Find("UI/Main/Label_content").gameObject;

            _btnGroupObj1=_panelTransform.Find("UI/Main/1btn").gameObject;
            _yesBtnObj1=_panelTransform.Find("Colliders/1btn_yes").gameObject;

            _btnGroupObj2=_panelTransform.Find("UI/Main/2btn").gameObject;
            _yesBtnObj2=_panelTransform.Find("Colliders/2btn_yes").gameObject;
            _noBtnObj2=_panelTransform.Find("Colliders/2btn_no").gameObject;

            _btnGroupObj3=_panelTransform.Find("UI/Main/3btn").gameObject;
            _yesBtnObj3=_panelTransform.Find("Colliders/3btn_yes").gameObject;
            _noBtnObj3=_panelTransform.Find("Colliders/3btn_no").gameObject;
            _cancelBtnObj3=_panelTransform.Find("Colliders/3btn_cancal").gameObject;

            _titleLabel=_titleObj.GetComponent<UILabel>();
            _contentLabel=_contentObj.GetComponent<UILabel>();

            _tweener=_panelTransform.GetComponentInChildren<UITweener>();
        }

        protected override void V_ProcessLabel() {

        }

        /// <summary>
        /// Every click closes the dialog, even one that matched no button, unless a callback showed a
        /// new message at once. Clicks on the type 3 "no" collider close it without calling anything.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e) {
            bool result=true;
            if (e.eventType==NguiEventType.onClick) {
                int showCountBefore=_showCount;
                // Yes buttons call funcs[0] with args[0]; the type 2 no and type 3 cancel buttons
                // call funcs[1] with args[1]. A missing or null callback is skipped, and a missing
                // or null args entry becomes a new empty ArrayList.
                switch (_currType) {
                    case MSG_BOX_TYPE1:
                    if (e.fromGameObj.Equals(_yesBtnObj1)) {
                        if (_funcs!=null &&_funcs.Length>0 && _funcs[0]!=null) {
                            if (_args==null||_args.Length==0||_args[0]==null) {
                                _funcs[0](new ArrayList());
                            } else {
                                _funcs[0](_args[0]);
                            }
                        }
                    }
                    break;
                    case MSG_BOX_TYPE2:
                    if (e.fromGameObj.Equals(_yesBtnObj2)) {
                        if (_funcs!=null &&_funcs.Length>0 && _funcs[0]!=null) {
                            if (_args==null||_args.Length==0||_args[0]==null) {
                                _funcs[0](new ArrayList());
                            } else {
                                _funcs[0](_args[0]);
                            }
                        }
                    } else if (e.fromGameObj.Equals(_noBtnObj2)) {
                        if (_funcs!=null &&_funcs.Length>1 && _funcs[1]!=null) {
                            if (_args==null||_args.Length<=1||_args[1]==null) {
                                _funcs[1](new ArrayList());
                            } else {
                                _funcs[1](_args[1]);
                            }
                        }
                    }
                    break;
                    case MSG_BOX_TYPE3:
                    if (e.fromGameObj.Equals(_yesBtnObj3)) {
                        if (_funcs!=null &&_funcs.Length>0 && _funcs[0]!=null) {
                            if (_args==null||_args.Length==0||_args[0]==null) {
                                _funcs[0](new ArrayList());
                            } else {
                                _funcs[0](_args[0]);
                            }
                        }
                    } else if (e.fromGameObj.Equals(_cancelBtnObj3)) {
                        if (_funcs!=null &&_funcs.Length>1 && _funcs[1]!=null) {
                            if (_args==null||_args.Length<=1||_args[1]==null) {
                                _funcs[1](new ArrayList());
                            } else {
                                _funcs[1](_args[1]);
                            }
                        }
                    }
                    break;
                }
                // Callbacks run before this hide, so a message shown from inside a callback gets
                // queued while recording is on, and it appears right after this close. A message
                // a callback showed at once stays open.
                if (_showCount==showCountBefore) {
                    _procMsgBox.visible=false;
                }
            } else {
                // Events other than clicks are reported as not handled.
                result=false;
            }
            return result;
        }

        protected override void V_postVisible(bool isVisible) {
            // The top GUI collider follows the box's visibility under the "MsgBox" key.
            UITopCamMgr.Instance.UICameraUseTopGUICollider(isVisible,"MsgBox");
            if (!isVisible) {
                // On hide, every button group and collider is switched off, so the next show turns
                // on only the layout it needs.
                _btnGroupObj1.SetActive(false);
                _yesBtnObj1.SetActive(false);

                _btnGroupObj2.SetActive(false);
                _yesBtnObj2.SetActive(false);
                _noBtnObj2.SetActive(false);

                _btnGroupObj3.SetActive(false);
                _yesBtnObj3.SetActive(false);
                _noBtnObj3.SetActive(false);
                _cancelBtnObj3.SetActive(false);
            } else {
                _tweener.ResetToBeginning();
                _tweener.PlayForward();

                ScrollController.hideBook(true, true);
            }
        }

        /// <summary>
        /// Called on the final hide, so a closed box no longer holds callbacks or their arguments.
        /// </summary>
        public void ClearReference() {
            _btnStrs=null;
            _funcs=null;
            _args=null;
        }

        public void showMsgBox(MsgInfo msgInfo) {
            showMsgBox(msgInfo.type,msgInfo.title,msgInfo.content,msgInfo.btns,msgInfo.funcs,msgInfo.args);
        }

        /// <summary>
        /// btns needs at least one entry for type 1 and two for types 2 and 3, used as the yes
        /// label and the no or cancel label. The type 3 no button keeps its prefab label. An
        /// unknown type returns after replacing text and callbacks, without changing visibility,
        /// _currType or _showCount.
        /// </summary>
        public void showMsgBox(int type,string title,string content,string[] btns,CB_messageBoxBtn[] funcs,ArrayList[] args) {
            _titleLabel.text=title;
            _contentLabel.text=content;
            _btnStrs=btns;
            _funcs=funcs;
            _args=args;
            switch (type) {
                case MSG_BOX_TYPE1:
                _btnGroupObj1.SetActive(true);
                _yesBtnObj1.SetActive(true);
                _btnGroupObj2.SetActive(false);
                _yesBtnObj2.SetActive(false);
                _noBtnObj2.SetActive(false);
                _btnGroupObj3.SetActive(false);
                _yesBtnObj3.SetActive(false);
                _noBtnObj3.SetActive(false);
                _cancelBtnObj3.SetActive(false);
                setBtnText("UI/Main/1btn/Button_yes/Label",_btnStrs[0]);
                break;
                case MSG_BOX_TYPE2:
                _btnGroupObj2.SetActive(true);
                _yesBtnObj2.SetActive(true);
                _noBtnObj2.SetActive(true);
                _btnGroupObj1.SetActive(false);
                _yesBtnObj1.SetActive(false);
                _btnGroupObj3.SetActive(false);
                _yesBtnObj3.SetActive(false);
                _noBtnObj3.SetActive(false);
                _cancelBtnObj3.SetActive(false);
                setBtnText("UI/Main/2btn/Button_yes/Label",_btnStrs[0]);
                setBtnText("UI/Main/2btn/Button_no/Label",_btnStrs[1]);
                break;
                case MSG_BOX_TYPE3:
                _btnGroupObj3.SetActive(true);
                _yesBtnObj3.SetActive(true);
                _noBtnObj3.SetActive(true);
                _cancelBtnObj3.SetActive(true);
                _btnGroupObj2.SetActive(false);
                _yesBtnObj2.SetActive(false);
                _noBtnObj2.SetActive(false);
                _btnGroupObj1.SetActive(false);
                _yesBtnObj1.SetActive(false);
                setBtnText("UI/Main/3btn/Button_yes/Label",_btnStrs[0]);
                setBtnText("UI/Main/3btn/Button_cancel/Label",_btnStrs[1]);
                break;
                default:
                return;
            }
            // These are updated only after a known layout was applied, and then the process is
            // shown.
            _currType=type;
            _showCount++;
            _procMsgBox.visible=true;
        }

        /// <summary>
        /// A missing label path, object or UILabel is skipped without error.
        /// </summary>
        void setBtnText(string labelPath,string text) {

            UnityEngine.Transform labelTransform=_panelTransform.Find(labelPath);
            if (labelTransform==null) {
                return;
            }
            UnityEngine.GameObject labelObj=labelTransform.gameObject;
            if (labelObj==null) {
                return;
            }
            UILabel label=labelObj.GetComponent<UILabel>();
            if (label==null) {
                return;
            }
            label.text=text;
        }
    }
    #endregion
}
