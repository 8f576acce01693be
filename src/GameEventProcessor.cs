/*
 * Drives the event for one map area, from choosing it through to the result screens. SetEventInfo
 * picks an event ID and name for the area, either from the current explore mode's manager or, in
 * client-testing mode, by a weighted draw from randEventList. RegisterEventResource then
 * instantiates that event's prefab under eventRoot, keeps its GameEventClipMgr in _clipMgr and
 * subscribes one end handler chosen by the event type. PrepareEventResource and GameEventStart run
 * next. When the clip manager raises endEvent, the handler queues a chain of in-game UI modes and
 * shows the first one after a short delay. disposeResource stops those coroutines and destroys the
 * clip manager.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;

// 游戏剧情的逻辑处理入口 一个地区里一个事件（战斗 剧情 故事）就对应一个processor
// processor上只挂载游戏里对相应事件的总体描述脚本，不会被销毁 用于资源的加载和释放
// 当“Camp()”过程中用户进入相应区域 相应processor被触发，事件真正开始，根据具体的脚本描述开始进入cameraAni
// 具体事件的脚本由挂在processor的GameEventClipMgr实现 动态生成 事件结束时被销毁
public class GameEventProcessor : MonoBehaviour
{
	[HideInInspector]
	public Transform eventRoot; 		// 配置关卡名称的*.unity.bytes文件中根节点<eventprocRoot>的Transform
	[HideInInspector]
	public int eventFileIndex; 		// 本事件处理 所对应的事件数据文件编号

	/// <summary>
	/// Indexes the per-area randomEvents lists, and is compared with MapData.Areas.Length - 1 to
	/// tell whether the final area has been reached.
	/// </summary>
	private int areaIndex;
	/// <summary>
	/// Set by RegisterEventResource and cleared by disposeResource; it stays null for a "None"
	/// event or when the prefab or its component is missing, so every caller checks it.
	/// </summary>
	private GameEventClipMgr _clipMgr;
	/// <summary>
	/// The full numeric ID handed to the clip manager; it can differ from eventName, which
	/// SetEventNameByParaID may shorten.
	/// </summary>
	private int eventParaID;

	/// <summary>
	/// Sentinel meaning no event: the register and prepare steps skip, and GameEventStart goes
	/// straight to the normal end path.
	/// </summary>
	public const string noneEventName = "None";
	public string eventName = noneEventName;                // 本字段在随机事件时使用
	public string secendEventName = noneEventName; // 本字段在随机事件时使用

	[HideInInspector]
	public List<RandEvent> randEventList = new List<RandEvent>(); // random事件的相关数据 由EventMgr使用

	[HideInInspector]
	public List<int> hiddenEventList = new List<int>();				// 隐藏事件的相关数据 由EventMgr使用

	public int AreaIndex {
		get {
			return areaIndex;
		}
		set {
			areaIndex = value;
		}
	}

	public GameEventClipMgr ClipMgr
	{
		get { return _clipMgr; }
	}

	///////////////////////////////////////////////////////////////////////////
	// 每次战斗 脚本里的内存只在部队切换区域（进入新区域）寻路经过时的Camp()中释放
	public void disposeResource()
	{
		//首先必须保证StopAllCoroutines()执行之前 GameEventClipMgr或者之前已经被销毁
		StopAllCoroutines();

		// releaseResource runs before the GameObject is destroyed; clearing the field makes later
		// Prepare, Start and ContinueBattle calls see no manager.
		if (_clipMgr != null)
		{
			_clipMgr.releaseResource();
			Destroy(_clipMgr.gameObject);
			_clipMgr = null;
		}
	}

	///////////////////////////////////////////////////////////////////////////

	// 主线战斗：在Camp()中processor被触发前调用确定挂接在本processor上的delegate内容
	public void SetEventInfo(int areaIndex)
	{
		// Stored first because Initialize and the end handlers read areaIndex later.
		this.areaIndex = areaIndex;
        if (!Main.Instance.IsClientTesting)
        {
            // PVP, Arena and War use the manager's current event ID as-is, with no per-area lookup
            // and no shortening of the name.
            if (gDefines.GameExploreMode == InGameExploreMode.PVP)
            {
                eventParaID = PlayerData.instance.pvpMgr.currEventID;
                eventName = eventParaID.ToString();
            }
            else if(gDefines.GameExploreMode == InGameExploreMode.Arena)
            {
                eventParaID = PlayerData.instance.arenaMgr.currEventID;
                eventName = eventParaID.ToString();
            }
            else if(gDefines.GameExploreMode == InGameExploreMode.War)
            {
                eventParaID = PlayerData.instance.warMgr.currEventID;
                eventName = eventParaID.ToString();
            }
            else if (gDefines.GameExploreMode == InGameExploreMode.Dungeon && PlayerData.instance.dungeonMgr.randomEvents != null && PlayerData.instance.dungeonMgr.randomEvents.Count > 0)
            {
                if (areaIndex < PlayerData.instance.dungeonMgr.randomEvents.Count)
                {
                    if (PlayerData.instance.dungeonMgr.randomEvents[areaIndex] == 0)
                    {
                        eventName = noneEventName;
                    }
                    else
                    {
                        eventParaID = PlayerData.instance.dungeonMgr.randomEvents[areaIndex];
                        SetEventNameByParaID(ref eventName, eventParaID);
                    }
                }
                else
                {
                    eventName = noneEventName;
                    Debug.LogWarning("event is empty in area " + areaIndex);
                }
            }
            else if (PlayerData.instance.subZoneMgr.randomEvents != null && PlayerData.instance.subZoneMgr.randomEvents.Count > 0)
            {
                if (areaIndex < PlayerData.instance.subZoneMgr.randomEvents.Count)
                {
                    if (PlayerData.instance.subZoneMgr.randomEvents[areaIndex] == 0)
                    {
                        eventName = noneEventName;
                    }
                    else
                    {
                        eventParaID = PlayerData.instance.subZoneMgr.randomEvents[areaIndex];
                        SetEventNameByParaID(ref eventName, eventParaID);
                    }
                }
                else
                {
                    eventName = noneEventName;
                    Debug.LogWarning("event is empty in area " + areaIndex);
                }
            }
            else if (eventName != noneEventName)
            {
                int.TryParse(eventName, out eventParaID);
                SetEventNameByParaID(ref eventName, eventParaID);
            }
        }
        else
        {
            // examine mode for designer
            if (eventName == noneEventName && randEventList.Count > 0)
            {
                float sumPercent = 0;
                int i;
                for (i = 0; i < randEventList.Count; i++)
                {
                    sumPercent += randEventList[i].percent;
                }
                float randValue = UnityEngine.Random.Range(0.0f, sumPercent);
                float currPercent = 0.0f;
                int currIndex = 0;
                for (i = 0; i < randEventList.Count; i++)
                {
                    currPercent += randEventList[i].percent;
                    if (currPercent >= randValue)
                    {
                        currIndex = i;
                        break;
                    }
                }
                eventName = randEventList[currIndex].eventID.ToString();
            }
            if (eventName != noneEventName)
            {
                int.TryParse(eventName, out eventParaID);
                SetEventNameByParaID(ref eventName, eventParaID);
            }
        }
	}

    /// <summary>
    /// Keeps the last five digits when they fall in 80000–89999, otherwise the whole ID. For
    /// example, 1280012 % 100000 = 80012 gives "80012", while 1230012 gives 30012, so the name is
    /// "1230012". A negative ID never lands in the range. eventParaID itself is not changed.
    /// </summary>
    private void SetEventNameByParaID(ref string eventName, int paraID)
    {
        int hiddenExt = paraID % 100000;
        if (hiddenExt >= 80000 && hiddenExt < 90000)
        {
            eventName = hiddenExt.ToString();
        }
        else
        {
            eventName = paraID.ToString();
        }
    }

	// 主线战斗：在Camp()中processor被触发前调用 加载地形
	public void RegisterEventResource()
	{
		// Requires SetEventInfo to have run; with the sentinel no prefab is loaded and _clipMgr
		// keeps its previous value.
		if (eventName == noneEventName)
		{
			return;
		}

		_clipMgr = GetEventMgrFromPrefab(eventName);

		if (_clipMgr != null)
		{
			// Initialize runs only when the manager has no Resource yet; a manager whose Resource
			// is already set is used as it is.
			if (_clipMgr.Resource == null)
			{
				_clipMgr.Initialize(areaIndex);
			}
		}
		else
		{
			Debug.LogWarning("_clipMgr == null in RegisterEventResource() " + eventName);
		}
	}

	// 主线战斗：当用户正式进入战斗时在Camp()中processor处调用
	public void GameEventStart()
	{
		// With no event, the explore result is reported to the server, except while
		// GameTestSetting exists, and the normal end path queues the next UI directly.
		if (eventName == noneEventName)
		{
            //空事件 区分战斗与UI调试
			if ( GameTestSetting.Instance == null )
			{
				//正常战斗 作相应处理
				GameEventClipMgr.TellServerExploreResult(areaIndex);
			}
			OnNormalEventEnd();
			return;
		}

		if (_clipMgr == null)
		{
			// Unlike the "None" case, a missing manager is reported to the server even when
			// GameTestSetting exists.
			Debug.LogWarning("_clipMgr == null in GameEventStart() " + eventName);
			GameEventClipMgr.TellServerExploreResult(areaIndex);
			OnNormalEventEnd();
			return;
		}

		// The rest of the flow resumes only through the endEvent handler subscribed in
		// GetEventMgrFromPrefab.
		_clipMgr.startClip();
	}

	/// <summary>
	/// Depends on RegisterEventResource having created _clipMgr first; otherwise it only logs a
	/// warning.
	/// </summary>
	public void PrepareEventResource()
	{
		if (eventName == noneEventName)
		{
			return;
		}

		if (_clipMgr != null)
		{
			_clipMgr.PrepareResource();
		}
		else
		{
			Debug.LogWarning("_clipMgr == null in PrepareEventResource() " + eventName);
		}
	}

	// 根据事件类型创建对应的事件处理程序
	private GameEventClipMgr GetEventMgrFromPrefab(string eventName)
	{
		if (eventName == noneEventName)
		{
			return null;
		}

		//动态加载目标区域的事件模型
		UnityEngine.Object eventPrefab = EventLoader.Instance.GetEventClipPrefab(eventName);

		if (eventPrefab == null)
		{
			Debug.LogWarning("eventPrefab == null " + eventName);
			return null;
		}

		GameObject eventChildRoot = GameObject.Instantiate(eventPrefab) as GameObject;
		Transform eventTrans = eventChildRoot.transform;

		// Parenting under eventRoot with a zeroed local position and rotation places the event's
		// contents relative to that root.
		eventTrans.parent = eventRoot; // eventprocRoot.eventModelRoot
		eventTrans.localPosition = Vector3.zero;
		eventTrans.localRotation = Quaternion.identity;

		GameEventClipMgr mgr = eventChildRoot.GetComponent<GameEventClipMgr>();
		if (mgr != null)
		{
			// Both fields get the full ID, not the shortened name. The end handler is chosen by
			// eventType: PVP and BOSS have their own, and every other type uses the normal one.
			mgr.eventID = eventParaID;
			mgr.EventParaID = eventParaID;
			if (mgr.eventType == GameEventType.PVP )
			{
				mgr.endEvent += OnPVPEventEnd;
			}
			else if (mgr.eventType == GameEventType.BOSS)
			{
				mgr.endEvent += OnBossEventEnd;
			}
			else
			{
				mgr.endEvent += OnNormalEventEnd;
			}
		}
		else
		{
			Debug.LogWarning("mgr == null in GetEventMgrFromPrefab()");
		}

		return mgr;
	}

	// 当事件结束时的调用的回调函数
	private void OnNormalEventEnd()
    {
        UIFacade.InGameUI.HideAllUI();
        UIFacade.Instance.ClearNextUIMode();
		// fail to the next event or result
		if (_clipMgr != null && _clipMgr.FinalBattleResult != BattleResult.Win)
		{
			UIFacade.Instance.AddNextUIMode(ProcInGame.InGameUIMode.GameOver);
			if (_clipMgr.FinalBattleResult == BattleResult.Deuce)
			{
				Debug.LogWarning("BattleResult.Deuce in OnNormalEventEnd()");
			}
			StartCoroutine(DelayShowResultUI(0.25f));
			return; // the rest code with penalty wheel no need to run
		}

		// normal battle or story episode
		bool hasBattleResult = false;
        // DEFAULT events carrying a NormalPara queue the battle result screen. Before a non-final
        // area, the hit and hurt tallies of PC slots 0–3 are zeroed.
        if (_clipMgr != null && _clipMgr.eventType == GameEventType.DEFAULT && _clipMgr.EventPara != null)
		{
			//战斗
			NormalPara result = _clipMgr.EventPara as NormalPara;
			if (result != null)
			{
                UIFacade.InGameUI.SetBattleResultPara(result);
                UIFacade.Instance.AddNextUIMode(ProcInGame.InGameUIMode.BattleResult);
			}

			if (areaIndex != (MapData.Areas.Length - 1))
			{
                //血量默认最大
                PCControl pc_control = null;
                for (int i = 0; i < 4; i++)
                {
                    pc_control = GameFacade.Instance.GetPC(i);
                    if (pc_control != null)
                    {
                        pc_control.HitValue = 0;
                        pc_control.HurtValue = 0;
                    }
                }
			}
            hasBattleResult = true;
		}

        // In the final area, characters go idle, the explore result comes from GetEventPara(-1),
        // the damage screen gets null data, a friend invite may be queued, and the listed tutorial
        // sections route to home instead of the zone.
        if(areaIndex == MapData.Areas.Length-1)
		{
            PCControl player;
            for (int i = 0; i < SceneChaMgr.PcNum; i++)
            {
                player = SceneChaMgr.GetPC(i);
                player.Performer.PerformIdle();
            }

			EventParaBase epb = EventParaMgr.Instance.GetEventPara(-1);
			UIFacade.InGameUI.SetExploreResultPara(epb as NormalPara);
			UIFacade.Instance.AddNextUIMode(ProcInGame.InGameUIMode.Result);
            UIFacade.InGameUI.UpdateDamageInfo(null);
            UIFacade.InGameUI.EnableAutoSkipDamageInfo(false);
            UIFacade.Instance.AddNextUIMode(ProcInGame.InGameUIMode.DamageInfo);

            if (UITutorialMgr.CurTutorialSection > TutorialSection.UpgradeHero
                && !FriendChaHandler.Instance.CheckFirendInvited())
            {
                UIFacade.InGameUI.SetInviteFirendPara(FriendChaHandler.Instance.NickName, FriendChaHandler.Instance.IconName);
                // InviteFirendEvent advances the queue itself once the player answers, so the
                // modes after FriendInvite wait for that answer.
                GameFacade.Instance.inviteFriendEvent += InviteFirendEvent;
                UIFacade.Instance.AddNextUIMode(ProcInGame.InGameUIMode.FriendInvite);
            }

            if (UITutorialMgr.CurTutorialSection == TutorialSection.FirstExplore
                ||UITutorialMgr.CurTutorialSection == TutorialSection.FirstChapter
                || (UITutorialMgr.CurTutorialSection == TutorialSection.AddLJ && PlayerData.instance.subZoneMgr.availableSubZone == 2)
                || (UITutorialMgr.CurTutorialSection == TutorialSection.AddALC && PlayerData.instance.subZoneMgr.availableSubZone == 5)
                ||UITutorialMgr.CurTutorialSection == TutorialSection.LetterTeach
                ||UITutorialMgr.CurTutorialSection == TutorialSection.PigTeach)
            {
                if (UITutorialMgr.CurTutorialSection == TutorialSection.FirstExplore)
                {
                     NetRequest.instance.requestCommand(17, 0, true);//引导免费扭蛋
                }
                UIFacade.Instance.AddNextUIMode(ProcInGame.InGameUIMode.BackToProcHome);
            }
            else
            {
                UIFacade.Instance.AddNextUIMode(ProcInGame.InGameUIMode.BackToProcZone);
            }
            hasBattleResult = true;
		}
        else
        {
            // Before a non-final area, the queue goes back to exploring and the stage music
            // restarts.
            UIFacade.Instance.AddNextUIMode(ProcInGame.InGameUIMode.Explore);
            GameAudioMgr.Instance.PlayStageDefaultMusic();
		}

		// Delay before showing: 0 s with no manager, 0.25 s for an event without a battle result,
		// 0.5 s with one.
		if (_clipMgr == null)
		{
			StartCoroutine(DelayShowResultUI(0.0f));
		}
		else
		{
			if (!hasBattleResult )
			{
				StartCoroutine(DelayShowResultUI(0.25f));
			}
			else
			{
				StartCoroutine(DelayShowResultUI(0.5f));
			}
		}
	}

	/// <summary>
	/// Runs on this component, so StopAllCoroutines in disposeResource cancels a pending show.
	/// After showing, if GetNextUIMode reports Explore, it waits 0.8 s and frees explore memory.
	/// </summary>
	private IEnumerator DelayShowResultUI(float delayTime)
	{
		if (delayTime > 0.0f)
		{
			yield return new WaitForSeconds(delayTime);
		}
        
		UIFacade.Instance.ShowNextUIMode();

		if (UIFacade.Instance.GetNextUIMode() == ProcInGame.InGameUIMode.Explore)
		{
			yield return new WaitForSeconds(0.8f);
			Mars.UjUtils.MemFree(Mars.UjUtils.eMemFree.Explore);
		}
	}

	/// <summary>
	/// Uses the first CreatePVPClip in clipsList. If there is none, it logs an error and returns
	/// with nothing queued and no UI shown.
	/// </summary>
	private void OnPVPEventEnd()
	{
        UIFacade.InGameUI.HideAllUI();
        UIFacade.Instance.ClearNextUIMode();
        if (_clipMgr != null)
		{
			// find CreatePVPClip
			CreatePVPClip pvpClip = null;
			int i;
			for (i = 0; i < _clipMgr.clipsList.Count; i++)
			{
				if (_clipMgr.clipsList[i] is CreatePVPClip)
				{
					pvpClip = _clipMgr.clipsList[i] as CreatePVPClip;
					break;
				}
			}
			if (pvpClip == null)
			{
				Debug.LogError("pvpClip == null");
				return;
			}

            UIFacade.InGameUI.SetPVPResultPara(_clipMgr.FinalBattleResult, pvpClip.PVPPoint, pvpClip.Level, _clipMgr.EventPara as NormalPara);
            UIFacade.Instance.AddNextUIMode(ProcInGame.InGameUIMode.PVPResult);
            // One damage entry is built per PVP character, taken from that character's hit and
            // hurt values.
            DamageInfo[] damage = new DamageInfo[pvpClip.PVPCha.Length];
            for( int j =0;j<damage.Length;j++)
            {
                damage[j].hitDamage = pvpClip.PVPCha[j].HitValue;
                damage[j].hurtDamage = pvpClip.PVPCha[j].HurtValue;
            }
            UIFacade.InGameUI.EnableAutoSkipDamageInfo(false);
            UIFacade.InGameUI.UpdateDamageInfo(damage);
            UIFacade.Instance.AddNextUIMode(ProcInGame.InGameUIMode.DamageInfo);
		}

        // The return screen depends on the explore mode: Arena, War, or the PVP screen otherwise.
        if (gDefines.GameExploreMode == InGameExploreMode.Arena)
        {
            UIFacade.Instance.AddNextUIMode(ProcInGame.InGameUIMode.BackToProcArena);
        }
        else if (gDefines.GameExploreMode == InGameExploreMode.War)
        {
            UIFacade.Instance.AddNextUIMode(ProcInGame.InGameUIMode.BackToWar);
        }
        else
        {
            UIFacade.Instance.AddNextUIMode(ProcInGame.InGameUIMode.BackToProcPVP);
        }
        StartCoroutine(DelayShowResultUI(0f));
	}

	/// <summary>
	/// BossResult is queued first in every case. A missing CreateBossClip drops only the damage
	/// screen; the return to the boss screen is still queued and shown.
	/// </summary>
	private void OnBossEventEnd()
	{
        UIFacade.InGameUI.HideAllUI();
		UIFacade.Instance.ClearNextUIMode();
		UIFacade.Instance.AddNextUIMode(ProcInGame.InGameUIMode.BossResult);
		if (_clipMgr != null)
		{
			CreateBossClip bossClip = null;
			int i;

			for (i = 0; i < _clipMgr.clipsList.Count; i++)
			{
				if (_clipMgr.clipsList[i] is CreateBossClip)
				{
					bossClip = _clipMgr.clipsList[i] as CreateBossClip;
					break;
				}
			}
			if (bossClip != null)
			{
			DamageInfo[] damage = new DamageInfo[1];
			damage[0].hitDamage = bossClip.BossCha.HitValue;
			damage[0].hurtDamage = bossClip.BossCha.HurtValue;
            UIFacade.InGameUI.EnableAutoSkipDamageInfo(false);
            UIFacade.InGameUI.UpdateDamageInfo(damage);
            UIFacade.Instance.AddNextUIMode(ProcInGame.InGameUIMode.DamageInfo);
			}
			else
			{
				Debug.LogError("bossClip == null");
			}
		}
		UIFacade.Instance.AddNextUIMode(ProcInGame.InGameUIMode.BackToProcBoss);
		StartCoroutine(DelayShowResultUI(0f));
	}

    /// <summary>
    /// Forwards to the clip manager; does nothing while no manager exists.
    /// </summary>
    public void ContinueBattle()
    {
        if (_clipMgr != null)
        {
            _clipMgr.ContinueBattle();
        }
    }

    /// <summary>
    /// Subscribed to GameFacade.inviteFriendEvent on the final-area path. The invite request is
    /// sent only when accepted outside client testing, but the UI queue advances either way.
    /// </summary>
    private void InviteFirendEvent(bool enableInvite)
    {
        if (enableInvite && !Main.Instance.IsClientTesting && FriendChaHandler.Instance!=null)
        {
            NetRequest.instance.requestInviteFriend(FriendChaHandler.Instance.PID);
        }
        UIFacade.Instance.ShowNextUIMode();
    }
}

[Serializable]
public class RandEvent
{
	public int eventID;
	/// <summary>
	/// Weights are compared against a running sum within [0, total], so they need not add up to
	/// 1.0.
	/// </summary>
	public float percent; // 1.0=100%
}
