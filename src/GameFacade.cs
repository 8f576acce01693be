/*
 * Gives UI code one entry point for querying and commanding the party. Most methods take one of
 * two kinds of number. A pcIndex is a position in SceneChaMgr's live PC list, checked only against
 * PcNum. A teamIndex is matched against each PC's TeamMemberIndex. Selection changes are mirrored
 * into StateControl's finger so touch input and UI agree. Three public delegates let listeners
 * hear about dialog, purchase and invite actions, and the Release methods drop every listener.
 */
using UnityEngine;

public class GameFacade : MonoBehaviour {

    //singleton
	private static GameFacade _instance;
	/// <summary>
	/// Assigned in Awake and cleared in OnDestroy, so it is null before the first Awake and after
	/// destruction.
	/// </summary>
	public static GameFacade Instance {
		get {
			return _instance;
		}
	}

    public delegate void NextDialogDelegate();
    public NextDialogDelegate nextDialogEvent;
    public delegate void BuyItemDelegate(bool enableBuy);
    public BuyItemDelegate buyItemEvent; 
    public delegate void InviteFriendDelegate(bool enableInvite);
    public InviteFriendDelegate inviteFriendEvent;

    /// <summary>
    /// Drops every delegate subscriber before clearing the singleton.
    /// </summary>
    void OnDestroy()
    {
        ReleaseNextDialogEvent();
        ReleaseBuyItemEvent();
        ReleaseInviteFriendEvent();

        _instance = null;
    }

	// Use this for initialization
	void Awake () {
        _instance = this;
	}

    public void DisposeAllResource()
    {
        if (StateControl.Instance != null)
        {
            StateControl.Instance.DisposeAllResource();
        }
    }
	
    public void moveToNextArea()
    {
        StateControl.Instance.PrepareGoNextArea();
    }

    public int GetTotalAreaNum()
    {
        return MapData.Areas.Length;
    }

    public int GetPCNum()
    {
        return SceneChaMgr.PcNum;
    }

    //use team index 取得尋用人物對應 pc control，index與teamIndex可能不同
    public PCControl GetPC(int teamIndex)
    {
        // Live PCs are searched before dead ones, and the first match is returned.
        PCControl pc = null;

        for (int i = 0; i < SceneChaMgr.PcNum; ++i)
        {
            pc = SceneChaMgr.GetPC(i);
            if (pc.TeamMemberIndex == teamIndex)
            {
                return pc;
            }
        }

        for (int i = 0; i < SceneChaMgr.DeathPcNum; ++i)
        {
            pc = SceneChaMgr.GetDeathPC(i);
            if (pc.TeamMemberIndex == teamIndex)
            {
                return pc;
            }
        }

        // No member has that team index.
        return null;
    }

    public float GetHpBarValue(int pcIndex)
    {
        // An index at or past PcNum logs a warning and yields 0.
        if (pcIndex < SceneChaMgr.PcNum)
        {
            return SceneChaMgr.GetPC(pcIndex).MyHPBar.HPBarValue;
        }
        else
        {
            Debug.LogWarning("pcIndex >= SceneChaMgr.PcNum");
        }
        return 0;
    }

    public void SetPCAttackTarget(int pcIndex, int targetIndex)
    {
        CharaControl target = null;
        // When targetIndex is out of range, the attack is still issued with a null target.
        if (targetIndex < SceneChaMgr.PcNum)
        {
            target = SceneChaMgr.GetPC(targetIndex);
        }
        else
        {
            Debug.LogWarning("targetIndex >= SceneChaMgr.PcNum");
        }

        if (pcIndex < SceneChaMgr.PcNum)
        {
            SceneChaMgr.GetPC(pcIndex).ActionAttack(target);
        }
        else
        {
            Debug.LogWarning("pcIndex >= SceneChaMgr.PcNum");
        }
    }

    public void SetPCSelectedByTeamIndex(int teamIndex)
    {
		// Every live PC with a matching team index is selected; the last match becomes the
		// finger's selection. With no match, the finger selection stays null.
		StateControl.Instance.finger.SelectingCha = null;
		
        PCControl pc = null;
        for (int i = 0; i < SceneChaMgr.PcNum; ++i)
        {
            pc = SceneChaMgr.GetPC(i);

            if (pc.TeamMemberIndex == teamIndex)
            {
                pc.SetSelected(true);
                StateControl.Instance.finger.SelectingCha = pc;
            }
            else
            {
                pc.SetSelected(false);
            }
        }
    }

    public bool SetPCSelected(int index)
    {
        // An index at or past PcNum returns false and changes no selection.
        if (index >= SceneChaMgr.PcNum)
            return false;

		StateControl.Instance.finger.SelectingCha = null;

        for (int i = 0; i < SceneChaMgr.PcNum; ++i)
        {
            if (i != index)
            {
                SceneChaMgr.GetPC(i).SetSelected(false);
            }
            else
            {
                SceneChaMgr.GetPC(i).SetSelected(true);
                StateControl.Instance.finger.SelectingCha = SceneChaMgr.GetPC(index);
            }
        }
        return true;
    }

    public bool GetPCSelectedState(int pcIndex)
    {
        return pcIndex < SceneChaMgr.PcNum ? SceneChaMgr.GetPC(pcIndex).IsSelected : false;
    }

    public bool IsPCChangedToRanger(int pcIndex)
    {
        return pcIndex < SceneChaMgr.PcNum ? SceneChaMgr.GetPC(pcIndex).IsRanger : false;
    }

    public JobType GetPCJob(int pcIndex)
    {
        if (pcIndex < SceneChaMgr.PcNum)
        {
            return SceneChaMgr.GetPC(pcIndex).Job;
        }
        else
        {
            Debug.LogWarning("pcIndex > SceneChaMgr.PcNum");
            // JobType.Max is returned as the marker for an index with no PC.
            return JobType.Max;
        }
    }

    public void LetPCActionSkill(int teamIndex, int skillIndex)
    {
        bool found = false;
        PCControl pc = null;
        // Only the first PC with the matching team index casts the skill.
        for (int i = 0; i < SceneChaMgr.PcNum; ++i)
        {
            pc = SceneChaMgr.GetPC(i);
            if (pc.TeamMemberIndex == teamIndex)
            {
                pc.ActionSkill(skillIndex);
                found = true;
                break;
            }
        }

        if (!found)
        {
            Debug.LogWarning("not found PC by teamIndex in LetPCActionSkill() " + teamIndex);
        }
    }

    public string[] GetPCSkillNamesByTeamIndex(int teamIndex)
    {
        PCControl pc = null;
        for (int i = 0; i < SceneChaMgr.PcNum; ++i)
        {
            pc = SceneChaMgr.GetPC(i);
            if (pc.TeamMemberIndex == teamIndex)
            {
                // Returns the PC's own SkillIconNames; null with a warning when no live PC
                // matches.
                return pc.SkillIconNames;
            }
        }

        Debug.LogWarning("not found PC by teamIndex in GetPCSkillNamesByTeamIndex() " + teamIndex);
        return null;
    }

    public string getPCHeadIconName(int teamIndex)
    {
        string headName = string.Empty;
        // The bound counts live and dead PCs. With 3 live and 1 dead, team indexes 0 to 3 pass and
        // GetPC searches both lists.
        if (teamIndex < SceneChaMgr.PcNum + SceneChaMgr.DeathPcNum)
        {
            PCControl pc = GetPC(teamIndex);
            if (pc != null && pc.RangerSys != null)
            {
                // The ranger setting wins when present; otherwise the normal setting's head icon
                // is used. An empty string is returned when no PC or RangerSys is found.
                if (pc.RangerSys.RangerSetting != null)
                {
                    headName = pc.RangerSys.RangerSetting.HeadIconName;
                }
                else
                {
                    headName = pc.RangerSys.NormalSetting.HeadIconName;
                }
            }
        }

        return headName;
    }

    public ChaAtrribute getPCAtrribute(int teamIndex)
    {
        if (teamIndex < SceneChaMgr.PcNum + SceneChaMgr.DeathPcNum)
        {
            PCControl pc = GetPC(teamIndex);
            if (pc != null && pc.RangerSys != null)
            {
                // Same preference as the head icon; null when neither setting exists or no PC
                // matches.
                if (pc.RangerSys.RangerSetting != null)
                {
                    return pc.RangerSys.RangerSetting.StaticAttri;
                }
                else if (pc.RangerSys.NormalSetting != null)
                {
                    return pc.RangerSys.NormalSetting.StaticAttri;
                }
            }
        }

        return null;
    }

    public void SetPCTempStopAI(int index)
    {
        if (index < SceneChaMgr.PcNum)
        {
            PCControl pc = SceneChaMgr.GetPC(index);
            if (pc != null)
            {
                pc.AI.TempStopUpdateAI = true;
            }
        }
    }

    public int GetPCTeamIndex(int pcIndex)
    {
        if (pcIndex < SceneChaMgr.PcNum)
        {
            return SceneChaMgr.GetPC(pcIndex).TeamMemberIndex;
        }
        else
        {
            // -1 marks an index with no live PC.
            return -1;
        }
    }


    public void SetPeristPCAutoAttack(bool enableAutoAttack)
    {
        for (int i = 0; i < SceneChaMgr.PcNum; ++i)
        {
            // The flag goes on each PC's AiPC; a PC without one only logs a warning.
            PCAI pcAI = SceneChaMgr.GetPC(i).AI.AiPC;
            if (pcAI != null)
            {
                pcAI.EnablePriestAutoAttack = enableAutoAttack;
            }
            else
            {
                Debug.LogWarning("pcAI == null");
            }
        }
    }

    public void EndCurEvent()
    {
        // The current area's clip is ended only when its manager is enabled, while every live PC
        // is returned to normal in either case.
        GameEventProcessor gep = GameEventMgr.Instance.GetEventProcessor(StateControl.curAreaIndex);

        if (gep != null && gep.ClipMgr != null && gep.ClipMgr.enabled)
        {
            gep.ClipMgr.SetEventEndedByGM();
        }

        PCControl pcControl = null;
        for (int i = 0; i < SceneChaMgr.PcNum; ++i)
        {
            pcControl = SceneChaMgr.GetPC(i);
            if (pcControl != null)
            {
                pcControl.changeToNormal();
            }
        }
    }

    public void SkipEventClip()
    {
        //目前只用於結局劇情
        GameEventProcessor gep = GameEventMgr.Instance.GetEventProcessor(StateControl.curAreaIndex);

        // Unlike EndCurEvent, this skips the clip even when its manager is disabled.
        if (gep != null && gep.ClipMgr != null)
        {
            gep.ClipMgr.SkipClip();
        }
    }

    public void SetAutoBattle(bool enableAutoBattle)
    {
        PCControl pcControl = null;
        for (int i = 0; i < SceneChaMgr.PcNum; ++i)
        {
            pcControl = SceneChaMgr.GetPC(i);
            // Auto battle switches each PC to NPCAI and manual play switches it back to PCAI. The
            // AI is restarted with Go(true) only in Battle UI mode.
            if (enableAutoBattle)
            {
                pcControl.AI.SwitchAI(AIType.NPCAI);
            }
            else
            {
                pcControl.AI.SwitchAI(AIType.PCAI);
            }

            //在battle UI才讓怪物動
            if (UIFacade.InGameUI.CurUIEMode == ProcInGame.InGameUIMode.Battle)
            {
                pcControl.AI.Go(true);
            }
        }
    }

    public void notifyNextDialog()
    {
        // Does nothing when no listener is subscribed.
        if (nextDialogEvent != null)
        {
            nextDialogEvent();
        }
    }

    public void ReleaseNextDialogEvent()
    {
        if (nextDialogEvent != null)
        {
            // Each entry of the invocation list is removed, and then the field is nulled so no
            // listener remains.
            System.Delegate[] events = nextDialogEvent.GetInvocationList();
            for (int i = 0; i < events.Length; ++i)
            {
                nextDialogEvent -= (NextDialogDelegate)events[i];
            }
            nextDialogEvent = null;
        }
    }

    public void notifyBuyItem(bool enableBuy)
    {
        if (buyItemEvent != null)
        {
            buyItemEvent(enableBuy);
        }
    }

    public void ReleaseBuyItemEvent()
    {
        if (buyItemEvent != null)
        {
            // Same removal as ReleaseNextDialogEvent, for purchase listeners.
            System.Delegate[] events = buyItemEvent.GetInvocationList();
            for (int i = 0; i < events.Length; ++i)
            {
                buyItemEvent -= (BuyItemDelegate)events[i];
            }
            buyItemEvent = null;
        }
    }

    public void notifyInviteFriend(bool enableInvite)
    {
        if (inviteFriendEvent != null)
        {
            inviteFriendEvent(enableInvite);
        }
    }

    public void ReleaseInviteFriendEvent()
    {
        if (inviteFriendEvent != null)
        {
            // Same removal as ReleaseNextDialogEvent, for invite listeners.
            System.Delegate[] events = inviteFriendEvent.GetInvocationList();
            for (int i = 0; i < events.Length; ++i)
            {
                inviteFriendEvent -= (InviteFriendDelegate)events[i];
            }
            inviteFriendEvent = null;
        }
    }

    public void CallFriend()
    {
        if (FriendChaHandler.Instance != null)
        {
            FriendChaHandler.Instance.CallFriend();
        }
        else
        {
            Debug.LogWarning("FriendChaHandler.Instance == null");
        }
    }

    public void InviteFriend()
    {
        if (FriendChaHandler.Instance != null)
        {
            FriendChaHandler.Instance.InviteFriend();
        }
        else
        {
            Debug.LogWarning("FriendChaHandler.Instance == null");
        }
    }

    public bool CheckFirendInvited()
    {
        if (FriendChaHandler.Instance != null)
        {
            return FriendChaHandler.Instance.CheckFirendInvited();
        }
        else
        {
            Debug.LogWarning("FriendChaHandler.Instance == null");
        }

        // Without a FriendChaHandler this reports true, as if the friend were already invited.
        return true;
    }

    public void ContinueBattle()
    {
        if (GameEventMgr.Instance == null)
        {
            Debug.LogWarning("GameEventMgr.Instance == null");
            return;
        }

        GameEventProcessor curEventProcessor = GameEventMgr.Instance.GetEventProcessor(StateControl.curAreaIndex);
        
        // Without a processor for the current area, only a warning is logged.
        if (curEventProcessor != null)
        {
            curEventProcessor.ContinueBattle();
        }
        else
        {
            Debug.LogWarning("curEventProcessor == null");
        }
    }

    public void RecordPCAttribute()
    {
        for (int i = 0; i < SceneChaMgr.PcNum; ++i)
        {
            ChaAttriChecker.Instance.AddPC(SceneChaMgr.GetPC(i));
        }
    }

    public void EnableSpeedUp(bool enableState)
    {
        // Enabling skips any event clip and multiplies Time.timeScale by 2, so 1 becomes 2. Each
        // enabling call multiplies again.
        if (enableState)
        {
            SkipEventClip();
            gDefines.IsUsingSpeedUp = true;
            gDefines.GameTimeScale = 2f;
            Time.timeScale *= gDefines.GameTimeScale;
        }
        else
        {
            gDefines.IsUsingSpeedUp = false;
            
            // Disabling divides only while GameTimeScale is above 1 and then resets it to 1, so 2
            // goes back to 1 and a second disable changes nothing.
            if (gDefines.GameTimeScale > 1f)
            {
                Time.timeScale /= gDefines.GameTimeScale;
                gDefines.GameTimeScale = 1f;
            }
        }
    }

    public void SetNormalGameTimeScale()
    {
        //有時怪物會無法移動，但AI update正常，目前只發現發生在battle是minigame後得情況，先用UI callback重設
        Time.timeScale = 1;
        // Unlike EnableSpeedUp(false), both scales are forced to 1 whatever they were, and
        // IsUsingSpeedUp is left as is.
        gDefines.GameTimeScale = 1f;

    }
}
