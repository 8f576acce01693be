/*
 * Runs the in-game loading sequence for one run. Awake creates the three character root objects,
 * and Start publishes the singleton. Load is the coroutine that does the work. It picks the start
 * area and sets up the support friend, then builds every party character. It waits for the stage
 * and maps the area objects, loads events and music, starts the first area and finally destroys
 * its own GameObject. When a GameTestSetting exists, Load loads the design tables itself and does
 * not wait for the stage generator. BuildFakePCData turns a hero table ID into a PC for the
 * default party and the support friend.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Mars;
using FriendSystem;
using CardSystem;
using App.Ultimate.GoFish;
using SPartSystem;

using EldaTor;

public class StartGame : MonoBehaviour
{
    /// <summary>
    /// Set in Start and cleared by OnDestroy or ForceStop, so Instance is null before Start and
    /// after loading ends.
    /// </summary>
    static StartGame instance = null;

    public StartGame() : base()
    {
    }

    public static StartGame Instance {
        get {
            return StartGame.instance;
        }
    }

    /// <summary>
    /// Reads and writes the static StateControl.curAreaIndex, so it works even when no StateControl
    /// object exists yet.
    /// </summary>
    public static int AreaStartIndex {
        get { return StateControl.curAreaIndex; }
        set { StateControl.curAreaIndex = value; }
    }

    void OnDestroy()
    {
        StartGame.instance = null;
    }

    void Awake()
    {             
        // The roots are indexed by ChaType and created in Awake, which runs before this object's
        // Start.
        SceneChaMgr.ChaRoot[(int)ChaType.PC] = new GameObject("players").transform;
        SceneChaMgr.ChaRoot[(int)ChaType.NPC] = new GameObject("NPCs").transform;
        SceneChaMgr.ChaRoot[(int)ChaType.Monster] = new GameObject("Monsters").transform;
    }

    // Use this for initialization
    void Start()
    {
        StartGame.instance = this;

        ChaAttriChecker.Instance.Reset();
        
        // StateControl.OnDestroy resets this flag to false when the scene's state object goes
        // away.
        ChaModelGenerator.EnableBigHead = gDefines.EnableBigHead;
    }

    public void ForceStop()
    {
        // Stops Load together with every coroutine it started through this component, including
        // the stage loading and the character builders.
        StopAllCoroutines();
        StartGame.instance = null;
    }

    /// <summary>
    /// A null defaultChaInfo builds the party from gDefines.DefaultCha through the hero tables.
    /// Otherwise each entry's cardUID is looked up in the player's own PCs. The loading bar moves
    /// through 0.3, 0.4, 0.5 and 0.95 as stages complete.
    /// </summary>
    public IEnumerator Load(DefaultChaInfo[] defaultChaInfo)
    {
        // View-scene mode skips event loading, music and head icons, so the area can be stepped
        // through with the test GO button.
        bool bIsViewSceneMode = GameTestSetting.Instance != null && 
                                GameTestSetting.Instance.viewScene;

        if (GameTestSetting.Instance != null)
        {
            StateControl.curAreaIndex = GameTestSetting.Instance.areaIndex;
            LanguageMgr.instance.setLanguageDef(GameTestSetting.Instance.languageSetting);

            // Each yield return 0 waits one frame, so the table loading is polled once per frame
            // until it reports done.
            while (!TableManager.loadDesign(this))
            {
                yield return 0;
            }

            TableManager.changeLanguage(this);

            while (!MagicResMgr.Instance.ReadyToUseUFX)
            {
                yield return 0;
            }

        }
        else if (Main.Instance.IsClientTesting)
        {
            StateControl.curAreaIndex = 0;
        }
        // Runs after curAreaIndex is chosen and, in the test path, after the tables are loaded,
        // because it reads table rows.
        StateControl.Instance.InitGamePlayData();

        UFXResManager.mgrInGame = MagicResMgr.Instance;

        if (gDefines.GameExploreMode == InGameExploreMode.Normal ||
            gDefines.GameExploreMode == InGameExploreMode.Activity ||
            gDefines.GameExploreMode == InGameExploreMode.Dungeon)
        {
            MainSupport firendData = null;
            if (PlayerData.instance.supportMgr != null)
            {
                // During the first-explore tutorial the friend is built from tutorial support data
                // rather than the player's chosen support.
                if (UITutorialMgr.CurTutorialSection == TutorialSection.FirstExplore)
                {                    
                    Support supportData = UITutorialMgr.CreateTutorialSupportFriendData();
                    firendData = new MainSupport();
                    firendData.pc = BuildFakePCData(supportData.cardID, supportData.cardLevel, 0);
                    firendData.nickname = supportData.nickname;
                    firendData.level = supportData.level;
                    firendData.pid = supportData.pid;
                    firendData.rank = supportData.rank;
                }
                else
                {
                    firendData = PlayerData.instance.supportMgr.currSupportData;
                }                
            }

            // Covers a missing support manager, no chosen support, or a support without a PC, by
            // building a level-1, force-0 friend from this fixed hero ID.
            if (firendData == null || firendData.pc == null)
            {
                firendData = CreateFakeFriendData(11000100);                
            }

            FriendChaHandler.Instance.RegistResource(firendData);
        }

        // Stage loading is started but not awaited here. isReady is polled later, so the
        // characters build while the stage loads.
        StartCoroutine(StageGenerater.instance.loadingScene(gDefines.StageName));
        
        PC[] rangerDataArray = null;
        if (defaultChaInfo == null)
        {

            defaultChaInfo = gDefines.DefaultCha;
            
            rangerDataArray = new PC[defaultChaInfo.Length];            
            for (int i = 0; i < rangerDataArray.Length; i++)
            {
                rangerDataArray[i] = BuildFakePCData(defaultChaInfo[i].cardUID, defaultChaInfo[i].level, defaultChaInfo[i].force);
                if (rangerDataArray[i] == null)
                {
                    Debug.LogWarning("rangerDataArray[a] == null " + defaultChaInfo[i].cardUID);
                }
            }  
        }
        else
        {
            rangerDataArray = new PC[defaultChaInfo.Length];
            for (int i = 0; i < defaultChaInfo.Length; i++)
            {
                // Slots with a cardUID of 0 or less stay null, and that null is still passed to
                // buildPCCha for the slot.
                if (defaultChaInfo[i].cardUID > 0)
                {
                    rangerDataArray[i] = PlayerData.instance.pcMgr.GetPC((uint)defaultChaInfo[i].cardUID);
                }
            }
        }
        // Clears the battle flag and the death count left by any earlier run.
        BattleClip.IsInBattle = false;
        PCControl.DeadTotalTimes = 0;

        CharacterBuilder[] chaBuilders = new CharacterBuilder[rangerDataArray.Length];

        // Every builder starts at once. The next loop then waits on each in turn, so the total
        // wait is about that of the slowest builder. The slot index i is passed so each character
        // knows its place.
        for (int i = 0; i < rangerDataArray.Length; i++)
        {
            chaBuilders[i] = new CharacterBuilder();
            StartCoroutine(chaBuilders[i].buildPCCha(defaultChaInfo[i].heroID, defaultChaInfo[i].isBoy, rangerDataArray[i], i));
        }
        for (int i = 0; i < chaBuilders.Length; i++)
        {
            while (chaBuilders[i].getPCCha == null)
            {
                yield return 0;
            }
        }

        EldaTor.MainBaseBehaviour.procMgr.SetLoadingBarValue(0.3f);

        // Sorting happens only after every builder has produced its character.
        SceneChaMgr.SortPCList();

                
        // In test runs the stage is not awaited.
        if (GameTestSetting.Instance == null)
        {
            while (!StageGenerater.instance.isReady)
            {
                yield return 0;
            }
        }

        EldaTor.MainBaseBehaviour.procMgr.SetLoadingBarValue(0.4f);
        
        GameObject areaRootObj = GameObject.FindGameObjectWithTag("RootArea");
        if( null == areaRootObj )
        {
            Debug.LogError("areaRootObj = null");
        }

        Transform areaRoot = areaRootObj.transform;        
        if (areaRoot.childCount <= 0)
        {
            Debug.LogError("areaRoot.childCount <= 0");
        }
        
        Transform areaTrans = null;
        // Each child goes to the slot given by the number in its name minus one. For example, a
        // child whose name gives 3 lands at index 2. Names must map one-to-one onto 1..childCount:
        // a higher number throws out of range, and a repeated number overwrites an earlier child.
        MapData.Areas = new Transform[areaRoot.childCount];
        for (int i = 0; i < areaRoot.childCount; i++)
        {
            areaTrans = areaRoot.GetChild(i);
            MapData.Areas[MapData.GetAreaNum(areaTrans.name) - 1] = areaTrans;
        }

        // Needs MapData.Areas filled, because it positions the camera and party from the current
        // area.
        StateControl.Instance.InitializeStartingArea();
        
        if (!bIsViewSceneMode)
        {
            GameEventMgr.Instance.LoadAllEvents(StateControl.curAreaIndex, MapData.Areas);

            // LoadAllEvents only begins the work, and the finished flag is polled each frame.
            while (!GameEventMgr.Instance.AllEventsLoadFinished)
            {
                yield return 0;
            }

            EldaTor.MainBaseBehaviour.procMgr.SetLoadingBarValue(0.5f);

            // Resources are registered first and then loaded together, and the coroutine waits for
            // LoadRegistedResource to complete. The loader's resources are disposed in between.
            GameEventMgr.Instance.RegisterAllEventResource();
            EventLoader.Instance.disposeResource();
            yield return StartCoroutine(GameEventMgr.Instance.LoadRegistedResource());

            //if the first event is not music , play the default game bgm
            bool needDefaultBGM = true;
            // Only the first clip of event processor 0 is checked. A missing processor, a missing
            // clip manager or an empty clip list all keep the default music.
            GameEventProcessor eventProcessor = GameEventMgr.Instance.GetEventProcessor(0);
            if (eventProcessor != null)
            {
                GameEventClipMgr clipMgr = eventProcessor.ClipMgr;
                if (clipMgr != null &&
                    clipMgr.clipsList.Count > 0 &&
                    clipMgr.clipsList[0] is MusicClip )
                {
                    needDefaultBGM = false;
                }
                
            }

            if (needDefaultBGM)
            {
                GameAudioMgr.Instance.PlayStageDefaultMusic();
            }

            //ui of PC icon update
            UIFacade.InGameUI.UpdateHeadIconContent();
            UIFacade.InGameUI.SetDamageInfoUIPCHeadIcon();
            UIFacade.InGameUI.SetFriendIcon(FriendChaHandler.Instance.IconName);
        }

        // Runs in every mode, including view-scene mode.
        UIFacade.InGameUI.HideAllUI();

        for (int i = 0; i < SceneChaMgr.PcNum; i++)
        {
            SceneChaMgr.GetPC(i).SetAtkEffect();
        }

        // Prepares both the current area and the next one. AlreadyInNextArea keeps this one-area
        // lookahead by preparing curAreaIndex + 1 after each advance.
        GameEventMgr.Instance.PrepareEventResource(StateControl.curAreaIndex);
        GameEventMgr.Instance.PrepareEventResource(StateControl.curAreaIndex + 1);

        StateControl.Instance.AreaStart();
        UIAudio.Instance.ReleaseMusic();

        EldaTor.MainBaseBehaviour.procMgr.SetLoadingBarValue(0.95f);
        // WaitForSeconds follows the current time scale, and normal time scale is set only after
        // the pause.
        yield return new WaitForSeconds(0.5f);
        GameFacade.Instance.SetNormalGameTimeScale();

        if (gDefines.EnableSpeedUp)
        {
            GameFacade.Instance.EnableSpeedUp(gDefines.IsUsingSpeedUp);
        }

        // Destroying this object triggers OnDestroy, which clears Instance once loading is done.
        GameObject.Destroy(gameObject);

    }

    /// <summary>
    /// Looks up the hero row by heroID and its model row by the hero's modelID. It copies the three
    /// passive and three active skill IDs, and sets a skill's level to 1 only when its ID is above
    /// 0. A missing row is logged as an error.
    /// </summary>
    public static PC BuildFakePCData(int heroID, int level, int force)
    {
        PC chaData = new PC();

        chaData.ID = heroID;

        GoodGuyRow heroData = TableManager.GetItem<GoodGuyTable, GoodGuyRow>((uint)heroID);
        if (heroData == null)
        {
            Debug.LogError("heroData = null " + heroID);
        }

        chaData.chaData = heroData;

        ModelRow modelData = TableManager.GetItem<ModelTable, ModelRow>((uint)heroData.modelID);
        if (modelData == null)
        {
            Debug.LogError("modelData = null " + heroData.modelID);

        }

        chaData.modelData = modelData;


        chaData.SetPassiveSkill(0, heroData.passiveSkill1ID);
        if (heroData.passiveSkill1ID > 0)
        {
            chaData.SetPassiveSkillLevel(0, 1);
        }
        chaData.SetPassiveSkill(1, heroData.passiveSkill2ID);
        if (heroData.passiveSkill2ID > 0)
        {
            chaData.SetPassiveSkillLevel(1, 1);
        }
        chaData.SetPassiveSkill(2, heroData.passiveSkill3ID);
        if (heroData.passiveSkill3ID > 0)
        {
            chaData.SetPassiveSkillLevel(2, 1);
        }
        chaData.SetActiveSkill(0, heroData.activeSkill1ID);
        if (heroData.activeSkill1ID > 0)
        {
            chaData.SetActiveSkillLevel(0, 1);
        }
        chaData.SetActiveSkill(1, heroData.activeSkill2ID);
        if (heroData.activeSkill2ID > 0)
        {
            chaData.SetActiveSkillLevel(1, 1);
        }
        chaData.SetActiveSkill(2, heroData.activeSkill3ID);
        if (heroData.activeSkill3ID > 0)
        {
            chaData.SetActiveSkillLevel(2, 1);
        }

        chaData.level = level;
        chaData.force = force;

        // Called after the active skills are set, so the reload time is computed from the final
        // skill list.
        chaData.UpdateActiveSkillReloadTimel();

        return chaData;
    }

    /// <summary>
    /// Only pc is filled. Nickname, level, pid and rank keep their defaults.
    /// </summary>
    MainSupport CreateFakeFriendData(int heroID)
    {
        MainSupport friendChaData = new MainSupport();
        friendChaData.pc = BuildFakePCData(heroID, 1, 0);

        return friendChaData;
        
    }

}
