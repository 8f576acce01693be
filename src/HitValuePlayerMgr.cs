/*
 * Keeps a scene-wide pool of HitValuePlayer objects, resetting each one as it is handed out and
 * clearing its queue as it is returned. When hit values are disabled, the manager destroys itself
 * in Awake, so Instance stays null.
 */
using UnityEngine;

public class HitValuePlayerMgr : MonoBehaviour
{
    private static HitValuePlayerMgr instance;
	public GameObject hitValuePlayerPrefab;

    private HitValuePlayerRecycler recycler;
    
    public static HitValuePlayerMgr Instance {
        get { return instance; }
    }

    void OnDestroy() {
        instance = null;
	}

	void Awake() {
        if (!gDefines.EnableShowHitValue)
        {
            GameObject.Destroy(this.gameObject);
            return;
        }
		instance = this;
        this.gameObject.layer = LayerDefines.CameraFrontView;
		this.recycler = new HitValuePlayerRecycler(hitValuePlayerPrefab, this.gameObject, 4);
	}
    
    public HitValuePlayer GetHitValuePlayer {
        get {
            GameObject hitValueObj = recycler.NextFree();
            hitValueObj.layer = LayerDefines.CameraFrontView;

            HitValuePlayer hitValuePlayer = hitValueObj.GetComponent<HitValuePlayer>();
            // Hide also runs the player's one-time setup and hides every slot, which ShowValue
            // needs before it will display anything.
            hitValuePlayer.Hide();
            return hitValuePlayer;
        }
    }

    public void FreeHitValuePlayer(HitValuePlayer hitValuePlayer) {
        hitValuePlayer.ClearHitValue();
        recycler.FreeObject(hitValuePlayer.MyGameObj);
    }
}
