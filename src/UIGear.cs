/*
 * A bare window whose prefab name comes from the caller; it adds no setup of its own.
 */
using EldaTor;
using UnityEngine;

// 齒輪狀 UI（僅使用在能力訓練中，因為之後可能會用上，而先做了練習）
public class UIGear : WndBase
{
    public UIGear(ProcBase proc, string strprefabName) : base(proc)
    {
        _prefabName = strprefabName;
        _pixelPerfect = false;
    }

    protected override void V_Create()
    {
    }
}
