/*
 * Keeps a scene-wide instance that hands out and takes back pooled HP bars, resetting each bar as
 * it goes out and stopping its drain as it comes back. A single selection background can be
 * attached under one bar at a time.
 */
using UnityEngine;

public class HPBarMgr : MonoBehaviour {
    private static HPBarMgr _instance;

    public GameObject hpBarPrefab;
    public Transform selectingBG;
    private HPBarRecycler recycler;

    public static HPBarMgr Instance {
        get { return _instance; }
    }

    void OnDestroy() {
        _instance = null;
    }

    void Awake() {
        _instance = this;
        this.gameObject.layer = LayerDefines.CameraFrontView;
        this.recycler = new HPBarRecycler(hpBarPrefab, this.gameObject, 4);

        if (selectingBG != null) {
            // Parks the selection background away from the bars until setHPBarSelecting parents it
            // under one.
            selectingBG.position = Vector3.up * 1000;
        }
    }

    public HPBar getHPBar {
        get {
            GameObject hpBarGameObj = recycler.NextFree();
            hpBarGameObj.layer = LayerDefines.CameraFrontView;

            HPBar hpBar = hpBarGameObj.GetComponent<HPBar>();
            hpBar.ResetHP();
            return hpBar;
        } 
    }

    public void freeHpBar(HPBar hpBar) {
        hpBar.StopDecreaseHP();
        recycler.FreeObject(hpBar.MyGameObj);
    }

    public void setHPBarSelecting(Transform hpBarTrans) {
        if (selectingBG == null)
            return;
        selectingBG.parent = hpBarTrans;
        selectingBG.localPosition = Vector3.right * 10F;
    }
}
