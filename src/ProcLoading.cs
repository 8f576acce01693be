/*
 * Drives the loading screen. ProcLoading owns one nested UILoading window and passes hide,
 * UI-hiding and progress calls to it, ignoring them while the window is missing or not visible.
 * Showing the proc makes the window visible. The window then starts its LoadingBar and picks a
 * random tip string and a random card picture, but only when its "UI" child is active and the bar
 * is not already playing. Hiding goes through HideAll, which either hands closing to the bar or
 * stops the bar and hides the window directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using EldaTor;
using Data;

public class ProcLoading : ProcBase
{
    private UILoading _uiLoading;

    /// <summary>
    /// Reports the proc's own visibility flag, which can differ from the window state that
    /// IsVisible returns.
    /// </summary>
    public bool IsShowing
    {
        get { return this.visible; }
    }

    #region override Inherited From Procbase
    protected override void V_Proc_Create()
    {
        this.bEnableAddWnd = true;

        this._uiLoading = new UILoading(this);
        this.AddWnd(DefWndNameID.UI_LOADING, this._uiLoading);
        this.bEnableAddWnd = false;
    }

    protected override void V_Create_End()
    {
        // The window starts hidden after creation and becomes visible only through
        // V_postVisible(true).
        this._uiLoading.visible = false;
    }

    protected override void V_onProcUpdate()
    {

    }

    protected override void V_Proc_Destroy()
    {
        this._uiLoading = null;
    }

    protected override void V_postVisible(bool bVisible)
    {
        if (bVisible)
        {
            this._uiLoading.visible = true;
        }
        else
        {
            // Hiding goes through hide(), so HideAll runs only when the window is actually
            // visible.
            this.hide();
        }
    }
    #endregion

    public bool IsVisible()
    {
        return this._uiLoading != null && this._uiLoading.visible;
    }

    public void hide()
    {
        if (this._uiLoading != null && this._uiLoading.visible)
        {
            this._uiLoading.HideAll();
        }
    }

    public void setHideUI(bool hideSate)
    {
        if (this._uiLoading != null && this._uiLoading.visible)
        {
            this._uiLoading.SetHideUI(hideSate);
        }
    }

    public void SetLoadingBarValue(float targetValue)
    {
        if (this._uiLoading != null && this._uiLoading.visible)
        {
            // Only forwarded while the window is visible, so values set before the screen is shown
            // are dropped, not queued.
            this._uiLoading.SetLoadingBarValue(targetValue);
        }
    }

    private class UILoading : WndBase
    {
        /// <summary>
        /// Maps card IDs to the suffixes appended to icons/LoadingPic/loadingPic_ when the random
        /// loading picture is loaded.
        /// </summary>
        private Dictionary<int, string> _cards = new Dictionary<int, string>()
        {
            {51000701, "001"},
            {54000401, "002"},
            {53001501, "003"},
            {53000201, "004"},
            {52001601, "005"},
            {52000201, "006"},
            {52000101, "007"},
            {51000201, "008"},
        };
        /// <summary>
        /// A copy of the dictionary keys, built in V_Create, so that a random index can select a
        /// card.
        /// </summary>
        private List<int> _cardKeys;
        private UILabel _helpLabel;
        private UILabel _nameLabel;
        private UITexture _icon;
        private LoadingBar loadingBar;
        private GameObject loaingUIObj;

        public UILoading(ProcBase proc)
            : base(proc)
        { 
            this._prefabName = "dev_Panel_LoadingScreen_bar";
            this._anchor = UIAnchor.Side.Center;
            this._pixelPerfect = false;
        }

        #region  override Inherited From wndBase

        protected override void V_Create()
        {
            this._helpLabel = this._panelTransform.Find("UI/Static/Label_desc").GetComponentInChildren<UILabel>();
            this._nameLabel = this._panelTransform.Find("UI/Static/Label_name").GetComponentInChildren<UILabel>();
            this._icon = this._panelTransform.Find("UI/Static/Texture_Pic").GetComponentInChildren<UITexture>();
            this.loaingUIObj = this._panelTransform.Find("UI").gameObject;
            this.loadingBar = this._panelTransform.Find("UI/Dynamic/Slider").GetComponent<LoadingBar>();
            this.loadingBar.LoadingWnd = this;
            this._cardKeys = new List<int>(_cards.Keys);
        }

        protected override void V_postVisible(bool bVisible)
        {
            // Called with the same tag on both show and hide, so the top camera collider follows
            // the window's state.
            UITopCamMgr.Instance.UICameraUseTopGUICollider(bVisible, "Loading");
            if (bVisible)
            {
                if (this.loaingUIObj.activeSelf && !this.loadingBar.IsPlaying)
                {
                    this.loadingBar.Play();
                    this.randLoadingString();
                    this.randLoadingCard();
                }
            }
            else
            {
                // Hiding makes the UI child active again, so the next show passes the activeSelf
                // check and plays the bar.
                this.SetHideUI(false);
            }
        }
        #endregion

        private void randLoadingString()
        {
            // Unity's integer Random.Range excludes the upper bound, so the ID drawn is 9001
            // through 9099.
            String helpString = TableManager.GetString((uint)UnityEngine.Random.Range(9001, 9100));
            // Falls back to fixed text when the lookup returns an empty string or text containing
            // "no string".
            if (helpString.Contains("no string") || string.IsNullOrEmpty(helpString))
            {
                this._helpLabel.text = "Loading....";
            }
            else 
            {
                this._helpLabel.text = helpString;
            }
        }

        private void randLoadingCard()
        {
            int pos = UnityEngine.Random.Range(0, this._cardKeys.Count);
            int cardID = this._cardKeys[pos];
            string cardName = this._cards[cardID];
            GoodGuyRow card = TableManager.GetItem<GoodGuyTable, GoodGuyRow>((uint)cardID);
            // With no table row for the chosen card, the icon and name keep whatever was shown
            // before.
            if (card == null)
            {
                return;
            }
            string path = "icons/LoadingPic/loadingPic_" + cardName;
            UnityEngine.Object prefab = Resources.Load(path, typeof(UnityEngine.Object));
            // The name label is only updated together with the texture, so a missing resource
            // leaves both unchanged.
            if (prefab != null)
            {
                Texture2D loadTexture = prefab as Texture2D;
                this._icon.mainTexture = loadTexture;
                this._nameLabel.text = TableManager.getCardName((uint)cardID);
            }
        }

        public void SetLoadingBarValue(float targetValue)
        {
            this.loadingBar.TargetValue = targetValue;
        }

        public void HideAll()
        {
            // With the UI child active, closing is handed to the bar's StopThenCloseLoadingUI.
            // Otherwise the bar is stopped and the window is hidden at once.
            if (this.loaingUIObj.activeSelf)
            {
                this.loadingBar.StopThenCloseLoadingUI();
            }
            else
            {
                this.loadingBar.Stop();
                this.visible = false;
            }
        }

        public void SetHideUI(bool hideSate)
        {
            // True deactivates the UI child and false activates it; the window itself stays
            // visible either way.
            this.loaingUIObj.SetActive(!hideSate);
        }
    }
}
