/*
 * Runs a process that owns two overlay windows: a warning dialog with a single OK button and a
 * blocking screen. Both are registered during creation and hidden once creation ends. Callers show
 * a message through the ShowWarningMessage overloads, which hand the text and callbacks to the
 * dialog and make it visible. OK then runs the internal close action, followed by any caller
 * callback. IsBlock reports whether either window is currently up.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProcWarningWnd : EldaTor.ProcBase
{
    public ProcWarningWnd()
    {
    }

    //
    // Member Variables
    //
    private aWarningWnd _warningWnd;
    private aBlockWnd _blockWnd;

    #region __Property__

    public bool IsBlock
    {
        get
        {
            if ( _warningWnd.visible || _blockWnd.visible) {
                return true;
            }

            return false;
        }
    }

    #endregion

    protected override void V_Proc_Create()
    {
        // Windows can only be added while this flag is raised, so it is lowered again once both
        // are registered.
        bEnableAddWnd = true;

        _warningWnd = new aWarningWnd(this);
        AddWnd(DefWndNameID.WARNING_WND, _warningWnd);

        _blockWnd = new aBlockWnd(this);
        AddWnd(DefWndNameID.BLOCK_WND, _blockWnd);

        bEnableAddWnd = false;
    }

    protected override void V_Create_End()
    {
        _warningWnd.visible = false;
        _warningWnd.IsVisibleQueue = true;

        _blockWnd.visible = false;
        _blockWnd.IsVisibleQueue = true;
    }

    protected override void V_Proc_Destroy()
    {
        _warningWnd = null;
        _blockWnd = null;
    }
    
    public void ShowWarningMessage( string content)
    {
        // The plain overload defaults to the restart variant: OK hides the dialog and refreshes
        // the app.
        this.showWarningMessage(content, true, null);
    }

    public void ShowWarningMessage(string content, bool bRefresh)
    {
        this.showWarningMessage(content, bRefresh, null);
    }

    public void ShowWarningMessage(string content, ClickEventHandler clickEvent)
    {
        // With a caller callback there is no restart; OK hides the dialog, then runs the callback.
        this.showWarningMessage(content, false, clickEvent);
    }

    private void showWarningMessage ( string content, bool bRefresh, ClickEventHandler clickEvent)
    {
        // Empty text is only logged; the dialog is still shown.
        if ( content.Equals( string.Empty) ) {
            Debug.LogWarning("empty warnign message");
        }

        if (bRefresh) {
            // Appends the shared restart phrase to the message, and the close action passes false
            // to RefreshUnity.
            _warningWnd.ShowContent( content + Main.GetDefString(DefStringsMap.UI_COMMON_PHRASE_FOR_RESTART), delegate
            {
                _warningWnd.visible = false;
                Main.Instance.RefreshUnity(false);
            }, 
            clickEvent);
        }
        else {
            _warningWnd.ShowContent(content, delegate
            {
                _warningWnd.visible = false;
            } ,
                clickEvent);
        }

        _warningWnd.visible = true;
    }

    public void ShowBlockScreen(bool bVisible)
    {
        _blockWnd.visible = bVisible;
    }

    public bool IsWarningWndVisible
    {
        get { return _warningWnd.visible; }
    }

    private delegate void Cb_Button();
    public delegate void ClickEventHandler();


    /// <summary>
    /// The dialog window: a message label, an OK button and the tweens found in its prefab.
    /// </summary>
    private sealed class aWarningWnd : EldaTor.WndBase
    {
        public aWarningWnd(EldaTor.ProcBase proc) : base(proc)
        {
            _anchor = UIAnchor.Side.Center;
            _prefabName = "Panel_WarningWnd";
            _pixelPerfect = false;


            // The list has to exist before V_Create fills it with the prefab's tweeners.
            _tweenList = new List<UITweener>();
        }

        private Cb_Button _cb_confirm;

        // 確定按鈕被按下後會有的 event
        private ClickEventHandler _clickEvent;

        private UILabel _label_msg;

        private GameObject _bt_OK;

        protected override void V_Create()
        {

            _label_msg = _panelTransform.Find("Panel_Windows/Tween_Message/Label_Message").GetComponent<UILabel>();
            _label_msg.text = string.Empty;

            _bt_OK = _panelTransform.Find("Panel_Windows/Tween_Message/Button_Ok").gameObject;

            SetUILabel("Panel_Windows/Tween_Message/Button_Ok/Label", Main.GetDefString(DefStringsMap.UI_COMMON_PHRASE_OK));

            foreach ( var v in _panelGameObj.GetComponentsInChildren<UITweener>()) {
                _tweenList.Add( v);
            }
        }

        private List<UITweener> _tweenList;

        protected override void V_postVisible(bool isVisible)
        {
            // Each time the dialog appears, every tween is rewound and played forward again.
            if ( isVisible) {
                foreach ( var v in _tweenList) {
                    v.ResetToBeginning();
                    v.Play(true);
                }
            }
        }

        protected override void V_ProcessLabel()
        {
        }

        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            // OK runs the internal close action before the caller's callback and reports the event
            // as handled. Any other event returns false.
            if (e.eventType == NguiEventType.onClick && e.fromGameObj.Equals(_bt_OK)) {
                if (_cb_confirm != null) {
                    _cb_confirm();
                }

                if ( _clickEvent != null) {
                    _clickEvent();
                }

                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Replaces both callbacks, so if a new message arrives before OK is pressed, only the
        /// latest message's actions run.
        /// </summary>
        public void ShowContent(string content, Cb_Button cb, ClickEventHandler clickEvent)
        {
            _label_msg.text = content;
            _cb_confirm = cb;
            _clickEvent = clickEvent;
        }
    }

    /// <summary>
    /// The blocking overlay carries no logic and is only shown or hidden through ShowBlockScreen.
    /// </summary>
    private sealed class aBlockWnd : EldaTor.WndBase
    {
        public aBlockWnd(EldaTor.ProcBase proc) : base(proc)
        {
            _anchor = UIAnchor.Side.Center;
            _prefabName = "Panel_BlockWnd";
        }

        protected override void V_Create()
        {

        }
    }



}
