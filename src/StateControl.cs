/*
 * Keeps the state of one in-game scene. StateControl holds camera references, the current area
 * index, and the rank, sub-zone and formula rows read in InitGamePlayData. InitializeStartingArea
 * sets up the cameras and places the party in the current area, and AreaStart runs that area's
 * events. PrepareGoNextArea advances the index, either at once through AlreadyInNextArea or
 * through the area's AreaMovePath coroutine. DisposeAllResource tears down scene resources.
 * GameTestSetting fills the default party for editor test runs and loads the entry scene.
 * MagicColliderNote records a magic collider's owner and hit callback, and MagicColliderReciever
 * matches trigger hits to notes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Mars;

public class StateControl : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy.
    /// </summary>
    static StateControl _instance = null;
    public static StateControl Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// The FingerControl on the main camera. Awake disables it, and InitializeStartingArea enables
    /// it again once the area is ready.
    /// </summary>
    public FingerControl finger;


    //--------------------------

    public static Transform CameraSpot;
    /// <summary>
    /// mainCamTrans and mainCam are set in InitializeStartingArea, so they are null before that and
    /// after OnDestroy.
    /// </summary>
    public static Transform mainCamTrans;
    public static Camera mainCam;

    //--------------------------

    private RankRow rankData;

    /// <summary>
    /// Filled only on the sub-zone path of InitGamePlayData: the dungeon ID in Dungeon mode,
    /// otherwise the current sub zone.
    /// </summary>
    private int subZoneID;

    private SubZoneRow subZoneData;

    /// <summary>
    /// The PVP bonus row is read only in PVP, Arena and War modes, and the boss bonus row only for
    /// full boss fights. The battle-time and advantage rows are read in every mode.
    /// </summary>
    private FormulaRow pvpBonusFormula;
    private FormulaRow bossBonusFormula;
    private FormulaRow batlteTimeFormula;

    private FormulaRow tankAdvantageFormula;
    private FormulaRow nearDPSAdvantageFormula;
    private FormulaRow farDPSAdvantageFormula;
    private FormulaRow priestDPSAdvantageFormula;
    private FormulaRow minDPSAdvantageFormula;

    /// <summary>
    /// Index into MapData.Areas. It is static, so StartGame can set it before this component's game
    /// data is initialised. InitializeStartingArea resets it to 0 when it is out of range.
    /// </summary>
    public static int curAreaIndex = 0;

    /// <summary>
    /// Rows are added in InitGamePlayData in Activity mode, and nothing in this class removes them.
    /// </summary>
    List<ActivityRow> npcChangeActivityList = new List<ActivityRow>();

    public RankRow RankData
    {
        get { return rankData; }
    }

    public int SubZoneID
    {
        get { return subZoneID; }
    }

    public SubZoneRow SubZoneData
    {
        get { return subZoneData; }
    }

    public FormulaRow PVPBonusFormula
    {
        get { return pvpBonusFormula; }
    }

    public FormulaRow BossBonusFormula
    {
        get { return bossBonusFormula; }
    }

    public FormulaRow BatlteTimeFormula
    {
        get { return batlteTimeFormula; }
    }

    public FormulaRow TankAdvantageFormula
    {
        get { return tankAdvantageFormula; }
    }

    public FormulaRow NearDPSAdvantageFormula
    {
        get { return nearDPSAdvantageFormula; }
    }

    public FormulaRow FarDPSAdvantageFormula
    {
        get { return farDPSAdvantageFormula; }
    }

    public FormulaRow PriestDPSAdvantageFormula
    {
        get { return priestDPSAdvantageFormula; }
    }

    public FormulaRow MinDPSAdvantageFormula
    {
        get { return minDPSAdvantageFormula; }
    }

    //---------------------
    public List<ActivityRow> NpcChangeActivityList
    {
        get { return npcChangeActivityList; }
    }

    /// <summary>
    /// Recorded after the camera children are placed, so RecoverCameraPos returns the main camera
    /// to its set-up position.
    /// </summary>
    Vector3 mainCamOriginPos = Vector3.zero;

    /// <summary>
    /// True from StartGameOnArea until PrepareGoNextArea. This lets a second PrepareGoNextArea call
    /// be ignored until the next area has started.
    /// </summary>
    bool bIsGameStarted = false;
    public bool IsGameStarted
    {
        get { return bIsGameStarted; }
    }

    /// <summary>
    /// Puts the time scale back to normal and stops this component's coroutines, so an area move in
    /// progress halts. It then clears characters, area references, and the event, audio, effect and
    /// stage resources.
    /// </summary>
    public void DisposeAllResource()
    {
        GameFacade.Instance.SetNormalGameTimeScale();

        StopAllCoroutines();

        CharacterBuilder.settingBasePrefab = null;

        FriendChaHandler.Instance.Dispose();

        SceneChaMgr.ClearAllCharacters();
        // The battle ends with its team, so the event clips that run on until the scene unloads do
        // not take the cleared team for a lost fight.
        BattleClip.IsInBattle = false;

        // Every area slot is cleared before the array itself. ShakeCamera checks for a null array,
        // so it remains callable afterwards.
        if (MapData.Areas != null)
        {
            for (int i = 0; i < MapData.Areas.Length; i++)
            {
                MapData.Areas[i] = null;
            }
            MapData.Areas = null;
        }

        EventParaMgr.Instance.Dispose();

        ChaModelGenerator.DisposeAllResource();
        IconLoader.Instance.disposeResource();
        GameEventMgr.Instance.DisposeResource();
        GameAudioMgr.Instance.Dispose();

        MagicColliderNoteMgr.Instance.Dispose();

        StageGenerater.instance.Dispose();

        UFXObjectLoader.Instance.disposeResource();

        // The tutorial manager may not exist, so it is checked first.
        if (UITutorialMgr.Instance != null)
        {
            UITutorialMgr.Instance.HideAllComponents();
        }

        // These static UICamera references are cleared so they do not keep pointing at objects
        // from this scene.
        UICamera.hoveredObject = null;
        UICamera.fallThrough = null;
    }

    void OnDestroy()
    {
        CameraSpot = null;
        mainCamTrans = null;
        mainCam = null;
        finger = null;
        _instance = null;
        // Resets the flag that StartGame.Start copied from gDefines.
        ChaModelGenerator.EnableBigHead = false;

        UjUtils.MemFree(UjUtils.eMemFree.eInGame);
    }

    // Use this for initialization
    void Awake()
    {
        _instance = this;

        // Requires a main camera that has a parent and a FingerControl. The parent becomes
        // CameraSpot, which is moved to each area and shaken.
        StateControl.CameraSpot = Camera.main.transform.parent;
        this.finger = Camera.main.GetComponent<FingerControl>();
        this.finger.enabled = false;

        
    }

    /// <summary>
    /// Every child of the camera's parent that has a Camera becomes orthographic with size 5. Each
    /// is pitched down 30 degrees and placed 15 units back along its forward. That forward is about
    /// (0, -0.5, 0.87), so the offset is about (0, 7.5, -13): above and behind the spot.
    /// </summary>
    public void InitializeStartingArea()
    {

        Quaternion mainCamRotation = Quaternion.Euler(new Vector3(30, 0, 0));

        mainCam = Camera.main;
        mainCamTrans = mainCam.transform;

        Transform mainCamParent = mainCamTrans.parent;

        for (int i = 0; i < mainCamParent.childCount; i++)
        {
            Transform childTrans = mainCamParent.GetChild(i);
            Camera cam = childTrans.GetComponent<Camera>();
            if (!cam)
            {
                continue;
            }

            cam.isOrthoGraphic = true;
            cam.nearClipPlane = -10;
            cam.farClipPlane = 32;
            cam.orthographicSize = 5.0f;
            childTrans.rotation = mainCamRotation;
            childTrans.localPosition = childTrans.rotation * Vector3.forward * -15.0f;
        }

        mainCamOriginPos = mainCamTrans.localPosition;

        // An index outside the areas is logged and replaced by the first area.
        if (curAreaIndex >= MapData.Areas.Length)
        {
            Debug.LogWarning("curAreaIndex " + curAreaIndex);
            Debug.LogWarning("MapData.Areas " + MapData.Areas.Length);
            curAreaIndex = 0;
        }

        StateControl.CameraSpot.position = MapData.Areas[curAreaIndex].position;

        AreaMovePath.ClearLastStartPosData();
        
        AreaMovePath ampath = MapData.Areas[curAreaIndex].GetComponent<AreaMovePath>();
        // The current area must have an AreaMovePath. The party is gathered at its chaStart plus
        // the fixed gather offset.
        PCPosOffset.Instance.SetPlayerOffsetPos(ampath.chaStart+DefConst.gatherCenterOffset);

        if (curAreaIndex + 1 < MapData.Areas.Length)
        {
            PCPosOffset.Instance.FaceNextArea(curAreaIndex);      
        }
        else
        {
            Vector3 faceNextTarget = MapData.Areas[curAreaIndex].position;        
            
            
            // 最後一區 ( 沒有下一區域可看aix 進入待機狀態 )
            PCControl pc = null;
            for (int i = 0; i < SceneChaMgr.PcNum; i++)
            {
                pc = SceneChaMgr.GetPC(i);
                if( null != pc)
                    pc.UpadateFaceToDirection(faceNextTarget);                      
            }
        }

        // The area only counts as started once AreaStart runs.
        bIsGameStarted = false;

        this.finger.enabled = true;
            
    }

    /// <summary>
    /// Uses defaults of 0.05 amount, 0.2 seconds and no delay.
    /// </summary>
    public void ShakeCamera()
    {        
        ShakeCamera(0.05f, 0.2f);
    }

    public void ShakeCamera(float amount, float time)
    {
        ShakeCamera(amount, time, 0.0f);
    }


    public void ShakeCamera(float amount, float time, float delay)
    {
        GameObject go = CameraSpot.gameObject;
        // Stops any running shake and snaps the spot back to the current area's position, so
        // repeated shakes do not leave the camera drifted.
        iTween.Stop(go);

        if (MapData.Areas != null && MapData.Areas[curAreaIndex] != null)
        {
            CameraSpot.position = MapData.Areas[curAreaIndex].position;
        }

        // ignoretimescale lets the shake run even when the game time scale is slowed or zero.
        iTween.ShakePosition(go, iTween.Hash("amount", Vector3.one * amount, "time", time, "delay", delay, "ignoretimescale", true));

    }

    public void RecoverCameraPos()
    {
        if (mainCamTrans != null)
        {
            mainCamTrans.localPosition = mainCamOriginPos;
        }
    }

    //進入關卡演出
    public void AreaStart()
    {
        UIFacade.InGameUI.UpdateExploreProgress(curAreaIndex);
        // The progress bar is updated before the area's events start.
        StartGameOnArea();
    }
    //進入關卡後開始演出
    void StartGameOnArea()
    {
        // The flag is set before the null check, so the area counts as started even when there is
        // no event manager.
        bIsGameStarted = true;
        if (GameEventMgr.Instance == null)
        {
            Debug.LogWarning("GameEventMgr.Instance = null");
            return;
        }
        // The area centre is updated before the events start, so events read the new area's
        // position.
        MapData.AreaCenterPos = MapData.Areas[curAreaIndex].position;
        GameEventMgr.Instance.StartEvent(curAreaIndex);
    }

    //完成關卡，準備進入下一個關卡
    public void PrepareGoNextArea()
    {
        // Calls made while no area is running are ignored. The flag is cleared at once, so a
        // second call before the next AreaStart does nothing.
        if (bIsGameStarted == false)
        {
            return;
        }

        // Camera shake from effects is turned off during the transition, and AlreadyInNextArea
        // turns it back on.
        UFXPlayer.EnableShakeCamera = false;

        bIsGameStarted = false;
        PCControl tmpPC = null;
        for (int i = 0; i < SceneChaMgr.PcNum; i++)
        {
            tmpPC = SceneChaMgr.GetPC(i);
            tmpPC.ResetChara();
            tmpPC.SetSelected(false);
        }


        // On the last area the characters are still reset, but the index stays unchanged and no
        // new area starts.
        if (curAreaIndex < MapData.Areas.Length - 1)
        {
            /*************************************************************
             * 如果下一關的起點跟本關結束點一樣就不用移動場景
             *************************************************************/
            Vector3 tmpPos = MapData.Areas[curAreaIndex + 1].position - MapData.Areas[curAreaIndex].position;
            // Squared distance under 1 means less than one unit apart. An offset of (0.6, 0, 0.6)
            // gives 0.72 and switches at once, while (1, 0, 0) gives 1 and moves.
            if (Vector3.SqrMagnitude(tmpPos) < 1.0f)
            {
                curAreaIndex++;
                AlreadyInNextArea();
            }
            else
            {
                // Incremented before the move starts, so curAreaIndex - 1 is the area being left.
                // StartMoveNext is told whether the old and new areas have no events.
                curAreaIndex++;

                 
                 AreaMovePath ampath = MapData.Areas[curAreaIndex - 1].GetComponent<AreaMovePath>();

                 StartCoroutine  ( ampath.StartMoveNext( GameEventMgr.Instance.IsEventEmptyInArea(curAreaIndex - 1), GameEventMgr.Instance.IsEventEmptyInArea(curAreaIndex) ));
            }
        }
    }

    
    /// <summary>
    /// 無位置移動場景效果，區域切換
    /// </summary>
    public void AlreadyInNextArea()
    {
        /// 區域切換，啟動時間軸演出
        StageGenerater.instance.DeleteStageByAreaID(curAreaIndex - 1);
        // Expects curAreaIndex to be already incremented. It deletes the stage and event resources
        // of the area just left and prepares the area after the new one.
        GameEventMgr.Instance.DisposeEventResource(curAreaIndex - 1);

        GameEventMgr.Instance.PrepareEventResource(curAreaIndex + 1);

        UFXPlayer.EnableShakeCamera = true;

        AreaStart();
    }

    /// <summary>
    /// Reads the rank row and battle-time formula, then one branch chosen by game mode. Only one of
    /// the PVP, full-boss and sub-zone branches runs. The sub-zone branch is skipped entirely in
    /// test runs, leaving subZoneID and subZoneData unset.
    /// </summary>
    public void InitGamePlayData()
    {

        rankData = TableManager.GetItem<RankTable, RankRow>((uint)PlayerData.instance.rank);
        batlteTimeFormula = TableManager.GetItem<FormulaTable, FormulaRow>(408);

        if (gDefines.GameExploreMode == InGameExploreMode.PVP ||
            gDefines.GameExploreMode == InGameExploreMode.Arena ||
            gDefines.GameExploreMode == InGameExploreMode.War )
        {
            pvpBonusFormula = TableManager.GetItem<FormulaTable, FormulaRow>(18);
        }
        else if (gDefines.GameExploreMode == InGameExploreMode.Boss &&
                 PlayerData.instance.bossMgr.selectedFightType == BOSSFightType.FULL)
        {
            bossBonusFormula = TableManager.GetItem<FormulaTable, FormulaRow>(8);
        }
        else if(GameTestSetting.Instance == null)
        {
            
            subZoneID = 0;
            if(gDefines.GameExploreMode == InGameExploreMode.Dungeon )
            {
                subZoneID = PlayerData.instance.dungeonMgr.currDungeon;
            }
            else
            {
                subZoneID = PlayerData.instance.subZoneMgr.currSubZone;
            }
            
            subZoneData = TableManager.GetItem<SubZoneTable, SubZoneRow>((uint)subZoneID);
            if (subZoneData != null)
            {
                // Only registers the music. StartGame.Load plays it later, unless the first event
                // is a music clip.
                GameAudioMgr.Instance.RegistStageDefaultMusic(subZoneData.sound);
            }

            if (gDefines.GameExploreMode == InGameExploreMode.Activity)
            {
                // Each activity of type 8 is turned into its table row by ID, and the row is added
                // to the list.
                List<Activity> npcChangeActivity = PlayerData.instance.activityMgr.getActivityListByType(8);
                
                ActivityRow tmpRow = null;
                for ( int i = 0 ; i < npcChangeActivity.Count; ++i)
                {
                    tmpRow = TableManager.GetItem<ActivityTable, ActivityRow>((uint)npcChangeActivity[i].ID);
                    npcChangeActivityList.Add(tmpRow);
                }


            }
        }

        tankAdvantageFormula = TableManager.GetItem<FormulaTable, FormulaRow>(409);
        nearDPSAdvantageFormula = TableManager.GetItem<FormulaTable, FormulaRow>(410);
        farDPSAdvantageFormula = TableManager.GetItem<FormulaTable, FormulaRow>(411);
        priestDPSAdvantageFormula = TableManager.GetItem<FormulaTable, FormulaRow>(412);
        minDPSAdvantageFormula = TableManager.GetItem<FormulaTable, FormulaRow>(437);
    }

}
//
// Class GameTestSetting
//

public class GameTestSetting : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. DontDestroyOnLoad keeps this object across scene loads, so StartGame.Load can
    /// still read the settings.
    /// </summary>
    static GameTestSetting _instance = null;
    public static GameTestSetting Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// areaIndex is copied into StateControl.curAreaIndex by StartGame.Load. viewScene skips event
    /// loading and shows the GO button.
    /// </summary>
    public int areaIndex;
    public bool viewScene = false;

    public string stageName = "EditorTestMap";
    public string languageSetting = "TW";

    /// <summary>
    /// These three arrays are copied into gDefines.DefaultCha slots 0 to 3 in Start.
    /// </summary>
    public int[] defaultRangerIDs = new int[4];

    public int[] defaultRangerLevel = new int[4];

    public int[] defaultForce = new int[4];

    void OnDetroy()
    {
        _instance = null;
    }

    void Awake()
    {
        _instance = this;
        DontDestroyOnLoad(this);      
    }

    /// <summary>
    /// An empty ID array is refilled with 4 random card IDs from the CardTable asset. Random.Range
    /// with int bounds excludes the top, so every index is valid. Only indices present in each
    /// array are copied, so shorter arrays leave the remaining DefaultCha fields unchanged.
    /// </summary>
    void Start()
    {
        if (defaultRangerIDs == null)
        {
            Debug.LogError("defaultRangerIDs == null");
        }

        if (defaultRangerLevel == null)
        {
            Debug.LogError("defaultRangerLevel == null");
        }

        if (defaultRangerIDs.Length == 0)
        {
            CardTable cardTable = UnityEngine.Resources.LoadAssetAtPath("Assets/_design/json_pack/CardTable.asset", typeof(CardTable)) as CardTable;
            if (cardTable == null)
            {
                Debug.LogError("cardTable == null");
            }

            defaultRangerIDs = new int[4];
            for (int i = 0; i < 4; i++)
            {
                defaultRangerIDs[i] = cardTable._idKeys[UnityEngine.Random.Range(0, cardTable._idKeys.Count)];
            }
        }

        for (int i = 0; i < 4; i++)
        {
            if (i < defaultRangerIDs.Length)
            {
                gDefines.DefaultCha[i].cardUID = defaultRangerIDs[i];
            }

            if (i < defaultRangerLevel.Length)
            {
                gDefines.DefaultCha[i].level = defaultRangerLevel[i];
            }

            if (i < defaultForce.Length)
            {
                gDefines.DefaultCha[i].force = defaultForce[i];
            }            
        }

        
        // The additive load keeps this scene's objects alongside the entry scene.
        Application.LoadLevelAdditive("^GameEntry");
    }

    void OnGUI()
    {
        if( viewScene )
        {
            if (GUILayout.Button("GO"))
            {
                // In view-scene mode no events drive progress, so this button advances areas by
                // hand.
                StateControl.Instance.PrepareGoNextArea();
            }
        }
    }

    public void Play()
    {
    }

    private bool CheckStageInBuildSettings()
    {
        bool bIsReady = false;
        return bIsReady;
    }
}
//
// Class MagicColliderNote
//

public class MagicColliderNote
{
    /// <summary>
    /// Callback run with the character a magic collider hit.
    /// </summary>
    public delegate void DoHitTarget(IChaControl targetCha);

    public DoHitTarget doHitTargetEvent;
    /// <summary>
    /// The number a collider's object name must parse to for MagicColliderReciever to find this
    /// note.
    /// </summary>
    public int UID;
    /// <summary>
    /// Chooses whether the owner's friendly or enemy legions can be hit.
    /// </summary>
    public bool isFriendMagic;

    public IChaControl chaControl;

    /// <summary>
    /// Removes each subscribed handler and then clears the delegate and owner. A receiver that
    /// still finds this note afterwards returns early on the null owner.
    /// </summary>
    public void Dispose()
    {
        if (doHitTargetEvent != null)
        {
            Delegate[] delegates = doHitTargetEvent.GetInvocationList();
            if (delegates != null)
            {
                for (int i = 0; i < delegates.Length; ++i)
                {
                    doHitTargetEvent -= (DoHitTarget)delegates[i];
                }
            }
            doHitTargetEvent = null;
        }

        chaControl = null;
    }
}
//
// Class MagicColliderReciever
//

public class MagicColliderReciever : MonoBehaviour
{
    /// <summary>
    /// The character this receiver belongs to. Its Legion is compared with the note's target
    /// legions.
    /// </summary>
    public CharaControl control;

    /// <summary>
    /// Only colliders on the magic layer are processed.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerDefines.MagicLayer)
        {
            ProcessMagicColliderHit(other.gameObject.name);
        }
    }

    private void ProcessMagicColliderHit(string magicColliderName)
    {
        // The collider's name must be an integer. int.Parse throws on any other name. For example,
        // a collider named "42" looks up the note for 42.
        int colliderUID = int.Parse(magicColliderName);

        MagicColliderNote collidreNote = MagicColliderNoteMgr.Instance.GetMagicColliderNote(colliderUID);
        if (collidreNote == null)
        {
            Debug.LogWarning("collidreNote == null " + magicColliderName);
            return;
        }

        if (collidreNote.chaControl == null)
        {
            Debug.LogWarning("collidreNote.chaControl == null");
            return;
        }

        CharacterLegion[] targets = null;
        if (collidreNote.isFriendMagic)
        {
            targets = SceneChaMgr.GetFriendLegionArray(collidreNote.chaControl.Legion);
        }
        else
        {
            targets = SceneChaMgr.GetEnemyLegionArray(collidreNote.chaControl.Legion);
        }

        // The callback fires at most once per trigger entry. If this character's legion is not
        // among the targets, nothing happens.
        for (int i = 0; i < targets.Length; ++i)
        {
            if (control.Legion == targets[i])
            {
                collidreNote.doHitTargetEvent.Invoke(control);
                break;
            }
        }
    }
}
