/*
 * Controls a set of child character-model handlers and a child camera for UI previews. Callers run
 * Preset or LoadModel as coroutines and poll FinishLoad to see when they are done. The other
 * methods act on one handler chosen by index, where a negative index means the last handler.
 * LookAt slides the camera sideways to a handler, and Update animates that slide.
 */
using System.Collections;
using UnityEngine;

public class UIModelSetter : MonoBehaviour
{
    private bool bFinishLoad;

    private UIChaModelHandler[] modelHandlers;

    private Camera _cam;

    private Transform camTrans;

    private Vector3 _vecPos = Vector3.zero;

    private Vector3 _vecTarget = Vector3.zero;

    private Vector3 curCamLocalPos = Vector3.zero;

    private float _delta = 1f;

    public bool FinishLoad
    {
        get
        {
            return bFinishLoad;
        }
    }

    private void Awake()
    {
        // The handlers are gathered once here, and each one has its BufferSize set to 0 before
        // anything is loaded.
        modelHandlers = base.GetComponentsInChildren<UIChaModelHandler>();
        for (int i = 0; i < modelHandlers.Length; i++)
        {
            modelHandlers[i].BufferSize = 0;
        }

        _cam = base.gameObject.GetComponentInChildren<Camera>();
        camTrans = _cam.transform;
    }

    private void Update()
    {
        if (_cam != null)
        {
            // _delta grows by 3 per second, so a slide takes about a third of a second. After that
            // the exact target is written once, and curCamLocalPos prevents further writes.
            if (_delta < 1f)
            {
                camTrans.localPosition = Vector3.Lerp(_vecPos, _vecTarget, _delta);
                _delta += Time.deltaTime * 3f;
            }
            else if (curCamLocalPos != _vecTarget)
            {
                camTrans.localPosition = _vecTarget;
                curCamLocalPos = _vecTarget;
            }
        }
    }

    public GameObject GetModelObj(int index = 0)
    {
        if (modelHandlers != null && index < modelHandlers.Length)
        {
            return modelHandlers[index].ModelObj;
        }
        return null;
    }

    /// <summary>
    /// Waits frame by frame until ModelTable is loaded and MagicResMgr reports ReadyToUseUFX, then
    /// sets FinishLoad.
    /// </summary>
    public IEnumerator Preset()
    {
        TableManager.CheckAndLoadDesign<ModelTable>();
        while (!TableManager.isLoadDesignFinish<ModelTable>())
        {
            yield return 0;
        }

        while (!MagicResMgr.Instance.ReadyToUseUFX)
        {
            yield return 0;
        }

        if (modelHandlers.Length == 0)
        {
            bFinishLoad = true;
        }
        else
        {
            bFinishLoad = true;
        }
    }

    public IEnumerator LoadModel(int modelID = 0, int iIndex = -1)
    {
        // FinishLoad stays false until this coroutine ends, and every exit path sets it back to
        // true, including the early ones.
        bFinishLoad = false;
        if (iIndex > modelHandlers.Length - 1)
        {
            bFinishLoad = true;
            yield break;
        }

        if (iIndex < 0)
        {
            iIndex = modelHandlers.Length - 1;
        }
        // A modelID of 0 hides the handler instead of loading a model.
        if (modelID != 0)
        {
            modelHandlers[iIndex].gameObject.SetActive(true);
            modelHandlers[iIndex].LoadModel(modelID, ModelAnim.idle);
        }
        else
        {
            modelHandlers[iIndex].gameObject.SetActive(false);
            bFinishLoad = true;
            yield break;
        }

        while (!modelHandlers[iIndex].IsLoadingFinish)
        {
            yield return 0;
        }
        // Random.Range with int arguments excludes the upper bound, so the animation played is
        // ModelAnim value 0 or 1.
        PlayAnim((ModelAnim)UnityEngine.Random.Range(0, 2), iIndex);
        bFinishLoad = true;
    }

    public void PlayAnim(ModelAnim motion, int iIndex = -1)
    {
        if (iIndex > modelHandlers.Length - 1)
        {
            return;
        }

        if (iIndex < 0)
        {
            iIndex = modelHandlers.Length - 1;
        }
        if (modelHandlers[iIndex] != null)
        {
            modelHandlers[iIndex].StopAnim();
            modelHandlers[iIndex].PlayAnim(motion);
            modelHandlers[iIndex].PlayAnim(ModelAnim.idle);
        }
    }

    public void ChangeColor(Color color, int iIndex = -1)
    {
        if (iIndex > modelHandlers.Length - 1)
        {
            return;
        }

        if (iIndex < 0)
        {
            iIndex = modelHandlers.Length - 1;
        }
        modelHandlers[iIndex].ChangeHairColor(color);
    }

    public void SetScale(float fScale = 1f, int iIndex = -1)
    {
        if (iIndex > modelHandlers.Length - 1)
        {
            return;
        }

        if (iIndex < 0)
        {
            iIndex = modelHandlers.Length - 1;
        }
        modelHandlers[iIndex].ModelTrans.localScale = new Vector3(fScale, fScale, fScale);
    }

    public void LookAt(int iIndex = -1, bool bAtOnce = false)
    {
        if (_cam == null)
        {
            return;
        }

        if (iIndex < 0)
        {
            iIndex = modelHandlers.Length - 1;
        }

        // Catches an empty handler array, where the default index becomes -1.
        if (iIndex < 0 || iIndex >= modelHandlers.Length)
        {
            return;
        }

        if (modelHandlers[iIndex] == null)
        {
            return;
        }

        _vecPos = camTrans.localPosition;
        _vecTarget = _vecPos;
        // Handlers sit 10 units apart on x, so index 2 targets x = 20, while y and z keep the
        // camera's current values. bAtOnce sets _delta to 1 so that Update jumps straight to the
        // target.
        _vecTarget.x = iIndex*10;
        _delta = bAtOnce ? 1f : 0f;
    }
}
