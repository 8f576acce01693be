/*
 * Main training window, made visible as soon as it is created.
 */
using System;
using EldaTor;
using UnityEngine;

public class UITrain : WndBase
{
    private GameObject _sortBtn;

    #region __CONSTRUCTOR__
    public UITrain(ProcBase proc) : base(proc)
    {
        _prefabName = "UITrain_main";
        _bUIRoot = false;
        _pixelPerfect = false;
    }
    #endregion

    protected override void V_Create()
    {
        _sortBtn = _panelTransform.Find("SortBtn").gameObject;
        this.visible = true;
    }

    protected override bool V_OnNguiWndEvent(aNguiEvent e)
    {

        bool result = false;

        // A click on the sort button, or a click with no source object, counts as handled. Clicks
        // on anything else and all other events return false.
        if (e.eventType == NguiEventType.onClick)
        {
            if (e.fromGameObj != null && !e.fromGameObj.Equals(_sortBtn))
                return result;

            result = true;
        }

        return result;
    }
}
