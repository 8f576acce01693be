/*
 * Fills one damage summary entry with a character's icon, damage number and share bar, force,
 * star, level, job and name, and shows or hides the whole entry. The sprite setters build sprite
 * names by appending the given number to a fixed prefix.
 */
using System;
using UnityEngine;

public class InGameDamageInfo : MonoBehaviour
{
    public UITexture headIcon;
    public UILabel damageLabel;
    public UISlider damageBar;
    public UISprite forceSprite;
    public UISprite starSprite;
    public UILabel levelLabel;
    public UISprite classSprite;
    public UILabel chaNameLabel;

    GameObject myGameObj;

    bool bIsHiding = false;
    public bool IsHiding
    {
        get { return bIsHiding; }
    }

    /// <summary>
    /// Caches the GameObject on first use so Hide works even if called before any other setup;
    /// IsHiding reports the last state passed here.
    /// </summary>
    public void Hide(bool hideState)
    {
        if (myGameObj == null)
        {
            myGameObj = gameObject;
        }

        myGameObj.SetActive(!hideState);
        bIsHiding = hideState;
    }

    //------------------ Data ----------------------//
    public void SetHeadIcon(string iconName)
    {
        IconLoader.Instance.loadIcon(iconName, headIcon);
    }

    public void SetDamageNum(int damageNum)
    {
        damageLabel.text = damageNum.ToString();
    }

    public void SetDamageBar(float percent)
    {
        damageBar.value = percent;
    }

    public void SetForce(int forceID)
    {
        forceSprite.spriteName = "Property_" + forceID.ToString();
    }

    public void SetStarNum(int starNum)
    {
        // A value of -1 hides the star sprite instead of naming one; any other value, e.g. 3,
        // selects the sprite "star3".
        if (starNum == -1)
        {
            starSprite.gameObject.SetActive(false);
        }
        else
        {
            starSprite.gameObject.SetActive(true);
            starSprite.spriteName = "star" + starNum.ToString();
        }
    }

    public void SetLevel(int level)
    {
        levelLabel.text = level.ToString();
    }

    public void SetJob(int jobID)
    {
        classSprite.spriteName = "profession_" + jobID.ToString();
    }

    public void SetChaName(string name)
    {
        // A null or empty name hides the label rather than showing blank text.
        if (String.IsNullOrEmpty(name))
        {
            chaNameLabel.gameObject.SetActive(false);
        }
        else
        {
            chaNameLabel.gameObject.SetActive(true);
            chaNameLabel.text = name;
        }
    }
}
