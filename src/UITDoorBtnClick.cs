/*
 * A click step that points the finger at one button in the shortcut door menu. In play mode a
 * coroutine finds the menu, plays its TweenPosition forward if it is not finished, and waits until
 * it is fully open. It then picks the button path from doorBtnSetting and converts that button's
 * position into centre-anchor space for fingerLocalPos. If the menu, tween or button is missing,
 * it logs a warning and ends the step. base.SetContent then sets up the finger, mask, dialog and
 * tip.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UITDoorBtnClick : UITClickStep {

    /// <summary>
    /// Each value selects a child under Menu: Home selects Buttons/Btn_return, and ChooseZone
    /// through HeroDoor select Button_1 through Button_5 in declared order.
    /// </summary>
    public enum DoorBtnSetting
    {
        Home = 0,
        ChooseZone = 1,
        Challenge = 2,
        TeamEdit = 3,
        Chip = 4,
        HeroDoor = 5
    }

    public DoorBtnSetting doorBtnSetting;

    public override void SetContent(bool isEditorMode)
    {
        // Unlike UITChallengeItemClick, the dialog and tip are not hidden here; only the finger is
        // hidden, during the door animation.
        StartCoroutine(CoSetContent(isEditorMode));
    }

    IEnumerator CoSetContent(bool isEditorMode)
    {
        if (!isEditorMode)
        {
            //Step1 找到门里按钮
            GameObject menuObj = GameObject.Find("_GameEntry/2dGUIRoot/2dGUI_Camera/2dGUI_Anchor-Right/UI_ShortCut(Clone)/Anchor/Menu");
            if (menuObj == null)
            {
                Debug.LogWarning("menuObj == null in UITDoorBtnClick");
                OnStepEndEvent();
                yield break;
            }

            TweenPosition tweenPos = null;
            tweenPos = menuObj.GetComponent<TweenPosition>();
            if (tweenPos == null)
            {
                Debug.LogWarning("tweenPos == null in UITDoorBtnClick");
                OnStepEndEvent();
                yield break;
            }

            // The finger stays hidden while the menu slides in; base.SetContent shows it again,
            // immediately or after fingerDisplayDelayTime.
            UITutorialMgr.Instance.UIFinger.SetActive(false);
            //Step2 如果还没动画进行 先播放 然后等待门动画完毕
            if (tweenPos.tweenFactor < 1)
            {
                // Plays the tween forward whenever it has not reached the end; a tween already part
                // way continues forward from where it is and is then waited on.
                tweenPos.PlayForward();
            }

            // Waits frame by frame until the tween reaches its end.
            while (tweenPos.tweenFactor < 1)
            {
                yield return 0;
            }

            //Step3 设置手指位置
            Transform menuTrans = menuObj.transform;
            Transform btnTrans = null;
            if (this.doorBtnSetting == DoorBtnSetting.Home)
            {
                btnTrans = menuTrans.Find("Buttons/Btn_return");
            }
            else if (this.doorBtnSetting == DoorBtnSetting.ChooseZone)
            {
                btnTrans = menuTrans.Find("Buttons/Button_1");
            }
            else if (this.doorBtnSetting == DoorBtnSetting.Challenge)
            {
                btnTrans = menuTrans.Find("Buttons/Button_2");
            }
            else if (this.doorBtnSetting == DoorBtnSetting.TeamEdit)
            {
                btnTrans = menuTrans.Find("Buttons/Button_3");
            }
            else if (this.doorBtnSetting == DoorBtnSetting.Chip)
            {
                btnTrans = menuTrans.Find("Buttons/Button_4");
            }
            else if (this.doorBtnSetting == DoorBtnSetting.HeroDoor)
            {
                btnTrans = menuTrans.Find("Buttons/Button_5");
            }


            // This also catches an enum value outside the six listed, which leaves btnTrans null.
            if (btnTrans == null)
            {
                Debug.LogWarning("btnTrans == null in UITDoorBtnClick");
                OnStepEndEvent();
                yield break;
            }

            GameObject centerAnchorObj = GameObject.Find("_GameEntry/2dGUIRoot/2dGUI_Camera/2dGUI_Anchor-Center");
    
            // Converts the button's world position into the centre anchor's local space, the space
            // the finger uses.
            this.fingerLocalPos = centerAnchorObj.transform.InverseTransformPoint(btnTrans.position);
        }


        base.SetContent(isEditorMode);
    }
}
