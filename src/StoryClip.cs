/*
 * Defines a set of story-event clips built on GameEventClip: startClip prepares each clip,
 * updateClip does its per-frame work, and SetClipEnded finishes it. OpenSItemClip opens the
 * scene's chests (ItemUp objects), either as the player taps them or all at once. It splits an EP,
 * BP or money total into one share per chest and sends each chest's reward to the in-game UI.
 * BattleRuleClip and its subclasses mark themselves ended at once and keep checking a win or lose
 * rule while a battle runs; a kill target, protected NPCs and a countdown each set Result and
 * NeedEndEvent. The remaining clips revive NPCs, play a sound, or switch the player characters'
 * form. Tutorial clips bring in the battle UI, point a finger at one battle button until it is
 * pressed, and guide one character to a marked spot with the help of ChaCommandFinger.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using NewResource;
using GameFramework;


/// <summary>
/// 剧情剪辑：打开剩余的宝箱
/// </summary>
public class OpenSItemClip : GameEventClip
{
    //-------------------------------------------------------------------
    public int[] sItemsUIDArray;                    //被打开的宝箱ID
    /// <summary>
    /// Set only in DoProcessEventPara for ADD_ITEM and BOX events from the item data, then copied
    /// into the UI info of every chest that is opened.
    /// </summary>
    string itemIconName = string.Empty;             //物品图标
    string itemName = string.Empty;                 //物品名字
    //-------------------------------------------------------------------
    private FingerControl fingerControl = null;
    /// <summary>
    /// Scratch values for the per-frame touch raycast in updateClip; they are kept as fields and
    /// carry no state between frames.
    /// </summary>
    private Ray inputRay;
    private RaycastHit inputRayHit;
    private bool bIsHitNow = false;
    private Camera inputCamera;
    /// <summary>
    /// Counts up toward zero while negative. It starts at 0, and the only other value this class
    /// gives it is 0, so the first updateClip call goes straight to the auto-open branch. The touch
    /// handling further down runs only on frames where this timer was still negative.
    /// </summary>
    private float inputIntervalTime = 0.0f;
    /// <summary>
    /// Set once the guiding arrow has been placed over the first unopened chest, so the arrow is
    /// not placed again every frame; cleared when a touch hits a chest.
    /// </summary>
    private bool bHaveShowingArrow = false;
    /// <summary>
    /// Once set, updateClip returns at once on every later frame, and the clip then ends through
    /// the chests' end callbacks, not through input.
    /// </summary>
    private bool bHaveAutoOpened = false;
    //-------------------------------------------------------------------
    protected ItemUp[] sItems;
    //-------------------------------------------------------------------
    //---intrustive data--
    private int[] addNumArray;                      //EP和BP，MONEY外部增加的数字;此数组在第一个箱子打开前确定
    /// <summary>
    /// Cursor into addNumArray for the numbers shown in the UI; it moves once per opened
    /// non-huge-lucky chest in OpenSItem.
    /// </summary>
    private int curAddNumIndex = 0;                 //curAdd num
    /// <summary>
    /// Separate cursor into addNumArray for the values actually applied; it moves on each
    /// firstObjArrivedCallback. Both cursors walk the array in the order events happen, not in
    /// chest order.
    /// </summary>
    private int curAddPlayerDataIndex = 0;          //curAdd data

    //------------
    private int totalAddNum = 0;                    //外部增加的量:add item is 1 need to check the gachaResult
    private int itemStarNum = 0;                    //物品星数
    private bool bIsChip = false;
    //--------------
    protected int openedCount = 0;

    //剧情参数
    private AddSomethingPara addSomethingPara = null;
    /// <summary>
    /// Only keeps the parameter; the split into shares happens later, in DoProcessEventPara, when
    /// startClip runs. If the cast fails the parameter stays null, and no shares are built.
    /// </summary>
    public override void ProcessEventPara(EventParaBase eventPara)
    {
        //类型未设置时不处理
        if (eventType == GameEventType.DEFAULT)
        {
            return;
        }
        // "as" yields null for a parameter of another type, and this is logged but does not stop
        // the clip.
        addSomethingPara = eventPara as AddSomethingPara;
        if (addSomethingPara == null)
        {
            Debug.LogWarning("addSomethingPara == null");
        }
    }
    //------------------------------------------------
    protected override void SetEnableSkip()
    {
        //强制不可skip
        this.enableSkip = false;
    }
    public override void startClip()
    {
        //整理AddSomethingPara
        this.DoProcessEventPara();
        // DoProcessEventPara has just overwritten sItemsUIDArray with the resource's chest list,
        // so this check looks at the scene's chests. With no chests, the clip ends at once without
        // touching input or UI.
        if (sItemsUIDArray == null || sItemsUIDArray != null && sItemsUIDArray.Length == 0)
        {
            Debug.LogWarning("sItemsUIDArray contain nothing!! ");
            SetClipEnded();
            return;
        }
        UIFacade.Instance.SetEnableShowPlayerInfo(true);

        // The finger controller's camera is the one later used to turn touch positions into rays,
        // so chest hits are tested in the same view the player touches.
        fingerControl = StateControl.Instance.finger;
        inputCamera = fingerControl.inputCamera;
        // Slots follow the UID order; a slot stays null when its chest object cannot be found, and
        // updateClip skips null slots.
        sItems = new ItemUp[sItemsUIDArray.Length];
        GameObject tempObj = null;
        //------------------------------------------------------------
        for (int i = 0; i < sItemsUIDArray.Length; i++)
        {
            tempObj = resource.GetSItem(sItemsUIDArray[i]);
            if (tempObj != null)
            {
                // Every found chest gets an end callback, so openedCount reaches sItems.Length
                // once each found chest has finished and each missing one has been counted below.
                sItems[i] = tempObj.GetComponent<ItemUp>();
                // Only currency-type events apply their share when a chest's first object reaches
                // the UI. Huge-lucky chests do not register this callback, so they consume no
                // share.
                if (this.eventType == GameEventType.ADD_BP ||
                    this.eventType == GameEventType.ADD_EP ||
                    this.eventType == GameEventType.ADD_MONEY)
                {
                    //第一个物品到达UI
                    if (!sItems[i].isHugeLucky)
                    {
                        sItems[i].firstObjArrivedCallback += this.PlayAddEffectOnUIEvent;
                    }

                   
                }
                //设置箱子被打开的事件回调
                sItems[i].endCallback += new ItemUp.EventHandler(CheckAllSItemOpenedEvent);

            }
            else
            {
                // A missing chest is counted as already opened. Example: with 3 UIDs and none
                // found, the third miss makes openedCount 3, equal to the length, so the clip ends
                // here and base.startClip is never called.
                this.openedCount++; //null寄存箱直接认为是打开了
                if (openedCount >= sItems.Length)
                {
                    Debug.LogWarning("can't get any item");
                    SetClipEnded();
                    return;
                }
            }
            //------------------------------------------------------------

        }
        // Reached only when at least one chest was found.
        base.startClip();
    }

    //剧情输入限制
    protected override void updateClip()
    {
        //状态控制
        if (inputIntervalTime < 0.0f)
        {
            // Time.deltaTime adds the scaled frame time, so the wait stretches under slow motion.
            inputIntervalTime += Time.deltaTime;
        }
        else if (!bHaveAutoOpened)
        {
            // Opens every remaining chest in one frame; chests already opened by touch are skipped
            // by the opened flag.
            for (int i = 0; i < sItems.Length; i++)
            {
                if (sItems[i] != null && !sItems[i].opened)
                {
                    OpenSItem(sItems[i]);
                }
            }
            // Removes any arrow left by the hint branch, since no chest is left to point at.
            GameEventResource.HideArrowOnSItem();
            bHaveAutoOpened = true;
        }
        if (bHaveAutoOpened)
        {
            return;
        }
        //箭头指示
        if (!bHaveShowingArrow && inputIntervalTime >= 0.0f)
        {
            // Points at the first unopened chest in array order only, then stops looking.
            for (int i = 0; i < sItems.Length; i++)
            {
                if (sItems[i] != null && !sItems[i].opened)
                {
                    GameEventResource.ShowArrowOnSItem(sItems[i].ThisTransform.position);
                    break;
                }
            }
            // Set even when no unopened chest was found, so the search is not repeated each frame.
            bHaveShowingArrow = true;
        }
        // Checks every active touch, both new and held, so dragging a finger across several chests
        // opens each one it passes over.
        for (int i = 0; i < GameInputHelper.GetTouchCount(); i++)
        {
            if (GameInputHelper.IsKeepingTouch(i) || GameInputHelper.IsTouchDown(i))
            {
                inputRay = inputCamera.ScreenPointToRay(GameInputHelper.GetScreenPosition(i));
                // Casts up to 40 units and tests only the chest input layer, so colliders on other
                // layers cannot block or trigger a hit.
                bIsHitNow = Physics.Raycast(inputRay, out inputRayHit, 40.0f, 1 << LayerDefines.InputSItemLayer);

                if (bIsHitNow)
                {
                    // Any hit resets the timer to 0, which makes the next frame take the auto-open
                    // branch.
                    inputIntervalTime = 0.0f;
                    if (bHaveShowingArrow)
                    {
                        GameEventResource.HideArrowOnSItem();
                        bHaveShowingArrow = false;
                    }
                    // The component is read from the transform that was hit; a hit collider
                    // without ItemUp is ignored.
                    ItemUp curOpenSItem = inputRayHit.transform.GetComponent<ItemUp>();
                    if (curOpenSItem != null && !curOpenSItem.opened)
                    {
                        OpenSItem(curOpenSItem);
                    }
                }
            }
        }
    }
    //整理AddSomethingPara
    void DoProcessEventPara()
    {
        // Replaces whatever was in sItemsUIDArray, which is why startClip checks the array only
        // after this call.
        sItemsUIDArray = this.resource.GetAllSItemID();
        if (sItemsUIDArray.Length == 0)
        {
            Debug.LogWarning("sItemsUIDArray.Length = 0");
            return;
        }
        if (addSomethingPara == null)
        {
            return;
        }
        // One slot per chest, sized before any chest is opened, so the split is fixed for the
        // whole clip.
        addNumArray = new int[sItemsUIDArray.Length];
        if (this.eventType == GameEventType.ADD_BP ||
            this.eventType == GameEventType.ADD_EP ||
            this.eventType == GameEventType.ADD_MONEY)
        {
            this.totalAddNum = addSomethingPara.addNum;         //有可能超过int的最大值
            // Integer division drops the remainder here; the last slot below picks it up. Example:
            // 100 over 4 chests gives 25 each before any random spread.
            int everySpiltNum = this.totalAddNum / addNumArray.Length;
            // The allowed spread shrinks as the chest count grows: 4 chests allow plus or minus 25
            // percent, 2 chests allow 50 percent.
            float diviationPercent = 1.0f / sItemsUIDArray.Length;
            int divitionNum = this.totalAddNum;//分配余数
            int addNum=0;
            for (int i = 0; i < addNumArray.Length-1; i++)
            {
                // Small shares are kept even; only shares above 10 get a random spread. Example:
                // 30 over 4 chests gives 7, 7, 7 and then 9 for the last.
                if (everySpiltNum > 10)
                {
                    // The random part is cut toward zero by the cast. Example: 25 with spread 0.25
                    // gives at most 6 either way, so each of the first chests gets 19 to 31.
                    addNum = everySpiltNum + (int)(everySpiltNum * UnityEngine.Random.Range(-diviationPercent, diviationPercent));
                }
                else
                {
                    addNum = everySpiltNum;
                }

                // Tracks what is still unassigned, so the values in the array add up to the total.
                divitionNum -= addNum;
                addNumArray[i] = addNum;
            }
            // The last chest takes whatever is left. Example: 100 split as 20, 31 and 25 leaves 24
            // here; with a single chest the loop is skipped and this slot gets the whole total.
            addNumArray[addNumArray.Length - 1] = divitionNum;
        }
        else if (this.eventType == GameEventType.ADD_ITEM || this.eventType == GameEventType.BOX)
        {
            this.totalAddNum = addSomethingPara.addNum;
            if (addSomethingPara.itemData != null)
            {
                itemIconName = TableManager.getItemIcon((uint)addSomethingPara.itemData.id);
                itemName = TableManager.getItemName((uint)addSomethingPara.itemData.id);
                // The numeric argument is passed through as given; the result is copied into each
                // chest's UI info as isChip.
                bIsChip = addSomethingPara.itemData.IsChip(57344);
                itemStarNum = ItemResultStep.GetHeroStarNum(addSomethingPara.itemData);               
            }
        }
    }


    //打开宝箱
    void OpenSItem(ItemUp curOpenSItem)
    {
        // Set before anything else, so neither a later touch nor the auto-open pass can open the
        // same chest a second time.
        curOpenSItem.opened = true;
        if (curOpenSItem.isHugeLucky)
        {
            // Huge-lucky chests replace their own sound name, and the changed name stays on the
            // chest object.
            curOpenSItem.audioClipName = "a2d_others_006";
        }
        AudioClip openSitemSound = GameAudioLoader.Instance.GetAudio(curOpenSItem.audioClipName);
        if (openSitemSound != null)
        {
            GameAudioMgr.Instance.PlaySound(openSitemSound);
        }
        else
        {
            Debug.LogWarning("openSitemSound = null " + curOpenSItem.audioClipName);
        }

        // Huge-lucky chests send no UI info of their own. For MONEY events, the full total is
        // shown at the end in CheckAllSItemOpenedEvent instead.
        if (!curOpenSItem.isHugeLucky)
        {
            //物品UI
            if (this.eventType == GameEventType.ADD_ITEM ||
                this.eventType == GameEventType.ADD_EP ||
                this.eventType == GameEventType.ADD_BP ||
                this.eventType == GameEventType.ADD_MONEY ||
                this.eventType == GameEventType.BOX)
            {
                    UIAddWhatInfo info = new UIAddWhatInfo();

                    info.gameEventType = this.eventType;

                    // Item and box events show the same icon, name and full count on each chest,
                    // not a share.
                    if (this.eventType == GameEventType.ADD_ITEM || this.eventType == GameEventType.BOX)
                    {
                        info.iconName = itemIconName;
                        info.itemName = itemName;
                        info.num = totalAddNum;
                        info.starNum = itemStarNum;
                        info.isChip = bIsChip;
                    }
                    else
                    {
                        int tmpAddNum = 0;
                        // Falls back to 0 when no shares were built or more chests were opened
                        // than slots exist.
                        if (addNumArray != null && curAddNumIndex < addNumArray.Length)
                        {
                            tmpAddNum = addNumArray[curAddNumIndex];
                        }
                        if (this.eventType == GameEventType.ADD_EP || this.eventType == GameEventType.ADD_BP || this.eventType == GameEventType.ADD_MONEY && !curOpenSItem.isHugeLucky)
                        {
                            info.num = tmpAddNum;
                        }

                        // Advances once per non-huge-lucky currency chest, matching how many
                        // shares the UI has shown.
                        curAddNumIndex++;
                    }
                    // Passed by ref; the UI receives this chest's filled-in info.
                    UIFacade.InGameUI.SetAddWhatInfo(ref info);
            }
        }
        
        
    }
    /// <summary>
    /// Runs through each chest's endCallback; the clip ends when the count covers all chests,
    /// counting missing ones too.
    /// </summary>
    void CheckAllSItemOpenedEvent(ItemUp curOpenSItem)
    {
        openedCount++;
        if (openedCount >= sItems.Length)
        {
            GameEventResource.HideArrowOnSItem();
            // Only the chest that finishes last is checked for the huge-lucky flag.
            if (this.eventType == GameEventType.ADD_MONEY && curOpenSItem.isHugeLucky)
            {
                UIAddWhatInfo info = new UIAddWhatInfo();
                info.gameEventType = this.eventType;
                info.num = totalAddNum;
                UIFacade.InGameUI.SetAddWhatInfo(ref info);
            }
            SetClipEnded();
        }
    }

    //播放加经验粒子等
    void PlayAddEffectOnUIEvent(ItemUp curOpenSItem)
    {
        // Runs when a chest's first object reaches the UI, not when the chest is opened, so this
        // cursor can trail the display cursor.
        UIFacade.Instance.PlayItemPickUpEffect(eventType);
        int totalAdd = 0;
        // Each arrival consumes the next share in order; once the array is used up, or when it is
        // null, 0 is passed on.
        if (addNumArray != null && curAddPlayerDataIndex < addNumArray.Length)
        {
            totalAdd = addNumArray[curAddPlayerDataIndex];
            curAddPlayerDataIndex++;
        }
        AddEPBPMoney(totalAdd);
    }
}

/// <summary>
/// 剧情剪辑：被杀死的NPC复活
/// </summary>
public class ReliveNPCClip : GameEventClip
{
    //-------------------------------------------------------------------
    public List<int> npcUIDList = new List<int>();
    //-------------------------------------------------------------------
    protected override void updateClip()
    {
        // Looks each NPC up again at run time; ids with no NPC, and NPCs that are not truly dead,
        // are left alone.
        for (int i = 0; i < npcUIDList.Count; i++)
        {
            CharaControl tmpNPC = resource.GetNPC(npcUIDList[i]);
            if (tmpNPC != null && tmpNPC.IsTrulyDead)
            {
                // The magic with id 31 is played only on this normal path, not on the skip path.
                tmpNPC.ActionRelive(false);
                tmpNPC.MyMagicPlayer.PlayMagic(31);
            }
        }



        // All work is done in a single frame, so the clip ends on its first update.
        SetClipEnded();
    }

    /// <summary>
    /// Revives the same NPCs without the magic effect, so skipping leaves the same living NPCs,
    /// then reports the clip's enableSkip flag.
    /// </summary>
    public override bool skipClip()
    {
        for (int i = 0; i < npcUIDList.Count; i++)
        {
            CharaControl tmpNPC = resource.GetNPC(npcUIDList[i]);
            if (tmpNPC != null && tmpNPC.IsTrulyDead)
            {
                tmpNPC.ActionRelive(false);
            }
        }
        return enableSkip;
    }
}
/// <summary>
/// 战斗剧情规则剪辑
/// </summary>
public class BattleRuleClip : GameEventClip
{
    //-----------------------------
    protected bool bNeedEndEvent = false;
    /// <summary>
    /// Read by the event owner through Result; each subclass decides when it changes.
    /// </summary>
    protected BattleResult result;
    //-----------------------------
    public bool NeedEndEvent
    {
        get { return bNeedEndEvent; }
    }
    public BattleResult Result
    {
        get { return result; }
    }
    //实时检测战斗规则
    protected override void SetEnableSkip()
    {
        //强制不可skip
        this.enableSkip = false;
    }
    /// <summary>
    /// Marks the clip ended at once while leaving the component enabled; the rule check lives in
    /// updateClip, which returns early outside battle.
    /// </summary>
    public override void startClip()
    {
        this.enabled = true;
        SetClipEnded();
    }
    protected override void updateClip()
    {
        if (!BattleClip.IsInBattle)
        {
            return;
        }
        CheckBattleRule();
    }
    /// <summary>
    /// Only raises the flag and does not call the base version, so any further base end handling is
    /// left out for rule clips.
    /// </summary>
    protected override void SetClipEnded()
    {
        isClipEnded = true;
    }
    //继承
    public void Reset()
    {
         bNeedEndEvent = false;
         V_Reset();
    }
    protected virtual void V_Reset()
    {
    }
    protected virtual void CheckBattleRule()
    {
    }
}
/// <summary>
/// 剧情剪辑：教程用 杀死指定的怪物则胜利
/// </summary>
public class KONPCClip : BattleRuleClip
{
    //-------------------------------------------------------------------
    public List<int> npcUIDList = new List<int>();
    /// <summary>
    /// Looked up once in startClip; NPCs that spawn later under the same ids are not picked up.
    /// </summary>
    private CharaControl[] specificNPCs;
    private bool bKONPC = false;
    private bool bHaveSlowMotion = false;
    private float slowMotionTimeOut = 2.0f;
    private float curSlowMotionTimer = 0.0f;
    //-------------------------------------------------------------------
    //协同释放资源
    public override void releaseResource()
    {
        // Stops the slow-motion coroutine so it cannot keep changing Time.timeScale after the clip
        // is released.
        StopAllCoroutines();
        base.releaseResource();
    }
    //
    public override void startClip()
    {
        base.startClip();
        //-------------------------------------------에너미-------------------------------------------
        specificNPCs = new CharaControl[npcUIDList.Count];
        for (int i = 0; i < npcUIDList.Count; i++)
        {
            specificNPCs[i] = resource.GetNPC(npcUIDList[i]);
        }
        // Stays Deuce until every listed NPC is truly dead.
        result = BattleResult.Deuce;
    }
    //实时检测战斗规则
    protected override void CheckBattleRule()
    {
        //检测是否所有怪都死了
        bKONPC = true;
        // Null entries are skipped, so they count as dead. With an empty list, bKONPC stays true
        // and the first check is a win.
        for (int i = 0; i < specificNPCs.Length; i++)
        {
            if (specificNPCs[i] != null && !specificNPCs[i].IsTrulyDead)
            {
                bKONPC = false;
                break;
            }
        }

        // bHaveSlowMotion makes the win, the enemy kill and the coroutine run only once, even
        // though the check repeats each frame.
        if (bKONPC && !bHaveSlowMotion)
        {
            result = BattleResult.Win;
            resource.KillAllEnemy();
            resource.StopCreateEnemy();
            bHaveSlowMotion = true;
            
            StartCoroutine(WaitSlowMotionFinish());
        }
    }
    //
    IEnumerator WaitSlowMotionFinish()
    {
        // Waits until some other code has brought Time.timeScale back to at least 0.9 before
        // starting its own slowdown.
        while (Time.timeScale < 0.9f)
        {
            yield return 0;
        }
        Time.timeScale = 0.3f * gDefines.GameTimeScale;
        while (curSlowMotionTimer < slowMotionTimeOut)
        {
            // deltaTime is already scaled by timeScale, so the factor 3 offsets the slowdown.
            // Example: with a game scale of 1, timeScale is 0.3, the timer gains about 0.9 per
            // real second, and the 2.0 timeout passes after about 2.2 real seconds.
            curSlowMotionTimer += Time.deltaTime * 3.0f;

            if (curSlowMotionTimer >= slowMotionTimeOut)
            {
                Time.timeScale = gDefines.GameTimeScale;
                // Restores normal speed and disables the component, which ends the per-frame rule
                // checks for this clip.
                enabled = false;
            }
            yield return 0;
        }
    }

    
}
/// <summary>
/// 剧情剪辑：教程用 保护指定的NPC怪物
/// </summary>
public class ProtectNPCClip : BattleRuleClip
{
    //-------------------------------------------------------------------
    public List<int> npcUIDList = new List<int>();
    private CharaControl[] protectingNPCs;
    //-------------------------------------------------------------------
    public override void startClip()
    {
        base.startClip();
        //
        protectingNPCs = new CharaControl[npcUIDList.Count];
        for (int i = 0; i < npcUIDList.Count; i++)
        {
            // Every id must resolve, because the next line uses the result without a null check.
            protectingNPCs[i] = resource.GetNPC(npcUIDList[i]);
            // Keeps the NPC from being deleted after death, which V_Reset depends on when it
            // revives dead NPCs.
            protectingNPCs[i].EnableDeleteAfterDead = false;
        }
    }
    //继承
    protected override void V_Reset()
    {
        // A reset counts as a win again until CheckBattleRule sees a loss.
        result = BattleResult.Win;
        if (protectingNPCs != null)
        {
            for (int i = 0; i < protectingNPCs.Length; i++)
            {
                if (protectingNPCs[i] != null)
                {
                    // Living NPCs are healed back to full and dead ones are revived, so after a
                    // reset every listed NPC starts alive.
                    if (!protectingNPCs[i].IsTrulyDead)
                    {
                        protectingNPCs[i].FillHP();
                    }
                    else
                    {
                        protectingNPCs[i].ActionRelive(true);
                        protectingNPCs[i].MyMagicPlayer.PlayMagic(31);
                    }
                
                }
            }
        }
    }
    //实时检测战斗规则
    protected override void CheckBattleRule()
    {
        for (int i = 0; i < protectingNPCs.Length; i++)
        {
            // Uses IsDead rather than IsTrulyDead, so the loss is raised as soon as an NPC counts
            // as dead; a missing NPC also counts as a loss.
            if (protectingNPCs[i] == null || protectingNPCs[i].IsDead)
            {
                bNeedEndEvent = true;
                result = BattleResult.Lose;
                //
                UIFacade.InGameUI.SetGameOverTitle(TableManager.GetString(845));
                break;
            }
        }
    }
}
/// <summary>
/// 剧情剪辑：倒计时
/// </summary>
public class TimeCountClip : BattleRuleClip
{
    //-------------------------------------------------------------------
    public int timeSpan = 0;                                            //规定时间
    /// <summary>
    /// Starts one second above timeSpan and counts down in scaled time.
    /// </summary>
    private float leftTimeSpan = 0.0f;                                  //剩余时间
    /// <summary>
    /// Decides what happens at zero: Win removes the enemies, any other value asks for the event to
    /// end.
    /// </summary>
    public BattleResult battleResult = BattleResult.Lose;               //超出规定时间后战斗结果
    //-------------------------------------------------------------------
    public override void startClip()
    {
        base.startClip();
        ResetLeftTime();
    }
    //实时检测战斗规则
    protected override void CheckBattleRule()
    {
        // Once time runs out, this branch repeats on every later frame while the clip is still
        // updating.
        if(leftTimeSpan <= 0.0f)
        {
            UIFacade.InGameUI.SetBattleTimeCount(0);
            // On a win the battle is not ended here; the enemies are killed and spawning stops
            // instead.
            if (battleResult == BattleResult.Win)
            {
                resource.KillAllEnemy();
                resource.StopCreateEnemy();
            }
            else
            {
                bNeedEndEvent = true;
            }
            result = battleResult;
        }
        else
        {
            //动态显示时间
            if (leftTimeSpan == timeSpan + 1)
            {
                //开始时：显示UI 屏蔽UI的delay
                UIFacade.InGameUI.HideBattleTimeUI(false);
            }
            // The cast truncates. Example: timeSpan 10 starts the count at 11, shows 10 after the
            // first fraction of a second, and shows 0 during the last second before the time-out
            // branch.
            UIFacade.InGameUI.SetBattleTimeCount((int)leftTimeSpan);
            leftTimeSpan -= Time.deltaTime;
        }
    }
    //继承
    protected override void V_Reset()
    {
        ResetLeftTime();
    }

    private void ResetLeftTime()
    {
        // The extra second keeps 0 on screen for a full second before time is up.
        leftTimeSpan = timeSpan + 1;    //为了在UI最后显示一秒，在BattleUI里当timeSpan等于0时把tip置空
    }
}
/// <summary>
/// 剧情剪辑：播放音效
/// </summary>
public class SoundClip : GameEventClip
{
    public string soundName = string.Empty;

    /// <summary>
    /// Registers the sound while resources are being registered, so GetAudio can find it later when
    /// updateClip runs.
    /// </summary>
    public override void registResource(GameEventResource _resource)
    {
        base.registResource(_resource);
        //注册资源
        GameEventResource.RegistAudio(soundName);
    }
    public override void startClip()
    {
        // Does not call the base startClip; enabling the component is all that is needed for
        // updateClip to play the sound.
        enabled = true;
    }
    protected override void updateClip()
    {
        // A sound that cannot be found is logged and skipped; the clip still ends this frame.
        AudioClip audioClip = GameAudioLoader.Instance.GetAudio(soundName);
        if (audioClip != null)
        { 
            GameAudioMgr.Instance.PlaySound(audioClip);
        }
        else
        {
            Debug.LogWarning("audioClip == null " + soundName);
        }

        SetClipEnded();
    }
}
/// <summary>
/// 剧情剪辑: 进入一般形态
/// </summary>
public class ToNormalClip : GameEventClip
{
    protected override void updateClip()
    {
        // Switches form and ends within one frame.
        change();
        SetClipEnded();
    }

    /// <summary>
    /// The skip path uses recover instead of changeToNormal and does not stop running magic; unlike
    /// change, it does not check the characters for null.
    /// </summary>
    public override bool skipClip()
    {
        //skip状态，直接变形
        PCControl pc = null;
        for (int i = 0; i < SceneChaMgr.PcNum; ++i)
        {
            pc = SceneChaMgr.GetPC(i);
            pc.RangerSys.recover();
            pc.ResetTargetLegion();
        }
        return true;
    }
    //通用
    void change()
    {
        PCControl pc = null;
        for (int i = 0; i < SceneChaMgr.PcNum; ++i)
        {
            // Null characters are skipped, so gaps in the character list are tolerated here.
            pc = SceneChaMgr.GetPC(i);
            if (pc != null)
            {
                //激活所有pc停止所有魔法
                pc.MyMagicPlayer.StopAllMagic();
                pc.changeToNormal();
            }
        }
    }
}
/// <summary>
/// 剧情剪辑: 进入reinforcement形态
/// </summary>
public class ToRangerClip : GameEventClip
{
    protected override void updateClip()
    {
        // Switches form and ends within one frame.
        change();
        SetClipEnded();
    }
    public override bool skipClip()
    {
        //skip状态，直接变形
        PCControl pc = null;
        for (int i = 0; i < SceneChaMgr.PcNum; ++i)
        {
            pc = SceneChaMgr.GetPC(i);
            // The skip path calls RangerSys.change directly and clears each character's target
            // legion.
            pc.RangerSys.change();
            pc.ResetTargetLegion();
        }

        return true;
    }
    //通用
    void change()
    {
        for (int i = 0; i < SceneChaMgr.PcNum; ++i)
        {
            // No null check, so every index below PcNum must resolve to a character.
            SceneChaMgr.GetPC(i).changeToRanger();
        }
    }
}
/// <summary>
/// 剧情剪辑: 带入战斗UI  
/// 不可skip
/// </summary>
public class BringInBattleUIClip : GameEventClip
{
    /// <summary>
    /// Makes the three UI calls run only on the first update; later updates only wait for the
    /// bring-in to finish.
    /// </summary>
    private bool bStartBringIn;

    public bool showAutoBattleBtn = true;
    public bool showCallFriendBtn = true;

    protected override void SetEnableSkip()
    {
        this.enableSkip = false;
    }
    public override void startClip()
    {
        // Player characters leave story mode but stay unresponsive to input until the battle UI is
        // in place.
        SceneChaMgr.SetAllPCStoryMode(false);
        StateControl.Instance.finger.SetPCsControllable(false);
        enabled = true;
    }
    protected override void updateClip()
    {
        if (!bStartBringIn)
        {
            UIFacade.InGameUI.SetEnableShowFriendBtn(showCallFriendBtn);
            UIFacade.InGameUI.BringInBattleUI();
            UIFacade.InGameUI.EnableAutoBattleBtn(showAutoBattleBtn);
            bStartBringIn = true;
        }
        // Waits over as many frames as the UI needs; the clip cannot end before the bring-in
        // finishes.
        if (!UIFacade.InGameUI.HaveBringInBattleUI())
        {
            return;
        }
        // Input returns only when a battle is running; otherwise characters stay uncontrollable
        // after this clip.
        if (BattleClip.IsInBattle)
        {
            //--剧情：【仅】允许按BATTLE的UI按钮
            StateControl.Instance.finger.SetPCsControllable(true);
        }
        SetClipEnded();
    }
}
/// <summary>
/// 剧情剪辑：点击BATTLE的UI按钮
/// </summary>
public class ClickBattleUIClip : GameEventClip
{
    /// <summary>
    /// head0 to head3 and skill0 to skill2 map to indexes 0 to 3 and 0 to 2 in Initialize; the last
    /// two members use their own position lookups.
    /// </summary>
    public enum BattleUIBtnType
    {
        head0 = 0,head1,head2,head3,
        skill0,skill1,skill2,
        autoBattle,callFriend
    }
    //-------------------------------------------------------------------
    public BattleUIBtnType battleBtnType;
    /// <summary>
    /// Story string id for the tip text, read once in Initialize.
    /// </summary>
    public int tipStringID;
    //--------------------------
    private UITutorialFinger uiFinger;
    private UITutorialTip uiTip;
    private bool bHaveInitialize = false;
    //------------
    public Vector3 tipPos = Vector3.zero;
    //-------------------------------------------------------------------
    public override void registResource(GameEventResource _resource)
    {
        // Sets the resource directly instead of calling the base method, and makes sure the
        // tutorial UI manager exists before startClip.
        resource = _resource;
        //UI
        UITutorialMgr.Init();
    }
    protected override void SetEnableSkip()
    {
        this.enableSkip = false;
    }
    public override void startClip()
    {
        this.enabled = true;
    }
    protected override void updateClip()
    {
        // Waits frame by frame until the in-game UI is in battle mode, logging each frame it is
        // not.
        if (UIFacade.InGameUI.CurUIEMode != ProcInGame.InGameUIMode.Battle)
        {
            Debug.LogWarning("CurUIEMode != Battle " + UIFacade.InGameUI.CurUIEMode);
            return;
        }
        if (!bHaveInitialize)
        {
            // Runs once, so the click handler is subscribed only once.
            Initialize();
            bHaveInitialize = true;
        }
        //
        UITopCamMgr.Instance.UICameraUseTopGUICollider(true,"ClickBattleUIClip");
        uiFinger.SetActive(true);
        uiTip.SetActive(true);
        // Updates stop once the finger and tip are shown; the clip then ends only through the
        // finger's click event.
        this.enabled = false;
    }
    /// <summary>
    /// Triggered by the finger click; hides the tutorial UI, gives input back if a battle is
    /// running, and releases the top GUI collider before the base end handling.
    /// </summary>
    protected override void SetClipEnded()
    {
        if (uiFinger != null)
        {
            uiFinger.SetActive(false);
        }
        else
        {
            Debug.LogWarning("uiFinger = null in ClickBattleUIClip.SetClipEnded()");
        }
        if (uiTip != null)
        {
            uiTip.SetActive(false);
        }
        else
        {
            Debug.LogWarning("uiTip = null in ClickBattleUIClip.SetClipEnded()");
        }
        //
        if (BattleClip.IsInBattle)
        {
            //--剧情：【仅】允许按BATTLE的UI按钮
            StateControl.Instance.finger.SetPCsControllable(true);
        }
        UITopCamMgr.Instance.UICameraUseTopGUICollider(false, "ClickBattleUIClip");
        base.SetClipEnded();
    }
    //-------------------------------
    void Initialize()
    {
        //动态计算现在的按键的位置
        Vector3 CollPos = Vector3.zero;
        // Each button type is asked for its position in world space; an unmatched value would
        // leave the finger at the origin.
        if (battleBtnType == BattleUIBtnType.head0)
        {
            CollPos = UIFacade.InGameUI.GetHeadBtnWorldPos(0);
        }
        else if (battleBtnType == BattleUIBtnType.head1)
        {
            CollPos = UIFacade.InGameUI.GetHeadBtnWorldPos(1);
        }
        else if (battleBtnType == BattleUIBtnType.head2)
        {
            CollPos = UIFacade.InGameUI.GetHeadBtnWorldPos(2);
        }
        else if (battleBtnType == BattleUIBtnType.head3)
        {
            CollPos = UIFacade.InGameUI.GetHeadBtnWorldPos(3);
        }
        else if (battleBtnType == BattleUIBtnType.skill0)
        {
            CollPos = UIFacade.InGameUI.GetSkillBtnWorldPos(0);
        }
        else if (battleBtnType == BattleUIBtnType.skill1)
        {
            CollPos = UIFacade.InGameUI.GetSkillBtnWorldPos(1);
        }
        else if (battleBtnType == BattleUIBtnType.skill2)
        {
            CollPos = UIFacade.InGameUI.GetSkillBtnWorldPos(2);
        }
        else if (battleBtnType == BattleUIBtnType.autoBattle)
        {
            CollPos = UIFacade.InGameUI.GetAutoBattleBtnWorldPos();
        }
        else if (battleBtnType == BattleUIBtnType.callFriend)
        {
            CollPos = UIFacade.InGameUI.GetFriendBtnWorldPos();
        }
        //
        uiFinger = UITutorialMgr.Instance.UIFinger;
        //设定线框
        uiFinger.SetActive(true);
        uiFinger.SetEnableCollider(true);

        //设定手指位置
        uiFinger.SetWorldPos(CollPos);
        uiFinger.SetRotateZ(0f);
        Vector3 localPos = uiFinger.MyTrans.localPosition;
        // The two right-side buttons get a finger turned 180 degrees and placed 20 units above the
        // button; all other buttons get it 20 units below.
        if (battleBtnType == BattleUIBtnType.autoBattle || battleBtnType == BattleUIBtnType.callFriend)
        {
            //置上
            uiFinger.SetRotateZ(180f);
            localPos += Vector3.up * 20.0f;
        }
        else
        {
            //置下
            localPos += Vector3.down * 20.0f;
        }
        uiFinger.SetLocalPos(localPos);
        //设定监听
        uiFinger.UseOnPress = true;
        uiFinger.SetUIColiiderVisible(false);
        // Pressing the finger's collider ends the clip directly.
        uiFinger.onClickEvent += SetClipEnded;
        //------------------------------------

        //设定tip
        uiTip = UITutorialMgr.Instance.UITip;
        // Tip text and position come from the clip's own settings.
        uiTip.SetTip(TableManager.GetStoryString((uint)tipStringID));
        uiTip.SetLocalPos(tipPos);

        //---剧情：【仅】允许按BATTLE的UI按钮
        StateControl.Instance.finger.SetPCsControllable(false);
    }
}
/// <summary>
/// 剧情剪辑：指定英雄移动，有拖拽功能
/// </summary>
public class MovePlayerChaClip : GameEventClip
{
    //-------------------------------------------------------------------
    public int pcIndex;
    /// <summary>
    /// Given in the parent transform's local space and turned into a world point in startClip.
    /// </summary>
    public Vector3 localMovePos = Vector3.zero;
    public int unSelectedTipID;
    public int selectedTipID;
    public bool isDragMove;
    //--------------------------
    private ChaCommandFinger commandFinger;
    private UITutorialFinger uiFinger;
    private UITutorialTip uiTip;
    //-------------------------------
    private CharaControl chaControl;
    private Vector3 moveTargetWorldPos = Vector3.zero;
    /// <summary>
    /// Starts at the largest value so the clip cannot end before a real distance has been measured.
    /// </summary>
    private float worldBetweenDis = float.MaxValue;
    //------------
    private Vector3 chaWorldPos = Vector3.zero;
    //
    private GameObject greenRingObj;
    //
    private bool bHaveInitialize = false;
    //--------------------------
    private Vector3 lastPlayerChaPos = Vector3.zero;
    //------------------------------------------------------------------
    public override void registResource(GameEventResource _resource)
    {
        resource = _resource;
        //UI
        UITutorialMgr.Init();
    }
    protected override void SetEnableSkip()
    {
        this.enableSkip = false;
    }
    public override void startClip()
    {
        // Leaves story mode and gives input back, so the player can select and move the character.
        SceneChaMgr.SetAllPCStoryMode(false);
        //---剧情：所有英雄可以攻击移动
        StateControl.Instance.finger.SetPCsControllable(true);
        uiFinger = UITutorialMgr.Instance.UIFinger;
        uiFinger.SetUIColiiderVisible(false);
        // With drag guidance the finger slides instead of pulsing.
        uiFinger.SetEnableTweenScale(!isDragMove);
        //--
        uiTip = UITutorialMgr.Instance.UITip; 
        uiTip.SetToDefaultPos();
        //
        Transform tmpTrans = this.transform.parent;
        moveTargetWorldPos = tmpTrans.TransformPoint(localMovePos);
        //-----英雄-------
        chaControl = SceneChaMgr.GetPC(pcIndex);
        // An unknown index ends the clip at once, before the command helper is created.
        if (chaControl == null)
        {
            Debug.LogWarning("chaControl == null pcIndex " + pcIndex);
            SetClipEnded();
            return;
        }
        // The helper moves the same finger and tip objects that this clip shows and hides.
        commandFinger = new ChaCommandFinger(chaControl, uiTip, uiFinger);
        commandFinger.SetTargetWorldPos(moveTargetWorldPos);
        commandFinger.UseDrag = isDragMove;
        commandFinger.UnSelectTip = TableManager.GetStoryString((uint)unSelectedTipID);
        commandFinger.SelectedTip = TableManager.GetStoryString((uint)selectedTipID);

        //
        this.enabled = true;
    }
    protected override void updateClip()
    {
        // Showing the UI and creating the ring are put off until the first update.
        if (!bHaveInitialize)
        {
            bHaveInitialize = true;
            //
            uiFinger.SetActive(true);
            uiTip.SetActive(true);
            //Green Ring
            greenRingObj = CreateGreenRing(moveTargetWorldPos);
            greenRingObj.SetActive(true);
        }

        chaWorldPos = chaControl.MyTrans.position;
        //计算距离
        if (lastPlayerChaPos != chaWorldPos && !chaControl.IsMoving)
        {
            // The distance is only measured once the character stops somewhere new, so the clip
            // ends only when the character stands within 1.5 units of the target, not while
            // passing through.
            worldBetweenDis = Vector3.Magnitude(chaWorldPos - moveTargetWorldPos);
            lastPlayerChaPos = chaWorldPos;
        }
        //--------
        if (worldBetweenDis <= 1.5f)
        {
            SetClipEnded();
            return;
        }
        //-----
        commandFinger.UpdateCommandFinger(chaWorldPos);
    }
    /// <summary>
    /// Also restores the finger's tween scale, which startClip may have turned off for drag
    /// guidance.
    /// </summary>
    protected override void SetClipEnded()
    {
        uiFinger.SetActive(false);
        uiTip.SetActive(false);
        uiFinger.SetEnableTweenScale(true);
        if (greenRingObj != null)
        {
            GameObject.Destroy(greenRingObj);
        }
        else
        {
            Debug.LogWarning("greenRingObj = null in SetClipEnded()");
        }
        base.SetClipEnded();
    }
   
    //----------------
    //创建GREEN RING
    public GameObject CreateGreenRing(Vector3 worldPos)
    {
        // Loaded from Resources by path each time a ring is created.
        Object greenRingObj = Resources.Load("GamePrefab/SelectGreen");
        // Lifted 0.05 units so the ring sits just above the ground at the target.
        GameObject newObj = Instantiate(greenRingObj, worldPos + Vector3.up * 0.05f, Quaternion.identity) as GameObject;
        if (newObj != null)
        {
            Transform tmpTrans = newObj.transform;
            tmpTrans.localScale = Vector3.one * 1.5f;
            // Parented to the clip so it moves with the clip's transform; SetClipEnded destroys
            // it.
            tmpTrans.parent = this.transform;
        }
        else
        {
            Debug.LogWarning("greenRingObj = null");
        }
        return newObj;
    }
}
//
public class ChaCommandFinger
{
    //-------------------------------------------------------------------
    private bool bUseDrag = false;
    //----------------------
    private UITutorialFinger uiFinger;
    /// <summary>
    /// Drives one tutorial finger and tip for one character: it points at the character until
    /// selected, then points at or slides toward the target screen position.
    /// </summary>
    private UITutorialTip uiTip;
    private CharaControl chaControl;
    private string unSelectTip = string.Empty;
    private string selectedTip = string.Empty;
    //-------------
    private Vector3 moveTargetScreenPos = Vector3.zero;
    private Vector3 chaScreenPos = Vector3.zero;
    private float screenBetweenDis = 0.0f;
    private float dragPercent = 0.0f;
    /// <summary>
    /// The height of the wall collider's center, used to point the finger at the character's body
    /// instead of its feet.
    /// </summary>
    private float fingerPosOffset = 0.0f;
    //------------------------------------------------------------------
    public ChaCommandFinger(CharaControl cha, UITutorialTip uiTip, UITutorialFinger uiFinger)
    {
        chaControl = cha;
        this.uiTip = uiTip;
        this.uiFinger = uiFinger;
        fingerPosOffset = chaControl.ColliderWithWall.center.y;
    }
    //-------------
    public bool UseDrag
    { 
        get { return bUseDrag; }
        set { bUseDrag = value; }
    }
    public string UnSelectTip
    {
        get { return unSelectTip; }
        set { unSelectTip = value; }
    }
    public string SelectedTip
    {
        get { return selectedTip; }
        set { selectedTip = value; }
    }
    //-------------
    public void SetTargetWorldPos(Vector3 worldPos)
    {
        // The target is converted to screen space once; z is zeroed so distances are measured only
        // in screen x and y.
        moveTargetScreenPos = StateControl.mainCam.WorldToScreenPoint(worldPos);
        moveTargetScreenPos.z = 0;
    }
    //--------------
    public void HideFinger()
    {
        uiFinger.SetActive(false);
        dragPercent = 0.0f;
    }
    /// <summary>
    /// Called every frame by MovePlayerChaClip with the character's current world position.
    /// </summary>
    public void  UpdateCommandFinger(Vector3 chaWorldPos)
    {
        //判断是否选中英雄
        if (!chaControl.IsSelected)
        {
            //不选中，英雄头顶显示箭头
            uiTip.SetTip(unSelectTip);
            //
            chaScreenPos = StateControl.mainCam.WorldToScreenPoint(chaWorldPos + Vector3.up * fingerPosOffset);
            // An unselected character gets a pulsing finger over its body, and the drag progress
            // restarts.
            uiFinger.SetEnableTweenScale(true);
            uiFinger.PointToScreenPos(chaScreenPos);
            //
            dragPercent = 0.0f;
        }
        else
        {
            //选中，开始引导UI拖拽英雄
            uiTip.SetTip(selectedTip);
         
            // Drag guidance runs only while the character stands still; once it moves, the finger
            // is hidden.
            if (bUseDrag)
            {
                //当玩家操控chacontrol移动时，隐藏手指
                if (!chaControl.IsMoving)
                {
                    uiFinger.SetEnableTweenScale(false);
                    uiFinger.SetActive(true);
					
                    if (dragPercent < 1.0f)
                    {
                        chaScreenPos = StateControl.mainCam.WorldToScreenPoint(chaWorldPos + Vector3.up * fingerPosOffset);
                        chaScreenPos.z = 0;
                        screenBetweenDis = Vector3.Magnitude(chaScreenPos - moveTargetScreenPos);
                        // Progress grows by 140 pixels of screen travel per second of scaled time.
                        // Example: 280 pixels at 0.02 seconds per frame adds 0.01 per frame, so
                        // one slide takes 100 frames.
                        dragPercent += Time.deltaTime * 140.0f / screenBetweenDis;
                        uiFinger.LerpByScreenPos(chaScreenPos, moveTargetScreenPos, dragPercent);
                    }
                    else
                    {
                        // Once the slide completes, the progress is reset so the next frame starts
                        // the slide again from the character.
                        dragPercent = 0.0f;
                    }
                }
                else
                {
                    //setactive(false)只允许在这种判断完，关掉GameObject
                    HideFinger();
                }
            }
            else
            {
                // Without drag guidance the finger just points at the target.
                uiFinger.PointToScreenPos(moveTargetScreenPos);
            }
        }
    }
}
