/*
 * Drives the hero detail screen for the hero picked by PlayerData.instance.passID. Creation
 * instantiates a model-setting prefab, then a coroutine on Main.Instance loads the hero model and
 * waits for icons before building and registering the windows. It may then replay a level-exp or
 * learn effect chosen by parList. When creation ends, it sets window visibility from PlayerData's
 * flowType and subscribes to server replies and IP updates, which refresh windows, hide the
 * waiting indicator and play effects through UIHeroInfo's shared effect fields. Static getDetail
 * builds skill description text from the skill tables.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mars;
using EldaTor;

public partial class ProcHeroInfo : ProcBase {

    /// <summary>
    /// Window instances stay null until Co_Proc_Create gets past its model and icon waits and
    /// creates them with AddWnd.
    /// </summary>
    private UIHeroInfo      _uiHeroInfo;
    private UISkillInfo     _uiSkillInfo;
    private UIHeroInfoBG    _uiHeroInfoBG;
    private UIUpgradeInfo   _uiUpgradeInfo;
    private UISkillLevelUp  _uiSkillLevelUp;
    private UIHeroInfoCollider  _uiHeroInfoCollider;
    private UIItemSource    _uiItemSource;
    private UIRevolutionInfo    _uiRevolutionInfo;
    private UIRevolutionInfoDetail  _uiRevolutionDetail;

    public int extractType;

    /// <summary>
    /// Filled from the children of uiChaModelLoaderObj; only the first handler is given the hero
    /// model.
    /// </summary>
    private UIChaModelHandler[] modelHandlers;

    private GameObject uiChaModelLoaderPrefab;
    /// <summary>
    /// The instance is marked DontDestroyOnLoad while loading, so it outlives scene changes and has
    /// to be destroyed explicitly in V_Proc_Destroy.
    /// </summary>
    private GameObject uiChaModelLoaderObj;

    public ProcHeroInfo() : base()
    {
    }

    protected override void V_Proc_Create()
    {
        // Loads the model-setting prefab from Resources and places the copy at the origin with no
        // rotation.
        uiChaModelLoaderPrefab = Resources.Load("gui_prefabs/UIHeroInfoModelSetting") as GameObject;
        uiChaModelLoaderObj = (GameObject)MonoBehaviour.Instantiate(uiChaModelLoaderPrefab, Vector3.zero, Quaternion.identity);

        // The slow loading runs as a coroutine on Main.Instance, and V_Proc_Destroy stops it there
        // through StopCoroutineAll.
        Main.Instance.StartCoroutine(Co_Proc_Create());    // 加速Loading
    }

    protected override void V_Create_End()
    {
        // Starts from the base layout: hero info and its background shown, and the skill,
        // level-up, item source and revolution detail windows hidden.
        _uiHeroInfo.visible = true;
        _uiHeroInfoBG.visible = true;
        _uiSkillInfo.visible = false;
        _uiSkillLevelUp.visible = false;
        _uiItemSource.visible = false;
        _uiRevolutionDetail.visible = false;
        // flowType decides which side panel is forced on: Upgrade shows only the upgrade panel,
        // Revolution only the revolution panel, and any other value shows neither.
        if (PlayerData.instance.flowType == PlayerData.FlowType.Upgrade)
        {
            _uiUpgradeInfo.forceVisible = true;
            _uiRevolutionInfo.forceVisible = false;
        }
        else if (PlayerData.instance.flowType == PlayerData.FlowType.Revolution)
        {
            _uiUpgradeInfo.forceVisible = false;
            _uiRevolutionInfo.forceVisible = true;
        }
        else
        {
            _uiUpgradeInfo.forceVisible = false;
            _uiRevolutionInfo.forceVisible = false;
        }

        // Each reply kind handled in V_onNetReplySubjectNotify reaches this proc through one of
        // these nine subjects.
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_CARD_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_ADD_CARD_SKILL_EXP_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPGRADE_CARD_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_INLAY_CARD_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_EXTRACT_SKILL_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_DATA_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_UPDATE_DATA_2_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_REVOLUTION_CARD_REPLY).observer);
        attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd.NC_LOCK_CARD_REPLY).observer);

        // Three IP events are registered, but localGameUpdater acts only on ON_UPDATE_IP and
        // ON_UPDATE_IP_TIME, so ON_UPDATE_IP_MAX reaches it and does nothing.
        PlayerData.instance.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_IP, localGameUpdater);
        PlayerData.instance.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_IP_MAX, localGameUpdater);
        PlayerData.instance.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_IP_TIME, localGameUpdater);
    }

    protected override void V_Proc_Destroy()
    {
        _uiHeroInfo = null;
        _uiSkillInfo = null;
        _uiHeroInfoBG = null;
        _uiUpgradeInfo = null;
        _uiSkillLevelUp = null;
        _uiHeroInfoCollider = null;
        _uiItemSource = null;

        // The loader instance was kept alive by DontDestroyOnLoad, so leaving this proc without
        // this Destroy call would leave it in the scene.
        if (uiChaModelLoaderObj != null)
        {
            MonoBehaviour.Destroy(uiChaModelLoaderObj);
            uiChaModelLoaderObj = null;
        }

        modelHandlers = null;

        // Stops the coroutines running on Main.Instance, so an unfinished Co_Proc_Create or model
        // reload does not build or refresh windows after teardown.
        Main.Instance.StopCoroutineAll();

        ObserverLinker_Destroy();

        // Mirrors the three registrations in V_Create_End, passing the same handler.
        PlayerData.instance.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_IP, localGameUpdater);
        PlayerData.instance.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_IP_MAX, localGameUpdater);
        PlayerData.instance.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_IP_TIME, localGameUpdater);
    }

    /// <summary>
    /// Routes server replies to window updates, and for most kinds also turns off the waiting
    /// indicator shown while the request was pending.
    /// </summary>
    protected override void V_onNetReplySubjectNotify(Subject suject, eSubjectKind notifyKind, ArrayList args)
    {
        Debug.Log(string.Format("ProcHeroInfo::V_onNetReplySubjectNotify {0}", notifyKind));
        switch (notifyKind)
        {
            case eSubjectKind.ON_UPDATE_CARD_REPLY:
                _uiHeroInfo.initInfo();
                MainBaseBehaviour.procMgr.showWaiting(false);
                break;
            case eSubjectKind.ON_UPDATE_MONEY_REPLY:
                _uiHeroInfo.initInfo();
                break;
            // The args hold the old level, old exp, amount added and skill id, in that order. Each
            // must be a boxed int, or the unboxing cast throws InvalidCastException.
            case eSubjectKind.ON_ADD_SKILL_EXP_REPLY:     // 增加技能經驗效果
                cleanEffectVariable();
                _uiHeroInfo.oldLevel = (int)args[0];
                _uiHeroInfo.oldExp = (int)args[1];
                _uiHeroInfo.addAmount = (int)args[2];
                _uiHeroInfo.skillID = (int)args[3];
                MainBaseBehaviour.procMgr.showWaiting(false);
                _uiHeroInfo.playAddSkillExpEffect();
                // The flow is reset to None once the effect starts, so a later V_Create_End forces
                // neither side panel on.
                PlayerData.instance.flowType = PlayerData.FlowType.None;
                _uiHeroInfo.initInfo();
                break;
            case eSubjectKind.ON_UPGRADE_RESULT_REPLY:       // 強化效果
                cleanEffectVariable();
                // The card id arrives boxed as uint, so it is unboxed to uint first and then
                // converted; unboxing it straight to int would throw.
                PlayerData.instance.passID = (int)(uint)args[0];
                _uiHeroInfo.playUpgradeEffect();
                PlayerData.instance.flowType = PlayerData.FlowType.None;
                _uiHeroInfo.initInfo();
                MainBaseBehaviour.procMgr.showWaiting(false);
                break;
            case eSubjectKind.ON_INLAY_RESULT_REPLY:        //附靈效果
                cleanEffectVariable();
                // Here the info is refreshed before the effect inputs are set, whereas the upgrade
                // case refreshes after starting its effect.
                _uiHeroInfo.initInfo();
                PlayerData.instance.passID = (int)(uint)args[0];
                _uiHeroInfo.inlayType = (int)args[1];
                _uiHeroInfo.addAmount = (int)args[2];
                _uiHeroInfo.playInlayEffect();
                MainBaseBehaviour.procMgr.showWaiting(false);
                break;
            case eSubjectKind.ON_EXTRACT_SKILL_REPLY:
                MainBaseBehaviour.procMgr.showWaiting(false);
                // The message box's callback, afterInform, leaves this screen once the box is
                // dismissed.
                MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(158), afterInform);
                break;
            case eSubjectKind.ON_LEARN_SKILL_REPLY:
                break;
            case eSubjectKind.ON_REVOLUTION_CARD_REPLY:
                _uiSkillInfo.visible = false;
                _uiHeroInfo.initInfo();
                // args[0] must be a boxed int and args[1] a boxed bool for the revolution panel.
                _uiRevolutionInfo.initInfo((int)args[0], (bool)args[1]);
                MainBaseBehaviour.procMgr.showWaiting(false);
                _uiHeroInfo.playRevolutionEffect();
                break;
            case eSubjectKind.ON_LOCK_CARD_REPLY:
                _uiHeroInfo.refreshLock();
                MainBaseBehaviour.procMgr.showWaiting(false);
                break;
        }
    }

    /// <summary>
    /// Keeps the IP display in sync with PlayerData; other events fall through the switch
    /// untouched.
    /// </summary>
    private void localGameUpdater(eGameDataUpdate eventName, ArrayList args)
    {
        switch (eventName)
        {
            case eGameDataUpdate.ON_UPDATE_IP:
                _uiHeroInfo.updateIpShow();
                _uiHeroInfo.updateIpCount();
                break;
            case eGameDataUpdate.ON_UPDATE_IP_TIME:
                // The cooldown is copied from PlayerData first, so updateIpCount works with the
                // new time.
                _uiHeroInfo._ipTime = PlayerData.instance.ipCDTime;
                _uiHeroInfo.updateIpCount();
                break;
        }
    }

    /// <summary>
    /// Goes to the full hero list, then removes the HeroInfo entry from the Return proc's
    /// currProc2Parent map so the Return proc no longer links this screen.
    /// </summary>
    private void afterInform(ArrayList args)
    {
        MainBaseBehaviour.procMgr.switchToProc(eProcID.HeroListAll, null);
        ProcReturn proc = MainBaseBehaviour.procMgr.GetRegularProc(eProcID.Return) as ProcReturn;
        proc.currProc2Parent.Remove(eProcID.HeroInfo);
    }

    // 設定button是否可被按
    public void setBtnLock(GameObject btnObj, bool isLocked)
    {
        // Both branches set isEnabled, state and color together, then tint the child "Label" grey
        // or white. btnObj needs a UIButton and a direct child named "Label" with a UILabel, or
        // GetComponent or Find yields null and the chained call throws.
        if (isLocked)
        {
            UIButton button = btnObj.GetComponent<UIButton>();
            button.isEnabled = false;
            button.state = UIButtonColor.State.Disabled;
            button.UpdateColor(true);

            btnObj.transform.Find("Label").GetComponent<UILabel>().color = Color.grey;
        }
        else
        {
            UIButton button = btnObj.GetComponent<UIButton>();
            button.isEnabled = true;
            button.state = UIButtonColor.State.Normal;
            button.UpdateColor(true);

            btnObj.transform.Find("Label").GetComponent<UILabel>().color = Color.white;
        }
    }

    /// <summary>
    /// A skillID of zero or below marks an empty slot. For example, 0 clears the skill window's id
    /// and switches to the SkillItemLearn proc, while 15 opens the skill window for that skill.
    /// </summary>
    public void showSkillWnd(int skillID, bool skillType, int skillIndex)
    {
        if (skillID <= 0)
        {
            _uiSkillInfo._skillID = 0;
            MainBaseBehaviour.procMgr.switchToProc(eProcID.SkillItemLearn, null);
        }
        else
        {
            _uiSkillInfo.visible = true;
            _uiSkillInfo.RefreshSkillInfo(skillID, skillType, skillIndex);
        }
    }

    /// <summary>
    /// The level-up window replaces the skill info window, which is hidden once the level-up data
    /// is set.
    /// </summary>
    public void showSkillLevelUp(int skillID, bool skillType, int skillIndex)
    {
        _uiSkillLevelUp.visible = true;
        _uiSkillLevelUp.initInfo(skillID, skillType, skillIndex);
        _uiSkillInfo.visible = false;
    }

    /// <summary>
    /// Resets UIHeroInfo's shared effect inputs so values from one effect do not carry into the
    /// next. isActive_effect defaults to true rather than false.
    /// </summary>
    public void cleanEffectVariable()
    {
        _uiHeroInfo.oldLevel  = 0;
        _uiHeroInfo.oldExp    = 0;
        _uiHeroInfo.successType = 0;
        _uiHeroInfo.addAmount = 0;
        _uiHeroInfo.skillID = 0;
        _uiHeroInfo.inlayType = 0;
        _uiHeroInfo.skillIndex_effect = 0;
        _uiHeroInfo.isActive_effect = true;
    }

    /// <summary>
    /// parList[0] is the selector read by Co_Proc_Create (0 for this effect), and entries 1 to 4
    /// hold old level, old exp, success type and amount added as boxed ints.
    /// </summary>
    public void playAddLevelExpEffect()
    {
        cleanEffectVariable();
        _uiHeroInfo.oldLevel      = (int)parList[1];
        _uiHeroInfo.oldExp        = (int)parList[2];
        _uiHeroInfo.successType   = (int)parList[3];
        _uiHeroInfo.addAmount     = (int)parList[4];
        _uiHeroInfo.playAddLevelExpEffect();
        PlayerData.instance.flowType = PlayerData.FlowType.None;
        _uiHeroInfo.initInfo();
    }

    /// <summary>
    /// parList[1] is the skill id, parList[2] a bool for active or passive and parList[3] the slot
    /// index. The info is refreshed both before the inputs are set and after the effect starts.
    /// </summary>
    public void playLearnEffect()
    {
        cleanEffectVariable();
        _uiHeroInfo.initInfo();
        _uiHeroInfo.skillID = (int)parList[1];
        _uiHeroInfo.isActive_effect = (bool)parList[2];
        _uiHeroInfo.skillIndex_effect = (int)parList[3];
        _uiHeroInfo.playLearnEffect();
        PlayerData.instance.flowType = PlayerData.FlowType.None;
        _uiHeroInfo.initInfo();
    }

    /// <summary>
    /// Unlike the other effect helpers, this one does not refresh the hero info afterwards.
    /// </summary>
    public void playRemoveEffect()
    {
        cleanEffectVariable();
        _uiHeroInfo.playRemoveEffect();
        PlayerData.instance.flowType = PlayerData.FlowType.None;
    }

    // 計算附靈需花費水晶所需
    public int calculateInlayCost(int inlayCount)
    {
        // Looks up the inlay cost row for the next inlay and reads the column for the hero's star
        // count.
        float inlayCost = 0;
        PC pc = PlayerData.instance.pcMgr.GetPC((uint)PlayerData.instance.passID);
        // The table is keyed by the next inlay, not the current count; with 2 existing inlays, row
        // 3 is read.
        inlayCount++;

        if (pc == null)
        {
            Debug.LogWarning("pc == null " + PlayerData.instance.passID);
        }
        if (pc.chaData == null)
        {
            Debug.LogWarning("pc.chaData == null " + PlayerData.instance.passID);
        }
        InlayCostRow inlayData = TableManager.GetItem<InlayCostTable, InlayCostRow>((uint)inlayCount);
        if (inlayData == null)
        {
            Debug.LogWarning("inlayData == null " + inlayCount);
        }

        // Star counts 1 to 6 choose the column star1 to star6. Any other star count matches no
        // case, so the cost stays 0.
        switch (pc.chaData.starNumber)
        {
            case 1:
                inlayCost = TableManager.GetItem<InlayCostTable, InlayCostRow>((uint)inlayCount).star1;
                break;
            case 2:
                inlayCost = TableManager.GetItem<InlayCostTable, InlayCostRow>((uint)inlayCount).star2;
                break;
            case 3:
                inlayCost = TableManager.GetItem<InlayCostTable, InlayCostRow>((uint)inlayCount).star3;
                break;
            case 4:
                inlayCost = TableManager.GetItem<InlayCostTable, InlayCostRow>((uint)inlayCount).star4;
                break;
            case 5:
                inlayCost = TableManager.GetItem<InlayCostTable, InlayCostRow>((uint)inlayCount).star5;
                break;
            case 6:
                inlayCost = TableManager.GetItem<InlayCostTable, InlayCostRow>((uint)inlayCount).star6;
                break;
        }
        // The float is truncated toward zero, so a table value of 12.9 returns 12.
        return (int)inlayCost;
    }

    /// <summary>
    /// Waits the given number of seconds, then starts the model reload as a separate coroutine on
    /// Main.Instance.
    /// </summary>
    private IEnumerator ReloadModelAndWait(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        Main.Instance.StartCoroutine(ReloadModel());
    }

    /// <summary>
    /// Repeats the model and icon loading of Co_Proc_Create for the current passID, but ends by
    /// refreshing the hero info instead of building windows.
    /// </summary>
    private IEnumerator ReloadModel()
    {
        PC pc = PlayerData.instance.pcMgr.GetPC((uint)PlayerData.instance.passID);

        MonoBehaviour.DontDestroyOnLoad(uiChaModelLoaderObj);

        if (uiChaModelLoaderObj != null)
        {
            modelHandlers = uiChaModelLoaderObj.GetComponentsInChildren<UIChaModelHandler>();

            if (modelHandlers != null)
            {
                modelHandlers[0].LoadModel(pc.chaData.modelID, ModelAnim.idle);

                while (!modelHandlers[0].IsLoadingFinish)
                {
                    // Yielding 0 resumes on the next frame, so this polls the handler once per
                    // frame until its model finishes loading.
                    yield return 0;
                }
            }
            else
            {
                Debug.LogWarning("modelHandlers == null");
            }
        }
        else
        {
            Debug.LogWarning("uiChaModelLoaderObj == null");
        }

        // Hero info is refreshed only after IconLoader reports its icons ready.
        while (!IconLoader.Instance.IsLoadFinish)
        {
            yield return 0;
        }

        _uiHeroInfo.initInfo();
    }

    private IEnumerator Co_Proc_Create()
    {
        // When passID matches no PC, the proc switches to TrainMain and destroys itself before
        // creating any window.
        PC pc = PlayerData.instance.pcMgr.GetPC((uint)PlayerData.instance.passID);

        if ( pc == null )
        {
            MainBaseBehaviour.procMgr.switchToProc(eProcID.TrainMain, null);
            Proc_Destroy();
            yield break;
        }

        // Keeps the loader alive across scene loads while the model streams in.
        MonoBehaviour.DontDestroyOnLoad(uiChaModelLoaderObj);

        if (uiChaModelLoaderObj != null)
        {
            modelHandlers = uiChaModelLoaderObj.GetComponentsInChildren<UIChaModelHandler>();

            if (modelHandlers != null)
            {
                modelHandlers[0].LoadModel(pc.chaData.modelID, ModelAnim.idle);

                // Polls once per frame until the first handler reports the model loaded.
                while (!modelHandlers[0].IsLoadingFinish)
                {
                    yield return 0;
                }
            }
            else
            {
                Debug.LogWarning("modelHandlers == null");
            }
        }
        else
        {
            Debug.LogWarning("uiChaModelLoaderObj == null");
        }

        // Windows are built only after the icons finish, so their first refresh has icons to show.
        while (!IconLoader.Instance.IsLoadFinish)
        {
            yield return 0;
        }

        // AddWnd is enabled only between these two flag changes, and the windows are registered in
        // this order.
        bEnableAddWnd = true;

        _uiHeroInfo = new UIHeroInfo(this);                                  // 最後一層先create => stack先pop
        AddWnd(DefWndNameID.UI_HERO_INFO, _uiHeroInfo);

        _uiHeroInfoBG = new UIHeroInfoBG(this);
        AddWnd(DefWndNameID.UI_HERO_INFOBG, _uiHeroInfoBG);

        _uiSkillInfo = new UISkillInfo(this);
        AddWnd(DefWndNameID.UI_SKILL_INFO, _uiSkillInfo);

        _uiSkillLevelUp = new UISkillLevelUp(this);
        AddWnd(DefWndNameID.UI_SKILL_LEVEL_UP, _uiSkillLevelUp);

        _uiUpgradeInfo = new UIUpgradeInfo(this);
        AddWnd(DefWndNameID.UI_UPGRADE_INFO, _uiUpgradeInfo);

        _uiHeroInfoCollider = new UIHeroInfoCollider(this);
        AddWnd(DefWndNameID.UI_INFO_COLLIDER, _uiHeroInfoCollider);
        // Collider, item source and both revolution windows start hidden here; V_Create_End sets
        // the visibility of the rest.
        _uiHeroInfoCollider.visible = false;

        _uiItemSource = new UIItemSource(this);
        AddWnd(DefWndNameID.UI_ITEM_SOURCE, _uiItemSource);
        _uiItemSource.visible = false;

        _uiRevolutionInfo = new UIRevolutionInfo(this);
        AddWnd(DefWndNameID.UI_REVOLUTION, _uiRevolutionInfo);
        _uiRevolutionInfo.visible = false;

        _uiRevolutionDetail = new UIRevolutionInfoDetail(this);
        AddWnd(DefWndNameID.UI_REVOLUTION_DETAIL, _uiRevolutionDetail);
        _uiRevolutionDetail.visible = false;

        bEnableAddWnd = false;

        // parList[0] picks the effect to replay: 0 plays the level-exp effect and 1 the learn
        // effect. A null parList or any other value plays nothing.
        if (parList != null)
        {
            if ((int)parList[0] == 0)
            {
                playAddLevelExpEffect();
            }
            else if ((int)parList[0] == 1)
            {
                playLearnEffect();
            }
        }
    }

    /// <summary>
    /// Reads the skill id and level from the PC's active slot when skillType is true, or from its
    /// passive slot otherwise, then hands them to the table-based overload.
    /// </summary>
    public static string getDetail(PC pc, bool skillType, int skillIndex)
    {
        string strDetail = string.Empty;
        if (skillType)
        {
            strDetail = getDetail(skillType, (uint)pc.GetActiveSkillID(skillIndex), pc.GetActiveSkillInfo(skillIndex).Level);
        }
        else
        {
            strDetail = getDetail(skillType, (uint)pc.GetPassiveSkillID(skillIndex), pc.GetPassiveSkillInfo(skillIndex).Level);
        }
        return strDetail;
    }

    /// <summary>
    /// Builds a header from the skill kind, the table description, a separator of iLength dashes,
    /// then one line per nonzero stat. Level defaults to 10 and the separator to 50 characters.
    /// </summary>
    public static string getDetail(bool skillType, uint skillID, int skillLevel = 10, int iLength = 50)
    {
        string detail = string.Empty;

        if (skillType)
        {
            ActiveSkillInfo activeSkill = new ActiveSkillInfo(TableManager.GetItem<ActiveSkillTable, ActiveSkillRow>(skillID), skillLevel);
            if (activeSkill == null) return string.Empty;

            // TypeID 0 to 3 each pick their own header string; 4 and any unlisted value share the
            // default header.
            switch (activeSkill.TypeID)
            {
                case 0:// 主動攻擊技
                    detail = TableManager.GetString(978) + "\n\n";
                    break;
                case 1:// BUFF技
                    detail = TableManager.GetString(980) + "\n\n";
                    break;
                case 2:// delaybomb
                    detail = TableManager.GetString(981) + "\n\n";
                    break;
                case 3:// criticalResult
                    detail = TableManager.GetString(979) + "\n\n";
                    break;
                case 4:
                default:
                    detail = TableManager.GetString(977) + "\n\n";
                    break;
            }
            detail += TableManager.getASkillDescription((uint)activeSkill.ID);

            // 最基本的資訊做一個boundary
            detail += "\n" + new string('-', iLength) + "\n\n";

            // A plus sign is added only for positive values, since negatives already format with a
            // minus. A ReloadTime of -1.5 prints "-1.50" and 2 prints "+2.00".
            if (activeSkill.ReloadTime != 0)
            {
                detail += TableManager.GetString(957) + " ";
                if (activeSkill.ReloadTime > 0)
                    detail += "+";
                detail += activeSkill.ReloadTime.ToString("F2");
                detail += " " + TableManager.GetString(973) + "\n";
            }
            
            if (activeSkill.AddPower != 0)
            {
                detail += TableManager.GetString(958) + " ";
                if (activeSkill.AddPower > 0)
                    detail += "+";
                detail += (int)activeSkill.AddPower;
                detail += "\n";
            }
            if (activeSkill.BuffTimeSpan != 0)
            {
                detail += TableManager.GetString(959) + " ";
                if (activeSkill.BuffTimeSpan > 0)
                    detail += "+";
                detail += activeSkill.BuffTimeSpan.ToString("F2");
                detail += " " + TableManager.GetString(973) + "\n";
            }
            if (activeSkill.BuffDmgReducePCT != 0)
            {
                detail += TableManager.GetString(960) + " ";
                if (activeSkill.BuffDmgReducePCT > 0)
                    detail += "+";
                // Fractional percentages are scaled by 100, so 0.15 prints as "+15.0".
                detail += (activeSkill.BuffDmgReducePCT * 100).ToString("F1");
                detail += " " + TableManager.GetString(974) + "\n";
            }
            if (activeSkill.BuffAtk != 0)
            {
                detail += TableManager.GetString(961) + " ";
                if (activeSkill.BuffAtk > 0)
                    detail += "+";
                detail += (int)activeSkill.BuffAtk;
                detail += "\n";
            }
            if (activeSkill.BuffDef != 0)
            {
                detail += TableManager.GetString(962) + " ";
                if (activeSkill.BuffDef > 0)
                    detail += "+";
                detail += (int)activeSkill.BuffDef;
                detail += "\n";
            }
            // A multiplier of 1 means no change, and the line shows the difference in percent: 1.2
            // gives 120 - 100 = 20, printed "+20".
            if (activeSkill.BuffMovePCT != 1)
            {
                detail += TableManager.GetString(963) + " ";
                if (activeSkill.BuffMovePCT * 100 - 100 > 0)
                    detail += "+";
                detail += (activeSkill.BuffMovePCT * 100 - 100).ToString("F0");
                detail += " " + TableManager.GetString(974) + "\n";
            }
            if (activeSkill.BuffCrit != 0)
            {
                detail += TableManager.GetString(964) + " ";
                if (activeSkill.BuffCrit > 0)
                    detail += "+";
                detail += (activeSkill.BuffCrit * 100).ToString("F1");
                detail += " " + TableManager.GetString(974) + "\n";
            }
            if (activeSkill.BuffCritDmg != 0)
            {
                detail += TableManager.GetString(965) + " ";
                if (activeSkill.BuffCritDmg > 0)
                    detail += "+";
                detail += (int)activeSkill.BuffCritDmg;
                detail += "\n";
            }
            if (activeSkill.BuffAtkSpdPCT != 1)
            {
                detail += TableManager.GetString(966) + " ";
                // The value shown is 100 / BuffAtkSpdPCT - 1 with an "x" prefix when positive; for
                // example 50 gives 100 / 50 - 1 = 1, printed "x1.0".
                if (100 / activeSkill.BuffAtkSpdPCT - 1 > 0)
                    detail += "x";
                detail += (100 / activeSkill.BuffAtkSpdPCT - 1).ToString("F1");
                detail += " " + TableManager.GetString(974) + "\n";
            }
            if (activeSkill.BuffAtkRangePCT != 1)
            {
                detail += TableManager.GetString(967) + " ";
                // The range multiplier is printed as is with an "x" prefix, so 1.25 shows "x1.25".
                if (activeSkill.BuffAtkRangePCT > 0)
                    detail += "x";
                detail += (activeSkill.BuffAtkRangePCT).ToString("F2");
                detail += " " + TableManager.GetString(976) + "\n";
            }
            if (activeSkill.BuffHpRcv != 0)
            {
                detail += TableManager.GetString(968) + " ";
                if (activeSkill.BuffHpRcv > 0)
                    detail += "+";
                detail += (int)activeSkill.BuffHpRcv;
                detail += "\n";
            }
            if (activeSkill.BuffStealHPPCT != 0)
            {
                detail += TableManager.GetString(969) + " ";
                if (activeSkill.BuffStealHPPCT > 0)
                    detail += "+";
                detail += (activeSkill.BuffStealHPPCT * 100).ToString("F1");
                detail += " " + TableManager.GetString(974) + "\n";
            }
        }
        else
        {
            // A passive skill gets one fixed header, its description and the same dash separator
            // before its stat lines.
            PassiveSkillInfo passiveSkill = new PassiveSkillInfo(TableManager.GetItem<PassiveSkillTable, PassiveSkillRow>(skillID), skillLevel);
            if (passiveSkill == null) return string.Empty;
            PassiveSkillRow pSkill = passiveSkill.SkillData;

            detail = TableManager.GetString(982) + "\n\n";
            detail += TableManager.getPSkillDescription((uint)passiveSkill.ID);

            // 最基本的資訊做一個boundary
            detail += "\n" + new string('-', iLength) + "\n\n";

            if (passiveSkill.AddMaxHp != 0)
            {
                detail += TableManager.GetString(970) + " ";
                if (passiveSkill.AddMaxHp > 0)
                    detail += "+";
                detail += passiveSkill.AddMaxHp;
                detail += "\n";
            }

            if (passiveSkill.AddAtk != 0)
            {
                detail += TableManager.GetString(961) + " ";
                if (passiveSkill.AddAtk > 0)
                    detail += "+";
                detail += passiveSkill.AddAtk;
                detail += "\n";
            }

            if (passiveSkill.AddDef != 0)
            {
                detail += TableManager.GetString(962) + " ";
                if (passiveSkill.AddDef > 0)
                    detail += "+";
                detail += passiveSkill.AddDef;
                detail += "\n";
            }

            if (passiveSkill.AddAtkTimeInterval != 0)
            {
                detail += TableManager.GetString(971) + " ";
                if (passiveSkill.AddAtkTimeInterval > 0)
                    detail += "+";
                detail += passiveSkill.AddAtkTimeInterval.ToString("F2");
                detail += " " + TableManager.GetString(973) + "\n";
            }

            if (passiveSkill.AddMov != 0)
            {
                detail += TableManager.GetString(963) + " ";
                if (passiveSkill.AddMov > 0)
                    detail += "+";
                detail += (int)passiveSkill.AddMov;
                detail += " " + TableManager.GetString(975) + "\n";
            }

            if (passiveSkill.AddCrit != 0)
            {
                detail += TableManager.GetString(964) + " ";
                if (passiveSkill.AddCrit > 0)
                    detail += "+";
                detail += (passiveSkill.AddCrit * 100).ToString("F1");
                detail += " " + TableManager.GetString(974) + "\n";
            }

            if (passiveSkill.AddCritD != 0)
            {
                detail += TableManager.GetString(965) + " ";
                if (passiveSkill.AddCritD > 0)
                    detail += "+";
                detail += (int)passiveSkill.AddCritD;
                detail += "\n";
            }

            if (passiveSkill.AddReg != 0)
            {
                detail += TableManager.GetString(968) + " ";
                if (passiveSkill.AddReg > 0)
                    detail += "+";
                detail += (int)passiveSkill.AddReg;
                detail += "\n";
            }

            // The line appears when either the row's atkRangeUp or the computed AtkRange is
            // nonzero. The value is scaled by 100 and truncated, so 0.125 prints 12.
            if (pSkill.atkRangeUp != 0 || passiveSkill.AtkRange != 0)
            {
                detail += TableManager.GetString(967) + " ";
                if (passiveSkill.AtkRange > 0)
                    detail += "+";
                detail += (int)(passiveSkill.AtkRange * 100);
                detail += " " + TableManager.GetString(975) + "\n";
            }

            if (passiveSkill.AddStealHPPCT != 0)
            {
                detail += TableManager.GetString(969) + " ";
                if (passiveSkill.AddStealHPPCT > 0)
                    detail += "+";
                detail += (passiveSkill.AddStealHPPCT * 100).ToString("F1");
                detail += " " + TableManager.GetString(974) + "\n";
            }

            if (passiveSkill.CoolDownTime != 0)
            {
                detail += TableManager.GetString(972) + " ";
                // The sign is inverted for display: a CoolDownTime of -2 prints "+2.0" and 3
                // prints "-3.0".
                if (passiveSkill.CoolDownTime < 0)
                    detail += "+";
                detail += (passiveSkill.CoolDownTime * -1).ToString("F1");
                detail += " " + TableManager.GetString(973) + "\n";
            }

            if (passiveSkill.TriggerActiveSkillID != 0)
            {
                // A linked active skill follows an '=' separator half as long as the dash one; 50
                // >> 1 gives 25 characters.
                detail += "\n" + new string('=', iLength >> 1) + "\n\n";
                detail += getTriggerDetail(passiveSkill.TriggerActiveSkillID, passiveSkill.Level, iLength);
            }
        }
        return detail;
    }

}
