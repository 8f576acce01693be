/*
 * Drives one in-battle head icon: the portrait texture, an HP bar, a row of skill icons, a small
 * healing marker, and a skill-name hint that plays its tweens and resets after 1.5 seconds.
 * Initialize must be called before anything that uses the cached transform, the hint tweeners or
 * the healing marker's original position, because nothing caches them in Awake. The healing marker
 * is hidden by moving it 2000 units up rather than deactivating it. Its current position is
 * tracked so that repeated calls skip redundant transform writes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InGameHeadIcon : MonoBehaviour {

    public UITexture headIcon;
    public HPBar hpBar;
    public UITexture[] skillIcons;
    public Transform smallHealingTrans;

    public GameObject skillHintObj;

    Transform myTrans;
    GameObject myGameObj;
    UITweener[] skillHintTweeners;
    UILabel skillHintLabel;

    Vector3 curSHealIconPos = Vector3.zero;
    Vector3 oriSmallHealIconPos = Vector3.zero;
    Vector3 hidePos = Vector3.up * 2000;

    public Transform MyTrans
    {
        get { return myTrans; }
    }
    public GameObject MyGameObj
    {
        get { return myGameObj; }
    }

    public void Initialize()
    {
        if (smallHealingTrans != null)
        {
            oriSmallHealIconPos = smallHealingTrans.localPosition;
            curSHealIconPos = oriSmallHealIconPos;
        }

        if (skillHintObj != null)
        {
            skillHintTweeners = skillHintObj.GetComponents<UITweener>();
            skillHintLabel = skillHintObj.GetComponentInChildren<UILabel>();
        }

        myTrans = transform;
        myGameObj = gameObject;
    }

    //---------------Data------------------//
    public void UpdateLocalPos(Vector3 localPos)
    {
        myTrans.localPosition = localPos;
    }

    public void SetIconTexture(string iconName)
    {
        if (headIcon != null)
        {
            // Reloads only when the texture is missing or its name differs, so repeated calls with
            // the same icon name do not hit the loader again.
            if (headIcon.mainTexture == null || headIcon.mainTexture.name != iconName)
            {
                headIcon.mainTexture = IconLoader.Instance.getIcon(iconName);
            }
        }
    }

    public void UpdateHpBar(float hpValue, bool updateImmediate)
    {
        if (hpBar == null)
        {
			Debug.LogWarning("hpBar == null");
            return;
        }

        hpBar.UpdateHp(hpValue, updateImmediate);
    }

    public void SetSmallHealIconVisible(bool visibleState)
    {
        if (visibleState)
        {
            // Compares against the tracked position instead of reading the transform, so a call
            // with an unchanged state writes nothing.
            if (curSHealIconPos != oriSmallHealIconPos)
            {
                smallHealingTrans.localPosition = oriSmallHealIconPos;
                curSHealIconPos = oriSmallHealIconPos;
            }
        }
        else
        {
            if (curSHealIconPos != hidePos)
            {
                smallHealingTrans.localPosition = hidePos;
                curSHealIconPos = hidePos;
            }
        }
    }

    public void ShowUsingSkillHint(string usingSkillName)
    {
        if (skillHintTweeners != null)
        {
            for (int i = 0; i < skillHintTweeners.Length; ++i)
            {
                // Resetting before playing restarts every tween from its start even if a previous
                // hint is still running.
                skillHintTweeners[i].ResetToBeginning();
                skillHintTweeners[i].PlayForward();
            }
        }
        if (skillHintLabel != null)
        {
            skillHintLabel.text = usingSkillName;
        }
        StartCoroutine(AutoDelayHideSkillHint());
    }

    IEnumerator AutoDelayHideSkillHint()
    {
        // After the delay the tweens are only reset to their start, not played in reverse, which
        // returns the hint to its initial look.
        yield return new WaitForSeconds(1.5f);
        if (skillHintTweeners != null)
        {
            for (int i = 0; i < skillHintTweeners.Length; ++i)
            {
                skillHintTweeners[i].ResetToBeginning();
            }
        }
    }

    public void ForceHideSkillHint()
    {
        if (skillHintTweeners != null)
        {
            for (int i = 0; i < skillHintTweeners.Length; ++i)
            {
                skillHintTweeners[i].ResetToBeginning();
            }
        }
    }

    public void ChangeSkillIconColor(int index, Color color)
    {
        skillIcons[index].color = color;
    }

    public void UpdateSkillIconContent(string[] iconNames)
    {
        if (iconNames == null)
        {
            for (int i = 0; i < skillIcons.Length; ++i)
            {
                skillIcons[i].enabled = false;
            }
            return;
        }

        for (int i = 0; i < skillIcons.Length; ++i)
        {
            // Slots beyond the given names, or with empty names, are disabled; e.g. two names for
            // three icons enable the first two and hide the third, and a null array hides all of
            // them.
            if (i < iconNames.Length && !String.IsNullOrEmpty(iconNames[i]))
            {
                skillIcons[i].enabled = true;
                Texture2D t = IconLoader.Instance.getIcon(iconNames[i]);
                skillIcons[i].mainTexture = t;
            }
            else
            {
                skillIcons[i].enabled = false;
            }
        }
    }
}
