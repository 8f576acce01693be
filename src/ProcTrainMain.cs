using System.Collections.Generic;
using UnityEngine;
using EldaTor;

/// <summary>
/// The training hub: a background and a menu whose buttons lead to the hero screens (team,
/// hero list, selling, bag, hero book, legend cards). Those screens return here (ProcReturn),
/// and the return button here goes home.
/// </summary>
public class ProcTrainMain : ProcBase
{
    private UITrainBG _uiTrainBG;
    private UITrainMenu _uiTrainMenu;

    protected override void V_Proc_Create()
    {
        bEnableAddWnd = true;
        _uiTrainBG = new UITrainBG(this);
        AddWnd(DefWndNameID.UI_TRAIN_BG, _uiTrainBG);
        _uiTrainMenu = new UITrainMenu(this);
        AddWnd(DefWndNameID.UI_TRAIN_MENU, _uiTrainMenu);
        bEnableAddWnd = false;
    }

    protected override void V_Create_End()
    {
        _uiTrainBG.visible = true;
        _uiTrainMenu.visible = true;
        MainBaseBehaviour.procMgr.showLoading(false);
    }

    protected override void V_Proc_Destroy()
    {
        _uiTrainBG = null;
        _uiTrainMenu = null;
    }

    private sealed class UITrainMenu : WndBase
    {
        //! Each menu button, by its name on the prefab, and the screen it opens.
        private static readonly Dictionary<string, eProcID> BTN_PROCS = new Dictionary<string, eProcID>()
        {
            { "Btn_Team", eProcID.EditTeam },
            { "Btn_HeroList", eProcID.HeroListAll },
            { "Btn_SellHero", eProcID.SellHero },
            { "Btn_Bag", eProcID.BagItem },
            { "Btn_PCBook", eProcID.PCBOOK },
            { "Btn_LegendCard", eProcID.LegendCard },
            { "Btn_SkillItem", eProcID.SkillItemView },
        };

        private Dictionary<GameObject, eProcID> _btnProcs = new Dictionary<GameObject, eProcID>();

        public UITrainMenu(ProcBase proc) : base(proc)
        {
            _prefabName = "UITrain_Menu";
            _pixelPerfect = false;
        }

        protected override void V_Create()
        {
            foreach (KeyValuePair<string, eProcID> btn in BTN_PROCS)
            {
                _btnProcs[_panelTransform.Find(btn.Key).gameObject] = btn.Value;
            }
        }

        protected override bool V_OnNguiWndEvent(aNguiEvent e)
        {
            eProcID toProcID;
            if (e.eventType != NguiEventType.onClick || e.fromGameObj == null || !_btnProcs.TryGetValue(e.fromGameObj, out toProcID))
            {
                return false;
            }

            MainBaseBehaviour.procMgr.switchToProc(toProcID, null);
            return true;
        }
    }
}
