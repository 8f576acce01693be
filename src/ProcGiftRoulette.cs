/*
 * Runs the roulette page: a wheel of 12 highlight slots whose items come from a package chosen in
 * a scrollable picker, plus an input-blocking overlay and a rules pop-up. A spin starts with a
 * server request. The reply, handled by ProcGift, passes the prize to startRoulette, which picks a
 * stop step and moves the highlight one slot per step, slowing near the end, until it shows the
 * reward. Two timed invokes cooperate: a "RouletteTick" invoke advances the highlight only after a
 * per-slot "RouletteTick{n}" invoke has marked the lit slot's time as elapsed. The chosen package
 * lives in UIRoulettePackage.chosenPackage and is read by the wheel and by the start request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EldaTor;
using UnityEngine;

public partial class ProcGift : ProcBase
{
    /// <summary>
    /// Wheel window. It shows the chosen package's rewards in slots 0 to 10 and runs the spin
    /// animation.
    /// </summary>
    public class UIGiftRoulette : WndBase
    {
        /// <summary>
        /// slotNum is the count of highlight positions. originalDuration is each slot's starting
        /// tween duration, and slowSpeed is added per step during slow-down.
        /// </summary>
        private const int slotNum = 12;
        private const float originalDuration = 0.1f;
        private const float slowSpeed = 0.07f;

        private ProcGift _procGift;
        private GameObject _startBtn;
        private GameObject _packageBtn;
        private GameObject _tipBtn;

        private UILabel _poolGoldLabel;
        private UILabel _rouletteAccessableCountLabel;
        private UILabel _accumulatedGoldLabel;
        private UILabel _endTimeLabel;

        /// <summary>
        /// Set by ProcGift from the roulette reply fields and shown by initRouletteInfo.
        /// </summary>
        public int poolGold;
        public int rouletteAccessableCount;
        public int rouletteDepositCount;

        /// <summary>
        /// Maps an (item ID, count) pair to its slot index for the current package, so a regular
        /// prize reply can be turned into a stop slot. A package repeating the same pair makes
        /// Dictionary.Add throw.
        /// </summary>
        public Dictionary<KeyValuePair<int, int>, int> _rewardList = new Dictionary<KeyValuePair<int, int>, int>();

        /// <summary>
        /// Slot objects and their highlight tweens are indexed 0 to 11, matching Item_BagView_1 to
        /// 12 and Texture_1 to 12.
        /// </summary>
        private GameObject[] _itemObj = new GameObject[12];
        private TweenAlpha[] _alphaTween = new TweenAlpha[12];

        /// <summary>
        /// Steps the highlight has moved since initRoulette; the lit slot is _signal % slotNum.
        /// _itemID and _itemCount keep the prize for the reward window at the end.
        /// </summary>
        private int _signal;
        private int _itemID;
        private int _itemCount;

        /// <summary>
        /// Set by the per-slot invoke when the lit slot's time is up. The RouletteTick callback
        /// waits for it, so each slot stays lit for its tween duration.
        /// </summary>
        private bool __blinkFinished;
        /// <summary>
        /// Step count at which the highlight stops.
        /// </summary>
        private int endSignal;
        /// <summary>
        /// How many of the final steps get progressively slower.
        /// </summary>
        private int speedDownNum;

        public UIGiftRoulette(ProcBase proc)
            : base(proc)
        {
            _prefabName = "LuckyRotaryTable";
            _pixelPerfect = false;

            _procGift = (ProcGift)proc;
        }

        protected override void V_Create()
        {
            _startBtn = _panelTransform.Find("main/Button_Start").gameObject;
            _packageBtn = _panelTransform.Find("main/Button_Chose").gameObject;
            _tipBtn = _panelTransform.Find("main/Button_Help").gameObject;

            _poolGoldLabel = _panelTransform.Find("main/Label_Money").GetComponent<UILabel>();
            _rouletteAccessableCountLabel = _panelTransform.Find("main/Label_User").GetComponent<UILabel>();
            _accumulatedGoldLabel = _panelTransform.Find("main/Label_Total/Label").GetComponent<UILabel>();
            _endTimeLabel = _panelTransform.Find("main/Label_endday").GetComponent<UILabel>();

            for (int i = 0; i < slotNum; i++)
            {
                _itemObj[i] = _panelTransform.Find("main/Grid_Item/Item_BagView_" + (i + 1)).gameObject;
                _alphaTween[i] = _panelTransform.Find("main/HighLight/Texture_" + (i + 1)).GetComponent<TweenAlpha>();
            }
        }

        /// <summary>
        /// Removes the RouletteTick invoke if the window is destroyed mid-spin.
        /// </summary>
        protected override void V_Destroy()
        {
            if (Main.Instance.IkContain("RouletteTick"))
            {
                Main.Instance.IkUnRegInvoke("RouletteTick");
            }
        }

        protected override void V_ProcessLabel()
        {
            SetUILabel("main/Label_Help", TableManager.GetString(643U));
            SetUILabel("main/Button_Chose", TableManager.GetString(645U));
            SetUILabel("main/Button_Start", TableManager.GetString(646U));
            SetUILabel("main/Label_Total", TableManager.GetString(649U));
            // The total-info text is formatted with param14 of formula row 445.
            SetUILabel("main/Label_Totalinfo", string.Format(TableManager.GetString(650U), TableManager.GetItem<FormulaTable, FormulaRow>(445U).param14));
        }

        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            bool isEventUsed = false;
            if (e.eventType == NguiEventType.onClick)
            {
                // Spins only with spins left. It shows waiting and resets the highlights before
                // sending the request. The start button is hidden and the collider overlay shown,
                // and both stay that way until the spin finishes.
                if (e.fromGameObj.Equals(_startBtn))
                {
                    // With no spins left, a message is shown and the click is not marked as used.
                    if (rouletteAccessableCount <= 0)
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(655U));
                    }
                    else
                    {
                        MainBaseBehaviour.procMgr.showWaiting(true);
                        // Must run before the request so startRoulette, called from the reply,
                        // begins from step 0 with base durations.
                        initRoulette();
                        NetRequest.instance.requestStartRoulette(_procGift._uiRoulettePackage.chosenPackage);
                        _startBtn.SetActive(false);
                        _procGift._uiRouletteCollider.visible = true;
                        isEventUsed = true;
                    }
                }
                else if (e.fromGameObj.Equals(_packageBtn))
                {
                    // initPackageInfo records the current choice before the picker opens.
                    _procGift._uiRoulettePackage.initPackageInfo();
                    _procGift._uiRoulettePackage.visible = true;
                    isEventUsed = true;
                }
                else if (e.fromGameObj.Equals(_tipBtn))
                {
                    _procGift._uiRuleTip.visible = true;
                    isEventUsed = true;
                }
            }
            return isEventUsed;
        }

        /// <summary>
        /// Resets the step count and every slot tween to its start with the base duration. This
        /// clears the slow-down left by the previous spin and any tween finish callbacks.
        /// </summary>
        private void initRoulette()
        {
            _signal = 0;
            for (int i = 0; i < slotNum; i++)
            {
                _alphaTween[i].ResetToBeginning();
                _alphaTween[i].duration = originalDuration;
                _alphaTween[i].onFinished.Clear();
            }
        }

        /// <summary>
        /// Big prize: endSignal = k*12 - 1 with k = 3 or 4, since Next's upper bound is exclusive,
        /// so the highlight stops on slot 11, which initItemInfo never fills. Example: k = 3 gives
        /// 35. A regular prize looks its slot up in _rewardList and sets endSignal = k*12 + index
        /// with k = 2 or 3. Example: k = 2 and index 5 give 29, and 29 % 12 = 5.
        /// </summary>
        public void startRoulette(bool isBigPrize, int itemID, int itemCount)
        {
            _itemID = itemID;
            _itemCount = itemCount;
            var random = new System.Random();

            if (isBigPrize)
            {
                // speedDownNum below is 8 to 11, always fewer steps than one lap.
                endSignal = random.Next(3, 5) * slotNum - 1;
                speedDownNum = random.Next(8, slotNum);
            }
            else
            {
                // The reply's item and count must match a pair loaded by initItemInfo, or this
                // lookup throws.
                int index = _rewardList[new KeyValuePair<int, int>(itemID, itemCount)];
                endSignal = random.Next(2, 4);
                endSignal = endSignal * slotNum + index;
                speedDownNum = random.Next(8, slotNum);
            }

            // Registers the RouletteTick invoke at a 0.01 interval and a timer for the first lit
            // slot, using that slot's tween duration.
            if (!Main.Instance.IkContain("RouletteTick"))
            {
                Main.Instance.IkRegInvoke(new Mars.NetLibBehaviour.RegInvokeData("RouletteTick", 0.01f, onBlinkFinished));
            }
            if (!Main.Instance.IkContain(string.Format("RouletteTick{0}", _signal % slotNum)))
            {
                Main.Instance.IkRegInvoke(new Mars.NetLibBehaviour.RegInvokeData(string.Format("RouletteTick{0}", _signal % slotNum), _alphaTween[_signal % slotNum].duration, onBlinkFinished1));
            }
            // Lights slot 0, because initRoulette reset _signal.
            _alphaTween[_signal % slotNum].value = 1f;
        }

        /// <summary>
        /// Per-slot timer callback. It unregisters its own key, so it fires once per step, then
        /// lets the next RouletteTick advance.
        /// </summary>
        private void onBlinkFinished1(object arg = null)
        {
            if (Main.Instance.IkContain(string.Format("RouletteTick{0}", _signal % slotNum)))
            {
                Main.Instance.IkUnRegInvoke(string.Format("RouletteTick{0}", _signal % slotNum));
            }
            __blinkFinished = true;
        }

        /// <summary>
        /// RouletteTick callback. It returns at once until the slot timer has fired, then dims the
        /// current slot and lights the next. Before endSignal it schedules a timer for the new
        /// slot. At endSignal it stops RouletteTick, shows the reward and restores the start button
        /// and input.
        /// </summary>
        private void onBlinkFinished(object arg = null)
        {
            if (!__blinkFinished)
            {
                return;
            }
            __blinkFinished = false;

            // lastSignal keeps the previous slot so its duration can seed the slow-down.
            int lastSignal = _signal;
            _alphaTween[_signal % slotNum].value = 0f;
            _signal++;
            _alphaTween[_signal % slotNum].value = 1f;

            // Busy-waits briefly between lighting the slot and scheduling its timer.
            sleep_ticks(1);

            // Steps continue while _signal < endSignal. Example: endSignal 29 means 29 moves from
            // slot 0, ending on slot 5.
            if (_signal < endSignal)
            {
                // This local shadows the constant and holds the previous slot's current duration.
                // In the last speedDownNum steps each slot lasts slowSpeed longer than the one
                // before. Example: speedDownNum 8 gives 0.17, 0.24 and so on up to 0.66 seconds.
                float originalDuration = _alphaTween[lastSignal % slotNum].duration;
                if (endSignal - _signal <= speedDownNum)
                {
                    _alphaTween[_signal % slotNum].duration = originalDuration + slowSpeed;
                }

                if (!Main.Instance.IkContain(string.Format("RouletteTick{0}", _signal % slotNum)))
                {
                    Debug.Log("call new callback, timerStr = " + string.Format("RouletteTick{0}", _signal % slotNum));
                    Main.Instance.IkRegInvoke(new Mars.NetLibBehaviour.RegInvokeData(string.Format("RouletteTick{0}", _signal % slotNum), _alphaTween[_signal % slotNum].duration, onBlinkFinished1));
                }
            }
            else
            {
                // The spin is over: the reward window shows the prize kept by startRoulette, and
                // the overlay is hidden.
                if (Main.Instance.IkContain("RouletteTick"))
                {
                    Main.Instance.IkUnRegInvoke("RouletteTick");
                }
                MainBaseBehaviour.procMgr.showRewardWnd(_itemID, _itemCount);
                _startBtn.SetActive(true);
                _procGift._uiRouletteCollider.visible = false;
            }
        }

        /// <summary>
        /// Spins on the calling thread until DateTime.Now.Ticks reaches now + t + 1. Ticks are
        /// 100-nanosecond units, and the real wait also depends on the clock's resolution.
        /// </summary>
        private void sleep_ticks(long t)
        {
            long ticks;
            int count;
            DateTime now = DateTime.Now;
            ticks = now.Ticks + t + 1;
            count = 0;
            while (true)
            {
                count++;
                if (DateTime.Now.Ticks >= ticks)
                    break;
            }
        }

        /// <summary>
        /// Rebuilds _rewardList and slots 0 to 10 from the given drop package. Slot 11 is not
        /// touched here.
        /// </summary>
        public void initItemInfo(int packageNum)
        {
            _rewardList.Clear();

            // The end-time label uses the first roulette activity and is cleared when that ID has
            // no ActivityTable row. With no roulette activity the label is left unchanged.
            List<Activity> activityList = PlayerData.instance.activityMgr.getActivityListByType((int)ActivityType.ROULETTE);
            if (activityList.Count != 0)
            {
                if (TableManager.GetTable<ActivityTable>().IsExistId((uint)activityList[0].ID))
                {
                    _endTimeLabel.text = string.Format(TableManager.GetString(651U), TableManager.GetItem<ActivityTable, ActivityRow>((uint)activityList[0].ID).endTime);
                }
                else
                {
                    _endTimeLabel.text = string.Empty;
                }
            }

            // A zero or unknown package hides all 11 item slots and the start button. Its
            // TweenScale pulses the package button instead.
            if (packageNum != 0 && TableManager.GetTable<DropItemTable>().IsExistId((uint)packageNum))
            {
                // The callers in ProcGift and UIRoulettePackage pass chosenPackage as packageNum,
                // so this matches the package being drawn.
                _startBtn.SetActive(_procGift._uiRoulettePackage.chosenPackage != 0);
                _packageBtn.GetComponent<TweenScale>().enabled = false;
                DropItemRow packageData = TableManager.GetItem<DropItemTable, DropItemRow>((uint)packageNum);
                // One Item instance is reused for all 11 entries. setItemInfo reads it
                // immediately, and the dictionary key copies the int values rather than keeping
                // the Item.
                Item tmpItem = new Item();
                for (int i = 0; i < 11; i++)
                {
                    switch (i)
                    {
                        case 0:
                            tmpItem.itemID = packageData.item1ID;
                            tmpItem.num = packageData.item1Count;
                            break;
                        case 1:
                            tmpItem.itemID = packageData.item2ID;
                            tmpItem.num = packageData.item2Count;
                            break;
                        case 2:
                            tmpItem.itemID = packageData.item3ID;
                            tmpItem.num = packageData.item3Count;
                            break;
                        case 3:
                            tmpItem.itemID = packageData.item4ID;
                            tmpItem.num = packageData.item4Count;
                            break;
                        case 4:
                            tmpItem.itemID = packageData.item5ID;
                            tmpItem.num = packageData.item5Count;
                            break;
                        case 5:
                            tmpItem.itemID = packageData.item6ID;
                            tmpItem.num = packageData.item6Count;
                            break;
                        case 6:
                            tmpItem.itemID = packageData.item7ID;
                            tmpItem.num = packageData.item7Count;
                            break;
                        case 7:
                            tmpItem.itemID = packageData.item8ID;
                            tmpItem.num = packageData.item8Count;
                            break;
                        case 8:
                            tmpItem.itemID = packageData.item9ID;
                            tmpItem.num = packageData.item9Count;
                            break;
                        case 9:
                            tmpItem.itemID = packageData.item10ID;
                            tmpItem.num = packageData.item10Count;
                            break;
                        case 10:
                            tmpItem.itemID = packageData.item11ID;
                            tmpItem.num = packageData.item11Count;
                            break;
                    }
                    // Slot index i becomes the stop index used by startRoulette for that reward
                    // pair.
                    _rewardList.Add(new KeyValuePair<int, int>(tmpItem.itemID, tmpItem.num), i);
                    setItemInfo(i, tmpItem);
                }
            }
            else
            {
                // Without a valid package, the start button stays hidden and the pulsing button
                // leads the player to the picker.
                _startBtn.SetActive(false);
                _packageBtn.GetComponent<TweenScale>().enabled = true;
                _packageBtn.GetComponent<TweenScale>().PlayForward();

                for (int i = 0; i < 11; i++)
                {
                    Item tmpItem = new Item();
                    tmpItem.itemID = 0;
                    tmpItem.num = 0;
                    setItemInfo(i, tmpItem);
                }
            }
        }

        /// <summary>
        /// An item ID of 0 hides the slot. Otherwise it fills the icon, the Develop-only ID label,
        /// the count and the chip marker with its Show badge from Item.CanChange. The star sprite
        /// is set only when the star count is above 0, and the frame colors come from the equip
        /// manager. This slotNum parameter shadows the constant and is the slot index.
        /// </summary>
        public void setItemInfo(int slotNum, Item tmpItem)
        {
            Transform slot = _itemObj[slotNum].transform;

            if (tmpItem.itemID != 0)
            {
                ItemRow data = TableManager.GetItem<ItemTable, ItemRow>((uint)tmpItem.itemID);

                slot.gameObject.SetActive(true);
                UITexture itemIcon = slot.Find("Icon").GetComponent<UITexture>();
                itemIcon.enabled = true;
                IconLoader.Instance.loadIcon(TableManager.getItemIcon((uint)data.id), itemIcon);
                // The ItemRow lookup result is used without a check, so the ID must exist in
                // ItemTable.
                slot.Find("Label_UID").GetComponent<UILabel>().text = gDefines.GameMode != gDefines.eGameMode.Develop ? string.Empty : data.id.ToString();

                UISprite starSprite = slot.Find("Sprite_star").GetComponent<UISprite>();
                starSprite.spriteName = string.Empty;

                UILabel itemNum = slot.Find("Label_Num").GetComponent<UILabel>();
                itemNum.text = "x" + tmpItem.num;

                bool chipEnable = data.IsChip();
                Transform tempTransform = slot.Find("Puzzle");
                if (tempTransform != null)
                {
                    tempTransform.gameObject.SetActive(chipEnable);
                }

                // The Show badge is considered only for chips.
                if (chipEnable)
                {
                    tempTransform = slot.Find("Show");
                    if (tempTransform != null)
                    {
                        tempTransform.gameObject.SetActive(tmpItem.CanChange(data));
                    }
                }

                // Stars stay blank for items with no star count, because the sprite name was
                // cleared above.
                if (data.iStarNumber > 0)
                {
                    starSprite.spriteName = string.Format("star{0}", data.iStarNumber);
                }

                Vector4 tmpColor = PlayerData.instance.equipMgr.getEquipColorByItemID(data.id);
                slot.Find("frame").GetComponent<UISprite>().color = tmpColor;
                slot.Find("Puzzle/Sprite (puzzle)").GetComponent<UISprite>().color = tmpColor;
            }
            else
            {
                slot.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Writes the three reply values into labels. startBtnHiding true keeps start hidden during
        /// a spin even when a package is chosen.
        /// </summary>
        public void initRouletteInfo(bool startBtnHiding = false)
        {
            _poolGoldLabel.text = poolGold.ToString();
            _rouletteAccessableCountLabel.text = string.Format(TableManager.GetString(644U), rouletteAccessableCount);
            _accumulatedGoldLabel.text = rouletteDepositCount.ToString();
            // Start is available only with a package chosen and no spin running.
            _startBtn.SetActive(_procGift._uiRoulettePackage.chosenPackage != 0 && !startBtnHiding);
        }
    }

    /// <summary>
    /// Package picker. It lists the drop packages named in formula row 445, lets the player tick
    /// one, and applies it to the wheel on confirm.
    /// </summary>
    private sealed class UIRoulettePackage : WndBase
    {
        private ProcGift _procGift;
        private GameObject _confirmBtn;
        private GameObject _cancelBtn;
        private UjScrollView _cardSView;

        private List<int> _packageList = new List<int>();
        /// <summary>
        /// 0 means nothing is chosen. Ticking a row writes this field at once, before any confirm.
        /// </summary>
        public int chosenPackage;
        /// <summary>
        /// Choice at the moment the picker opened.
        /// </summary>
        private int _packageOnOpen;

        /// <summary>
        /// Tables fetched when the window object is constructed and reused for every row.
        /// </summary>
        DropItemTable dropTable = TableManager.GetTable<DropItemTable>();
        ItemTable itemTable = TableManager.GetTable<ItemTable>();

        public UIRoulettePackage(ProcBase proc)
            : base(proc)
        {
            _prefabName = "SV_LuckyRotaryTable";
            _pixelPerfect = false;
        }

        protected override void V_Create()
        {
            // Assigned here rather than in the constructor, so the event handler needs V_Create to
            // have run.
            _procGift = (ProcGift)proc;
            _confirmBtn = _panelTransform.Find("Main/Button_Chose").gameObject;
            _cancelBtn = _panelTransform.Find("Main/Button_cancel").gameObject;
            _cardSView = _panelTransform.Find("SV").GetComponent<UjScrollView>();
            _cardSView.InitLink(_panelTransform.Find("SV").gameObject, "Item_LuckyRotaryTable");
            _cardSView.Reposition();

        }

        /// <summary>
        /// Confirm and Cancel close the picker and return false. Any other click on a keyed row
        /// selects the package ID stored in its key, which is not a row index.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            if (e.eventType == NguiEventType.onClick)
            {
                if (e.fromGameObj.Equals(_cancelBtn))
                {
                    chosenPackage = _packageOnOpen;
                    visible = false;
                    return false;
                }
                else if (e.fromGameObj.Equals(_confirmBtn))
                {
                    // Confirm applies chosenPackage to the wheel. Cancel restores the package
                    // that was chosen when the picker opened.
                    _procGift._uiGiftRoulette.initItemInfo(chosenPackage);  //rebuid ItemWnd.
                    visible = false;
                    return false;
                }

                GameObject target = null;

                // Clicks with no KeyDataScript are consumed without effect.
                target = e.fromGameObj;
                var keyData = target.GetComponent<KeyDataScript>();
                if (keyData != null)
                {
                    OnSelectItem(keyData.key, target);
                    return true;
                }

                return true;
            }
            return false;
        }

        protected override void V_postVisible(bool isVisible)
        {

        }

        protected override void V_ProcessLabel()
        {
            SetUILabel("Main/title/Label", TableManager.GetString(647U));
            SetUILabel("Main/Button_Chose/Label", TableManager.GetString(648U));
        }

        /// <summary>
        /// Collects each nonzero package ID among param6 to param13 of formula row 445, in that
        /// order, so the list holds 0 to 8 entries. Example: only param6 and param8 set gives two
        /// rows.
        /// </summary>
        public void initPackageInfo()
        {
            FormulaTable formulaTable = TableManager.GetTable<FormulaTable>();
            FormulaRow formulaRecord = formulaTable.GetItem(445U);
            _packageOnOpen = chosenPackage;
            _packageList.Clear();
            // The float params are truncated to int package IDs.
            if (formulaRecord.param6 != 0.0f)
                _packageList.Add((int)formulaRecord.param6);
            if (formulaRecord.param7 != 0.0f)
                _packageList.Add((int)formulaRecord.param7);
            if (formulaRecord.param8 != 0.0f)
                _packageList.Add((int)formulaRecord.param8);
            if (formulaRecord.param9 != 0.0f)
                _packageList.Add((int)formulaRecord.param9);
            if (formulaRecord.param10 != 0.0f)
                _packageList.Add((int)formulaRecord.param10);
            if (formulaRecord.param11 != 0.0f)
                _packageList.Add((int)formulaRecord.param11);
            if (formulaRecord.param12 != 0.0f)
                _packageList.Add((int)formulaRecord.param12);
            if (formulaRecord.param13 != 0.0f)
                _packageList.Add((int)formulaRecord.param13);
            // ResetPosition scrolls back to the top each time the picker opens.
            _cardSView.SetContent(_packageList.Count, SetItemData, false);

            _cardSView.ResetPosition();
        }

        /// <summary>
        /// The card's main icon, count and chip marker come from drop entry 0. The card's name
        /// comes from the first ItemRow whose param1 equals this drop ID. Entries 1 to 10 fill
        /// Grid/Reward_1 to Reward_10.
        /// </summary>
        private void SetItemData(Transform item, int nItemIndex)
        {
            UjAddon_ForwardEvents fAddon = item.GetComponent<UjAddon_ForwardEvents>();
            if (fAddon != null)
            {
                if (_panelGameObj.GetComponent<UjAddon_UIPanel>() != null)
                {
                    fAddon.panelGameobj = _panelGameObj;
                }
                else
                {
                    fAddon.panelGameobj = null;
                }
            }

            item.gameObject.SetActive(true);

            // The tick shows only on the row whose package equals chosenPackage.
            item.Find("Sprite_Check").GetComponent<UISprite>().enabled = _packageList[nItemIndex] == chosenPackage;

            KeyDataScript keyData = item.GetComponent<KeyDataScript>();
            if (keyData == null) keyData = item.gameObject.AddComponent<KeyDataScript>();
            // The key is the package ID itself; V_OnNguiWndEvent passes it to OnSelectItem.
            keyData.key = _packageList[nItemIndex];

            DropItemRow dropData = dropTable.GetItem((uint)_packageList[nItemIndex]);
            // Every reward's frame colors use this package item's ID rather than the reward's own
            // ID.
            ItemRow itemRecord = itemTable._values.Find(x => x.param1 == dropData.id);

            for (int i = 0; i < 11; i++)
            {
                int itemID = 0;
                int itemCount = 0;
                switch (i)
                {
                    case 0:
                        itemID = dropData.item1ID;
                        itemCount = dropData.item1Count;
                        break;

                    case 1:
                        itemID = dropData.item2ID;
                        itemCount = dropData.item2Count;
                        break;

                    case 2:
                        itemID = dropData.item3ID;
                        itemCount = dropData.item3Count;
                        break;

                    case 3:
                        itemID = dropData.item4ID;
                        itemCount = dropData.item4Count;
                        break;

                    case 4:
                        itemID = dropData.item5ID;
                        itemCount = dropData.item5Count;
                        break;

                    case 5:
                        itemID = dropData.item6ID;
                        itemCount = dropData.item6Count;
                        break;

                    case 6:
                        itemID = dropData.item7ID;
                        itemCount = dropData.item7Count;
                        break;

                    case 7:
                        itemID = dropData.item8ID;
                        itemCount = dropData.item8Count;
                        break;

                    case 8:
                        itemID = dropData.item9ID;
                        itemCount = dropData.item9Count;
                        break;

                    case 9:
                        itemID = dropData.item10ID;
                        itemCount = dropData.item10Count;
                        break;

                    case 10:
                        itemID = dropData.item11ID;
                        itemCount = dropData.item11Count;
                        break;
                }
                // Index 0 is the card's main item; indexes 1 to 10 go to the reward grid.
                if (i != 0)
                {
                    Transform otherItemTransform = item.Find("Grid/Reward_" + i);
                    IconLoader.Instance.loadIcon(TableManager.getItemIcon((uint)itemID), otherItemTransform.Find("Texture").GetComponent<UITexture>());
                    otherItemTransform.Find("Label").GetComponent<UILabel>().text = "x" + itemCount;
                    otherItemTransform.Find("Puzzle").gameObject.SetActive(itemTable.GetItem((uint)itemID).IsChip());
                    Vector4 tmpColor = PlayerData.instance.equipMgr.getEquipColorByItemID(itemRecord.id);
                    otherItemTransform.Find("Sprite (skill_frame)").GetComponent<UISprite>().color = tmpColor;
                    otherItemTransform.Find("Puzzle/Sprite (puzzle)").GetComponent<UISprite>().color = tmpColor;
                }
                else
                {
                    IconLoader.Instance.loadIcon(TableManager.getItemIcon((uint)itemID), item.Find("Texture_icon").GetComponent<UITexture>());
                    item.Find("Label_itemName").GetComponent<UILabel>().text = TableManager.getItemName((uint)itemRecord.id);
                    item.Find("Texture_icon/Label_itemNum").GetComponent<UILabel>().text = "x" + itemCount;
                    item.Find("Texture_icon/Label_UID").GetComponent<UILabel>().text = gDefines.GameMode != gDefines.eGameMode.Develop ? string.Empty : itemID.ToString();
                    item.Find("Texture_icon/Puzzle").gameObject.SetActive(itemTable.GetItem((uint)itemID).IsChip());
                }
            }
        }

        /// <summary>
        /// Redraws all rows so only the new choice shows a tick. The wheel itself is rebuilt only
        /// on confirm.
        /// </summary>
        public void OnSelectItem(int packageID, GameObject item)
        {
            chosenPackage = packageID;
            _cardSView.SetContent(_packageList.Count, SetItemData, true);
        }
    }

    /// <summary>
    /// Overlay shown from the start click until the spin finishes.
    /// </summary>
    private sealed class UIRouletteCollider : WndBase
    {
        private GameObject _endCollider;

        public UIRouletteCollider(ProcBase proc)
            : base(proc)
        {
            _prefabName = "UI_YouCannotPass";
            _pixelPerfect = false;
        }

        protected override void V_Create()
        {
            _endCollider = _panelTransform.Find("Collider").gameObject;
        }

        /// <summary>
        /// Click events with no source object are consumed; any other event returns false.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            if (e.eventType == NguiEventType.onClick)
            {
                if (e.fromGameObj == null)
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Rules pop-up holding a single text row.
    /// </summary>
    private sealed class UIRuleTip : WndBase
    {
        private GameObject _bgObj;
        private GameObject _btnClose;
        private UjScrollView _rulesView;

        public UIRuleTip(ProcBase proc)
            : base(proc)
        {
            _prefabName = "UIRuleHelp";
            _bUIRoot = false;
            _pixelPerfect = false;
        }

        protected override void V_Create()
        {
            _rulesView = _panelTransform.Find("UIRuleList").GetComponent<UjScrollView>();
            _rulesView.InitLink(_rulesView.gameObject);
            _rulesView.Reposition();
            _rulesView.templateObject.SetActive(false);
            _bgObj = _panelTransform.Find("Main/Sprite_bg_black").gameObject;
            _btnClose = _panelTransform.Find("Main/Button_cancel").gameObject;
        }

        protected override void V_ProcessLabel()
        {
            SetUILabel("Main/title/Label", TableManager.GetString(653U));
        }

        /// <summary>
        /// Replays every tweener under the panel and refills the single rule row on each open.
        /// </summary>
        protected override void V_postVisible(bool isVisible)
        {
            if (isVisible)
            {
                foreach (UITweener tweener in _panelGameObj.GetComponentsInChildren<UITweener>())
                {
                    tweener.ResetToBeginning();
                    tweener.PlayForward();
                }
                // The count is fixed at 1 and filled by SetItemData.
                _rulesView.SetContent(1, SetItemData, false);
            }
        }

        /// <summary>
        /// Shows the row and stores its index key before writing the rule text.
        /// </summary>
        private void SetItemData(Transform item, int nItemIndex)
        {
            item.gameObject.SetActive(true); //將對應的ITEM顯示
            KeyDataScript keyData = item.GetComponent<KeyDataScript>();
            if (keyData == null) keyData = item.gameObject.AddComponent<KeyDataScript>();
            keyData.key = nItemIndex;

            item.GetComponent<UILabel>().text = TableManager.GetString(654U);
            // Uses the BoxCollider height of row 0 as the scroll view's cell height, so spacing
            // follows that collider's size.
            _rulesView.cellHeight = UjScrollViewExt.GetItem<int>(_rulesView, 0, true).GetComponent<BoxCollider>().size.y;
        }

        /// <summary>
        /// The close button and a press on the background hide the pop-up through forceVisible. Any
        /// other click with a source is consumed without effect.
        /// </summary>
        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            var isEventUsed = false;

            if (e.eventType == NguiEventType.onClick)
            {
                if (e.fromGameObj != null)
                {
                    if (e.fromGameObj.Equals(_btnClose))
                    {
                        forceVisible = false;
                    }
                    isEventUsed = true;
                }
            }
            else if (e.eventType == NguiEventType.onPress)
            {
                if (e.fromGameObj.Equals(_bgObj))
                {
                    forceVisible = false;
                    isEventUsed = true;
                }
            }

            return isEventUsed;
        }
    }
}
