using UnityEngine;

/// <summary>
/// One step of a tutorial script. SetContent sets up the shared finger, mask, dialog and tip; the
/// step ends through OnStepEndEvent, mostly on the tap it names, and the manager then starts the
/// next step.
/// </summary>
public class UITutorialStep : MonoBehaviour
{
	public virtual void SetContent(bool isEditorMode)
	{
	}

	protected void OnStepEndEvent()
	{
		this.V_OnStepEndEvent();
		UITutorialMgr.Instance.OnStepEnd(this);
	}

	protected virtual void V_OnStepEndEvent()
	{
	}
}
