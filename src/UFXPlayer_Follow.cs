/*
 * Each LateUpdate, moves this object to target's position plus the fixed offset beginPos, and does
 * nothing while target is null.
 */
using UnityEngine;

public class UFXPlayer_Follow : MonoBehaviour {
	
	public Transform target;

	public Vector3 beginPos;

	private Transform myTrans;
	
	// Use this for initialization
	void Awake () {
		
		myTrans = transform;
	}

	void LateUpdate()
	{
		if (myTrans != null && target != null) {
			myTrans.position = target.position + beginPos;
		}
	}
	
}
