/*
 * Static background panel for the training screen; it does nothing beyond loading its prefab.
 */
using EldaTor;
using UnityEngine;

// UI 背景 Panel
public class UITrainBG : WndBase
{
    #region __CONSTRUCTOR__
    public UITrainBG(ProcBase proc) : base(proc)
    {
        _prefabName = "UITrain_bg";
        _pixelPerfect = false;
    }
    #endregion

    protected override void V_Create()
    {

    }
}
