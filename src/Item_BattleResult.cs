/*
 * Fills one reward slot: loads the icon, sets the count text, tints the frame, and shows or hides
 * the star and chip parts.
 */
using UnityEngine;

public class Item_BattleResult : MonoBehaviour
{
	public UITexture icon;
	public UILabel label;
	public GameObject chipObj;
	public UISprite chipBGSprite;
	public UISprite starSprite;
	public UISprite frameSprite;
	
	public Transform myTrans;
	
	public void SetContent(string iconName, string itemNumStr, bool isChip, int starNum, Color frameColor)
	{
		// Missing references are logged and skipped, except the star sprite, which is skipped
		// silently.
		if(icon != null)
		{
			IconLoader.Instance.loadIcon(iconName, icon);
		}
		else
		{
			Debug.LogWarning("icon = null in Item_BattleResult");
		}
		
		if(label != null)
		{
			label.text = itemNumStr;
		}
		else
		{
			Debug.LogWarning("label = null in Item_BattleResult");
		}
		
		if(frameSprite != null)
		{
			frameSprite.color = frameColor;
		}
		else
		{
			Debug.LogWarning("frameSprite = null in Item_BattleResult");
		}
		
		if(starSprite != null)
		{
			// The sprite named "star" plus the count is shown only for counts above 0.
			if(starNum > 0)
			{
				starSprite.spriteName = "star" + starNum.ToString();
				starSprite.gameObject.SetActive(true);
			}
			else
			{
				starSprite.gameObject.SetActive(false);
			}
		}
		
		if(chipObj != null)
		{
			// Chips reuse the frame color for their background.
			if(isChip)
			{
				chipObj.SetActive(true);
				if(chipBGSprite != null)
				{
					chipBGSprite.color = frameColor;
				}
				else
				{
					Debug.LogWarning("chipBGSprite = null in Item_BattleResult");
				}
			}
			else
			{
				chipObj.SetActive(false);
			}
		}
		else
		{
			Debug.LogWarning("chipObj = null");
		}
	}
}
