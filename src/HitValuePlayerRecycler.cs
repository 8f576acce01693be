/*
 * Tracks free and used pooled objects by scale alone: zero scale means free and scale one means in
 * use, so nothing is deactivated when objects return to the pool.
 */
using UnityEngine;

public class HitValuePlayerRecycler : ObjectRecycler
{
	public HitValuePlayerRecycler(GameObject go, GameObject parentObj, int totalObjectsAtStart) : base(go, parentObj, totalObjectsAtStart)
	{}
    
	public override bool IsFree(GameObject obj) {
        return obj.transform.localScale == Vector3.zero;
    }
    
	public override void ActiveObject(GameObject objectToActive) {
        objectToActive.transform.localScale = Vector3.one;
    }
    
	public override void FreeObject(GameObject objectToFree) {
        objectToFree.transform.localScale = Vector3.zero;
    }
}
