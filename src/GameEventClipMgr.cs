/*
 * Runs one game event as an ordered chain of clips. Initialize links each clip to its neighbours,
 * collects the battle-rule clips, records the last clip that cannot be skipped and picks a battle
 * time limit from the event type. startClip starts the clip at curIndex and enables Update, which
 * moves to the next clip whenever the current one reports it has ended. While a battle runs,
 * Update counts the timer down and ends the event on a full party wipe, on a battle rule that
 * demands it, or on timeout. SetClipEnded and TellServerEventEnd work out the final result once
 * per run and, for the last map area, report it to the server after an attribute check;
 * ContinueBattle revives the party and reopens the same run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameEventClipMgr : MonoBehaviour {
	public delegate void EndDelegate();
	/// <summary>
	/// Invoked at the end of SetClipEnded; releaseResource removes every subscriber.
	/// </summary>
	public EndDelegate endEvent;
	public List<GameEventClip> clipsList = new List<GameEventClip>();
	private List<BattleRuleClip> battleRuleList = new List<BattleRuleClip>();
	public int eventID;
	public GameEventType eventType;
	private GameEventResource resource;
	private EventParaBase eventPara;
	private BattleResult finalBattleResult;
	/// <summary>
	/// Index of the running clip; it can reach clipsList.Count once every clip has finished or been
	/// skipped.
	/// </summary>
	private int curIndex = 0;
	private int eventParaID;
	/// <summary>
	/// Index of the last clip whose EnableSkip is false; once Update advances past it, the result
	/// is sent even if later clips still play. It stays 0 when the list is empty or every clip is
	/// skippable.
	/// </summary>
	private int lastUnEnableSkipClipIndex = 0;

	public GameEventResource Resource { get { return resource; } }
	public EventParaBase EventPara { get { return eventPara; } }

	public BattleResult FinalBattleResult { get { return finalBattleResult; } }

	public int CurIndex { get { return curIndex; } }
	public int EventParaID
	{

		get { return eventParaID; }
		set { eventParaID = value; }

	}

	/// <summary>
	/// Makes TellServerEventEnd compute and send the result at most once; ContinueBattle clears it
	/// so a resumed battle can report again.
	/// </summary>
	bool bHaveToldServerEventEnd = false;
	/// <summary>
	/// Holds battleTimeLimit + 1 while no battle is counting down, which Update uses as a marker.
	/// With a limit of 70 it starts at 71; the first battle frame sees 71, shows the timer UI, then
	/// subtracts deltaTime.
	/// </summary>
	float battleTimeLeft = 0;
	float battleTimeLimit = 0f;

	/// <summary>
	/// A null resource means this was already released, so a second call does nothing. Coroutines
	/// are stopped first because the attribute-wait and continue-battle coroutines use resource and
	/// the clips.
	/// </summary>
	public void releaseResource()
	{
		if (resource == null)
		{
			return;
		}

		StopAllCoroutines();
		resource.ClearAllChaMagic();
		resource.Release();
		resource = null;

		for (int i = 0; i < clipsList.Count; i++)
		{
			clipsList[i].releaseResource();
		}

		if (endEvent != null)
		{
			// Each entry of the invocation list is removed, then the field is set to null, so no
			// subscriber survives.
			System.Delegate[] invocationList = endEvent.GetInvocationList();
			for (int i = 0; i < invocationList.Length; i++)
			{
				endEvent -= (EndDelegate)invocationList[i];
			}
			endEvent = null;
		}
	}
	public void Initialize(int areaIndex)
	{
		// EventID is set through the type name, so it is shared by every GameEventResource rather
		// than held per instance.
		GameEventResource.EventID = this.eventID;
		resource = new GameEventResource();
		resource.AreaIndex = areaIndex;
		// PVP uses param3 and BOSS uses param2 of the time formula, adding BossBonusFormula.param7
		// for a FULL fight; every other type uses param1. Without a formula the limit is 70
		// seconds.
		if (eventType == GameEventType.PVP)
		{
			if (StateControl.Instance.BatlteTimeFormula != null)
			{
				this.battleTimeLimit = StateControl.Instance.BatlteTimeFormula.param3;
			}
			else
			{
				this.battleTimeLimit = 70;
			}
		}
		else if (eventType == GameEventType.BOSS)
		{
			if (StateControl.Instance.BatlteTimeFormula != null)
			{
				this.battleTimeLimit = StateControl.Instance.BatlteTimeFormula.param2;
				//bonus
				if (PlayerData.instance.bossMgr.selectedFightType == BOSSFightType.FULL)
				{
					this.battleTimeLimit += StateControl.Instance.BossBonusFormula.param7;
				}
			}
			else
			{
				this.battleTimeLimit = 70;
			}
		}
		else
		{
			if (StateControl.Instance.BatlteTimeFormula != null)
			{
				this.battleTimeLimit = StateControl.Instance.BatlteTimeFormula.param1;
			}
			else
			{
				this.battleTimeLimit = 70;
			}
		}
		
		// Only the first activity row whose param1 equals eventID is read. strParam1 holds
		// '_'-separated "old>new" pairs, and entries without '>' are dropped; "a>b_c" gives old
		// [a] and new [b].
		List<string> npcOldList = new List<string>();
		List<string> npcNewList = new List<string>();
		for (int i = 0; i < StateControl.Instance.NpcChangeActivityList.Count; i++)
		{
			if (StateControl.Instance.NpcChangeActivityList[i].param1 == eventID)
			{
				ActivityRow row = StateControl.Instance.NpcChangeActivityList[i];
				string[] npcList = row.strParam1.Split('_');
				string[] temp = null;
				for (int j = 0; j < npcList.Length; j++)
				{
					temp = npcList[j].Split('>');
					if (temp.Length > 1)
					{
						npcOldList.Add(temp[0]);
						npcNewList.Add(temp[1]);
					}
				}
				break;
			}
		}

		// Each clip gets the event type, its neighbours, any NPC swaps and a registration with the
		// shared resource; the first clip has no BeforeClip and the last has no NextClip.
		for (int i = 0; i < clipsList.Count; i++)
		{
			clipsList[i].eventType = this.eventType;
			BattleRuleClip battleRuleClip = clipsList[i] as BattleRuleClip;
			if (battleRuleClip != null)
			{
				battleRuleList.Add(battleRuleClip);
			}

			if (i < clipsList.Count - 1)
			{
				clipsList[i].NextClip = clipsList[i + 1];
			}
			if (i > 0)
			{
				clipsList[i].BeforeClip = clipsList[i - 1];
			}
			if (clipsList[i].EnableSkip == false)
			{
				lastUnEnableSkipClipIndex = i;
			}

			if (npcOldList.Count > 0)
			{
				clipsList[i].ChangeNPCByActivity(npcOldList, npcNewList);
			}

			clipsList[i].registResource(resource);
		}
		// Update stays off until startClip, so no clip advances before the event begins.
		enabled = false;
	}



	void Update()
	{
		if (BattleClip.IsInBattle)
		{
			// With no living PC the event ends only if every dead PC is truly dead; otherwise it
			// waits, and the return also holds the clip chain.
			if (SceneChaMgr.PcNum == 0)
			{
				bool canRelive = true;
				for (int i = 0; i < SceneChaMgr.DeathPcNum; i++)
				{
					if (!SceneChaMgr.GetDeathPC(i).IsTrulyDead)
					{
						canRelive = false;
						break;
					}
				}
				if (canRelive)
				{
					UIFacade.InGameUI.SetGameOverTitle(TableManager.GetString(846u));
					SetClipEnded();
				}

				return;
			}


			// Any single rule clip reporting NeedEndEvent ends the whole event.
			for (int i = 0; i < battleRuleList.Count; ++i)
			{
				if (battleRuleList[i].NeedEndEvent)
				{
					SetClipEnded();
					return;
				}
			}


			// In the two first-tutorial sections the timer is neither shown nor decremented, so a
			// battle there cannot time out.
			if (UITutorialMgr.CurTutorialSection != TutorialSection.FirstChapter
				&& UITutorialMgr.CurTutorialSection != TutorialSection.FirstExplore)
			{
				if (this.battleTimeLeft < 0)
				{
					UIFacade.InGameUI.SetBattleTimeCount(0);
					UIFacade.InGameUI.SetGameOverTitle(TableManager.GetString(844u));
					SetClipEnded();
					return;
				}
				// This equality holds only on the first battle frame after a reset, because the
				// value is only ever assigned limit + 1 or decreased.
				if (this.battleTimeLeft == this.battleTimeLimit + 1)
				{
					UIFacade.InGameUI.HideBattleTimeUI(false);
					
				}
				UIFacade.InGameUI.SetBattleTimeCount((int)this.battleTimeLeft);
				this.battleTimeLeft -= Time.deltaTime;
			}
		}
		else
		{
			// Keeping the timer at limit + 1 outside battle means every new battle starts with the
			// full limit.
			this.battleTimeLeft = this.battleTimeLimit + 1;
		}

		// The chain only advances while the time scale is above 90 percent of the normal game
		// scale, so slowed play holds the current clip.
		if (curIndex < clipsList.Count
			&& clipsList[curIndex].IsClipEnded 
			&& Time.timeScale > gDefines.GameTimeScale * 0.9f)
		{
			curIndex++;
			if(curIndex > lastUnEnableSkipClipIndex)
			{
				TellServerEventEnd();
			}
			if (curIndex < clipsList.Count)
			{
				clipsList[curIndex].startClip();
			}
			else
			{
				SetClipEnded();
			}
		}
	}

	public void PrepareResource()
	{
		for (int i = 0; i < clipsList.Count; i++)
		{
			clipsList[i].PrepareResource();
		}
	}
	/// <summary>
	/// Outside client testing eventPara is fetched from EventParaMgr; otherwise the existing value
	/// is passed on. All PCs go idle, the timer resets, every clip receives the parameters, and an
	/// empty chain ends the event at once.
	/// </summary>
	public void startClip()
	{
		UIFacade.InGameUI.NotifyGameEventType(eventType);
		UIFacade.InGameUI.NotifyEventID(eventParaID);
		if (!Main.Instance.IsClientTesting)
		{
			this.eventPara = EventParaMgr.Instance.GetEventPara(this.eventParaID);
		}
		PCControl tempPc = null;
		for (int i = 0; i < SceneChaMgr.PcNum; i++)
		{
			tempPc = SceneChaMgr.GetPC(i);
			tempPc.Performer.PerformIdle();
		}
		this.battleTimeLeft = this.battleTimeLimit + 1;
		BattleClip.IsInBattle = false;
		this.ProcessEventPara(this.eventPara);
		enabled = true;
		if (curIndex < clipsList.Count)
		{
			clipsList[curIndex].startClip();
		}
		else
		{
			Debug.LogWarning("curIndex >= clipsList.Count");
			SetClipEnded();
		}
	}
	
	/// <summary>
	/// Skipping works only while the event runs and the current clip is a DialogClip. skipClip is
	/// called on clips from curIndex until one returns false, and that clip is started; with
	/// [Dialog, Dialog, Battle] and the battle clip returning false, curIndex becomes 2. If all
	/// return true the event ends.
	/// </summary>
	public void SkipClip()
	{
		if (!enabled)
			return;
		
		if (!(clipsList[curIndex] is DialogClip))
		{
			return;
		}
		UIFacade.InGameUI.ShowSkipMask();
		int index = 0;// skip only can happen in Dialog, so at least one dialog clip
		index = curIndex;
		for (; index < clipsList.Count; index++)
		{
			if (!clipsList[index].skipClip())
			{
				break;
			}
		}
		curIndex = index;
		if (curIndex > clipsList.Count - 1)
		{
			SetClipEnded();
		}
		else
		{
			clipsList[curIndex].startClip();
		}
		Mars.UjUtils.MemFree(Mars.UjUtils.eMemFree.Normal);
	}

	public void ProcessEventPara(EventParaBase gameEventPara)
	{
		for (int i = 0; i < clipsList.Count; i++)
		{
			clipsList[i].ProcessEventPara(gameEventPara);
		}
	}

	/// <summary>
	/// Ends the event: Update is disabled, the result is sent if not already sent, all characters
	/// go into story mode with PC AI off and HP hidden, then endEvent fires. resource must still be
	/// set.
	/// </summary>
	void SetClipEnded()
	{
		enabled = false;

		TellServerEventEnd();

		if (UITutorialMgr.Instance != null)
		{
			UITutorialMgr.Instance.HideAllComponents();
		}

		SceneChaMgr.SetAllPCStoryMode(true);
		SceneChaMgr.SetAllPCAIEnable(false);
		SceneChaMgr.SetAllPCHPVisible(false);
		this.resource.SetAllNPCStoryMode(true);
		this.resource.SetAllMonsterStroyMode(true);

		if (endEvent != null)
		{
			endEvent();
		}
	}

	void TellServerEventEnd()
	{
		if (bHaveToldServerEventEnd)
		{
			return;
		}
		else
		{
			this.bHaveToldServerEventEnd = true;
		}
		// No living PC means Lose. A timeout gives Deuce for BOSS, a head count for PVP and Lose
		// otherwise; without a timeout the result starts at Win and takes any rule result with a
		// larger enum value.
		if (SceneChaMgr.PcNum == 0)
		{
			finalBattleResult = BattleResult.Lose;
		}
		else if (battleTimeLeft < 0)
		{
			if (this.eventType == GameEventType.PVP || eventType == GameEventType.BOSS)
			{
				if (eventType == GameEventType.BOSS)
				{
					this.finalBattleResult = BattleResult.Deuce;
				}
				else
				{
					CreatePVPClip createPvpClip = null;
					int i = 0;
					for (; i < clipsList.Count; i++)
					{
						if (clipsList[i] is CreatePVPClip)
						{
							createPvpClip = clipsList[i] as CreatePVPClip;
							break;
						}
					}
					// Counts opponents in the PVP clip that are not dead and compares them with
					// living PCs: 2 opponents against 3 PCs gives Win, 3 against 3 Deuce. A PVP
					// event relies on a CreatePVPClip being in clipsList.
					int killedPCCount = 0;
					for (var j = 0; j < createPvpClip.PVPCha.Length; j++)
					{
						if (createPvpClip.PVPCha[j] != null)
						{
							if (!createPvpClip.PVPCha[j].IsDead)
							{
								killedPCCount++;
							}
						}
					}
					if (killedPCCount > SceneChaMgr.PcNum)
					{
						this.finalBattleResult = BattleResult.Lose;
					}
					else if (killedPCCount < SceneChaMgr.PcNum)
					{
						this.finalBattleResult = BattleResult.Win;
					}
					else if (killedPCCount == SceneChaMgr.PcNum)
					{
						this.finalBattleResult = BattleResult.Deuce;
					}

					// Arena and War modes turn a draw into a loss.
					if (gDefines.GameExploreMode == InGameExploreMode.Arena || gDefines.GameExploreMode == InGameExploreMode.War)
					{
						if (this.finalBattleResult == BattleResult.Deuce)
						{
							this.finalBattleResult = BattleResult.Lose;
						}
					}
				}
			}
			else
			{
				finalBattleResult = BattleResult.Lose;
			}

		}
		else
		{
			finalBattleResult = BattleResult.Win;
			for (int i = 0; i < battleRuleList.Count; ++i)
			{
				if ((int)battleRuleList[i].Result > (int)finalBattleResult)
				{
					finalBattleResult = battleRuleList[i].Result;
				}
			}
		}

		// Nothing is sent in the first tutorial sections, in client testing or for any area but
		// the last. Otherwise PVP, BOSS and any win send attribute data first and wait in a
		// coroutine.
		if (UITutorialMgr.CurTutorialSection == TutorialSection.FirstChapter 
			|| UITutorialMgr.CurTutorialSection == TutorialSection.FirstExplore)
			return;
		
		if (Main.Instance.IsClientTesting)
		{ 
			return; 
		}
		
		if (this.resource.AreaIndex != MapData.Areas.Length - 1)
		{
			return;
		}
		if (this.eventType == GameEventType.PVP || this.eventType == GameEventType.BOSS || this.finalBattleResult == BattleResult.Win )
		{
			UIFacade.InGameUI.ServerSayEnableShowResult = false;
			ChaAttriChecker.Instance.SendToServer();
			StartCoroutine(WaitServerVerifyAttributeThenSendResult());
		}
	}



	/// <summary>
	/// Polls every frame until the attribute verification arrives. On failure Update stops, a
	/// message box is shown and no result is sent; an explore result is sent only on a win.
	/// </summary>
	IEnumerator WaitServerVerifyAttributeThenSendResult()
	{
		if (UIFacade.InGameUI == null)
		{
			Debug.LogError("UIFacade.InGameUI == null");
			yield break;
		}
		while (!UIFacade.InGameUI.HaveReceiveServerVarifyResult)
		{
			yield return 0;
		}
		if (!UIFacade.InGameUI.ServerVarifyAttributeOK)
		{
			enabled = false;
			Main.Instance.RefreshUnity(false);
			EldaTor.MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(10009u));
			yield break;
		}
		if (this.eventType == GameEventType.PVP)
		{
			this.TellServerPVPResult();
		}
		else if (this.eventType == GameEventType.BOSS)
		{
			this.TellServerBossResult();
		}
		else
		{
			if (this.finalBattleResult == BattleResult.Win)
			{
				TellServerExploreResult(resource.AreaIndex);
			}
		}
	}

	/// <summary>
	/// Arena counts how many of the sun, star and moon results equal the code being examined; if
	/// that count plus this match reaches 2, isWaitingData is set. Arena sends 2 for a win and 1
	/// otherwise, while plain PVP sends 2, 1 or 0 and queues the selected pid after a win.
	/// </summary>
	void TellServerPVPResult()
	{
		if (gDefines.GameExploreMode == InGameExploreMode.Arena)
		{
			if (this.finalBattleResult == BattleResult.Win)
			{
				int otherFailedCount = 0;
				if (PlayerData.instance.arenaMgr.sunResult == 2)
				{
					otherFailedCount++;
				}
				if (PlayerData.instance.arenaMgr.starResult == 2)
				{
					otherFailedCount++;
				}
				if (PlayerData.instance.arenaMgr.moonResult == 2)
				{
					otherFailedCount++;
				}
				if (otherFailedCount + 1 >= 2)
				{
					PlayerData.instance.arenaMgr.isWaitingData = true;
				}

				NetRequest.instance.requestCompleteArena(2, PlayerData.instance.arenaMgr.ingameDeckIndex - 2);
			}
			else
			{
				int otherWinCount = 0;
				if (PlayerData.instance.arenaMgr.sunResult == 1)
				{
					otherWinCount++;
				}
				if (PlayerData.instance.arenaMgr.starResult == 1)
				{
					otherWinCount++;
				}
				if (PlayerData.instance.arenaMgr.moonResult == 1)
				{
					otherWinCount++;
				}
				if (otherWinCount + 1 >= 2)
				{
					PlayerData.instance.arenaMgr.isWaitingData = true;
				}
				NetRequest.instance.requestCompleteArena(1, PlayerData.instance.arenaMgr.ingameDeckIndex - 2);
			}
		}
		else if (gDefines.GameExploreMode == InGameExploreMode.War)
		{
			NetRequest.instance.requestCompleteWar(this.finalBattleResult);
		}
		else if (this.finalBattleResult == BattleResult.Win)
		{
			NetRequest.instance.requestCompletePVP(2);
			PlayerData.instance.pvpMgr.addIntoPvpQueue(PlayerData.instance.pvpMgr.selectedPid);
		}
		else if (this.finalBattleResult == BattleResult.Lose)
		{
			NetRequest.instance.requestCompletePVP(1);
		}
		else if (this.finalBattleResult == BattleResult.Deuce)
		{
			NetRequest.instance.requestCompletePVP(0);
		}
	}
	/// <summary>
	/// Damage is the boss's original HP minus its current HP, truncated: 1000 - 250.5 gives 749.
	/// Win, Lose and other results send 1, -1 and 0 and take win, lose or timeout money; nothing is
	/// sent without the boss clip or character.
	/// </summary>
	void TellServerBossResult()
	{
		CreateBossClip bossClip = null;
		for (int i = 0; i < clipsList.Count; i++)
		{
			if (clipsList[i] is CreateBossClip)
			{
				bossClip = clipsList[i] as CreateBossClip;
				break;
			}
		}
		if (bossClip != null)
		{
			if (bossClip.BossCha != null)
			{
				Boss bossData = PlayerData.instance.bossMgr.getCurBossData();
				float damage = bossClip.OriHP - bossClip.BossCha.CurAttri.Hp;
				int gainCash = 0;
				if (finalBattleResult == BattleResult.Win)
				{
					NetRequest.instance.requestRecordBoss(bossData.bossUID, (int)damage, 1, (int)PlayerData.instance.bossMgr.selectedFightType);
					gainCash = bossClip.BossData.winMoney;
				}
				else if (this.finalBattleResult == BattleResult.Lose)
				{
					NetRequest.instance.requestRecordBoss(bossData.bossUID, (int)damage, -1, (int)PlayerData.instance.bossMgr.selectedFightType);
					gainCash = bossClip.BossData.loseMoney;
				}
				else
				{
					NetRequest.instance.requestRecordBoss(bossData.bossUID, (int)damage, 0, (int)PlayerData.instance.bossMgr.selectedFightType);
					gainCash = bossClip.BossData.timeOutMoney;
				}
				UIFacade.InGameUI.SetBossResultPara(this.finalBattleResult, gainCash);
			}
		}
		else
		{
			Debug.LogWarning("bossClip = null");
		}
	}
	/// <summary>
	/// Only the last map area reports. A current sub-zone takes priority over a dungeon; stars are
	/// 3 minus total PC deaths with a floor of 1, so 0 deaths give 3 and 5 deaths give 1.
	/// </summary>
	public static void TellServerExploreResult(int areaIndex)
	{
		if (areaIndex != MapData.Areas.Length - 1)
			return;

		if (PlayerData.instance.subZoneMgr.currSubZone != 0)
		{
			int starCount = 3 - PCControl.DeadTotalTimes;
			if (starCount <= 0)
			{
				starCount = 1;
			}
			UIFacade.InGameUI.SetStarNum(starCount);
			NetRequest.instance.requestCompleteSubZone(PlayerData.instance.subZoneMgr.currSubZone, starCount);
		}
		else if (PlayerData.instance.dungeonMgr.currDungeon != 0)
		{
			NetRequest.instance.requestCompleteDungeon(PlayerData.instance.dungeonMgr.currDungeon);
		}
	}
	/// <summary>
	/// Does nothing after release; otherwise normal time scale is restored, enemies are killed,
	/// spawning stops and the event ends.
	/// </summary>
	public void SetEventEndedByGM()
	{
		if (resource != null)
		{
			Time.timeScale = gDefines.GameTimeScale;
			resource.KillAllEnemy();
			resource.StopCreateEnemy();
			SetClipEnded();
		}

	}

	/// <summary>
	/// Resetting the flag lets the resumed battle report a new result through TellServerEventEnd.
	/// </summary>
	public void ContinueBattle()
	{
		this.battleTimeLeft = this.battleTimeLimit + 1;
		bHaveToldServerEventEnd = false;
		StartCoroutine(CoContinueBattle());
	}
	/// <summary>
	/// Freezes control and puts everyone in story mode, plays magic 21 on a temporary object,
	/// revives dead PCs and resets each PC's skills, kills and HP, resets battle time and rule
	/// clips, re-enables Update, then returns control; the helper object is destroyed once the
	/// magic stops.
	/// </summary>
	IEnumerator CoContinueBattle()
	{
		StateControl.Instance.finger.SetPCsControllable(false);
		SceneChaMgr.SetAllPCAIEnable(false);
		SceneChaMgr.SetAllPCStoryMode(true);
		this.resource.SetAllNPCStoryMode(true);
		this.resource.SetAllMonsterStroyMode(true);

		GameObject magicPlayerChaObj = new GameObject("SceneMagicPlayer");
		ItemControl magicPlayerCha = magicPlayerChaObj.AddComponent<ItemControl>();
		magicPlayerCha.MyTrans.position = this.transform.position;
		yield return 0;

		magicPlayerCha.MyMagicPlayer.PlayMagic(21);
		yield return new WaitForSeconds(0.5f);
		SceneChaMgr.ReliveAllDeathPC(false);
		yield return new WaitForSeconds(0.5f);
		PCControl curPC = null;
		for (int i = 0; i < SceneChaMgr.PcNum; i++)
		{
			curPC = SceneChaMgr.GetPC(i);
			curPC.changeToRanger();
			curPC.ResetReloadSkillTimer(0f);
			if (curPC.PassiveSkillMgr != null)
			{
				curPC.PassiveSkillMgr.ResetRelive();
				curPC.PassiveSkillMgr.ResetSkillTrigger();
			}
			curPC.KilledEnemyNum = 0;
			curPC.FillHP();
			curPC.HideHP = false;
		}

		yield return new WaitForSeconds(0.5f);
		BattleClip.BattleTimeSpan = 0;

		for (int i = 0; i < battleRuleList.Count; ++i)
		{
			battleRuleList[i].Reset();
		}
		enabled = true;

		UIFacade.InGameUI.BringInBattleUI();
		UIFacade.InGameUI.UpdateHeadIconPos();
		yield return new WaitForSeconds(0.5f);
		SceneChaMgr.SetAllPCAIEnable(true);
		SceneChaMgr.SetAllPCStoryMode(false);
		this.resource.SetAllNPCStoryMode(false);
		this.resource.SetAllMonsterStroyMode(false);
		StateControl.Instance.finger.SetPCsControllable(true);

		while (magicPlayerCha.MyMagicPlayer.IsMagicPlaying())
		{
			yield return 0;
		}
		Destroy(magicPlayerCha.MyGameObj);
		GameAudioMgr.Instance.PauseMusic(false);
	}
}
