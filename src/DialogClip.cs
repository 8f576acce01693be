/*
 * Plays a scripted series of dialog lines in the in-game UI. startClip checks whether any entry
 * shows text. If one does and the game speed is above 1, the whole clip is skipped; otherwise
 * nextDialogEvent is subscribed to GameFacade. The first update switches the UI to dialog mode and
 * shows the first line. Later lines come from that event or from auto-advance five seconds after
 * the typing effect finishes, and the clip ends once the list is used up.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DialogSettingData
{
    public enum SettingType
    {
        Default,
        /// <summary>
        /// Friend entries take their icon at registration and show the friend's nickname instead of
        /// the text for titleID.
        /// </summary>
        Friend
    }

    public int titleID;
    public int dialogID;
    public ProcInGame.DialogPos ePos = ProcInGame.DialogPos.Down;
    public SettingType settingType;
    public string iconName = string.Empty;
}

public class DialogClip : GameEventClip
{
	public List<DialogSettingData> dialogSettingList = new List<DialogSettingData>();

    /// <summary>
    /// Static, so every DialogClip shares this auto-advance timer; it is reset at start, skip, end
    /// and on each new line.
    /// </summary>
    public static float autoNextTimeInterval = 0;
	private int curSettingIndex = 0;
    private bool bNeedShowDialog = false;
    private bool bHaveStarted = false;

	public override void releaseResource()
	{
        base.releaseResource();
        GameFacade.Instance.nextDialogEvent -= nextDialogEvent;
	}

	public override void registResource(GameEventResource _resource)
	{
        base.registResource(_resource);

		for (int i = 0; i < dialogSettingList.Count; i++)
		{
            if (dialogSettingList[i].settingType == DialogSettingData.SettingType.Default)
            {
                if (!string.IsNullOrEmpty(dialogSettingList[i].iconName))
                {
                    IconLoader.Instance.register(dialogSettingList[i].iconName);
                }
            }
            else if (dialogSettingList[i].settingType == DialogSettingData.SettingType.Friend)
            {
                dialogSettingList[i].iconName = FriendChaHandler.Instance.IconName;
            }
		}
	}

	protected override void updateClip()
	{
        if (!bHaveStarted)
        {
            if (bNeedShowDialog)
            {
                UIFacade.InGameUI.SwitchInGameUIMode(ProcInGame.InGameUIMode.Dialog);
            }

            nextDialogEvent();
            bHaveStarted = true;
        }

        // Counts up only while the current line is fully written; at 5 seconds it advances as if
        // the screen were clicked.
        if (UIFacade.InGameUI.IsCurDialogWriterEffectFinished())
        {
            if (autoNextTimeInterval < 5f) {
                autoNextTimeInterval += Time.deltaTime;
            } else {
                UIFacade.InGameUI.NextDialogByClickScreen();
            }
        }
	}

	public override void startClip()
	{
        
        // Entries whose ePos is Clear show nothing, so a list of only Clear entries never switches
        // the UI mode and is not skipped at high game speed.
        for (int i = 0; i < dialogSettingList.Count; i++)
        {
            if (dialogSettingList[i].ePos != ProcInGame.DialogPos.Clear)
            {
                bNeedShowDialog = true;
                break;
            }
        }

        if (bNeedShowDialog && gDefines.GameTimeScale > 1f) 
        {
            GameFacade.Instance.SkipEventClip();
        } else {
            autoNextTimeInterval = 0;
            GameFacade.Instance.nextDialogEvent += nextDialogEvent;
            base.startClip();
        }
	}

	public override bool skipClip()
	{
        autoNextTimeInterval = 0;
		enabled = false;
        GameFacade.Instance.ReleaseNextDialogEvent();
        UIFacade.InGameUI.ClearDialog();
        return enableSkip;
	}

    protected override void SetClipEnded()
    {
        autoNextTimeInterval = 0;
        GameFacade.Instance.ReleaseNextDialogEvent();
        base.SetClipEnded();
    }

    private void nextDialogEvent()
    {
        // Called once more after the last entry; e.g. with two entries, the third call ends the
        // clip.
        if (curSettingIndex >= dialogSettingList.Count)
        {
            SetClipEnded();
            return;
        }

        autoNextTimeInterval = 0;
        DialogSettingData setting = dialogSettingList[curSettingIndex];
        curSettingIndex++;

        if (setting.ePos == ProcInGame.DialogPos.Clear) {
            UIFacade.InGameUI.ClearDialog();
        } else {
            if (setting.settingType == DialogSettingData.SettingType.Default) {
                UIFacade.InGameUI.setDialogContent(
                    setting.ePos, setting.titleID, setting.dialogID, setting.iconName);
            }
            else if (setting.settingType == DialogSettingData.SettingType.Friend) {
                UIFacade.InGameUI.setDialogContent(
                    setting.ePos, FriendChaHandler.Instance.NickName, setting.dialogID,
                    setting.iconName);
            }
        }
    }
}
