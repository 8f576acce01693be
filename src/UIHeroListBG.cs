/*
 * Background panel for the card list, with one message label that callers switch on or off through
 * setNoneLabel.
 */
using EldaTor;
using UnityEngine;

// 位於整個列表的背景 Panel
public class UIHeroListBG : WndBase
{
    private UILabel _noneLabel;

    #region __CONSTRUCTOR__
    public UIHeroListBG(ProcBase proc) : base(proc)
    {
        _prefabName = "UIHeroList_bg";
        _pixelPerfect = false;
    }
    #endregion

    protected override void V_Create()
    {
        _noneLabel = _panelTransform.Find("Label_nobody").GetComponent<UILabel>();
    }

    protected override void V_ProcessLabel()
    {
        // The label text comes from string table entry 206 and is reapplied whenever labels are
        // processed.
        SetUILabel("Label_nobody", TableManager.GetString(206));
    }

    public void setNoneLabel(bool isEnabled)
    {
        _noneLabel.gameObject.SetActive(isEnabled);
    }
}
