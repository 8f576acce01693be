/*
 * Routes UFX asset requests through the static IMagicResMgr in mgrInGame, which must be assigned
 * before any load. Each load method first asks the manager's cache. On a miss, it asks the manager
 * to load the asset from Resources or from an AssetBundle, depending on loadBy, and then reads the
 * cache again. Load, IsExist and ReadUFX build on the same manager calls.
 */
using UnityEngine;

/// <summary>
/// 默认Loadby 0 从Resource目录下加载
///            1 从AssetBundle目录下加载
/// </summary>
public class UFXResManager : MonoBehaviour
{

    /// <summary>
    /// Assets_UFX下相对于Resources的路径
    /// 检索UFX资源路径时将剥离此段
    /// </summary>
    public const string UFXResourcePath = "Assets/Resources_UFX/";

    /// <summary>
    /// 从Resource目录下加载
    /// 1：从AssetBundle目录下加载
    /// </summary>
    public enum LoadBy
    {
        ResourcesLoad,
        AssetBundle
    }

    static LoadBy loadBy = LoadBy.ResourcesLoad;
    public static IMagicResMgr mgrInGame = null;
    static string ufxBundlePath = AssetbundlePath.UFXPath;

    /// <summary>
    /// 游戏当前加载资源的方式
    /// </summary>
    public static LoadBy LoadByState
    {
        get { return UFXResManager.loadBy; }
        set
        {
            if (UFXResManager.loadBy != value)
            {
                UFXResManager.loadBy = value;
            }
        }
    }

    /// <summary>
    /// UFX数据脚本资源相对路径
    /// </summary>
    /// <returns></returns>
    public static string GetUFXScriptAssetPath()
    {
        // Removes the six characters of "Assets", giving "/Resources_UFX/UFXScript/".
        return UFXResourcePath.Substring(6) + "UFXScript/";
    }

    /// <summary>
    /// 数据编辑器等需要重新加载UFX数据中的全部脚本和配置文件
    /// </summary>
    public static void ReloadData()
    {
        if (mgrInGame != null)
        {
            mgrInGame.ReloadData();
        }
    }

    public static Object LoadObject(string filename, string relativePath = "FX/")
    {
        if (mgrInGame == null)
        {
            Debug.LogError("mgrInGame == null");
            return null;
        }

        // A cached object is returned without loading anything.
        Object oFX = mgrInGame.GetUFXObject(filename);

        if (oFX != null)
            return oFX;

        if (loadBy == LoadBy.ResourcesLoad)
        {
            mgrInGame.LoadUFXByResource(relativePath, filename);
        }
        else
        {
            Debug.LogWarning("No register before load or download failed " + filename);
            mgrInGame.LoadUFXByAssetBundle(ufxBundlePath, filename);
        }
        // Returns null if the load did not place the object in the cache.
        return mgrInGame.GetUFXObject(filename);
    }

    public static UFXComposeInternal ReadUFX(string filename)
    {
        UFXComposeInternal info = mgrInGame.GetUFXCompose(filename);

        // A second query is made only when the first returned null and the manager reports
        // ReadyToUseUFX.
        if (info == null && mgrInGame.ReadyToUseUFX)
        {
            info = mgrInGame.GetUFXCompose(filename);
        }

        return info;
    }

    public static GameObject Load(string filename, string relativePath = "FX/")
    {
        Object oFX = LoadObject(filename, relativePath);
        if (oFX != null)
        {
            // The as cast yields null for assets that are not GameObjects, so a warning is logged
            // and null is returned.
            GameObject tempGameObj = oFX as GameObject;
            if (tempGameObj == null)
            {
                Debug.LogWarning("tempGameObj == null Load " + filename);
            }
            return tempGameObj;
        }
        else
        {
            Debug.LogWarning("obj == null Load " + filename);
        }

        return null;
    }

    public static AudioClip LoadAudio(string filename, string relativePath = "Audio/")
    {

        AudioClip au = mgrInGame.GetAudioClip(filename);
        if (au == null)
        {
            if (loadBy == LoadBy.ResourcesLoad)
            {
                mgrInGame.LoadAudioByResource(relativePath, filename);
                au = mgrInGame.GetAudioClip(filename);
            }
            else
            {
                // In this branch au is not read again, so this call returns null after the load
                // request.
                mgrInGame.LoadAudioByAssetBundle(filename);
            }
        }
        if (au != null)
            return au;

        return null;
    }

    public static bool IsExist(string filename, string relativePath = "FX/")
    {
        // Checking existence runs a full LoadObject, so it can load the asset as a side effect.
        return LoadObject(filename, relativePath) != null;
    }

    /// <summary>
    /// 释放UFX资源
    /// </summary>
    public static void UnloadAll()
    {
        // Without a manager there is nothing to release.
        if (mgrInGame != null)
        {
            mgrInGame.ReleaseUFXObject();
        }
    }
}
