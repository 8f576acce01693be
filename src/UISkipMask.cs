/*
 * Fade overlay: each time it is shown, the alpha tween restarts from the beginning, and when the
 * tween finishes the window hides itself. ProcInGame.ShowSkipMask shows it.
 */
using UnityEngine;
using System.Collections.Generic;

using Mars;
using EldaTor;

public partial class ProcInGame : ProcBase
{
	class UISkipMask : WndBase
	{
		//============================================================================
		//public member
		//============================================================================
		public UISkipMask(ProcBase proc) : base(proc)
		{
			_pixelPerfect = false;
			_prefabName = "UIExploreSkipMask";
		}

		/// <summary>
		/// Removes the finish callback added in V_Create.
		/// </summary>
		protected override void V_Destroy()
		{		
			EventDelegate.Remove(tweenAlpha.onFinished, FinishTweenEvent);
		}

		protected override void V_Create()
		{
			tweenAlpha = _panelTransform.Find("UIPanel/UI").GetComponent<TweenAlpha>();
			EventDelegate.Add(tweenAlpha.onFinished, FinishTweenEvent);
		}

		protected override bool V_OnPlaySound(aNguiEvent e)
		{
			return true;
		}

		protected override void V_postVisible(bool isVisible)
		{
			if(isVisible)
			{
				tweenAlpha.ResetToBeginning();
				tweenAlpha.PlayForward();
			}
		}

		void FinishTweenEvent()
		{
			visible = false;
		}

		private TweenAlpha tweenAlpha;
	}
}
