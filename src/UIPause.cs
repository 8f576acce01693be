/*
 * Pause window with continue, home (give up) and music and sound toggles. Each show or hide is
 * broadcast through pauseUIVisibleEvent, which ProcInGame uses to set the time scale to 0 and
 * back. While shown, it claims the top GUI camera's collider handling under the key "UIPause" and
 * moves its colliders onto the collider layer one frame later; hiding reverses both.
 */
using UnityEngine;
using System.Collections;

using Mars;
using EldaTor;

public partial class ProcInGame : ProcBase
{
	class UIPause : WndBase
	{
		//============================================================================
		//public member
		//============================================================================
		public UIPause(ProcBase proc) : base(proc)
		{
			_pixelPerfect = false;
			_anchor = UIAnchor.Side.Center;
			_prefabName = "UIPause";
		}

		/// <summary>
		/// Subscribers get the new visibility after every show or hide.
		/// </summary>
		public delegate void PauseUIVisibleDelegate(bool visible);
		public PauseUIVisibleDelegate pauseUIVisibleEvent;
		
		/// <summary>
		/// Drops every subscriber and releases the top GUI collider claim, so a destroyed pause
		/// window does not keep holding it.
		/// </summary>
		protected override void V_Destroy()
		{
			if(pauseUIVisibleEvent != null)
			{
				var invocatlist = pauseUIVisibleEvent.GetInvocationList();
				for(int i = 0; i < invocatlist.Length; i++)
				{
					pauseUIVisibleEvent -= (PauseUIVisibleDelegate)invocatlist[i];
				}
				pauseUIVisibleEvent = null;
			}

			UITopCamMgr.Instance.UICameraUseTopGUICollider(false, "UIPause");
		}
		
		protected override void V_Create()
		{
			_continueColliderObj = _panelTransform.Find("Buttons/Continue/Collider").gameObject;
			_homeColliderObj = _panelTransform.Find("Buttons/Home/Collider").gameObject;
			_bgColliderObj = _panelTransform.Find("BGCollider").gameObject;

			Transform T = _panelTransform.Find("Setting/Toggle_BGM");
			if(T != null)
			{
				bgmBtn = T.gameObject;
				toggleBGM = T.GetComponent<UIToggle>();
				// The toggles start from the stored settings.
				toggleBGM.value = gDefines.EnableMusic;
			}

			T = _panelTransform.Find("Setting/Toggle_SE");
			if(T != null)
			{
				soundBtn = T.gameObject;
				toggleSound = T.GetComponent<UIToggle>();
				toggleSound.value = gDefines.EnableSound;
			}
			
			pauseButtonCenterer = _panelTransform.Find("Buttons").GetComponent<UIHorizontalCenterGrid>();
			// Reposition gets 1 in the first-chapter and first-explore tutorial sections and 2
			// otherwise.
			if(UITutorialMgr.CurTutorialSection == TutorialSection.FirstChapter
			   || UITutorialMgr.CurTutorialSection == TutorialSection.FirstExplore)
			{
				pauseButtonCenterer.Reposition(1);
			}
			else
			{
				pauseButtonCenterer.Reposition(2);
			}
		}
		
		protected override void V_ProcessLabel()
		{
			SetUILabel("Buttons/Home/LabelHome", TableManager.GetString(832));
			SetUILabel("Buttons/Continue/LabelContinue", TableManager.GetString(830));

			SetUILabel("Setting/Toggle_BGM/Label", TableManager.GetString(71));
			SetUILabel("Setting/Toggle_SE/Label", TableManager.GetString(72));
		}
		
		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			if(e.eventType != NguiEventType.onClick)
			{
				return false;
			}
			
			if(e.fromGameObj.Equals(_homeColliderObj))
			{
				// Home asks for confirmation with text chosen by mode: one string for Boss and
				// PVP, another for Arena and War, a third for the rest. Confirming calls
				// GiveUpEvent.
				string giveupStr = string.Empty;
				if(gDefines.GameExploreMode == InGameExploreMode.Boss
				   || gDefines.GameExploreMode == InGameExploreMode.PVP)
				{
					giveupStr = TableManager.GetString(864);
				}
				else if(gDefines.GameExploreMode == InGameExploreMode.Arena
				   || gDefines.GameExploreMode == InGameExploreMode.War)
				{
					giveupStr = TableManager.GetString(2037);
				}
				else
				{
					giveupStr = TableManager.GetString(819);
				}

				MainBaseBehaviour.procMgr.showMsgBox2(string.Empty,
				                                      giveupStr,
				                                      new ProcMsgBox.CB_messageBoxBtn(GiveUpEvent));
				return true;
			}
			else if(e.fromGameObj.Equals(_continueColliderObj))
			{
				visible = false;
				return true;
			}
			else if(e.fromGameObj.Equals(bgmBtn))
			{
				// The toggle's value is read on click and saved through UISysSetting.
				UISysSetting.SetEnableMusic(toggleBGM.value);
				return true;
			}
			else if(e.fromGameObj.Equals(soundBtn))
			{
				UISysSetting.SetEnableSound(toggleSound.value);
				return true;
			}
			
			return false;
		}
		
		protected override void V_postVisible(bool isVisible)
		{
			UITopCamMgr.Instance.UICameraUseTopGUICollider(isVisible, "UIPause");

			if(isVisible)
			{
				Main.Instance.StartCoroutine(DelayChangeColliderLayer());
			}
			else
			{
				_continueColliderObj.layer = LayerDefines.TopGUILayer;
				_homeColliderObj.layer = LayerDefines.TopGUILayer;
				_bgColliderObj.layer = LayerDefines.TopGUILayer;
				bgmBtn.layer = LayerDefines.TopGUILayer;
				soundBtn.layer = LayerDefines.TopGUILayer;
			}
			
			if(pauseUIVisibleEvent != null)
			{
				pauseUIVisibleEvent(isVisible);
			}
		}
		
		IEnumerator DelayChangeColliderLayer()
		{
			yield return 0;
			
			 _continueColliderObj.layer = LayerDefines.TopGUIColliderLayer;
			_homeColliderObj.layer = LayerDefines.TopGUIColliderLayer;
			_bgColliderObj.layer = LayerDefines.TopGUIColliderLayer;
			bgmBtn.layer = LayerDefines.TopGUIColliderLayer;
			soundBtn.layer = LayerDefines.TopGUIColliderLayer;
		}

		/// <summary>
		/// Giving up goes through SwitchInGameUIMode, so the proc returns Home through BackToProc.
		/// </summary>
		private void GiveUpEvent(ArrayList args)
		{
			UIFacade.InGameUI.SwitchInGameUIMode(InGameUIMode.BackToProcHome);
		}
		
		//============================================================================
		//private memeber
		//============================================================================
		private GameObject _continueColliderObj;
		private GameObject _homeColliderObj;
		private GameObject _bgColliderObj;
		
		private UIHorizontalCenterGrid pauseButtonCenterer;

		public GameObject bgmBtn;
		public GameObject soundBtn;
		
		private UIToggle toggleBGM;
		private UIToggle toggleSound;
	}
}
