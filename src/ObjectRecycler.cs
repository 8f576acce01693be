using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of copies of one prefab under a parent. A free object is inactive; subclasses may choose
/// another mark by overriding IsFree, ActiveObject and FreeObject.
/// </summary>
public class ObjectRecycler
{
    GameObject prefab;
    GameObject parent;
    List<GameObject> objList = new List<GameObject>();

    public ObjectRecycler(GameObject prefab, GameObject parent, int count)
    {
        this.prefab = prefab;
        this.parent = parent;
        for (int i = 0; i < count; i++)
        {
            FreeObject(CreateObject());
        }
    }

    GameObject CreateObject()
    {
        GameObject obj = Object.Instantiate(prefab) as GameObject;
        if (parent != null)
            obj.transform.parent = parent.transform;
        objList.Add(obj);
        return obj;
    }

    /// <summary>
    /// A free object, made active; the pool grows by one when none is free.
    /// </summary>
    public GameObject NextFree()
    {
        GameObject freeObj = null;
        for (int i = 0; i < objList.Count; i++)
        {
            if (objList[i] != null && IsFree(objList[i]))
            {
                freeObj = objList[i];
                break;
            }
        }
        if (freeObj == null)
            freeObj = CreateObject();

        ActiveObject(freeObj);
        return freeObj;
    }

    public virtual bool IsFree(GameObject obj)
    {
        return !obj.activeSelf;
    }

    public virtual void ActiveObject(GameObject objectToActive)
    {
        objectToActive.SetActive(true);
    }

    public virtual void FreeObject(GameObject objectToFree)
    {
        objectToFree.SetActive(false);
    }
}
