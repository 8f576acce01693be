/*
 * Stage-clear result window showing experience, money, items and either a clear picture or a star
 * rating with points. It stores the player's exp and level at creation, so SetResultPara can
 * animate from them and HandleRetureInput can spot a level-up afterwards. Showing the window
 * starts ShowResultStep, which outside the early tutorial waits for server approval, then plays
 * exp, money and items in turn and ends in DoShowAllResultFinished with a sound and fireworks.
 * Input is ignored while waiting, skips to the end during playback, and afterwards opens the
 * level-up UI or advances UIFacade.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Mars;
using EldaTor;

public partial class ProcInGame : ProcBase
{
	class UIExploreResult : WndBase
	{
		//============================================================================
		//public member
		//============================================================================
		public UIExploreResult(ProcBase proc) : base(proc)
		{
			_pixelPerfect = false;
			_anchor = UIAnchor.Side.Center;
			_prefabName = "UIAllClearResult";
		}

		/// <summary>
		/// Reads the sub-zone's gain_point_list: it is split by '_' into one entry per star, and
		/// each entry by ','. The second field of entry starNum - 1 is the point value, so with
		/// "a,5_b,8_c,12" and starNum 2 the result is 8. A starNum of 0 or less counts as 1, and a
		/// missing entry, missing field or unparseable number gives 0.
		/// </summary>
		public static int GetPointByStarNum(int starNum, int subZoneID)
		{
			int point = 0;
			Debug.LogWarning("starNum " + starNum);
			if(starNum <= 0)
			{
				starNum = 1;
			}

			SubZoneRow subZoneRow = TableManager.GetItem<SubZoneTable, SubZoneRow>((uint)subZoneID);
			string[] starInfoArray = subZoneRow.gain_point_list.Split('_');
			if(starInfoArray.Length > (starNum - 1))
			{
				string[] subPointInfo = starInfoArray[starNum - 1].Split(',');
				if(subPointInfo.Length > 1)
				{
					if(int.TryParse(subPointInfo[1], out point))
					{
						Debug.LogWarning("subPointInfo[1] " + subPointInfo[1]);
					}
				}
			}
			Debug.LogWarning("point " + point);

			return point;
		}

		protected override void V_Destroy()
		{
			Main.Instance.StopCoroutineAll();
			
			Object.Destroy(finishEffectObj);
		}
		
		protected override void V_Create()
		{
			expResult = _panelTransform.Find("GetPlayerExp").GetComponent<ExpResultStep>();
			resultStepList.Add(expResult);

			moneyResult = _panelTransform.Find("getMoney").GetComponent<IncreaseNumResultStep>();
			resultStepList.Add(moneyResult);
			
			itemResult = _panelTransform.Find("getItem").GetComponent<ItemResultStep>();
			resultStepList.Add(itemResult);
			
			// The points row appears only when the current sub-zone has a gain_point_list;
			// otherwise pointLabel stays null.
			SubZoneRow subZoneRow = TableManager.GetItem<SubZoneTable, SubZoneRow>((uint)PlayerData.instance.subZoneMgr.currSubZone);
			Transform pointTrans = _panelTransform.Find("GetPonit");
			if(subZoneRow != null
			  && !string.IsNullOrEmpty(subZoneRow.gain_point_list))
			{
				pointLabel = pointTrans.Find("Label_money").GetComponent<UILabel>();
				pointLabel.text = "0";
			}
			else
			{
				pointTrans.gameObject.SetActive(false);
			}
			
			starShowParentObj = _panelTransform.Find("StarShow").gameObject;
			starShowTweener = new TweenScale[3];
			starShowTweener[0] = _panelTransform.Find("StarShow/On/Sprite_Star1").GetComponent<TweenScale>();
			starShowTweener[1] = _panelTransform.Find("StarShow/On/Sprite_Star2").GetComponent<TweenScale>();
			starShowTweener[2] = _panelTransform.Find("StarShow/On/Sprite_Star3").GetComponent<TweenScale>();
			starShowParentObj.SetActive(false);
			
			clearPicObj = _panelTransform.Find("Win").gameObject;
			clearPicObj.SetActive(false);
			
			// The firework effect is loaded from Resources and parented to the panel; V_Destroy
			// destroys it.
			Object effectObj = Resources.Load("FX/UIEffect/FireworkEffect");
			finishEffectObj = Object.Instantiate(effectObj) as GameObject;
			Transform finishTransform = finishEffectObj.transform;
			finishTransform.parent = _panelTransform;
			finishTransform.localPosition = Vector3.zero;
			finishTransform.localScale = Vector3.one;
			finishEffectObj.SetActive(false);
			
			// Stored before any result is applied.
			playerExp = PlayerData.instance.exp;
			playerLevel = PlayerData.instance.level;
		}
		
		protected override void V_ProcessLabel()
		{
			SetUILabel("GetPlayerExp/Label_title", TableManager.GetString(825));
			SetUILabel("GetPlayerExp/Label_title2", TableManager.GetString(834));
			SetUILabel("GetPlayerExp/Label_title3", TableManager.GetString(813));
			SetUILabel("help/Label_money", TableManager.GetString(838));

			SetUILabel("GetPonit/Label_title", TableManager.GetString(870));
		}

		protected override void V_postVisible(bool isVisible)
		{
			if(isVisible)
			{
				UIAudio.Instance.StopMusic();

				bFinishedShowAllResult = false;
				bEnableSkipResult = false;
				
				showResultStepReoutine = ShowResultStep();
				Main.Instance.StartCoroutine(showResultStepReoutine);
			}
		}
		
		IEnumerator ShowResultStep()
		{
			// In the first-chapter and first-explore tutorial sections the server wait is replaced
			// by moving the tutorial on; client testing skips both.
			if(!Main.Instance.IsClientTesting)
			{
				if(UITutorialMgr.CurTutorialSection != TutorialSection.FirstChapter
				   && UITutorialMgr.CurTutorialSection != TutorialSection.FirstExplore)
				{
					yield return Main.Instance.StartCoroutine(UIFacade.InGameUI.WaitForServerSayEnableShowResult(_panelGameObj));
					
					if (!UIFacade.InGameUI.ServerSayEnableShowResult)
					{
						Debug.LogWarning("ServerSayEnableShowResult = false");
						yield break; 
					}
				}
				else
				{
					UITutorialMgr.UpdateToNextSection(UITutorialMgr.CurTutorialSection);
				}
			}

			GameFacade.Instance.SetNormalGameTimeScale();
			
			// A starNum of 0 shows the clear picture; anything higher shows the animated stars.
			if(starNum <= 0)
			{
				clearPicObj.SetActive(true);
			}
			else
			{
				starShowParentObj.SetActive(true);
				showStarNumRoutine = ShowStarNum();
				Main.Instance.StartCoroutine(showStarNumRoutine);
			}

			// From here on a click may skip to the end.
			bEnableSkipResult = true;

			expResult.StartProcessResult();
			while(!expResult.IsResultProcessFinished)
			{
				yield return 0;
			}
			
			UIAudio.Instance.PauseMusic(true);

			if(moneyResult.GoalNum > 0)
			{
				moneyResult.Show(true);
				moneyResult.StartProcessResult();
				while(!moneyResult.IsResultProcessFinished)
				{
					yield return 0;
				}
			}
			
			itemResult.Show(true);

			yield return new WaitForSeconds(0.1f);

			DoShowAllResultFinished();
		}

		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			if(e.eventType == NguiEventType.onClick
			   && e.fromGameObj.Equals(_panelGameObj))
			{
				HandleRetureInput();
				return true;
			}
			
			return false;
		}

		public void HandleRetureInput()
		{
			if(!bFinishedShowAllResult)
			{
				// Clicks before the server approves do nothing.
				if(!bEnableSkipResult)
				{
					return;
				}

				if(showResultStepReoutine != null)
				{
					Main.Instance.StopCoroutine(showResultStepReoutine);
				}

				for(int i = 0; i < resultStepList.Count; ++i)
				{
					resultStepList[i].DirectDoneResultProcess();
					resultStepList[i].Show(true);
				}

				DoShowAllResultFinished();
			}
			else if(PlayerData.instance.level > playerLevel)
			{
				// A level above the stored one hides this window and opens the level-up UI, which
				// advances UIFacade when closed.
				MainBaseBehaviour.procMgr.showLevelUpUI(playerLevel, PlayerData.instance.level, CloseLevelUpUIEvent);
				visible = false;
			}
			else
			{
				UIFacade.Instance.ShowNextUIMode();
			}
		}
		
		void CloseLevelUpUIEvent()
		{
			UIFacade.Instance.ShowNextUIMode();
		}

		void DoShowAllResultFinished()
		{
			UIAudio.Instance.PlaySound(UISound.FinalResult);
			finishEffectObj.SetActive(true);
			
			bFinishedShowAllResult = true;
		}
		
		public void SetResultPara(NormalPara eventPara)
		{
			if(eventPara == null)
			{
				Debug.LogWarning("eventPara == null SetResultPara() ProcInGame_UIResult.cs");
				return;
			}

			// Only tutorial
			if(UITutorialMgr.CurTutorialSection == TutorialSection.FirstChapter
			   || UITutorialMgr.CurTutorialSection == TutorialSection.FirstExplore)
			{
				// The first chapter starts the bar from level 0 and exp 0, the first explore from
				// level 0 and exp 6; otherwise it starts from the values stored at creation.
				if(UITutorialMgr.CurTutorialSection == TutorialSection.FirstChapter)
				{
					expResult.SetData(0, 0, eventPara.exp);
				}
				else
				{
					expResult.SetData(0, 6, eventPara.exp);
				}
			}
			else
			{
				expResult.SetData(playerLevel, playerExp, eventPara.exp);
			}

			moneyResult.GoalNum = eventPara.money;
			moneyResult.Show(false);

			// Items are copied pair by pair, so countList must be at least as long as
			// itemDataList. With no items the step leaves resultStepList so a skip does not show
			// it.
			List<ItemRow> itemDataList = new List<ItemRow>();
			List<int> countList = new List<int>();
			for (int i = 0; i < eventPara.itemDataList.Count; i++)
			{
				itemDataList.Add(eventPara.itemDataList[i]);
				countList.Add(eventPara.countList[i]);
			}
			itemResult.Show(false);

			if(itemDataList.Count > 0)
			{
				itemResult.ItemDataList = itemDataList;
				itemResult.CountList = countList;
				itemResult.StartProcessResult();
			}
			else
			{
				resultStepList.Remove(itemResult);
			}
		}
		
		/// <summary>
		/// starNum is stored only when the points row exists, so sub-zones without a
		/// gain_point_list always show the clear picture.
		/// </summary>
		public void SetStarNum(int starNum)
		{
			if(pointLabel != null)
			{
				this.starNum = starNum;
				
				pointLabel.text = GetPointByStarNum(starNum, PlayerData.instance.subZoneMgr.currSubZone).ToString();
			}
		}

		/// <summary>
		/// Stars pop one after another, each waiting for the previous tween to finish; the third
		/// starts without a wait.
		/// </summary>
		IEnumerator ShowStarNum()
		{
			clearPicObj.SetActive(false);
			if(starNum <= 0)
			{
				yield break;
			}
			
			if(starNum >= 1)
			{
				starShowTweener[0].ResetToBeginning();
				starShowTweener[0].PlayForward();
				while(starShowTweener[0].tweenFactor < 1f)
				{
					yield return 0;
				}
			}
			
			if(starNum >= 2)
			{
				starShowTweener[1].ResetToBeginning();
				starShowTweener[1].PlayForward();
				while(starShowTweener[1].tweenFactor < 1f)
				{
					yield return 0;
				}
			}
			
			if(starNum >= 3)
			{
				starShowTweener[2].ResetToBeginning();
				starShowTweener[2].PlayForward();
			}
		}

		//============================================================================
		//private memeber
		//============================================================================
		private ExpResultStep expResult;

		private IncreaseNumResultStep moneyResult;

		private ItemResultStep itemResult;
		
		private UILabel pointLabel;
		private bool bFinishedShowAllResult = false;
		private bool bEnableSkipResult = false;

		private GameObject finishEffectObj;
		
		private float playerExp;
		private int playerLevel;
		
		private int starNum = 0;
		private TweenScale[] starShowTweener;
		private GameObject clearPicObj;
		private GameObject starShowParentObj;

		private IEnumerator showResultStepReoutine;
		private List<ResultStep> resultStepList = new List<ResultStep>();

		private IEnumerator showStarNumRoutine;
	}
}
