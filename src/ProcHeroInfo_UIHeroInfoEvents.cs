/*
 * Handles clicks and presses on the hero info window and fills the window from the hero whose ID
 * is in PlayerData.instance.passID. V_OnNguiWndEvent compares the event's source object with the
 * window's widgets. Depending on the match, it opens a skill window, shows a message box, sends a
 * network request behind a waiting indicator, or switches to another proc. V_postVisible calls
 * initInfo whenever the window becomes visible. initInfo reads the hero, its GoodGuyRow and
 * several tables, sets labels, icons and slots, and ends by calling updateIpCount and
 * updateIpShow. The skill click handlers pass showSkillWnd the IDs that initInfo stores in
 * actSkillID and passSkillID, and 0 marks an empty slot.
 */
using System.Collections;
using EldaTor;
using UnityEngine;

public partial class ProcHeroInfo : ProcBase
{
    private sealed partial class UIHeroInfo : WndBase
    {
        /// <summary>
        /// Returns true only from the branches that stop early after showing a message box: a
        /// level-locked slot, or an empty third active slot. All other paths, including events that
        /// match no widget, fall through to return false.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            if (e.eventType == NguiEventType.onClick)
            {
                // Clicks on filled skill icons come first. The clicked slot goes into the shared
                // PlayerData.passSkillIndex: 0–2 for the active row and 3–5 for the passive row.
                // showSkillWnd then gets the slot's skill ID, true for active or false for
                // passive, and the index within that row.
                if (e.fromGameObj.Equals(_activeSkillObj[0]))
                {
                    PlayerData.instance.passSkillIndex = 0;
                    _procHeroInfo.showSkillWnd(actSkillID[0], true, 0);
                }
                else if (e.fromGameObj.Equals(_activeSkillObj[1]))
                {
                    PlayerData.instance.passSkillIndex = 1;
                    _procHeroInfo.showSkillWnd(actSkillID[1], true, 1);
                }
                else if (e.fromGameObj.Equals(_activeSkillObj[2]))
                {
                    PlayerData.instance.passSkillIndex = 2;
                    _procHeroInfo.showSkillWnd(actSkillID[2], true, 2);
                }
                else if (e.fromGameObj.Equals(_passiveSkillObj[0]))
                {
                    PlayerData.instance.passSkillIndex = 3;
                    _procHeroInfo.showSkillWnd(passSkillID[0], false, 0);
                }
                else if (e.fromGameObj.Equals(_passiveSkillObj[1]))
                {
                    PlayerData.instance.passSkillIndex = 4;
                    _procHeroInfo.showSkillWnd(passSkillID[1], false, 1);
                }
                else if (e.fromGameObj.Equals(_passiveSkillObj[2]))
                {
                    PlayerData.instance.passSkillIndex = 5;
                    _procHeroInfo.showSkillWnd(passSkillID[2], false, 2);
                }

                //--空技能------------------------------------------------
                if (e.fromGameObj.Equals(_activeBgObj[0]))
                {
                    // A second, separate if/else chain starts here, so a click on an icon in the
                    // first chain is tested again against these objects. FormulaTable row 407
                    // supplies the player level each background slot needs. Active slots 0, 1 and
                    // 2 use param6, param11 and param12; passive slots 0, 1 and 2 use param10,
                    // param13 and param14.
                    if (PlayerData.instance.level < TableManager.GetItem<FormulaTable, FormulaRow>(407).param6)
                    {
                        // Below the required level, string 471 is formatted with that level and
                        // shown, and the method returns before passSkillIndex is touched.
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty,
                            string.Format(TableManager.GetString(471),
                            TableManager.GetItem<FormulaTable, FormulaRow>(407).param6));

                        return true;
                    }

                    PlayerData.instance.passSkillIndex = 0;
                    _procHeroInfo.showSkillWnd(actSkillID[0], true, 0);
                }
                else if (e.fromGameObj.Equals(_activeBgObj[1]))
                {
                    if (PlayerData.instance.level < TableManager.GetItem<FormulaTable, FormulaRow>(407).param11)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty,
                            string.Format(TableManager.GetString(471),
                            TableManager.GetItem<FormulaTable, FormulaRow>(407).param11));

                        return true;
                    }

                    PlayerData.instance.passSkillIndex = 1;
                    _procHeroInfo.showSkillWnd(actSkillID[1], true, 1);
                }
                else if (e.fromGameObj.Equals(_activeBgObj[2]))
                {
                    if (PlayerData.instance.level < TableManager.GetItem<FormulaTable, FormulaRow>(407).param12)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty,
                            string.Format(TableManager.GetString(471),
                            TableManager.GetItem<FormulaTable, FormulaRow>(407).param12));

                        return true;
                    }

                    // initInfo writes 0 into actSkillID[2] when the third active slot is empty.
                    // That case gets message 208 and an early return instead of a skill window
                    // opened with ID 0.
                    if (actSkillID[2] <= 0)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(208));

                        return true;
                    }
                    else
                    {
                        PlayerData.instance.passSkillIndex = 2;
                        _procHeroInfo.showSkillWnd(actSkillID[2], true, 2);
                    }
                }
                else if (e.fromGameObj.Equals(_passiveBgObj[0]))
                {
                    // Same level gate as the active slots, but using param10 for the first passive
                    // slot.
                    if (PlayerData.instance.level < TableManager.GetItem<FormulaTable, FormulaRow>(407).param10)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty,
                            string.Format(TableManager.GetString(471),
                            TableManager.GetItem<FormulaTable, FormulaRow>(407).param10));

                        return true;
                    }

                    PlayerData.instance.passSkillIndex = 3;
                    _procHeroInfo.showSkillWnd(passSkillID[0], false, 0);
                }
                else if (e.fromGameObj.Equals(_passiveBgObj[1]))
                {
                    if (PlayerData.instance.level < TableManager.GetItem<FormulaTable, FormulaRow>(407).param13)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty,
                            string.Format(TableManager.GetString(471),
                            TableManager.GetItem<FormulaTable, FormulaRow>(407).param13));

                        return true;
                    }

                    PlayerData.instance.passSkillIndex = 4;
                    _procHeroInfo.showSkillWnd(passSkillID[1], false, 1);
                }
                else if (e.fromGameObj.Equals(_passiveBgObj[2]))
                {
                    if (PlayerData.instance.level < TableManager.GetItem<FormulaTable, FormulaRow>(407).param14)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty,
                            string.Format(TableManager.GetString(471),
                            TableManager.GetItem<FormulaTable, FormulaRow>(407).param14));

                        return true;
                    }

                    PlayerData.instance.passSkillIndex = 5;
                    _procHeroInfo.showSkillWnd(passSkillID[2], false, 2);
                }
                //------------------------

                else if (e.fromGameObj.Equals(_descriptionShowBtn))
                {
                    // The description panel is shown before SetDescriptionPage is called, and the
                    // cancel button below only hides it again.
                    _descriptionCtrl.SetActive(true);
                    SetDescriptionPage();
                }
                else if (e.fromGameObj.Equals(_descriptionCancelBtn))
                {
                    _descriptionCtrl.SetActive(false);
                }
                else if (e.fromGameObj.Equals(_shareFacebook))
                {
                    // The post text is string 70001 formatted with gDefines.publishTitle and the
                    // hero's card name, looked up by chaData.id.
                    string postMessage = string.Format(
                        TableManager.GetString(70001),
                        gDefines.publishTitle,
                        TableManager.getCardName((uint)pc.chaData.id));

                    // The waiting indicator and its text go up before the screenshot post is
                    // queued. ShowFinishMsgBox is then set as the completion callback on the
                    // Facebook helper singleton.
                    MainBaseBehaviour.procMgr.showWaiting(true);
                    MainBaseBehaviour.procMgr.SetWaitingText(TableManager.GetString(2133));
                    FacebookFunctions.Instance.FBOrderSetting(FacebookFunctions.TaskList.ScreenshotPost, postMessage);
                    FacebookFunctions.Instance.FBRequestComplete = ShowFinishMsgBox;
                }
                else if (e.fromGameObj.Equals(_addExpBtn))
                {
                    // The flow type is stored in the shared PlayerData before the switch, so it is
                    // already set when the HeroListHalfByLevel proc is entered. This proc passes
                    // no arguments.
                    PlayerData.instance.flowType = PlayerData.FlowType.AddExp;

                    MainBaseBehaviour.procMgr.switchToProc(eProcID.HeroListHalfByLevel, null);
                }
                else if (e.fromGameObj.Equals(_upgradeBtn))
                {
                    // heroChangeID 0 means this hero has no upgrade target. Only a nonzero value
                    // opens the upgrade panel owned by the outer ProcHeroInfo; otherwise message
                    // 194 is shown.
                    if (pc.chaData.heroChangeID != 0)
                    {
                        _procHeroInfo._uiUpgradeInfo.visible = true;
                    }
                    else
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(194));
                    }
                }
                else if (e.fromGameObj.Equals(_hpInlayBtn))
                {
                    // The five inlay buttons share one pattern. With ip at 0 or below, message 166
                    // is shown and nothing is sent. Otherwise requestInlayCard is sent for the
                    // current card with its stone type and a count of 1, and the waiting indicator
                    // stays up until the reply.
                    if (PlayerData.instance.ip <= 0)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(166));
                    }
                    else
                    {
                        NetRequest.instance.requestInlayCard((uint)PlayerData.instance.passID, (int)PlayerPC.EquipStoneType.Hp, 1);
                        MainBaseBehaviour.procMgr.showWaiting(true);
                    }
                }
                else if (e.fromGameObj.Equals(_atkInlayBtn))
                {
                    if (PlayerData.instance.ip <= 0)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(166));
                    }
                    else
                    {
                        NetRequest.instance.requestInlayCard((uint)PlayerData.instance.passID, (int)PlayerPC.EquipStoneType.Atk, 1);
                        MainBaseBehaviour.procMgr.showWaiting(true);
                    }
                }
                else if (e.fromGameObj.Equals(_defInlayBtn))
                {
                    if (PlayerData.instance.ip <= 0)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(166));
                    }
                    else
                    {
                        NetRequest.instance.requestInlayCard((uint)PlayerData.instance.passID, (int)PlayerPC.EquipStoneType.Def, 1);
                        MainBaseBehaviour.procMgr.showWaiting(true);
                    }
                }
                else if (e.fromGameObj.Equals(_recoverInlayBtn))
                {
                    if (PlayerData.instance.ip <= 0)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(166));
                    }
                    else
                    {
                        NetRequest.instance.requestInlayCard((uint)PlayerData.instance.passID, (int)PlayerPC.EquipStoneType.Recover, 1);
                        MainBaseBehaviour.procMgr.showWaiting(true);
                    }
                }
                else if (e.fromGameObj.Equals(_critInlayBtn))
                {
                    if (PlayerData.instance.ip <= 0)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(166));
                    }
                    else
                    {
                        NetRequest.instance.requestInlayCard((uint)PlayerData.instance.passID, (int)PlayerPC.EquipStoneType.CriticalHit, 1);
                        MainBaseBehaviour.procMgr.showWaiting(true);
                    }
                }
                else if (e.fromGameObj.Equals(_ipAddBtn))
                {
                    // The confirm box shows string 165 formatted with param3 of FormulaTable row
                    // 180, the same value onOKCB later checks against gold. onOKCB is passed as
                    // the box's callback.
                    FormulaRow formulaIPCost = TableManager.GetItem<FormulaTable, FormulaRow>(180);
                    MainBaseBehaviour.procMgr.showMsgBox3
                        (string.Empty, string.Format(TableManager.GetString(165), formulaIPCost.param3),
                    onOKCB);
                }
                else if (e.fromGameObj.Equals(_lockOnBtn))
                {
                    // The lock-on button, which refreshLock shows while the card is locked, sends
                    // 0. The lock-off button, shown while the card is unlocked, sends 1.
                    NetRequest.instance.requestLockCard((uint)PlayerData.instance.passID, 0);
                    MainBaseBehaviour.procMgr.showWaiting(true);
                }
                else if (e.fromGameObj.Equals(_lockOffBtn))
                {
                    NetRequest.instance.requestLockCard((uint)PlayerData.instance.passID, 1);
                    MainBaseBehaviour.procMgr.showWaiting(true);
                }
                else if (e.fromGameObj.Equals(_gotoEquipmentBtn))
                {
                    // HeroEquip receives a one-element ArrayList holding the equipment manager's
                    // hero ID for this PC, not the PC ID itself. The loading screen is raised
                    // right after the switch.
                    ArrayList args = new ArrayList();
                    args.Add(PlayerData.instance.equipMgr.getHeroID(pc.ID));
                    MainBaseBehaviour.procMgr.switchToProc(eProcID.HeroEquip, args);
                    MainBaseBehaviour.procMgr.showLoading(true);
                }
            }
            else if (e.eventType == NguiEventType.onPress)
            {
                // Presses on the five inlay logos map to indices 0 through 4 in the order hp, atk,
                // def, recover, crit. This is the same order as the inlay buttons above.
                if (e.fromGameObj.Equals(_hpInlayLogo))
                {
                    updateIpInfo(0);
                }
                else if (e.fromGameObj.Equals(_atkInlayLogo))
                {
                    updateIpInfo(1);
                }
                else if (e.fromGameObj.Equals(_defInlayLogo))
                {
                    updateIpInfo(2);
                }
                else if (e.fromGameObj.Equals(_recoverInlayLogo))
                {
                    updateIpInfo(3);
                }
                else if (e.fromGameObj.Equals(_critInlayLogo))
                {
                    updateIpInfo(4);
                }
            }
            return false;
        }

        /// <summary>
        /// Only the transition to visible triggers a full rebuild. Hiding the window leaves its
        /// widgets as they were.
        /// </summary>
        protected override void V_postVisible(bool isVisible)
        {
            if (isVisible == true)
            {
                initInfo();
            }
        }

        /// <summary>
        /// _delList is a jagged array of CustomDel multicast delegates with null holes. For each
        /// non-null entry, the snapshot from GetInvocationList is removed one target at a time. The
        /// entry is then set to null, and each outer row is set to null after its inner loop.
        /// </summary>
        void ReleaseDelList()
        {
            for (int i = 0; i < _delList.Length; i++)
            {
                if (_delList[i] != null)
                {
                    for (int j = 0; j < _delList[i].Length; j++)
                    {
                        if (_delList[i][j] != null)
                        {
                            System.Delegate[] d = _delList[i][j].GetInvocationList();
                            for (int ki = 0; ki < d.Length; ki++)
                            {
                                _delList[i][j] -= (CustomDel)d[ki];
                            }
                            _delList[i][j] = null;
                        }
                    }
                    _delList[i] = null;
                }
            }
        }

        void onOKCB(System.Collections.ArrayList args)
        {
            // Uses the same FormulaTable row 180 as the confirm box. The comparison is strict:
            // with gold 50 and param3 50, no command is sent.
            FormulaRow formulaIPCost = TableManager.GetItem<FormulaTable, FormulaRow>(180);
            if (PlayerData.instance.gold > (int)formulaIPCost.param3)
            {
                NetRequest.instance.requestCommand(37, 0, true);
            }
        }

        public void initInfo()
        {
            // The hero is looked up again on every call, so a PC that has disappeared since the
            // last call is caught here. In that case the proc returns to TrainMain, the window is
            // destroyed, and nothing below runs.
            pc = PlayerData.instance.pcMgr.GetPC((uint)PlayerData.instance.passID);
            if (pc == null)
            {
                MainBaseBehaviour.procMgr.switchToProc(eProcID.TrainMain, null);
                Destroy();
                return;
            }

            GoodGuyTable goodyTable = TableManager.GetTable<GoodGuyTable>();
            GoodGuyRow goodyRow = goodyTable.GetItem((uint)pc.ID);
            // Heroes whose GoodGuyRow class is Enemy get their six skill icon objects, five inlay
            // buttons and five inlay cost objects hidden. Non-enemies get them shown. goodyRow is
            // reused further down for the upgrade count.
            bool isEnemy = goodyRow.classID == (int)PlayerPC.eClassType.Enemy;

            for (int i = 0; i < 3; i++)
            {
                _panelTransform.Find("Right/Skill/Active/Skill/SkillIcon_0" + (i + 1)).gameObject.SetActive(!isEnemy);
                _panelTransform.Find("Right/Skill/Passive/Skill/SkillIcon_0" + (i + 1)).gameObject.SetActive(!isEnemy);
            }

            _hpInlayBtn.SetActive(!isEnemy);
            _atkInlayBtn.SetActive(!isEnemy);
            _defInlayBtn.SetActive(!isEnemy);
            _recoverInlayBtn.SetActive(!isEnemy);
            _critInlayBtn.SetActive(!isEnemy);

            _hpInlayCostObj.SetActive(!isEnemy);
            _atkInlayCostObj.SetActive(!isEnemy);
            _defInlayCostObj.SetActive(!isEnemy);
            _recoverInlayCostObj.SetActive(!isEnemy);
            _critInlayCostObj.SetActive(!isEnemy);

            // iconName starts empty and is filled only when pc.faceIcon is not the empty string.
            // The same variable is later reused for each skill icon name.
            string iconName = string.Empty;
            if (pc.faceIcon != string.Empty)
            {
                iconName = pc.faceIcon;
            }

            //------ 角色框-------------------------------
            IconLoader.Instance.loadIcon(iconName, _cardItem.icon);

            if (pc.isLocked == true)
            {
                _lockOnBtn.SetActive(true);
                _lockOffBtn.SetActive(false);
            }
            else
            {
                _lockOnBtn.SetActive(false);
                _lockOffBtn.SetActive(true);
            }
            // The UID label is enabled only when gDefines.GameMode is Develop, but its text is
            // written either way.
            _cardItem.uIDLabel.enabled = gDefines.GameMode == gDefines.eGameMode.Develop;
            _cardItem.uIDLabel.text = pc.UID.ToString();

            // The star background sprite name is "star" followed by chaData.starNumber; for
            // example, starNumber 4 gives "star4".
            _cardItem.starBG.spriteName = "star" + pc.chaData.starNumber;

            _totalHP.text = pc.realHp.ToString();
            _totalAtk.text = pc.realAtk.ToString();
            _totalRecover.text = pc.realRecover.ToString();
            _totalDef.text = pc.realDef.ToString();
            _totalCrit.text = pc.realComboDmg.ToString();
            _cardItem.setLevel(pc);

            LevelTable levelTable = TableManager.GetTable<LevelTable>();
            LevelRow nextLevelRow = levelTable.GetItem((uint)(pc.level + 1));
            LevelRow levelRow = levelTable.GetItem((uint)pc.level);

            // At the level cap the next-level row is clamped to the row for levelLimit. For
            // example, with level 30 and levelLimit 30, row 31 is swapped for row 30.
            if ((pc.level + 1) > pc.levelLimit)
            {
                nextLevelRow = levelTable.GetItem((uint)pc.levelLimit);
            }

            // Example: with levelExp = 100, nextLevelExp = 250 and pc.exp = 160, the slider shows 0.4 and the
            // label shows 40.0%.
            int nextLevelExp = getExpByType(nextLevelRow, pc.chaData.expType);
            // getExpByType picks the experience value matching chaData.expType from each LevelRow,
            // so two heroes at the same level can have different thresholds.
            int levelExp = getExpByType(levelRow, pc.chaData.expType);

            if (levelRow != null)
            {
                // The slider is set only when the current level's row exists. If it is missing,
                // the slider keeps whatever value it had before.
                _expSlider.value = (float)(pc.exp - levelExp) / (float)(nextLevelExp - levelExp);
            }

            // Float division. When nextLevelExp equals levelExp, as at the level limit, the result is infinity
            // or NaN, and the label shows 0.0%.
            float percentage = (pc.exp - levelExp) * 100f / (nextLevelExp - levelExp);
            _expSliderValue.text = (!float.IsInfinity(percentage) && !float.IsNaN(percentage))
                ? percentage.ToString("F1") + "%" : "0.0%";

            // The description panel is reset to hidden on every rebuild, even if it was open.
            _heroName.text = TableManager.getCardName((uint)pc.chaData.id);
            _heroDescription.text = TableManager.getCardDescription((uint)pc.chaData.id);
            _descriptionCtrl.SetActive(false);

            ////------ 道具需求----------------------------
            ItemTable itemTab = TableManager.GetTable<ItemTable>();
            // upgradeMat is the upgrade material string from the GoodGuyRow. It is parsed into
            // argument data whose entries are read 1-based, with the required count in Params[0].
            string upgradeMat = goodyTable.GetItem((uint)pc.ID).upgradeMat;
            ArgumentDataGroup argumentDataGroup = new ArgumentDataGroup();
            argumentDataGroup.SplitArgumentData(upgradeMat);

            if (itemTab != null)
            {
                // With no materials, all three item slots are hidden and help text 144 is shown in
                // their place.
                if (argumentDataGroup.Count == 0)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        _itemObj[i].gameObject.SetActive(false);
                    }

                    _helpLabel.enabled = true;
                    _helpLabel.text = TableManager.GetString(144);
                }
                else
                {
                    _helpLabel.enabled = false;
                    for (int i = 0; i < argumentDataGroup.Count; i++)
                    {
                        // Entry i + 1 fills slot i. Only three slot widgets are handled here, and
                        // an item ID missing from ItemTable hides that slot rather than stopping
                        // the loop.
                        ItemRow itemRow = itemTab.GetItem((uint)argumentDataGroup.GetArgumentData(i + 1).ID);

                        if (itemRow == null)
                        {
                            _itemObj[i].SetActive(false);
                        }
                        else
                        {
                            _itemObj[i].SetActive(true);
                            ////數量
                            int pcItemNum = PlayerData.instance.itemMgr.GetItem(itemRow.id) == null ? 0 : PlayerData.instance.itemMgr.GetItem(itemRow.id).num;
                            int itemNum = (int)argumentDataGroup.GetArgumentData(i + 1).Params[0];

                            _itemCountLabel[i].text = (pcItemNum >= itemNum)
                                ? "[36B8D2]" + pcItemNum + "[-]/" + itemNum
                                : "[D23636]" + pcItemNum + "[-]/" + itemNum;
                            _itemCheckSprite[i].enabled = (pcItemNum >= itemNum);

                            if (gDefines.GameMode == gDefines.eGameMode.Develop)
                            {
                                // Item IDs appear under the slots only in Develop mode; other
                                // modes clear the label.
                                _itemUIDLabel[i].text = itemRow.id.ToString();
                            }
                            else
                            {
                                _itemUIDLabel[i].text = string.Empty;
                            }

                            ////ICON
                            IconLoader.Instance.loadIcon(itemRow.iconID, _itemIcon[i]);
                        }
                    }

                    ////設定不夠時的格子
                    for (int i = 3; i > argumentDataGroup.Count; i--)
                    {
                        // Hides the slots after the last material. For example, with 1 material
                        // this runs for i = 3 and i = 2 and hides slots 2 and 1.
                        _itemObj[i - 1].gameObject.SetActive(false);
                    }
                }
            }

            ////------屬性--------------------------------
            if (pc.force == (int)PlayerPC.eForceType.Fire)
            {
                // Only Fire, Water, Wood and Light set the property label. Any other force leaves
                // the previous text, while the sprite below is always renamed to "Property_" plus
                // the force number.
                _propertyLabel.text = TableManager.GetString(174);
            }
            else if (pc.force == (int)PlayerPC.eForceType.Water)
            {
                _propertyLabel.text = TableManager.GetString(175);
            }
            else if (pc.force == (int)PlayerPC.eForceType.Wood)
            {
                _propertyLabel.text = TableManager.GetString(176);
            }
            else if (pc.force == (int)PlayerPC.eForceType.Light)
            {
                _propertyLabel.text = TableManager.GetString(177);
            }

            _propertySprite.spriteName = "Property_" + (int)pc.force;

            ////-----職業----------------------------------
            if (pc.chaData.classID == (int)PlayerPC.eClassType.Warrior)
            {
                // Five classes set the job label; other classIDs keep the old text. The sprite
                // name "profession_" plus classID is set regardless.
                _jobLabel.text = TableManager.GetString(145);
            }
            else if (pc.chaData.classID == (int)PlayerPC.eClassType.Mage)
            {
                _jobLabel.text = TableManager.GetString(146);
            }
            else if (pc.chaData.classID == (int)PlayerPC.eClassType.Lord)
            {
                _jobLabel.text = TableManager.GetString(147);
            }
            else if (pc.chaData.classID == (int)PlayerPC.eClassType.Priest)
            {
                _jobLabel.text = TableManager.GetString(148);
            }
            else if (pc.chaData.classID == (int)PlayerPC.eClassType.Enemy)
            {
                _jobLabel.text = TableManager.GetString(151);
            }

            _jobSprite.spriteName = "profession_" + pc.chaData.classID;

            ////主動技能icon
            ActiveSkillInfo actSkillInfo;
            PassiveSkillInfo passSkillInfo;

            for (int index = 0; index < 3; index++)
            {
                // In an empty active slot the icon and level label are disabled, the star grid is
                // emptied, and actSkillID is set to 0, which the click handlers check. Slots 0 and
                // 1 show either the empty label or the lock sprite, depending on player level
                // against row 407's param6 and param11.
                actSkillInfo = pc.GetActiveSkillInfo(index);
                if (actSkillInfo == null)
                {
                    _activeSkillIcon[index].enabled = false;
                    _activeSkillLvLabel[index].enabled = false;
                    _activeStarGrid[index].Reposition(0);
                    actSkillID[index] = 0;

                    switch (index)
                    {
                        case 0:
                            _activeEmptyLabel[index].enabled = (PlayerData.instance.level >= TableManager.GetItem<FormulaTable, FormulaRow>(407).param6) ? true : false;
                            _activeLockSprite[index].enabled = (PlayerData.instance.level < TableManager.GetItem<FormulaTable, FormulaRow>(407).param6) ? true : false;
                            break;
                        case 1:
                            _activeEmptyLabel[index].enabled = (PlayerData.instance.level >= TableManager.GetItem<FormulaTable, FormulaRow>(407).param11) ? true : false;
                            _activeLockSprite[index].enabled = (PlayerData.instance.level < TableManager.GetItem<FormulaTable, FormulaRow>(407).param11) ? true : false;
                            break;
                        case 2:
                            // The third active slot has no level display. When it is empty, both
                            // the empty label and the lock show off, and _activeNoSkill is
                            // activated and enabled.
                            _activeEmptyLabel[index].enabled = false;
                            _activeLockSprite[index].enabled = false;
                            _activeNoSkill.gameObject.SetActive(true);
                            _activeNoSkill.enabled = true;
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    ActiveSkillRow skillRow = actSkillInfo.SkillData;

                    // actSkillID[index] stores the skill ID read later by the click handlers.
                    actSkillID[index] = actSkillInfo.ID;
                    iconName = skillRow.iconIDStr;
                    _activeSkillIcon[index].enabled = true;
                    IconLoader.Instance.loadIcon(iconName, _activeSkillIcon[index]);

                    _activeSkillLvLabel[index].enabled = true;
                    // The "Lv." text comes from the PC's own skill level, while the star count
                    // comes from the skill row.
                    _activeSkillLvLabel[index].text = ("Lv." + pc.GetActiveSkillLevel(index));
                    _activeStarGrid[index].Reposition(skillRow.starNum);
                    _activeEmptyLabel[index].enabled = false;
                    _activeLockSprite[index].enabled = false;

                    if (index == 2)
                    {
                        // With a skill present, the no-skill object stays active but its component
                        // is disabled, so only its visual is hidden.
                        _activeNoSkill.gameObject.SetActive(true);
                        _activeNoSkill.enabled = false;
                    }

                    if (index == 0)
                    {
                        // Only the first active slot controls the revolution marker, shown when
                        // revolutionCount is nonzero. If slot 0 is empty, the marker keeps its
                        // previous state.
                        if (skillRow.revolutionCount != 0)
                        {
                            _revolutionActiveObj.SetActive(true);
                            _revolutionActiveLabel.text = (skillRow.revolutionCount.ToString());
                        }
                        else
                        {
                            _revolutionActiveObj.SetActive(false);
                        }
                    }

                    //-----技能屬性顯示--------------------------------
                    for (int i = 0; i < 6; i++)
                    {
                        // All six color sprites of a slot get the same color from typeID. Dividing
                        // the Color by 255 scales 0–255 components into Unity's 0–1 range. Type
                        // IDs outside 0–3 get white.
                        switch (skillRow.typeID)
                        {
                            case 0:
                                _activeColorSprite[index, i].color = new Color(213f, 107f, 255f, 255f) / 255;
                                break;
                            case 1:
                                _activeColorSprite[index, i].color = new Color(254f, 81f, 33f, 255f) / 255;
                                break;
                            case 2:
                                _activeColorSprite[index, i].color = new Color(41f, 164f, 255f, 255f) / 255;
                                break;
                            case 3:
                                _activeColorSprite[index, i].color = new Color(44f, 219f, 98f, 255f) / 255;
                                break;
                            default:
                                _activeColorSprite[index, i].color = Color.white;
                                break;
                        }
                    }
                }
            }

            ////被動技能icon
            for (int index = 0; index < 3; index++)
            {
                // The passive row mirrors the active one. Every empty passive slot chooses between
                // the empty label and the lock sprite, using param10, param13 and param14 of row
                // 407.
                passSkillInfo = pc.GetPassiveSkillInfo(index);
                if (passSkillInfo == null)
                {
                    _passiveSkillIcon[index].enabled = false;
                    _passiveSkillLvLabel[index].enabled = false;
                    _passiveStarGrid[index].Reposition(0);
                    passSkillID[index] = 0;

                    switch (index)
                    {
                        case 0:
                            _passiveEmptyLabel[index].enabled = (PlayerData.instance.level >= TableManager.GetItem<FormulaTable, FormulaRow>(407).param10) ? true : false;
                            _passiveLockSprite[index].enabled = (PlayerData.instance.level < TableManager.GetItem<FormulaTable, FormulaRow>(407).param10) ? true : false;
                            break;
                        case 1:
                            _passiveEmptyLabel[index].enabled = (PlayerData.instance.level >= TableManager.GetItem<FormulaTable, FormulaRow>(407).param13) ? true : false;
                            _passiveLockSprite[index].enabled = (PlayerData.instance.level < TableManager.GetItem<FormulaTable, FormulaRow>(407).param13) ? true : false;
                            break;
                        case 2:
                            _passiveEmptyLabel[index].enabled = (PlayerData.instance.level >= TableManager.GetItem<FormulaTable, FormulaRow>(407).param14) ? true : false;
                            _passiveLockSprite[index].enabled = (PlayerData.instance.level < TableManager.GetItem<FormulaTable, FormulaRow>(407).param14) ? true : false;
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    PassiveSkillRow skillRow = passSkillInfo.SkillData;
                    passSkillID[index] = passSkillInfo.ID;

                    iconName = skillRow.iconIDStr;
                    _passiveSkillIcon[index].enabled = true;
                    IconLoader.Instance.loadIcon(iconName, _passiveSkillIcon[index]);

                    _passiveSkillLvLabel[index].enabled = true;
                    _passiveSkillLvLabel[index].text = ("Lv." + pc.GetPassiveSkillLevel(index));
                    _passiveStarGrid[index].Reposition(skillRow.starNum);
                    _passiveEmptyLabel[index].enabled = false;
                    _passiveLockSprite[index].enabled = false;

                    // The first passive slot controls the passive revolution marker in the same
                    // way as the first active slot.
                    if (index == 0)
                    {
                        if (skillRow.revolutionCount != 0)
                        {
                            _revolutionPassiveObj.SetActive(true);
                            _revolutionPassiveLabel.text = (skillRow.revolutionCount.ToString());
                        }
                        else
                        {
                            _revolutionPassiveObj.SetActive(false);
                        }
                    }
                }
            }

            // This sprite name is built from pc.force directly. _propertySprite above uses the int
            // cast of the same value.
            _cardItem.iconProperty.spriteName = "Property_" + pc.force;
            _cardItem.jobSprite.spriteName = "profession_" + pc.chaData.classID;

            ////強化材料
            if (pc.level >= pc.chaData.levelMax)
            {
                // At or above chaData.levelMax, the add-exp button gets label 169 and is locked
                // through the outer proc. Below it, the button gets label 102 and is unlocked.
                _addExpLabel.text = TableManager.GetString(169);
                _procHeroInfo.setBtnLock(_addExpBtn, true);
            }
            else
            {
                _addExpLabel.text = TableManager.GetString(102);
                _procHeroInfo.setBtnLock(_addExpBtn, false);
            }

            // The upgrade number is upgradeCount − 1, drawn as digit sprites. For example,
            // upgradeCount 15 shows "1" and "4" in two sprites, and upgradeCount 5 shows "4" in
            // the first sprite with the second hidden.
            if (goodyRow.upgradeCount >= 11)
            {
                _upgradeNumSprite1.enabled = true;
                _upgradeNumSprite2.enabled = true;
                _upgradeNumSprite1.spriteName = ((goodyRow.upgradeCount - 1) / 10).ToString();
                _upgradeNumSprite2.spriteName = ((goodyRow.upgradeCount - 1) % 10).ToString();
            }
            else
            {
                _upgradeNumSprite1.enabled = true;
                _upgradeNumSprite2.enabled = false;
                _upgradeNumSprite1.spriteName = (goodyRow.upgradeCount - 1).ToString();
            }

            // The first upgradeCount fuel sprites take colors from getFuelBarColor, indexed from
            // 1. The remaining sprites up to index 9 are reset to white.
            for (int i = 0; i < goodyRow.upgradeCount; i++)
            {
                _fuelSprite[i].color = ToolsHelp.getFuelBarColor(i + 1);
            }

            for (int i = goodyRow.upgradeCount; i < 10; i++)
            {
                _fuelSprite[i].color = Color.white;
            }

            // The add-exp and success overlays are hidden on every rebuild.
            _addExpShowObj.SetActive(false);
            _successShowObj.SetActive(false);

            // The IP line is refreshed before updateIpShow runs, both from the same PlayerData
            // values.
            updateIpCount();
            updateIpShow();

            // damageAdvantageID 0 means no counter text. Any other ID is looked up in
            // DamageAdvantageTable, and the row's strID gives the displayed string.
            _counterLabel.text = (pc.chaData.damageAdvantageID == 0)
                ? string.Empty
                : TableManager.GetString((uint)TableManager.GetItem<DamageAdvantageTable, DamageAdvantageRow>((uint)pc.chaData.damageAdvantageID).strID);

            // Events from the model collider are forwarded to the first model handler only once
            // its model object exists. Until then the forwarding target is left unchanged.
            if (_procHeroInfo.modelHandlers[0].ModelObj != null)
            {
                _modelCollider.GetComponent<UIForwardEvents>().target = _procHeroInfo.modelHandlers[0].gameObject;
            }
        }

        public void refreshLock()
        {
            // Unlike initInfo, this refresh does not check for a missing PC. It only swaps which
            // lock button is visible.
            pc = PlayerData.instance.pcMgr.GetPC((uint)PlayerData.instance.passID);
            if (pc.isLocked == true)
            {
                _lockOnBtn.SetActive(true);
                _lockOffBtn.SetActive(false);
            }
            else
            {
                _lockOnBtn.SetActive(false);
                _lockOffBtn.SetActive(true);
            }
        }

        /// <summary>
        /// The IP display has three states. At exactly ipLimit it shows just the count. With 0 &lt;
        /// ip below the limit it adds the time text from _ipTime in parentheses. At 0 or below it
        /// hides the count, shows the add button, and shows countdown text 164. A value above
        /// ipLimit fails the equality test and lands in the second state.
        /// </summary>
        public void updateIpCount()
        {
            //------IP顯示----------------------------
            if (PlayerData.instance.ip == PlayerData.instance.ipLimit)
            {
                _ipAddBtn.SetActive(false);
                _ipShowLabel.enabled = true;
                _ipCountLabel.enabled = false;
                _ipShowLabel.text = string.Format(TableManager.GetString(163), PlayerData.instance.ip);
            }
            else
            {
                if (PlayerData.instance.ip > 0)
                {
                    _ipAddBtn.SetActive(false);
                    _ipShowLabel.enabled = true;
                    _ipCountLabel.enabled = false;
                    _ipShowLabel.text = string.Format(TableManager.GetString(163), PlayerData.instance.ip) + "(" + ToolsHelp.convertTimeToStr(_ipTime, true, true) + ")";
                }
                else
                {
                    _ipAddBtn.SetActive(true);
                    _ipShowLabel.enabled = false;
                    _ipCountLabel.enabled = true;
                    _ipCountLabel.text = string.Format(TableManager.GetString(164), ToolsHelp.convertTimeToStr(_ipTime, true, true));
                }
            }
        }
    }
}
