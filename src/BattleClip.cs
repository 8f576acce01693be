/*
 * Base clip for combat phases. startClip records the area root and, unless the previous clip was
 * also a BattleClip, resets the shared timer and schedules the ready-to-fight setup. updateClip
 * waits for the fight UI to be brought in, then starts the delayed setup coroutine once. After
 * that, every frame in which no delay is running, it adds frame time and calls the overridable
 * UpdateBattle. Subclasses finish through MarkClipEnded, which restores story mode only when the
 * next clip is not another battle, so chained battle clips share one fight, one static timer and
 * one flag.
 */
using UnityEngine;
using System.Collections;

public class BattleClip : GameEventClip {
    /// <summary>
    /// Static, so it is shared by all battle clips; it is set true on each battle frame and cleared
    /// only when a battle clip that is not followed by another battle clip ends.
    /// </summary>
    private static bool isInBattle = false;
    public static bool IsInBattle {
        get {
            return isInBattle;
        }
        set {
            isInBattle = value;
        }
    }

    private static float battleTimeSpan = 0.0f;
    public static float BattleTimeSpan {
        get {
            return battleTimeSpan;
        }
        set {
            battleTimeSpan = value;
        }
    }

    protected Transform areaEventRoot;

    private bool bIsStarted = false;
    private bool bNeedSetReadyToFight = false;
    private bool bIsDelayingFight = false;
	public BattleClip() {}

    protected override void updateClip() {
        if (isClipEnded) {
            SetClipEnded();
            return;
        }

        if (!bIsStarted) {
            UIFacade.InGameUI.BringInFightUI();
            bIsStarted = true;
        }

        // Battle logic and the timer stay paused until the UI reports the fight UI has been
        // brought in.
        if (!UIFacade.InGameUI.HaveBringInBattleUI()) {
            return;
        }

        // The flag is cleared right after launching, so the setup coroutine starts once per
        // startClip.
        if (bNeedSetReadyToFight) {
            StartCoroutine(DelaySetReadyToFight());
            bNeedSetReadyToFight = false;
        }

        if (!bIsDelayingFight) {
            battleTimeSpan += Time.deltaTime;
            isInBattle = true;
            UpdateBattle();
        }
    }

    protected virtual void UpdateBattle() {

    }

    protected override void SetEnableSkip() {
        enableSkip = false;
    }

    public override void startClip() {
        // The clip is expected to sit two levels below the area event root in the hierarchy.
        areaEventRoot = transform.parent.parent;
        UIFacade.Instance.SetEnableShowPlayerInfo(false);
        enabled = true;
        // A chained battle clip keeps the running timer and skips the setup, because the previous
        // battle clip left the characters in fight mode.
        if (beforeClip != null && beforeClip is BattleClip) {
            return;
        }
        battleTimeSpan = 0.0f;
        bNeedSetReadyToFight = true;
    }

    protected void MarkClipEnded() {
        enabled = false;
        // True when there is no next clip or the next clip is not a BattleClip; only then are
        // story mode, AI-off, revives and the friend's leaving applied.
        if (nextClip == null || (nextClip != null && !(nextClip is BattleClip))) {
            UIFacade.InGameUI.SwitchInGameUIMode(ProcInGame.InGameUIMode.HideAll);
            StateControl.Instance.finger.ClearAllSelection();
            SceneChaMgr.ReliveAllDeathPC(false);
            SceneChaMgr.SetAllPCStoryMode(true);
            SceneChaMgr.SetAllPCAIEnable(false);
            FriendChaHandler.Instance.LetFriendLeave();
            isInBattle = false;
            SetClipEnded();
        }
        else {
            SetClipEnded();
        }
    }

    private IEnumerator WaitForFriendLeave() {
        while (!FriendChaHandler.Instance.IsFriendLeaved) {
            yield return 0;
        }
        SetClipEnded();
    }

    /// <summary>
    /// While bIsDelayingFight is true, updateClip skips UpdateBattle and the timer, so the 0.1
    /// second wait adds no battle time.
    /// </summary>
    private IEnumerator DelaySetReadyToFight() {
        bIsDelayingFight = true;
        yield return new WaitForSeconds(0.1f);
        SetReadyToFight();
        bIsDelayingFight = false;
    }

    private void SetReadyToFight() {
        resource.SetAllNPCStoryMode(false);
        SceneChaMgr.SetAllPCStoryMode(false);
        SceneChaMgr.SetAllPCHPVisible(true);
        SceneChaMgr.SetAllPCAIEnable(true);
        SceneChaMgr.ResetAllPCReloadSkillTimer();
        StateControl.Instance.finger.SetPCsControllable(true);
        // The last area index counts as the boss stage; with auto battle on, the friend button
        // enabled and no friend called yet, the friend is called automatically.
        if (StateControl.curAreaIndex == MapData.Areas.Length - 1) {
            // it's boss stage
            if (UIFacade.InGameUI.AutoBattleState()
                && UIFacade.InGameUI.EnableShowFriendBtn()
                && !UIFacade.InGameUI.HaveCalledFriend()) {
                UIFacade.InGameUI.CallFriendByUI();
            }
        }

    }
}
