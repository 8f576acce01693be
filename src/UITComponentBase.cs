using UnityEngine;

/// <summary>
/// Base of the tutorial widgets and the story dialog: Initialize caches the transform and game
/// object; SetActive shows or hides the object and remembers the state.
/// </summary>
public class UITComponentBase : MonoBehaviour
{
	protected Transform myTrans;

	protected GameObject myGameObj;

	protected bool curActiveState;

	public Transform MyTrans
	{
		get
		{
			return this.myTrans;
		}
	}

	public bool IsVisible
	{
		get
		{
			return this.curActiveState;
		}
	}

	/// <summary>
	/// The number is not read here; every caller passes 0.
	/// </summary>
	public void Initialize(int index)
	{
		this.myTrans = base.transform;
		this.myGameObj = base.gameObject;
		this.curActiveState = this.myGameObj.activeSelf;
		this.V_Initialize();
	}

	protected virtual void V_Initialize()
	{
	}

	public virtual void SetActive(bool activeState)
	{
		if (this.curActiveState == activeState)
		{
			return;
		}
		this.curActiveState = activeState;
		this.myGameObj.SetActive(activeState);
	}

	public void SetLocalPos(Vector3 pos)
	{
		this.myTrans.localPosition = pos;
	}

	public void SetWorldPos(Vector3 pos)
	{
		this.myTrans.position = pos;
	}
}
