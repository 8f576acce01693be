/*
 * Queues achievement-complete notifications from the network and shows them one at a time in a
 * tweened popup window. On create, the proc registers UIAchievementShow, hides it, and observes
 * the achievement-complete reply, which adds an id to annouceList. The window always displays the
 * list head. When the position tween finishes, it removes that head and plays the next, so the
 * list works as a first-in, first-out queue. _playState, set through PauseShowDoneWnd, decides
 * whether a new reply may start playback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ProcDone : EldaTor.ProcBase {
    UIAchievementShow _uiAchievementShow;
	List<int> annouceList = new List<int>();
	bool _playState = true;

    public ProcDone() {
    }

    //======== Method Area
    protected override void V_Proc_Create() {
		bEnableAddWnd = true;

		_uiAchievementShow = new UIAchievementShow(this);
		AddWnd(DefWndNameID.UI_ACHIEVEMENT_SHOW, _uiAchievementShow);

		bEnableAddWnd = false;
	}

	protected override void V_Create_End(){
		// The window starts hidden; PlayTween makes it visible for each announcement.
		_uiAchievementShow.visible = false;
		attachNetReplyObserver (Mars.NetReplyCollect.GetReplySubject (eNetCmd.NC_ACHIEVEMENT_COMPLETE_REPLY).observer);
	}

    protected override void V_Proc_Destroy() {
        ObserverLinker_Destroy();

		_uiAchievementShow = null;

		annouceList.Clear ();

		Mars.UjUtils.MemFree(Mars.UjUtils.eMemFree.Happy_Wnd);
    }
    protected override void V_onNetReplySubjectNotify(Mars.Subject suject, eSubjectKind notifyKind, ArrayList args) {
        switch (notifyKind) {
            case eSubjectKind.ON_COMPLETE_ACHIEVEMENT_REPLY:
				// args[0] must be a boxed int, or the cast throws.
				annouceList.Add((int)args[0]);
				// Playback starts only when the queue was empty before this add; otherwise the
				// running tween chain reaches this id through onFinished.
				if(annouceList.Count == 1 && _playState){
					_uiAchievementShow.PlayTween();
				}
                break;
        }
    }

	public void PauseShowDoneWnd(bool isPaused){
		_uiAchievementShow.PauseShowDoneWnd(isPaused);
	}

	public class UIAchievementShow : EldaTor.WndBase {
        ProcDone _procDone;
		TweenAlpha alphaController;
		TweenPosition positionController;
		UILabel msgLabel;
		AchievementTable achievementTable;

        public UIAchievementShow(EldaTor.ProcBase proc) : base(proc) {
			_prefabName = "UI_AchievementShow";
			_pixelPerfect = false;
            this._procDone = proc as ProcDone;
		}
		protected override void V_Create() {
			alphaController = _panelTransform.GetComponent<TweenAlpha>();
			positionController = _panelTransform.GetComponent<TweenPosition>();
			msgLabel = _panelTransform.Find("Label").GetComponent<UILabel>();
			achievementTable = TableManager.GetTable<AchievementTable>();
		}

		protected override void V_postVisible(bool isVisible) {
			base.V_postVisible(isVisible);
		}

		public void PauseShowDoneWnd(bool isPaused){
			if(isPaused){
				// Pausing only clears the flag and does not stop a tween that is already playing.
				_procDone._playState = false;
			}else{
				_procDone._playState = true;
				if(_procDone.annouceList.Count > 0){
					this.PlayTween ();
				}
			}
		}

		public void PlayTween(){
			this.visible = true;
			AchievementRow achievementRow = achievementTable.GetItem ((uint)_procDone.annouceList[0]);
			msgLabel.text = string.Format (TableManager.GetString(329u), TableManager.getAchievementName ((uint)achievementRow.id));

			positionController.enabled = true;
			alphaController.enabled = true;

			// Both tweens reset before PlayForward so each announcement runs from the start rather
			// than from where the last one ended.
			positionController.ResetToBeginning();
			alphaController.ResetToBeginning ();

			positionController.PlayForward ();
			alphaController.PlayForward ();

			EventDelegate.Add (positionController.onFinished, onFinished);
		}

		void onFinished(){
			positionController.enabled = false;
			alphaController.enabled = false;
			this.visible = false;

			// Removing the head advances the queue, so the next PlayTween reads the following id
			// at index 0.
			_procDone.annouceList.RemoveAt (0);
			if(_procDone.annouceList.Count != 0){
				this.PlayTween ();
			}
		}
	}
}
