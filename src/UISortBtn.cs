/*
 * Button window that opens the current process's sort menu and shows the active sort mode under
 * its caption.
 */
using System;
using EldaTor;
using UnityEngine;

// 排序選單的按鈕
public class UISortBtn : WndBase
{
    private GameObject _menuBtn;
    private UILabel _menuLabel;
    #region __CONSTRUCTOR__
    public UISortBtn(ProcBase proc) : base(proc)
    {
        _prefabName = "UI_Btn_TrainMenu";
        _pixelPerfect = false;
    }
    #endregion

    protected override void V_Create()
    {
        _menuBtn = _panelTransform.Find("MenuBtn").gameObject;
        _menuLabel = _panelTransform.Find("MenuBtn/Label").GetComponent<UILabel>();
        this.visible = true;
    }

    protected override bool V_OnNguiWndEvent(aNguiEvent e)
    {

        bool result = true;

        for (; ; )
        {
            if (e.eventType == NguiEventType.onClick)
            {
                if (e.fromGameObj == null)
                {
                    break;
                }

                // Opens the window registered under UI_SORT_MENU in whichever process is current.
                if (e.fromGameObj.Equals(_menuBtn))
                {
                    MainBaseBehaviour.procMgr.getCurProc().GetWnd(DefWndNameID.UI_SORT_MENU).visible = true;
                }
            }

            result = false;

            break;
        }

        return result;
    }

    public void setSortBtnText(string modeText)
    {
        // A non-empty mode goes on a second line in parentheses, so mode "A" gives the caption, a
        // newline, then "(A)". An empty mode leaves only the caption from entry 131.
        if (modeText != string.Empty)
        {
            _menuLabel.text = TableManager.GetString(131) + "\n(" + modeText + ")";
        }
        else
        {
            _menuLabel.text = TableManager.GetString(131);
        }
    }

    protected override void V_ProcessLabel()
    {
        SetUILabel("MenuBtn/Label", TableManager.GetString(131));
    }
}
