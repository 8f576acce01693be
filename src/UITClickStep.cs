/*
 * Base for tutorial steps that end when the player taps the finger. SetContent copies the
 * inspector fields onto the finger, mask, dialog and tip held by UITutorialMgr, and in play mode
 * subscribes OnStepEndEvent to the finger's click. Subclasses work out fingerLocalPos first and
 * then call this SetContent. Update runs only while a display delay is pending: it counts the
 * delay, then shows the finger and disables itself.
 */
using UnityEngine;

public class UITClickStep : UITutorialStep
{
    private void Awake()
    {
        // Starting disabled keeps Update from running until SetContent enables it for a delayed
        // finger.
        base.enabled = false;
    }

	/// <summary>
	/// 手指位置 相对大GUIAnchorObj
	/// </summary>
    public Vector3 fingerLocalPos = Vector3.zero;

    /// <summary>
    /// 手指碰撞器大小
    /// </summary>
    public Vector3 fingerColliderSize = new Vector3(100, 100, 1);

    /// <summary>
    /// 手指Z轴朝向方向
    /// </summary>
    public float fingerZRotate = 0;

    /// <summary>
    /// 手指出现延迟时间  表达式子的时候  手指不可能立刻出现 需要等UI 动画表演完成  时间是写死的 这事件就用于等待
    /// </summary>
    public float fingerDisplayDelayTime = 0;

    /// <summary>
    /// 手指是否镜像
    /// </summary>
    public bool fingerMirrorState = false;

    /// <summary>
    /// 是否隐藏手指大GUI界面
    /// </summary>
    public bool hideFingerUI = false;

    /// <summary>
    /// 是否开启对白
    /// </summary>
    public bool enableDialog = false;

    /// <summary>
    /// 对白ID
    /// </summary>
    public int dialogTextID;

    /// <summary>
    /// 对白Title ID
    /// </summary>
    public int dialogTitleID;


    /// <summary>
    /// 是否开启手势锚点提示
    /// </summary>
    public bool enableTip = false;

    /// <summary>
    /// 手势锚点提示位置
    /// </summary>
    public Vector3 tipLocalPos;

    /// <summary>
    /// 手势锚点提示ID
    /// </summary>
    public int tipTextID;
    

    public bool enableMask = true;
    /// <summary>
    /// Scale of the mask's cut-out, which is always centred on fingerLocalPos.
    /// </summary>
    public Vector3 circleSize = Vector3.one;
    public Vector3 dialogLocalPos = Vector3.down * 240;
    /// <summary>
    /// Passed to the dialog's SetIcon only when enableDialog is set.
    /// </summary>
    public string dialogIconName = string.Empty;

    protected UITutorialFinger uiFinger; 
    /// <summary>
    /// Seconds counted toward fingerDisplayDelayTime; reset to 0 whenever a delay starts.
    /// </summary>
    protected float timer = 0;

    void Update()
    {
        // Once timer reaches the delay, the finger is shown on the next frame and the component
        // switches itself off so this runs only once.
        if (timer < fingerDisplayDelayTime)
        {
            timer += Time.deltaTime;
        }
        else
        {
            uiFinger.SetActive(true);
            base.enabled = false;
        }
    }

    public override void SetContent(bool isEditorMode)
    {
        uiFinger = UITutorialMgr.Instance.UIFinger;
        uiFinger.UseOnPress = false;
        uiFinger.SetLocalPos(fingerLocalPos);
        uiFinger.SetRotateZ(fingerZRotate);
        uiFinger.HideFingerUI(hideFingerUI);
        // The finger's collider is visible only in editor mode.
        uiFinger.SetUIColiiderVisible(isEditorMode);
        uiFinger.SetColliderSize(fingerColliderSize);
        uiFinger.SetMirrorState(fingerMirrorState);

        if (!isEditorMode)
        {
            uiFinger.onClickEvent += OnStepEndEvent;
        }

        // The delay applies only in play mode; in editor mode the finger is shown at once.
        if (fingerDisplayDelayTime > 0 && !isEditorMode)
        {
            uiFinger.SetActive(false);
            timer = 0;
            base.enabled = true;
        }
        else
        {
            uiFinger.SetActive(true);
            base.enabled = false;
        }
        

        // The mask is configured only when enabled, but SetActive is always called, so a disabled
        // mask is hidden.
        UITutorialMask mask = UITutorialMgr.Instance.TutorialMask;
        if (enableMask )
        {
            mask.SetCircleLocalPos(fingerLocalPos);
            mask.SetCircleScale(circleSize);
            mask.SetMaskAlpha(0.7f);
        }
        mask.SetActive(enableMask);
        

        UITutorialDialog dialog = UITutorialMgr.Instance.Dialog;
        if (enableDialog )
        {
            // The dialog's collider is off here, whereas UITDialogStep turns it on and ends on the
            // dialog's click.
            dialog.SetEnableCollider(false);
            dialog.SetLocalPos(dialogLocalPos);
            // The body text comes from GetString and the title from GetCardString; the int IDs are
            // cast to uint, so a negative ID wraps to a large value.
            string txt = TableManager.GetString((uint)dialogTextID);
            dialog.SetDialog(txt);
            txt = TableManager.GetCardString((uint)dialogTitleID);
            dialog.SetTitle(txt);
            dialog.SetIcon(dialogIconName);
        }
        dialog.SetActive(enableDialog);
        

        UITutorialTip uiTip = UITutorialMgr.Instance.UITip;
        if (enableTip)
        {
            string txt = TableManager.GetString((uint)tipTextID);
            uiTip.SetTip(txt);
            uiTip.SetLocalPos(tipLocalPos);
        }
        uiTip.SetActive(enableTip);
        
    }

}
