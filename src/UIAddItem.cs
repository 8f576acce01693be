/*
 * Fills an item-gain popup with the item name and an icon loaded by name. The chip marker is shown
 * only for chips, and the star sprite is named "star" plus the count (3 gives "star3"), hidden
 * when the count is zero or less.
 */
using UnityEngine;

public class UIAddItem : UIAddWhatBase 
{
	public UILabel uiLabel;
	public UITexture icon;
	public UISprite starSprite;
	public GameObject chipObj;

	protected override void V_SetContent(ref UIAddWhatInfo addWhatInfo)
	{
		uiLabel.text = addWhatInfo.itemName;
		IconLoader.Instance.loadIcon(addWhatInfo.iconName, icon);
		
		if (addWhatInfo.isChip)
		{
			chipObj.SetActive(true);
		}
		else
		{
			chipObj.SetActive(false);
		}

		if (addWhatInfo.starNum > 0)
		{
			starSprite.gameObject.SetActive(true);
			starSprite.spriteName = "star"+addWhatInfo.starNum.ToString();
		}
		else
		{
			starSprite.gameObject.SetActive(false);
		}
	}
}
