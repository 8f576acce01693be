/*
 * Base for result steps that run an effect and report when it is done.
 */
using UnityEngine;

public class ResultStep : MonoBehaviour
{
	public GameObject parentObj;
	
	protected bool isResultProcessFinished = false;
	public bool IsResultProcessFinished {
		get	{	return isResultProcessFinished;	}
	}
	
	public void Show(bool showState)
	{
		if(parentObj.activeSelf != showState)
			parentObj.SetActive(showState);
	}
	
	public virtual void StartProcessResult()
	{
	}
	
	/// <summary>
	/// Ignored once finished; otherwise the subclass hook runs and the flag is set afterward, so
	/// hooks need not set it.
	/// </summary>
	public void DirectDoneResultProcess()
	{
		if(isResultProcessFinished)
			return;
		
		V_DirectDoneResultProcess();
		
		isResultProcessFinished = true;
	}
	
	protected virtual void V_DirectDoneResultProcess()
	{
	}
}
