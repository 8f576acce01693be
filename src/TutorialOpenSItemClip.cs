/*
 * Extends the base item-opening clip with a finger and a tip that point at the first item. The
 * finger is placed 50 pixels above that item on screen and rotated 180 degrees. Each update runs
 * the base logic, then ends the clip once every item in sItems reports opened.
 */
using UnityEngine;

public class TutorialOpenSItemClip : OpenSItemClip
{
	public int tipStringID;

	private UITutorialFinger uiFinger;
	private UITutorialTip uiTip;
	
	private bool bHaveInitialize = false;
	private bool bAllSItemOpened = false;

	public override void registResource(GameEventResource _resource)
	{
		base.registResource(_resource);
		
		UITutorialMgr.Init();
	}

	protected override void SetEnableSkip()
	{
		enableSkip = false;
	}

	public override void startClip()
	{
		base.startClip();
		
		// With no items, the finger and tip are never set up, which leaves uiFinger null.
		if (sItems == null || sItems.Length == 0)
		{
			return;
		}
		
		Vector3 firstSItemScreenPos = StateControl.mainCam.WorldToScreenPoint(sItems[0].ThisTransform.position);
		firstSItemScreenPos.y += 50f;
		uiFinger = UITutorialMgr.Instance.UIFinger;
		uiFinger.SetUIColiiderVisible(false);
		uiFinger.PointToScreenPos(firstSItemScreenPos);
		uiFinger.SetRotateZ(180f);
		uiTip = UITutorialMgr.Instance.UITip;
		uiTip.SetTip(TableManager.GetStoryString((uint)tipStringID));
		uiTip.SetToDefaultPos();
	}

	protected override void updateClip()
	{
		if (!bHaveInitialize)
		{
			bHaveInitialize = true;
			
			uiFinger.SetActive(true);
			uiTip.SetActive(true);
		}
		
		base.updateClip();
		
		// Recomputed every frame: it stays true only if the loop finds no unopened item.
		bAllSItemOpened = true;
		for (int i = 0; i < sItems.Length; ++i)
		{
			if (!sItems[i].opened)
			{
				bAllSItemOpened = false;
				break;
			}
		}
		
		if (bAllSItemOpened)
		{
			SetClipEnded();
		}
	}

	protected override void SetClipEnded()
	{
		// Guards the case where startClip returned early and the UI was never assigned.
		if (uiFinger != null)
		{
			uiFinger.SetActive(false);
			uiTip.SetActive(false);
		}

		base.SetClipEnded();
	}
}
