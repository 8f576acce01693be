/*
 * Dialog box that types its text out with a typewriter effect, pages through the '@'-separated
 * segments of one string, and shows a title and an icon. Showing and hiding scale the transform
 * between zero and one, while the object itself stays active after V_Initialize.
 */
using UnityEngine;

public class UIDialog : UITComponentBase
{
	public MyTypeWriterEffect textWriter;
	public UILabel titleText;
    public UITexture icon;
    string curIconName = string.Empty;

    /// <summary>
    /// True when the typewriter component is disabled, which is taken to mean the current segment
    /// is fully written.
    /// </summary>
    public bool IsWriterEffectFinished
    {
        get { return !textWriter.enabled; }
    }

	private string[] departDialogText;
	private int departDialogIndex = 0;

	protected override void V_Initialize()
	{
		// US text types three times faster, at 120 instead of 40 characters per second.
		if (LanguageMgr.instance.getLanguageDef() == "US")
		{
			textWriter.charsPerSecond = 120;
		}
		else
		{
			textWriter.charsPerSecond = 40;		
		}
		
		myGameObj.SetActive(true);
		myTrans.localScale = Vector3.zero;
		curActiveState = false;
	}
	
	public override void SetActive(bool activeState)
	{
		if (curActiveState == activeState)
		{
			return;
		}
		curActiveState = activeState;
		
		if (curActiveState == true)
		{
			myTrans.localScale = Vector3.one;
		}
		else
		{
			myTrans.localScale = Vector3.zero;
		}
	}
	
	/// <summary>
	/// 为了增加服务器发来字符串的可读性，所以词条之间加了一个"@"字符
	/// 应该在这里将这个字符屏蔽掉
	/// </summary>
	public void SetDialog(string dialogText)
	{
		if (textWriter == null)
		{
			Debug.LogWarning("textWriter == null");
			return;
		}

		departDialogIndex = 0;
		departDialogText = dialogText.Split ("@"[0]);
		if (departDialogText.Length > 0)
		{
			SetCurDialog(departDialogText[0]);
		}
	}

	public bool UpdateNextDialog()
	{
		// Moves to the next '@' segment and returns false once past the last one; for "a@b" the
		// first call returns true and the second returns false.
		departDialogIndex ++;
		if (departDialogIndex < departDialogText.Length)
		{
			SetCurDialog(departDialogText[departDialogIndex]);
			return true;
		}
		
		return false;
	}

	private void SetCurDialog(string dialogText)
	{
		if (textWriter == null)
		{
			Debug.LogWarning("textWriter == null");
			return;
		}
		
		if (AntiLackTextControl.Instance != null)
		{
			AntiLackTextControl.Instance.SetText(dialogText);
		}
		
		textWriter.reset(dialogText);
	}

	public void SetTitle(string text)
	{
		if (titleText == null)
		{
			Debug.LogWarning("titleText == null");
			return;
		}
		titleText.text = text;
	}
    
    public void SetIcon(string iconName)
    {
        if (icon == null)
        {
            Debug.LogWarning("icon == null");
            return;
        }

        if (curIconName != iconName)
        {
            IconLoader.Instance.loadIcon(iconName, icon);
            curIconName = iconName;
        }
    }
}
