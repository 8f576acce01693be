/*
 * Runs the skill-item bag screen. The proc builds five windows: a header, the item list, a filter
 * menu, a detail panel and a background. It fills the list from the player's skill-item manager
 * and listens for server replies and the skill-limit update event. The list window sorts the items
 * and splits them into active and passive lists; the filter menu picks which split the scroll view
 * shows, and clicking an entry opens the detail panel, whose text comes from the proc's getDetail
 * methods. The public mode flag chooses between selling and learning into the slot given by
 * PlayerData.instance.passSkillIndex. Sell, learn and limit-purchase requests each show a waiting
 * indicator that the matching reply handler hides again.
 */
using System.Collections;
using Mars;
using System.Collections.Generic;
using EldaTor;
using UnityEngine;

/************************************************************************************/
/************************************************************************************/
public class ProcSkillItem : EldaTor.ProcBase
{

    /***********************************/
    protected override void V_Proc_Create()
    {
        // The flag brackets the five AddWnd calls and is cleared once they are done. Each window
        // is also kept in a field so the nested window classes can reach their siblings through
        // the proc.
        bEnableAddWnd = true;
        _uiSkillItem = new UISkillItem(this);
        AddWnd(DefWndNameID.UI_SKILL_ITEM, _uiSkillItem);
        _uiSkillItemList = new UISkillItemList(this);
        AddWnd(DefWndNameID.UI_SKILL_ITEM_LIST, _uiSkillItemList);
        _uiSkillItemSort = new UISkillItemSort(this);
        AddWnd(DefWndNameID.UI_SKILL_ITEM_SORT, _uiSkillItemSort);
        _uiSkillItemInfo = new UISkillItemInfo(this);
        AddWnd(DefWndNameID.UI_SKILL_ITEM_INFO, _uiSkillItemInfo);
        _uiSkillItemBG = new UISkillItemBG(this);
        AddWnd(DefWndNameID.UI_SKILL_ITEM_BG, _uiSkillItemBG);
        bEnableAddWnd = false;

        // The list is filled only after all five fields are assigned, because
        // updateSkillItemListItem reaches _uiSkillItemBG through the proc to set the empty-list
        // label. Data must be refreshed before items: the first call sorts and splits the player's
        // items, the second copies the chosen split into the scroll view.
        _uiSkillItemList.updateSkillItemListData();
        _uiSkillItemList.updateSkillItemListItem();
        // The header counter is set once here; afterwards the item-update reply and the
        // skill-limit event refresh it.
        _uiSkillItem.updateLabel();
    }

    /***********************************/
    protected override void V_Create_End()
    {
        // Only the header, list and background start visible; the filter menu opens from the sort
        // button and the detail panel from a click on a list entry.
        _uiSkillItem.visible = true;
        _uiSkillItemList.visible = true;
        _uiSkillItemSort.visible = false;
        _uiSkillItemInfo.visible = false;
        _uiSkillItemBG.visible = true;
        // Both reply subjects are routed to V_onNetReplySubjectNotify. The skill-limit event goes
        // to localGameUpdater, and V_Proc_Destroy must unregister that same delegate.
        attachNetReplyObserver( Mars.NetReplyCollect.GetReplySubject( eNetCmd.NC_UPDATE_SKILL_ITEM_REPLY ).observer );
        attachNetReplyObserver( Mars.NetReplyCollect.GetReplySubject( eNetCmd.NC_LEARN_SKILL_REPLY ).observer );
        PlayerData.instance.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_SKILL_LIMIT, localGameUpdater);
        // Hides the loading screen once the windows and listeners are in place.
        EldaTor.MainBaseBehaviour.procMgr.showLoading(false);
    }

    /***********************************/
    protected override void V_Proc_Destroy()
    {
        // The reply handlers and localGameUpdater dereference these window fields, so the same
        // teardown also detaches the observers and unregisters the skill-limit handler.
        _uiSkillItem = null;
        _uiSkillItemList = null;
        _uiSkillItemSort = null;
        _uiSkillItemInfo = null;
        _uiSkillItemBG = null;
        ObserverLinker_Destroy();
        // Passes the same localGameUpdater delegate that V_Create_End registered, so the pair
        // matches.
        PlayerData.instance.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_SKILL_LIMIT, localGameUpdater);
        UjUtils.MemFree(UjUtils.eMemFree.ASSET);
    }

    /***********************************/
    protected override void V_onNetReplySubjectNotify(Mars.Subject suject, eSubjectKind notifyKind, ArrayList args)
    {
        // Dispatches server replies: an item-update reply refreshes the list, and a learn reply
        // leaves this screen.
        switch (notifyKind)
        {
            case eSubjectKind.ON_UPDATE_SKILL_ITEM_REPLY:
            {
                // The refresh runs only while the list is visible; if the list is hidden, this
                // handler neither clears the waiting indicator nor resets sellWaitingState.
                if (_uiSkillItemList.visible)
                {
                    _uiSkillItemList.updateSkillItemListData();
                    _uiSkillItemList.updateSkillItemListItem();
                    _uiSkillItem.updateLabel();
                    EldaTor.MainBaseBehaviour.procMgr.showWaiting(false);
                    // sellWaitingState is set only by the detail panel's sell callback, so the
                    // message box appears only for the update that follows a sale and not for
                    // other item updates. Clearing the flag keeps the message from repeating.
                    if (sellWaitingState)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(359));
                        sellWaitingState = false;
                    }
                }
                break;
            }

            case eSubjectKind.ON_LEARN_SKILL_REPLY:
            {
                // Forwards the reply's three arguments (int, bool, int), prefixed by the constant
                // 1, as the argument list of the proc with ID 19. The casts assume the reply
                // carries those types in that order. tweenResetState is set before the switch.
                PlayerData.instance.tweenResetState = true;
                MainBaseBehaviour.procMgr.switchToProc((eProcID)19, new ArrayList {1, (int)args[0], (bool)args[1], (int)args[2] });
                EldaTor.MainBaseBehaviour.procMgr.showWaiting(false);
                break;
            }
        }
    }

    /***********************************/
    void localGameUpdater(eGameDataUpdate eventName, ArrayList args)
    {
        // Handles the player-data event raised after buying more skill capacity. It refreshes the
        // count/limit label, clears the waiting indicator that UISkillItem.onOKCB showed, and
        // shows a message.
        switch (eventName)
        {
            case eGameDataUpdate.ON_UPDATE_SKILL_LIMIT:
            {
                _uiSkillItem.updateLabel();
                MainBaseBehaviour.procMgr.showWaiting(false);
                MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(358));
                break;
            }
        }
    }

    //拿取技能道具詳細資料的方法都是一樣的hardcode，這裡只取其一
    public string getDetail(ActiveSkillRow activeSkillData)
    {
        // Builds the detail text for an active skill row in three parts. First comes a header
        // chosen by typeID: 0 to 3 each have their own string and any other value uses a fallback.
        // Next come the description and a divider, then one line per stat that differs from its
        // neutral value. Each shown value is the base plus its Up field, but the "+" prefix looks
        // at the base alone. Fields compared against 1 are multipliers; the rest are additive and
        // compared against 0.
        string _result = string.Empty;
        switch (activeSkillData.typeID)
        {
            case 0:
                _result = TableManager.GetString(978) + "\n\n";
                break;
            case 1:
                _result = TableManager.GetString(980) + "\n\n";
                break;
            case 2:
                _result = TableManager.GetString(981) + "\n\n";
                break;
            case 3:
                _result = TableManager.GetString(979) + "\n\n";
                break;
            default:
                _result = TableManager.GetString(977) + "\n\n";
                break;
        }
        _result += TableManager.getASkillDescription((uint)activeSkillData.id) + "\n=========================\n\n";

        //冷卻
        if (activeSkillData.reloadTime != 0)
        {
            _result += TableManager.GetString(957) + " ";
            if (activeSkillData.reloadTime > 0) _result += "+";
            // Times print with two decimals. For example, reloadTime 1.5 with reloadTimeUp 0.25
            // prints "+1.75", followed by the suffix string 973.
            _result += (activeSkillData.reloadTime + activeSkillData.reloadTimeUp).ToString("F2");
            _result += " " + TableManager.GetString(973) + "\n";
        }

        //威力
        if (activeSkillData.addPower != 0)
        {
            _result += TableManager.GetString(958) + " ";
            if (activeSkillData.addPower > 0) _result += "+";
            // The int cast truncates toward zero, so a sum of 12.7 prints as 12.
            _result += ((int)(activeSkillData.addPower + activeSkillData.addPowerUp));
            _result += "\n";
        }
        //持續時間
        if (activeSkillData.buffTimeSpan != 0)
        {
            _result += TableManager.GetString(959) + " ";
            if (activeSkillData.buffTimeSpan > 0) _result += "+";
            _result += (activeSkillData.buffTimeSpan + activeSkillData.buffTimeSpaneUp).ToString("F2");
            _result += " " + TableManager.GetString(973) + "\n";
        }

        //減免傷害
        if (activeSkillData.buffDmgReducePCT != 0)
        {
            _result += TableManager.GetString(960) + " ";
            if (activeSkillData.buffDmgReducePCT > 0) _result += "+";
            // Stored as a fraction and shown as a percentage with one decimal: 0.15 becomes
            // "15.0", followed by the suffix string 974.
            _result += ((activeSkillData.buffDmgReducePCT + activeSkillData.buffDmgReducePCTUp) * 100).ToString("F1");
            _result += " " + TableManager.GetString(974) + "\n";
        }
        //攻擊力
        if (activeSkillData.buffAtk != 0)
        {
            _result += TableManager.GetString(961) + " ";
            if (activeSkillData.buffAtk > 0) _result += "+";
            _result += ((int)(activeSkillData.buffAtk + activeSkillData.buffAtkUp));
            _result += "\n";
        }
        //防禦力
        if (activeSkillData.buffDef != 0)
        {
            _result += TableManager.GetString(962) + " ";
            if (activeSkillData.buffDef > 0) _result += "+";
            _result += ((int)(activeSkillData.buffDef + activeSkillData.buffDefUp));
            _result += "\n";
        }
        //移動力
        if (activeSkillData.buffMovePCT != 1)
        {
            // Movement is a multiplier where 1 means no change, so the block is skipped at 1. The
            // text shows the change in percent with no decimals: 1.2 gives 1.2*100-100 = 20,
            // printed as "+20".
            _result += TableManager.GetString(963) + " ";
            if (activeSkillData.buffMovePCT * 100 - 100 > 0) _result += "+";
            _result += ((activeSkillData.buffMovePCT + activeSkillData.buffMovePCTUp) * 100 - 100).ToString("F0");
            _result += " " + TableManager.GetString(974) + "\n";
        }
        //爆擊率
        if (activeSkillData.buffCrit != 0)
        {
            _result += TableManager.GetString(964) + " ";
            if (activeSkillData.buffCrit > 0) _result += "+";
            _result += ((activeSkillData.buffCrit + activeSkillData.buffCritUp) * 100).ToString("F1");
            _result += " " + TableManager.GetString(974) + "\n";
        }
        //爆擊傷害
        if (activeSkillData.buffCritDmg != 0)
        {
            _result += TableManager.GetString(965) + " ";
            if (activeSkillData.buffCritDmg > 0) _result += "+";
            _result += ((int)(activeSkillData.buffCritDmg + activeSkillData.buffCritDmgUp));
            _result += "\n";
        }
        //攻速
        if (activeSkillData.buffAtkSpdPCT != 1)
        {
            _result += TableManager.GetString(966) + " ";
            // Attack speed is also a multiplier skipped at 1. The text shows 100 divided by the
            // sum, minus 1, with one decimal and an "x" prefix when the base result is positive; a
            // value of 50 prints "x1.0" and 25 prints "x3.0".
            if (100.0f / activeSkillData.buffAtkSpdPCT - 1 > 0) _result += "x";
            float _temp = 100.0f / (activeSkillData.buffAtkSpdPCT + activeSkillData.buffAtkSpdPCTUp) - 1;
            _result += _temp.ToString("F1");
            _result += " " + TableManager.GetString(974) + "\n";
        }
        //攻撃範圍
        if (activeSkillData.buffAtkRangePCT != 1)
        {
            _result += TableManager.GetString(967) + " ";
            // Range prints the raw base multiplier with two decimals and an "x" when positive, so
            // 1.5 gives "x1.50"; only the base value is shown here.
            if (activeSkillData.buffAtkRangePCT > 0) _result += "x";
            _result += activeSkillData.buffAtkRangePCT.ToString("F2");
            _result += " " + TableManager.GetString(976) + "\n";
        }
        //回復Hp
        if (activeSkillData.buffHpRcv != 0)
        {
            _result += TableManager.GetString(968) + " ";
            if (activeSkillData.buffHpRcv > 0) _result += "+";
            _result += ((int)(activeSkillData.buffHpRcv + activeSkillData.buffHpRcvUp));
            _result += "\n";
        }
        //吸血bPercent
        if (activeSkillData.buffStealHPPCT != 0)
        {
            _result += TableManager.GetString(969) + " ";
            if (activeSkillData.buffStealHPPCT > 0) _result += "+";
            _result += ((activeSkillData.buffStealHPPCT + activeSkillData.buffStealHPPCTUp) * 100).ToString("F1");
            _result += " " + TableManager.GetString(974) + "\n";
        }

        // A row whose stats are all neutral yields only the header, the description and the
        // divider.
        return _result;
    }

    public string getDetail(PassiveSkillRow passiveSkillData)
    {
        // Passive details follow the same pattern as the active version: a fixed header, the
        // description, a divider, then one line per nonzero stat. Each line shows base plus Up,
        // with the "+" judged from the base.
        string _result = string.Empty;
        _result = TableManager.GetString(982) + "\n\n";
        _result += TableManager.getPSkillDescription((uint)passiveSkillData.id) + "\n=========================\n\n";

        //增加藍血
        if (passiveSkillData.addMaxHp != 0)
        {
            _result += TableManager.GetString(970) + " ";
            if (passiveSkillData.addMaxHp > 0) _result += "+";
            _result += ((int)(passiveSkillData.addMaxHp + passiveSkillData.addMaxHpUp));
            _result += "\n";
        }
        //增加攻擊力
        if (passiveSkillData.addAtk != 0)
        {
            _result += TableManager.GetString(961) + " ";
            if (passiveSkillData.addAtk > 0) _result += "+";
            _result += ((int)(passiveSkillData.addAtk + passiveSkillData.addAtkUp));
            _result += "\n";
        }
        //增加防禦力
        if (passiveSkillData.addDef != 0)
        {
            _result += TableManager.GetString(962) + " ";
            if (passiveSkillData.addDef > 0) _result += "+";
            _result += ((int)(passiveSkillData.addDef + passiveSkillData.addDefUp));
            _result += "\n";
        }
        //增加攻速
        if (passiveSkillData.addAtkTimeInterval != 0)
        {
            _result += TableManager.GetString(971) + " ";
            if (passiveSkillData.addAtkTimeInterval > 0) _result += "+";
            // The attack interval prints two decimals and uses the same suffix string 973 as the
            // cooldown and duration lines.
            _result += (passiveSkillData.addAtkTimeInterval + passiveSkillData.addAtkTimeIntervalUp).ToString("F2");
            _result += " " + TableManager.GetString(973) + "\n";
        }
        //增加移速
        if (passiveSkillData.addMov != 0)
        {
            _result += TableManager.GetString(963) + " ";
            if (passiveSkillData.addMov > 0) _result += "+";
            // Movement here is additive rather than a multiplier; the sum is truncated to int and
            // followed by the suffix string 975.
            _result += ((int)(passiveSkillData.addMov + passiveSkillData.addMovUp));
            _result += " " + TableManager.GetString(975) + "\n";
        }
        //增加爆擊
        if (passiveSkillData.addCrit != 0)
        {
            _result += TableManager.GetString(964) + " ";
            if (passiveSkillData.addCrit > 0) _result += "+";
            _result += ((passiveSkillData.addCrit + passiveSkillData.addCritUp) * 100).ToString("F1");
            _result += " " + TableManager.GetString(974) + "\n";
        }
        //增加爆擊傷害
        if (passiveSkillData.addCritD != 0)
        {
            _result += TableManager.GetString(965) + " ";
            if (passiveSkillData.addCritD > 0) _result += "+";
            _result += ((int)(passiveSkillData.addCritD + passiveSkillData.addCritDUp));
            _result += "\n";
        }
        //增加回復
        if (passiveSkillData.addReg != 0)
        {
            _result += TableManager.GetString(968) + " ";
            if (passiveSkillData.addReg > 0) _result += "+";
            _result += ((int)(passiveSkillData.addReg + passiveSkillData.addRegUp));
            _result += "\n";
        }
        //增加攻擊範圍
        if (passiveSkillData.atkRangeUp != 0 || passiveSkillData.atkRange != 0)
        {
            // Shown when either the base or the Up part is nonzero, so an Up-only bonus still
            // appears, just without a "+". The sum is scaled by 100 and truncated, so 0.255 gives
            // 25.
            _result += TableManager.GetString(967) + " ";
            if (passiveSkillData.atkRange > 0) _result += "+";
            _result += ((int)((passiveSkillData.atkRange + passiveSkillData.atkRangeUp) * 100));
            _result += " " + TableManager.GetString(975) + "\n";
        }
        //增加吸血
        if (passiveSkillData.addStealHPPCT != 0)
        {
            _result += TableManager.GetString(969) + " ";
            if (passiveSkillData.addStealHPPCT > 0) _result += "+";
            _result += ((passiveSkillData.addStealHPPCT + passiveSkillData.addStealHPPCTUp) * 100).ToString("F1");
            _result += " " + TableManager.GetString(974) + "\n";
        }
        //增加冷卻時間
        if (passiveSkillData.coolDownTime != 0)
        {
            _result += TableManager.GetString(972) + " ";
            // The sign is flipped for display, so the "+" goes with a negative base value.
            if (passiveSkillData.coolDownTime < 0) _result += "+";
            // A base of -0.5 with no Up prints "+0.5".
            _result += ((passiveSkillData.coolDownTime + passiveSkillData.coolDownTimeUp) * -1).ToString("F1");
            _result += " " + TableManager.GetString(973) + "\n";
        }
        // A nonzero triggerActiveSkillID appends, after another divider, the triggered active
        // skill's details at level 1.
        if (passiveSkillData.triggerActiveSkillID != 0)
        {
            _result += "\n=========================\n\n";
            _result += getTriggerDetail(passiveSkillData.triggerActiveSkillID, 1);
        }
        return _result;
    }

    public string getTriggerDetail(int skillID, int curLv)
    {
        // Describes an active skill by ID at a given level. The table row is wrapped in an
        // ActiveSkillInfo for curLv, and the shown values come from that object's properties
        // rather than base-plus-Up sums. Line formats match getDetail for active rows, but the
        // header is the skill name in brackets and the divider is dashed.
        string _result = string.Empty;
        ActiveSkillInfo activeInfo;
        ActiveSkillRow info = TableManager.GetItem<ActiveSkillTable, ActiveSkillRow>((uint)skillID);
        activeInfo = new ActiveSkillInfo(info, curLv);

        _result = "【" + TableManager.getActiveSkillName((uint)skillID) + "】\n";
        _result += TableManager.getASkillDescription((uint)activeInfo.ID);
        _result += "\n\n--------------------------------------------------\n\n";

        //冷卻
        if (activeInfo.ReloadTime != 0)
        {
            _result += TableManager.GetString(957) + " ";
            if (activeInfo.ReloadTime > 0) _result += "+";
            _result += activeInfo.ReloadTime.ToString("F2");
            _result += " " + TableManager.GetString(973) + "\n";
        }

        //威力
        if (activeInfo.AddPower != 0)
        {
            _result += TableManager.GetString(958) + " ";
            if (activeInfo.AddPower > 0) _result += "+";
            _result += ((int)activeInfo.AddPower);
            _result += "\n";
        }
        //持續時間
        if (activeInfo.BuffTimeSpan != 0)
        {
            _result += TableManager.GetString(959) + " ";
            if (activeInfo.BuffTimeSpan > 0) _result += "+";
            _result += activeInfo.BuffTimeSpan.ToString("F2");
            _result += " " + TableManager.GetString(973) + "\n";
        }

        //減免傷害
        if (activeInfo.BuffDmgReducePCT != 0)
        {
            _result += TableManager.GetString(960) + " ";
            if (activeInfo.BuffDmgReducePCT > 0) _result += "+";
            _result += (activeInfo.BuffDmgReducePCT * 100).ToString("F1");
            _result += " " + TableManager.GetString(974) + "\n";
        }
        //攻擊力
        if (activeInfo.BuffAtk != 0)
        {
            _result += TableManager.GetString(961) + " ";
            if (activeInfo.BuffAtk > 0) _result += "+";
            _result += ((int)activeInfo.BuffAtk);
            _result += "\n";
        }
        //防禦力
        if (activeInfo.BuffDef != 0)
        {
            _result += TableManager.GetString(962) + " ";
            if (activeInfo.BuffDef > 0) _result += "+";
            _result += ((int)activeInfo.BuffDef);
            _result += "\n";
        }
        //移動力
        if (activeInfo.BuffMovePCT != 1)
        {
            _result += TableManager.GetString(963) + " ";
            if (activeInfo.BuffMovePCT * 100 - 100 > 0) _result += "+";
            _result += (activeInfo.BuffMovePCT * 100 - 100).ToString("F0");
            _result += " " + TableManager.GetString(974) + "\n";
        }
        //爆擊率
        if (activeInfo.BuffCrit != 0)
        {
            _result += TableManager.GetString(964) + " ";
            if (activeInfo.BuffCrit > 0) _result += "+";
            _result += (activeInfo.BuffCrit * 100).ToString("F1");
            _result += " " + TableManager.GetString(974) + "\n";
        }
        //爆擊傷害
        if (activeInfo.BuffCritDmg != 0)
        {
            _result += TableManager.GetString(965) + " ";
            if (activeInfo.BuffCritDmg > 0) _result += "+";
            _result += ((int)activeInfo.BuffCritDmg);
            _result += "\n";
        }
        //攻速
        if (activeInfo.BuffAtkSpdPCT != 1)
        {
            _result += TableManager.GetString(966) + " ";
            if (100.0f / activeInfo.BuffAtkSpdPCT - 1 > 0) _result += "x";
            // Same conversion as in getDetail: a multiplier of 50 prints "x1.0".
            float _temp = 100.0f / activeInfo.BuffAtkSpdPCT - 1;
            _result += _temp.ToString("F1");
            _result += " " + TableManager.GetString(974) + "\n";
        }
        //攻撃範圍
        if (activeInfo.BuffAtkRangePCT != 1)
        {
            _result += TableManager.GetString(967) + " ";
            if (activeInfo.BuffAtkRangePCT > 0) _result += "x";
            _result += activeInfo.BuffAtkRangePCT.ToString("F2");
            _result += " " + TableManager.GetString(976) + "\n";
        }
        //回復Hp
        if (activeInfo.BuffHpRcv != 0)
        {
            _result += TableManager.GetString(968) + " ";
            if (activeInfo.BuffHpRcv > 0) _result += "+";
            _result += ((int)activeInfo.BuffHpRcv);
            _result += "\n";
        }
        //吸血bPercent
        if (activeInfo.BuffStealHPPCT != 0)
        {
            _result += TableManager.GetString(969) + " ";
            if (activeInfo.BuffStealHPPCT > 0) _result += "+";
            _result += (activeInfo.BuffStealHPPCT * 100).ToString("F1");
            _result += " " + TableManager.GetString(974) + "\n";
        }
        return _result;
    }

    private string getAddValue(int value)
    {
        // Wraps a value in an NGUI color tag and parentheses, adding "+" only for positive values:
        // 5 gives "[36B8D2](+5)[-]" and 0 gives "[36B8D2](0)[-]".
        string _result = "[36B8D2](";
        if (value > 0) _result += "+";
        _result += value + ")[-]";
        return _result;
    }

    private string getAddValue(float value,string type)
    {
        // Float overload that formats with the given format string, so 1.5 with "F1" gives
        // "[36B8D2](+1.5)[-]".
        string _result = "[36B8D2](";
        if (value > 0) _result += "+";
        _result += value.ToString(type) + ")[-]";
        return _result;
    }

    /***********************************/
    public class UISkillItem : EldaTor.WndBase
    {
        /// <summary>
        /// Header window: shows the item count against the limit, opens the filter menu and starts
        /// the skill-limit purchase.
        /// </summary>
        ProcSkillItem _procSkillItem;
        public UISkillItem(EldaTor.ProcBase proc)
            : base(proc)
        {
            _prefabName = "UIBagSkillView";
            _pixelPerfect = false;
        }

        UnityEngine.GameObject _sortMenuBtn;
        UnityEngine.GameObject _addLimitBtn;
        UILabel _amountLabel;

        //***********************************
        protected override void V_Create()
        {
            // The sort button is active only in sell mode (mode true); in learn mode
            // UISkillItemList.V_Create fixes the list filter instead.
            _sortMenuBtn = _panelTransform.Find("SortBtn").gameObject;
            _addLimitBtn = _panelTransform.Find("CountLabel/Sprite (plus)").gameObject;
            _amountLabel = _panelTransform.Find("CountLabel/Label").GetComponent<UILabel>();
            _procSkillItem = proc as ProcSkillItem;
            if (_procSkillItem.mode == true)
            {
                _sortMenuBtn.SetActive(true);
            }
            else
            {
                _sortMenuBtn.SetActive(false);
            }
        }

        //***********************************
        protected override void V_ProcessLabel()
        {
            SetUILabel("Title/Label_title", TableManager.GetString(340));
            SetUILabel("SortBtn/Label", TableManager.GetString(341));
        }

        //***********************************
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            // Returns true for handled clicks, including clicks with no sender object. Clicks on
            // other objects and all non-click events return false.
            bool ret = false;
            if (e.eventType == NguiEventType.onClick)
            {
                if (e.fromGameObj == null)
                {
                }
                else if (e.fromGameObj.Equals(_sortMenuBtn))
                {
                    _procSkillItem._uiSkillItemSort.visible = true;
                }
                else if (e.fromGameObj.Equals(_addLimitBtn))
                {
                    // The formula row supplies the purchase rules. param1 caps how many times the
                    // limit can be bought (compared with buySkillLimitCount), param3 is the gold
                    // price, and param2 is the second argument of the confirmation text. The
                    // checks run in that order, so a player at the cap sees the cap message even
                    // without enough gold.
                    FormulaRow formulaInfo = TableManager.GetItem<FormulaTable, FormulaRow>((uint)eFormulaConstID.CARD_LIMIT_COST);
                    //判斷是否達到增加上限的次數
                    if (PlayerData.instance.buySkillLimitCount >= formulaInfo.param1)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(1052));
                    }
                    else if (PlayerData.instance.gold < formulaInfo.param3)
                    {
                        MainBaseBehaviour.procMgr.showErrorMsgBox((int)errorType.gold, null);
                    }
                    else
                    {
                        string str = TableManager.GetString(1051);
                        // The server request is sent from onOKCB, which is passed as this box's
                        // callback.
                        MainBaseBehaviour.procMgr.showMsgBox2(string.Empty, string.Format(str, formulaInfo.param3, formulaInfo.param2), onOKCB);
                    }
                    
                }
                else
                {
                    return ret;
                }
                ret = true;
            }
            return ret;
        }

        public void updateLabel()
        {
            // Shows owned items over the current limit, for example "12/30".
            _amountLabel.text = PlayerData.instance.skillItemMgr.GetSkillItemCount() + "/" + PlayerData.instance.skillLimit;
            
        }

        void onOKCB(ArrayList args)
        {
            // The waiting indicator shown here is hidden by localGameUpdater when the skill-limit
            // update arrives.
            NetRequest.instance.requestCommand((int)CommandType.BUY_SKILL_LIMIT);
            EldaTor.MainBaseBehaviour.procMgr.showWaiting(true);
        }
    }


    /***********************************/
    public class UISkillItemSort : EldaTor.WndBase  //管理排序方式的選單
    {
        /// <summary>
        /// Filter menu. Each button sets the list's curListType and rebuilds the visible items
        /// without re-sorting, since the active and passive splits already exist.
        /// </summary>
        ProcSkillItem _procSkillItem;
        public UISkillItemSort(EldaTor.ProcBase proc)
            : base(proc)
        {
            _prefabName = "UIBagSkillView_Sort";
            _pixelPerfect = false;
        }

        UnityEngine.GameObject _bgObj;
        UnityEngine.GameObject _cancelBtn;
        UnityEngine.GameObject _allBtn;
        UnityEngine.GameObject _activeBtn;
        UnityEngine.GameObject _passiveBtn;

        //***********************************
        protected override void V_Create()
        {
            _bgObj = _panelTransform.Find("BGSprite_black").gameObject;
            _cancelBtn = _panelTransform.Find("Btn_Cancel").gameObject;
            _allBtn = _panelTransform.Find("Btn1_All").gameObject;
            _activeBtn = _panelTransform.Find("Btn2_Active").gameObject;
            _passiveBtn = _panelTransform.Find("Btn3_Passive").gameObject;
            _procSkillItem = proc as ProcSkillItem;
        }

        //***********************************
        protected override void V_ProcessLabel()
        {
            SetUILabel("Btn1_All/Label", TableManager.GetString(342));
            SetUILabel("Btn2_Active/Label", TableManager.GetString(343));
            SetUILabel("Btn3_Passive/Label", TableManager.GetString(344));
            SetUILabel("Label", TableManager.GetString(348));
        }

        //***********************************
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool ret = false;
            // Clicking one of the three filter buttons changes the list and closes the menu, while
            // cancel only closes it. A press on the dark background also closes the menu, so
            // tapping outside dismisses it.
            if (e.eventType == NguiEventType.onClick)
            {
                if (e.fromGameObj == null)
                {
                }
                else if (e.fromGameObj.Equals(_cancelBtn))
                {
                    visible = false;
                }
                else if (e.fromGameObj.Equals(_allBtn))
                {
                    _procSkillItem._uiSkillItemList.curListType = UISkillItemList.listType.all;
                    _procSkillItem._uiSkillItemList.updateSkillItemListItem();
                    visible = false;
                }
                else if (e.fromGameObj.Equals(_activeBtn))
                {
                    _procSkillItem._uiSkillItemList.curListType = UISkillItemList.listType.active;
                    _procSkillItem._uiSkillItemList.updateSkillItemListItem();
                    visible = false;
                }
                else if (e.fromGameObj.Equals(_passiveBtn))
                {
                    _procSkillItem._uiSkillItemList.curListType = UISkillItemList.listType.passive;
                    _procSkillItem._uiSkillItemList.updateSkillItemListItem();
                    visible = false;
                }
                else
                {
                    return ret;
                }
                ret = true;
            }
            else if (e.eventType == NguiEventType.onPress)
            {
                // Presses on anything other than the background return false.
                if (e.fromGameObj.Equals(_bgObj))
                {
                    visible = false;
                    ret = true;
                }
            }
            return ret;
        }
    }
    /***********************************/
    public class UISkillItemList : EldaTor.WndBase  //實際列出技能道具清單
    {

        /// <summary>
        /// Selects which split of the items the scroll view shows. In sell mode the field keeps its
        /// default value, all.
        /// </summary>
        public enum listType { all, active, passive }

        ProcSkillItem _procSkillItem;
        public UISkillItemList(EldaTor.ProcBase proc)
            : base(proc)
        {
            _prefabName = "SV_BagSkillView";
            _bUIRoot = false;
            _pixelPerfect = false;
        }

        UjScrollView _scrollView;

        //***********************************
        protected override void V_Create()
        {
            // The scroll view is linked to its item template here, before updateSkillItemListItem
            // calls SetContent.
            _scrollView = _panelGameObj.GetComponent<UjScrollView>();
            _scrollView.InitLink(_panelGameObj, "Item_SkillView");
            _scrollView.Reposition();

            // updateSkillItemListData and updateSkillItemListItem call Clear on these lists, so
            // they rely on V_Create having run first.
            _totalList = new List<SkillItem>();
            _activeSkillList = new List<SkillItem>();
            _passiveSkillList = new List<SkillItem>();
            _finalShowList = new List<SkillItem>();
            activeSkillTable = TableManager.GetTable<ActiveSkillTable>();
            passiveSkillTable = TableManager.GetTable<PassiveSkillTable>();
            _procSkillItem = proc as ProcSkillItem;
            // In learn mode the filter follows the target slot: passSkillIndex 0 to 2 shows active
            // items, and 3 or above shows passive ones. This matches the slot split used by the
            // detail panel's learn button.
            if (_procSkillItem.mode == false)
            {
                if (PlayerData.instance.passSkillIndex < 3)
                {
                    curListType = listType.active;
                }
                else if (PlayerData.instance.passSkillIndex >= 3)
                {
                    curListType = listType.passive;
                }
            }
        }

        //***********************************
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            // Every event is reported as handled. A click on an object carrying KeyDataScript
            // opens the detail panel for the UID stored in its key.
            bool ret = true;
            if (e.eventType == NguiEventType.onClick)
            {
                GameObject item = null;
                item = e.fromGameObj.gameObject;
                KeyDataScript keyDataScript = item.GetComponent<KeyDataScript>();
                if (keyDataScript != null)
                {
                    OnSelectItem(keyDataScript.key, item.gameObject);
                    return true;
                }
            }
            return ret;
        }

        //***********************************
        public List<SkillItem> _totalList;
        public List<SkillItem> _activeSkillList;
        public List<SkillItem> _passiveSkillList;
        public List<SkillItem> _finalShowList;
        ActiveSkillTable activeSkillTable;
        PassiveSkillTable passiveSkillTable;
        public listType curListType;

        public void updateSkillItemListData()
        {
            // Rebuilds the splits from the manager's current items, sorted active first and then
            // by ascending skillID. For example, active 7, passive 2 and active 3 sort to active
            // 3, active 7, passive 2.
            _totalList.Clear();
            _activeSkillList.Clear();
            _passiveSkillList.Clear();

            _totalList = PlayerData.instance.skillItemMgr.GetSkillItemList();
            _totalList.Sort((x, y) =>
            {
                // true.CompareTo(false) is 1, and negating it to -1 puts active items ahead of
                // passive ones.
                if (x.isActive != y.isActive)
                    return -(x.isActive.CompareTo(y.isActive));
                else
                    if (x.skillID != y.skillID)
                        return x.skillID.CompareTo(y.skillID);
                    else
                        return 0;
            }
            );

            // The loop walks the sorted list, so each split keeps the same order.
            for (int i = 0; i < _totalList.Count; i++)
            {
                if (_totalList[i].isActive)
                {
                    _activeSkillList.Add(_totalList[i]);
                }
                else
                {
                    _passiveSkillList.Add(_totalList[i]);
                }
            }
        }

        public void updateSkillItemListItem()
        {
            // Copies the split chosen by curListType into _finalShowList for the scroll view. The
            // background's empty-list text is enabled only when that split has no items, and each
            // split has its own text.
            _finalShowList.Clear();
            if (curListType == listType.active)
            {
                _finalShowList = new List<SkillItem>(_activeSkillList);
                _procSkillItem._uiSkillItemBG.setLabel((_activeSkillList.Count == 0) ? true : false, TableManager.GetString(161));
            }
            else if (curListType == listType.passive)
            {
                _finalShowList = new List<SkillItem>(_passiveSkillList);
                _procSkillItem._uiSkillItemBG.setLabel((_passiveSkillList.Count == 0) ? true : false, TableManager.GetString(162));
            }
            else
            {
                _finalShowList = new List<SkillItem>(_totalList);
                _procSkillItem._uiSkillItemBG.setLabel((_totalList.Count == 0) ? true : false, TableManager.GetString(362));
            }
            // The scroll view calls dynamicUpdateItem for each slot it fills.
            _scrollView.SetContent(_finalShowList.Count, dynamicUpdateItem);
        }

        //***********************************
        void dynamicUpdateItem(Transform obj, int index)
        {
            // Slots whose index is past the end of _finalShowList are hidden instead of filled.
            GameObject item = obj.gameObject;
            if (index >= _finalShowList.Count)
            {
                item.SetActive(false);
                return;
            }
            item.SetActive(true);

            // Each slot stores its item's UID in KeyDataScript, adding the component on first use,
            // and V_OnNguiWndEvent reads it back on click. The uint UID is cast to int for the key
            // and back to uint in OnSelectItem.
            KeyDataScript KeyDataScript = obj.GetComponent<KeyDataScript>();
            if (KeyDataScript == null)
            {
                KeyDataScript = item.AddComponent<KeyDataScript>();
            }
            uint UID = _finalShowList[index].UID;
            KeyDataScript.key = (int)UID;
            proccessBtn(item, _finalShowList[index]);
        }

        //***********************************
        public void OnSelectItem(int UID, GameObject item)
        {
            // Looks the item up again by UID from the manager, shows the detail panel, then fills
            // it.
            SkillItem skillItem = PlayerData.instance.skillItemMgr.GetSkillItem((uint)UID);
            _procSkillItem._uiSkillItemInfo.visible = true;
            _procSkillItem._uiSkillItemInfo.RefreshSkillInfo(skillItem);
        }

        //***********************************
        private void proccessBtn(GameObject listObj, SkillItem skillItem)
        {
            // Fills one list slot with the icon, a label, the star count and the star colors. All
            // six star sprites are looked up on every call, and the row's starNum is handed to the
            // grid's Reposition.
            Transform listTransform = listObj.transform;

            UITexture starTexture = listTransform.Find("SkillIcon").GetComponent<UITexture>();
            UILabel UIDLabel = listTransform.Find("UID").GetComponent<UILabel>();
            UIHorizontalCenterGrid starCenterGrid = listTransform.Find("CenterGrid").GetComponent<UIHorizontalCenterGrid>();
            UISprite[] starColorSprite = new UISprite[6];
            for (int i = 0; i < 6; i++)
            {
                starColorSprite[i] = listTransform.Find("CenterGrid/Sprite_color_" + (i + 1)).GetComponent<UISprite>();
            }

            if (skillItem.isActive == true)
            {
                ActiveSkillRow _skillData = activeSkillTable.GetItem((uint)skillItem.skillID);
                IconLoader.Instance.loadIcon(_skillData.iconIDStr, starTexture);
                // The UID/skillID label is filled only in Develop game mode and blanked otherwise.
                if (gDefines.GameMode == gDefines.eGameMode.Develop)
                {
                    UIDLabel.text = "#" + skillItem.UID + "/ " + skillItem.skillID;
                }
                else
                {
                    UIDLabel.text = string.Empty;
                }
                starCenterGrid.Reposition(_skillData.starNum);
                for (int i = 0; i < 6; i++)
                {
                    // Active star colors depend on typeID: 0 to 3 each have a color and any other
                    // value gets white. Color takes components from 0 to 1, so each 0-255 value is
                    // divided by 255; 255 becomes 1.0.
                    switch (_skillData.typeID)
                    {
                        case 0:
                            starColorSprite[i].color = new Color(213, 107, 255, 255) / 255.0f;
                            break;
                        case 1:
                            //red
                            starColorSprite[i].color = new Color(254, 81, 33, 255) / 255.0f;
                            break;
                        case 2:
                            starColorSprite[i].color = new Color(41, 164, 255, 255) / 255.0f;
                            break;
                        case 3:
                            starColorSprite[i].color = new Color(44, 219, 98, 255) / 255.0f;
                            break;
                        default:
                            starColorSprite[i].color = Color.white;
                            break;
                    }
                }

            }
            else
            {
                PassiveSkillRow _skillData = passiveSkillTable.GetItem((uint)skillItem.skillID);
                IconLoader.Instance.loadIcon(_skillData.iconIDStr, starTexture);
                if (gDefines.GameMode == gDefines.eGameMode.Develop)
                {
                    UIDLabel.text = "#" + skillItem.UID + "/ " + skillItem.skillID;
                }
                else
                {
                    UIDLabel.text = string.Empty;
                }
                starCenterGrid.Reposition(_skillData.starNum);
                // Passive items always get white stars.
                for (int i = 0; i < 6; i++)
                {
                    starColorSprite[i].color = Color.white;
                }
            }
        }

    }

    /***********************************/
    public class UISkillItemInfo : EldaTor.WndBase
    {

        /// <summary>
        /// Detail panel: shows the selected item's icon, stars, name, price or learn cost, level
        /// progress and detail text, and sends the sell or learn request.
        /// </summary>
        ProcSkillItem procSkillItem;

        public UISkillItemInfo(EldaTor.ProcBase proc)
            : base(proc)
        {
            _prefabName = "UIBagSkillViewInfo";
            _pixelPerfect = false;
        }

        // 按鈕
        UnityEngine.GameObject _bgObj;
        UnityEngine.GameObject _noBtn;
        UnityEngine.GameObject _learnBtn;
        UnityEngine.GameObject _sellBtn;

        // 字樣
        UILabel _lvInfoLabel;
        UILabel _skillName;
        UILabel _costTitleLabel;
        UILabel _costLabel;

        // ICON
        UITexture _skillIcon;
        UIHorizontalCenterGrid _starGrid;
        /// <summary>
        /// One sprite per star slot, found in V_Create under CenterGrid/Sprite_color_1 through
        /// Sprite_color_6.
        /// </summary>
        UISprite[] _starColorSprite = new UISprite[6];

        // 數據
        private bool _isActive = true;
        /// <summary>
        /// _isActive and _skillID remember the item chosen in RefreshSkillInfo so that SetItemData
        /// can build its text later.
        /// </summary>
        private int _skillID;

        // Sub ScrollView
        UjScrollView _cardSView;
        /// <summary>
        /// UID of the shown item, sent by both the sell request and the learn request.
        /// </summary>
        public uint onSelectItemUID;

        ActiveSkillTable activeSkillTable;
        PassiveSkillTable passiveSkillTable;
        LevelTable levelTable;

        //***********************************
        protected override void V_Create()
        {
            // 取得按鈕
            _bgObj = _panelTransform.Find("Main/Sprites/BGSprite").gameObject;
            _noBtn = _panelTransform.Find("Main/Button_no").gameObject;
            _learnBtn = _panelTransform.Find("Main/Button_yes_learn").gameObject;
            _sellBtn = _panelTransform.Find("Main/Button_yes_sell").gameObject;

            _lvInfoLabel = _panelTransform.Find("Main/Skill/Label_Lv").GetComponent<UILabel>();
            _skillName = _panelTransform.Find("Main/skillNameLabel").GetComponent<UILabel>();
            _costTitleLabel = _panelTransform.Find("Main/ShowMoney/ShowMoney_title").GetComponent<UILabel>();
            _costLabel = _panelTransform.Find("Main/ShowMoney/ShowMoney_label").GetComponent<UILabel>();

            _skillIcon = _panelTransform.Find("Main/Skill/skillicon/SkillIcon").GetComponent<UITexture>();
            _starGrid = _panelTransform.Find("Main/Skill/skillicon/CenterGrid").GetComponent<UIHorizontalCenterGrid>();
            for (int i = 0; i < 6; i++)
            {
                _starColorSprite[i] = _panelTransform.Find("Main/Skill/skillicon/CenterGrid/Sprite_color_" + (i + 1)).GetComponent<UISprite>();
            }
            _cardSView = _panelTransform.Find("SV_label").GetComponent<UjScrollView>();
            // The detail-text scroll view is linked with no item name; RefreshSkillInfo later
            // gives it exactly one entry.
            _cardSView.InitLink(_cardSView.gameObject, null);
            _cardSView.Reposition();

            // 欄位
            activeSkillTable = TableManager.GetTable<ActiveSkillTable>();
            passiveSkillTable = TableManager.GetTable<PassiveSkillTable>();
            levelTable = TableManager.GetTable<LevelTable>();
            procSkillItem = proc as ProcSkillItem;
        }

        //***********************************
        protected override void V_ProcessLabel()
        {
            SetUILabel("Main/Button_no/Label", TableManager.GetSysString(1027));
            SetUILabel("Main/Button_yes_sell/Label", TableManager.GetString(718));
            SetUILabel("Main/Button_yes_learn/Label", TableManager.GetString(124));
        }

        //***********************************
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            // Every click is reported as handled, even one on an object other than the three
            // buttons. Presses count as handled only on the background, and other event types
            // never do.
            bool ret = true;
            if (e.eventType == NguiEventType.onClick)
            {
                if (e.fromGameObj.Equals(_noBtn))
                {
                    visible = false;
                }
                else if (e.fromGameObj.Equals(_sellBtn))
                {
                    //消息確認
                    MainBaseBehaviour.procMgr.showMsgBox3(string.Empty, TableManager.GetString(361), msgCallback);
                }
                else if (e.fromGameObj.Equals(_learnBtn))  //裝備
                {
                    // passSkillIndex covers both slot kinds: 0 to 2 are active slots used as they
                    // are, and 3 and above are passive slots offset by 3, so index 4 becomes
                    // passive slot 1. The request pairs passID with that kind, the slot and the
                    // selected UID, and ON_LEARN_SKILL_REPLY then leaves this screen.
                    int active = 0;
                    if (PlayerData.instance.passSkillIndex >= 3)
                    {
                        active = PlayerData.instance.passSkillIndex - 3;
                    }
                    else
                    {
                        active = PlayerData.instance.passSkillIndex;
                    }
                    bool isActive = PlayerData.instance.passSkillIndex >= 3 ? false : true;

                    MainBaseBehaviour.procMgr.showWaiting(true);
                    NetRequest.instance.requestLearnSkill(PlayerData.instance.passID, isActive, active, onSelectItemUID);
                }
            }
            else if (e.eventType == NguiEventType.onPress)
            {
                if (e.fromGameObj.Equals(_bgObj))
                {
                    visible = false;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            return ret;
        }

        void msgCallback(ArrayList args)
        {
            // Runs after the confirm box. sellWaitingState makes the next item-update reply, if
            // the list is visible then, show a message and clear the waiting indicator.
            NetRequest.instance.requestSellSkill(onSelectItemUID);
            // 按鈕立刻返回選單
            visible = false;
            procSkillItem.sellWaitingState = true;
            MainBaseBehaviour.procMgr.showWaiting(true);
        }
        
        //***********************************
        public void RefreshSkillInfo(SkillItem skillitem)
        {
            // Fills the panel for one item. If the table has no row for the skill, the panel is
            // hidden and sellPrice stays 0.
            int sellPrice = 0;

            _isActive = skillitem.isActive;
            _skillID = skillitem.skillID;
            onSelectItemUID = skillitem.UID;

            if (skillitem.isActive)
            {
                ActiveSkillRow activeSkill = activeSkillTable.GetItem((uint)skillitem.skillID);
                if (activeSkill == null)
                {
                    visible = false;
                }
                else
                {
                    _skillIcon.enabled = true;
                    IconLoader.Instance.loadIcon(activeSkill.iconIDStr, _skillIcon);
                    _starGrid.Reposition(activeSkill.starNum);
                    for (int i = 0; i < 6; i++)
                    {
                        switch (activeSkill.typeID)
                        {
                            case 0:
                                //purple
                                _starColorSprite[i].color = new Color(213f, 107f, 255f, 255f) / 255.0f;
                                break;
                            case 1:
                                //red
                                _starColorSprite[i].color = new Color(254, 81, 33, 255) / 255.0f;
                                break;
                            case 2:
                                //blue
                                _starColorSprite[i].color = new Color(41, 164, 255, 255) / 255.0f;
                                break;
                            case 3:
                                //green
                                _starColorSprite[i].color = new Color(44, 219, 98, 255) / 255.0f;
                                break;
                            default:
                                //white
                                _starColorSprite[i].color = Color.white;
                                break;
                        }
                    }
                    // A nameID above zero resolves through the name lookup; otherwise the raw
                    // nameID number is shown.
                    if (activeSkill.nameID > 0)
                    {
                        _skillName.text = TableManager.getActiveSkillName((uint)skillitem.skillID);
                    }
                    else
                    {
                        _skillName.text = activeSkill.nameID.ToString();
                    }
                    sellPrice = activeSkill.sellPrice;
                }

            }
            else
            {
                PassiveSkillRow passiveSkill = passiveSkillTable.GetItem((uint)skillitem.skillID);
                if (passiveSkill == null)
                {
                    visible = false;
                }
                else
                {
                    IconLoader.Instance.loadIcon(passiveSkill.iconIDStr, _skillIcon);
                    _starGrid.Reposition(passiveSkill.starNum);
                    for (int i = 0; i < 6; i++)
                    {
                        _starColorSprite[i].color = Color.white;
                    }
                    if (passiveSkill.nameID > 0)
                    {
                        _skillName.text = TableManager.getPassiveSkillName((uint)skillitem.skillID);
                    }
                    else
                    {
                        _skillName.text = passiveSkill.nameID.ToString();
                    }
                    sellPrice = passiveSkill.sellPrice;
                }

            }

            //根據進入的狀態進入不同的模式
            if (procSkillItem.mode == true)
            {
                // Sell mode shows the sell button and the row's sellPrice. Learn mode shows the
                // learn button and the cost from pcMgr, wrapped in one color tag when it exceeds
                // the player's money and another otherwise.
                _sellBtn.SetActive(true);
                _learnBtn.SetActive(false);
                _costTitleLabel.text = TableManager.GetString(314);
                _costLabel.text = sellPrice.ToString();
            }
            else
            {
                _sellBtn.SetActive(false);
                _learnBtn.SetActive(true);
                _costTitleLabel.text = TableManager.GetString(160);
                int cost = PlayerData.instance.pcMgr.getLearnSkillCost(skillitem.isActive, skillitem.skillID, skillitem.level);
                if (cost > PlayerData.instance.money)
                    _costLabel.text = "[D23636]" + cost.ToString() + "[-]";
                else
                    _costLabel.text = "[36B8D2]" + cost.ToString() + "[-]";

            }

            int _lv;          // ex Lv.1
            int nowExp;       // 目前經驗值
            int _nowLvExp;    // 目前lv.1 的經驗值
            int _nextlvExp;   // 下一個Lv. 的經驗值
            float _per;         // 經驗百分比
            // Progress within the level: expType 1 to 5 picks the matching skillExp column of the
            // level table, and any other value uses column 1. The rows for _lv and _lv+1 give the
            // two thresholds.
            _lv = skillitem.level;
            nowExp = skillitem.exp;

            switch (!skillitem.isActive ? passiveSkillTable.GetItem((uint)skillitem.skillID).expType : activeSkillTable.GetItem((uint)skillitem.skillID).expType)
            {
                case 1:
                    {
                        _nowLvExp = levelTable.GetItem((uint)_lv).skillExp1;
                        _nextlvExp = levelTable.GetItem((uint)(_lv + 1)).skillExp1;
                    }
                    break;
                case 2:
                    {
                        _nowLvExp = levelTable.GetItem((uint)_lv).skillExp2;
                        _nextlvExp = levelTable.GetItem((uint)(_lv + 1)).skillExp2;
                    }
                    break;
                case 3:
                    {
                        _nowLvExp = levelTable.GetItem((uint)_lv).skillExp3;
                        _nextlvExp = levelTable.GetItem((uint)(_lv + 1)).skillExp3;
                    }
                    break;
                case 4:
                    {
                        _nowLvExp = levelTable.GetItem((uint)_lv).skillExp4;
                        _nextlvExp = levelTable.GetItem((uint)(_lv + 1)).skillExp4;
                    }
                    break;
                case 5:
                    {
                        _nowLvExp = levelTable.GetItem((uint)_lv).skillExp5;
                        _nextlvExp = levelTable.GetItem((uint)(_lv + 1)).skillExp5;
                    }
                    break;
                default:
                    {
                        _nowLvExp = levelTable.GetItem((uint)_lv).skillExp1;
                        _nextlvExp = levelTable.GetItem((uint)(_lv + 1)).skillExp1;
                    }
                    break;
            }
            // For example, thresholds 100 and 300 with 150 exp give (150-100)/(300-100) = 0.25,
            // shown as "Lv.2(25.0%)" at level 2.
            _per = (float)(nowExp - _nowLvExp) / (_nextlvExp - _nowLvExp);
            _lvInfoLabel.text = "Lv." + _lv + "(" + (_per * 100).ToString("F1") + "%)";
            // A single entry is set and the view's position is then reset; SetItemData fills that
            // entry from _isActive and _skillID.
            _cardSView.SetContent(1, SetItemData);
            _cardSView.ResetPosition();
        }

        public void setBtnLock(GameObject btnObj, bool isLocked)
        {
            // Locks or unlocks a button: locking gives the disabled state and a grey label,
            // unlocking the normal state and a white label. UpdateColor(true) applies the state's
            // color.
            UIButton btn = btnObj.GetComponent<UIButton>();
            if (isLocked)
            {
                btn.state = UIButtonColor.State.Disabled;
                btn.isEnabled = false;
                btn.UpdateColor(true);
                btnObj.transform.Find("Label").GetComponent<UILabel>().color = Color.grey;
            }
            else
            {
                btn.isEnabled = true;
                btn.state = UIButtonColor.State.Normal;
                btn.UpdateColor(true);
                btnObj.transform.Find("Label").GetComponent<UILabel>().color = Color.white;
            }
        }

        //***********************************
        private void SetItemData(Transform item, int nItemIndex)
        {
            // Fills the single text entry with the proc's getDetail output for the remembered
            // skill; the key records the entry index.
            item.gameObject.SetActive(true);
            KeyDataScript KeyDataScript = item.GetComponent<KeyDataScript>();
            if (KeyDataScript == null)
            {
                KeyDataScript = item.gameObject.AddComponent<KeyDataScript>();
            }
            KeyDataScript.key = nItemIndex;
            PC pc = PlayerData.instance.pcMgr.GetPC((uint)PlayerData.instance.passID);

            if (_isActive == true)
            {
                ActiveSkillRow _skillData = activeSkillTable.GetItem((uint)_skillID);
                item.GetComponent<UILabel>().text = procSkillItem.getDetail(_skillData);
            }
            else
            {
                PassiveSkillRow _skillData = passiveSkillTable.GetItem((uint)_skillID);
                item.GetComponent<UILabel>().text = procSkillItem.getDetail(_skillData);
            }
        }
    }


    /***********************************/
    public class UISkillItemBG : EldaTor.WndBase
    {
        /// <summary>
        /// Background window that holds the help text and the empty-list label.
        /// </summary>
        public UISkillItemBG(EldaTor.ProcBase proc)
            : base(proc)
        {
            _prefabName = "UIBagSkillView_bg";
            _pixelPerfect = false;
        }

        UILabel _noskillLabel;

        //***********************************
        protected override void V_Create()
        {
            _noskillLabel = _panelTransform.Find("Label_noskill").GetComponent<UILabel>();
        }

        //***********************************
        protected override void V_ProcessLabel()
        {
            SetUILabel("Label_help/Label", TableManager.GetString(702));
        }

        public void setLabel(bool isEnabled, string content)
        {
            // The list calls this on every rebuild; isEnabled is true only when the chosen split
            // is empty.
            _noskillLabel.enabled = isEnabled;
            _noskillLabel.text = content;
        }

    }

    // Member --------------------
    UISkillItem _uiSkillItem;
    /// <summary>
    /// The window fields are assigned in V_Proc_Create, read by the nested windows through their
    /// proc, and nulled in V_Proc_Destroy.
    /// </summary>
    UISkillItemList _uiSkillItemList;
    UISkillItemSort _uiSkillItemSort;
    UISkillItemInfo _uiSkillItemInfo;
    UISkillItemBG _uiSkillItemBG;
    /// <summary>
    /// Set by the detail panel's sell callback and cleared by the item-update reply once its
    /// message is shown.
    /// </summary>
    public bool sellWaitingState;
    /// <summary>
    /// true selects sell mode: sort and sell buttons, with the list showing all items by default.
    /// false selects learn mode: learn button, with the list filtered by passSkillIndex. The
    /// windows' V_Create methods and RefreshSkillInfo read it.
    /// </summary>
    public bool mode = true;
}
