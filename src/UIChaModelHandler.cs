/*
 * LoadModel and PreLoadModel both build models through Co_Generate, which waits for the generator,
 * parents the result under posTrans and hands it back through a callback. Co_LoadModel reuses a
 * buffered model when there is one. loadingModelID marks the latest request, so an older load that
 * finishes later is buffered instead of replacing the shown model. The buffer is a dictionary plus
 * an insertion-order list that evicts the oldest entry first. The shared hair colour and the
 * current animation are applied again to each newly shown model.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One 3D hero model shown on a screen (team, hero info, training, equipment, book, boss). The model
/// is built by ChaModelGenerator under posTrans; up to BufferSize models built before (by
/// PreLoadModel or an earlier LoadModel) are kept hidden for a quick switch back.
/// </summary>
public class UIChaModelHandler : MonoBehaviour
{
    /// <summary>
    /// Parent of the model; a drag turns it about the vertical axis.
    /// </summary>
    public Transform posTrans;
    /// <summary>
    /// Zero or less turns buffering off: AddToBuffer then destroys every model handed to it,
    /// including the one being replaced.
    /// </summary>
    public int BufferSize = 4;
    public float dragRotateSpeed = 0.5f;

    /// <summary>
    /// Zero means no model is shown. A load that produces nothing leaves it at 0.
    /// </summary>
    int curModelID = 0;
    GameObject modelObj;
    bool bIsLoadingFinish = true;
    ModelAnim curAnim = ModelAnim.idle;
    bool bHasSharedHairColor = false;
    Color sharedHairColor = Color.white;
    string[] sharedAtkSoundNames = new string[0];

    Dictionary<int, GameObject> bufferDic = new Dictionary<int, GameObject>();
    List<int> bufferOrder = new List<int>();
    /// <summary>
    /// The id of the most recent LoadModel. Co_LoadModel compares against it to spot superseded
    /// loads, and DestroyChaModel resets it to 0.
    /// </summary>
    int loadingModelID = 0;

    public int CurModelID { get { return curModelID; } }
    public bool IsLoadingFinish { get { return bIsLoadingFinish; } }
    public GameObject ModelObj { get { return modelObj; } }
    public Transform ModelTrans { get { return modelObj != null ? modelObj.transform : null; } }

    void Awake()
    {
        if (posTrans == null)
            posTrans = transform;
    }

    public void LoadModel(int modelID, ModelAnim anim)
    {
        curAnim = anim;
        loadingModelID = modelID;
        // Only the latest load sets this back to true. A superseded load ends without touching it.
        bIsLoadingFinish = false;
        StartCoroutine(Co_LoadModel(modelID));
    }

    public void PreLoadModel(int modelID)
    {
        if (modelID == curModelID || bufferDic.ContainsKey(modelID))
            return;
        StartCoroutine(Co_PreLoadModel(modelID));
    }

    IEnumerator Co_PreLoadModel(int modelID)
    {
        GameObject obj = null;
        yield return StartCoroutine(Co_Generate(modelID, delegate(GameObject o) { obj = o; }));
        if (obj == null)
            yield break;
        // Checked again after generation, because a LoadModel or another preload of the same id
        // may have finished meanwhile. The extra copy is destroyed rather than kept twice.
        if (modelID == curModelID || bufferDic.ContainsKey(modelID))
        {
            Destroy(obj);
            yield break;
        }
        obj.SetActive(false);
        AddToBuffer(modelID, obj);
    }

    IEnumerator Co_LoadModel(int modelID)
    {
        GameObject obj = null;
        if (bufferDic.TryGetValue(modelID, out obj))
        {
            // Taken out of the buffer so later evictions cannot destroy it while it is shown.
            bufferDic.Remove(modelID);
            bufferOrder.Remove(modelID);
        }
        else
        {
            yield return StartCoroutine(Co_Generate(modelID, delegate(GameObject o) { obj = o; }));
        }

        // A later LoadModel has taken over; this model goes to the buffer.
        if (modelID != loadingModelID)
        {
            if (obj != null)
            {
                obj.SetActive(false);
                AddToBuffer(modelID, obj);
            }
            yield break;
        }

        // The old model is hidden and buffered before the new one takes its place, so switching
        // back to it needs no new generation.
        PutCurModelToBuffer();
        modelObj = obj;
        curModelID = obj != null ? modelID : 0;
        if (modelObj != null)
        {
            modelObj.SetActive(true);
            if (bHasSharedHairColor)
                ChangeHairColor(sharedHairColor);
            PlayAnim(curAnim);
        }
        bIsLoadingFinish = true;
    }

    IEnumerator Co_Generate(int modelID, System.Action<GameObject> done)
    {
        // Each build waits twice: first for the generator to be ready, then for the config after
        // the resources are registered in UI mode.
        while (!ChaModelGenerator.ReadyToUse)
        {
            yield return 0;
        }

        ChaModelGenerator generator = ChaModelGenerator.CreateWithDataID(modelID, false);
        if (generator == null)
        {
            Debug.LogWarning("no model row " + modelID);
            done(null);
            yield break;
        }
        generator.RegistResourcesInUIMode();
        while (!generator.ConfigReady)
        {
            yield return 0;
        }

        GameObject obj = generator.Generate();
        if (obj != null)
        {
            Transform objTrans = obj.transform;
            objTrans.parent = posTrans;
            objTrans.localPosition = Vector3.zero;
            objTrans.localRotation = Quaternion.identity;
        }
        done(obj);
    }

    void PutCurModelToBuffer()
    {
        if (modelObj == null)
            return;
        modelObj.SetActive(false);
        AddToBuffer(curModelID, modelObj);
        modelObj = null;
        curModelID = 0;
    }

    void AddToBuffer(int modelID, GameObject obj)
    {
        // A duplicate id is destroyed instead of overwriting its entry, so each id keeps at most
        // one buffered object.
        if (BufferSize <= 0 || bufferDic.ContainsKey(modelID))
        {
            Destroy(obj);
            return;
        }
        bufferDic.Add(modelID, obj);
        bufferOrder.Add(modelID);
        // Evicts in insertion order. For example, with BufferSize 4 and models 1, 2, 3 and 4
        // buffered, adding 5 destroys model 1.
        while (bufferOrder.Count > BufferSize)
        {
            Destroy(bufferDic[bufferOrder[0]]);
            bufferDic.Remove(bufferOrder[0]);
            bufferOrder.RemoveAt(0);
        }
    }

    /// <summary>
    /// Removes the shown model and every buffered one.
    /// </summary>
    public void DestroyChaModel()
    {
        // Coroutines stop first, so no load in progress can set a model or buffer entry after the
        // clear.
        StopAllCoroutines();
        loadingModelID = 0;
        if (modelObj != null)
            Destroy(modelObj);
        modelObj = null;
        curModelID = 0;
        foreach (GameObject obj in bufferDic.Values)
        {
            if (obj != null)
                Destroy(obj);
        }
        bufferDic.Clear();
        bufferOrder.Clear();
        bIsLoadingFinish = true;
    }

    ModelAnimPlayer AnimPlayer
    {
        get { return modelObj != null ? modelObj.GetComponent<ModelAnimPlayer>() : null; }
    }

    /// <summary>
    /// A call right after another one in the same frame is queued behind it, so PlayAnim(victory)
    /// then PlayAnim(idle) plays the victory and then returns to idle.
    /// </summary>
    public void PlayAnim(ModelAnim anim)
    {
        ModelAnimPlayer animPlayer = AnimPlayer;
        if (animPlayer != null)
        {
            if (lastPlayFrame == Time.frameCount)
                animPlayer.CrossFadeQueued(animPlayer.GetAnimName(anim), 0.3f, PlayMode.StopSameLayer);
            else
                animPlayer.CrossFade(anim);
        }
        lastPlayFrame = Time.frameCount;
        curAnim = anim;
    }

    int lastPlayFrame = -1;

    public void StopAnim()
    {
        ModelAnimPlayer animPlayer = AnimPlayer;
        if (animPlayer != null)
            animPlayer.Stop();
        // Reset so the next PlayAnim cross-fades at once instead of queueing behind the stopped
        // animation.
        lastPlayFrame = -1;
    }

    public void ChangeHairColor(Color color)
    {
        ChaModelHandler chaModelHandler = modelObj != null ? modelObj.GetComponent<ChaModelHandler>() : null;
        if (chaModelHandler != null)
            chaModelHandler.ChangeHairColor(color);
    }

    /// <summary>
    /// Hair colour given to every model this handler shows.
    /// </summary>
    public void SetSharedHairColor(Color color)
    {
        bHasSharedHairColor = true;
        sharedHairColor = color;
        ChangeHairColor(color);
    }

    public void SetSharedAtkSoundNames(string[] soundNames)
    {
        sharedAtkSoundNames = soundNames != null ? soundNames : new string[0];
        // Each name is registered here so PlayAtkSound can fetch its clip from the loader later.
        for (int i = 0; i < sharedAtkSoundNames.Length; i++)
            GameAudioLoader.Instance.register(sharedAtkSoundNames[i]);
    }

    /// <summary>
    /// One of the shared attack sounds, picked at random.
    /// </summary>
    public void PlayAtkSound()
    {
        if (sharedAtkSoundNames.Length == 0)
            return;
        // Random.Range with int bounds excludes the upper one, so the index always falls within
        // the array.
        AudioClip clip = GameAudioLoader.Instance.GetAudio(sharedAtkSoundNames[UnityEngine.Random.Range(0, sharedAtkSoundNames.Length)]);
        if (clip != null)
            GameAudioMgr.Instance.PlaySound(clip);
    }

    public void OnDrag(Vector2 delta)
    {
        // For example, a drag delta x of 100 at the default speed of 0.5 turns posTrans by 50
        // degrees, in the direction opposite to the delta's sign.
        posTrans.Rotate(0f, -delta.x * dragRotateSpeed, 0f);
    }
}
