/*
 * Loads and caches magic data for the whole game as a lazily created singleton that persists
 * across scenes. Co_LoadData fetches the shader list, UFX texture and script bundles, parses the
 * MagicDatabase text into an ID lookup, and only then sets bLoadDataFinish. Effect compose data is
 * parsed from the loaded script assets the first time it is asked for and cached by name. Object
 * and audio requests are passed on to UFXObjectLoader and GameAudioLoader. Dispose tears
 * everything down so the next Instance access starts a fresh load.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MagicResMgr : MonoBehaviour, IMagicResMgr
{
    #region Properties
    const string magicDataResourcePath = "UFXScript/";

    private static MagicResMgr _instance;

    /// <summary>
    /// Set only at the end of a load that found the database; a load without it leaves this false.
    /// </summary>
    public bool bLoadDataFinish = false;

    private DALMEBEXAbFetcher ufxScriptFetcher;
    /// <summary>
    /// Script assets kept after the script bundle is unloaded; GetUFXCompose searches them by name.
    /// </summary>
    private UnityEngine.Object[] scriptAssetObjArray;

    private DALMEBEXAbFetcher shaderFetcher;

    //纹理资源
    private DALMEBEXAbFetcher textureFetcher;

    #region MagicEffectData
    private MagicEffectDataJsonGroup magicDatabase;

    /// <summary>
    /// Magic data by magicID; on duplicate IDs the first entry wins.
    /// </summary>
    private Dictionary<int, MagicEffectDataJson> magicDic = new Dictionary<int, MagicEffectDataJson>();

    /// <summary>
    /// Parsed compose data by effect name; only successful parses are cached.
    /// </summary>
    private Dictionary<string, UFXComposeInternal> ufxComposeDic = new Dictionary<string, UFXComposeInternal>();
    #endregion
    #endregion

    /// <summary>
    /// The first access creates a persistent GameObject and starts loading. Data is not usable
    /// until ReadyToUseUFX is true.
    /// </summary>
    public static MagicResMgr Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject obj = new GameObject("MagicResMgr");
                GameObject.DontDestroyOnLoad(obj);
                _instance = obj.AddComponent<MagicResMgr>();
                _instance.StartCoroutine(_instance.Co_LoadData());
            }
            return _instance;
        }
    }
    #region Methods
    #region Interface Methods

    public bool ReadyToUseUFX
    {
        get { return bLoadDataFinish; }
    }

    /// <summary>
    /// Returns at once after a finished load. The shader list is fetched only while shaderFetcher
    /// is null, so a reload keeps the earlier one.
    /// </summary>
    public IEnumerator Co_LoadData()
    {
        if (bLoadDataFinish)
        {
            yield break;
        }
        UFXResManager.LoadByState = UFXResManager.LoadBy.AssetBundle;

        yield return 0;

        if (shaderFetcher == null)
        { 
            shaderFetcher = new DALMEBEXAbFetcher(AssetbundlePath.ShaderPath + "shaderList", true) ;

            while (!shaderFetcher.IsDone())
            {
                yield return 0;
            }

            Debug.LogWarning("ShaderList download finished!!");
        }

        if (UFXResManager.LoadByState == UFXResManager.LoadBy.AssetBundle)
        {
            ufxScriptFetcher = new DALMEBEXAbFetcher(AssetbundlePath.UFXPath + "UFXScripts", true);
            // The script and texture fetchers are both created before either is waited on, and the
            // texture fetch is awaited first.
            ufxScriptFetcher.IsDone();
        }

        if (UFXResManager.LoadByState == UFXResManager.LoadBy.AssetBundle
            && textureFetcher == null)
        {
            textureFetcher = new DALMEBEXAbFetcher(AssetbundlePath.UFXPath + "UFXTexture", true);
            textureFetcher.IsDone();
        }


        if (textureFetcher != null)
        {
            while (!textureFetcher.IsDone())
            {
                yield return 0;
            }
        }

        if (ufxScriptFetcher != null)
        {
            while (!ufxScriptFetcher.IsDone())
            {
                yield return 0;
            }
            // Only the asset named MagicDatabase is parsed here, with LitJson; the others stay in
            // the array for compose lookups.
            scriptAssetObjArray = ufxScriptFetcher.assetBundle.LoadAll();

            for (int i = 0; i < scriptAssetObjArray.Length; i++)
            {
                if (scriptAssetObjArray[i].name == "MagicDatabase")
                {
                    TextAsset databaseText = scriptAssetObjArray[i] as TextAsset;
                    magicDatabase = JsonMapper.ToObject<MagicEffectDataJsonGroup>(databaseText.text);
                    break;
                }
            }
            yield return 0;

            // unload(false) frees the bundle but keeps the loaded assets, so scriptAssetObjArray
            // stays usable.
            ufxScriptFetcher.unload(false);
            ufxScriptFetcher = null;
        }

        if (magicDatabase == null)
        {
            Debug.LogError("magicDatabase == null in MagicResMgr.cs");
            yield break;
        }
        magicDic.Clear();
        for (int i = 0; i < magicDatabase.data.Length; i++)
        {
            if (!magicDic.ContainsKey(magicDatabase.data[i].magicID))
            {
                magicDic.Add(magicDatabase.data[i].magicID, magicDatabase.data[i]);
            }
        }

        bLoadDataFinish = true;
    }


    /// <summary>
    /// unload(true) also frees assets loaded from the bundles; nulling _instance makes the next
    /// Instance access build a new manager.
    /// </summary>
    public void Dispose()
    {
        if (shaderFetcher != null)
        {
            shaderFetcher.unload(true);
            shaderFetcher = null;
        }

        if (textureFetcher != null)
        {
            textureFetcher.unload(true);
            textureFetcher = null;
        }
        if (ufxScriptFetcher != null)
        {
            ufxScriptFetcher.unload(true);
            ufxScriptFetcher = null;
        }
        scriptAssetObjArray = null;

        magicDatabase = null;
        magicDic.Clear();
        ufxComposeDic.Clear();

        bLoadDataFinish = false;

        GameObject.Destroy(gameObject);
        _instance = null;
    }

    /// <summary>
    /// The shader fetcher and ufxComposeDic are kept, so the shader list is not fetched again and
    /// earlier composes stay cached.
    /// </summary>
    public void ReloadData()
    {
        if (!bLoadDataFinish)
        {
            StopAllCoroutines();
        }
        if (ufxScriptFetcher != null)
        {
            ufxScriptFetcher.unload(false);
            ufxScriptFetcher = null;
        }
        if (textureFetcher != null)
        {
            textureFetcher.unload(false);
            textureFetcher = null;
        }
        scriptAssetObjArray = null;

        bLoadDataFinish = false;

        StartCoroutine(Co_LoadData());
    }

    /// <summary>
    /// Stopping an unfinished load means bLoadDataFinish stays false until ReloadData is called.
    /// </summary>
    public void ReleaseUFXObject()
    {
        if (!bLoadDataFinish)
        {
            StopAllCoroutines();
        }
        UFXObjectLoader.DestroyMe();
    }

    public Object GetUFXObject(string fileName)
    {
        return UFXObjectLoader.Instance.GetUFXObject(fileName);
    }

    public void LoadUFXByResource(string localPath, string fileName)
    {
    }

    public void LoadUFXByAssetBundle(string bundlePath, string fileName)
    {
        UFXObjectLoader.Instance.register(fileName);
        UFXObjectLoader.Instance.startLoad();
    }

    public AudioClip GetAudioClip(string fileName)
    {
        AudioClip clip = null;

        clip = GameAudioLoader.Instance.GetAudio(fileName);

        return clip;
    }

    public void LoadAudioByResource(string localPath, string fileName)
    {
    }

    public void LoadAudioByAssetBundle(string fileName)
    {
        GameAudioLoader.Instance.register(fileName);
        GameAudioLoader.Instance.startLoad();
    }

    /// <summary>
    /// Returns null for unknown IDs, and for every ID before loading finishes.
    /// </summary>
    public MagicEffectDataJson GetMagicEffectData(int magicID)
    {
        if (magicDic.ContainsKey(magicID))
        {
            return magicDic[magicID];
        }
        return null;
    }

    /// <summary>
    /// In ResourcesLoad mode it always returns null. Otherwise it needs scriptAssetObjArray from
    /// Co_LoadData; a name with no matching asset returns null, is not cached, and is searched
    /// again on the next call.
    /// </summary>
    public UFXComposeInternal GetUFXCompose(string effectName)
    {
        if (ufxComposeDic.ContainsKey(effectName))
        {
            return ufxComposeDic[effectName];
        }
        TextAsset ufxScript = null;
        if (UFXResManager.LoadByState == UFXResManager.LoadBy.ResourcesLoad)
        {
            return null;
        }
        else
        {
            for (int j = 0; j < scriptAssetObjArray.Length; j++)
            {
                if (scriptAssetObjArray[j].name == effectName)
                {
                    ufxScript = scriptAssetObjArray[j] as TextAsset;
                    break;
                }
            }
        }

        UFXComposeInternal effectData = null;
        if (ufxScript != null)
        {
            effectData = UFXData.ToInteralData(UFXData.JsonToUFXCompose(ufxScript.text));
            ufxComposeDic.Add(effectName, effectData);
        }

        return effectData;
    }
    #endregion

    #region Instance Methods
    /// <summary>
    /// Replaces both lookups from the given group; a duplicate magicID keeps the first entry and
    /// logs the ID.
    /// </summary>
    public void ProcessMagicDatabase(MagicEffectDataJsonGroup magicDatabase)
    {
        magicDic.Clear();
        ufxComposeDic.Clear();

        int key = 0;

        for (int i = 0; i < magicDatabase.data.Length; i++)
        {
            key = magicDatabase.data[i].magicID;
            if (!magicDic.ContainsKey(key))
            {
                magicDic.Add(key, magicDatabase.data[i]);
                if (!string.IsNullOrEmpty(magicDatabase.data[i].startEffect))
                {
                    AddToUFXCompose(key, magicDatabase.data[i].startEffect);
                }

                if (!string.IsNullOrEmpty(magicDatabase.data[i].sprintEffect))
                {
                    AddToUFXCompose(key, magicDatabase.data[i].sprintEffect);
                }
                if (!string.IsNullOrEmpty(magicDatabase.data[i].hitEffect))
                {
                    AddToUFXCompose(key, magicDatabase.data[i].hitEffect);
                }
                if (!string.IsNullOrEmpty(magicDatabase.data[i].buffEffect))
                {
                    AddToUFXCompose(key, magicDatabase.data[i].buffEffect);
                }
            }
            else
            {
                Debug.LogWarning("magicEffectData.magicID " + key);
            }
        }
    }

    private void AddToUFXCompose(int magicID, string effectName)
    {
        if (ufxComposeDic.ContainsKey(effectName))
        {
            return;
        }

        // Returns without caching when ufxScriptFetcher is null, as it is after Co_LoadData
        // finishes; GetUFXCompose then parses the effect on first use.
        if (ufxScriptFetcher == null)
            return;

        TextAsset ufxScript = null;
        for (int j = 0; j < scriptAssetObjArray.Length; j++)
        {
            if (scriptAssetObjArray[j].name == effectName)
            {
                ufxScript = scriptAssetObjArray[j] as TextAsset;
                break;
            }
        }

        if (ufxScript != null)
        {
            UFXComposeInternal effectData = UFXData.ToInteralData(UFXData.JsonToUFXCompose(ufxScript.text));
            ufxComposeDic.Add(effectName, effectData);
        }
    }

    public void ReloadUFXCompose(string effectName)
    {
    }



    #endregion
    #endregion


}
