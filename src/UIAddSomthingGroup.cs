/*
 * Popup that queues gain notices and a floating text line. SetAddWhatInfo appends to
 * addWhatInfoList and starts ShowAddWhatUI on Main if it is not already running. The coroutine
 * shows one entry every 0.4 s: items and boxes go to the single item widget, everything else to a
 * ring of five number widgets cloned from the prefab. SetTextContent restarts the text tween only
 * when the label was hidden, and the tween's end hides it again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Mars;
using EldaTor;

public partial class ProcInGame : ProcBase
{
	class UIAddSomthingGroup : WndBase
	{
		//============================================================================
		//public member
		//============================================================================
		public UIAddSomthingGroup(ProcBase proc) : base(proc)
		{
			_anchor = UIAnchor.Side.Center;
			_pixelPerfect = false;
			_prefabName = "UIAddSomethingGroup";
		}

		/// <summary>
		/// Unhooks the tween callback added in V_Create.
		/// </summary>
		protected override void V_Destroy()
		{
			EventDelegate.Remove(uiTextTweener.onFinished, HideTextContent);
		}
		
		protected override void V_Create()
		{
			Transform panelTrans = _panelTransform.Find("UIAddSomething");
			Transform uiObjTrans = panelTrans.Find("Number");
			UIAddEpBpMoney uiObjArray0 = uiObjTrans.GetComponent<UIAddEpBpMoney>();
			GameObject uiObj = uiObjTrans.gameObject;
			
			// Slot 0 is the prefab's widget; slots 1 to 4 are clones parented next to it at the
			// origin with unit scale.
			uiAddBpEpMoneyArray = new UIAddEpBpMoney[5];
			uiAddBpEpMoneyArray[0] = uiObjArray0;

			for(int i = 1; i < uiAddBpEpMoneyArray.Length; ++i)
			{
				GameObject newGameObj = Object.Instantiate(uiObj) as GameObject;
				if(newGameObj != null)
				{
					Transform newTransform = newGameObj.transform;
					newTransform.parent = panelTrans;
					newTransform.localPosition = Vector3.zero;
					newTransform.localScale = Vector3.one;

					uiAddBpEpMoneyArray[i] = newTransform.GetComponent<UIAddEpBpMoney>();
				}
			}
			uiAddItem = _panelTransform.Find("UIAddItem").GetComponent<UIAddItem>();
			Transform textTransform = panelTrans.Find("LabelPanel/Label");
			uiTextLabel = textTransform.GetComponent<UILabel>();
			uiTextObj = textTransform.gameObject;
			uiTextTweener = textTransform.GetComponent<UITweener>();
			EventDelegate.Add(uiTextTweener.onFinished, HideTextContent);

			for(int i = 0; i < uiAddBpEpMoneyArray.Length; ++i)
			{
				uiAddBpEpMoneyArray[i].SetVisible(false);
			}
			uiAddItem.SetVisible(false);
			uiTextObj.SetActive(false);
		}
		
		protected override void V_ProcessLabel()
		{
		}

		protected override bool V_OnPlaySound(aNguiEvent e)
		{
			return true;
		}

		public void SetAddWhatInfo(ref UIAddWhatInfo addWhatInfo)
		{
			addWhatInfoList.Add(addWhatInfo);

			if(!bShowingAddWhatInfo)
			{
				Main.Instance.StartCoroutine(ShowAddWhatUI());
			}
		}

		#region private func
		IEnumerator ShowAddWhatUI()
		{
			// The flag stays true until the queue drains, so entries added meanwhile join the
			// running loop instead of starting a second one.
			bShowingAddWhatInfo = true;
			while(addWhatInfoList.Count > 0)
			{
				UIAddWhatInfo info = addWhatInfoList[0];

				if(info.gameEventType == GameEventType.ADD_ITEM
				   || addWhatInfoList[0].gameEventType == GameEventType.BOX)
				{
					uiAddItem.SetContent(addWhatInfoList[0]);
				}
				else
				{
					// curAddSomethingIndex starts at -1, so the first entry uses slot 0 and the
					// sixth wraps back to slot 0, letting up to five number popups overlap.
					++curAddSomethingIndex;
					curAddSomethingIndex = curAddSomethingIndex % uiAddBpEpMoneyArray.Length;
					uiAddBpEpMoneyArray[curAddSomethingIndex].SetContent(addWhatInfoList[0]);
				}

				addWhatInfoList.RemoveAt(0);

				yield return new WaitForSeconds(0.4f);
			}
			bShowingAddWhatInfo = false;
		}

		public void SetTextContent(string contentText)
		{
			// While the text is already showing, only its content changes and the running tween
			// continues.
			if(!uiTextObj.activeSelf)
			{
				uiTextObj.SetActive(true);
				uiTextTweener.ResetToBeginning();
				uiTextTweener.PlayForward();
			}
			uiTextLabel.text = contentText;
		}

		void HideTextContent()
		{
			if(uiTextObj.activeSelf)
			{
				uiTextObj.SetActive(false);
			}
		}

		#endregion
		//============================================================================
		//private memeber
		//============================================================================
		UIAddEpBpMoney[] uiAddBpEpMoneyArray;
		UIAddItem uiAddItem;

		UITweener uiTextTweener;
		UILabel uiTextLabel;
		GameObject uiTextObj;
		
		private int curAddSomethingIndex = -1;
		
		private List<UIAddWhatInfo> addWhatInfoList = new List<UIAddWhatInfo>();
		
		private bool bShowingAddWhatInfo = false;
	}
}
