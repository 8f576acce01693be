using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One part of a character model (body, head, weapon, cape, face, ride) in the element database.
/// Its bundle (avatar path + bundleName) is fetched on the first IsLoaded check and holds one
/// object named as the element; the body and head carry a SkinnedMeshRenderer, the other parts
/// are copied into the model.
/// </summary>
[Serializable]
public class ChaModelElement
{
    public string name;
    public string bundleName;

    static List<ChaModelElement> fetchingElements = new List<ChaModelElement>();

    [NonSerialized] bool isImportant;
    [NonSerialized] DALMEBEXAbFetcher fetcher;
    [NonSerialized] GameObject elementObj;

    public bool IsImportant
    {
        get { return isImportant; }
        set
        {
            isImportant = value;
            if (fetcher != null)
                fetcher.IsImportant = value;
        }
    }

    public bool IsLoaded
    {
        get
        {
            if (elementObj != null)
                return true;

            if (fetcher == null)
            {
                fetcher = new DALMEBEXAbFetcher(AssetbundlePath.AvatarPath + bundleName, false);
                fetcher.IsImportant = isImportant;
                fetchingElements.Add(this);
            }
            if (!fetcher.IsReady || !string.IsNullOrEmpty(fetcher.error))
                return false;

            elementObj = fetcher.assetBundle.Load(name, typeof(GameObject)) as GameObject;
            return elementObj != null;
        }
    }

    public SkinnedMeshRenderer GetSkinnedMeshRenderer()
    {
        return elementObj != null ? elementObj.GetComponentInChildren<SkinnedMeshRenderer>() : null;
    }

    public string[] GetBoneNames()
    {
        SkinnedMeshRenderer smr = GetSkinnedMeshRenderer();
        if (smr == null || smr.bones == null)
            return new string[0];

        string[] boneNames = new string[smr.bones.Length];
        for (int i = 0; i < boneNames.Length; i++)
            boneNames[i] = smr.bones[i] != null ? smr.bones[i].name : string.Empty;
        return boneNames;
    }

    /// <summary>
    /// A new copy of the part, for the model to take as its child.
    /// </summary>
    public Transform GetTransform()
    {
        if (elementObj == null)
            return null;
        GameObject copy = UnityEngine.Object.Instantiate(elementObj) as GameObject;
        copy.name = elementObj.name;
        return copy.transform;
    }

    void UnloadWWW()
    {
        if (fetcher != null)
        {
            fetcher.unload(false);
            fetcher = null;
        }
    }

    public void Dispose()
    {
        UnloadWWW();
        fetchingElements.Remove(this);
        elementObj = null;
    }

    /// <summary>
    /// Releases the bundle data of every element; the loaded parts stay usable.
    /// </summary>
    public static void UnloadAllWWW()
    {
        for (int i = 0; i < fetchingElements.Count; i++)
            fetchingElements[i].UnloadWWW();
        fetchingElements.Clear();
    }
}
