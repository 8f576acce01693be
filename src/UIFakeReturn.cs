/*
 * Return-button window that closes the card-list windows of the current process and brings its
 * training background back.
 */
using System;
using EldaTor;
using UnityEngine;

// Fake 返回鈕
public class UIFakeReturn : WndBase
{
    private GameObject _returnBtn;
    #region __CONSTRUCTOR__
    public UIFakeReturn(ProcBase proc) : base(proc)
    {
        _prefabName = "UI_Btn_return";
        _pixelPerfect = false;
    }
    #endregion

    protected override void V_Create()
    {
        _returnBtn = _panelTransform.Find("Btn_return").gameObject;
    }

    protected override void V_postVisible(bool isVisible)
    {
        // The depth is reset to 72 on every visibility change, whether the window is being shown
        // or hidden.
        SetOrderWithDepth(72);
    }

    protected override bool V_OnNguiWndEvent(aNguiEvent e)
    {

        bool result = false;

        // Clicks on the return button or with no source object count as handled. A click on
        // anything else, and every non-click event, returns false.
        if (e.eventType == NguiEventType.onClick)
        {
            if (e.fromGameObj != null)
            {
                // Hides this window and the list, list scroll, list background, replace, sort
                // button and eat-hero info windows, then shows the training background.
                if (e.fromGameObj.Equals(_returnBtn))
                {
                    this.visible = false;
                    MainBaseBehaviour.procMgr.getCurProc().GetWnd(DefWndNameID.UI_CARD_LIST).visible = false;
                    MainBaseBehaviour.procMgr.getCurProc().GetWnd(DefWndNameID.UI_CARD_LIST_SCROLL).visible = false;
                    MainBaseBehaviour.procMgr.getCurProc().GetWnd(DefWndNameID.UI_HERO_LIST_BG).visible = false;
                    MainBaseBehaviour.procMgr.getCurProc().GetWnd(DefWndNameID.UI_TRAIN_BG).visible = true;
                    MainBaseBehaviour.procMgr.getCurProc().GetWnd(DefWndNameID.UI_CARD_REPLACE).visible = false;
                    MainBaseBehaviour.procMgr.getCurProc().GetWnd(DefWndNameID.UI_SORT_BTN).visible = false;
                    MainBaseBehaviour.procMgr.getCurProc().GetWnd(DefWndNameID.UI_EAT_HERO_INFO).visible = false;
                }
                else
                    return result;
            }

            result = true;
        }

        return result;
    }
}
