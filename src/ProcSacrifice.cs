/*
 * Binds the requirement and reward slots of a sacrifice panel. sacrificeObj reads a slot's On,
 * None and Show children once. setDesignData then stores the required card ID, level and count and
 * fills in the card visuals. setSacrificeCount updates the progress and decides whether the Show
 * indicator appears by scanning the player's cards for one that could fill the slot. rewardObj
 * shows a reward icon and amount and swaps its get button for a completed mark.
 */
using System.Collections.Generic;
using UnityEngine;
using EldaTor;

public class sacrificeObj
{
    private GameObject onObj;
    private GameObject offObj;

    private UILabel uid;
    private UITexture icon;
    private UISprite property;
    private UILabel count;
    private UISprite job;
    private UISprite star;
    private UILabel level;
    private UILabel evolve;
    private UISprite mask;
    private UISprite done;

    private GameObject show;

    private int nowCount = 0;

    private int reqID;
    private int reqLv;
    private int maxCount;

    public sacrificeObj(GameObject obj)
    {
        onObj = obj.transform.Find("On").gameObject;
        offObj = obj.transform.Find("None").gameObject;

        uid = onObj.transform.Find("Label_UID").GetComponent<UILabel>();
        icon = onObj.transform.Find("01_Icon").GetComponent<UITexture>();
        property = onObj.transform.Find("01_Icon_Property").GetComponent<UISprite>();
        count = onObj.transform.Find("Label_Num").GetComponent<UILabel>();
        job = onObj.transform.Find("01_Icon_Job").GetComponent<UISprite>();
        star = onObj.transform.Find("01_Label_Star/BackGround").GetComponent<UISprite>();
        level = onObj.transform.Find("01_Label_Level/Text").GetComponent<UILabel>();
        evolve = onObj.transform.Find("01_Label_Level/Evo").GetComponent<UILabel>();
        mask = onObj.transform.Find("Mask").GetComponent<UISprite>();
        done = onObj.transform.Find("Sprite_Done").GetComponent<UISprite>();

        show = obj.transform.Find("Show").gameObject;
    }

    /// <summary>
    /// Enabling shows the On and Show children and hides None; disabling does the reverse.
    /// </summary>
    public void setEnable(bool enable)
    {
        onObj.SetActive(enable);
        show.SetActive(enable);
        offObj.SetActive(!enable);
    }

    public void setDesignData(int sacrificeID, int sacrificeLv, int sacrificeCount)
    {
        reqID = sacrificeID;
        reqLv = sacrificeLv;
        maxCount = sacrificeCount;

        // The raw ID is shown only in Develop mode.
        uid.text = gDefines.GameMode == gDefines.eGameMode.Develop ? sacrificeID.ToString() : string.Empty;
        IconLoader.Instance.loadIcon(TableManager.getCardIcon((uint)sacrificeID), icon);
        property.gameObject.SetActive(false);
        level.text = sacrificeLv.ToString();
        // The suffix is the ID modulo 100, so ID 12345 gives "+45" and an ID ending in 00 gives no
        // text.
        evolve.text = sacrificeID % 100 > 0 ? string.Format("+{0}", (sacrificeID % 100)) : string.Empty;

        GoodGuyRow row = TableManager.GetItem<GoodGuyTable, GoodGuyRow>((uint)sacrificeID);
        if (row != null)
        {
            job.spriteName = "profession_" + row.classID;
            star.spriteName = "star" + row.starNumber;
        }
        else
        {
            // An ID of 0 hides the job and star sprites without logging an error.
            if (sacrificeID != 0)
                UnityEngine.Debug.LogError("No Card design data, id = " + sacrificeID);
            job.gameObject.SetActive(false);
            star.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// setDesignData must run first, because the text, mask and done mark all use maxCount. For
    /// example, with maxCount 4 and nowCount 1 the label reads "1/4" and the mask fill is 0.75; at
    /// 4 the fill is 0 and the done mark appears.
    /// </summary>
    public void setSacrificeCount(int _nowCount)
    {
        nowCount = _nowCount;
        count.text = string.Format("{0}/{1}", nowCount, maxCount);
        mask.fillAmount = (float)(maxCount - nowCount) / (float)maxCount;
        done.gameObject.SetActive(nowCount >= maxCount);

        checkShow();
    }

    void checkShow()
    {
        // A filled slot always hides the indicator.
        if (nowCount < maxCount)
        {
            List<PC> ownPcs = PlayerData.instance.pcMgr.getListByOrder(PCManager.ListOrderType.LIST_ORDER_TYPE_UPGRADE_ADV);

            foreach (PC pc in ownPcs)
            {
                // Matches cards with the same ID divided by 100 and an ID at or above the
                // requirement. For reqID 12302, IDs 12302 to 12399 qualify and 12301 does not.
                if (pc.ID >= reqID && pc.ID / 100 == reqID / 100)
                {
                    if (pc.level < reqLv)
                        continue;
                    // Cards below the required level, cards in a deck and locked cards are
                    // skipped, and the scan moves on.
                    if (PlayerData.instance.deckMgr.CheckInDeck((int)pc.UID) || pc.isLocked)
                        continue;

                    // The first usable card is enough to show the indicator.
                    show.SetActive(true);
                    return;
                }
            }
        }
        show.SetActive(false);
    }
}

public class rewardObj
{
    private GameObject allObj;

    private UITexture icon;
    private UILabel count;
    private UISprite complete;
    private GameObject getBtn;

    public rewardObj(GameObject obj)
    {
        allObj = obj;
        icon = obj.transform.Find("Reward/GameObject/Texture").GetComponent<UITexture>();
        count = obj.transform.Find("Reward/Label").GetComponent<UILabel>();
        complete = obj.transform.Find("Sprite_Completed").GetComponent<UISprite>();
        getBtn = obj.transform.Find("GetBtn").gameObject;
    }

    public void setEnable(bool enable)
    {
        allObj.SetActive(enable);
    }

    public void setDesignData(int rewardID, int rewardCount)
    {
        IconLoader.Instance.loadIcon(TableManager.getItemIcon((uint)rewardID), icon);
        // Shows the amount with an x prefix, so 3 becomes "x3".
        count.text = string.Format("x{0}", rewardCount);
    }

    public void setRewardComplete(bool isComplete)
    {
        // The completed mark and the get button are always in opposite states.
        complete.gameObject.SetActive(isComplete);
        getBtn.SetActive(!isComplete);
    }
}
