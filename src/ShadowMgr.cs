/*
 * Scene-wide pool of shadow objects built from shadowPrefab with a count of 4; getShadow takes a
 * free one and freeShadow returns it.
 */
using UnityEngine;

public class ShadowMgr : MonoBehaviour {

    static ShadowMgr _instance;
    public GameObject shadowPrefab;
    ObjectRecycler recycler;

    public static ShadowMgr Instance
    {
        get { return _instance; }
    }

    void OnDestroy() {
        // Clears the static reference so Instance reads null after destroy.
        _instance = null;
    }

    void Awake()
    {
        _instance = this;
        recycler = new ObjectRecycler(shadowPrefab, this.gameObject, 4);
    }
    public Transform getShadow
    {
        get { GameObject shadow = recycler.NextFree();
        return shadow.transform;
        }
        
    }
    public void freeShadow(Transform shadow) {
        recycler.FreeObject(shadow.gameObject);
    }
}
