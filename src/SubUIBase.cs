/*
 * Base component for UI sub-panels. It caches its own Transform and GameObject in Awake and offers
 * virtual hooks for setup, input and language text that derived classes override. It shows or
 * hides itself through SetActive and writes text into a child UILabel found by hierarchy path.
 */
using UnityEngine;

public class SubUIBase : MonoBehaviour {
	protected Transform myTrans;	//这个脚本对应的对象的Transform
	protected GameObject myGameObj;	//这个脚本对应的游戏物体

	public bool IsShowing
	{
		get
		{
			return (myGameObj != null && myGameObj.activeSelf);
		}
	}

	void Awake()
	{
		myTrans = this.transform;
		if (myGameObj == null)
		{
			myGameObj = this.gameObject;
		}
	}
	
	public virtual void Initialize()
	{
		//子类自己实现
	}
	
	public virtual bool ProcessInput(GameObject inputObj)
	{
		return false;
	}
	
	public virtual void ProcessLanguage()
	{
		//子类自己实现
	}
	
	public void Show(bool showState)
	{
		// Show and SetUILabel fill the cached references themselves if they are still null.
		// SetActive is called only when the state actually changes.
		if (myGameObj == null)
		{
			myGameObj = this.gameObject;
		}
		if (myGameObj.activeSelf != showState)
		{
			myGameObj.SetActive(showState);
		}
	}
	
	protected void SetUILabel(string hierarchyPath, string str)
	{
		if (myTrans == null)
		{
			myTrans = this.transform;
		}
		Transform uilabelTran = myTrans.Find(hierarchyPath);
		if (uilabelTran == null)
		{
			Debug.LogWarning(hierarchyPath + " not found");
			return;
		}
		UILabel uiLabel = uilabelTran.GetComponent<UILabel> ();
		if (uiLabel == null) 
		{
			Debug.LogWarning("uiLabel == null ");
			return;
		}
		uiLabel.text = str;
	}
}
