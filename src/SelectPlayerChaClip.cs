/*
 * A tutorial step that waits for the player to select the PC at pcIndex. startClip gives players
 * control, sets the tip text and looks up the PC, and ends the clip at once if the PC is missing.
 * On the first update it shows the finger and tip and clears every selection. Later updates point
 * the finger at the PC until it is selected, then play magicID on it and end.
 */
using UnityEngine;

public class SelectPlayerChaClip : GameEventClip
{
	public int pcIndex = 0;
	public int tipStringID;
	public int magicID;

	private UITutorialFinger uiFinger;
	private UITutorialTip uiTip;
	private CharaControl chaControl;
	private float fingerPosOffset;
	
	private bool bHaveInitialize = false;

	public override void registResource(GameEventResource _resource)
	{
		resource = _resource;
		
		UITutorialMgr.Init();
	}

	protected override void SetEnableSkip()
	{
		enableSkip = false;
	}

	public override void startClip()
	{
		SceneChaMgr.SetAllPCStoryMode(false);
		StateControl.Instance.finger.SetPCsControllable(true);
		uiFinger = UITutorialMgr.Instance.UIFinger;
		uiFinger.SetUIColiiderVisible(false);
		uiTip = UITutorialMgr.Instance.UITip;
		uiTip.SetTip(TableManager.GetStoryString((uint)tipStringID));
		uiTip.SetToDefaultPos();
		
		chaControl = SceneChaMgr.GetPC(pcIndex);
		// A missing PC ends the clip before it is enabled, so the per-frame logic never sees a
		// null chaControl.
		if (chaControl == null)
		{
			Debug.LogWarning("chaControl == null pcIndex " + pcIndex);
			
			SetClipEnded();
			return;
		}
		
		enabled = true;
	}

	protected override void updateClip()
	{
		if (!bHaveInitialize)
		{
			bHaveInitialize = true;

			uiFinger.SetActive(true);
			uiTip.SetActive(true);
			
			// Deselecting every PC makes sure the step waits for a fresh selection of the target.
			for (int i = 0; i < SceneChaMgr.PcNum; ++i)
			{
				SceneChaMgr.GetPC(i).SetSelected(false);
			}
			
			UIFacade.InGameUI.ShowHeadSelectIcon(false);
			StateControl.Instance.finger.SelectingCha = null;
		}
		else
		{
			if (!chaControl.IsSelected)
			{
				// The finger is repositioned only while the character stands still; while it
				// moves, the finger keeps its last position.
				if (!chaControl.IsMoving)
				{
					Vector3 fingerPos = StateControl.mainCam.WorldToScreenPoint(chaControl.MyTrans.position + Vector3.up * fingerPosOffset);
					uiFinger.PointToScreenPos(fingerPos);
				}
			}
			else
			{
				chaControl.MyMagicPlayer.PlayMagic(magicID);
				SetClipEnded();
			}
		}
	}

	protected override void SetClipEnded()
	{
		uiFinger.SetActive(false);
		uiTip.SetActive(false);

		base.SetClipEnded();
	}
}
