/*
 * Base for gain popups. SetContent makes the parent visible, restarts every tweener from its
 * beginning and lets the subclass fill its content through V_SetContent. It then starts a
 * coroutine that polls once per frame until no tweener is enabled, and hides the parent.
 */
using UnityEngine;
using System.Collections;

public abstract class UIAddWhatBase : MonoBehaviour
{
	public GameObject parentObj;
	public UITweener[] tweeners;
	
	/// <summary>
	/// Stops any wait coroutine still pending from SetContent.
	/// </summary>
	void OnDestroy()
	{
		StopAllCoroutines ();
	}
	
	public void SetVisible(bool visible)
	{
		parentObj.SetActive(visible);
	}
	
	public bool IsTweenPlaying()
	{
		if (tweeners == null)
		{
			return false;
		}
		for (int i=0; i<tweeners.Length; i++)
		{
			if (tweeners[i].enabled)
			{
				return true;
			}
		}
		return false;
	}

	public void SetContent(UIAddWhatInfo addWhatInfo)
	{
		if (!parentObj.activeSelf)
		{
			parentObj.SetActive(true);
		}
		for (int i=0; i<tweeners.Length; i++)
		{
			tweeners[i].ResetToBeginning();
			tweeners[i].PlayForward();
		}
		V_SetContent(ref addWhatInfo);
		
		StartCoroutine (WaitForTweenFinish ());
	}
	
	protected virtual void V_SetContent(ref UIAddWhatInfo addWhatInfo)
	{
	}
	
	private IEnumerator WaitForTweenFinish()
	{
		while(IsTweenPlaying())
		{
			yield return 0;
		}
		SetVisible (false);
	}
}
