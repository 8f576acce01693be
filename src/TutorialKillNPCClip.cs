/*
 * A tutorial step that guides the player to make one PC attack one NPC until the NPC is truly
 * dead. startClip ends the clip early if the PC is missing or is a Priest, or if the NPC is
 * missing. Otherwise it makes the PC invincible, freezes the NPC's AI and sets up a
 * ChaCommandFinger with the tips for the unselected and selected states. Each update either guides
 * with the finger and tip or lets the fight run. SetClipEnded hides the UI and removes
 * invincibility.
 */
using UnityEngine;

public class TutorialKillNPCClip : GameEventClip
{
	public int pcIndex = 0;
	public int unSelectedTipID;
	public int selectedTipID;
	public bool isDragMove = false;
	public int npcUID;

	private ChaCommandFinger commandFinger;
	private UITutorialFinger uiFinger;
	private UITutorialTip uiTip;
	private CharaControl pcCha;
	private CharaControl npcCha;
	private float npcFingerPosOffset;
	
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
		uiFinger.SetEnableTweenScale(!isDragMove);
		uiTip = UITutorialMgr.Instance.UITip;
		uiTip.SetToDefaultPos();
		
		pcCha = SceneChaMgr.GetPC(pcIndex);
		if (pcCha == null)
		{
			Debug.LogWarning("pcCha == null pcIndex " + pcIndex);
			
			SetClipEnded();
			return;
		}
		// A Priest PC makes the clip end immediately instead of guiding an attack.
		if (pcCha.Job == JobType.Priest)
		{
			Debug.LogWarning("pcCha.Job == JobType.Priest " + pcIndex);
			
			SetClipEnded();
			return;
		}
		
		npcCha = resource.GetNPC(npcUID);
		if (npcCha == null)
		{
			Debug.LogWarning("npcCha == null " + npcUID);
			
			SetClipEnded();
			return;
		}
		
		// The PC stays invincible until SetClipEnded, so the tutorial fight cannot be lost.
		pcCha.IsInvincible = true;
		npcCha.ActionStory(false);
		// The NPC stands idle until it first takes damage.
		npcCha.AI.Go(false);
		npcCha.HideHP = false;
		// The finger points at the NPC's position raised by the height of its wall collider's
		// center.
		npcFingerPosOffset = npcCha.ColliderWithWall.center.y;
		
		commandFinger = new ChaCommandFinger(pcCha, uiTip, uiFinger);
		commandFinger.UseDrag = isDragMove;
		commandFinger.UnSelectTip = TableManager.GetStoryString((uint)unSelectedTipID);
		commandFinger.SelectedTip = TableManager.GetStoryString((uint)selectedTipID);
		
		enabled = true;
	}

	protected override void updateClip()
	{
		if (!bHaveInitialize)
		{
			bHaveInitialize = true;
			
			uiFinger.SetActive(true);
			uiTip.SetActive(true);
		}
		
		if (npcCha.IsTrulyDead)
		{
			SetClipEnded();
		}
		else
		{
			// Once the PC is selected and targeting this NPC, guidance is hidden; otherwise the
			// finger and tip are shown again every frame.
			if (pcCha.IsSelected && pcCha.AttackTarget == npcCha)
			{
				commandFinger.HideFinger();
				uiTip.SetActive(false);

				// The NPC's AI resumes as soon as it has lost any HP; for example, 99 of 100 HP
				// starts it fighting back.
				if (npcCha.CurAttri.Hp < npcCha.CurAttri.MaxHp)
				{
					npcCha.AI.Go(true);
				}
			}
			else
			{
				uiTip.SetActive(true);
				commandFinger.SetTargetWorldPos(npcCha.MyTrans.position + Vector3.up * npcFingerPosOffset);
				commandFinger.UpdateCommandFinger(pcCha.MyTrans.position);
			}
		}
	}

	protected override void SetClipEnded()
	{
		uiFinger.SetActive(false);
		uiTip.SetActive(false);
		uiFinger.SetEnableTweenScale(true);
		// pcCha can be null when startClip ends the clip because the PC was not found.
		if (pcCha != null) pcCha.IsInvincible = false;

		base.SetClipEnded();
	}
}
