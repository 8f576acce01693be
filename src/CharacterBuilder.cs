/*
 * Builds player and enemy characters in two stages. The coroutine methods first wait until
 * ChaModelGenerator reports ReadyToUse and look up table rows. They then create a generator, wait
 * for its ConfigReady flag and call Generate to get a model. The static BuildGoodGuy and
 * BuildNPCGuy methods then wrap that model: each clones the shared settings-base prefab, adds a
 * PCControl or NPCControl, registers it with SceneChaMgr and scales the model by ChaScaleValue.
 * The coroutines store the result in _pcCha or _npcCha, so getPCCha and getNPCCha are only
 * meaningful after the coroutine has run to completion.
 */
using System.Collections;
using UnityEngine;

public class CharacterBuilder
{
    /// <summary>
    /// Path handed to Resources.Load, so it is relative to a Resources folder and has no file
    /// extension.
    /// </summary>
    public const string chaSettingBasePath = "GamePrefab/ChaSettingBase";

    /// <summary>
    /// Static multiplier applied to model localScale on every build, so changing it affects all
    /// later builds; a scale of (1,1,1) becomes (1.2,1.2,1.2).
    /// </summary>
    public static float ChaScaleValue = 1.2f;

	/// <summary>
	/// Written by both buildPCCha overloads and by buildTestCha as their last step; stays at its
	/// earlier value, or null, until then.
	/// </summary>
	private PCControl _pcCha;
	public PCControl getPCCha
    {
        get { return _pcCha; }
    }
	
	private NPCControl _npcCha;
	public NPCControl getNPCCha
    {
        get { return _npcCha; }
    }
	
	/// <summary>
	/// Lazily loaded by getSettingBaseObject and shared by every CharacterBuilder, since it is
	/// static.
	/// </summary>
	public static GameObject settingBasePrefab;
	
	~CharacterBuilder()
	{
		_pcCha = null;
		_npcCha = null;
	}

	/// <summary>
	/// Must be driven as a coroutine (for example with StartCoroutine), since it yields while
	/// waiting. The ranger model is built only when rangerPCData is non-null.
	/// </summary>
	public IEnumerator buildPCCha(int normalGuyDataID, bool isBoy, PC rangerPCData, int teamMemberIndex)
    {
        GoodGuyRow normalGuyData = TableManager.GetItem<GoodGuyTable, GoodGuyRow>((uint)normalGuyDataID);
        // yield return 0 waits one frame per check, so this polls ChaModelGenerator.ReadyToUse
        // each frame.
        while (!ChaModelGenerator.ReadyToUse) { yield return 0; }

        ChaModelGenerator generator = null;
        ModelRow normalGuyModelData = TableManager.GetItem<ModelTable, ModelRow>((uint)normalGuyData.modelID);
        generator = ChaModelGenerator.CreateWithDataID(normalGuyModelData, false);
        // The base model passes false here, while the ranger generator below passes true.
        generator.RegistResourcesInExploreMode(false);

        while (!generator.ConfigReady) { yield return 0; }
        GameObject normalGuyModel = generator.Generate();

        int rangerModelID = -1;

        GameObject rangerModel = null;
        if (rangerPCData != null)
        {
            rangerModelID = rangerPCData.chaData.heroTransformID;
            // heroTransformID is the default, and it is replaced by heroineTransformID when isBoy
            // is false.
            if (!isBoy) { rangerModelID = rangerPCData.chaData.heroineTransformID; }

            // The same generator variable is reused; this overload takes the raw ID instead of a
            // ModelRow.
            generator = ChaModelGenerator.CreateWithDataID(rangerModelID, false);
            generator.RegistResourcesInExploreMode(true);
            while (!generator.ConfigReady) { yield return 0; }
            rangerModel = generator.Generate();
        }


        
        PCControl pcControl = BuildGoodGuy(normalGuyData, normalGuyModel);
        pcControl.TeamMemberIndex = teamMemberIndex;
        
        // With a ranger, no table skills are set here. Without one, the three passive and the
        // three active skills (slots 0 to 2) come from normalGuyData, each with 1 as the last
        // argument.
        if (rangerModel != null)
        {
            pcControl.SetRanger(rangerPCData, rangerModel, (uint)rangerModelID);
            // The ranger model gets the same factor as the base model, which BuildGoodGuy already
            // scaled.
            pcControl.RangerSys.RangerSetting.ModelTrans.localScale *= ChaScaleValue;
        }
        else
        {
            pcControl.SetPassiveSkill(normalGuyData.passiveSkill1ID, 1);
            pcControl.SetPassiveSkill(normalGuyData.passiveSkill2ID, 1);
            pcControl.SetPassiveSkill(normalGuyData.passiveSkill3ID, 1);

            pcControl.SetActiveSkill(0, normalGuyData.activeSkill1ID, 1);
            pcControl.SetActiveSkill(1, normalGuyData.activeSkill2ID, 1);
            pcControl.SetActiveSkill(2, normalGuyData.activeSkill3ID, 1);
        }
        // Runs in both branches, after the skills are set.
        pcControl.UpdateActiveSkillReloadTime(0.2f);

        _pcCha = pcControl;
    }

    /// <summary>
    /// Reduced overload: no ranger, no skills, no team index, and no RegistResourcesInExploreMode
    /// call.
    /// </summary>
    public IEnumerator buildPCCha(int dataID)
    {
        GoodGuyRow chaData = TableManager.GetItem<GoodGuyTable, GoodGuyRow>((uint)dataID);
        while (!ChaModelGenerator.ReadyToUse) { yield return 0; }

        ChaModelGenerator generator = null;
        ModelRow modelData = TableManager.GetItem<ModelTable, ModelRow>((uint)chaData.modelID);
        generator = ChaModelGenerator.CreateWithDataID(modelData, false);

        while (!generator.ConfigReady) { yield return 0; }
        GameObject normalGuyModel = generator.Generate();

        _pcCha = BuildGoodGuy(dataID, normalGuyModel);
    }

    /// <summary>
    /// Returns null with a warning when dataID has no GoodGuyTable row; otherwise it defers to the
    /// row overload.
    /// </summary>
    public static PCControl BuildGoodGuy(int dataID, GameObject normalModel)
    {
        GoodGuyRow chaData = TableManager.GetItem<GoodGuyTable, GoodGuyRow>((uint)dataID);
        if (chaData == null)
        {
            Debug.LogWarning("Can't get data from GoodGuyTable!");
            return null;
        }

        return BuildGoodGuy(chaData, normalModel);
    }


    /// <summary>
    /// Each call clones a new settings-base object, parents it under SceneChaMgr.ChaRoot[0] and
    /// names it by the row id. Returns null if no base object was produced.
    /// </summary>
    public static PCControl BuildGoodGuy(GoodGuyRow chaData, GameObject normalModel)
    {
        GameObject characterRootBase = getSettingBaseObject();
        if (characterRootBase == null) { return null; }

        ChasDefault chasDefault = characterRootBase.GetComponent<ChasDefault>();
        chasDefault.transform.parent = SceneChaMgr.ChaRoot[0];
        chasDefault.name = chaData.id.ToString();

        //設定角色參數
        PCControl pcControl = characterRootBase.AddComponent<PCControl>();
        pcControl.Legion = CharacterLegion.Player;
        pcControl.SetChara(chaData, normalModel, chasDefault);

        SceneChaMgr.AddPC(pcControl);

        // The multiplication compounds, so scaling the same transform twice gives 1.2 × 1.2 =
        // 1.44.
        pcControl.RangerSys.NormalSetting.ModelTrans.localScale *= ChaScaleValue;

        return pcControl;
    }

	/// <summary>
	/// Same wait-and-generate sequence as the player path, but it reads BadGuyTable and always uses
	/// CharacterLegion.Enemy.
	/// </summary>
	public IEnumerator buildNPCCha(int dataID)
    {
        BadGuyRow chaData = TableManager.GetItem<BadGuyTable, BadGuyRow>((uint)dataID);
        while (!ChaModelGenerator.ReadyToUse) { yield return 0; }

        ChaModelGenerator generator = null;
        ModelRow modelData = TableManager.GetItem<ModelTable, ModelRow>((uint)chaData.modelID);
        generator = ChaModelGenerator.CreateWithDataID(modelData, false);

        while (!generator.ConfigReady) { yield return 0; }
        GameObject character = generator.Generate();

        _npcCha = BuildNPCGuy(chaData, character, CharacterLegion.Enemy);
    }
	
	
	/// <summary>
	/// Unlike BuildGoodGuy, this does not reparent the object. It names the object after the model
	/// instead of the row id and registers the NPC under its legion. Returns null when chaData is
	/// null.
	/// </summary>
	public static NPCControl BuildNPCGuy(INormalGuyRow chaData, GameObject chaModelTrans, CharacterLegion legion, int areaIndex = 0)
	{
		if (chaData == null)
		{
			Debug.LogWarning("chaData == null");
			return null;
		}

        GameObject characterRootBase = getSettingBaseObject();
        if (characterRootBase == null) { return null; }

		ChasDefault chasDefault = characterRootBase.GetComponent<ChasDefault>();
		
		chasDefault.name = chaModelTrans.name;
		
		NPCControl npcControl = characterRootBase.AddComponent<NPCControl>();
        npcControl.AreaIndex = areaIndex;
        npcControl.Legion = legion;
        npcControl.SetChara(chaData, chaModelTrans, chasDefault);
        npcControl.RangerSys.NormalSetting.ModelTrans.localScale *= ChaScaleValue;
        SceneChaMgr.AddNPC(legion, npcControl);

		return npcControl;
	}

    /// <summary>
    /// The model comes from modelID, while the data row always comes from the fixed GoodGuyTable ID
    /// passed below.
    /// </summary>
    public IEnumerator buildTestCha(int modelID)
    {
        while (!ChaModelGenerator.ReadyToUse) { yield return 0; }

        ChaModelGenerator generator = null;
        generator = ChaModelGenerator.CreateWithDataID(modelID, false);

        while (!generator.ConfigReady) { yield return 0; }
        GameObject character = generator.Generate();

        _pcCha = BuildGoodGuy(11000100, character);
    }


    /// <summary>
    /// Loads the prefab once and caches it in settingBasePrefab; every call then returns a fresh
    /// clone.
    /// </summary>
    private static GameObject getSettingBaseObject()
    {
        if (settingBasePrefab == null)
        {
            settingBasePrefab = Resources.Load(chaSettingBasePath, typeof(GameObject)) as GameObject;
        }

        GameObject obj = (GameObject)GameObject.Instantiate(settingBasePrefab);

        return obj;
    }
}
