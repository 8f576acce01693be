/*
 * A tutorial click step that points the finger at one entry in the war panel's scrolling grid.
 * SetContent first hides the shared finger, dialog and tip, then hands off to a coroutine. In play
 * mode the coroutine finds the war panel, waits for its opening tween to finish, scrolls the "War"
 * list so the chosen item is in view, and stores the finger position above that item. If the
 * panel, scroll view or grid is missing, it logs a warning and ends the step. In editor mode the
 * coroutine goes straight to the base setup, so the stored fingerLocalPos is used as is.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UITChallengeItemClick : UITClickStep {

    /// <summary>
    /// Zero-based index into the grid's child list; a value past the end is reset to 0 before use.
    /// </summary>
    public int itemIndex = 0;

    public override void SetContent(bool isEditorMode)
    {
        if (UITutorialMgr.Instance.UIFinger.IsVisible)
        {
            UITutorialMgr.Instance.UIFinger.SetActive(false);
        }

        if (UITutorialMgr.Instance.Dialog.IsVisible)
        {
            UITutorialMgr.Instance.Dialog.SetActive(false);
        }

        if (UITutorialMgr.Instance.UITip.IsVisible)
        {
            UITutorialMgr.Instance.UITip.SetActive(false);
        }
        
        // The base setup runs at the end of the coroutine, after scrolling, so fingerLocalPos is
        // already computed when base.SetContent reads it.
        StartCoroutine(CoSetContent(isEditorMode));
    }

    IEnumerator CoSetContent(bool isEditorMode)
    {
        if (!isEditorMode)
        {
            //Step1 找到war panel
            GameObject warPanelObj = GameObject.Find("_GameEntry/2dGUIRoot/2dGUI_Camera/2dGUI_Anchor-Bottom/UI_WarPanel_test(Clone)");
            if (warPanelObj == null)
            {
                Debug.LogWarning("warPanelObj == null in UITChallengeItemClick");
                OnStepEndEvent();
                yield break;
            }
            Transform warPanelTrans = warPanelObj.transform;
            

            //Step2 等待界面出现
            UITweener uiOpenTweener = warPanelTrans.GetComponent<UITweener>();
            if (uiOpenTweener != null)
            {
                // Waits one frame at a time until the open tween reaches 1; a panel without a
                // UITweener counts as already open.
                while (uiOpenTweener.tweenFactor < 1)
                {
                    yield return 0;
                }
            }
            

            //Step3 滚动到正确位置 
            Transform scrollViewTrans = warPanelTrans.Find("War");
            if (scrollViewTrans == null)
            {
                Debug.LogWarning("scrollViewTrans == null in UITChallengeItemClick");
                OnStepEndEvent();
                yield break;
            }
            
            UIScrollView scrollView = scrollViewTrans.GetComponent<UIScrollView>();
            // Resetting first means the scroll distance worked out below is counted from the start
            // of the list.
            scrollView.ResetPosition();
            
            Transform gridTrans = scrollViewTrans.Find("Grid");
            if (gridTrans == null)
            {
                Debug.LogWarning("gridTrans == null in UITChallengeItemClick");
                OnStepEndEvent();
                yield break;
            }

            UIGrid uiGrid = gridTrans.GetComponent<UIGrid>();

            List<Transform> itemList = uiGrid.GetChildList();
            if ( itemIndex >= itemList.Count)
            {
                itemIndex = 0;
                Debug.LogWarning("itemIndex >= itemList.Count " + itemIndex + " >= " + itemList.Count);
            }

            UIPanel uiPanel = scrollViewTrans.GetComponent<UIPanel>();

            // Number of whole cells that fit in the clip width, truncated: a clip width of 600
            // with cellWidth 160 gives 3.
            int showingItemNum = (int)(uiPanel.finalClipRegion.z / uiGrid.cellWidth);
            if ( (itemIndex + 1) > showingItemNum)
            {
                // Example: itemIndex 5 with 3 visible cells gives needMoveNum 6 - 2 = 4 and
                // maxMoveNum 6 - 3 = 3, so the clamp moves 3 cells and shows items 3 to 5 with the
                // target in the last slot.
                int needMoveNum = (itemIndex + 1) - ((showingItemNum / 2) + 1);

                int maxMoveNum = (( itemIndex + 1) - showingItemNum);
                if (needMoveNum > maxMoveNum)
                {
                    needMoveNum = maxMoveNum;
                }

                // moveTotalTime works out to needMoveNum / 4 seconds, so 3 cells of 160 (480
                // units) take 0.75 s.
                float totalMoveWidth = uiGrid.cellWidth * needMoveNum;

                //控制在0.25秒  移动一个单位  
                float moveTotalTime = totalMoveWidth / (uiGrid.cellWidth * 4);
                //目前移动宽度
                float curMoveWidth = 0;

                Vector3 moveVec = Vector3.zero;

                float moveDelta = 0;
                while (curMoveWidth < totalMoveWidth)
                {
                    // Each frame moves speed × deltaTime, where speed is totalMoveWidth /
                    // moveTotalTime (four cells per second). The negative x brings later items
                    // into view. The last frame can overshoot by up to one frame's step.
                    moveDelta = totalMoveWidth * Time.deltaTime / moveTotalTime;
                    curMoveWidth += moveDelta;
                    moveVec.x = moveDelta * -1;
                    scrollView.MoveRelative(moveVec);
                    yield return 0;
                }
            }

            
            
            

            //Step4 设置手指位置
            GameObject centerAnchorObj = GameObject.Find("_GameEntry/2dGUIRoot/2dGUI_Camera/2dGUI_Anchor-Center");
            // Converts the item's world position into the centre anchor's local space, the space
            // the finger is positioned in.
            this.fingerLocalPos = centerAnchorObj.transform.InverseTransformPoint(itemList[itemIndex].position);
            // Raises the finger by half the clip height plus 25, e.g. a clip height of 200 lifts
            // it by 125.
            this.fingerLocalPos.y += (uiPanel.finalClipRegion.w + 50) * 0.5f;
        }


        base.SetContent(isEditorMode);
    }

   
}
