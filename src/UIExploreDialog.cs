/*
 * Story dialog overlay with three speech slots (Up, Mid, Down), a skip button, a mask and a
 * move-on marker. setDialog fills one slot and arranges the others: Mid shows alone, while Up and
 * Down can be on screen together with the older one masked. A click on the skip button ends the
 * event clip through GameFacade. Any other click advances the current slot, and when it has no
 * more lines GameFacade is told to go to the next dialog.
 */
using UnityEngine;
using System.Collections;

using Mars;
using EldaTor;

public partial class ProcInGame : ProcBase
{
	class UIExploreDialog : WndBase
	{
		//============================================================================
		//public member
		//============================================================================
		public UIExploreDialog(ProcBase proc) : base(proc)
		{
			_anchor = UIAnchor.Side.Center;
			_pixelPerfect = false;
			_prefabName = "UIExploreDialog";
		}
		
		protected override void V_Create()
		{
			for(int i = 0; i < MAX_DIALOG_NUM; ++i)
			{
				// Slot objects are found by enum name, for example "Static/Down" for index 2.
				dialogParents[i] = _panelTransform.Find("Static/" + (DialogPos)i);
				if(dialogParents[i] == null)
				{
					Debug.LogWarning("Can't find Static/" + (DialogPos)i);
					continue;
				}
				
				dialogs[i] = dialogParents[i].GetComponentInChildren<UIDialog>();
				dialogs[i].Initialize(0);
				dialogs[i].SetActive(false);		//切换显示状态时才显示
			}
			
			nextDialogCollider = _panelTransform.GetComponent<BoxCollider>();
			
			maskTrans = _panelTransform.Find("Dynamic/Mask");
			moveOnTrans = _panelTransform.Find("Dynamic/MoveOn");
			skipBtnObj = _panelTransform.Find("Static/Skip/Sprite").gameObject;
		}
		
		protected override void V_ProcessLabel()
		{
		}
		
		protected override bool V_OnNguiWndEvent(aNguiEvent e)
		{
			if(e.eventType == NguiEventType.onClick)
			{
				if(e.fromGameObj.Equals(skipBtnObj))
				{
					GameFacade.Instance.SkipEventClip();
					skipBtnObj.SetActive(false);

					return true;
				}
				
				NextDialogByClickScreen();

				return true;
			}

			return false;
		}
		
		protected override void V_postVisible(bool isVisible)
		{
			if(!isVisible)
			{
				HideAll();
			}
		}

		protected override bool V_OnPlaySound(aNguiEvent e)
		{
			return true;
		}

		public void NextDialogByClickScreen()
		{
			// Zeroes DialogClip.autoNextTimeInterval on every manual advance.
			DialogClip.autoNextTimeInterval = 0f;

			if(!dialogs[curDialogIndex].UpdateNextDialog())
			{
				GameFacade.Instance.notifyNextDialog();
			}
		}
		
		IEnumerator DelayContinueEvent()
		{
			MainBaseBehaviour.procMgr.showLoading(true);
			UjUtils.MemFree();
			yield return new WaitForSeconds(0.1f);
			MainBaseBehaviour.procMgr.showLoading(false);
		}
		
		/// <summary>
		/// Disables the screen-wide click collider while nothing is shown, and parks mask and
		/// marker at y 5000.
		/// </summary>
		private void HideAll()
		{
			nextDialogCollider.enabled = false;
			
			for(int i = 0; i < dialogs.Length; ++i)
			{
				dialogs[i].SetActive(false);
			}
			skipBtnObj.SetActive(false);

			maskTrans.position = Vector3.up * 5000f;
			moveOnTrans.position = Vector3.up * 5000f;
		}
		
		/// <summary>
		/// Unlike setDialog with Clear, which only hides, this also notifies GameFacade.
		/// </summary>
		public void ClearDialog()
		{
			HideAll();
			GameFacade.Instance.notifyNextDialog();
		}
		
		public bool IsCurDialogWriterEffectFinished()
		{
			if(dialogs == null) //for no plot test
			{
				return true;
			}

			return dialogs[curDialogIndex].IsWriterEffectFinished;
		}

		public void setDialog(DialogPos ePos, string titleText, int dialogID, string iconName)
		{
			if(ePos == DialogPos.Clear)
			{
				HideAll();
				return;
			}

			nextDialogCollider.enabled = true;
			
			int index = (int)ePos;
			curDialogIndex = index;
			
			if(!skipBtnObj.activeSelf)
			{
				skipBtnObj.SetActive(true);
			}
			string dialogText = TableManager.GetStoryString((uint)dialogID);

			dialogs[index].SetTitle(titleText);
			dialogs[index].SetDialog(dialogText);
			dialogs[index].SetIcon(iconName);
			moveOnTrans.position = dialogParents[index].position;
			// The marker sits on the active slot, nudged 10 units down in local space for Up.
			if(ePos == DialogPos.Up)
			{
				moveOnTrans.localPosition += Vector3.up * -10f;
			}
			
			if(ePos == DialogPos.Mid)
			{
				dialogs[2].SetActive(false);
				dialogs[0].SetActive(false);
				maskTrans.position = Vector3.up * 5000f;
				moveOnTrans.position = Vector3.up * 5000f;
				return;
			}
			
			// For Up the other side is Down (slot 2), for Down it is Up (slot 0). If that slot is
			// still visible, its typewriter finishes at once and the mask is placed over it,
			// raised 5 units over Down or lowered 9 over Up.
			dialogs[1].SetActive(false);
			int otherIndex = 2;
			if(ePos == DialogPos.Down)
			{
				otherIndex = 0;
			}
			
			if(dialogs[otherIndex].IsVisible)
			{
				dialogs[otherIndex].textWriter.skip();
				maskTrans.position = new Vector3(dialogParents[otherIndex].position.x, dialogParents[otherIndex].position.y, maskTrans.position.z);
				if(otherIndex == 2)
				{
					maskTrans.localPosition += Vector3.up * 5f;
				}
				else if(otherIndex == 0)
				{
					maskTrans.localPosition += Vector3.down * 9f;
				}
			}
			
			dialogs[index].SetActive(true);
		}
		
		//============================================================================
		//private memeber
		//============================================================================
		private const int MAX_DIALOG_NUM = 3;
		
		private GameObject maskObj;
		private Transform maskTrans;
		private Transform moveOnTrans;
		
		private UIDialog[] dialogs = new UIDialog[MAX_DIALOG_NUM];
		private Transform[] dialogParents = new Transform[MAX_DIALOG_NUM];
		
		private int curDialogIndex = 0;
		
		private GameObject skipBtnObj;
		
		private BoxCollider nextDialogCollider;
		
		const int HidePosY = 5000;
	}
}
