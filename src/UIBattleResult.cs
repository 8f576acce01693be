/*
 * Battle result window that counts up money and then reveals the item grid. Showing it scales the
 * panel in with its tween and starts ShowResultStep. A click or back press first jumps every step
 * to its end, and a second one advances UIFacade. Once the steps finish, by play or by skip,
 * WaitForAutoSkip advances on its own after 5 s, or 2 s with speed-up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Mars;
using EldaTor;

public partial class ProcInGame : ProcBase
{
	class UIBattleResult : WndBase
	{
		//============================================================================
		//public member
		//============================================================================
		public UIBattleResult(ProcBase proc) : base(proc)
		{
			_pixelPerfect = false;
			_prefabName = "UIBattleResult";
		}
		
		protected override void V_Destroy()
		{
			Main.Instance.StopCoroutineAll();
		}
		
		protected override void V_Create()
		{
			moneyResult = _panelTransform.Find("GetMoney").GetComponent<IncreaseNumResultStep>();
			moneyResult.TimeSpan = 0.6f;
			resultStepList.Add(moneyResult);

			itemResult = _panelTransform.Find("Grid_item").GetComponent<ItemResultStep>();
			resultStepList.Add(itemResult);

			uiTweener = _panelTransform.GetComponent<UITweener>();
			// Starts at zero scale so the panel tween grows it into view each time it is shown.
			_panelTransform.localScale = Vector3.zero;
		}
		
		protected override void V_ProcessLabel()
		{
			SetUILabel("Title/Label", TableManager.GetString(809));
			SetUILabel("help/Label_money", TableManager.GetString(838));
		}
		
		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			if(e.eventType == NguiEventType.onClick)
			{
				if(e.fromGameObj.Equals(_panelGameObj))
				{
					HandleRetureInput();
				}
			}
			
			return false;
		}
		
		protected override bool V_OnPlaySound(aNguiEvent e)
		{
			return true;
		}
		
		protected override void V_postVisible(bool isVisible)
		{
			if(isVisible)
			{
				uiTweener.ResetToBeginning();
				uiTweener.Play();

				bFinishedShowAllResult = false;
				Main.Instance.StartCoroutine(ShowResultStep());
			}
			else
			{
				// Hiding shrinks the panel back and stops a pending auto-skip so it cannot advance
				// from a hidden window.
				_panelTransform.localScale = Vector3.zero;

				if(waitForAutoSkipRoutine != null)
				{
					Main.Instance.StopCoroutine(waitForAutoSkipRoutine);
				}
			}
		}

		public void HandleRetureInput()
		{
			if(!bFinishedShowAllResult)
			{
				// Skipping stops coroutines through Main.Instance.StopCoroutineAll, forces each
				// step to its end state, then starts the auto-skip timer.
				Main.Instance.StopCoroutineAll();
				
				for(int i = 0; i < resultStepList.Count; ++i)
				{
					resultStepList[i].DirectDoneResultProcess();
					resultStepList[i].Show(true);
				}
				bFinishedShowAllResult = true;
				
				waitForAutoSkipRoutine = WaitForAutoSkip();
				Main.Instance.StartCoroutine(waitForAutoSkipRoutine);
			}
			else
			{
				UIFacade.Instance.ShowNextUIMode();
			}
		}

		IEnumerator ShowResultStep()
		{
			moneyResult.StartProcessResult();

			while(!moneyResult.IsResultProcessFinished)
			{
				yield return 0;
			}

			// Items are shown only when the list is not empty; the gain sound plays either way.
			if(itemResult.ItemDataList.Count > 0)
			{
				itemResult.Show(true);
			}

			UIAudio.Instance.PlaySound(UISound.GetItem);
			bFinishedShowAllResult = true;

			waitForAutoSkipRoutine = WaitForAutoSkip();
			Main.Instance.StartCoroutine(waitForAutoSkipRoutine);
		}

		IEnumerator WaitForAutoSkip()
		{
			timePassed = 0f;
			float timeNeedPass = 5f;
			if(gDefines.IsUsingSpeedUp)
			{
				timeNeedPass = 2f;
			}

			while(timePassed < timeNeedPass)
			{
				timePassed += Time.deltaTime;
				yield return 0;
			}

			UIFacade.Instance.ShowNextUIMode();
		}

		/// <summary>
		/// Credits positive money to PlayerData on the client at once and sets the count-up target.
		/// The item step is prepared but hidden until the money count finishes. A null para only
		/// logs.
		/// </summary>
		public void SetResultPara(NormalPara eventPara)
		{
			if(eventPara == null)
			{
				Debug.LogWarning("eventPara == null in SetResultPara() ProcInGame_UIBattleResult.cs");
				return;
			}

			if(eventPara.money > 0)
			{
				PlayerData.instance.money += eventPara.money;
			}

			moneyResult.GoalNum = eventPara.money;

			moneyResult.Show(true);

			itemResult.ItemDataList = eventPara.itemDataList;
			itemResult.CountList = eventPara.countList;
			itemResult.StartProcessResult();
			itemResult.Show(false);
		}

		//============================================================================
		//private memeber
		//============================================================================
		IncreaseNumResultStep moneyResult;
		ItemResultStep itemResult;

		UITweener uiTweener;

		bool bFinishedShowAllResult = false;

		List<ResultStep> resultStepList = new List<ResultStep>();

		float timePassed;
		IEnumerator waitForAutoSkipRoutine;
	}
}
