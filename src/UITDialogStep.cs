/*
 * A tutorial step that ends when the dialog itself is tapped. SetContent hides the finger and tip,
 * optionally shows the mask with its own circle position, size and alpha, then fills and shows the
 * dialog with its collider on. In play mode it subscribes OnStepEndEvent to the dialog's click,
 * and V_OnStepEndEvent removes that handler when the step ends.
 */
using UnityEngine;

public class UITDialogStep : UITutorialStep
{
    public int dialogTextID;
    public int dialogTitleID;
    public bool enableMask = true;
    public Vector3 circleLocaPos = Vector3.zero;
    public Vector3 circleSize =Vector3.zero;
    public float maskAlpha = 0.7f;
    public Vector3 dialogLocalPos = Vector3.down * 240;
    public string dialogIconName = string.Empty;
    private UITutorialDialog uiDialog; 

    public override void SetContent(bool isEditorMode)
    {
        UITutorialMgr.Instance.UIFinger.SetActive(false);
        UITutorialMgr.Instance.UITip.SetActive(false);
        UITutorialMask mask = UITutorialMgr.Instance.TutorialMask;
        mask.SetActive(enableMask);
        if (enableMask)
        {
            mask.SetCircleScale(circleSize);
            mask.SetCircleLocalPos(circleLocaPos);
            mask.SetMaskAlpha(maskAlpha);
        }

        uiDialog = UITutorialMgr.Instance.Dialog;
        uiDialog.SetActive(true);
        uiDialog.SetEnableCollider(true);
        uiDialog.SetLocalPos(dialogLocalPos);
        string txt = TableManager.GetString((uint)dialogTextID);
        uiDialog.SetDialog(txt);
        txt = TableManager.GetCardString((uint)dialogTitleID);
        uiDialog.SetTitle(txt);
        uiDialog.SetIcon(dialogIconName);

        if (!isEditorMode)
        {
            uiDialog.onClickEvent += OnStepEndEvent;
        }



    }

    protected override void V_OnStepEndEvent()
    {
        // uiDialog is assigned only in SetContent, so this override expects SetContent to have run
        // first.
        if (uiDialog.onClickEvent != null)
        {
            uiDialog.onClickEvent -= OnStepEndEvent;
        }
    }

}
