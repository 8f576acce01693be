/*
 * Holds a character's static settings: table ID, card UID, model ID, the attribute object built
 * from its data, and values read from a ModelRow. Those values cover colliders, selection ring,
 * shadow, scale, HP bar, head icon, hair color, light effects and sounds. One constructor takes
 * player card data plus a rank and builds a PCAtrribute; the other takes an INormalGuyRow and
 * builds an NPCAtrribute. Both call SetChaModelSetting first, which needs a ChaModelHandler on the
 * model and looks up the ModelRow by modelDataID.
 */
using UnityEngine;
using System;

public class ChaSetting
{
    /// <summary>
    /// Holds either a PCAtrribute or an NPCAtrribute, depending on which constructor ran.
    /// </summary>
    private ChaAtrribute staAttri;

    private uint _cardUID;
    private uint _modelID;

    public ChaAtrribute StaticAttri
    {
        get
        {
            return staAttri;
        }
        set
        {
            staAttri = value;
        }
    }

    public ChaSetting(PC pcData, int rankID, GameObject model, uint modelDataID, int headIconIndex)
    {
        GoodGuyRow GBaseData = pcData.chaData;
        // Field initializers run before the constructor body, so the -1 default of _tableID
        // declared below is overwritten here.
        _tableID = GBaseData.id;
        _cardUID = pcData.UID;
        // Passing the caller's headIconIndex lets values 0 to 3 select a fight face icon.
        SetChaModelSetting(model, modelDataID, headIconIndex);
        //基礎屬性初始
        PCAtrribute pcAtrribute = new PCAtrribute();
        // The rank is passed into the attribute setup alongside the card data.
        pcAtrribute.SetPCAtrribute(pcData, rankID);
        staAttri = pcAtrribute;
    }

    public ChaSetting(INormalGuyRow chaData, GameObject model, uint modelDataID)
    {
        _tableID = chaData.id;
        // Passing -1 makes SetChaModelSetting fall back to the plain faceIcon; CardUID keeps its
        // default 0 in this constructor.
        SetChaModelSetting(model, modelDataID, -1);

        NPCAtrribute npcAtrribute = new NPCAtrribute();
        npcAtrribute.SetNPCAtrribute(chaData);
        staAttri = npcAtrribute;
    }

    //=============================================
    //給定模型
    int _tableID = -1;
    float _colliderCenterHeight;
    float _colliderRadius = 0.1f;
    Vector3 _upFingerColliderSize = Vector3.one;
    Vector3 _upFingerColliderCenter = Vector3.zero;
    float _offsetRadius;
    float _selectCircleSize;
    Vector3 _shadowSize = Vector3.one;
    Vector3 _chaScale = Vector3.one;
    float _hpBarHeight;
    string _atkEffectName;
    AtkEffectBase _atkEffect;
    /// <summary>
    /// Stays -1 only until SetChaModelSetting copies the table value.
    /// </summary>
    int critAtkMagicID = -1;
    string _headIconName;
    Color _hairColor;
    string dieSoundName;
    string[] shortSkillSoundNames;
    string[] longSkillSoundNames;
    string normalAtkSoundName;
    //=============================================
    string bodyLightEffect;
    string headLightEffect;
    string righthandLightEffect;
    string lefthandLightEffect;
    string backLightEffect;
    string rideLightEffect;
    string totalLightEffect;
    ChaModelHandler modelHandler;
    //===================屬性=====================

    public int TableID { get { return _tableID; } }
    public uint CardUID { get { return _cardUID; } set { _cardUID = value; } }
    public uint ModelID { get { return _modelID; } }
    public float ColliderCenterHeight { get { return _colliderCenterHeight; } }
    public float ColliderRadius { get { return _colliderRadius; } }
    public Vector3 UpFingerColliderSize { get { return _upFingerColliderSize; } }
    public Vector3 UpFingerColliderCenter { get { return _upFingerColliderCenter; } }
    public float OffsetRadius { get { return _offsetRadius; } }
    public float SelectCircleSize { get { return _selectCircleSize; } }
    public Vector3 ShadowSize { get { return _shadowSize; } }
    public Vector3 ChaScale { get { return _chaScale; } }
    public float HPBarHeight { get { return _hpBarHeight; } }
    public string AtkEffectName { get { return _atkEffectName; } set { _atkEffectName = value; } }
    public AtkEffectBase AtkEffect { get { return _atkEffect; } set { _atkEffect = value; } }
    public int CritAtkMagicID { get{ return critAtkMagicID; } }
    //模型代替圖片顯示
    public string HeadIconName { get { return _headIconName; } }
    public Color HairColor { get { return _hairColor; } set { _hairColor = value; } }
    public string DieSoundName { get { return dieSoundName; } set { dieSoundName = value; } }
    public string[] ShortSkillSoundNames { get { return shortSkillSoundNames; } set { shortSkillSoundNames = value; } }
    public string[] LongSkillSoundNames { get { return longSkillSoundNames; } set { longSkillSoundNames = value; } }
    public string NormalAtkSoundName { get { return normalAtkSoundName; } set { normalAtkSoundName = value; } }
    //=============================================
    public string BodyLightEffect{ get { return bodyLightEffect; } set { bodyLightEffect = value; } }
    public string HeadLightEffect { get { return headLightEffect; } set { headLightEffect = value; } }
    public string RighthandLightEffect { get { return righthandLightEffect; } set { righthandLightEffect = value; } }
    public string LefthandLightEffect { get { return lefthandLightEffect; } set { lefthandLightEffect = value; } }
    public string BackLightEffect { get { return backLightEffect; } set { backLightEffect = value; } }
    public string RideLightEffect { get { return rideLightEffect; } set { rideLightEffect = value; } }
    public string TotalLightEffect { get { return totalLightEffect; } set { totalLightEffect = value; } }
    public ChaModelHandler ModelHandler { get{ return modelHandler; } }
    /// <summary>
    /// Returns null when no model handler was found.
    /// </summary>
    public GameObject ModelObj
    {
        get
        {
            if (modelHandler != null)
                return modelHandler.mainModelObj;
            return null;
        }
    }
    public Transform ModelTrans
    {
        get
        {
            if (modelHandler != null)
                return modelHandler.mainModelTrans;
            return null;
        }
    }
    //=================================================
    //將模型的參數記錄下來
    private void SetChaModelSetting(GameObject model, uint modelDataID, int headIconIndex)
    {
        // Assumes the model carries a ChaModelHandler; a missing mainModelObj is only logged and
        // setup continues.
        modelHandler = model.GetComponent<ChaModelHandler>();
        if (modelHandler.mainModelObj == null)
        {
            Debug.LogError("modelHandler.mainModelObj == null");
            Debug.LogError(model.name);
        }
        modelHandler.GatherAllChaEffect();

        ModelRow modelBaseData = TableManager.GetItem<ModelTable, ModelRow>(modelDataID);
        _modelID = modelDataID;
        // Indexes 0 to 3 pick fightfaceIcon1 to 4; anything else, such as -1 from the NPC
        // constructor, uses faceIcon.
        if(headIconIndex == 0)
        {
            _headIconName = modelBaseData.fightfaceIcon1;
        }
        else if(headIconIndex == 1)
        {
            _headIconName = modelBaseData.fightfaceIcon2;
        }
        else if(headIconIndex == 2)
        {
            _headIconName = modelBaseData.fightfaceIcon3;
        }
        else if(headIconIndex == 3)
        {
            _headIconName = modelBaseData.fightfaceIcon4;
        }
        else
        {
            _headIconName = modelBaseData.faceIcon;
        }
        
        _hairColor = ChaModelHandler.GetColorFromString(modelBaseData.hairColorRGB);
        // Derived from chaRadius: 0.4 gives a collider center height of 0.45, a select circle of
        // 1.0 and a shadow of (3, 3, 1).
        _colliderCenterHeight = modelBaseData.chaRadius + 0.05f;
        // The collider radius is scaled by CharacterBuilder.ChaScaleValue, while the select circle
        // and center height use the raw radius.
        _colliderRadius = modelBaseData.chaRadius * CharacterBuilder.ChaScaleValue; //贴脸问题
        _upFingerColliderSize = new Vector3(modelBaseData.chaClickWidth, modelBaseData.chaClickHeight, modelBaseData.chaClickDepth);
        // Raising the center by half the height makes the click box span from the model origin up
        // to chaClickHeight.
        _upFingerColliderCenter = new Vector3(0, modelBaseData.chaClickHeight * 0.5f, 0);
        _offsetRadius = modelBaseData.chaColliderRadius;
        _selectCircleSize = modelBaseData.chaRadius * 2.5f;
        _shadowSize = new Vector3(_selectCircleSize + 2, _selectCircleSize + 2, 1);
        // Uniform scale taken from bigLevel on all three axes.
        _chaScale = Vector3.one * modelBaseData.bigLevel;
        _hpBarHeight = modelBaseData.hpHeight;
        _atkEffectName = modelBaseData.atkEffectName;
        bodyLightEffect = modelBaseData.bodyLighteffect;
        headLightEffect = modelBaseData.headLighteffect;
        righthandLightEffect = modelBaseData.righthandLighteffect;
        lefthandLightEffect = modelBaseData.lefthandLighteffect;
        backLightEffect = modelBaseData.backLighteffect;
        totalLightEffect = modelBaseData.totalLighteffect;
        rideLightEffect = modelBaseData.rideLighteffect;
        dieSoundName = modelBaseData.dieSound;
        normalAtkSoundName = modelBaseData.normalAtkSound;
        //-------------------
        if (modelBaseData.shortSkillSoundNames != null)
        {
            // Sound name lists are comma separated; a null column leaves the array null rather
            // than empty.
            shortSkillSoundNames = modelBaseData.shortSkillSoundNames.Split(',');
        }
        if (modelBaseData.longSkillSoundNames != null)
        {
            longSkillSoundNames = modelBaseData.longSkillSoundNames.Split(',');
        }
        critAtkMagicID = modelBaseData.critAtkMagicID;
    }
}
