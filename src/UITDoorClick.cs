/*
 * A click step that points the finger at the door menu while the menu is still closed. If the
 * menu's TweenPosition has already reached 1, the step ends at once without the base setup.
 * Otherwise the finger moves to the menu's position in centre-anchor space. If the menu is not
 * found, only a warning is logged and the stored fingerLocalPos is used.
 */
using UnityEngine;

public class UITDoorClick : UITClickStep
{

    public override void SetContent(bool isEditorMode)
    {
        if (!isEditorMode)
        {
            GameObject doorHandleObj = GameObject.Find("_GameEntry/2dGUIRoot/2dGUI_Camera/2dGUI_Anchor-Right/UI_ShortCut(Clone)/Anchor/Menu");
            if (doorHandleObj != null )
            {
                TweenPosition tweenPos = doorHandleObj.GetComponent<TweenPosition>();
                if (tweenPos == null)
                {
                    Debug.LogWarning("tweenPos == null at UITDoorClick");
                    OnStepEndEvent();
                    return;
                }

                // Only a factor of exactly 1 ends the step; a menu still part way open gets the
                // finger.
                if (tweenPos.tweenFactor == 1)
                {
                    OnStepEndEvent();
                    return;
                }

                Transform doorHandleTrans = doorHandleObj.transform;
                Vector3 worldVec = doorHandleTrans.position;
                GameObject centerAnchorObj = GameObject.Find("_GameEntry/2dGUIRoot/2dGUI_Camera/2dGUI_Anchor-Center");
                this.fingerLocalPos = centerAnchorObj.transform.InverseTransformPoint(worldVec);
            }
            else
            {
                Debug.LogWarning("doorHandleObj == null");
            }
        }

        base.SetContent(isEditorMode);
    }

}
