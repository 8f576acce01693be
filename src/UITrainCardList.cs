/*
 * Card-list header that shows how many cards are held against the card limit, with a plus button
 * for buying a higher limit. The count comes from the player's sorted card list, and the title
 * depends on the current process. Buying goes through a confirmation dialog and a network request.
 * The result arrives as an ON_UPDATE_CARD_LIMIT event, registered in V_Create and removed in
 * V_Destroy, which redraws the count and closes the waiting indicator.
 */
using System;
using System.Collections;
using EldaTor;
using UnityEngine;

// 卡牌列表 UI
public class UITrainCardList : WndBase
{
    private GameObject _plusBtnObj;
    private GameObject _countLabelObj;
    private UILabel _countLabel;
    private UILabel _titleLabel;

    #region __CONSTRUCTOR__
    public UITrainCardList(ProcBase proc) : base(proc)
    {
        _prefabName = "UIHeroList";
        _bUIRoot = false;
        _pixelPerfect = false;
    }
    #endregion

    protected override void V_Create()
    {
        _plusBtnObj = _panelTransform.Find("CountLabel/Sprite (plus)").gameObject;
        _countLabelObj = _panelTransform.Find("CountLabel").gameObject;
        _countLabel = _countLabelObj.GetComponentInChildren<UILabel>();
        _titleLabel = _panelTransform.Find("UItitleLabel/Label").GetComponent<UILabel>();
        updateLabel();

        PlayerData.instance.gameDataUpdater.Register(eGameDataUpdate.ON_UPDATE_CARD_LIMIT, localGameUpdater);
    }

    protected override void V_Destroy()
    {
        PlayerData.instance.gameDataUpdater.Unregister(eGameDataUpdate.ON_UPDATE_CARD_LIMIT, localGameUpdater);
    }

    protected override void V_postVisible(bool isVisible)
    {
        if (isVisible) {
            updateLabel();
        }
    }

    protected override bool V_OnNguiWndEvent(aNguiEvent e)
    {
        bool result = false;
        if (e.eventType == NguiEventType.onClick && e.fromGameObj.Equals(_plusBtnObj))
        {
            // Single-pass loop in which each break ends the checks early. The click is reported as
            // handled either way.
            for (; ; )
            {
                // Purchase rules come from formula row 300: param1 caps buyCardLimitCount, param3
                // is the gold cost, and param2 is the second value formatted into the confirmation
                // text.
                FormulaRow formulaRow = TableManager.GetItem<FormulaTable, FormulaRow>(300u);

                if (formulaRow == null)
                {
                    break;
                }
                
                // At or above the cap, only a notice is shown and nothing is bought.
                if (PlayerData.instance.buyCardLimitCount >= formulaRow.param1) {
                    MainBaseBehaviour.procMgr.showMsgBox(String.Empty, TableManager.GetString(1052));
                    break;
                }

                if (PlayerData.instance.gold < formulaRow.param3)
                {
                    MainBaseBehaviour.procMgr.showErrorMsgBox(-8, null);
                    break;
                }

                string msg = TableManager.GetString(1051);

                MainBaseBehaviour.procMgr.showMsgBox2(String.Empty, String.Format(msg, formulaRow.param3, formulaRow.param2), onOKCB);

                break;
            }
            
            result = true;
        }

        return result;
    }

    private void localGameUpdater(eGameDataUpdate eventName, ArrayList args)
    {
        switch (eventName)
        {
            case eGameDataUpdate.ON_UPDATE_CARD_LIMIT:
                // Redraws with the stored count because only the limit changed, and closes the
                // waiting indicator raised in onOKCB.
                SetItemCount(_iTotalCount);
                MainBaseBehaviour.procMgr.showWaiting(false);

                MainBaseBehaviour.procMgr.showMsgBox(String.Empty, TableManager.GetString(358));

                break;
        }
    }

    private int _iTotalCount;

    public void updateLabel()
    {
        // Only the number of entries is used here, so the sort order chosen in the sort menu does
        // not change the result.
        var pcList = PlayerData.instance.pcMgr.getListByOrder(
            MainBaseBehaviour.procMgr.getCurProc().GetWndClass<UISortMenu>(DefWndNameID.UI_SORT_MENU).getSortMode()
            , 0
            , PCManager.JobSiftType.JOB_SIFT_NONE
            , PCManager.StarSiftType.STAR_SIFT_NONE
            , PCManager.PropertySiftType.PROP_SIFT_NONE
            , PCManager.LockSiftType.LOCK_SIFT_DISABLE
            , PCManager.RevolutionSiftType.REV_SIFT_DISABLE
            );

        this.SetItemCount(pcList.Count);
        switch (MainBaseBehaviour.procMgr.getCurProcID())
        {
            case eProcID.HeroListAll:
                _titleLabel.text = TableManager.GetString(101);
                break;

            case eProcID.HeroListHalfByLevel:
            case eProcID.HeroListHalfByUpgrade:
                _titleLabel.text = TableManager.GetString(113);
                // The half-screen lists hide the count, and nothing in this class turns it back
                // on.
                _countLabelObj.SetActive(false);
                break;

            case eProcID.HeroListHalfByRevo:
                _titleLabel.text = TableManager.GetString(190);
                break;
        }


    }

    private void SetItemCount(int count) {
        // The count is stored so the limit event can redraw without rebuilding the list. For
        // example, 12 cards with a limit of 50 reads "12/50".
        _iTotalCount = count;

        _countLabel.text = count + "/" + PlayerData.instance.cardLimit;
    }

    private void onOKCB (System.Collections.ArrayList args )
    {
        // Sends request 22 and shows the waiting indicator until the limit event arrives.
        NetRequest.instance.requestCommand(22, 0, true);

        MainBaseBehaviour.procMgr.showWaiting(true);
    }

    
}
