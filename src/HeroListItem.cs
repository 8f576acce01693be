/*
 * Holds the widget references for one hero entry in a list and builds two optional overlays, a
 * team tag and a check number, only when they are first needed. Each overlay's properties call its
 * initializer while the cached field is null. The initializer clones the prefab under this item
 * and caches the label it finds. setLevel writes a level number and a helper-chosen color into
 * levelLabel.
 */
using UnityEngine;
using Mars;
public class HeroListItem: MonoBehaviour
{
    public UISprite     frame;
    public UISprite     mask;
    public UISprite     lvSprite;
    public UISprite     jobSprite;
    public UITexture    icon;
    public UISprite     iconProperty;
    public UISprite starBG;
    public UISprite levelBG;
    public UILabel levelLabel;
    public UILabel upgradeLabel;
    public UISprite lockSprite;

    //team tag
    public Transform teamTagPrefab;
    GameObject __teamTagObj;
    UILabel __teamLabel;
    /// <summary>
    /// Reading either teamTagObj or teamLabel creates the tag on first use; later reads return the
    /// cached objects without cloning again.
    /// </summary>
    public GameObject teamTagObj
    {
        get
        {
            if (__teamTagObj == null)
            {
                InitializeTeamTag();
            }
            return __teamTagObj;
        }
    }
    public UILabel teamLabel
    {
        get
        {
            if (__teamLabel == null)
            {
                InitializeTeamTag();
            }
            return __teamLabel;
        }
    }
    public UILabel uIDLabel;

    //check number
    public Transform checkNumPrefab;
    GameObject __checkNumObj;
    UILabel __checkNumLabel;
    public GameObject checkNumObj
    {
        get
        {
            if (__checkNumObj == null)
            {
                InitailizeCheckNum();
            }
            return __checkNumObj;
        }
    }
    public UILabel checkNumLabel
    {
        get
        {
            if (__checkNumLabel == null)
            {
                InitailizeCheckNum();
            }
            return __checkNumLabel;
        }
    }

	public UISprite main;

    //isSelecting为true时是队伍编辑界面，为false时是完成队伍编辑，普通状态下点击详情界面
    public bool isSelecting = false;
    
    Transform myTrans;
    void Awake()
    {
        myTrans = transform;
    }

    void InitailizeCheckNum()
    {
        // Caches the transform here too, in case a property is read before Awake has run.
        if (myTrans == null)
        {
            myTrans = transform;
        }

        if (__checkNumObj == null)
        {
            Transform tf = (Transform)Object.Instantiate(checkNumPrefab, Vector3.zero, Quaternion.identity);
            tf.parent = myTrans;
            // Copying the prefab's local position after parenting keeps the offset the prefab was
            // authored with, relative to this item.
            tf.localPosition = checkNumPrefab.localPosition;
            tf.localScale = Vector3.one;
            __checkNumObj = tf.gameObject;
        }

        if (__checkNumLabel == null)
        {
            // Takes the first UILabel among the clone's children, inactive ones included; the team
            // tag instead expects its label on the clone's root object.
            __checkNumLabel = __checkNumObj.GetComponentsInChildren<UILabel>(true)[0];
        }
    }

    void InitializeTeamTag()
    {
        if (myTrans == null)
        {
            myTrans = transform;
        }

        if (__teamTagObj == null)
        {
            Transform tf = (Transform)Object.Instantiate(teamTagPrefab, Vector3.zero, Quaternion.identity);
            tf.parent = myTrans;
            tf.localPosition = teamTagPrefab.localPosition;
            tf.localScale = Vector3.one;
            __teamTagObj = tf.gameObject;
        }

        if (__teamLabel == null)
        {
            __teamLabel = __teamTagObj.GetComponent<UILabel>();
        }
    }

    public void setLevel(PC pc)
    {
        levelLabel.text = pc.level.ToString();
        levelLabel.color = ToolsHelp.setLevelColor(pc);
    }
}
