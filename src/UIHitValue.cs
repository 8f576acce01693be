/*
 * Displays one floating hit number. ShowValue colors it by sign, writes the absolute value, sets a
 * small scale and restarts every tween, and the first tween's finish event calls Hide, which
 * zeroes the scale. A slot starts as not hidden, so it refuses ShowValue until Hide has run once.
 */
using UnityEngine;

public class UIHitValue : MonoBehaviour
{
    private Color healColor = Color.green;
    private Color hurtColor = Color.red;
    private Color healBorderColor = Color.white;
    private Color hurtBorderColor = Color.white;
    
    public UILabel label;
	public UITweener[] tweener;

    private Transform myTrans;
    private bool isHide = false;

    public Color HealColor {
        get { return healColor; }
        set { healColor = value; }
    }

    public Color HurtColor {
        get { return hurtColor; }
        set { hurtColor = value; }
    }

    public Color HealBorderColor {
        get { return healBorderColor; }
        set { healBorderColor = value; }
    }

    public Color HurtBorderColor {
        get { return hurtBorderColor; }
        set { hurtBorderColor = value; }
    }

    public bool IsHide {
        get { return isHide; }
    }

    void OnDestroy() {
        EventDelegate.Remove(tweener[0].onFinished, Hide);
    }

	void Awake() {
        myTrans = this.transform;
		// The tweener array needs at least one entry, whose finish hides the number; OnDestroy
		// removes the same handler.
		EventDelegate.Add(tweener[0].onFinished, Hide);
    }

    public void ShowValue(int hitValue) {
        if (!isHide)
        {
            return;
        }

        // Negative values are heals: -12 is drawn as 12 in the heal colors, and 12 is drawn in the
        // hurt colors.
        if (hitValue < 0)
        {
            label.color = healColor;
            label.effectColor = healBorderColor;
            hitValue *= -1;
        }
        else
        {
            label.color = hurtColor;
            label.effectColor = hurtBorderColor;
        }
        label.text = hitValue.ToString();
        
        myTrans.localScale = Vector3.one * 0.03F;
        for (int i = 0; i < tweener.Length; i++) {
            tweener[i].ResetToBeginning();
            tweener[i].PlayForward();
        }

        isHide = false;
    }

    public void Hide() {
        if (isHide) return;
        myTrans.localScale = Vector3.zero;
        isHide = true;
    }
}
