using System.Collections;
using UnityEngine;

/// <summary>
/// Model rig of the home screen (prefab "gui_prefabs/UIHomeModelSetting"), kept from an earlier
/// version of the home screen: it prepares its UIModelSetter and is shown or hidden with Home.
/// </summary>
public class HomeModelSetter : MonoBehaviour
{
    static HomeModelSetter instance;

    bool bFinishLoad = false;
    UIModelSetter modelSetter;

    public static HomeModelSetter Instance
    {
        get { return instance; }
    }

    public bool FinishLoad
    {
        get { return bFinishLoad; }
    }

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        modelSetter = GetComponentInChildren<UIModelSetter>();
    }

    IEnumerator Start()
    {
        if (modelSetter != null)
            yield return StartCoroutine(modelSetter.Preset());
        bFinishLoad = true;
    }

    public void Show(bool show)
    {
        gameObject.SetActive(show);
    }

    public void Dispose()
    {
        instance = null;
        Destroy(gameObject);
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }
}
