/*
 * Result window shared by PVP, Arena and War. V_Create builds resultStepList from the parts each
 * mode uses: points except in Arena, money always, items only in PVP. SetResultPara picks the
 * banner and computes point and money targets from formula rows. Showing the window runs
 * ShowResultStep after server approval: points, money, items, then a sound. A click on the panel
 * first jumps every step to its end, then advances UIFacade.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Mars;
using EldaTor;

public partial class ProcInGame : ProcBase
{
	class  UIPVPResult: WndBase
	{
		//============================================================================
		//public member
		//============================================================================
		public UIPVPResult(ProcBase proc) : base(proc)
		{
			
			_pixelPerfect = false;
			_prefabName = "UIPVPResult";
		}
		
		protected override void V_Destroy()
		{
			Main.Instance.StopCoroutineAll();
		}
		
		protected override void V_Create()
		{
			// In Arena the points row is hidden and pvpPointResult stays null, so later code
			// checks the mode before using it.
			if(gDefines.GameExploreMode == InGameExploreMode.Arena)
			{
				pvpPointObj = _panelTransform.Find("GetPonit").gameObject;
				pvpPointObj.SetActive(false);
			}
			else
			{
				pvpPointObj = _panelTransform.Find("GetPonit").gameObject;
				pvpPointResult = pvpPointObj.GetComponent<IncreaseNumResultStep>();
				resultStepList.Add(pvpPointResult);
			}
			
			moneyResult = _panelTransform.Find("GetMoney").GetComponent<IncreaseNumResultStep>();
			resultStepList.Add(moneyResult);

			if(gDefines.GameExploreMode == InGameExploreMode.Arena
			   || gDefines.GameExploreMode == InGameExploreMode.War)
			{
				// Arena and War hide the item row and leave itemResult null.
				GameObject itemResultObj = _panelTransform.Find("GetItem").gameObject;
				itemResultObj.SetActive(false);
			}
			else
			{
				itemResult = _panelTransform.Find("GetItem").GetComponent<ItemResultStep>();
				if(itemResult != null)
				{
					resultStepList.Add(itemResult);
				}
				else
				{
					Debug.LogWarning("itemResult == null");
				}
			}
			
			winObj = _panelTransform.Find("Win").gameObject;
			winObj.SetActive(false);
			
			loseObj = _panelTransform.Find("Lose").gameObject;
			loseObj.SetActive(false);
			
			deuceObj = _panelTransform.Find("Draw").gameObject;
			deuceObj.SetActive(false);
		}
		
		protected override void V_ProcessLabel()
		{
			SetUILabel("GetPonit/Label_title", TableManager.GetString(439));
			SetUILabel("help/Label_money", TableManager.GetString(838));
		}

		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			if(e.eventType == NguiEventType.onClick
			   && e.fromGameObj.Equals(_panelGameObj))
			{
				if(!bFinishedShowAllResult)
				{
					// Skipping stops coroutines through Main.Instance.StopCoroutineAll and forces
					// each listed step to completion.
					Main.Instance.StopCoroutineAll();
					
					for(int i = 0; i < resultStepList.Count; ++i)
					{
						resultStepList[i].DirectDoneResultProcess();
						resultStepList[i].Show(true);
					}

					UIAudio.Instance.PlaySound(UISound.FinalResult);
					bFinishedShowAllResult = true;
				}
				else
				{
					UIFacade.Instance.ShowNextUIMode();
				}

				return true;
			}

			return false;
		}

		protected override void V_postVisible(bool isVisible)
		{
			if(isVisible)
			{
				UIAudio.Instance.StopMusic();
				bFinishedShowAllResult = false;
				
				Main.Instance.StartCoroutine(ShowResultStep());
			}
		}

		protected override bool V_OnPlaySound(aNguiEvent e)
		{
			return true;
		}
		
		/// <summary>
		/// Pauses music, waits for ProcInGame's server flag and stops if approval never came. Any
		/// result other than Win plays the lose sound.
		/// </summary>
		IEnumerator ShowResultStep()
		{
			UIAudio.Instance.PauseMusic(true);

			yield return Main.Instance.StartCoroutine(UIFacade.InGameUI.WaitForServerSayEnableShowResult(_panelGameObj));

			if (!UIFacade.InGameUI.ServerSayEnableShowResult)
				yield break;

			if(gDefines.GameExploreMode != InGameExploreMode.Arena)
			{
				pvpPointResult.StartProcessResult();
				
				while(!pvpPointResult.IsResultProcessFinished)
				{
					yield return 0;
				}
			}

			moneyResult.Show(true);
			moneyResult.StartProcessResult();
			
			while(!moneyResult.IsResultProcessFinished)
			{
				yield return 0;
			}

			if(gDefines.GameExploreMode != InGameExploreMode.Arena
			   && gDefines.GameExploreMode != InGameExploreMode.War
			   && itemResult != null
			   && itemResult.ItemDataList.Count > 0)
			{
				itemResult.Show(true);
			}

			if(battleResult != BattleResult.Win)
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
		/// The result is stored first because each mode's setter reads battleResult.
		/// </summary>
		public void SetResultPara(BattleResult battleResult, int pvpPoint, int level, NormalPara eventPara)
		{
			this.battleResult = battleResult;

			if(gDefines.GameExploreMode == InGameExploreMode.Arena)
			{
				SetArenaResult(pvpPoint, level, eventPara);
			}
			else if(gDefines.GameExploreMode == InGameExploreMode.War)
			{
				SetWarResult(pvpPoint, level, eventPara);
			}
			else
			{
                SetPVPResult(pvpPoint, level, eventPara);
			}
		}

        /// <summary>
        /// PVP points come from formula row 20: a win keeps pvpPoint, a loss multiplies it by
        /// param2 and a draw by param1, truncated by the int cast. With pvpPoint 30 and a factor of
        /// 0.5 the target is 15. The point step is shown at once; money and items start hidden.
        /// </summary>
        private void SetPVPResult(int pvpPoint, int level, NormalPara eventPara)
        {
            Transform t = _panelTransform.Find("GetPonit/Label_title");
            t.GetComponent<UILabel>().text = TableManager.GetString(439);

            FormulaRow fr = TableManager.GetItem<FormulaTable, FormulaRow>(20);
            switch (battleResult)
            {
                case BattleResult.Win:
                    winObj.SetActive(true);
                    pvpPointResult.GoalNum = pvpPoint;
                    break;
                case BattleResult.Lose:
                    pvpPointResult.GoalNum = (int)(pvpPoint * fr.param2);
                    loseObj.SetActive(true);
                    break;
                case BattleResult.Deuce:
                    pvpPointResult.GoalNum = (int)(pvpPoint * fr.param1);
                    deuceObj.SetActive(true);
                    break;
            }

            pvpPointResult.Show(true);

            if (eventPara != null)
            {
                // Money on a win uses row 19: param3 when level is below the player's level,
                // param4 when equal, param5 when above. Loss and draw use param2 and param1 of row
                // 21. For example, money 125 with a factor of 0.5 gives 62 after truncation.
                FormulaRow fr1 = TableManager.GetItem<FormulaTable, FormulaRow>(19);
                FormulaRow fr2 = TableManager.GetItem<FormulaTable, FormulaRow>(21);
                switch (battleResult)
                {
                    case BattleResult.Win:
                        if (level < PlayerData.instance.level)
                        {
                            moneyResult.GoalNum = (int)(eventPara.money * fr1.param3);
                        }
                        else if (level == PlayerData.instance.level)
                        {
                            moneyResult.GoalNum = (int)(eventPara.money * fr1.param4);
                        }
                        else
                        {
                            moneyResult.GoalNum = (int)(eventPara.money * fr1.param5);
                        }
                        break;
                    case BattleResult.Lose:
                        moneyResult.GoalNum = (int)(eventPara.money * fr2.param2);
                        break;
                    case BattleResult.Deuce:
                        moneyResult.GoalNum = (int)(eventPara.money * fr2.param1);
                        break;
                }
            }
            else
            {
                Debug.LogWarning("eventPara = null in PVPResult.SetResultPara()");
            }

            moneyResult.Show(false);

            if (itemResult != null)
            {
                // With no items the step leaves resultStepList so a skip does not reveal it.
                if (eventPara != null && eventPara.itemDataList.Count > 0)
                {
                    itemResult.ItemDataList = eventPara.itemDataList;
                    itemResult.CountList = eventPara.countList;

                    itemResult.StartProcessResult();
                    itemResult.Show(false);
                }
                else
                {
                    resultStepList.Remove(itemResult);
                }
            }
        }

        /// <summary>
        /// Arena sets only the banner and money, from rows 439 and 440 with the same level rule as
        /// PVP; it has no points or items.
        /// </summary>
        private void SetArenaResult(int pvpPoint, int level, NormalPara eventPara)
        {
            switch (battleResult)
            {
                case BattleResult.Win:
                    winObj.SetActive(true);
                    break;
                case BattleResult.Lose:
                    loseObj.SetActive(true);
                    break;
                case BattleResult.Deuce:
                    deuceObj.SetActive(true);
                    break;
            }

            if (eventPara != null)
            {
                FormulaRow fr1 = TableManager.GetItem<FormulaTable, FormulaRow>(439);
                FormulaRow fr2 = TableManager.GetItem<FormulaTable, FormulaRow>(440);
                switch (battleResult)
                {
                    case BattleResult.Win:
                        if (level < PlayerData.instance.level)
                        {
                            moneyResult.GoalNum = (int)(eventPara.money * fr1.param3);
                        }
                        else if (level == PlayerData.instance.level)
                        {
                            moneyResult.GoalNum = (int)(eventPara.money * fr1.param4);
                        }
                        else
                        {
                            moneyResult.GoalNum = (int)(eventPara.money * fr1.param5);
                        }
                        break;
                    case BattleResult.Lose:
                        moneyResult.GoalNum = (int)(eventPara.money * fr2.param2);
                        break;
                    case BattleResult.Deuce:
                        moneyResult.GoalNum = (int)(eventPara.money * fr2.param1);
                        break;
                }
            }
        }

		/// <summary>
		/// War relabels the points row with table string 2624 and grants pvpPoint only on a win, 0
		/// otherwise. Money follows rows 439 and 440 as in Arena.
		/// </summary>
		private void SetWarResult(int pvpPoint, int level, NormalPara eventPara)
		{
			Transform t = _panelTransform.Find("GetPonit/Label_title");
			t.GetComponent<UILabel>().text = TableManager.GetString(2624);
			
			switch (battleResult)
			{
			case BattleResult.Win:
				winObj.SetActive(true);
				pvpPointResult.GoalNum = pvpPoint;
				break;
			case BattleResult.Lose:
				pvpPointResult.GoalNum = 0;
				loseObj.SetActive(true);
				break;
			case BattleResult.Deuce:
				pvpPointResult.GoalNum = 0;
				deuceObj.SetActive(true);
				break;
			}
			
			if (eventPara != null)
			{
				FormulaRow fr1 = TableManager.GetItem<FormulaTable, FormulaRow>(439);
				FormulaRow fr2 = TableManager.GetItem<FormulaTable, FormulaRow>(440);
				switch (battleResult)
				{
				case BattleResult.Win:
					if (level < PlayerData.instance.level)
					{
						moneyResult.GoalNum = (int)(eventPara.money * fr1.param3);
					}
					else if (level == PlayerData.instance.level)
					{
						moneyResult.GoalNum = (int)(eventPara.money * fr1.param4);
					}
					else
					{
						moneyResult.GoalNum = (int)(eventPara.money * fr1.param5);
					}
					break;
				case BattleResult.Lose:
					moneyResult.GoalNum = (int)(eventPara.money * fr2.param2);
					break;
				case BattleResult.Deuce:
					moneyResult.GoalNum = (int)(eventPara.money * fr2.param1);
					break;
				}
			}
		}

		//============================================================================
		//private memeber
		//============================================================================

		private GameObject pvpPointObj;
		private IncreaseNumResultStep pvpPointResult;

		private IncreaseNumResultStep moneyResult;
		private ItemResultStep itemResult;
		
		private bool bFinishedShowAllResult = false;

		private GameObject winObj;
		private GameObject loseObj;
		private GameObject deuceObj;

		private BattleResult battleResult;
		
		private List<ResultStep> resultStepList = new List<ResultStep>();
	}
}
