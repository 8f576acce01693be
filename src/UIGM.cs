/*
 * Debug panel showing the current event ID, with a button that ends the current event through
 * GameFacade and closes the pause window.
 */
using UnityEngine;
using System.Collections;

using Mars;
using EldaTor;

public partial class ProcInGame : ProcBase
{
	class UIGM : WndBase
	{
		public UIGM(ProcBase proc) : base(proc)
		{
			_anchor = UIAnchor.Side.Center;
			_pixelPerfect = false;
			_prefabName = "UIExploreGM";
		}

		protected override void V_Create()
		{
			Transform t = null;
			
			t = _panelTransform.Find("EventInfo/NameTitle/Name");
			if(t != null)
			{
				eventIDLabel = t.GetComponent<UILabel>();
			}
			
			t = _panelTransform.Find("Buttons/Button03");
			if(t != null)
			{
				endThisEventBtn = t.gameObject;
				endThisEventBtn.SetActive(false);
			}
		}
		
		protected override void V_postVisible(bool isVisible)
		{
			if(isVisible)
			{
				// The end button joins the top GUI collider layer one frame after showing and
				// returns to the plain top GUI layer when hidden, as in UIPause.
				Main.Instance.StartCoroutine(DelayChangeColliderLayer());
			}
			else
			{
				endThisEventBtn.layer = LayerDefines.TopGUILayer;
			}
		}

		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			if(e.eventType != NguiEventType.onClick)
			{
				return false;
			}
			
			if(e.fromGameObj.Equals(endThisEventBtn))
			{
				GameFacade.Instance.EndCurEvent();
				UIFacade.InGameUI.ShowPauseGameUI(false);
				return true;
			}

			return false;
		}

		public void NotifyEventID(int eventID)
		{
			// Ignored when the label was not found.
			if(eventIDLabel != null)
			{
				eventIDLabel.text = eventID.ToString();
			}
		}

		private IEnumerator DelayChangeColliderLayer()
		{
			yield return 0;
			
			endThisEventBtn.layer = LayerDefines.TopGUIColliderLayer;
		}
		
		//===========================================================
		UILabel eventIDLabel;
		GameObject endThisEventBtn;
	}
}
