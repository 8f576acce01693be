/*
 * Controls one skill button on a head icon: its texture, a fill mask, particle effects that run
 * while the mask is nearly empty, and a cooldown number label. Initialize must run first to cache
 * the transform, record the resting position and hide the cooldown label. Hiding moves the icon
 * far up and back instead of deactivating it. Each setter tracks the last state it applied, so
 * calls with an unchanged state skip the work.
 */
using UnityEngine;

/// <summary>
/// In the game, on Team Member's HeadIcon, bottom-left coner group of icons (2-3 icons).
/// Which can used to end player pressing and using their own skills.
/// In this component we managed it as a skill icon, theres are 2-3 componets on every headIcon.
/// </summary>
public class InGameSkillIcon : MonoBehaviour
{
    public UISprite maskSpirte;
    public UITexture icon;
    public UILabel coolDownLable;
    public ParticleSystem[] effectPaticleSys;

    Transform coolDownLabelTrans;

    /// <summary>
    /// Optimize: cache the transform, not using 'transform'
    /// </summary>
    Transform myTrans;
    GameObject myGameObj;

    Vector3 curPos = Vector3.zero;
    Vector3 oriPos = Vector3.zero;
    Vector3 hidePos = Vector3.up * 2000f;

    /// <summary>
    /// Avoid repeatly invoking of UpdateMask(float).
    /// </summary>
    float lastMaskPCT = -1f;

    /// <summary>
    /// Starts true so that the ShowCoolDownNum(false) call in Initialize actually shrinks the
    /// label; if it started false, that call would be skipped.
    /// </summary>
    bool curCoolDownShowState = true;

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
        myGameObj = gameObject;
        myTrans = transform;
        curPos = oriPos = myTrans.localPosition;

        if (coolDownLable != null)
        {
            coolDownLabelTrans = coolDownLable.transform;
            ShowCoolDownNum(false);
        }
    }

    public void SetHide(bool hideState)
    {
        if (hideState)
        {
            if (curPos != hidePos)
            {
                myTrans.localPosition = hidePos;
                curPos = hidePos;
            }
        }
        else
        {
            if (curPos != oriPos)
            {
                myTrans.localPosition = oriPos;
                curPos = oriPos;
            }
        }
    }

    public void SetIconTexture(string iconName)
    {
        if (icon != null)
        {
            if (icon.mainTexture == null || icon.mainTexture.name != iconName)
            {
                icon.mainTexture = IconLoader.Instance.getIcon(iconName);
            }
        }
    }

    public void UpdateMask(float maskPrecent) 
    {
        if (lastMaskPCT == maskPrecent)
        {
            return;
        }
        lastMaskPCT = maskPrecent;

        // Below 0.01 the mask counts as empty: the fill is forced to 0 and the effects are turned
        // on. For example, 0.005 gives fill 0 with effects, while 0.4 gives fill 0.4 without them.
        if(maskPrecent < 0.01f)
        {
            SetEffectActive(true);
            maskSpirte.fillAmount = 0;
        }
        else
        {
            SetEffectActive(false);
            maskSpirte.fillAmount = maskPrecent;
        }
    }

    public void SetEffectActive(bool avtiveState)
    {
        for (int i = 0; i < effectPaticleSys.Length; i++)
        {

            // Touches only the systems whose emission differs from the requested state and clears
            // their live particles, so repeated calls leave running effects alone.
            if (effectPaticleSys[i] != null && effectPaticleSys[i].enableEmission != avtiveState)
            {
                effectPaticleSys[i].enableEmission = avtiveState;
                effectPaticleSys[i].Clear();
            }
        }
    }

    public void SetCoolDownNum(int num)
    {
        if (coolDownLable != null)
        {
            if (!curCoolDownShowState)
            {
                ShowCoolDownNum(true);
            }
            // Displays one more than the value given, e.g. 0 shows "1"; setting a number also
            // restores the label's scale if it was hidden.
            coolDownLable.text = (num + 1).ToString();
        }
        else
        {
            Debug.LogWarning("coolDownLable = null");
        }
    }

    public void ShowCoolDownNum(bool showState)
    {
        if (coolDownLable == null)
        {
            Debug.LogWarning("coolDownLable = null in ShowCoolDownNum()");
            return;
        }

        // The label is hidden by scaling it to zero rather than deactivating it.
        if (curCoolDownShowState != showState)
        {
            curCoolDownShowState = showState;
            if (curCoolDownShowState)
            {
                coolDownLabelTrans.localScale = Vector3.one;
            }
            else
            {
                coolDownLabelTrans.localScale = Vector3.zero;
            }
        }
    }
}
