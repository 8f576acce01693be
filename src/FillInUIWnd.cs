/*
 * Puts an already present scene object under window control instead of building its own content:
 * it finds the root by name, points the root's UIAnchor at the process manager's UI camera, and
 * keeps the first sprite below the first panel as the background. Visibility then just toggles
 * that root.
 */
using UnityEngine;
using EldaTor;

class FillInUIWnd: WndBase
{
	GameObject _Root;
	string _strRootName;

	GameObject _bg;
	public GameObject GetBg()
	{
		return _bg;
	}

	public FillInUIWnd(ProcBase proc) : base(proc)
	{
		_prefabName = "Fight/BGRoot";
		_anchor = UIAnchor.Side.Center;
		_bUIRoot = true;
		_pixelPerfect = false;
	}

	public FillInUIWnd(ProcBase proc, string strPrefabName, string strRootName) : base(proc)
	{
		_prefabName = strPrefabName;
		_anchor = UIAnchor.Side.Center;
		_bUIRoot = true;
		_pixelPerfect = false;
		_strRootName = strRootName;
	}

	override protected void V_Create()
	{
		// Any missing link in the root, anchor, panel and sprite chain ends the search early and
		// leaves _bg null, so GetBg can return null.
		_Root = GameObject.Find(_strRootName);
		if (_Root)
		{
			UIAnchor ac = _Root.GetComponentInChildren<UIAnchor>();
			if (ac == null)
				return;
			ac.uiCamera = MainBaseBehaviour.procMgr.UICamera;
			UIPanel panel = ac.gameObject.GetComponentInChildren<UIPanel>();
			if (panel == null)
				return;
			UISprite sprite = panel.GetComponentInChildren<UISprite>();
			if (sprite == null)
				return;
			_bg = sprite.gameObject;
		}
	}

	override protected void V_Destroy()
	{
	}

	override protected void V_postVisible(bool bVisible)
	{
		// Does nothing if V_Create never found the root.
		if (_Root)
			_Root.SetActive(bVisible);
	}

	override protected bool V_OnNguiWndEvent(aNguiEvent e)
	{
		return false;
	}
}
