/*
 * Owns a character-model rig instantiated from a Resources prefab and loads one target card's
 * model into it. initModelSetting must run first to create the rig and collect its model handlers.
 * setHeroID records the card, and updateModel starts a coroutine that loads that card's model into
 * the first handler and waits for it. atProcDestroy tears the rig down, because the rig is kept
 * across scene loads.
 */
using System.Collections.Generic;
using EldaTor;
using UnityEngine;

// 角色模型－此 Class 非繼承 WndBase
public class TrainModel
{
    #region __GET__SET__
    /// <summary>
    /// 取得模型攝影機
    /// </summary>
    public Camera ModelCamera
    {
        get
        {
            // The camera is looked up lazily on first use and cached. A failed lookup is retried
            // on the next call.
            if (modelCamera == null)
            {
                if (uiChaModelLoaderObj != null)
                {
                    modelCamera = uiChaModelLoaderObj.GetComponentInChildren<Camera>();
                }
                else
                {
                    Debug.LogWarning("uiChaModelLoaderObj == null");
                }
            }

            if (modelCamera == null)
            {
                Debug.LogWarning("modelCamera == null");
            }

            return modelCamera;
        }
    }
    #endregion

    public UIChaModelHandler[] modelHandlers = null;

    private GameObject uiChaModelLoaderObj = null;

    public void initModelSetting(string prefabName)
    {
        var Prefab1 = Resources.Load(prefabName) as GameObject;

        uiChaModelLoaderObj = Object.Instantiate(Prefab1, Vector3.zero, Quaternion.identity) as GameObject;
        // The rig survives scene changes, so atProcDestroy has to destroy it explicitly.
        Object.DontDestroyOnLoad(uiChaModelLoaderObj);

        if (uiChaModelLoaderObj != null)
        {
            modelHandlers = uiChaModelLoaderObj.GetComponentsInChildren<UIChaModelHandler>();
        }
        else
        {
            Debug.LogWarning("uiChaModelLoaderObj == null");
        }
    }

    private uint _targetCardID;
    private Camera modelCamera = null;

    public System.Collections.IEnumerator LoadModelID()
    {
        if (modelHandlers != null)
        {
            uint cardID = _targetCardID;
            var pc = PlayerData.instance.pcMgr.GetPC(cardID);

            // Card ID 0 means there is no target, so the first handler's model is removed instead
            // of loaded.
            if (cardID != 0)
            {
                // Only the first handler is used here, with the idle animation.
                modelHandlers[0].LoadModel(pc.chaData.modelID, ModelAnim.idle);
            }
            else
            {
                if (modelHandlers[0] != null)
                {
                    modelHandlers[0].DestroyChaModel();
                }

                yield break;
            }

            // Yields one frame at a time until the handler reports that loading has finished, so a
            // caller can wait on this coroutine.
            while (!modelHandlers[0].IsLoadingFinish)
            {
                yield return 0;
            }
        }
    }

    /// <summary>
    /// 設定目標
    /// </summary>
    /// <param name="tmpUID"></param>
    public void setHeroID(uint tmpUID)
    {
        _targetCardID = tmpUID;
    }

    /// <summary>
    /// 更換模型
    /// </summary>
    public void updateModel()
    {
        Main.Instance.StopCoroutineAll();
        Main.Instance.StartCoroutine(LoadModelID());
    }

    public void atProcDestroy()
    {
        Main.Instance.StopCoroutineAll();

        if (uiChaModelLoaderObj != null)
        {
            Object.Destroy(uiChaModelLoaderObj);
            uiChaModelLoaderObj = null;
        }
    }

    /// <summary>
    /// 刪除人物模型
    /// </summary>
    public void DestroyModel()
    {
        if (modelHandlers != null)
        {
            for (int i = 0; i < modelHandlers.Length; i++)
            {
                modelHandlers[i].DestroyChaModel();
            }
        }
    }

    /// <summary>
    /// 還原人物模型
    /// </summary>
    public void restoreModel()
    {
        // Reloads the stored target, for example after DestroyModel has removed every handler's
        // model.
        setHeroID(this._targetCardID);
        this.updateModel();
    }

}
