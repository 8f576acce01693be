/*
 * Switches a UI camera's event mask between a normal GUI layer and a top GUI collider layer.
 * Callers register a name to request the top layer. The mask returns to the normal layer only
 * after every registered name is released, or after ForceUseNormalGUICollider clears them all.
 */
using System.Collections.Generic;
using UnityEngine;

public class UITopCamMgr : MonoBehaviour
{
    private static UITopCamMgr instance;

    public UICamera uiCam;

    private List<string> registerNameList = new List<string>();

    public static UITopCamMgr Instance
    {
        get
        {
            return instance;
        }
    }

    public List<string> RegisterNameList
    {
        get
        {
            return registerNameList;
        }
    }

    private void Awake()
    {
        // The last instance to wake becomes Instance, and layer ids are initialised first so that
        // masks can be built from them.
        instance = this;
        if (!LayerDefines.HaveInit)
        {
            LayerDefines.InitLayer();
        }
    }

    public void ForceUseNormalGUICollider()
    {
        registerNameList.Clear();
        uiCam.eventReceiverMask = 1 << LayerDefines.NormalGUILayer;
    }

    public void UICameraUseTopGUICollider(bool useTopGUICollider, string registerName)
    {
        if (uiCam == null)
        {
            Debug.LogWarning("uiCam == null");
            return;
        }

        // Releasing an unknown name or registering the same name twice changes nothing, so each
        // name counts only once.
        if (!useTopGUICollider)
        {
            if (!registerNameList.Contains(registerName))
            {
                return;
            }

            registerNameList.Remove(registerName);
            if (registerNameList.Count > 0)
            {
                return;
            }
            uiCam.eventReceiverMask = 1 << LayerDefines.NormalGUILayer;
        }
        else
        {
            if (registerNameList.Contains(registerName))
            {
                return;
            }

            registerNameList.Add(registerName);
            uiCam.eventReceiverMask = 1 << LayerDefines.TopGUIColliderLayer;
        }
    }
}
