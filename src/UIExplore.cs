/*
 * In-battle HUD with four team head icons, three skill buttons for the selected member,
 * auto-battle, friend-call, pause and speed-up buttons, area progress, a battle countdown and a
 * boss HP bar. Entering battle runs BringInFightUI, whose banner tween ends by calling
 * BringInBattleUI. That slides the side panels in and starts FinishedBringInBattleUI, which sets
 * bHaveBringInBattleUI and so unlocks head, skill, auto and friend input. HideAllUI clears that
 * flag again. Elements are hidden by moving them to hidePos rather than deactivating them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Mars;
using EldaTor;

public partial class ProcInGame : ProcBase
{
	class UIExplore : WndBase
	{
		//============================================================================
		//public member
		//============================================================================
		public UIExplore(ProcBase proc) : base(proc)
		{
			_pixelPerfect = false;
			_anchor = UIAnchor.Side.Center;
			_prefabName = "UIExplore";

			// Fixed layout: four head slots and three skill buttons. headIconLocalPos holds the
			// prefab positions of the head slots.
			headIcons = new InGameHeadIcon[4];
			headIconLocalPos = new Vector3[headIcons.Length];
			
			skillIcons = new InGameSkillIcon[3];
		}
		
		public bool EnableShowFriendBtn
		{
			get{return enableShowFriendBtn;}
		}
		
		public bool HaveCalledFriend
		{
			get{return bHaveCalledFriend;}
		}
		
		public bool AutoBattleState
		{
			get{return bCurAutoBattleState;}
		}
		
		public bool HaveBringInBattleUI
		{
			get{return bHaveBringInBattleUI;}
		}
		
		public bool ServerSayCanGo
		{
			get{return serverSayCanGo;}
			set{serverSayCanGo = value;}
		}

		public GameEventType CurGameEventType	
		{
			get{return curGameEventType;}
			set{curGameEventType = value;}
		}

		/// <summary>
		/// Removes every pause handler, including ProcInGame's PauseGameEvent, and the fight tween
		/// callback.
		/// </summary>
		protected override void V_Destroy()
		{
			if(pauseGameEvent != null)
			{
				var invocatlist = pauseGameEvent.GetInvocationList();
				for(int i = 0; i < invocatlist.Length; i++)
				{
					pauseGameEvent -= (PauseGameDelegate)invocatlist[i];
				}
				pauseGameEvent = null;
			}

			EventDelegate.Remove(fightUITween.onFinished, BringInBattleUI);
		}
		
		/// <summary>
		/// Both side panels are aligned once at creation, and their position tweens are kept for
		/// the slide-in.
		/// </summary>
		protected override void V_Create()
		{
			uiLeftParentTrans = _panelTransform.Find("Left");
			UIInGameButtonAlign uiBtnAlign = uiLeftParentTrans.GetComponent<UIInGameButtonAlign>();
			uiBtnAlign.StartAlign();
			_leftTween = uiLeftParentTrans.GetComponent<TweenPosition>();

			Transform rightPanelTrans = _panelTransform.Find("Right");
			uiBtnAlign = rightPanelTrans.GetComponent<UIInGameButtonAlign>();
			uiBtnAlign.StartAlign();
			_rightTween = rightPanelTrans.GetComponent<TweenPosition>();
			
			Transform t = _panelTransform.Find("Other/Fight");
			fightUITween = t.GetComponent<TweenPosition>();
			// The fight banner's end triggers BringInBattleUI, chaining the two entry animations.
			EventDelegate.Add(fightUITween.onFinished, BringInBattleUI);
			
			pauseBtnTrans = _panelTransform.Find("Left/PauseBtn");
			// The pause button's prefab position is its shown position; SetPauseBtnParent
			// recomputes it.
			oriPauseBtnPos = pauseBtnTrans.localPosition;
			_pauseBtn = pauseBtnTrans.gameObject;

			Transform pausePTrans = pauseBtnTrans.Find("progressRate");
			// PVP and Boss have no area progress, so these labels stay null there and
			// SetProgressLabel does nothing.
			if(gDefines.GameExploreMode == InGameExploreMode.PVP
			   || gDefines.GameExploreMode == InGameExploreMode.Boss)
			{
				pausePTrans.gameObject.SetActive(false);
			}
			else
			{
				Transform labelTrans = pauseBtnTrans.Find("progressRate/Label_Now");
				curAreaLabel = labelTrans.GetComponent<UILabel>();
				areaLabelTween = labelTrans.GetComponent<TweenScale>();
				
				maxAreaLabel = pauseBtnTrans.Find("progressRate/Label_Limit").GetComponent<UILabel>();
			}
			
			autoBattleTrans = _panelTransform.Find("Right/AutoFight/Button");
			autoBattleBtnObj = autoBattleTrans.gameObject;
			autoBattleOnUIObj = autoBattleTrans.Find("Background_ON").gameObject;
			autoBattleOffUIObj = autoBattleTrans.Find("Background_OFF").gameObject;
			autoBattleBtnEventSender = autoBattleTrans.GetComponent<UjAddon_ForwardEvents>();
			autoBattleUIPlayTween = autoBattleTrans.GetComponent<UIPlayTween>();
			autoBattleLabel = _panelTransform.Find("Right/AutoFight/Button/Label").GetComponent<UILabel>();
			
			autoBattleEffectObj = _panelTransform.Find("Right/AutoFight/AutoFightPSUILightBorderFx").gameObject;
			autoBattleEffectObj.SetActive(false);
			
			t = null;
			for(int i = 0; i < headIcons.Length; ++i)
			{
				t = _panelTransform.Find("Left/Static/Head" + i);
				
				// Slot positions are recorded before any icon moves, so UpdateHeadIconPos can
				// later pack icons into them.
				headIconLocalPos[i] = t.localPosition;
				headIcons[i] = t.GetComponent<InGameHeadIcon>();
				headIcons[i].Initialize();
			}
			
			_headSelectIconTrans = _panelTransform.Find("Left/Dynamic/Select");
			_headSelectIconObj = _headSelectIconTrans.gameObject;
			
			for(int i = 0; i < skillIcons.Length; ++i)
			{
				// Skill buttons are numbered from 1, so index i finds "SkillButton_" + (i + 1).
				t = _panelTransform.Find("Right/SkillButton_" + (i+1));
				
				skillIcons[i] = t.GetComponent<InGameSkillIcon>();
				skillIcons[i].Initialize();
				skillIcons[i].SetEffectActive(false);
			}
			
			firendTrans = _panelTransform.Find("Right/CallFriend");
			_friendBtn = firendTrans.Find("Button").gameObject;
			friendIcon = firendTrans.Find("Button/headIcon").GetComponent<UITexture>();
			
			battleTimeCountUITrans = _panelTransform.Find("Other/UITimeCountdown");
			Transform numT = battleTimeCountUITrans.Find("Time");
			battleTimeCountNum = numT.GetComponent<SpriteNumber>();
			oriBattleTimeUIPos = battleTimeCountUITrans.localPosition;
			
			bossHpBarObj = _panelTransform.Find("Static/BOSS_HP").gameObject;
			bossHpBar = bossHpBarObj.GetComponent<HPBar>();
			bossHpBarObj.SetActive(false);
			
			if(UITutorialMgr.CurTutorialSection == TutorialSection.FirstChapter)
			{
				ShowFirendButton(false);
			}

			speedUpBtn = _panelTransform.Find("Left/PauseBtn/Speedup").gameObject;
			speedUpEffectObj = _panelTransform.Find("Left/PauseBtn/Speedup/AutoFightPSUILightBorderFx_02").gameObject;
			// The speed-up button exists only when gDefines.EnableSpeedUp is set; its glow then
			// follows gDefines.IsUsingSpeedUp.
			if(!gDefines.EnableSpeedUp)
			{
				speedUpBtn.SetActive(false);
			}
			else
			{
				speedUpBtn.SetActive(true);
				SwitchSpeedUpUIState(gDefines.IsUsingSpeedUp);
			}
		}
		
		protected override void V_ProcessLabel()
		{
			SetUILabel("Right/AutoFight/Button/Label", TableManager.GetString(810));
			SetUILabel("Right/CallFriend/Button/Label", TableManager.GetString(833));
			SetUILabel("Right/AutoFight/Button/tooltip/Label", TableManager.GetString(871));
			
			SetUILabel("Left/PauseBtn/Speedup/Label_AUTO", TableManager.GetString(875));
		}
		
		/// <summary>
		/// Reacts only to presses going down (value true). Head, skill, auto-battle and friend
		/// presses count only once the battle UI is fully in; pause and speed-up work at any time.
		/// Pressing the head of the member already selected only consumes the press.
		/// </summary>
		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			if(e.eventType != NguiEventType.onPress)
			{
				return false;
			}
			
			if(!(bool)e.value)
			{
				return false;
			}
			
			if(bHaveBringInBattleUI)
			{
				for(int i = 0; i < headIcons.Length; ++i)
				{
					if(e.fromGameObj.Equals(headIcons[i].MyGameObj))
					{
						if(selectingPCTeamIndex != i)
						{
							GameFacade.Instance.SetPCSelectedByTeamIndex(i);
						}
						
						return true;
					}
				}
				
				for(int i = 0; i < skillIcons.Length; ++i)
				{
					if(e.fromGameObj.Equals(skillIcons[i].MyGameObj))
					{
						GameFacade.Instance.LetPCActionSkill(selectingPCTeamIndex, i);
						return true;
					}
				}
				
				if(e.fromGameObj.Equals(autoBattleBtnObj))
				{
					SetAutoBattle(!bCurAutoBattleState);
					return true;
				}
				
				if(e.fromGameObj.Equals(_friendBtn))
				{
					CallFriendByUI();
					return true;
				}
			}
			
			if(e.fromGameObj.Equals(_pauseBtn))
			{
				if(pauseGameEvent != null)
				{
					pauseGameEvent();
				}

				return true;
			}
			
			if(e.fromGameObj.Equals(speedUpBtn))
			{
				SwitchSpeedUpState();
				return true;
			}
			
			return false;
		}

		protected override bool V_OnPlaySound(aNguiEvent e)
		{
			return true;
		}
		
		/// <summary>
		/// Resets the HUD to its pre-battle look. It forces the window visible, rewinds both side
		/// tweens, turns off skill glows, skill hints and the auto-battle glow, clears
		/// bHaveBringInBattleUI so battle input stops, and hides the boss bar, selection marker and
		/// countdown.
		/// </summary>
		public void HideAllUI()
		{
			if(!visible)
			{
				visible = true;
			}
			
			_leftTween.ResetToBeginning();
			_rightTween.ResetToBeginning();
			
			for(int i = 0; i < skillIcons.Length; ++i)
			{
				skillIcons[i].SetEffectActive(false);
			}
			
			for(int i = 0; i < headIcons.Length; ++i)
			{
				headIcons[i].ForceHideSkillHint();
			}
			
			if(autoBattleEffectObj.activeSelf)
			{
				autoBattleEffectObj.SetActive(false);
			}
			
			bHaveBringInBattleUI = false;
			
			ShowBossHpBar(false);
			ShowHeadSelectIcon(false);
			HideBattleTimeUI(true);
		}
		
		public delegate void PauseGameDelegate();
		public PauseGameDelegate pauseGameEvent;
		
		/// <summary>
		/// Shown puts the button back at oriPauseBtnPos, hidden moves it to hidePos; the speed-up
		/// button follows.
		/// </summary>
		public void SetPauseBtnVisible(bool visible)
		{
			if(visible)
			{
				pauseBtnTrans.localPosition = oriPauseBtnPos;
			}
			else
			{
				pauseBtnTrans.localPosition = hidePos;
			}

			SetSpeedUpBtnVisible(visible);
		}
		
		/// <summary>
		/// Only a change is forwarded to GameFacade; the glow object follows the new state.
		/// </summary>
		public void SetAutoBattle(bool autoBattleState)
		{
			if(bCurAutoBattleState != autoBattleState)
			{
				GameFacade.Instance.SetAutoBattle(autoBattleState);
				
				autoBattleEffectObj.SetActive(autoBattleState);
				
				bCurAutoBattleState = autoBattleState;
			}
		}
		
		public Vector3 GetAutoBattleBtnWorldPos()
		{
			return autoBattleTrans.position;
		}
		
		/// <summary>
		/// Disabling shows the OFF background, stops forwarding presses and enables the press
		/// tween; enabling reverses that and sets the glow to the current auto state. The auto
		/// state itself is not changed here.
		/// </summary>
		public void EnableAutoBattleBtn(bool enableState)
		{
			if(!enableState)
			{
				autoBattleEffectObj.SetActive(false);
				autoBattleOnUIObj.SetActive(false);
				autoBattleOffUIObj.SetActive(true);
				autoBattleBtnEventSender.onPress = false;
				autoBattleUIPlayTween.enabled = true;
			}
			else
			{
				autoBattleBtnEventSender.onPress = true;
				autoBattleOffUIObj.SetActive(false);
				autoBattleOnUIObj.SetActive(true);
				autoBattleEffectObj.SetActive(bCurAutoBattleState);
				autoBattleUIPlayTween.enabled = false;
			}
		}
		
		/// <summary>
		/// A call happens once: after bHaveCalledFriend is set, BringInBattleUI no longer shows the
		/// friend button.
		/// </summary>
		public void CallFriendByUI()
		{
			bHaveCalledFriend = true;
			GameFacade.Instance.CallFriend();
			ShowFirendButton(false);
		}
		
		public void SetEnableShowFriendBtn(bool enableShow)
		{
			enableShowFriendBtn = enableShow;
		}
		
		public void SetFriendIcon(string iconName)
		{
			if(friendIcon == null)
			{
				Debug.LogWarning("friendIcon == null");
				return;
			}

			IconLoader.Instance.loadIcon(iconName, friendIcon);
		}
		
		/// <summary>
		/// Visibility by scale (one or zero), so GetFriendBtnWorldPos still returns the button's
		/// place while it is hidden.
		/// </summary>
		private void ShowFirendButton(bool showState)
		{
			if(showState)
			{
				firendTrans.localScale = Vector3.one;
			}
			else
			{
				firendTrans.localScale = Vector3.zero;
			}
		}
		
		public Vector3 GetFriendBtnWorldPos()
		{
			return firendTrans.position;
		}
		
		/// <summary>
		/// Clears bHaveBringInBattleUI first, so input stays locked until FinishedBringInBattleUI
		/// sees the slide-in end. It also restores the pause button and repositions the head icons.
		/// The friend button is shown when allowed, never in the first-chapter tutorial or after a
		/// call, and NGUI's hovered object is cleared.
		/// </summary>
		public void BringInBattleUI()
		{
			bHaveBringInBattleUI = false;

			SetPauseBtnVisible(true);
			UpdateHeadIconPos();
			ShowHeadSelectIcon(true);
			
			if(_leftTween != null)
			{
				_leftTween.ResetToBeginning();
				_leftTween.PlayForward();
			}
			else
			{
				Debug.LogWarning("_leftTween == null");
			}
			if(_rightTween != null)
			{
				_rightTween.ResetToBeginning();
				_rightTween.PlayForward();
			}
			else
			{
				Debug.LogWarning("_rightTween == null");
			}
			
			UICamera.hoveredObject = null;
			
			if(UITutorialMgr.CurTutorialSection != TutorialSection.FirstChapter)
			{
				if(!bHaveCalledFriend)
				{
					ShowFirendButton(enableShowFriendBtn);
				}
			}
			
			if(autoBattleEffectObj.activeSelf != bCurAutoBattleState)
			{
				autoBattleEffectObj.SetActive(bCurAutoBattleState);
			}
			
			Main.Instance.StartCoroutine(FinishedBringInBattleUI());
		}
		
		/// <summary>
		/// Unlocks input once the left tween reaches its end, or after 3 s with a warning if it has
		/// not. The boss HP bar appears at that point, only for BOSS events.
		/// </summary>
		IEnumerator FinishedBringInBattleUI()
		{
			float time = 0f;
			while(!bHaveBringInBattleUI)
			{
				time += Time.deltaTime;
				if(time > 3f || _leftTween.tweenFactor >= 1f)
				{
					bHaveBringInBattleUI = true;
					if(curGameEventType == GameEventType.BOSS)
					{
						bossHpBar.gameObject.SetActive(true);
					}
					if(time > 3f)
					{
						Debug.LogWarning("_leftTween may not finish job " + _leftTween.tweenFactor);
					}

					break;
				}
				
				yield return 0;
			}
		}
		
		public void BringInFightUI()
		{
			if(fightUITween != null)
			{
				fightUITween.ResetToBeginning();
				fightUITween.PlayForward();	
			}
			else
			{
				Debug.LogWarning("fightUITween == null");
			}
		}
		
		public void SetBattleTimeCount(int second)
		{
			battleTimeCountNum.SetNum(second);
		}
		
		/// <summary>
		/// The last written position is cached so repeated calls leave the transform alone.
		/// </summary>
		public void HideBattleTimeUI(bool hideState)
		{
			if(hideState)
			{
				if(curBattleTimeUIPos != hidePos)
				{
					battleTimeCountUITrans.localPosition = hidePos;
					curBattleTimeUIPos = hidePos;
				}
			}
			else
			{
				if(curBattleTimeUIPos != oriBattleTimeUIPos)
				{
					battleTimeCountUITrans.localPosition = oriBattleTimeUIPos;
					curBattleTimeUIPos = oriBattleTimeUIPos;
				}
			}
		}
		
		/// <summary>
		/// Moves all heads off-screen, then puts each PC's icon, picked by its team index, into the
		/// layout slot of the PC's order. With PCs at team indexes 2 and 0, icon 2 goes to slot 0
		/// and icon 0 to slot 1. A selected PC updates the skill buttons and marker; if none is
		/// selected, PC 0 is selected and the marker is shown when that succeeds.
		/// </summary>
		public void UpdateHeadIconPos()
		{
			selectingPCTeamIndex = -1;
			
			int i;
			for(i = 0; i < headIcons.Length; ++i)
			{
				headIcons[i].UpdateLocalPos(Vector3.up * 2000f);
			}
			
			int teamIndex = -1;
			for(int j = 0; j < GameFacade.Instance.GetPCNum(); ++j)
			{
				teamIndex = GameFacade.Instance.GetPCTeamIndex(j);
				
				if(teamIndex != -1 )
				{
					headIcons[teamIndex].UpdateLocalPos(headIconLocalPos[j]);
					if(GameFacade.Instance.GetPCSelectedState(j))
					{
						SetCharacterSelecting(teamIndex);
					}
				}
			}
			
			if(selectingPCTeamIndex == -1)
			{
				if(GameFacade.Instance.SetPCSelected(0))
				{
					ShowHeadSelectIcon(true);
				}
			}
		}
		
		/// <summary>
		/// Fills icons by team index: a name gives icon, skill names and an instant HP fill, and an
		/// empty name moves that icon off-screen. Falls back to selecting PC 0 when no member is
		/// selected.
		/// </summary>
		public void UpdateHeadIconContent()
		{
			string iconName = string.Empty;

			selectingPCTeamIndex = -1;
			
			for(int i = 0; i < headIcons.Length; ++i)
			{
				iconName = GameFacade.Instance.getPCHeadIconName(i);
				
				if(iconName != string.Empty)
				{
					headIcons[i].SetIconTexture(iconName);
					
					string[] skillNames = GameFacade.Instance.GetPCSkillNamesByTeamIndex(i);
					headIcons[i].UpdateSkillIconContent(skillNames);
					
					headIcons[i].UpdateHpBar(GameFacade.Instance.GetHpBarValue(i), true);
				}
				else
				{
					headIcons[i].UpdateLocalPos(hidePos);
				}
				
				if(GameFacade.Instance.GetPCSelectedState(i))
				{
					SetCharacterSelecting(i);
				}
			}
			
			if(selectingPCTeamIndex == -1)
			{
				GameFacade.Instance.SetPCSelected(0);
				ShowHeadSelectIcon(true);
			}
		}
		
		public void UpdateHp(int teamIndex, float hpValue)
		{
			// Team indexes of 4 or more are ignored.
			if(teamIndex < 4)
			{
				headIcons[teamIndex].UpdateHpBar(hpValue, false);
			}
		}
		
		/// <summary>
		/// Refreshes the right-hand skill buttons from this member's skills and records the
		/// selection, then moves the marker onto that head when the index is below 4.
		/// </summary>
		public void SetCharacterSelecting(int teamIndex)
		{   
			string[] skillNames = GameFacade.Instance.GetPCSkillNamesByTeamIndex(teamIndex);

			UpdateRightSkillIconContent(skillNames);
			
			selectingPCTeamIndex = teamIndex;
			
			if(teamIndex < 4)
			{
				_headSelectIconTrans.position = headIcons[teamIndex].MyTrans.position;
			}
		}
		
		public void ShowHeadSelectIcon(bool showState)
		{
			if(_headSelectIconObj.activeSelf != showState)
			{
				_headSelectIconObj.SetActive(showState);
			}
		}
		
		public void SetSmallHealIconVisible(int index, bool visibleState)
		{
			if(index < 4)
			{
				headIcons[index].SetSmallHealIconVisible(visibleState);
			}
		}
		
		public Vector3 GetHeadBtnWorldPos(int index)
		{
			if(index < headIcons.Length)
			{
				return headIcons[index].MyTrans.position;
			}
			
			return Vector3.zero;
		}
		
		/// <summary>
		/// Needs at least three names. A null or empty name hides that button; the others show with
		/// the glow on.
		/// </summary>
		public void UpdateRightSkillIconContent(string[] iconNames)
		{
			for(int i = 0; i < skillIcons.Length; ++i)
			{
				if(iconNames[i] != null && iconNames[i] != string.Empty)
				{
					skillIcons[i].SetEffectActive(true);
					skillIcons[i].SetHide(false);
					skillIcons[i].SetIconTexture(iconNames[i]);
				}
				else
				{
					skillIcons[i].SetHide(true);
				}
			}
		}
		
		public void SetSkillBtnVisible(bool isVisible)
		{
			for(int i = 0; i < skillIcons.Length; ++i)
			{
				skillIcons[i].SetHide(!isVisible);
			}
		}
		
		/// <summary>
		/// Head icons of any member get a white skill tint when ready (timer below 0.01) and gray
		/// while cooling. The right-hand button updates only for the selected member: timer 3.5 of
		/// 10 shows "3" and a 0.35 mask. A running timer with totalTime 0 or less shows a full mask
		/// without a number.
		/// </summary>
		public void UpdateSkillCoolDownTime(int teamIndex, int index, float timer, float totalTime)
		{
			if(timer < 0.01f)
			{
				headIcons[teamIndex].ChangeSkillIconColor(index, Color.white);
			}
			else
			{
				headIcons[teamIndex].ChangeSkillIconColor(index, Color.gray);
			}
			
			if(selectingPCTeamIndex == teamIndex)
			{
				if(timer < 0.01f)
				{
					skillIcons[index].ShowCoolDownNum(false);
					skillIcons[index].UpdateMask(0f);
				}
				else if(totalTime > 0)
				{
					skillIcons[index].SetCoolDownNum((int)timer);
					skillIcons[index].UpdateMask(timer / totalTime);
				}
				else
				{
					skillIcons[index].ShowCoolDownNum(false);
					skillIcons[index].UpdateMask(1f);
				}
			}
		}
		
		public Vector3 GetSkillBtnWorldPos(int index)
		{
			if(index < skillIcons.Length)
			{
				return skillIcons[index].MyTrans.position;
			}
			
			return Vector3.zero;
		}
		
		public void ShowUsingSkillHint(string skillName, int teamIndex)
		{
			if(teamIndex < headIcons.Length)
			{
				headIcons[teamIndex].ShowUsingSkillHint(skillName);
			}
		}
		
		public void UpdateBossHp(float hpValue)
		{
			bossHpBar.UpdateHp(hpValue, false);
		}
		
		private void ShowBossHpBar(bool showState)
		{
			if(bossHpBarObj.activeSelf != showState)
			{
				bossHpBarObj.SetActive(showState);
			}
		}

		/// <summary>
		/// Toggles by whether gDefines.GameTimeScale is above 1.
		/// </summary>
		private void SwitchSpeedUpState()
		{
			if(gDefines.GameTimeScale > 1f)
			{
				GameFacade.Instance.EnableSpeedUp(false);
				SwitchSpeedUpUIState(false);
			}
			else
			{
				GameFacade.Instance.EnableSpeedUp(true);
				SwitchSpeedUpUIState(true);
			}
		}
		
		private void SwitchSpeedUpUIState(bool speedUpState)
		{
			speedUpEffectObj.SetActive(speedUpState);
		}

		/// <summary>
		/// Does nothing when speed-up is disabled, so a button created inactive stays inactive.
		/// </summary>
		private void SetSpeedUpBtnVisible(bool visibleState)
		{
			if(!gDefines.EnableSpeedUp)
			{
				return;
			}
			
			speedUpBtn.SetActive(visibleState);
		}

		/// <summary>
		/// Replays the scale pop on the current-area label at each update.
		/// </summary>
		public void SetProgressLabel(string curAreaText, string maxAreaText)
		{
			if(curAreaLabel != null)
			{
				curAreaLabel.text = curAreaText;
				areaLabelTween.ResetToBeginning();
				areaLabelTween.PlayForward();
				
				maxAreaLabel.text = maxAreaText;
			}
		}

		/// <summary>
		/// With fewer than four members the pause button moves to the panel root; with four it goes
		/// under the left group. Unity keeps the world position when reparenting, so the shown
		/// position is re-read in the new parent's space.
		/// </summary>
		public void SetPauseBtnParent(int pcNum)
		{
			if(pcNum < 4)
			{
				pauseBtnTrans.parent = _panelTransform;
			}
			else
			{
				pauseBtnTrans.parent = uiLeftParentTrans;
			}

			oriPauseBtnPos = pauseBtnTrans.localPosition;
		}

		//============================================================================
		//private memeber
		//============================================================================
		
		private InGameHeadIcon[] headIcons;
		private Vector3[] headIconLocalPos;
		private Transform _headSelectIconTrans;
		private GameObject _headSelectIconObj;
		private Transform _hIconTrans;
		private Vector3 curHIconPos;
		
		private GameObject _friendBtn;
		private Transform firendTrans;
		private UITexture friendIcon;
		
		private bool enableShowFriendBtn = false;
		private bool bHaveCalledFriend = false;
		
		private Transform battleTimeCountUITrans;
		private SpriteNumber battleTimeCountNum;
		
		private GameObject autoBattleBtnObj;
		private GameObject autoBattleOnUIObj;
		private GameObject autoBattleOffUIObj;
		private Transform autoBattleTrans;
		private UjAddon_ForwardEvents autoBattleBtnEventSender;
		private UIPlayTween autoBattleUIPlayTween;
		private UILabel autoBattleLabel;
		private GameObject autoBattleEffectObj;
		private bool bCurAutoBattleState = false;

		private GameObject _pauseBtn;
		private Transform pauseBtnTrans;

		private UILabel curAreaLabel;
		private UILabel maxAreaLabel;

		private TweenScale areaLabelTween;

		private GameObject speedUpBtn;
		private GameObject speedUpEffectObj;
		
		private Transform uiLeftParentTrans;
		
		private HPBar bossHpBar;
		private GameObject bossHpBarObj;
		
		private InGameSkillIcon[] skillIcons;
		private TweenPosition _leftTween;
		private TweenPosition _rightTween;
		
		private TweenPosition fightUITween;
		
		private bool bHaveBringInBattleUI = false;

		private bool serverSayCanGo = false;
		
		/// <summary>
		/// -1 means no member is selected; SetCharacterSelecting sets it.
		/// </summary>
		private int selectingPCTeamIndex = -1;
		private int curHealingIndex = -1;
		
		private Vector3 curBattleTimeUIPos = Vector3.zero;
		private Vector3 oriBattleTimeUIPos = Vector3.zero;
		private Vector3 oriPauseBtnPos = Vector3.zero;
		
		/// <summary>
		/// Off-screen point used to hide elements by position.
		/// </summary>
		private Vector3 hidePos = Vector3.up * 2000f;
		
		private GameEventType curGameEventType = new GameEventType();
	}
}
