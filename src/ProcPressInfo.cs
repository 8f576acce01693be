/*
 * Shows a detail popup for one hero (PC): its stats, attribute, class, upgrade count, lock state
 * and three active and three passive skill slots. A second popup shows the description of one
 * skill. V_Proc_Create builds both windows and V_Create_End hides them. A caller then fills and
 * shows the main window with initInfo. Clicking a filled skill slot sends the PC, skill kind and
 * slot index back through the owning proc into the skill window. Either window closes from its
 * close button or when the surrounding background is pressed.
 */
using System.Collections;

using UnityEngine;
using EldaTor;
using Mars;

public class ProcPressInfo : ProcBase
{
    /// <summary>
    /// Main hero window; set in V_Proc_Create and cleared in V_Proc_Destroy, so initInfo and
    /// V_postVisible need it to exist.
    /// </summary>
    private UIPressInfo _uiPressInfo = null;
    /// <summary>
    /// Skill detail window, reached only through showSkillInfo; it has the same lifetime as the
    /// main window.
    /// </summary>
    private UIPressInfo_SkillInfo _uiPressInfo_SkillInfo = null;

    public ProcPressInfo()
    {
        
    }

    /// <summary>
    /// bEnableAddWnd is set to true only around the two AddWnd calls and reset to false at the end,
    /// so both registrations must stay inside this pair.
    /// </summary>
    protected override void V_Proc_Create()
    {
        bEnableAddWnd = true;

        _uiPressInfo = new UIPressInfo(this);
        AddWnd(DefWndNameID.UI_PRESS_INFO, _uiPressInfo);

        _uiPressInfo_SkillInfo = new UIPressInfo_SkillInfo(this);
        AddWnd(DefWndNameID.UI_PRESS_INFO_SKILL, _uiPressInfo_SkillInfo);

        bEnableAddWnd = false;
    }

    /// <summary>
    /// Both windows start hidden; nothing appears until initInfo or showSkillInfo sets them
    /// visible.
    /// </summary>
    protected override void V_Create_End()
    {
        _uiPressInfo.visible = false;
        _uiPressInfo_SkillInfo.visible = false;
    }

    /// <summary>
    /// After this runs, initInfo, showSkillInfo and V_postVisible would dereference null fields, so
    /// none of them may be called on a destroyed proc.
    /// </summary>
    protected override void V_Proc_Destroy()
    {
        _uiPressInfo = null;
        _uiPressInfo_SkillInfo = null;
    }

    /// <summary>
    /// Proc visibility is passed on to the main window only, and only once its panel object exists.
    /// The skill window is not changed here.
    /// </summary>
    protected override void V_postVisible(bool bVisible)
    {
        if (_uiPressInfo.GetPanelGameObj() != null)
        {
            _uiPressInfo.visible = bVisible;
        }
    }

    protected override void V_onNetReplySubjectNotify(Subject suject, eSubjectKind notifyKind, ArrayList args)
    {
        
    }

    /// <summary>
    /// The window is filled before it is made visible, so it never shows stale data from a previous
    /// PC.
    /// </summary>
    public void initInfo(PC pc)
    {
        _uiPressInfo.initInfo(pc);
        _uiPressInfo.visible = true;
    }

    /// <summary>
    /// skillType true selects the active skill list and false the passive one; skillIndex is the
    /// slot from 0 to 2, as passed by the main window's click handler.
    /// </summary>
    public void showSkillInfo(PC pc, bool skillType, int skillIndex)
    {
        _uiPressInfo_SkillInfo.ShowSkillInfo(pc, skillType, skillIndex);
    }

    #region WndProc

    #region UIPressInfo

    /// <summary>
    /// Main hero panel. V_Create caches every widget by its path in the prefab. initInfo writes one
    /// PC into those widgets, and the click handler opens the skill window for filled slots.
    /// </summary>
    private sealed class UIPressInfo : WndBase
    {
        private GameObject _bgObj;
        private GameObject _cancelBtn;
        private HeroListItem _cardItem;
        private UILabel _heroName;
        private UILabel _maxLvLabel;
        private UISprite _upgradeNumSprite1;
        private UISprite _upgradeNumSprite2;
        /// <summary>
        /// One sprite per upgrade step; initInfo colours the first upgradeCount entries and resets
        /// the rest to white.
        /// </summary>
        private UISprite[] _fuelSprite = new UISprite[10];
        private UILabel _totalHP;
        private UILabel _totalAtk;
        private UILabel _totalDef;
        private UILabel _totalRecover;        
        private UILabel _totalCrit;
        private GameObject[] _activeSkillObj = new GameObject[3];
        private GameObject[] _activeBgObj = new GameObject[3];
        private UITexture[] _activeSkillIcon = new UITexture[3];        
        private UIHorizontalCenterGrid[] _activeStarGrid = new UIHorizontalCenterGrid[3];
        /// <summary>
        /// Six colour sprites per active slot, indexed [slot, star]; all six are tinted by the
        /// skill's typeID.
        /// </summary>
        private UISprite[,] _activeColorSprite = new UISprite[3, 6];
        /// <summary>
        /// Skill ID per active slot; 0 marks an empty slot, and the click handler opens details
        /// only when the value is above 0.
        /// </summary>
        private int[] actSkillID = new int[3];
        /// <summary>
        /// Exists only under the third active slot (SkillIcon_03).
        /// </summary>
        private UISprite _activeNoSkill;
        private UILabel[] _activeSkillLvLabel = new UILabel[3];
        private UILabel[] _activeEmptyLabel = new UILabel[3];
        private UISprite[] _activeLockSprite = new UISprite[3];
        private GameObject[] _passiveSkillObj = new GameObject[3];
        private GameObject[] _passiveBgObj = new GameObject[3];
        private UITexture[] _passiveSkillIcon = new UITexture[3];
        private UIHorizontalCenterGrid[] _passiveStarGrid = new UIHorizontalCenterGrid[3];
        private UISprite[,] _passiveColorSprite = new UISprite[3, 6];
        /// <summary>
        /// Passive counterpart of actSkillID, with the same 0-means-empty rule.
        /// </summary>
        private int[] passSkillID = new int[3];
        private UILabel[] _passiveSkillLvLabel = new UILabel[3];
        private UILabel[] _passiveEmptyLabel = new UILabel[3];
        private UISprite[] _passiveLockSprite = new UISprite[3];
        private UISprite _propertySprite;
        private UISprite _jobSprite;
        private UILabel _propertyLabel;
        private UILabel _jobLabel;
        private GameObject _propertyTitle;
        private GameObject _lockOnObj;

        /// <summary>
        /// PC last passed to initInfo; a skill click sends it to the skill window.
        /// </summary>
        private PC _pc = null;

        private ProcPressInfo _procPressInfo = null;

        public UIPressInfo(ProcBase proc)
            : base(proc)
        {
            // The downcast throws InvalidCastException if the window is built with any proc other
            // than ProcPressInfo.
            _procPressInfo = (ProcPressInfo)proc;
            _prefabName = "UIHeroViewInfoPress";

            _pixelPerfect = false;
        }

        /// <summary>
        /// Every path must match the prefab: Transform.Find returns null for a missing child, and
        /// the following .gameObject or GetComponent would then throw. Indexed names are built from
        /// i + 1, so loop index 0 maps to SkillIcon_01, Sprite_Evo_1 and Sprite_color_1.
        /// </summary>
        protected override void V_Create()
        {
            _bgObj = _panelTransform.Find("BGSprite").gameObject;
            _cancelBtn = _panelTransform.Find("Main/Button_Cancel").gameObject;
            _cardItem = _panelTransform.Find("Main/Item_HeroView").GetComponent<HeroListItem>();
            _heroName = _panelTransform.Find("Main/Label_title").GetComponent<UILabel>();
            _maxLvLabel = _panelTransform.Find("Main/ability/Label_Lv").GetComponent<UILabel>();

            _totalHP = _panelTransform.Find("Main/ability/item_1/Label").GetComponent<UILabel>();
            _totalAtk = _panelTransform.Find("Main/ability/item_2/Label").GetComponent<UILabel>();
            _totalDef = _panelTransform.Find("Main/ability/item_3/Label").GetComponent<UILabel>();
            _totalRecover = _panelTransform.Find("Main/ability/item_4/Label").GetComponent<UILabel>();
            _totalCrit = _panelTransform.Find("Main/ability/item_5/Label").GetComponent<UILabel>();

            _propertySprite = _panelTransform.Find("Main/Info/property/Sprite").GetComponent<UISprite>();
            _jobSprite = _panelTransform.Find("Main/Info/job/Sprite").GetComponent<UISprite>();
            _propertyLabel = _panelTransform.Find("Main/Info/property/Label_desc").GetComponent<UILabel>();
            _jobLabel = _panelTransform.Find("Main/Info/job/Label_desc").GetComponent<UILabel>();
            _propertyTitle = _panelTransform.Find("Main/Info/property/Label_title").gameObject;

            _upgradeNumSprite1 = _panelTransform.Find("Main/Evo/Number/02_Sprite_1").GetComponent<UISprite>();
            _upgradeNumSprite2 = _panelTransform.Find("Main/Evo/Number/03_Sprite_2").GetComponent<UISprite>();

            for (int i = 0; i < 10; i++)
            {
                // Ten children, Sprite_Evo_1 through Sprite_Evo_10, matching the size of
                // _fuelSprite.
                _fuelSprite[i] = _panelTransform.Find("Main/Evo/CenterGrid/Sprite_Evo_" + (i + 1)).GetComponent<UISprite>();
            }

            for (int i = 0; i < 3; i++)
            {
                _activeSkillObj[i] = _panelTransform.Find("Main/Skill/Active/Skill/SkillIcon_0" + (i + 1) + "/SkillIcon").gameObject;
                _activeBgObj[i] = _panelTransform.Find("Main/Skill/Active/Skill/SkillIcon_0" + (i + 1) + "/Sprite_bg").gameObject;
                _activeSkillIcon[i] = _panelTransform.Find("Main/Skill/Active/Skill/SkillIcon_0" + (i + 1) + "/SkillIcon").GetComponent<UITexture>();
                _activeSkillLvLabel[i] = _panelTransform.Find("Main/Skill/Active/Skill/SkillIcon_0" + (i + 1) + "/Text").GetComponent<UILabel>();
                _activeEmptyLabel[i] = _panelTransform.Find("Main/Skill/Active/Skill/SkillIcon_0" + (i + 1) + "/Text_help").GetComponent<UILabel>();
                _activeStarGrid[i] = _panelTransform.Find("Main/Skill/Active/Skill/SkillIcon_0" + (i + 1) + "/CenterGrid").GetComponent<UIHorizontalCenterGrid>();
                // String 150 is set here and again in V_ProcessLabel through SetUILabel on the
                // same Text_help paths.
                _activeEmptyLabel[i].text = TableManager.GetString(150);
                _activeLockSprite[i] = _panelTransform.Find("Main/Skill/Active/Skill/SkillIcon_0" + (i + 1) + "/Sprite_lock").GetComponent<UISprite>();

                for (int j = 0; j < 6; j++)
                {
                    _activeColorSprite[i, j] = _panelTransform.Find("Main/Skill/Active/Skill/SkillIcon_0" + (i + 1) + "/CenterGrid/Sprite_color_" + (j + 1)).GetComponent<UISprite>();
                }
            }

            // Read once outside the loop because only the third active slot has a Sprite_noskill
            // child.
            _activeNoSkill = _panelTransform.Find("Main/Skill/Active/Skill/SkillIcon_03/Sprite_noskill").GetComponent<UISprite>();

            for (int i = 0; i < 3; i++)
            {
                _passiveSkillObj[i] = _panelTransform.Find("Main/Skill/Passive/Skill/SkillIcon_0" + (i + 1) + "/SkillIcon").gameObject;
                _passiveBgObj[i] = _panelTransform.Find("Main/Skill/Passive/Skill/SkillIcon_0" + (i + 1) + "/Sprite_bg").gameObject;
                _passiveSkillIcon[i] = _panelTransform.Find("Main/Skill/Passive/Skill/SkillIcon_0" + (i + 1) + "/SkillIcon").GetComponent<UITexture>();
                _passiveSkillLvLabel[i] = _panelTransform.Find("Main/Skill/Passive/Skill/SkillIcon_0" + (i + 1) + "/Text").GetComponent<UILabel>();
                _passiveEmptyLabel[i] = _panelTransform.Find("Main/Skill/Passive/Skill/SkillIcon_0" + (i + 1) + "/Text_help").GetComponent<UILabel>();
                _passiveStarGrid[i] = _panelTransform.Find("Main/Skill/Passive/Skill/SkillIcon_0" + (i + 1) + "/CenterGrid").GetComponent<UIHorizontalCenterGrid>();
                _passiveEmptyLabel[i].text = TableManager.GetString(150);
                _passiveLockSprite[i] = _panelTransform.Find("Main/Skill/Passive/Skill/SkillIcon_0" + (i + 1) + "/Sprite_lock").GetComponent<UISprite>();

                for (int j = 0; j < 6; j++)
                {
                    _passiveColorSprite[i, j] = _panelTransform.Find("Main/Skill/Passive/Skill/SkillIcon_0" + (i + 1) + "/CenterGrid/Sprite_color_" + (j + 1)).GetComponent<UISprite>();
                }
            }

            // Same path lookup as Find.
            _lockOnObj = _panelTransform.FindChild("Main/Info/Lock").gameObject;
        }

        /// <summary>
        /// Writes the fixed captions from the string table by ID. The six Text_help lines repeat
        /// string 150 for each skill slot.
        /// </summary>
        protected override void V_ProcessLabel()
        {
            SetUILabel("Main/Evo/Label_Title", TableManager.GetString(105));
            SetUILabel("Main/Skill/Active/Label_help", TableManager.GetString(106));
            SetUILabel("Main/Skill/Passive/Label_help", TableManager.GetString(107));
            SetUILabel("Main/Evo/Tooltip/Label", TableManager.GetString(152));
            SetUILabel("Main/Info/property/Label_title", TableManager.GetString(178));
            SetUILabel("Main/Info/job/Label_title", TableManager.GetString(179));
            SetUILabel("Main/Info/Lock/Label", TableManager.GetString(366));
            SetUILabel("Main/Skill/Active/Skill/SkillIcon_01/Text_help", TableManager.GetString(150));
            SetUILabel("Main/Skill/Active/Skill/SkillIcon_02/Text_help", TableManager.GetString(150));
            SetUILabel("Main/Skill/Active/Skill/SkillIcon_03/Text_help", TableManager.GetString(150));
            SetUILabel("Main/Skill/Passive/Skill/SkillIcon_01/Text_help", TableManager.GetString(150));
            SetUILabel("Main/Skill/Passive/Skill/SkillIcon_02/Text_help", TableManager.GetString(150));
            SetUILabel("Main/Skill/Passive/Skill/SkillIcon_03/Text_help", TableManager.GetString(150));
        }

        /// <summary>
        /// The for(;;) acts as a block that can be left with break. A handled event breaks out with
        /// bRet still true, and reaching the end sets bRet to false. The break inside the slot loop
        /// leaves only that loop, so a skill click still reaches the lines that set bRet to false.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool bRet = true;

            for (;;)
            {
                if (e.eventType == NguiEventType.onClick)
                {
                    if (e.fromGameObj.Equals(_cancelBtn))
                    {
                        visible = false;
                        break;
                    }

                    for (int i = 0; i < 3; i++)
                    {
                        // A slot opens details only when it holds a skill (ID above 0). For the
                        // same index, the active slot is tested before the passive one.
                        if (e.fromGameObj.Equals(_activeSkillObj[i]) && actSkillID[i] > 0)
                        {
                            _procPressInfo.showSkillInfo(_pc, true, i);
                            break;
                        }
                        else if (e.fromGameObj.Equals(_passiveSkillObj[i]) && passSkillID[i] > 0)
                        {
                            _procPressInfo.showSkillInfo(_pc, false, i);
                            break;
                        }
                    }
                }
                else if (e.eventType == NguiEventType.onPress)
                {
                    // Pressing the background closes the panel on press, not on click.
                    if (e.fromGameObj.Equals(_bgObj))
                    {
                        visible = false;
                        break;
                    }
                }

                bRet = false;
                break;
            }

            return bRet;
        }

        /// <summary>
        /// Only hiding has an effect. If the current proc is LegendCard, the cast to ProcLegendCard
        /// follows from that ID check, and its doCheckParticle is called.
        /// </summary>
        protected override void V_postVisible(bool isVisible)
        {
            if (isVisible)
            {

            }
            else
            {
                if (MainBaseBehaviour.procMgr.curProcID == eProcID.LegendCard)
                {
                    ProcLegendCard proc = (ProcLegendCard)MainBaseBehaviour.procMgr.getCurProc();
                    proc.doCheckParticle();
                }
            }
        }

        public void initInfo(PC pc)
        {
            // 캐릭터 정보
            GoodGuyTable gguy = TableManager.GetTable<GoodGuyTable>();
            // The hero's table row is found by pc.ID. Its classID decides whether skill slots
            // show, and its upgradeCount drives the upgrade digits and fuel bar.
            GoodGuyRow gguyRow = gguy.GetItem((uint)pc.ID);

            _pc = pc;

            // A table classID of 4 hides all six skill slot roots. The skill loops below still
            // write into the hidden widgets.
            bool carePet = gguyRow.classID == 4;

            for (int i = 0; i < 3; i++)
            {
                _panelTransform.Find("Main/Skill/Active/Skill/SkillIcon_0" + (i + 1)).gameObject.SetActive(!carePet);
                _panelTransform.Find("Main/Skill/Passive/Skill/SkillIcon_0" + (i + 1)).gameObject.SetActive(!carePet);
            }

            // The icon key stays empty unless the PC has a non-empty faceIcon.
            string ggIconKey = string.Empty;

            if (pc.faceIcon != string.Empty)
            {
                ggIconKey = pc.faceIcon;
            }

            IconLoader.Instance.loadIcon(ggIconKey, _cardItem.icon);
            // The UID label is shown only in Develop game mode, though its text is always set.
            _cardItem.uIDLabel.enabled = (gDefines.GameMode == gDefines.eGameMode.Develop) ? true : false;
            _cardItem.uIDLabel.text = pc.UID.ToString();
            // For example, a starNumber of 5 selects the sprite "star5".
            _cardItem.starBG.spriteName = "star" + pc.chaData.starNumber;

            _totalHP.text = pc.realHp.ToString();
            _totalAtk.text = pc.realAtk.ToString();
            _totalRecover.text = pc.realRecover.ToString();
            _totalDef.text = pc.realDef.ToString();
            // The fifth stat row shows realComboDmg.
            _totalCrit.text = pc.realComboDmg.ToString();

            _cardItem.setLevel(pc);

            LevelTable expTable = TableManager.GetTable<LevelTable>();
            LevelRow pcLevelNextInfo = expTable.GetItem((uint)(pc.level + 1));
            LevelRow pcLevelInfo = expTable.GetItem((uint)pc.level);

            // The next-level row is clamped to the level cap. For example, with level 50 and
            // levelLimit 50, 51 > 50, so row 50 is used.
            if (pc.level + 1 > pc.levelLimit)
            {
                pcLevelNextInfo = expTable.GetItem((uint)pc.levelLimit);
            }

            _heroName.text = TableManager.getCardName((uint)pc.chaData.id);
            _maxLvLabel.text = "Max Lv : " + pc.levelLimit;

            // force 0 to 3 maps to strings 174 to 177 and to sprite Property_0 to Property_3.
            if (pc.force == 0)
            {
                _propertyLabel.text = TableManager.GetString(174);
            }
            else if (pc.force == 1)
            {
                _propertyLabel.text = TableManager.GetString(175);
            }
            else if (pc.force == 2)
            {
                _propertyLabel.text = TableManager.GetString(176);
            }
            else if (pc.force == 3)
            {
                _propertyLabel.text = TableManager.GetString(177);
            }

            // Any force outside 0 to 3 clears the label and hides the attribute title and sprite.
            if (pc.force >= 0 && pc.force <= 3)
            {
                _propertyTitle.SetActive(true);
                _propertySprite.gameObject.SetActive(true);
                _propertySprite.spriteName = "Property_" + pc.force;
            }
            else
            {
                _propertyLabel.text = string.Empty;
                _propertyTitle.SetActive(false);
                _propertySprite.gameObject.SetActive(false);
            }

            // classID 0 to 3 maps to strings 145 to 148 and classID 4 maps to 151. Any other value
            // leaves the job label with its previous text, while the sprite name below is still
            // set.
            if (pc.chaData.classID == 0)
            {
                _jobLabel.text = TableManager.GetString(145);
            }
            else if (pc.chaData.classID == 1)
            {
                _jobLabel.text = TableManager.GetString(146);
            }
            else if (pc.chaData.classID == 2)
            {
                _jobLabel.text = TableManager.GetString(147);
            }
            else if (pc.chaData.classID == 3)
            {
                _jobLabel.text = TableManager.GetString(148);
            }
            else if (pc.chaData.classID == 4)
            {
                _jobLabel.text = TableManager.GetString(151);
            }

            _jobSprite.spriteName = "profession_" + pc.chaData.classID;

            // 스킬 정보
            for (int i = 0; i < 3; i++)
            {
                // A null slot is cleared: icon and level hidden, no stars, ID 0. Slots 0 and 1
                // then show a lock or an empty hint depending on the player's level.
                ActiveSkillInfo skillInfo = pc.GetActiveSkillInfo(i);

                if (skillInfo == null)
                {
                    _activeSkillIcon[i].enabled = false;
                    _activeSkillLvLabel[i].enabled = false;
                    _activeStarGrid[i].Reposition(0);
                    actSkillID[i] = 0;

                    switch (i)
                    {
                        case 0:
                            // Slot 0 unlocks at param6 of formula row 407. For example, with
                            // param6 10 and player level 8, 8 < 10, so the lock shows and the hint
                            // hides; at level 10 the reverse holds.
                            _activeEmptyLabel[i].enabled = PlayerData.instance.level < TableManager.GetItem<FormulaTable, FormulaRow>(407).param6 ? false : true;
                            _activeLockSprite[i].enabled = PlayerData.instance.level < TableManager.GetItem<FormulaTable, FormulaRow>(407).param6 ? true : false;
                            break;
                        case 1:
                            // Slot 1 uses param11 of the same row as its unlock level.
                            _activeEmptyLabel[i].enabled = PlayerData.instance.level < TableManager.GetItem<FormulaTable, FormulaRow>(407).param11 ? false : true;
                            _activeLockSprite[i].enabled = PlayerData.instance.level < TableManager.GetItem<FormulaTable, FormulaRow>(407).param11 ? true : false;
                            break;
                        // Slot 2 has no unlock level; an empty third slot shows the no-skill
                        // sprite instead of a lock or hint.
                        case 2:
                            _activeEmptyLabel[i].enabled = false;
                            _activeLockSprite[i].enabled = false;
                            _activeNoSkill.gameObject.SetActive(true);
                            _activeNoSkill.enabled = true;
                            break;
                    }

                    continue;
                }

                ActiveSkillRow skillRow = skillInfo.SkillData;
                actSkillID[i] = skillInfo.ID;

                string skillIconKey = skillRow.iconIDStr;

                _activeSkillIcon[i].enabled = true;
                IconLoader.Instance.loadIcon(skillIconKey, _activeSkillIcon[i]);
                _activeSkillLvLabel[i].enabled = true;
                _activeSkillLvLabel[i].text = "Lv." + pc.GetActiveSkillLevel(i);
                // The star grid is repositioned to the skill's starNum, while the empty case above
                // passes 0.
                _activeStarGrid[i].Reposition(skillRow.starNum);
                _activeEmptyLabel[i].enabled = false;
                _activeLockSprite[i].enabled = false;

                // A filled third slot keeps the no-skill object active but disables its sprite, so
                // the next empty refill only has to enable it again.
                if (i == 2)
                {
                    _activeNoSkill.gameObject.SetActive(true);
                    _activeNoSkill.enabled = false;
                }

                // All six star sprites of the slot get the same tint from typeID. Channels are
                // written in 0 to 255 and divided by 255 into Unity's 0 to 1 range, so 255 becomes
                // 1. typeID 4 and any unknown value give white.
                for (int j = 0; j < 6; j++)
                {
                    switch (skillRow.typeID)
                    {
                        case 0:
                            _activeColorSprite[i, j].color = new Color(213, 107, 255, 255) / 255;
                            break;
                        case 1:
                            _activeColorSprite[i, j].color = new Color(254, 81, 33, 255) / 255;
                            break;
                        case 2:
                            _activeColorSprite[i, j].color = new Color(41, 164, 255, 255) / 255;
                            break;
                        case 3:
                            _activeColorSprite[i, j].color = new Color(44, 219, 98, 255) / 255;
                            break;
                        case 4:
                        default:
                            _activeColorSprite[i, j].color = Color.white;
                            break;
                    }
                }
            }

            // Passive slots follow the active pattern but have no no-skill sprite; slots 0, 1 and
            // 2 unlock at param10, param13 and param14 of formula row 407.
            for (int i = 0; i < 3; i++)
            {
                PassiveSkillInfo skillInfo = pc.GetPassiveSkillInfo(i);

                if (skillInfo == null)
                {
                    _passiveSkillIcon[i].enabled = false;
                    _passiveSkillLvLabel[i].enabled = false;
                    _passiveStarGrid[i].Reposition(0);
                    passSkillID[i] = 0;

                    switch (i)
                    {
                        case 0:
                            _passiveEmptyLabel[i].enabled = PlayerData.instance.level < TableManager.GetItem<FormulaTable, FormulaRow>(407).param10 ? false : true;
                            _passiveLockSprite[i].enabled = PlayerData.instance.level < TableManager.GetItem<FormulaTable, FormulaRow>(407).param10 ? true : false;
                            break;
                        case 1:
                            _passiveEmptyLabel[i].enabled = PlayerData.instance.level < TableManager.GetItem<FormulaTable, FormulaRow>(407).param13 ? false : true;
                            _passiveLockSprite[i].enabled = PlayerData.instance.level < TableManager.GetItem<FormulaTable, FormulaRow>(407).param13 ? true : false;
                            break;
                        case 2:
                            _passiveEmptyLabel[i].enabled = PlayerData.instance.level < TableManager.GetItem<FormulaTable, FormulaRow>(407).param14 ? false : true;
                            _passiveLockSprite[i].enabled = PlayerData.instance.level < TableManager.GetItem<FormulaTable, FormulaRow>(407).param14 ? true : false;
                            break;
                    }

                    continue;
                }

                PassiveSkillRow skillRow = skillInfo.SkillData;
                passSkillID[i] = skillInfo.ID;

                string skillIconKey = skillRow.iconIDStr;

                _passiveSkillIcon[i].enabled = true;
                IconLoader.Instance.loadIcon(skillIconKey, _passiveSkillIcon[i]);
                _passiveSkillLvLabel[i].enabled = true;
                _passiveSkillLvLabel[i].text = "Lv." + pc.GetPassiveSkillLevel(i);
                _passiveStarGrid[i].Reposition(skillRow.starNum);
                _passiveEmptyLabel[i].enabled = false;
                _passiveLockSprite[i].enabled = false;
            }

            // The card thumbnail repeats the attribute and class sprites; it is not limited to
            // force 0 to 3.
            _cardItem.iconProperty.spriteName = "Property_" + pc.force;
            _cardItem.jobSprite.spriteName = "profession_" + pc.chaData.classID;

            // The shown number is upgradeCount - 1. From 11 on it takes two digit sprites: 15
            // gives 14, so "1" and "4". Below 11 it uses one sprite: 5 gives "4".
            if (gguyRow.upgradeCount >= 11)
            {
                _upgradeNumSprite1.enabled = true;
                _upgradeNumSprite2.enabled = true;
                _upgradeNumSprite1.spriteName = ((gguyRow.upgradeCount - 1) / 10).ToString();
                _upgradeNumSprite2.spriteName = ((gguyRow.upgradeCount - 1) % 10).ToString();
            }
            else
            {
                _upgradeNumSprite1.enabled = true;
                _upgradeNumSprite2.enabled = false;
                _upgradeNumSprite1.spriteName = (gguyRow.upgradeCount - 1).ToString();
            }

            // Each of the first upgradeCount steps gets its own colour from getFuelBarColor,
            // counted from 1. The Length check stops at ten entries when upgradeCount is larger.
            for (int i = 0; i < gguyRow.upgradeCount && i < _fuelSprite.Length; i++)
            {
                _fuelSprite[i].color = ToolsHelp.getFuelBarColor(i + 1);
            }

            // The remaining steps go back to white so a reused window keeps no colours from an
            // earlier hero. For an upgradeCount of 10 or more this loop does not run.
            for (int i = gguyRow.upgradeCount; i < 10; i++)
            {
                _fuelSprite[i].color = Color.white;
            }

            _lockOnObj.SetActive(pc.isLocked);

            // The proc manager's waiting indicator is switched off once the panel is filled.
            MainBaseBehaviour.procMgr.showWaiting(false);
            return;
        }

        /// <summary>
        /// Returns the experience column of a level row for expType 1 to 5; any other type gives 0.
        /// </summary>
        private int getExpByType(LevelRow levelData, int expType)
        {
            switch(expType)
            {
                case 1:
                    return levelData.type1Exp;
                case 2:
                    return levelData.type2Exp;
                case 3:
                    return levelData.type3Exp;
                case 4:
                    return levelData.type4Exp;
                case 5:
                    return levelData.type5Exp;
            }
            return 0;
        }
    }

    #endregion

    #region UIPressInfo_SkillInfo

    /// <summary>
    /// Popup for one skill's description. ShowSkillInfo stores the PC and slot, sets the name label
    /// and fills a one-item scroll view through the SetSkillInfo callback.
    /// </summary>
    private sealed class UIPressInfo_SkillInfo : WndBase
    {
        private GameObject _bgObjU;
        private GameObject _bgObjD;
        private GameObject _bgObjR;
        private GameObject _bgObjL;
        private GameObject _close;
        private UILabel _skillName;
        private UjScrollView _scrollView;

        /// <summary>
        /// These three fields hold the slot that SetSkillInfo reads when the scroll view fills its
        /// item.
        /// </summary>
        private PC _pc;
        private bool _skillType;
        private int _skillIndex;

        public UIPressInfo_SkillInfo(ProcBase proc)
            : base(proc)
        {
            _prefabName = "UISkillInfo_forPress";
            _pixelPerfect = false;
        }

        /// <summary>
        /// Four background strips around the panel each close it when pressed. The scroll view is
        /// linked to its own object and laid out once before any content is set.
        /// </summary>
        protected override void V_Create()
        {
            _bgObjU = _panelTransform.Find("BG_up").gameObject;
            _bgObjD = _panelTransform.Find("BG_down").gameObject;
            _bgObjR = _panelTransform.Find("BG_right").gameObject;
            _bgObjL = _panelTransform.Find("BG_left").gameObject;

            _close = _panelTransform.Find("Main/Info/Button_cancel").gameObject;
            _skillName = _panelTransform.Find("Main/Skill/skillNameLabel").GetComponent<UILabel>();
            _scrollView = _panelTransform.Find("SV_label").GetComponent<UjScrollView>();
            _scrollView.InitLink(_scrollView.gameObject, null);
            _scrollView.Reposition(null);
        }

        /// <summary>
        /// Any click or press returns true even if it hits neither the close button nor a
        /// background strip. Only other event types return false.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool bRet = true;
            if (e.eventType == NguiEventType.onClick)
            {
                if (e.fromGameObj.Equals(_close))
                {
                    visible = false;
                }
            }
            else if (e.eventType == NguiEventType.onPress)
            {
                if (e.fromGameObj.Equals(_bgObjU) || e.fromGameObj.Equals(_bgObjD) || e.fromGameObj.Equals(_bgObjR) || e.fromGameObj.Equals(_bgObjL))
                {
                    visible = false;
                }
            }
            else
            {
                return false;
            }

            return bRet;
        }

        public void ShowSkillInfo(PC pc, bool skillType, int skillIndex)
        {
            if (!visible)
            {
                visible = true;
            }

            // The fields are set before SetContent because its callback reads them to build the
            // text.
            _pc = pc;
            _skillType = skillType;
            _skillIndex = skillIndex;
            // The name comes from the active or passive skill table, by the ID the PC holds in
            // that slot.
            if (skillType)
            {
                _skillName.text = TableManager.getActiveSkillName((uint)_pc.GetActiveSkillID(skillIndex));
            }
            else
            {
                _skillName.text = TableManager.getPassiveSkillName((uint)_pc.GetPassiveSkillID(skillIndex));
            }
            // Exactly one item is requested, filled by SetSkillInfo. ResetPosition then returns
            // the view to its start for the new text.
            _scrollView.SetContent(1, SetSkillInfo, false);
            _scrollView.ResetPosition();
        }

        private void SetSkillInfo(Transform item, int nItemIndex)
        {
            // nItemIndex is not read since the view holds a single item; the full description
            // comes from ProcHeroInfo.getDetail for the stored PC, kind and slot.
            item.GetComponent<UILabel>().text = ProcHeroInfo.getDetail(_pc, _skillType, _skillIndex);
        }
    }

    #endregion // UIPressInfo_SkillInfo

    #endregion // WndProc
}
