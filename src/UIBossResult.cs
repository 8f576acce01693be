/*
 * Boss battle result window. SetResultPara picks the win, lose or time-up banner and the money
 * target. Showing the window stops music and runs ShowResultStep, which waits on
 * ProcInGame.WaitForServerSayEnableShowResult, counts money when there is any and plays the lose
 * or final sound. Clicks on the panel first complete the money count, then advance UIFacade; each
 * click is also passed to the result option buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Mars;
using EldaTor;

public partial class ProcInGame : ProcBase
{
	class UIBossResult : WndBase
	{
		//============================================================================
		//public member
		//============================================================================
		public UIBossResult(ProcBase proc) : base(proc)
		{
			_pixelPerfect = false;
			_prefabName = "UIBOSSResult";
		}

		protected override void V_Destroy()
		{
			// Stops only this window's own result coroutine on Main.
			if(showResultStepRoutine != null)
			{
				Main.Instance.StopCoroutine(showResultStepRoutine);
				showResultStepRoutine = null;
			}
		}

		protected override void V_Create()
		{
			Transform t = null;

			t = _panelTransform.Find("GetMoney");
			moneyResultObj = t.gameObject;
			moneyResult = moneyResultObj.GetComponent<IncreaseNumResultStep>();

			winObj = _panelTransform.Find("Win").gameObject;
			winObj.SetActive(false);

			loseObj = _panelTransform.Find("Lose").gameObject;
			loseObj.SetActive(false);

			deuceObj = _panelTransform.Find("TimeUP").gameObject;
			deuceObj.SetActive(false);

			uiInGameResultOption = _panelTransform.Find("Go").GetComponent<UIInGameResultOption>();
			
			Transform helpLableT = _panelTransform.Find("Label_help");
			helpLable = helpLableT.GetComponent<UILabel>();
		}

		protected override void V_ProcessLabel()
		{
			helpLable.text = TableManager.GetString(872);

			uiInGameResultOption.ProcessLanguage();
		}

		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			if(e.eventType == NguiEventType.onClick)
			{
				if(e.fromGameObj.Equals(_panelGameObj))
				{
					if(!bFinishedShowAllResult)
					{
						moneyResult.DirectDoneResultProcess();
						moneyResult.Show(true);
						bFinishedShowAllResult = true;
					}
					else
					{
						UIFacade.Instance.ShowNextUIMode();
					}
				}

				// The option component sees every click, including panel clicks already handled
				// above, and its result is returned.
				return uiInGameResultOption.ProcessInput(e.fromGameObj);
			}

			return false;
		}

		protected override void V_postVisible(bool isVisible)
		{
			if(isVisible)
			{
				UIAudio.Instance.StopMusic();

				showResultStepRoutine = ShowResultStep();
				Main.Instance.StartCoroutine(showResultStepRoutine);
			}
		}

		IEnumerator ShowResultStep()
		{
			bFinishedShowAllResult = false;

			yield return Main.Instance.StartCoroutine(UIFacade.InGameUI.WaitForServerSayEnableShowResult(_panelGameObj));

			// If the wait ended without server approval the window stays hidden and never marks
			// itself finished.
			if (!UIFacade.InGameUI.ServerSayEnableShowResult)
				yield break;

			if(moneyResult.GoalNum > 0)
			{
				moneyResult.Show(true);
				moneyResult.StartProcessResult();

				while(!moneyResult.IsResultProcessFinished)
				{
					yield return 0;
				}
			}

			if(battleResult == BattleResult.Lose)
			{
				UIAudio.Instance.PlaySound(UISound.Lose);
			}
			else
			{
				UIAudio.Instance.PlaySound(UISound.FinalResult);
			}

			bFinishedShowAllResult = true;
		}

		/// <summary>
		/// Any result other than Win or Lose shows the time-up banner, and a win also hides the
		/// option buttons and the help label. Money of 0 or less hides the money row. Positive
		/// money sets the target and keeps the step hidden until ShowResultStep reveals it.
		/// </summary>
		public void SetResultPara(BattleResult battleResult, int moneyNum)
		{
			bFinishedShowAllResult = false;
			this.battleResult = battleResult;

			switch( battleResult )
			{
			case BattleResult.Win:
				winObj.SetActive(true);
				uiInGameResultOption.Show(false);
				helpLable.gameObject.SetActive(false);
				break;
			case BattleResult.Lose:
				loseObj.SetActive(true);
				break;
			default:
				deuceObj.SetActive(true);
				break;
			}

			if(moneyNum > 0)
			{
				if(!moneyResultObj.activeSelf)
				{
					moneyResultObj.SetActive(true);
				}

				moneyResult.GoalNum = moneyNum;
				moneyResult.Show(false);
			}
			else
			{
				if(moneyResultObj.activeSelf)
				{
					moneyResultObj.SetActive(false);
				}
			}
		}

		//============================================================================
		//private memeber
		//============================================================================
		private IncreaseNumResultStep moneyResult;
		private GameObject moneyResultObj;

		private GameObject winObj;
		private GameObject loseObj;
		private GameObject deuceObj;

		private bool bFinishedShowAllResult = false;
		private BattleResult battleResult;
		private IEnumerator showResultStepRoutine;

		UILabel helpLable;

		private UIInGameResultOption uiInGameResultOption;
	}
}
