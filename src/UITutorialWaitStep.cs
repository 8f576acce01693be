using UnityEngine;

/// <summary>
/// Step that hides the tutorial widgets and waits until a screen sets FinishWait at the end of its
/// sequence (the hero door's result, the inlay effect).
/// </summary>
public class UITutorialWaitStep : UITutorialStep
{
	public static bool FinishWait = false;

	private void Awake()
	{
		// Update only runs while the step waits.
		base.enabled = false;
	}

	public override void SetContent(bool isEditorMode)
	{
		UITutorialMgr.Instance.HideAllComponents();
		// Only a sequence that ends after this step began counts.
		UITutorialWaitStep.FinishWait = false;
		base.enabled = !isEditorMode;
	}

	private void Update()
	{
		if (UITutorialWaitStep.FinishWait)
		{
			base.enabled = false;
			this.OnStepEndEvent();
		}
	}
}
