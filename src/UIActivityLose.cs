/*
 * Lose screen built from the boss result prefab. Creation hides its money, win and time-up parts,
 * showing it stops music, and a click on the panel advances UIFacade to the next UI mode.
 */
using UnityEngine;

using Mars;
using EldaTor;

public partial class ProcInGame : ProcBase
{
	class UIActivityLose : WndBase
	{
		//============================================================================
		//public member
		//============================================================================
		public UIActivityLose(ProcBase proc) : base(proc)
		{
			_pixelPerfect = false;
			_prefabName = "UIBOSSResult";
		}
		
		protected override void V_Create()
		{
			// Only GetMoney is null-checked; Win and TimeUP must exist in the prefab.
			Transform t = _panelTransform.Find("GetMoney");
			if(t != null)
			{
				t.gameObject.SetActive(false);
			}

			GameObject winObj = _panelTransform.Find("Win").gameObject;
			winObj.SetActive(false);
			
			GameObject deuceObj = _panelTransform.Find("TimeUP").gameObject;
			deuceObj.SetActive(false);
		}
		
		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			if(e.eventType == NguiEventType.onClick
			   && e.fromGameObj.Equals(_panelGameObj))
			{
				UIFacade.Instance.ShowNextUIMode();
				return true;
			}
			return false;
		}
		
		protected override bool V_OnPlaySound(aNguiEvent e)
		{
			return true;
		}
		
		protected override void V_postVisible(bool isVisible)
		{
			if(isVisible)
			{
				UIAudio.Instance.StopMusic();
			}
		}
	}
}
