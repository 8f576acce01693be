/*
 * Shows tutorial tip text on a label and places it at a fixed default position or at a chosen
 * height.
 */
using UnityEngine;

public class UITutorialTip : UITComponentBase
{
	public UILabel uiLabel;

	private Vector3 defaultLocalPos = new Vector3(-266f, -125f, -3f);

	public void SetTip(string text)
	{
		if (this.uiLabel.text != text)
		{
			this.uiLabel.text = text;
		}
	}

	public void SetToDefaultPos()
	{
		this.SetLocalPos(this.defaultLocalPos);
	}

	public void SetPosY(float posY)
	{
		// Only y changes; x and z stay at their defaults.
		this.SetLocalPos(new Vector3(this.defaultLocalPos.x, posY, this.defaultLocalPos.z));
	}
}
