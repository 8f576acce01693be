/*
 * Shows a tutorial dialog with a title, a text and an icon, and ends when the dialog is clicked.
 * updateClip sets everything up once and then disables itself. The end waits for the click
 * handler. When the next clip is also a dialog, the window and top-camera collider stay active so
 * it can reuse them.
 */
using UnityEngine;

public class TutorialDialogClip : GameEventClip
{
	public int titleID;
	public int dialogID;
	public string iconName = string.Empty;

	private UITutorialDialog uiDialog;

	public override void registResource(GameEventResource _resource)
	{
		resource = _resource;
		
		UITutorialMgr.Init();
		// The icon is preloaded here so SetIcon can show it when the dialog opens.
		IconLoader.Instance.register(iconName);
	}

	protected override void SetEnableSkip()
	{
		enableSkip = false;
	}

	public override void startClip()
	{
		enabled = true;
	}

	protected override void updateClip()
	{
		uiDialog = UITutorialMgr.Instance.Dialog;
		uiDialog.SetEnableCollider(true);
		
		// The title comes from the card string table and the text from the story string table.
		string title = TableManager.GetCardString((uint)titleID);
		uiDialog.SetTitle(title);

		string dialog = TableManager.GetStoryString((uint)dialogID);
		uiDialog.SetDialog(dialog);

		uiDialog.SetIcon(iconName);
		uiDialog.SetLocalPos(Vector3.up * -240f);
		uiDialog.SetActive(true);
		uiDialog.onClickEvent += SetClipEnded;
		
		UITopCamMgr.Instance.UICameraUseTopGUICollider(true, "TutorialDialogClip");
		
		// Disabling after one pass makes this setup run once; the clip then waits for the click.
		enabled = false;
	}

	protected override void SetClipEnded()
	{
		if (uiDialog.onClickEvent != null)
		{
			uiDialog.onClickEvent -= SetClipEnded;
		}

		// A following dialog clip reuses the open window, so it is hidden only when the chain
		// ends.
		if (!(nextClip is TutorialDialogClip))
		{
			UITopCamMgr.Instance.UICameraUseTopGUICollider(false, "TutorialDialogClip");
			
			uiDialog.SetActive(false);
		}
		
		base.SetClipEnded();
	}
}
