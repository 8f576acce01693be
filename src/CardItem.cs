/*
 * Binds a card prefab's child widgets and keeps the card's values next to them. initTrainCard
 * locates the widgets under a given object. After that, SetCardItem or the individual properties
 * push a card's UID, level, star count and force into labels and sprites. Each property setter
 * stores its value even when its widget is missing, and blanks the widget for zero or negative
 * input. Head art is applied separately through setHeadTexture. The Mask, LabelHelp and LabelMask
 * setters force a starting visibility on whatever object is assigned to them.
 */
using EldaTor;
using UnityEngine;

// 卡牌 UI item（缺 lock 'ed）
public class CardItem
{
    public GameObject itemObj;
    public GameObject UIDObj;
    public UILabel UIDLabel;

    public GameObject levelObj;
    public UILabel levelLabel;

    public GameObject starObj;
    public UISprite starSprite;

    public GameObject propertyObj;
    public UISprite propertySprite;

    public GameObject headObj;
    public UITexture headIcon;

    public UISprite frameSprite;
    public UISprite colorSprite;
    public UILabel levelTitleLabel;
    
    private GameObject _mask;

    private GameObject _labelhelpObj;

    private GameObject _labelmaskObj;
    private uint _UID;
    private int _level;
    private int _starNum;
    private int _propertyNum;

    #region __PROPERTY__

    /// <summary>
    /// 遮罩
    /// </summary>
    public GameObject Mask
    {
        get { return _mask; }
        set
        {
            _mask = value;
            // Assigning a mask hides it at once; a null value is stored without touching anything.
            if (_mask != null)
            {
                _mask.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 尚未取得卡片時
    /// </summary>
    public GameObject LabelHelp
    {
        get { return _labelhelpObj; }
        set
        {
            // Unlike the mask, the help object is switched on when assigned, so a fresh item shows
            // it until SetCardItem receives a real card.
            _labelhelpObj = value;
            if (_labelhelpObj != null)
            {
                _labelhelpObj.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 顯示遮罩
    /// </summary>
    public GameObject LabelMask
    {
        get { return _labelmaskObj; }
        set
        {
            _labelmaskObj = value;
            if (_labelmaskObj != null)
            {
                _labelmaskObj.SetActive(false);
            }
        }
    }

    public int star
    {
        get { return _starNum; }
        set
        {
            if (starSprite != null)
            {
                // Zero or negative clears the sprite. Otherwise the number itself is the sprite
                // name, so star 3 selects the sprite named "3".
                if (value <= 0)
                {
                    starSprite.spriteName = string.Empty;
                }
                else
                {
                    starSprite.spriteName = value.ToString();
                }
            }
            _starNum = value;
        }
    }

    public int property
    {
        get { return _propertyNum; }
        set
        {
            if (propertySprite != null)
            {
                // Same scheme as star: force 2 selects the sprite named "2", and zero or below
                // clears it.
                if (value <= 0)
                {
                    propertySprite.spriteName = string.Empty;
                }
                else
                {
                    propertySprite.spriteName = value.ToString();
                }
            }

            _propertyNum = value;
        }
    }
    public int level
    {
        get { return _level; }
        set
        {
            if (levelLabel != null)
            {
                // A level of 0 or below shows an empty label instead of "0".
                if (value <= 0)
                {
                    levelLabel.text = string.Empty;
                }
                else
                {
                    levelLabel.text = value.ToString();
                }
            }

            _level = value;
        }
    }
    public uint UID
    {
        get { return _UID; }
        set
        {
            if (UIDLabel != null)
            {
                // The UID text appears only in Develop mode and only for a non-zero UID. Other
                // modes always blank it while still storing the value.
                if (gDefines.GameMode == gDefines.eGameMode.Develop)
                {
                    UIDLabel.text = value > 0 ? value.ToString() : string.Empty;
                }
                else
                {
                    UIDLabel.text = string.Empty;
                }
            }

            _UID = value;
        }
    }

    #endregion

    public void setHeadTexture(Texture2D texture)
    {
        // Null only clears the texture and leaves enabled as it is. headIcon must already be set,
        // because nothing here checks it.
        if (texture == null)
        {
            headIcon.mainTexture = null;
            return;
        }

        headIcon.enabled = true;
        headIcon.mainTexture = texture;
    }

    public void SetCardItem(PC pc)
    {
        // A null card resets every value to 0, which blanks the labels and sprites through the
        // setters, then shows the help object.
        if (pc == null)
        {
            pc = PlayerData.instance.pcMgr.GetPC(this.UID);
            this.UID = 0;
            this.level = 0;
            this.star = 0;
            this.property = 0;
            setHeadTexture(null);
            if(LabelHelp != null)
            {
                LabelHelp.SetActive(true);
            }
            return;
        }

        this.UID = pc.UID;
        this.level = pc.level;
        this.star = pc.chaData.starNumber;
        this.property = pc.force;
        // Enables the head widget but loads no art; the caller supplies that with setHeadTexture.
        headIcon.enabled = true;
        if (LabelHelp != null)
        {
            LabelHelp.SetActive(false);
        }
    }

    public void initTrainCard(GameObject obj)
    {

        // Runs before UIDLabel is looked up, so on a new item only the stored UID is reset.
        this.UID = 0;
        this.itemObj = obj;

        var trans = obj.transform;

        // Two prefab layouts are accepted, one with a "Head" child and one with "01_Icon". Every
        // other path below must exist, since a null result from Find makes the following
        // .gameObject or GetComponent call throw.
        var headTrans = trans.Find("Head");
        if (headTrans != null)
        {
            // heroView
            headObj = headTrans.gameObject;
        }
        else
        {
            // heroListView
            headObj = trans.Find("01_Icon").gameObject;
        }

        headIcon = headObj.GetComponent<UITexture>();

        UIDObj = trans.Find("Label_UID").gameObject;
        UIDLabel = UIDObj.GetComponent<UILabel>();

        levelObj = trans.Find("01_Label_Level/Text").gameObject;
        levelLabel = levelObj.GetComponent<UILabel>();

        starObj = trans.Find("01_Label_Star/BackGround").gameObject;
        starSprite = starObj.GetComponent<UISprite>();

        propertyObj = trans.Find("01_Icon_Property").gameObject;
        propertySprite = propertyObj.GetComponent<UISprite>();

        frameSprite = trans.Find("01_frame").GetComponent<UISprite>();
        colorSprite = trans.Find("01_Label_Level/BackGround").GetComponent<UISprite>();
    }
}
