/*
 * Shows queued damage and heal numbers above a target through a small fixed set of UIHitValue
 * slots. Play queues a nonzero value and starts one long-running coroutine that hands the newest
 * queued value to the first hidden slot, spacing numbers 0.2 seconds apart. Hide and ClearHitValue
 * stop that coroutine and hide every slot. Setup runs once, from Awake or from the first Hide,
 * whichever comes first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HitValuePlayer : MonoBehaviour
{
	public UIHitValue uiHitValue;
    public Color healColor = Color.green;
    public Color healBorderColor = Color.white;
    public Color hurtColor = Color.red;
    public Color hurtBorderColor = Color.white;

	private UIHitValue[] uiHitValueArray = null;
	/// <summary>
	/// Total slot count: the template plus this many minus one clones, so 4 gives the template and
	/// three copies.
	/// </summary>
	private int uiHitValueNum = 4;
	
    private List<int> hitValueList = new List<int>();
    private Transform myTrans;
    private GameObject myGameObj;
    private bool isShowingHitValue = false;
    private bool bInitialize;
    private Vector3 curPos = Vector3.zero;

    public List<int> HitValueList {
        get { return hitValueList; }
    }

    public Transform MyTrans {
        get { return myTrans; }
    }

    public GameObject MyGameObj {
        get { return myGameObj; }
    }

    void OnDestroy() {
		StopAllCoroutines();
	}

    void Awake() {
        Initailize();
    }

    void Initailize() {
		if (bInitialize) return;
		bInitialize = true;
        myTrans = this.transform;
        myGameObj = this.gameObject;
        curPos = myTrans.position;

		// 校正 
		if (uiHitValueNum <= 0) uiHitValueNum = 1;
		
		uiHitValueArray = new UIHitValue[uiHitValueNum];
		
		// 建立
		for (int i = 0; i < uiHitValueNum - 1; i++){
			uiHitValueArray[i] = (UIHitValue)GameObject.Instantiate(uiHitValue) as UIHitValue;
			Transform uiHitValueTrans = uiHitValueArray[i].transform;
			uiHitValueTrans.parent = myTrans;
			uiHitValueTrans.localPosition = Vector3.zero;
		}
		// The template itself becomes the last slot, so it is used as a display slot too.
		uiHitValueArray[uiHitValueNum - 1] = uiHitValue;
		
        ChangeHitValueColor();
    }

    public void ChangeHitValueColor() {
        if (uiHitValueArray == null) {
            if (uiHitValue != null) {
                uiHitValue.HealColor = healColor;
                uiHitValue.HealBorderColor = healBorderColor;
                uiHitValue.HurtColor = hurtColor;
                uiHitValue.HurtBorderColor = hurtBorderColor;
            }
            return;
        }

        for (int i = 0; i < uiHitValueArray.Length; i++) {
            uiHitValueArray[i].HealColor = healColor;
            uiHitValueArray[i].HealBorderColor = healBorderColor;
            uiHitValueArray[i].HurtColor = hurtColor;
            uiHitValueArray[i].HurtBorderColor = hurtBorderColor;
        }
    }

    public void UpdateWorldPos(Vector3 pos) {
        if (curPos != pos) {
            myTrans.position = pos;
            curPos = pos;
        }
	}

	public void ClearHitValue() {
        if (hitValueList.Count > 0)  {
            hitValueList.Clear();
        }
		Hide();
	}

	public void Hide() {
        // Hide may run before Awake has, so setup is done on demand here.
        if (!bInitialize)
            Initailize();
		for (int i = 0; i < uiHitValueArray.Length; i++){
			uiHitValueArray[i].Hide();
		}
        if (isShowingHitValue) {
            StopAllCoroutines();
            isShowingHitValue = false;
        }
	}
	
	public void Play(int hitValue) {
		if (hitValue == 0) return;

		hitValueList.Add(hitValue);

		if (!isShowingHitValue) {
            // A scale of one marks the object as in use for HitValuePlayerRecycler, which treats
            // scale zero as free.
            myTrans.localScale = Vector3.one;
			StartCoroutine(ShowHitValue());
		}
	}
	
	IEnumerator ShowHitValue() {
		isShowingHitValue = true;
        int index = 0;
        // The loop never ends by itself; only StopAllCoroutines in Hide ends it, which is why
        // isShowingHitValue is cleared there.
        while (true) {
            if (hitValueList.Count > 0) {
                index = 0;
                while (index < uiHitValueArray.Length) {
                    if (uiHitValueArray[index].IsHide ) {
                        // Values are taken newest first: after Play(5) then Play(-3) in one frame,
                        // -3 shows first and 5 follows 0.2 seconds later. If every slot is busy,
                        // nothing is taken and the check repeats next frame.
                        uiHitValueArray[index].ShowValue(hitValueList[hitValueList.Count - 1]);
                        hitValueList.RemoveAt(hitValueList.Count - 1);
                        yield return new WaitForSeconds(0.2F);
                        break;
                    }
                    index++;
                }
            }
            yield return 0;
        }
	}
}
