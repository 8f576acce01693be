/*
 * A sort-and-filter popup window for hero lists, built on WndBase and driven by NGUI events.
 * V_Create resolves every control by hierarchy path, so it must run before any event arrives. Each
 * click writes a job, star, property, lock or revolution filter, or a sort order, into public
 * fields. Confirm then asks the current proc to rebuild its list from them, and Reset puts fields,
 * toggles and checkmarks back to their defaults. Sort choices are also mirrored as text on the
 * UISortBtn window of the current proc.
 */
using UnityEngine;
using EldaTor;

/// <summary>
/// All filter and sort state lives in this window's public fields, and the getters near the end
/// expose them.
/// </summary>
public class UISortMenu : WndBase
{
    /// <summary>
    /// Only sets fields declared on WndBase; no UI objects exist yet, so every child lookup waits
    /// for V_Create.
    /// </summary>
    public UISortMenu(ProcBase proc)
        : base(proc)
    {
        _prefabName = "UITrain_Sort_two";
        _pixelPerfect = false;
    }

    protected override void V_Create()
    {
        // Each path is looked up under _panelTransform, so renaming a prefab node means editing
        // its path here. Transform.Find gives null for a missing child, and the following
        // .gameObject or GetComponent call then throws.
        _bgObj = _panelTransform.Find("BGSprite_black").gameObject;

        _confirmBtn = _panelTransform.Find("Btn_check").gameObject;
        _resetBtn = _panelTransform.Find("Btn_reset").gameObject;

        // 職業
        _jobSiftBtn_tank = _panelTransform.Find("Filter/Sort_job/Toggle_job1").gameObject;
        _jobSiftBtn_meelee = _panelTransform.Find("Filter/Sort_job/Toggle_job2").gameObject;
        _jobSiftBtn_range = _panelTransform.Find("Filter/Sort_job/Toggle_job3").gameObject;
        _jobSiftBtn_healer = _panelTransform.Find("Filter/Sort_job/Toggle_job4").gameObject;
        _jobSiftBtn_oblation = _panelTransform.Find("Filter/Sort_job/Toggle_job5").gameObject;
        // The "none" entries are kept as UIToggle rather than GameObject because resetToggles sets
        // their value. The event handler compares against their gameObject instead.
        _jobSiftBtn_none = _panelTransform.Find("Filter/Sort_job/Toggle_job_none").GetComponent<UIToggle>();

        // 星數
        _starSiftBtn_1 = _panelTransform.Find("Filter/Sort_star/Toggle_star1").gameObject;
        _starSiftBtn_2 = _panelTransform.Find("Filter/Sort_star/Toggle_star2").gameObject;
        _starSiftBtn_3 = _panelTransform.Find("Filter/Sort_star/Toggle_star3").gameObject;
        _starSiftBtn_4 = _panelTransform.Find("Filter/Sort_star/Toggle_star4").gameObject;
        _starSiftBtn_5 = _panelTransform.Find("Filter/Sort_star/Toggle_star5").gameObject;
        _starSiftBtn_none = _panelTransform.Find("Filter/Sort_star/Toggle_star_none").GetComponent<UIToggle>();

        // 屬性
        _propSiftBtn_sun = _panelTransform.Find("Filter/Sort_profession/Toggle_profession1").gameObject;
        _propSiftBtn_star = _panelTransform.Find("Filter/Sort_profession/Toggle_profession2").gameObject;
        _propSiftBtn_moon = _panelTransform.Find("Filter/Sort_profession/Toggle_profession3").gameObject;
        _propSiftBtn_blank = _panelTransform.Find("Filter/Sort_profession/Toggle_profession4").gameObject;
        _propSiftBtn_none = _panelTransform.Find("Filter/Sort_profession/Toggle_profession_none").GetComponent<UIToggle>();

        // Each of these eight sort buttons must have a child named "Checkmark", which
        // CheckmarkVisible looks up on every call.
        _starSortBtn = _panelTransform.Find("Sequence/Grid/Btn1_Star").gameObject;
        _levelSortBtn = _panelTransform.Find("Sequence/Grid/Btn3_Level").gameObject;
        _hpSortBtn = _panelTransform.Find("Sequence/Grid/Btn4_Hp").gameObject;
        _atkSortBtn = _panelTransform.Find("Sequence/Grid/Btn5_Atk").gameObject;
        _defSortBtn = _panelTransform.Find("Sequence/Grid/Btn6_Def").gameObject;
        _regSortBtn = _panelTransform.Find("Sequence/Grid/Btn7_Rev").gameObject;
        _critSortBtn = _panelTransform.Find("Sequence/Grid/Btn8_Cri").gameObject;
        _upgradeCountSort = _panelTransform.Find("Sequence/Grid/Btn9_Update").gameObject;
        _cancelBtn = _panelTransform.Find("Btn_Cancel").gameObject;

        // Lock and wake are separate on/off switches. Their Checkmark sprites are kept so the
        // handler can show each switch's state by enabling or disabling the sprite.
        _lockSiftBtn = _panelTransform.Find("Filter/Sort_other/Btn_Lock").gameObject;
        _revolutionSiftBtn = _panelTransform.Find("Filter/Sort_other/Btn_Wake").gameObject;
        _lockFrame = _panelTransform.Find("Filter/Sort_other/Btn_Lock/Checkmark").GetComponent<UISprite>();
        _revolutionFrame = _panelTransform.Find("Filter/Sort_other/Btn_Wake/Checkmark").GetComponent<UISprite>();
    }

    protected override void V_postVisible(bool isVisible)
    {

    }
    
    /// <summary>
    /// Returns true when the event is consumed. Only onClick and onPress are inspected; any other
    /// event type returns false.
    /// </summary>
    protected override bool V_OnNguiWndEvent(aNguiEvent e)
    {
        // Stays false for Cancel and for clicks on objects this window does not own, so those
        // events are reported as not consumed.
        bool ret = false;
        if (e.eventType == NguiEventType.onClick)
        {
            // A click with no source object is reported as consumed without changing any state.
            if (e.fromGameObj == null)
            {
                return true;
            }

            // Cancel only hides the window. Fields changed by earlier clicks keep their new
            // values, because nothing here restores them.
            if (e.fromGameObj.Equals(_cancelBtn))
            {
                visible = false;
                return ret;
            }
            else if (e.fromGameObj.Equals(_confirmBtn))
            {
                // The list is rebuilt before the window is hidden, using whatever the fields hold
                // at this moment.
                updateList();
                
                visible = false;
            }
            else if (e.fromGameObj.Equals(_resetBtn))
            {
                // resetToggles clears the visuals and sortMode, but not the filter fields. That is
                // why each field is also reset below.
                resetToggles();

                jobSift = PCManager.JobSiftType.JOB_SIFT_NONE;
                starSift = PCManager.StarSiftType.STAR_SIFT_NONE;
                propertySift = PCManager.PropertySiftType.PROP_SIFT_NONE;
                sortMode = PCManager.ListOrderType.LIST_ORDER_TYPE_STAR_ADV;
                lockSift = PCManager.LockSiftType.LOCK_SIFT_DISABLE;
                revolutionSift = PCManager.RevolutionSiftType.REV_SIFT_DISABLE;

                // Clears the sort label shown on the current proc's UISortBtn window, which is
                // looked up by its window ID on each click.
                MainBaseBehaviour.procMgr.getCurProc().GetWndClass<UISortBtn>(DefWndNameID.UI_SORT_BTN).setSortBtnText("");
            }
            else if (e.fromGameObj.Equals(_starSortBtn))
            {
                // Every sort button follows the same three steps: set sortMode, copy a table
                // string to the UISortBtn label, and enable the checkmarks. CheckmarkVisible(true)
                // turns on all eight checkmark sprites, not just the clicked one.
                sortMode = PCManager.ListOrderType.LIST_ORDER_TYPE_STAR;
                MainBaseBehaviour.procMgr.getCurProc().GetWndClass<UISortBtn>(DefWndNameID.UI_SORT_BTN).setSortBtnText(TableManager.GetString(129u));
                CheckmarkVisible(true);
            }
            else if (e.fromGameObj.Equals(_levelSortBtn))
            {
                sortMode = PCManager.ListOrderType.LIST_ORDER_TYPE_LEVEL;
                MainBaseBehaviour.procMgr.getCurProc().GetWndClass<UISortBtn>(DefWndNameID.UI_SORT_BTN).setSortBtnText(TableManager.GetString(130u));
                CheckmarkVisible(true);
            }
            else if (e.fromGameObj.Equals(_hpSortBtn))
            {
                sortMode = PCManager.ListOrderType.LIST_ORDER_TYPE_HP;
                // From HP through crit, the string ids sent to UISortBtn (137–141) are not the
                // ones V_ProcessLabel puts on these buttons (108–112). Star, level and upgrade use
                // the same id in both places.
                MainBaseBehaviour.procMgr.getCurProc().GetWndClass<UISortBtn>(DefWndNameID.UI_SORT_BTN).setSortBtnText(TableManager.GetString(137u));
                CheckmarkVisible(true);
            }
            else if (e.fromGameObj.Equals(_atkSortBtn))
            {
                sortMode = PCManager.ListOrderType.LIST_ORDER_TYPE_ATK;
                MainBaseBehaviour.procMgr.getCurProc().GetWndClass<UISortBtn>(DefWndNameID.UI_SORT_BTN).setSortBtnText(TableManager.GetString(138u));
                CheckmarkVisible(true);
            }
            else if (e.fromGameObj.Equals(_defSortBtn))
            {
                sortMode = PCManager.ListOrderType.LIST_ORDER_TYPE_DEF;
                MainBaseBehaviour.procMgr.getCurProc().GetWndClass<UISortBtn>(DefWndNameID.UI_SORT_BTN).setSortBtnText(TableManager.GetString(139u));
                CheckmarkVisible(true);
            }
            else if (e.fromGameObj.Equals(_regSortBtn))
            {
                sortMode = PCManager.ListOrderType.LIST_ORDER_TYPE_REG;
                MainBaseBehaviour.procMgr.getCurProc().GetWndClass<UISortBtn>(DefWndNameID.UI_SORT_BTN).setSortBtnText(TableManager.GetString(140u));
                CheckmarkVisible(true);
            }
            else if (e.fromGameObj.Equals(_critSortBtn))
            {
                sortMode = PCManager.ListOrderType.LIST_ORDER_TYPE_CRIT;
                MainBaseBehaviour.procMgr.getCurProc().GetWndClass<UISortBtn>(DefWndNameID.UI_SORT_BTN).setSortBtnText(TableManager.GetString(141u));
                CheckmarkVisible(true);
            }
            else if (e.fromGameObj.Equals(_upgradeCountSort))
            {
                sortMode = PCManager.ListOrderType.LIST_ORDER_TYPE_UPGRADE;
                MainBaseBehaviour.procMgr.getCurProc().GetWndClass<UISortBtn>(DefWndNameID.UI_SORT_BTN).setSortBtnText(TableManager.GetString(204u));
                CheckmarkVisible(true);
            }
            else if (e.fromGameObj.Equals(_jobSiftBtn_tank))
            {
                // One job filter is held at a time, so a later job click replaces the earlier
                // value. These values take effect only when Confirm calls updateList.
                jobSift = PCManager.JobSiftType.JOB_SIFT_TANK;
            }
            else if (e.fromGameObj.Equals(_jobSiftBtn_meelee))
            {
                jobSift = PCManager.JobSiftType.JOB_SIFT_MEELEE;
            }
            else if (e.fromGameObj.Equals(_jobSiftBtn_range))
            {
                jobSift = PCManager.JobSiftType.JOB_SIFT_RANGE;
            }
            else if (e.fromGameObj.Equals(_jobSiftBtn_healer))
            {
                jobSift = PCManager.JobSiftType.JOB_SIFT_PRIEST;
            }
            else if (e.fromGameObj.Equals(_jobSiftBtn_oblation))
            {
                jobSift = PCManager.JobSiftType.JOB_SIFT_OBLATION;
            }
            else if (e.fromGameObj.Equals(_starSiftBtn_1))
            {
                // Star filters work like job filters: a single value, and the last click wins.
                starSift = PCManager.StarSiftType.STAR_SIFT_1;
            }
            else if (e.fromGameObj.Equals(_starSiftBtn_2))
            {
                starSift = PCManager.StarSiftType.STAR_SIFT_2;
            }
            else if (e.fromGameObj.Equals(_starSiftBtn_3))
            {
                starSift = PCManager.StarSiftType.STAR_SIFT_3;
            }
            else if (e.fromGameObj.Equals(_starSiftBtn_4))
            {
                starSift = PCManager.StarSiftType.STAR_SIFT_4;
            }
            else if (e.fromGameObj.Equals(_starSiftBtn_5))
            {
                starSift = PCManager.StarSiftType.STAR_SIFT_5;
            }
            else if (e.fromGameObj.Equals(_propSiftBtn_sun))
            {
                // Property filters work the same way, with one of four values or NONE.
                propertySift = PCManager.PropertySiftType.PROP_SIFT_SUN;
            }
            else if (e.fromGameObj.Equals(_propSiftBtn_star))
            {
                propertySift = PCManager.PropertySiftType.PROP_SIFT_STAR;
            }
            else if (e.fromGameObj.Equals(_propSiftBtn_moon))
            {
                propertySift = PCManager.PropertySiftType.PROP_SIFT_MOON;
            }
            else if (e.fromGameObj.Equals(_propSiftBtn_blank))
            {
                propertySift = PCManager.PropertySiftType.PROP_SIFT_BLANK;
            } 
            else if (e.fromGameObj.Equals(_lockSiftBtn))
            {
                // Flips between ENABLE and DISABLE, and any other value becomes ENABLE. For
                // example, DISABLE becomes ENABLE and the checkmark sprite is enabled, and a
                // second click turns both off again.
                lockSift = lockSift == PCManager.LockSiftType.LOCK_SIFT_ENABLE ? PCManager.LockSiftType.LOCK_SIFT_DISABLE : PCManager.LockSiftType.LOCK_SIFT_ENABLE;
                _lockFrame.enabled = lockSift == PCManager.LockSiftType.LOCK_SIFT_ENABLE;
            }
            else if (e.fromGameObj.Equals(_revolutionSiftBtn))
            {
                // Same toggle pattern as the lock filter, applied to the revolution filter and its
                // checkmark sprite.
                revolutionSift = revolutionSift == PCManager.RevolutionSiftType.REV_SIFT_ENABLE ? PCManager.RevolutionSiftType.REV_SIFT_DISABLE : PCManager.RevolutionSiftType.REV_SIFT_ENABLE;
                _revolutionFrame.enabled = revolutionSift == PCManager.RevolutionSiftType.REV_SIFT_ENABLE;
            }
            else if (e.fromGameObj.Equals(_jobSiftBtn_none.gameObject))
            {
                // The "none" toggles are stored as UIToggle, so the clicked object is compared
                // against their gameObject.
                jobSift = PCManager.JobSiftType.JOB_SIFT_NONE;
            }
            else if (e.fromGameObj.Equals(_starSiftBtn_none.gameObject))
            {
                starSift = PCManager.StarSiftType.STAR_SIFT_NONE;
            }
            else if (e.fromGameObj.Equals(_propSiftBtn_none.gameObject))
            {
                propertySift = PCManager.PropertySiftType.PROP_SIFT_NONE;
            }
            else
            {
                // Clicks on objects this window does not own fall through unconsumed, so other
                // handlers can still act on them.
                return ret;
            }

            // Reached by every matched click except Cancel, which returned earlier.
            ret = true;
        }
        else if (e.eventType == NguiEventType.onPress)
        {
            // Pressing the black background closes the window without applying anything, just like
            // Cancel. Unlike the onClick branch, fromGameObj is not null-checked here.
            if (e.fromGameObj.Equals(_bgObj))
            {
                visible = false;
                ret = true;
            }
        }
        return ret;
    }

    /// <summary>
    /// Fills button and title labels from the string table by child path. The trailing comments
    /// give the meaning of each displayed text.
    /// </summary>
    protected override void V_ProcessLabel()
    {
        SetUILabel("Sequence/Grid/Btn1_Star/Label", TableManager.GetString(129u));       // 依星數
        SetUILabel("Sequence/Grid/Btn2_Property/Label", TableManager.GetString(142u));   // 依屬性
        SetUILabel("Sequence/Grid/Btn3_Level/Label", TableManager.GetString(130u));      // 依等級
        SetUILabel("Sequence/Grid/Btn4_Hp/Label", TableManager.GetString(108u));         // 依HP
        SetUILabel("Sequence/Grid/Btn5_Atk/Label", TableManager.GetString(109u));        // 依ATK
        SetUILabel("Sequence/Grid/Btn6_Def/Label", TableManager.GetString(110u));        // 依DEF
        SetUILabel("Sequence/Grid/Btn7_Rev/Label", TableManager.GetString(111u));        // 依技速
        SetUILabel("Sequence/Grid/Btn8_Cri/Label", TableManager.GetString(112u));        // 依暴擊點
        SetUILabel("Sequence/Grid/Btn9_Update/Label", TableManager.GetString(204u));     // 交配次數

        SetUILabel("Filter/Label_FilterTitle2", TableManager.GetString(183u));           // 職業過濾器
        SetUILabel("Filter/Label_FilterTitle3", TableManager.GetString(184u));           // 星數過濾器
        SetUILabel("Filter/Label_FilterTitle4", TableManager.GetString(185u));           // 屬性過濾器
        SetUILabel("Filter/Label_FilterTitle5", TableManager.GetString(205u));           // 鎖定 / 解除
        SetUILabel("Filter/Sort_other/Btn_Lock/Label", TableManager.GetString(202u));    // 鎖定過濾
        SetUILabel("Filter/Sort_other/Btn_Wake/Label", TableManager.GetString(203u));    // 當週覺醒過濾
        SetUILabel("Filter/Btn_sequence/Label", TableManager.GetString(128u));           // 重置

        SetUILabel("Sequence/Btn_Filter/Label", TableManager.GetString(341u));           // 過濾
        SetUILabel("Sequence/Label_SortTitle", TableManager.GetString(186u));            // 序列
    }

    /// <summary>
    /// The branch is chosen by the process manager's current proc ID, but the object that gets
    /// called is this.proc, cast to the type matching that ID. With "as", a failed cast gives null
    /// and the following call throws. Any ID not listed does nothing.
    /// </summary>
    private void updateList()
    {
        eProcID curProcId = MainBaseBehaviour.procMgr.getCurProcID();
        switch(curProcId)
        {
            case eProcID.SellHero:
                {
                    ProcSellHero proc = this.proc as ProcSellHero;
                    // The sell screen clears its current selection before rebuilding, so heroes
                    // filtered out are not left selected.
                    proc.clearSelect();
                    proc.updateList();
                }
                break;
            case eProcID.EditTeam:
                {
                    ProcTeam proc = this.proc as ProcTeam;
                    proc.updateSort();
                }
                break;
            case eProcID.HeroListAll:
                {
                    ProcHeroListAll proc = this.proc as ProcHeroListAll;
                    proc.updateSort();
                }
                break;
            case eProcID.HeroListHalfByLevel:
            // Both half-list IDs share the ProcHeroListHalf type and its updateSort.
            case eProcID.HeroListHalfByUpgrade:
                {
                    ProcHeroListHalf proc = this.proc as ProcHeroListHalf;
                    proc.updateSort();
                }
                break;
        }
    }

    /// <summary>
    /// Resets only the visuals plus sortMode: the three "none" toggles are switched on, and the
    /// lock, wake and all sort checkmarks are hidden.
    /// </summary>
    private void resetToggles()
    {
        _jobSiftBtn_none.value = true;
        _starSiftBtn_none.value = true;
        _propSiftBtn_none.value = true;

        _lockFrame.enabled = false;
        _revolutionFrame.enabled = false;

        CheckmarkVisible(false);
        // This is the same default the field is initialised with, so a reset window sorts like a
        // new one.
        sortMode = PCManager.ListOrderType.LIST_ORDER_TYPE_STAR_ADV;
    }

    /// <summary>
    /// All eight sort checkmarks are always shown or hidden together. The Checkmark child is found
    /// again on every call rather than cached.
    /// </summary>
    public void CheckmarkVisible(bool isVis)
    {
        _starSortBtn.transform.Find("Checkmark").GetComponent<UISprite>().enabled = isVis;
        _levelSortBtn.transform.Find("Checkmark").GetComponent<UISprite>().enabled = isVis;
        _hpSortBtn.transform.Find("Checkmark").GetComponent<UISprite>().enabled = isVis;
        _atkSortBtn.transform.Find("Checkmark").GetComponent<UISprite>().enabled = isVis;
        _defSortBtn.transform.Find("Checkmark").GetComponent<UISprite>().enabled = isVis;
        _regSortBtn.transform.Find("Checkmark").GetComponent<UISprite>().enabled = isVis;
        _critSortBtn.transform.Find("Checkmark").GetComponent<UISprite>().enabled = isVis;
        _upgradeCountSort.transform.Find("Checkmark").GetComponent<UISprite>().enabled = isVis;
    }

    /// <summary>
    /// These getters return the live field values, which change on each click even before Confirm
    /// is pressed.
    /// </summary>
    public PCManager.JobSiftType getJobSift()
    {
        return jobSift;
    }

    public PCManager.StarSiftType getStarSift()
    {
        return starSift;
    }

    public PCManager.PropertySiftType getPropSift()
    {
        return propertySift;
    }

    public PCManager.LockSiftType getLockSift()
    {
        return lockSift;
    }

    public PCManager.RevolutionSiftType getRevolutionSift()
    {
        return revolutionSift;
    }

    public PCManager.ListOrderType getSortMode()
    {
        return sortMode;
    }

    /// <summary>
    /// The background object; a press on it closes the window.
    /// </summary>
    GameObject _bgObj;

    GameObject _confirmBtn;
    GameObject _resetBtn;

    // 職業
    GameObject _jobSiftBtn_tank;
    GameObject _jobSiftBtn_meelee;
    GameObject _jobSiftBtn_range;
    GameObject _jobSiftBtn_healer;
    GameObject _jobSiftBtn_oblation;
    /// <summary>
    /// The "none" toggle of each filter group is set to true by resetToggles.
    /// </summary>
    UIToggle _jobSiftBtn_none;

    // 星數
    GameObject _starSiftBtn_1;
    GameObject _starSiftBtn_2;
    GameObject _starSiftBtn_3;
    GameObject _starSiftBtn_4;
    GameObject _starSiftBtn_5;
    UIToggle _starSiftBtn_none;
    
    // 屬性
    GameObject _propSiftBtn_sun;
    GameObject _propSiftBtn_star;
    GameObject _propSiftBtn_moon;
    GameObject _propSiftBtn_blank;
    UIToggle _propSiftBtn_none;

    GameObject _starSortBtn;
    GameObject _levelSortBtn;
    GameObject _hpSortBtn;
    GameObject _atkSortBtn;
    GameObject _defSortBtn;
    GameObject _regSortBtn;
    GameObject _critSortBtn;
    /// <summary>
    /// This button's checkmark is switched along with the other seven sort buttons.
    /// </summary>
    GameObject _upgradeCountSort;   // 交配次數

    GameObject _cancelBtn;

    GameObject _lockSiftBtn;
    GameObject _revolutionSiftBtn;
    /// <summary>
    /// Enabled while the matching filter is ENABLE, and hidden by resetToggles.
    /// </summary>
    UISprite _lockFrame;
    UISprite _revolutionFrame;
    
    /// <summary>
    /// These fields are public, so other code can read or write them directly as well as through
    /// the getters. The five fields without an initializer start at their enum's zero value.
    /// </summary>
    public PCManager.JobSiftType jobSift;                  // 職業
    public PCManager.StarSiftType starSift;                // 星數
    public PCManager.PropertySiftType propertySift;        // 屬性
    /// <summary>
    /// Starts at STAR_ADV, the same value that both reset paths write back.
    /// </summary>
    public PCManager.ListOrderType sortMode = PCManager.ListOrderType.LIST_ORDER_TYPE_STAR_ADV;   // 序列
    public PCManager.LockSiftType lockSift;                // 鎖定
    public PCManager.RevolutionSiftType revolutionSift;    // 當週覺醒
}
