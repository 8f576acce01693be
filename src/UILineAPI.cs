/*
 * Window with a LINE login button and a close button, built from the "UILINEAPI" prefab. Login
 * hides the window and runs agreeCallback, and close hides it and runs delegateOnCloseWnd. Either
 * path then clears both delegates, so each registration fires at most once.
 */
using EldaTor;
using UnityEngine;

public class UILineAPI : WndBase
{

	private GameObject _btnLoginLINE;
	private GameObject _btnCloseWnd;

	/// <summary>
	/// true : 同意所有许可；
	/// </summary>
	public  WhatActionAfterAgreeDel agreeCallback;

	public  DelegateOnCloseWnd      delegateOnCloseWnd;

	public delegate  void WhatActionAfterAgreeDel();

	public delegate  void DelegateOnCloseWnd();

	public UILineAPI(ProcBase proc):base(proc)
	{
		_anchor      = UIAnchor.Side.Top;
		_prefabName = "UILINEAPI";
		_pixelPerfect= false; 
	}

	protected override void V_Create()
	{

		_btnLoginLINE = _panelTransform.Find("btLoginLINE").gameObject;
		_btnCloseWnd  = _panelTransform.Find("CloseBtn").gameObject;
	}

	protected override void V_Destroy()
	{
		agreeCallback = null;
		delegateOnCloseWnd = null;
	}

    protected override void V_ProcessLabel()
    {
        SetUILabel ("btLoginLINE/Label", TableManager.GetString (9306));
		SetUILabel ("Label", TableManager.GetString (9307));
    }

	protected override bool V_OnNguiWndEvent(aNguiEvent e)
	{
		bool result = true;
		// The do/while(false) works as a breakable block: a handled click breaks out with result
		// true, and anything else falls through to result false, so the event counts as unhandled.
		do 
		{
			if (e.eventType == NguiEventType.onClick) {

                if (e.fromGameObj.Equals(_btnLoginLINE))
				{
					Debug.Log("[line] Go to login line ");

					visible = false ;
					if (agreeCallback != null)
					{
                        agreeCallback();
					}

					agreeCallback = null;
					delegateOnCloseWnd = null;
                    break;

				}else if(e.fromGameObj.Equals(_btnCloseWnd))
				{
                    visible = false;
					if(delegateOnCloseWnd != null)
					{
						delegateOnCloseWnd();
					}
					delegateOnCloseWnd = null;
					agreeCallback = null;
					break;
				}
			}
			result = false;
		} while (false);
		return result;
	}

}
