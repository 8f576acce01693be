/*
 * Drives a two-slider health bar: the first slider jumps straight to the new health value, while
 * the second trails behind and drains down to it in a coroutine. This leaves a visible gap for
 * recent damage. UpdateHp is the entry point, and ResetHP returns the bar to full for reuse from a
 * pool. An optional child label shows a number text, and the cached position makes repeated moves
 * to the same point do nothing.
 */
using UnityEngine;
using System.Collections;

public class HPBar : MonoBehaviour {
    public UISlider hpUISlider1;
    public UISlider hpUISlider2;
    public UISprite frontBar;
    public GameObject numObj;

    private UILabel numLabel;
    private GameObject myGameObj;
    private Transform myTrans;
    private Vector3 curHpBarPos = Vector3.zero;

    /// <summary>
    /// True until the first UpdateHp after creation or ResetHP, so that first value snaps both
    /// sliders instead of draining from full.
    /// </summary>
    private bool bIsFirstUpdateHp = true;

    public float HPBarValue {
        get { return hpUISlider1.value; }
    }

    public GameObject MyGameObj {
        get { return myGameObj; }
    }

    public Transform MyTrans {
        get { return myTrans; }
    }

    void Awake() {
        myGameObj = this.gameObject;
        myTrans = this.transform;
        myTrans.rotation = Quaternion.Euler(new Vector3(30F, 0F, 0F));

        if (numObj != null)
        {
            numLabel = numObj.GetComponentInChildren<UILabel>();
            SetNumVisible(false);
        }
    }

    public void SetNumVisible(bool visibleState) {
        if (numObj == null)
            return;
        if (numObj.activeSelf != visibleState)
            numObj.SetActive(visibleState);
    }

    public void SetNumLable(string numText)
    {
        if (numObj == null)
            return;
        SetNumVisible(true);
        if (numLabel != null) {
            numLabel.text = numText;
        } else {
            Debug.LogWarning("numLabel == null");
        }
    }

    public void ResetHP() {
        SetNumVisible(false);
        hpUISlider1.value = 1;
        hpUISlider2.value = 1;
        bIsFirstUpdateHp = true;
    }

    public void ChangeFrontBarColor(Color color) {
        frontBar.color = color;
    }

    public void UpdateBarPos(Vector3 chaPos) {
        if (curHpBarPos != chaPos) {
            myTrans.position = chaPos;
            curHpBarPos = chaPos;
        }       
    }

    public void UpdateHp(float hpValue, bool isImmediateUpdate) {
        // Zero or negative health shows as a sliver, near-empty.
        if (hpValue <= 0) 
        {
            hpValue = 0.01f;
        }
        // The drain coroutine is restarted on each change; a coroutine cannot start on an inactive
        // object, so that case snaps the trailing slider instead.
        if (hpUISlider1.value != hpValue) {
            hpUISlider1.value = hpValue;

            StopAllCoroutines();
            if (!isImmediateUpdate && !bIsFirstUpdateHp && myGameObj.activeSelf) {
                StartCoroutine(DecreaseHP());
            } else {
                hpUISlider2.value = hpUISlider1.value;
            }
            bIsFirstUpdateHp = false;
        }
    }

    public void StopDecreaseHP() {
        StopAllCoroutines();

    }

    IEnumerator DecreaseHP() {
        // The gap drains at one whole gap per second: from 1.0 to 0.4 the gap is 0.6, so at 60
        // frames per second each frame removes 0.01 and the drain ends after about one second. The
        // final assignment removes any overshoot.
        float diffValue = hpUISlider2.value - hpUISlider1.value;
        while (hpUISlider2.value > hpUISlider1.value) {
            hpUISlider2.value -= diffValue * Time.deltaTime;
            yield return 0;
        }
        hpUISlider2.value = hpUISlider1.value;         
    }
}
