/*
 * Plays a logo fade and reports when it ends. playLogo makes the proc visible, which shows the
 * UILogo window. It also restarts the TweenAlpha on the logo texture and stores the caller's
 * callback. When the tween finishes, onFinished hides the proc, destroys the logo object, drops
 * the tween and then invokes the callback.
 */
using UnityEngine;
using EldaTor;
using Data;

public class ProcLogo : ProcBase
{
    private UILogo _uiLogo;

    #region Override Inherited From ProcBase
    protected override void V_Proc_Create()
    {
        this.bEnableAddWnd = true;

        this._uiLogo = new UILogo(this);
        this.AddWnd(DefWndNameID.UI_LOGO, this._uiLogo);

        this.bEnableAddWnd = false;
    }

    protected override void V_Create_End()
    {

    }

    protected override void V_Proc_Destroy()
    {
        this._uiLogo = null;
    }

    protected override void V_postVisible(bool bVisible)
    {
        // The window's visibility mirrors the proc's, so playLogo and onFinished only need to set
        // the proc.
        this._uiLogo.visible = bVisible;
    }

    protected override void V_OnNguiEvent(aNguiEvent e)
    {
        
    }

    #endregion


    public void playLogo(PlayLogoHandler cb)
    {
        this._uiLogo.playLogo(cb);
    }

    private class UILogo : WndBase
    {
        private PlayLogoHandler _playLogoCB;
        private ProcLogo _procLogo;
        private GameObject _logoObj;
        private TweenAlpha _tweenAlpha;

        public UILogo(ProcBase proc)
            : base(proc)
        {
            this._prefabName = "UILogoPage";
            this._anchor = UIAnchor.Side.Center;
            this._pixelPerfect = false;
            // A ProcLogo-typed view of _proc, used to toggle the whole proc rather than only this
            // window.
            this._procLogo = this._proc as ProcLogo;
        }

        protected override void V_Create()
        {
            this._logoObj = _panelTransform.Find("Texture_LOGO").gameObject;
            this._tweenAlpha = _logoObj.GetComponent<TweenAlpha>();
            // Registers onFinished to run when the fade tween completes.
            EventDelegate.Add(this._tweenAlpha.onFinished, this.onFinished);

        }

        protected override void V_Destroy()
        {

        }

        #region Inherited From WndBase

        protected override void V_ProcessLabel()
        {
        }

        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            if (e.eventType == NguiEventType.onClick)
            {

            }


            return false;
        }

        protected override bool V_OnPlaySound(aNguiEvent e)
        {
            return true;
        }
        #endregion


        public void playLogo(PlayLogoHandler cb)
        {
            this._procLogo.visible = true;
            // Resetting before PlayForward makes the fade start from its first frame.
            this._tweenAlpha.ResetToBeginning();
            this._tweenAlpha.PlayForward();
            this._playLogoCB = cb;
        }

        private void onFinished()
        {
            this._procLogo.visible = false;
            if (this._logoObj != null)
            {
                GameObject.Destroy(this._logoObj);
                this._logoObj = null;
            }
            this._tweenAlpha = null;

            // A null callback is allowed; the cleanup above runs either way.
            if (this._playLogoCB != null)
            {
                this._playLogoCB();
            }
        }
    }

    public delegate void PlayLogoHandler();
}
