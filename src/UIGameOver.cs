/*
 * Defeat window offering a paid revival, a return home and the result option buttons. In client
 * testing, try-again resumes the battle at once. Otherwise it checks gold against param1 of
 * formula row 303, sends a REVIVAL request and shows the waiting indicator, which ProcInGame
 * closes along with this window when the revival update arrives.
 */
using UnityEngine;

using Mars;
using EldaTor;

public partial class ProcInGame : ProcBase
{
	class UIGameOver : WndBase
	{
		//============================================================================
		//public member
		//============================================================================
		public UIGameOver(ProcBase proc) : base(proc)
		{
			_anchor = UIAnchor.Side.Center;
			_pixelPerfect = false;
			_prefabName = "UIGameOver";
		}

		protected override void V_Create()
		{
			_tryAgainBtn = _panelTransform.Find("Button_try").gameObject;
			// Activity and Dungeon offer no try-again.
			if(gDefines.GameExploreMode == InGameExploreMode.Activity
			   || gDefines.GameExploreMode == InGameExploreMode.Dungeon)
			{
				_tryAgainBtn.SetActive(false);
			}

			_homeBtn = _panelTransform.Find("Button_home").gameObject;
			
			uiInGameResultOption = _panelTransform.Find("Go").GetComponent<UIInGameResultOption>();

			titleLabel = _panelTransform.Find("Label_title").GetComponent<UILabel>();
		}

		protected override void V_ProcessLabel()
		{
			// The revival price label shows the same param1 that the gold check uses.
			FormulaRow formulaRow = TableManager.GetItem<FormulaTable, FormulaRow>(303);
			if(formulaRow != null)
			{
				SetUILabel("Button_try/Label_money", formulaRow.param1.ToString());
			}
			uiInGameResultOption.ProcessLanguage();
			SetUILabel("Button_try/Label_title", TableManager.GetString(815));
			SetUILabel("Button_home/Label_title", TableManager.GetString(816));
			SetUILabel("Label_help", TableManager.GetString(872));
		}

		protected override void V_postVisible(bool isVisible)
		{
			if(isVisible)
			{
				UIAudio.Instance.PlaySound(UISound.Lose);
			}
		}

		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			if(e.eventType != NguiEventType.onClick)
			{
				return false;
			}
			
			if(e.fromGameObj.Equals(_tryAgainBtn))
			{
				if(Main.Instance.IsClientTesting)
				{
					GameFacade.Instance.ContinueBattle();
					visible = false;
				}
				else
				{
					FormulaRow formulaRow = TableManager.GetItem<FormulaTable, FormulaRow>(303);
					if(formulaRow == null)
					{
						MainBaseBehaviour.procMgr.showMsgBox(string.Empty, "FormulaRow is error:303");
						return true;
					}

					// Too little gold shows error message -8 and sends nothing.
					if(PlayerData.instance.gold < formulaRow.param1)
					{
						MainBaseBehaviour.procMgr.showErrorMsgBox(-8);
						return true;
					}

					NetRequest.instance.requestCommand(CommandType.REVIVAL,
					                                   0,
					                                   true);

					MainBaseBehaviour.procMgr.showWaiting(true);
				}
				return true;
			}
			else if(e.fromGameObj.Equals(_homeBtn))
			{
				UIFacade.InGameUI.BackToProc(eProcID.Home, null);
				return true;
			}
			else if(uiInGameResultOption.ProcessInput(e.fromGameObj))
			{
				return true;
			}

			return false;
		}

		public void SetGameOverTitle(string tileText)
		{
			titleLabel.text = tileText;
		}

		//============================================================================
		//private memeber
		//============================================================================
		private GameObject _tryAgainBtn;
		private GameObject _homeBtn;
		
		private UILabel titleLabel;
		
		private UIInGameResultOption uiInGameResultOption;
	}
}
