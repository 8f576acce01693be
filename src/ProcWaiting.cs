using UnityEngine;
using EldaTor;

/// <summary>
/// The resident waiting overlay shown while a request is out (GameProcMgr.showWaiting). It covers
/// the screen so nothing is tapped meanwhile, and shows a line of text (SetWaitingText).
/// </summary>
public class ProcWaiting : ProcBase
{
    private UIWaiting _uiWaiting;

    protected override void V_Proc_Create()
    {
        bEnableAddWnd = true;
        _uiWaiting = new UIWaiting(this);
        AddWnd(DefWndNameID.UI_WAITING, _uiWaiting);
        bEnableAddWnd = false;
    }

    protected override void V_Create_End()
    {
        _uiWaiting.visible = this.visible;
    }

    protected override void V_Proc_Destroy()
    {
        _uiWaiting = null;
    }

    protected override void V_postVisible(bool bVisible)
    {
        if (_uiWaiting != null)
        {
            _uiWaiting.visible = bVisible;
        }
    }

    public void SetText(string textStr)
    {
        if (_uiWaiting != null)
        {
            _uiWaiting.SetText(textStr);
        }
    }

    private class UIWaiting : WndBase
    {
        private UILabel _textLabel;

        public UIWaiting(ProcBase proc)
            : base(proc)
        {
            _prefabName = "UIWaiting";
            _anchor = UIAnchor.Side.Center;
            _pixelPerfect = false;
        }

        protected override void V_Create()
        {
            _textLabel = _panelTransform.Find("Label").GetComponent<UILabel>();
            _textLabel.text = string.Empty;
        }

        protected override void V_postVisible(bool bVisible)
        {
            UITopCamMgr.Instance.UICameraUseTopGUICollider(bVisible, "Waiting");
            // The text belongs to one wait; the next one starts without it.
            if (!bVisible)
            {
                _textLabel.text = string.Empty;
            }
        }

        public void SetText(string textStr)
        {
            if (_textLabel != null)
            {
                _textLabel.text = textStr;
            }
        }
    }
}
