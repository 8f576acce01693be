/*
 * Two-page terms window showing string table texts 9301 and 9302 in a scrolling list. Left and
 * right buttons switch pages and update a "1/2" or "2/2" label, and the window returns to page one
 * each time it becomes visible. Agree hides the window and runs agreeCallback, while cancel hides
 * it and drops the callback.
 */
using EldaTor;
using UnityEngine;

public class UILineCopyRight : WndBase
{

	private GameObject _btnAgree;
	private GameObject _btnCancel;
	private GameObject _btnRight;
	private GameObject _btnLeft;
	private GameObject _labelPage;
	private GameObject _labelContent;
	private GameObject _btnAgreeGray;
	private GameObject _RuleList;

	/// <summary>
	/// true : 同意所有许可；
	/// </summary>
	public  WhatActionAfterAgreeDel agreeCallback;

	public delegate  void WhatActionAfterAgreeDel();

	public UILineCopyRight(ProcBase proc):base(proc)
	{
		_anchor      = UIAnchor.Side.Top;
		_prefabName = "UICopyRight";
		_pixelPerfect= false; 
	}

	protected override void V_Create()
	{
        _btnAgree = _panelTransform.Find("Main/Button_agree").gameObject;
		_btnAgreeGray = _panelTransform.Find("Main/Button_agreegray").gameObject;
        _btnCancel = _panelTransform.Find("Main/Button_cancel").gameObject;
        _btnRight = _panelTransform.Find("Main/Button_right").gameObject;
        _btnLeft = _panelTransform.Find("Main/Button_left").gameObject;
        _labelPage = _panelTransform.Find("Main/Label").gameObject;
		_labelContent = _panelTransform.Find("UIRuleList/Label").gameObject;
		_RuleList = _panelTransform.Find("UIRuleList").gameObject;
    }

	protected override void V_ProcessLabel()
	{
		SetUILabel("Main/title/Label", TableManager.GetString (9303));
		SetUILabel ("Main/Button_cancel/Label",  TableManager.GetString(9305));
		SetUILabel ("Main/Button_agree/Label", TableManager.GetString(9304));
		SetUILabel ("Main/Button_agreegray/Label", TableManager.GetString(9304));
	}

	/// <summary>
	/// Page-one state: agree is enabled, the gray agree is hidden and only the right arrow is
	/// shown. The content is set to text 9301 and the scroll view moves back to its start.
	/// </summary>
	private void InitUI()
	{
		_btnAgree.SetActive (true);
		_btnAgreeGray.SetActive (false);
		_labelPage.GetComponent<UILabel> ().text = "1/2";
		_btnLeft.SetActive (false);
		_btnRight.SetActive (true);
		_labelContent.GetComponent<UILabel> ().text = TableManager.GetString(9301);
		_RuleList.GetComponent<UjScrollView> ().ResetPosition ();
	}

	protected override void V_postVisible(bool isVisible)
	{
		if (isVisible) {
			InitUI ();
		}
	}

	protected override bool V_OnNguiWndEvent(aNguiEvent e)
	{
		bool result = true;
		do 
		{
			if (e.eventType == NguiEventType.onClick) {

				// Unlike cancel, agree leaves agreeCallback set, so it stays registered and runs
				// again if the window is shown and agreed once more.
				if (e.fromGameObj.Equals(_btnAgree))
				{
					Debug.Log("[line] agree ");

					visible = false ;
					if (agreeCallback != null)
					{
						agreeCallback();
					}

					break;

				}else if(e.fromGameObj.Equals(_btnCancel))
				{
					Debug.Log("[line] cancel ");
					visible = false;
					agreeCallback = null;
					break;
				}else if(e.fromGameObj.Equals(_btnRight))
				{
                    _labelPage.GetComponent<UILabel>().text = "2/2";
					_btnLeft.SetActive(true);
					_btnRight.SetActive(false);
					_labelContent.GetComponent<UILabel> ().text = TableManager.GetString(9302);
					_RuleList.GetComponent<UjScrollView>().ResetPosition();
					break;
				}else if(e.fromGameObj.Equals(_btnLeft))
				{
					Debug.Log("[line] cancel ");
					_labelPage.GetComponent<UILabel>().text = "1/2";
					_btnLeft.SetActive(false);
					_btnRight.SetActive(true);
					_labelContent.GetComponent<UILabel> ().text = TableManager.GetString(9301);
					_RuleList.GetComponent<UjScrollView>().ResetPosition();
					break;
				}
			}
			// Reached only when no handled button matched, including non-click events; false
			// leaves the event unhandled.
			result = false;
		} while (false);
		return result;
	}

}
