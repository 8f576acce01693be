/*
 * A popup that lists up to three ways to obtain an item, read from the item table's procID,
 * linkName and procParam columns for that item. showItemSource fills the rows and shows the
 * window; V_Create must already have found the widgets. Clicking a row's button maps the table's
 * procID through _iprocIDMap, checks a level requirement from formula row 407, switches to that
 * proc and closes the window. Hiding the window resets the current item, and in the HeroEquip proc
 * also tells ProcEquipment.
 */
using System;
using System.Collections;
using UnityEngine;
using EldaTor;

public class UIItemSource : WndBase
{
    /// <summary>
    /// The item id on display; 0 means none. It is set by initInfo and cleared when the window
    /// hides.
    /// </summary>
    private int _sourceItem = 0;

    private UILabel _itemTitle;
    private UILabel _itemDescription;
    private UILabel _tipLabel;

    private GameObject _cancelBtn;
    private GameObject _bgObj;

    private GameObject _sourceCtrl1;
    private GameObject _sourceCtrl2;
    private GameObject _sourceCtrl3;

    private UILabel _sourceName1;
    private UILabel _sourceName2;
    private UILabel _sourceName3;

    private GameObject _sourceBtn1;
    private GameObject _sourceBtn2;
    private GameObject _sourceBtn3;

    /// <summary>
    /// Indexed by the procID column of the item table, with index 0 as None. Ids 14, 16 and 17 all
    /// lead to Ranking, and 10 and 21 to SecretShop; a procID above 21 throws
    /// IndexOutOfRangeException.
    /// </summary>
    private eProcID[] _iprocIDMap = new eProcID[]
    {
        eProcID.None, 
        eProcID.MallGold,   //1
        eProcID.Startup,    //2
        eProcID.Home,       //3
        eProcID.Zone,       //4
        eProcID.HeroDoor,   //5
        eProcID.Mail,       //6
        eProcID.EditTeam,   //7
        eProcID.Friend,     //8
        eProcID.BagItem,    //9
        eProcID.SecretShop, //10
        eProcID.PVP,        //11
        eProcID.BOSS,       //12
        eProcID.Achievement,//13
        eProcID.Ranking,    //14
        eProcID.PCBOOK,     //15
        eProcID.Ranking,    //16
        eProcID.Ranking,    //17
        eProcID.Guild,      //18
        eProcID.PlayerInfo, //19
        eProcID.Arena,      //20
        eProcID.SecretShop  //21
    };

    
    private ItemTable itemTable = TableManager.GetTable<ItemTable>();



    /// <summary>
    /// Binds the window to its prefab; pixel-perfect sizing is turned off.
    /// </summary>
    public UIItemSource(ProcBase proc) : base(proc)
    {
        _prefabName = "UIBagItemInfo_From";
        _pixelPerfect = false;
    }

    /// <summary>
    /// Widget paths are fixed to the prefab layout; Transform.Find returns null for a missing
    /// child, so a renamed node fails here with NullReferenceException.
    /// </summary>
    protected override void V_Create()
    {
        // Refer objects
        _itemTitle = _panelTransform.Find("Main/Label_Itemname").GetComponent<UILabel>();
        _itemDescription = _panelTransform.Find("Main/Label_content").GetComponent<UILabel>();
        _tipLabel = _panelTransform.Find("Main/Label_Go").GetComponent<UILabel>();

        _cancelBtn = _panelTransform.Find("Main/Button_cancel").gameObject;
        // add press cb to close this window
        _bgObj = _panelTransform.Find("BGSprite").gameObject;

        _sourceCtrl1 = _panelTransform.Find("Main/Go_Info/Go_Info1").gameObject;
        _sourceBtn1 = _panelTransform.Find("Main/Go_Info/Go_Info1/Btn_Go1").gameObject;
        _sourceName1 = _panelTransform.Find("Main/Go_Info/Go_Info1/Label_info1").GetComponent<UILabel>();

        _sourceCtrl2 = _panelTransform.Find("Main/Go_Info/Go_Info2").gameObject;
        _sourceBtn2 = _panelTransform.Find("Main/Go_Info/Go_Info2/Btn_Go2").gameObject;
        _sourceName2 = _panelTransform.Find("Main/Go_Info/Go_Info2/Label_info2").GetComponent<UILabel>();

        _sourceCtrl3 = _panelTransform.Find("Main/Go_Info/Go_Info3").gameObject;
        _sourceBtn3 = _panelTransform.Find("Main/Go_Info/Go_Info3/Btn_Go3").gameObject;
        _sourceName3 = _panelTransform.Find("Main/Go_Info/Go_Info3/Label_info3").GetComponent<UILabel>();

    }

    /// <summary>
    /// On hide, it relies on _proc being a ProcEquipment whenever the current proc is HeroEquip.
    /// </summary>
    protected override void V_postVisible(bool isVisible)
    {
        if (!isVisible)
        {
            _sourceItem = 0;
            
            if(MainBaseBehaviour.procMgr.curProcID == eProcID.HeroEquip)
            {
                // When the proc is equiment, bad structure to call a function in the proc, but no rule for this..
                (_proc as ProcEquipment).onCloseItemSource();
            }
        }
    }

    /// <summary>
    /// Returns true when the event was used. For the source buttons ProcessGo runs before the
    /// window is hidden, since it reads _sourceItem.
    /// </summary>
    protected override bool V_OnNguiWndEvent(aNguiEvent e)
    {
        bool raycasted = false;
        //-- Event Dispatch
        if (e.eventType.Equals(NguiEventType.onClick))
        {
            if (e.fromGameObj.Equals(_cancelBtn))
            {
                this.forceVisible = false;
                raycasted = true;
            }
            else if (e.fromGameObj.Equals(_sourceBtn1))
            {
                ProcessGo(1);
                this.forceVisible = false;
                raycasted = true;
            }
            else if (e.fromGameObj.Equals(_sourceBtn2))
            {
                ProcessGo(2);
                this.forceVisible = false;
                raycasted = true;
            }
            else if (e.fromGameObj.Equals(_sourceBtn3))
            {
                ProcessGo(3);
                this.forceVisible = false;
                raycasted = true;
            }
        }
        else if (e.eventType.Equals(NguiEventType.onPress))
        {
            // Pressing anywhere on the background closes the window, just like the cancel button.
            if (e.fromGameObj.Equals(_bgObj))
            {
                this.forceVisible = false;
                raycasted = true;
            }
        }
        //-- Method End
        return raycasted;//-- Pass Event Loop
    }

    protected override void V_ProcessLabel()
    {
        
    }

    /// <summary>
    /// With 0 or a negative id, initInfo leaves everything as it was, so the window opens with its
    /// previous contents.
    /// </summary>
    public void showItemSource(int sourceItem = 0)
    {
        initInfo(sourceItem);
        this.visible = true;
    }

    private void initInfo(int sourceItem = 0)
    {
        // Only positive ids replace _sourceItem; otherwise no label or row is touched.
        if (sourceItem > 0)
            _sourceItem = sourceItem;
        else
            return;

        // The row is used without a null check, so an id missing from the table throws on the next
        // line.
        ItemRow itemRow =  itemTable.GetItem((uint)sourceItem);
        _itemTitle.text = TableManager.getItemName((uint)itemRow.id);
        _itemDescription.text = TableManager.getItemHelp((uint)itemRow.id);

        // Each of the three rows is shown only when its procID is positive, and its label is
        // looked up by the linkName string id.
        if (itemRow.procID1 > 0)
        {
            _sourceName1.text = TableManager.GetString((uint)itemRow.linkName1);
            _sourceCtrl1.SetActive(true);
        }
        else
        {
            _sourceCtrl1.SetActive(false);
        }

        if (itemRow.procID2 > 0)
        {
            _sourceName2.text = TableManager.GetString((uint)itemRow.linkName2);
            _sourceCtrl2.SetActive(true);
        }
        else
        {
            _sourceCtrl2.SetActive(false);
        }

        if (itemRow.procID3 > 0)
        {
            _sourceName3.text = TableManager.GetString((uint)itemRow.linkName3);
            _sourceCtrl3.SetActive(true);
        }
        else
        {
            _sourceCtrl3.SetActive(false);
        }

        // Picks tip string 764 when no row is shown and 763 when at least one is.
        if (itemRow.procID1 <= 0 && itemRow.procID2 <= 0 && itemRow.procID3 <= 0)
        {
            _tipLabel.text = TableManager.GetString(764);
        }
        else
        {
            _tipLabel.text = TableManager.GetString(763);
        }
    }

    /// <summary>
    /// sourceType 1 to 3 selects a procID column and its two params; any other value leaves procID
    /// at 0.
    /// </summary>
    private void ProcessGo(int sourceType)
    {
        int procID = 0;
        int param1 = 0;
        int param2 = 0;
        ItemRow itemRow = itemTable.GetItem((uint)_sourceItem);

        switch(sourceType)
        {
            case 1:
                procID = itemRow.procID1;
                param1 = itemRow.procParam11; 
                param2 = itemRow.procParam12;
                break;
            case 2:
                procID = itemRow.procID2;
                param1 = itemRow.procParam21;
                param2 = itemRow.procParam22;
                break;
            case 3:
                procID = itemRow.procID3;
                param1 = itemRow.procParam31;
                param2 = itemRow.procParam32;
                break;
        }

        if (procID > 0)
        {
            _sourceCtrl1.SetActive(true);

            // Already in the target proc: nothing more happens, and the caller still closes the
            // window.
            if (MainBaseBehaviour.procMgr.curProcID == _iprocIDMap[procID])
                return;

            ArrayList passParam = null;
            // A parameter list is built when param1 is positive, and always for Zone, even with
            // param1 0. param2 is appended only when positive. Example: Zone with params 0 and 5
            // gives [0, 5].
            if (param1 > 0 || _iprocIDMap[procID] == eProcID.Zone)
            {
                passParam = new ArrayList();
                passParam.Add(param1);
                if (param2 > 0)
                    passParam.Add(param2);
            }

            // Procs that GetRegularProc can return are opened in place: MallGold is shown, and
            // PlayerInfo calls showAdd(true, 1) for param1 0 or showAdd(true, 2) for param1 1.
            // Other regular procs do nothing.
            if (MainBaseBehaviour.procMgr.GetRegularProc(_iprocIDMap[procID]) != null)
            {
                switch (_iprocIDMap[procID])
                {
                    case eProcID.MallGold:
                        MainBaseBehaviour.procMgr.showMallGold(true);
                        break;
                    case eProcID.PlayerInfo:
                        ProcPlayerInfo procInfo = MainBaseBehaviour.procMgr.GetRegularProc(eProcID.PlayerInfo) as ProcPlayerInfo;
                        switch (param1)
                        {
                            case 0: procInfo.showAdd(true, 1); break;
                            case 1: procInfo.showAdd(true, 2); break;
                        }
                        break;
                }
            }
            else
            {
                // Regular Procs are done

                FormulaRow formulaRow = TableManager.GetItem<FormulaTable, FormulaRow>(407);
                // Stays true unless the player's level is below reqLevel; reqLevel 0 means no
                // requirement.
                bool checkLevel = true;
                // Set only by the zone branch after it has shown its message, which skips the
                // level check and switch below.
                bool canEnter = false;
                int reqLevel = 0;

                switch (_iprocIDMap[procID])
                {
                    case eProcID.PVP: reqLevel = (int)formulaRow.param1; break;
                    case eProcID.BOSS: reqLevel = (int)formulaRow.param5; break;
                    case eProcID.Arena: reqLevel = (int)formulaRow.param17; break;
                    // Ranking has no level requirement; its parameter sets rankingMgr.currType to
                    // 5 for 1, 6 for 2, and 8 otherwise or when there is no parameter.
                    case eProcID.Ranking:
                        if (passParam != null && passParam.Count > 0)
                        {
                            switch ((int)passParam[0])
                            {
                                case 1: PlayerData.instance.rankingMgr.currType = 5; break;
                                case 2: PlayerData.instance.rankingMgr.currType = 6; break;
                                default: PlayerData.instance.rankingMgr.currType = 8; break;
                            }
                        }
                        else
                        {
                            PlayerData.instance.rankingMgr.currType = 8;
                        }
                        break;
                    case eProcID.Zone:
                        {
                            if (passParam != null && passParam.Count > 0)
                            {
                                switch ((int)passParam[0])
                                {
                                    // Zone parameter 1 uses formula param4 and 3 uses param3; any
                                    // other value apart from 0 leaves reqLevel at 0.
                                    case 1: reqLevel = (int)formulaRow.param4; break;
                                    case 3: reqLevel = (int)formulaRow.param3; break;
                                    // Compares the player's available zone with param2. When it is
                                    // lower, message 636 is formatted with reqLevel, which is
                                    // still 0 here. Otherwise the zone proc is entered with
                                    // activity mode NONE and param2.
                                    case 0:
                                        {
                                            if (PlayerData.instance.subZoneMgr.availableZone < param2)
                                            {
                                                MainBaseBehaviour.procMgr.showMsgBox(String.Empty, String.Format(TableManager.GetString(636), reqLevel));
                                                canEnter = true;
                                            }
                                            else
                                            {
                                                MainBaseBehaviour.procMgr.switchToProc(_iprocIDMap[procID], passParam);
                                                ProcSelectZone zoneProc1 = MainBaseBehaviour.procMgr.getProc(eProcID.Zone) as ProcSelectZone;
                                                zoneProc1.setActivityMode(ActivityType.NONE, param2);
                                            }
                                            break;
                                        }
                                }
                            }

                            break;
                        }

                    // The shop parameter is replaced by a currency type: 2 picks honor points and
                    // the Arena level from param17, while 1 or any other value picks the base
                    // shop.
                    case eProcID.SecretShop:
                        if (passParam != null && passParam.Count > 0)
                        {
                            switch ((int)passParam[0])
                            {
                                case 1:
                                    passParam = new ArrayList();
                                    passParam.Add(ShopCurrencyType.SC_SHOPBASE);
                                    break;
                                case 2:
                                    {
                                        reqLevel = (int)formulaRow.param17;
                                        passParam = new ArrayList();
                                        passParam.Add(ShopCurrencyType.SC_HONORPOINT);
                                        break;
                                    }
                                default:
                                    passParam = new ArrayList();
                                    passParam.Add(ShopCurrencyType.SC_SHOPBASE);
                                    break;
                            }
                        }
                        else
                        {
                            MainBaseBehaviour.procMgr.switchToProc(eProcID.SecretShop, new ArrayList() { ShopCurrencyType.SC_SHOPBASE });
                        }
                        break;
                }


                if (!canEnter)
                {
                    // A player whose level is below reqLevel gets message 471 instead of a switch.
                    if (PlayerData.instance.level < reqLevel)
                        checkLevel = false;

                    if (checkLevel)
                    {
                        MainBaseBehaviour.procMgr.switchToProc(_iprocIDMap[procID], passParam);

                        // switchToProc may leave the current proc unchanged; in that case message
                        // 2107 is shown.
                        if (MainBaseBehaviour.procMgr.curProcID != _iprocIDMap[procID])
                        {
                            MainBaseBehaviour.procMgr.showMsgBox(String.Empty, TableManager.GetString(2107));
                        }
                    }
                    else
                    {
                        MainBaseBehaviour.procMgr.showMsgBox(String.Empty, String.Format(TableManager.GetString(471), reqLevel));
                    }
                }
            }
        }
        else
        {
            // With no proc for the chosen column, row 1 is hidden.
            _sourceCtrl1.SetActive(false);
        }
    }
}
