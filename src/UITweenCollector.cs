/*
 * Gathers every UITweener on the listed objects once, then plays or resets them all together.
 */
using UnityEngine;
using System.Collections.Generic;

public class UITweenCollector : MonoBehaviour
{
	public GameObject[]	tweenerObjs;
	UITweener[] tweenerArray;
	
	bool bInitialized = false;

	/// <summary>
	/// Tweeners are collected on Awake, or lazily if a method is called before Awake.
	/// </summary>
	void Awake()
	{
		Initialize();
	}
	
	void	Initialize()
	{
		List<UITweener>	romantics = new List<UITweener>();

		for(int i=0; i<tweenerObjs.Length; ++i)
		{
			UITweener[] tweeners	= tweenerObjs[i].GetComponents<UITweener>();
			if(tweeners != null)
			{
				for(int j=0;j<tweeners.Length;++j)
					romantics.Add(tweeners[j]);
			}
		}
		
		tweenerArray = romantics.ToArray();
		bInitialized = true;
	}

	public void PlayForward()
	{
		if(!bInitialized) Initialize();
		if(tweenerArray == null) return;

		for(int i=0; i<tweenerArray.Length; ++i)
		{
			// Null entries, such as destroyed tweeners, are skipped.
			if(tweenerArray[i] != null)
				tweenerArray[i].PlayForward();
		}
	}

	public void ResetToBeginning()
	{
		if(!bInitialized) Initialize();
		if(tweenerArray == null) return;
		
		for(int i=0; i<tweenerArray.Length; ++i)
		{
			if(tweenerArray[i] != null)
				tweenerArray[i].ResetToBeginning();
		}
	}
}
