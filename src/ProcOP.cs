/*
 * Plays the game's opening sequence as a process. On create it loads and instantiates the opening
 * prefab and registers a window whose "Sprite" child serves as a click target. When creation ends
 * it fills the sequence's labels with story-table strings, starts the opening music with a
 * 50-second countdown, and hides the loading screen. A click on that sprite or the end of the
 * countdown calls EndOP, which moves on to the tutorial or to Home. Destroy removes the instance,
 * turns loop music back on, stops Main's coroutines and frees memory.
 */
using System;
using System.Collections;
using Mars;
using EldaTor;
using UnityEngine;

public class ProcOP : ProcBase
{
	public class UIOpening : WndBase
	{
		private GameObject collider;

		public UIOpening(ProcBase proc)
			: base(proc)
		{
			_prefabName = "UIOpening";
			_pixelPerfect = false;
		}

		protected override void V_Create()
		{
			// The "Sprite" child of the window panel is the only object whose click ends the
			// opening early.
			collider = _panelTransform.Find("Sprite").gameObject;
		}

		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			bool result = true;
			// Every event returns true; only an onClick from the stored sprite triggers EndOP.
			if (e.eventType == NguiEventType.onClick && e.fromGameObj.Equals(collider))
			{
				EndOP();
			}
			return result;
		}

		protected override bool V_OnPlaySound(aNguiEvent e)
		{
			return true;
		}

		public void EndOP()
		{
			// Only players whose current tutorial section is the opening get it recorded and the
			// first-chapter tutorial started; everyone else goes straight to Home.
			if (UITutorialMgr.CurTutorialSection == TutorialSection.OP)
			{
				TutorialSectionRecorder.SetSectionFinished(TutorialSection.OP);
				UITutorialMgr.Instance.TriggerFirstChaperTutorial();
			}
			else
			{
				MainBaseBehaviour.procMgr.switchToProc(eProcID.Home, null);
			}
		}
	}

	private UIOpening _uiOpening;

	private GameObject opPrefab;

	/// <summary>
	/// The live instance of opPrefab, created in V_Proc_Create and destroyed in V_Proc_Destroy.
	/// </summary>
	private GameObject opObj;

	protected override void V_Proc_Destroy()
	{
		if (opObj != null)
		{
			UnityEngine.Object.Destroy(opObj);
			opObj = null;
		}
		opPrefab = null;
		_uiOpening = null;
		// Restores the looping that WaitEndOP turned off for the opening track.
		UIAudio.Instance.SetLoopMusic(true);
		Main.Instance.StopCoroutineAll();
		UjUtils.MemFree(UjUtils.eMemFree.NormalLevel);
	}

	protected override void V_Proc_Create()
	{
		Main.Instance.HideUIAnnounce();
		opPrefab = Resources.Load("gui_prefabs/DALMEBEXOpening") as GameObject;
		opObj = (UnityEngine.Object.Instantiate(opPrefab, Vector3.zero, Quaternion.identity) as GameObject);
		// The flag is true only around this AddWnd call.
		bEnableAddWnd = true;
		_uiOpening = new UIOpening(this);
		AddWnd(DefWndNameID.UI_OPENING, _uiOpening);
		bEnableAddWnd = false;
	}

	protected override void V_Create_End()
	{
		_uiOpening.visible = true;
		preccessText();
		// The countdown coroutine runs on Main rather than on this process.
		Main.Instance.StartCoroutine(WaitEndOP());
		MainBaseBehaviour.procMgr.showLoading(false);
	}

	private void preccessText()
	{
		// Labels sit under two roots, the nested UICamera and the prefab root's textgroup; a
		// missing path makes Find return null and the chained call throw.
		Transform transform = opObj.transform;
		Transform transform2 = opObj.transform.Find("Camera002/GameObject/Main Camera/UICamera");
		transform2.Find("Text01/scale/seqLabel01").GetComponent<UILabel>().text = TableManager.GetStoryString(90000u);
		transform2.Find("Text01/scale/seqLabel01_1").GetComponent<UILabel>().text = TableManager.GetStoryString(90001u);
		transform2.Find("Text11/scale/seqLabel11").GetComponent<UILabel>().text = TableManager.GetStoryString(90011u);
		transform2.Find("Text12/scale/seqLabel12").GetComponent<UILabel>().text = TableManager.GetStoryString(90012u);
		transform2.Find("Text013/scale/seqLabel13").GetComponent<UILabel>().text = TableManager.GetStoryString(90013u);
		transform2.Find("Text014/scale/seqLabel14").GetComponent<UILabel>().text = TableManager.GetStoryString(90014u);
		transform2.Find("Text015/scale/seqLabel02").GetComponent<UILabel>().text = TableManager.GetStoryString(90002u);
		transform.Find("textgroup/Text02/scale/seqLabel05").GetComponent<UILabel>().text = TableManager.GetStoryString(90005u);
		transform.Find("textgroup/Text03/scale/seqLabel04").GetComponent<UILabel>().text = TableManager.GetStoryString(90004u);
		transform.Find("textgroup/Text05/scale/seqLabel06").GetComponent<UILabel>().text = TableManager.GetStoryString(90006u);
		transform.Find("textgroup/Text06/scale/seqLabel07").GetComponent<UILabel>().text = TableManager.GetStoryString(90007u);
		transform.Find("textgroup/Text08/scale/seqLabel08").GetComponent<UILabel>().text = TableManager.GetStoryString(90008u);
		transform.Find("textgroup/Text09/scale/seqLabel09").GetComponent<UILabel>().text = TableManager.GetStoryString(90009u);
		transform.Find("textgroup/Text10/scale/seqLabel10").GetComponent<UILabel>().text = TableManager.GetStoryString(90010u);
		transform.Find("textgroup/Text016/scale/seqLabel03").GetComponent<UILabel>().text = TableManager.GetStoryString(90003u);
	}

	private IEnumerator WaitEndOP()
	{
		// Counts down by frame time, so at 60 fps the loop runs about 3000 frames; yield return 0
		// waits one frame per pass.
		float timeCount = 50f;
		UIAudio.Instance.SetLoopMusic(false);
		UIAudio.Instance.PlayMusic("a2d_OP");
		while (timeCount > 0f)
		{
			timeCount -= Time.deltaTime;
			yield return 0;
		}
		_uiOpening.EndOP();
	}
}
