using UnityEngine;

/// <summary>
/// The tutorial's dialog box. A tap turns to the next "@" page of the text; a tap on the last page
/// runs onClickEvent, whose handlers remove themselves.
/// </summary>
public class UITutorialDialog : UIDialog
{
	public UITutorialDialog.OnClickDelegate onClickEvent;

	private BoxCollider myCollider;

	protected override void V_Initialize()
	{
		base.V_Initialize();
		this.myCollider = base.GetComponent<BoxCollider>();
	}

	public void SetEnableCollider(bool enableState)
	{
		if (this.myCollider.enabled != enableState)
		{
			this.myCollider.enabled = enableState;
		}
	}

	private void OnClick()
	{
		if (base.UpdateNextDialog())
		{
			return;
		}
		if (this.onClickEvent != null)
		{
			this.onClickEvent();
		}
	}

	public delegate void OnClickDelegate();
}
