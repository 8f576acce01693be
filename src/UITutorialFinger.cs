/*
 * Drives a tutorial pointing finger whose collider catches the player's touch. A click, or a press
 * when UseOnPress is set, is first forwarded to the GUI element under the finger by a raycast. The
 * one-shot onClickEvent callback is then invoked and cleared, so a new callback must be set for
 * each step. The other methods place the finger by converting screen coordinates through the UI
 * camera. They also mirror, rotate, hide or resize it.
 */
using System;
using UnityEngine;

public class UITutorialFinger : UITComponentBase
{
	public UITutorialFinger.OnClickDelegate onClickEvent;

	public BoxCollider myCollider;

	public UISprite uiCollider;

	public TweenScale tweenScale;

	public Transform fingerUITrans;

	public Transform colliderTrans;

	public Transform panelTrans;

	private GameObject fingerUIObj;

	private bool curMirrorState;

	private bool bUseOnPress;

	public bool UseOnPress
	{
		get
		{
			return this.bUseOnPress;
		}
		set
		{
			this.bUseOnPress = value;
		}
	}

	private void OnDestroy()
	{
		this.ClearClickEvent();
	}

	/// <summary>
	/// Acts only on press-down and only in press mode, so the later release does not fire the
	/// callback a second time.
	/// </summary>
	private void OnPress(bool isPressed)
	{
		PressPresenter.cancel();
		if (this.bUseOnPress)
		{
			if (isPressed && this.onClickEvent != null)
			{
				this.SendInputToUI("OnPress", isPressed);
				this.onClickEvent();
				this.ClearClickEvent();
			}
		}
	}

	/// <summary>
	/// Click mode is the default and is ignored while bUseOnPress is set.
	/// </summary>
	private void OnClick()
	{
		PressPresenter.cancel();
		if (!this.bUseOnPress && this.onClickEvent != null)
		{
			this.SendInputToUI("OnClick", null);
			this.onClickEvent();
			this.ClearClickEvent();
		}
	}

	private void SendInputToUI(string inputTypeName, object inputParaValue)
	{
		// The finger's own world position is projected to the screen and cast back as a ray, so
		// the hit is whatever GUI element lies under the finger.
		Vector3 position = UICamera.eventHandler.cachedCamera.WorldToScreenPoint(this.myTrans.position);
		// The finger is moved off the GUI layer during the raycast so it cannot hit itself. It is
		// then put on TopGUIColliderLayer afterwards, whatever layer it had before.
		this.myGameObj.layer = LayerDefines.WallLayer;
		Ray ray = UICamera.eventHandler.cachedCamera.ScreenPointToRay(position);
		RaycastHit raycastHit;
		// Only NormalGUILayer is tested, up to 40 world units.
		Physics.Raycast(ray, out raycastHit, 40f, 1 << LayerDefines.NormalGUILayer);
		if (raycastHit.collider != null)
		{
			GameObject gameObject = raycastHit.collider.gameObject;
			if (gameObject != this.myGameObj)
			{
				gameObject.SendMessage(inputTypeName, inputParaValue, SendMessageOptions.DontRequireReceiver);
			}
		}
		this.myGameObj.layer = LayerDefines.TopGUIColliderLayer;
	}

	public void ClearClickEvent()
	{
		if (this.onClickEvent != null)
		{
			// Each delegate is removed from the multicast chain before the field is nulled.
			Delegate[] invocationList = this.onClickEvent.GetInvocationList();
			for (int i = 0; i < invocationList.Length; i++)
			{
				this.onClickEvent = (UITutorialFinger.OnClickDelegate)Delegate.Remove(this.onClickEvent, (UITutorialFinger.OnClickDelegate)invocationList[i]);
			}
			this.onClickEvent = null;
		}
	}

	public void PointToScreenPos(Vector3 screenPos)
	{
		Vector3 pos = UICamera.eventHandler.cachedCamera.ScreenToWorldPoint(screenPos);
		this.SetWorldPos(pos);
	}

	public void LerpByScreenPos(Vector3 from, Vector3 to, float percent)
	{
		Vector3 from2 = UICamera.eventHandler.cachedCamera.ScreenToWorldPoint(from);
		Vector3 to2 = UICamera.eventHandler.cachedCamera.ScreenToWorldPoint(to);
		this.SetWorldPos(Vector3.Lerp(from2, to2, percent));
	}

	public void SetColliderSize(Vector3 sizeVec)
	{
		if (this.myCollider == null)
		{
			Debug.LogWarning("myCollider == null");
			return;
		}
		this.myCollider.size = sizeVec;
		if (this.uiCollider != null)
		{
			// Fractions are truncated, so a size of 120.7 gives a sprite width of 120. The z
			// component is used only by the box collider.
			this.uiCollider.width = (int)sizeVec.x;
			this.uiCollider.height = (int)sizeVec.y;
		}
	}

	public void SetUIColiiderVisible(bool visibleState)
	{
		if (visibleState != this.uiCollider.enabled)
		{
			this.uiCollider.enabled = visibleState;
		}
	}

	public void SetEnableCollider(bool enableState)
	{
		if (this.myCollider.enabled != enableState)
		{
			this.myCollider.enabled = enableState;
		}
	}

	public void SetRotateZ(float zEuler)
	{
		this.myTrans.localRotation = Quaternion.Euler(Vector3.forward * zEuler);
	}

	/// <summary>
	/// Does nothing unless the state changes, and curMirrorState starts false.
	/// </summary>
	public void SetMirrorState(bool mirrorState)
	{
		if (this.curMirrorState != mirrorState)
		{
			this.curMirrorState = mirrorState;
			if (this.curMirrorState)
			{
				// Mirroring turns the finger 180 degrees about Y and forces the collider and panel
				// onto the positive x side; unmirroring restores identity rotation and forces them
				// onto the negative x side. The distance from the centre is kept in both cases.
				this.fingerUITrans.localRotation = Quaternion.Euler(new Vector3(0f, 180f, 0f));
				Vector3 localPosition = this.colliderTrans.localPosition;
				if (localPosition.x < 0f)
				{
					localPosition.x = localPosition.x * -1f;
					this.colliderTrans.localPosition = localPosition;
				}
				localPosition = this.panelTrans.localPosition;
				if (localPosition.x < 0f)
				{
					localPosition.x = localPosition.x * -1f;
					this.panelTrans.localPosition = localPosition;
				}
			}
			else
			{
				this.fingerUITrans.localRotation = Quaternion.identity;
				Vector3 localPosition2 = this.colliderTrans.localPosition;
				if (localPosition2.x > 0f)
				{
					localPosition2.x = localPosition2.x * -1f;
					this.colliderTrans.localPosition = localPosition2;
				}
				localPosition2 = this.panelTrans.localPosition;
				if (localPosition2.x > 0f)
				{
					localPosition2.x = localPosition2.x * -1f;
					this.panelTrans.localPosition = localPosition2;
				}
			}
		}
	}

	public void HideFingerUI(bool hideState)
	{
		// The finger object is cached on first use.
		if (this.fingerUIObj == null)
		{
			this.fingerUIObj = this.fingerUITrans.gameObject;
		}
		if (hideState)
		{
			this.fingerUIObj.SetActive(false);
		}
		else
		{
			this.fingerUIObj.SetActive(true);
		}
	}

	public void SetEnableTweenScale(bool enableState)
	{
		if (this.tweenScale.enabled != enableState)
		{
			this.tweenScale.enabled = enableState;
		}
	}

	public delegate void OnClickDelegate();
}
