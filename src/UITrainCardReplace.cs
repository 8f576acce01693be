/*
 * Confirmation panel for placing one card, showing its icon, name and stats. Callers set
 * _tmpTargetCardID and call InitInfo to fill the panel. Confirming then acts according to the
 * current process. In team editing it writes the card into the current deck slot and refreshes the
 * team screen; in the level list it moves on to the hero info process. Cancel or pressing the
 * background only hides the panel.
 */
using System;
using EldaTor;
using UnityEngine;

// 卡牌換行訓練 UI
public class UITrainCardReplace : WndBase
{
    private GameObject _bgObj;
    private GameObject _confirmBtn;
    private GameObject _cancelBtn;
    /// <summary>
    /// UID of the card to show and place. It is held as an int and cast to uint wherever it is
    /// used.
    /// </summary>
    public int _tmpTargetCardID;

    private UILabel _tipLabel;

    private HeroListItem _cardItem;
    private UILabel _nameLabel;
    private UILabel _atkLabel;
    private UILabel _defLabel;
    private UILabel _hpLabel;
    private UILabel _regLabel;
    private UILabel _critLabel;
    
    #region __CONSTRUCTOR__
    public UITrainCardReplace(ProcBase proc) : base(proc)
    {
        _prefabName = "UICardReplace_single";
        _pixelPerfect = false;
    }
    #endregion

    protected override void V_Create()
    {

        _bgObj = _panelTransform.Find("BGSprite").gameObject;
        _confirmBtn = _panelTransform.Find("Main/Btn_check").gameObject;
        _cancelBtn = _panelTransform.Find("Main/Btn_cancel").gameObject;
        _tipLabel = _panelTransform.Find("Main/Label_title/Label").GetComponent<UILabel>();
        _cardItem = _panelTransform.Find("Main/Playerdata_left/Item_HeroView").GetComponent<HeroListItem>();

        _nameLabel = _panelTransform.Find("Main/Playerdata_left/info/Label_name").GetComponent<UILabel>();
        _atkLabel = _panelTransform.Find("Main/Playerdata_left/Show_ATK/Label_Value").GetComponent<UILabel>();
        _defLabel = _panelTransform.Find("Main/Playerdata_left/Show_DEF/Label_Value").GetComponent<UILabel>();
        _hpLabel = _panelTransform.Find("Main/Playerdata_left/Show_HP/Label_Value").GetComponent<UILabel>();
        _regLabel = _panelTransform.Find("Main/Playerdata_left/Show_REV/Label_Value").GetComponent<UILabel>();
        _critLabel = _panelTransform.Find("Main/Playerdata_left/Show_CRIT/Label_Value").GetComponent<UILabel>();
    }

    protected override bool V_OnNguiWndEvent(aNguiEvent e)
    {

        // Single-pass loop used for early exits. Cancel, a background press and a click with no
        // source return true, while a confirm click and all other events reach result = false.
        bool result = true;

        for (; ; )
        {
            if (e.eventType == NguiEventType.onClick)
            {
                if (e.fromGameObj == null)
                {
                    break;
                }

                if (e.fromGameObj.Equals(_confirmBtn))
                {
                    switch (MainBaseBehaviour.procMgr.getCurProcID())
                    {
                        case eProcID.EditTeam: // 隊伍編改
                            // Writes the card into the deck returned by GetCurrDeckID(0), at the
                            // currently selected slot.
                            PlayerData.instance.deckMgr.SetDeckMember
                                (PlayerData.instance.deckMgr.GetCurrDeckID(0), PlayerData.instance.deckMgr.GetCurSlotID(), (uint)_tmpTargetCardID);
                            // In this process the owning proc has to be a ProcTeam, because the
                            // cast result is used directly. The list is then closed and the
                            // roster, model and info are refreshed.
                            ProcTeam ProcTeamcompt = proc as ProcTeam;
                            ProcTeamcompt.ShowList(false);
                            ProcTeamcompt.updateCher();
                            ProcTeamcompt.upadateModel(true);
                            ProcTeamcompt.updateInfo();
                            visible = false;
                            break;

                        case eProcID.HeroListHalfByLevel: // 資訊
                            // Here confirming only switches to the hero info process; the panel is
                            // hidden just below.
                            MainBaseBehaviour.procMgr.switchToProc(eProcID.HeroInfo, null);
                            break;
                    }
                    // Every confirm hides the panel, including processes the switch does not list.
                    visible = false;
                }
                else if (e.fromGameObj.Equals(_cancelBtn))
                {
                    visible = false;

                    break;
                }
            }
            else if (e.eventType == NguiEventType.onPress && e.fromGameObj.Equals(_bgObj))
            {
                visible = false;

                break;
            }

            result = false;

            break;
        }

        return result;
    }

    protected override void V_ProcessLabel()
    {
        // Stat titles and button captions come from string table entries and are reapplied
        // whenever labels are processed.
        SetUILabel("Main/Playerdata_left/Show_HP/Label_title", TableManager.GetString(108));
        SetUILabel("Main/Playerdata_left/Show_ATK/Label_title", TableManager.GetString(109));
        SetUILabel("Main/Playerdata_left/Show_DEF/Label_title", TableManager.GetString(110));
        SetUILabel("Main/Playerdata_left/Show_REV/Label_title", TableManager.GetString(111));
        SetUILabel("Main/Playerdata_left/Show_CRIT/Label_title", TableManager.GetString(112));
        SetUILabel("Main/Btn_cancel/Label", TableManager.GetString(1027));
        SetUILabel("Main/Btn_check/Label", TableManager.GetString(1018));
    }

    public void InitInfo()
    {
        // _tmpTargetCardID must already name a card the player owns, since pc is read below
        // without a check.
        var pc = PlayerData.instance.pcMgr.GetPC((uint)_tmpTargetCardID);

        string cardName = null;
        // The slot picks the card string used in the tip: slot 1 uses entry 2, slot 2 uses entry
        // 4, slot 3 uses entry 3, and any other slot uses entry 1.
        switch (PlayerData.instance.deckMgr.GetCurSlotID())
        {
            case 1:
                cardName = TableManager.GetCardString(2);
                break;

            case 2:
                cardName = TableManager.GetCardString(4);
                break;

            case 3:
                cardName = TableManager.GetCardString(3);
                break;

            default:
                cardName = TableManager.GetCardString(1);
                break;
        }

        _tipLabel.text = String.Format(TableManager.GetString(360), cardName);

        _cardItem.levelLabel.text = pc.level.ToString();
        // Sprite names are built from the card's values, so force 2 selects "Property_2" and three
        // stars select "star3".
        _cardItem.iconProperty.spriteName = "Property_" + pc.force;
        _cardItem.starBG.spriteName = "star" + pc.chaData.starNumber;
        _cardItem.jobSprite.spriteName = "profession_" + pc.chaData.classID;
        // The face icon is loaded into the item's icon through the shared IconLoader.
        IconLoader.Instance.loadIcon(pc.faceIcon, _cardItem.icon);

        _nameLabel.text = TableManager.getCardName((uint)pc.chaData.id);
        _atkLabel.text = pc.realAtk.ToString();
        _defLabel.text = pc.realDef.ToString();
        _hpLabel.text = pc.realHp.ToString();
        _regLabel.text = pc.realRecover.ToString();
        _critLabel.text = pc.realComboDmg.ToString();
    }
}
