/*
 * Builds four nested windows of ProcHeroInfo: a hero equipment description page, a skill
 * revolution screen, a detail list of revolution skill choices, and the fields of a skill info
 * window. The hero and skill come from PlayerData.instance (passID, passSkillIndex,
 * revolutionMatUID). UIRevolutionInfo reads a revolution table row keyed by the hero ID divided by
 * 100 to get the cost and the required materials. It compares them with the inventory and locks or
 * unlocks its yes button. Clicking its skill icon passes the current skill to the owner's
 * _uiRevolutionDetail window and shows it. That window lists the active or passive revolution
 * options from the same row and shows the description of the selected option.
 */
using UnityEngine;
using System.Collections.Generic;
using EldaTor;
using System;

public partial class ProcHeroInfo : ProcBase
{

    // ^^^^^^^^^^^^^^^^^^^^^^^^^^
    // UIHeroInfo

    private sealed partial class UIHeroInfo : WndBase
    {
        public delegate void CustomDel(int successState, int amount, bool setState);

        /// <summary>
        /// Hides the waiting indicator first. A positive id is treated as a string table ID: it
        /// logs an error and shows that string. Zero or a negative id shows the fixed string 2132
        /// instead.
        /// </summary>
        public void ShowFinishMsgBox(int id)
        {
            procMgr.showWaiting(false);
            if (id > 0)
            {
                Debug.LogError("Screenshot Post Failed !");
                procMgr.showMsgBox(string.Empty, TableManager.GetString((uint)id));
            }
            else
            {
                procMgr.showMsgBox(string.Empty, TableManager.GetString(2132));
            }
        }

        /// <summary>
        /// Fills the six equipment slots of the description page from the advance row for the
        /// hero's real ID. The whole panel is hidden when the hero isn't owned, the row is missing,
        /// row.active is not 1, or the row reports no equipment.
        /// </summary>
        void SetDescriptionPage()
        {
            int heroId = PlayerData.instance.equipMgr.getHeroID(pc.ID);
            // The advance row is keyed by getRealID(heroId), not by heroId itself, so the two IDs
            // can differ.
            EquipmentAdvanceRow adRow = TableManager.GetItem<EquipmentAdvanceTable, EquipmentAdvanceRow>((uint)PlayerData.instance.equipMgr.getRealID(heroId));

            if (!PlayerData.instance.equipMgr.hasHero(heroId) || adRow == null || adRow.active != 1 || adRow.hasEquipment() == false)
            {
                _equipmentCtrl.SetActive(false);
            }
            else
            {
                _equipmentCtrl.SetActive(true);
                EquipmentRow iRow = null;

                Dictionary<int, int> equipSet = PlayerData.instance.equipMgr.getHeroEquipment(heroId);
                // The loop bound is fixed at six. reqItemList and the four slot arrays must each
                // hold at least six entries.
                for (int i = 0; i < 6; ++i)
                {
                    // The UID label shows the required item ID only in Develop mode. In any other
                    // mode it is blanked.
                    _equipmentUID[i].text = gDefines.GameMode == gDefines.eGameMode.Develop ? adRow.reqItemList[i].ToString() : string.Empty;
                    // The background color is set before the row check. A slot whose equipment row
                    // is missing still gets its color but keeps whatever icon and mask it showed
                    // before.
                    _equipmentBg[i].color = PlayerData.instance.equipMgr.getColorByEquipID(adRow.reqItemList[i]);

                    iRow = TableManager.GetItem<EquipmentTable, EquipmentRow>((uint)adRow.reqItemList[i]);
                    if (iRow == null)
                        continue;

                    IconLoader.Instance.loadIcon(iRow.iconID, _equipmentIcon[i]);
                    // equipSet is keyed by slot index. The mask is shown when the hero's equipment
                    // has no entry for slot i.
                    _equipmentMask[i].gameObject.SetActive(!equipSet.ContainsKey(i));
                }
            }
        }
    }

    // ^^^^^^^^^^^^^^^^^^^^^^^^^^
    // UIRevolutionInfo

    private sealed class UIRevolutionInfo : WndBase
    {
        /// <summary>
        /// The owning proc, cast once. It is used to reach the sibling windows _uiRevolutionDetail
        /// and _uiItemSource and to call setBtnLock. It is null if the proc passed in is not a
        /// ProcHeroInfo.
        /// </summary>
        ProcHeroInfo _procHeroInfo;
        RevolutionTable revolutionTable;
        ActiveSkillTable activeSkillTable;
        PassiveSkillTable passiveSkillTable;
        /// <summary>
        /// Overwritten from PlayerData.instance.revolutionMatUID on every initInfo. Zero means no
        /// material card is chosen.
        /// </summary>
        public UInt32 _matUID = 0; // mat: character to be sacrificed by UID

        UISprite[] _starColorSprite = new UISprite[6];
        GameObject _yesBtn;
        GameObject _noBtn;

        UILabel _costLabel;
        /// <summary>
        /// Recomputed in initInfo from the revolution row. It stays 0 while no material card is
        /// chosen.
        /// </summary>
        int _cost;

        GameObject _skillObj;
        UITexture _skillIcon;
        UISprite _skillFrame1;
        UISprite _skillFrame2;
        UIHorizontalCenterGrid _starGrid;
        UILabel _skillLvInfo;


        GameObject _revolutionObj;
        UILabel _revolutionLabel;


        GameObject[] _itemObj = new GameObject[3];

        UILabel[] _itemCountLabel = new UILabel[3];

        UILabel[] _itemUIDLabel = new UILabel[3];
        UITexture[] _itemIcon = new UITexture[3];



        GameObject _matObj;
        HeroListItem _matCardItem;

        /// <summary>
        /// The item ID per material slot, or 0 when the item row is missing. A long press on a slot
        /// passes this value to onPress.
        /// </summary>
        int[] _itemUIDList = new int[3];

        /// <summary>
        /// Both remember the last initInfo arguments. The yes button uses them to redraw the same
        /// skill, and the skill icon click uses them to open the detail window.
        /// </summary>
        int _skillID;
        bool _isActive = true;

        // 如果是主动技能就为true
        // 如果是被动技能就为false

        public UIRevolutionInfo(ProcBase proc)
            : base(proc)
        {
            // Every control in V_Create is found by a path under _panelTransform, so these paths
            // must match this prefab's hierarchy.
            _prefabName = "UISkillAwake";
            _pixelPerfect = false;
            _procHeroInfo = proc as ProcHeroInfo;
        }
        protected override void
        V_Create()
        {

            // Unity's Find returns null for a missing path, and the chained gameObject or
            // GetComponent access would then throw. Renaming a prefab node therefore breaks
            // creation.
            _yesBtn = _panelTransform.Find("Main/Button_yes").gameObject;
            _noBtn = _panelTransform.Find("Main/Button_no").gameObject;

            // _skillObj and _skillIcon are the same node. Clicks on the icon are recognised by
            // comparing the event source with _skillObj.
            _skillObj = _panelTransform.Find("Main/Skill/SkillIcon").gameObject;
            _skillIcon = _panelTransform.Find("Main/Skill/SkillIcon").GetComponent<UITexture>();
            _skillFrame1 = _panelTransform.Find("Main/Skill/Sprite_frame1").GetComponent<UISprite>();
            _skillFrame2 = _panelTransform.Find("Main/Skill/Sprite_frame2").GetComponent<UISprite>();
            _starGrid = _panelTransform.Find("Main/Skill/CenterGrid").GetComponent<UIHorizontalCenterGrid>();
            _skillLvInfo = _panelTransform.Find("Main/Skill/Label_Lv").GetComponent<UILabel>();
            _revolutionObj = _panelTransform.Find("Main/Skill/Awake").gameObject;
            _revolutionLabel = _panelTransform.Find("Main/Skill/Awake/Text").GetComponent<UILabel>();

            for (int i = 0; i < 6; i++)
            {
                // The star sprites are named Sprite_color_1 to Sprite_color_6, so i + 1 turns the
                // zero-based index into the suffix.
                _starColorSprite[i] = _panelTransform.Find("Main/Skill/CenterGrid/Sprite_color_" + (i + 1)).GetComponent<UISprite>();
            }

            _matObj = _panelTransform.Find("Main/EatZone/Card/Item_HeroView").gameObject;
            _matCardItem = (_matObj.GetComponent<HeroListItem>());


            _costLabel = _panelTransform.Find("Main/ShowMoney/ShowMoney_label").GetComponent<UILabel>();

            for (int i = 0; i < 3; i++)
            {
                // The slots are Item_01 to Item_03. The stored object is each slot's icon frame,
                // which is what press events are compared against.
                _itemObj[i] = _panelTransform.Find("Main/EatZone/Material/Item_0" + (i + 1) + "/Sprite_SkillIcon_frame").gameObject;
                _itemCountLabel[i] = _panelTransform.Find("Main/EatZone/Material/Item_0" + (i + 1) + "/Label_Count/Text").GetComponent<UILabel>();
                _itemUIDLabel[i] = _panelTransform.Find("Main/EatZone/Material/Item_0" + (i + 1) + "/Label_UID").GetComponent<UILabel>();
                _itemIcon[i] = _panelTransform.Find("Main/EatZone/Material/Item_0" + (i + 1) + "/Head").GetComponent<UITexture>();
            }

            // The tables are cached once at creation. initInfo uses them with no null checks.
            revolutionTable = TableManager.GetTable<RevolutionTable>();
            activeSkillTable = TableManager.GetTable<ActiveSkillTable>();
            passiveSkillTable = TableManager.GetTable<PassiveSkillTable>();
        }

        protected override bool
        V_OnNguiWndEvent(aNguiEvent e)
        {

            // Pressing a material frame starts a PressPresenter press carrying that slot's item
            // ID. Releasing cancels it.
            if (e.eventType == NguiEventType.onPress)
            {
                for (int i = 0; i < 3; i++)
                {
                    if (e.fromGameObj.Equals(_itemObj[i]))
                    {
                        if ((bool)e.value == true)
                        {
                            PressPresenter.press(onPress, _itemUIDList[i]);
                        }
                        else
                        {
                            PressPresenter.cancel();
                        }

                    }
                }
            }
            else if (e.eventType == NguiEventType.onClick)
            {

                // When PressPresenter.checkPressed reports true, the click is consumed here, so a
                // press it handled is not processed again as a click.
                if (PressPresenter.checkPressed()) return true;

                if (e.fromGameObj.Equals(_yesBtn))
                {
                   
                    PC heroPC =PlayerData.instance.pcMgr.GetPC((UInt32)PlayerData.instance.passID);
                    // Both thresholds come from formula row 186: param1 is compared with the hero
                    // level and param2 with chaData.upgradeCount. For example, with 30 and 2, a
                    // level 30 hero with upgradeCount 1 gets string 193 formatted with 30 and 2
                    // instead of a request.
                    int revolutionReqLv=(int)TableManager.GetItem<FormulaTable,FormulaRow>(186).param1;
                    int revolutionAwakeCountReq=(int)TableManager.GetItem<FormulaTable,FormulaRow>(186).param2;
                    if (heroPC.level >= revolutionReqLv && heroPC.chaData.upgradeCount >= revolutionAwakeCountReq)
                    {
                        // In client testing mode no request is sent, but the waiting indicator is
                        // still shown and the window is still redrawn.
                        if (!Main.Instance.IsClientTesting) {
                            NetRequest.instance.requestRevolution((UInt32)(PlayerData.instance.passID), (UInt32)_matUID, _isActive);
                        }
                        procMgr.showWaiting(true);
                        // initInfo runs next and reloads _matUID from
                        // PlayerData.instance.revolutionMatUID, so this zero lasts only until that
                        // call.
                        _matUID = 0;
                        initInfo(_skillID, _isActive);
                    }
                    else
                    {
                        procMgr.showMsgBox(string.Empty, string.Format(TableManager.GetString(193), revolutionReqLv, revolutionAwakeCountReq));
                    }
                }
                else if (e.fromGameObj.Equals(_noBtn))
                {
                    // The no button clears flowType before hiding the window.
                    PlayerData.instance.flowType = PlayerData.FlowType.None;
                    visible = false;
                }
                else if (e.fromGameObj.Equals(_matObj))
                {
                    // The material card opens the hero list proc and hides this window. When the
                    // window is shown again, initInfo reads the chosen card from
                    // PlayerData.instance.revolutionMatUID.
                    procMgr.switchToProc(eProcID.HeroListHalfByRevo);
                    visible = false;
                }
                else if (e.fromGameObj.Equals(_skillObj))
                {
                    // The skill is passed in before the window is made visible. That window's
                    // V_postVisible then runs initInfo again with the same values.
                    _procHeroInfo._uiRevolutionDetail.initInfo(_skillID, _isActive);
                    _procHeroInfo._uiRevolutionDetail.visible = true;
                }
                // Every click returns true, including clicks on unrecognised objects. Events other
                // than press and click return false.
                return true;

            }

            return false;
        }

        void onPress(object arg)
        {
            // arg is the item ID passed to PressPresenter.press. It is 0 for a slot whose item row
            // was missing.
            _procHeroInfo._uiItemSource.showItemSource((int)arg);
        }

        protected override void V_postVisible(bool isVisible)
        {
            if (isVisible == true)
            {
                // Indices 0 to 2 select active skill slots, and 3 and above map to passive slots
                // by subtracting 3. For example, passSkillIndex 4 gives passive slot 1 with
                // isActive false.
                int selectedSkillIndex = PlayerData.instance.passSkillIndex>=3?PlayerData.instance.passSkillIndex-3:PlayerData.instance.passSkillIndex;
                bool isActive = PlayerData.instance.passSkillIndex >= 3 ? false : true;
                int skillID = isActive ? PlayerData.instance.pcMgr.GetPC((uint)PlayerData.instance.passID).GetActiveSkillID(selectedSkillIndex) : PlayerData.instance.pcMgr.GetPC((uint)(PlayerData.instance.passID)).GetPassiveSkillID(selectedSkillIndex);

                initInfo(skillID, isActive);
                
            }
        }

        protected override void V_ProcessLabel()
        {
            SetUILabel("Main/EatZone/Card/Label", TableManager.GetString(191));
            SetUILabel("Main/Button_no/Label", TableManager.GetSysString(1027));
            SetUILabel("Main/Button_yes/Label", TableManager.GetString(1001));
            SetUILabel("Main/Label_title", TableManager.GetString(190));
            SetUILabel("Main/ShowMoney/ShowMoney_title", TableManager.GetString(132));
            SetUILabel("Main/Label_help", TableManager.GetString(192));
        }

        /// <summary>
        /// Redraws the whole window for one skill in this order: skill header, material card,
        /// material list, then the yes-button lock, which depends on what the earlier steps set.
        /// </summary>
        public void initInfo(int skillID, bool skillType)
        {
            _skillID = skillID;
            _isActive = skillType;
            _matUID = PlayerData.instance.revolutionMatUID;

            PC matPC = PlayerData.instance.pcMgr.GetPC(_matUID);
            // Starts true. It is cleared when no material card is chosen or the material list is
            // empty, and it is ANDed with each item count check. Affordability of the cost never
            // touches it.
            bool success = true;

            _skillFrame2.enabled = true;
            _skillFrame1.enabled = false;
            
            
            PC normPC=PlayerData.instance.pcMgr.GetPC((uint)PlayerData.instance.passID);
                 
            // The level is read from slot 0 of the chosen kind, and the exp percentage is
            // requested for skillID at slot 0. For example, level 5 with 42.36 gives
            // "Lv.5(42.4%)", because F1 rounds to one decimal.
            int curLevel =(!skillType) ?normPC.GetPassiveSkillLevel(0): normPC.GetActiveSkillLevel(0);
            float curExp = PlayerData.instance.pcMgr.getSkillExpPercentage(skillType, PlayerData.instance.passID, skillID, 0);
            _skillLvInfo.text = "Lv." + curLevel + "(" + curExp.ToString("F1") + "%)";
            

            if (skillType)
            {

                // Used without a null check, so skillID must exist in the active skill table.
                ActiveSkillRow item = activeSkillTable.GetItem((uint)(skillID));

                
                IconLoader.Instance.loadIcon(item.iconIDStr, _skillIcon);
                _starGrid.Reposition(item.starNum);
                // The awake badge and its count are shown only when revolutionCount is nonzero.
                if (item.revolutionCount != 0)
                {
                    _revolutionObj.SetActive(true);
                    _revolutionLabel.text = item.revolutionCount.ToString();
                }
                else
                {
                    _revolutionObj.SetActive(false);
                }

                for (int i = 0; i < 6; i++)
                {
                    // typeID picks one tint for all six stars. The byte-style channels are divided
                    // by 255 to reach the 0 to 1 range Unity's Color uses. Type 4 and any unlisted
                    // type fall through to white.
                    switch(item.typeID)
                    {
                        case 0:
                            _starColorSprite[i].color = new Color(213, 107, 255, 255) / 255;
                            break;
                        case 1:
                            _starColorSprite[i].color = new Color(254, 81, 33, 255) / 255;
                            break;
                        case 2:
                            _starColorSprite[i].color = new Color(41, 164, 255, 255) / 255;
                            break;
                        case 3:
                            _starColorSprite[i].color = new Color(44, 219, 98, 255) / 255;
                            break;
                        case 4:
                        default:
                            _starColorSprite[i].color = Color.white;
                            break;
                    }
                }
            }
            else
            {
                // Same header logic as the active branch, but passive skills always get white
                // stars.
                PassiveSkillRow item = passiveSkillTable.GetItem((uint)(skillID));
                IconLoader.Instance.loadIcon(item.iconIDStr, _skillIcon);
                _starGrid.Reposition(item.starNum);
                if (item.revolutionCount != 0)
                {
                    _revolutionObj.SetActive(true);
                    _revolutionLabel.text = item.revolutionCount.ToString();
                }
                else
                {
                    _revolutionObj.SetActive(false);
                }
                for (int i = 0; i < 6; i++)
                {
                    _starColorSprite[i].color = Color.white;
                }
            }

            
            // _matUID is unsigned, so the first test means exactly 0. The second covers a UID that
            // GetPC cannot find.
            if (_matUID <= 0 || matPC == null)
            {
                // One chained assignment disables all four card visuals.
                _matCardItem.icon.enabled =
                    _matCardItem.iconProperty.enabled =
                    _matCardItem.starBG.enabled =
                    _matCardItem.jobSprite.enabled = false;
                _matCardItem.levelLabel.text = "---";
                _cost = 0;
                _costLabel.text = "---";

                success = false;
            }
            else
            {
                _matCardItem.icon.enabled = true;
                IconLoader.Instance.loadIcon(matPC.faceIcon, _matCardItem.icon);

                // Sprite names are built from force, starNumber and classID, so each combination
                // needs a matching sprite in the atlas.
                _matCardItem.iconProperty.spriteName = "Property_" + matPC.force;
                _matCardItem.starBG.spriteName = "star" + matPC.chaData.starNumber;

                _matCardItem.jobSprite.spriteName = "profession_" + matPC.chaData.classID;
                _matCardItem.setLevel(matPC);

                // The revolution row key is the hero ID divided by 100 with integer division. For
                // example, ID 10203 reads row 102, and the material list below uses the same key.
                _cost = revolutionTable.GetItem((uint)(normPC.ID / 100)).cost;
                // A cost equal to or above the player's money gets one color tag and a lower cost
                // gets the other. [-] closes the NGUI color tag.
                _costLabel.text = (_cost >= PlayerData.instance.money) ? "[D23636]" + _cost + "[-]" : "[36B8D2]" + _cost + "[-]";
            }

            // Runs only when both the hero and the item table exist. Otherwise the slots keep
            // their previous contents and the materials do not affect success.
            if (normPC != null)
            {
                // User's character info
                ItemTable itemTbl = TableManager.GetTable<ItemTable>();
                // Required revolution material list
                String revoMat = revolutionTable.GetItem((uint)(normPC.ID / 100)).revolutionMat;
                ArgumentDataGroup argDataGp = new ArgumentDataGroup();
                // Each parsed entry gives an item ID and a required count in Params[0].
                // GetArgumentData is called with i + 1 because entries are read from 1.
                argDataGp.SplitArgumentData(revoMat);

                if (itemTbl != null)
                {
                    // An empty list hides all three slots, replaces the cost text with "---", and
                    // locks the yes button.
                    if (argDataGp.Count == 0)
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            _itemObj[i].gameObject.SetActive(false);
                        }
                        _costLabel.text = "---";

                        success = false;
                    }    
                    else
                    {
                        // Entry i fills slot i directly, so the list must hold at most three
                        // entries to fit the slot arrays.
                        for (int i = 0; i < argDataGp.Count; i++)
                        {
                            ItemRow itemRow = itemTbl.GetItem((uint)argDataGp.GetArgumentData(i + 1).ID);
                            _itemUIDList[i] = (itemRow == null) ? 0 : itemRow.id;

                            if (itemRow == null)
                            {
                                _itemObj[i].SetActive(false);
                            }
                            else
                            {
                                _itemObj[i].SetActive(true);
                                // A missing inventory entry counts as 0. For example, 2 owned
                                // against 3 required shows "2/3" in the shortage color and clears
                                // success.
                                int itemCount = (PlayerData.instance.itemMgr.GetItem(itemRow.id) == null) ? 0 : PlayerData.instance.itemMgr.GetItem(itemRow.id).num;
                                int matCount = (int)argDataGp.GetArgumentData(i + 1).Params[0];
                                _itemCountLabel[i].text = (itemCount >= matCount) ? "[36B8D2]" + itemCount + "[-]" + "/" +  matCount : "[D23636]" + itemCount + "[-]" + "/" +  matCount;
                                success &= (itemCount >= matCount);

                                if (gDefines.GameMode == gDefines.eGameMode.Develop)
                                {
                                    // Item UID
                                    _itemUIDLabel[i].text = itemRow.id.ToString();
                                }
                                else
                                {
                                    _itemUIDLabel[i].text = string.Empty;
                                }

                                // Deal with Icon
                                IconLoader.Instance.loadIcon(itemRow.iconID, _itemIcon[i]);
                            }

                        }
                        // Hides the slots past the list length, counting down from 3. A count of 1
                        // hides slots 2 and 1, and a count of 3 hides none.
                        for (int i = 3; i > argDataGp.Count; --i)
                        {
                            _itemObj[i - 1].gameObject.SetActive(false);
                        }
                    }

                }
            }

            // Locks the yes button whenever success was cleared above.
            _procHeroInfo.setBtnLock(_yesBtn, !success);
        }
    }

    // ^^^^^^^^^^^^^^^^^^^^^^^^^^
    // UIRevolutionInfoDetail

    private sealed class UIRevolutionInfoDetail : WndBase
    {
        RevolutionTable revolutionTable;
        ActiveSkillTable activeSkillTable;
        PassiveSkillTable passiveSkillTable;

        GameObject _noBtn;

        UjScrollView _textSView;
        UILabel _nameLabel;
        UILabel _descriptionLabel;


        UjScrollView _skillSView;

        /// <summary>
        /// Kept between showings. V_postVisible rebuilds the window only when this is nonzero.
        /// </summary>
        int _skillID;
        bool _isActive = true;
        // 如果是主动技能就为true
        // 如果是被动技能就为false


        public UIRevolutionInfoDetail(ProcBase proc)
            : base(proc)
        {
            _prefabName = "UISkillAwakeInfo";
            _pixelPerfect = false;
        }
        protected override void
        V_Create()
        {
            // Both scroll views are bound with InitLink. The text view gets no item name, and the
            // skill list uses Item_UISkillAwakeInfo as its item.
            _noBtn = _panelTransform.Find("Main/Info/Button_cancel").gameObject;

            _nameLabel = _panelTransform.Find("Main/Skill/skillNameLabel").GetComponent<UILabel>();
            _descriptionLabel = _panelTransform.Find("SV_label/Label_title").GetComponent<UILabel>();
            _textSView = _panelTransform.Find("SV_label").GetComponent<UjScrollView>();
            _textSView.InitLink(_panelGameObj, _textSView.gameObject, null);

            _textSView.Reposition();

            _skillSView = _panelTransform.Find("SV_Skill").GetComponent<UjScrollView>();
            _skillSView.InitLink(_panelGameObj, _panelTransform.Find("SV_Skill").gameObject, "Item_UISkillAwakeInfo");
            _skillSView.Reposition();

            revolutionTable = TableManager.GetTable<RevolutionTable>();
            activeSkillTable = TableManager.GetTable<ActiveSkillTable>();
            passiveSkillTable = TableManager.GetTable<PassiveSkillTable>();


        }

        protected override bool
        V_OnNguiWndEvent(aNguiEvent e)
        {

            // Every click is reported as handled, but only the cancel button acts.
            if (e.eventType == NguiEventType.onClick)
            {
                if (e.fromGameObj.Equals(_noBtn))
                {
                    visible = false;
                }
                return true;
            }
            else
            {
                // Any other event is matched by the KeyDataScript on its source. SetSkillItemData
                // stores a skill ID as the key, while SetTextData stores the item index, here 0.
                // Only keys of 10000 or more are treated as skill picks.
                GameObject _skillObj = e.fromGameObj.gameObject;
                KeyDataScript _keyData = _skillObj.GetComponent<KeyDataScript>();

                if (_keyData != null && _keyData.key >= 10000)
                {
                    _skillID = _keyData.key;
                    
                    // The description is refreshed for the picked skill. initInfo then runs
                    // without relisting, so the list keeps its scroll position while its choose
                    // marks are redrawn.
                    _textSView.SetContent(1, SetTextData, false);
                    _textSView.ResetPosition();
                    if (_skillID != 0)
                    {
                        initInfo(_skillID, _isActive, false);
                    }
                    return true;
                }
                else
                {
                    return false;
                }
                
            }
            
        }

        protected override void V_postVisible(bool isVisible)
        {
            if (isVisible == true)
            {
                // Skips the rebuild until a skill has been set, either by initInfo or by a pick.
                if (_skillID != 0)
                {
                    initInfo(_skillID, _isActive);
                }
            }
        }

        protected override void V_ProcessLabel()
        {
            SetUILabel("Main/Sprite (shared_a_bg)/Label_help", TableManager.GetString(365));
        }

        /// <summary>
        /// Reads the candidate skills from the revolution row for the hero ID divided by 100, using
        /// revolutionActive or revolutionPassive as skillType selects.
        /// </summary>
        public void initInfo(int skillID, bool skillType, bool relistSkillList = true)
        {
            _skillID = skillID;
            _isActive = skillType;
            
            PC heroPC = PlayerData.instance.pcMgr.GetPC((uint)PlayerData.instance.passID);
            






            String _RevCon = null;

            ArgumentDataGroup _skillGrp = new ArgumentDataGroup();

            if (_isActive)
            {
                _RevCon = revolutionTable.GetItem((uint)(heroPC.ID / 100)).revolutionActive;
                _skillGrp.SplitArgumentData(_RevCon);
            }
            else
            {
                _RevCon = revolutionTable.GetItem((uint)(heroPC.ID / 100)).revolutionPassive;
                _skillGrp.SplitArgumentData(_RevCon);
            }

            if (_skillID == 0)
            {
                // A zero skillID defaults to the first entry of the parsed list.
                _skillID = _skillGrp.GetArgumentData(1).ID;
            }

            // The label is disabled before the text view is filled with a single item by
            // SetTextData.
            _descriptionLabel.enabled = false;
            _textSView.SetContent(1, SetTextData, false);
            _textSView.ResetPosition();
            // The item count comes from the parsed list. The third argument is the inverse of
            // relistSkillList, and only a relist resets the scroll position.
            _skillSView.SetContent(_skillGrp.Count, SetSkillItemData, !relistSkillList);

            if (relistSkillList)
            {
                _skillSView.ResetPosition();
            }
           
        }

        /// <summary>
        /// Fills the single description item for _skillID and also sets the window's shared name
        /// label.
        /// </summary>
        void SetTextData(Transform item, int nItemIndex)
        {
            item.gameObject.SetActive(true);

            KeyDataScript _keyData = item.GetComponent<KeyDataScript>();
            if (_keyData == null)
            {
                _keyData = item.gameObject.AddComponent<KeyDataScript>();
            }

            // Stores the item index as the key, which stays below the 10000 threshold so clicks on
            // the text are not taken as skill picks.
            _keyData.key = nItemIndex;

            

            if (_isActive)
            {
                ActiveSkillRow _skillRow = activeSkillTable.GetItem((uint)_skillID);

                // Text is shown only when the row exists with a positive nameID. Otherwise both
                // the name and the description are cleared.
                if (_skillRow != null && _skillRow.nameID > 0)
                {
                    _nameLabel.text = TableManager.getActiveSkillName((uint)_skillID);
                    // The description is followed by a blank line and string 207.
                    item.GetComponent<UILabel>().text = getDetail(_isActive, (uint)_skillID, 10, 50) + "\n\n" + TableManager.GetString(207);
                }
                else
                {
                    _nameLabel.text = string.Empty;
                    item.GetComponent<UILabel>().text = string.Empty;
                }
            }
            else
            {
                PassiveSkillRow _skillRow = passiveSkillTable.GetItem((uint)_skillID);

                if (_skillRow != null && _skillRow.nameID > 0)
                {
                    _nameLabel.text = TableManager.getPassiveSkillName((uint)_skillID);
                    item.GetComponent<UILabel>().text = getDetail(_isActive, (uint)_skillID, 10, 50) + "\n\n" + TableManager.GetString(207);
                }
                else
                {
                    _nameLabel.text = string.Empty;
                    item.GetComponent<UILabel>().text = string.Empty;
                }
            }
            
        }

        /// <summary>
        /// Fills one skill list item. The revolution row is parsed again for every item, and entry
        /// nItemIndex + 1 is looked up in the active or passive table.
        /// </summary>
        void SetSkillItemData(Transform item, int nItemIndex)
        {
            item.gameObject.SetActive(true);

            KeyDataScript _keyData = item.GetComponent<KeyDataScript>();
            if (_keyData == null)
            {
                _keyData = item.gameObject.AddComponent<KeyDataScript>();
            }

            PC heroPC = PlayerData.instance.pcMgr.GetPC((uint)PlayerData.instance.passID);

            UITexture _skillIcon = item.Find("SkillIcon").GetComponent<UITexture>();
            UIHorizontalCenterGrid _starGrid = item.Find("CenterGrid").GetComponent<UIHorizontalCenterGrid>();
            GameObject _chooseSprite = item.Find("Sprite_choose").gameObject;
            // A local star array for this item, separate from the stars of the revolution window.
            UISprite[] _starColorSprite = new UISprite[6];

            for (int i = 0; i < 6; i++)
            {
                _starColorSprite[i] = item.Find("CenterGrid/Sprite_color_" + (i + 1)).GetComponent<UISprite>();
            }

            String _RevCon = null;

            ArgumentDataGroup _skillGrp = new ArgumentDataGroup();


            if (_isActive)
            {
                _RevCon = revolutionTable.GetItem((uint)(heroPC.ID / 100)).revolutionActive;
                _skillGrp.SplitArgumentData(_RevCon);
                ActiveSkillRow _skillRow = activeSkillTable.GetItem((uint)_skillGrp.GetArgumentData(nItemIndex + 1).ID);

                if (_skillRow == null)
                {
                    // A missing row writes "None." to the window's name label, not to the item,
                    // and leaves the item's icon and stars as they were.
                    _nameLabel.text = "None.";
                }
                else
                {
                    _skillIcon.enabled = true;
                    _starGrid.enabled = true;
                    IconLoader.Instance.loadIcon(_skillRow.iconIDStr, _skillIcon);
                    _starGrid.Reposition(_skillRow.starNum);
                    // The choose mark is shown on the entry whose ID equals _skillID. A new pick
                    // therefore shows only after this callback runs again for each item.
                    _chooseSprite.SetActive(_skillRow.id == _skillID);
                    if (_skillRow.revolutionCount != 0)
                    {
                        item.Find("Awake").gameObject.SetActive(true);
                        item.Find("Awake/Text").GetComponent<UILabel>().text = _skillRow.revolutionCount.ToString();
                    }
                    else
                    {
                        item.Find("Awake").gameObject.SetActive(false);
                    }
                    
                    for (int i = 0; i < 6; i++)
                    {
                        switch (_skillRow.typeID)
                        {
                            case 0:
                                _starColorSprite[i].color = new Color(213, 107, 255, 255) / 255;
                                break;
                            case 1:
                                _starColorSprite[i].color = new Color(254, 81, 33, 255) / 255;
                                break;
                            case 2:
                                _starColorSprite[i].color = new Color(41, 164, 255, 255) / 255;
                                break;
                            case 3:
                                _starColorSprite[i].color = new Color(44, 219, 98, 255) / 255;
                                break;
                            case 4:
                            default:
                                _starColorSprite[i].color = Color.white;
                                break;
                        }
                    }
                }
            }
            else
            {
                _RevCon = revolutionTable.GetItem((uint)(heroPC.ID / 100)).revolutionPassive;
                _skillGrp.SplitArgumentData(_RevCon);
                PassiveSkillRow _skillRow = passiveSkillTable.GetItem((uint)_skillGrp.GetArgumentData(nItemIndex + 1).ID);
                if (_skillRow == null)
                {
                    _nameLabel.text = "None.";
                }
                else
                {
                    _skillIcon.enabled = true;
                    _starGrid.enabled = true;
                    IconLoader.Instance.loadIcon(_skillRow.iconIDStr, _skillIcon);
                    _starGrid.Reposition(_skillRow.starNum);
                    _chooseSprite.SetActive(_skillRow.id == _skillID);
                    if (_skillRow.revolutionCount != 0)
                    {
                        item.Find("Awake").gameObject.SetActive(true);
                        item.Find("Awake/Text").GetComponent<UILabel>().text = _skillRow.revolutionCount.ToString();
                    }
                    else
                    {
                        item.Find("Awake").gameObject.SetActive(false);
                    }
                    for (int i = 0; i < 6; i++)
                    {
                        _starColorSprite[i].color = Color.white;
                    }
                }
            }
            // The key is set to the entry ID even when its row was missing. This is what makes the
            // item selectable through the 10000 threshold in V_OnNguiWndEvent.
            _keyData.key = _skillGrp.GetArgumentData(nItemIndex + 1).ID;

            
            
        }

    }

    // ^^^^^^^^^^^^^^^^^^^^^^^^^^
    // UISkillInfo

    private sealed partial class UISkillInfo : WndBase
    {
        ProcHeroInfo _procHeroInfo;
        ActiveSkillTable activeSkillTable;
        PassiveSkillTable passiveSkillTable;

        /// <summary>
        /// Public so that other code in ProcHeroInfo can set the skill, its slot index, its kind
        /// and the extract cost before the window is used.
        /// </summary>
        public int _skillID;
        public int _skillIndex;
        public bool _skillType = true;
        public int extractCost;

        GameObject _removeCtrlObj;
        GameObject _infoCtrlObj;
        GameObject _skillCtrlObj;
        GameObject _acquiredCtrlObj;
        GameObject _inherentCtrlObj;
        GameObject _comboCtrlObj;
        GameObject _scrollCtrlObj;
        GameObject _powerremoveCtrlObj;

        UILabel _skillName;
        UILabel _lvInfo;
        UITexture _skillIcon;
        GameObject _cancelBtn;

        GameObject _bgObjU;
        GameObject _bgObjD;
        GameObject _bgObjR;
        GameObject _bgObjL;

        GameObject _acquiredLvupBtn;
        GameObject _removeBtn;
        GameObject _learnBtn;
        GameObject _revolutionBtn;
        GameObject _inherentLvupBtn;
        GameObject _comboLvupBtn;
        GameObject _comboIconBtn;

        UILabel _comboUID;
        UITexture _comboIcon;
        UISprite _comboStar;
        UISprite _inherentSprite;
        UISprite _acquiredSprite;




        UILabel _comboHelp;
        UILabel _moneyLabel;

        GameObject _yesBtn;

        GameObject _noBtn;

        GameObject _powerBtn;
        GameObject _powerCancel;
        GameObject _power1Btn;
        GameObject _power2Btn;

        UILabel _powerName1;
        UILabel _powerName2;
        UITexture _powerIcon1;
        UITexture _powerIcon2;
        UILabel _powerCount1;
        UILabel _powerCount2;

        UISprite[] _starColorSprite = new UISprite[6];

        UIHorizontalCenterGrid _starGrid;

        UILabel _helpLabel;

		UjScrollView _cardSView;

        public UISkillInfo(ProcBase proc)
            : base(proc)
        {
            // Sets only the prefab name and the pixel-perfect flag. None of the control fields
            // above are assigned here.
            _prefabName = "UISkillInfo";
            _pixelPerfect = false;
        }
    }
}
