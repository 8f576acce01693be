/*
 * Shows a gained amount. The icon sprite is picked by event type (BP, EP or money) and the number
 * is drawn with a SpriteNumber; any other event type keeps the previous icon.
 */
using UnityEngine;

public class UIAddEpBpMoney : UIAddWhatBase 
{
	public SpriteNumber spriteNum;
	public UISprite iconSprite;

	protected override void V_SetContent(ref UIAddWhatInfo addWhatInfo)
	{
		if (addWhatInfo.gameEventType == GameEventType.ADD_BP)
		{
			iconSprite.spriteName = "Vindictive";
		}
		else if (addWhatInfo.gameEventType == GameEventType.ADD_EP)
		{
			iconSprite.spriteName = "vigor";
		}
		else if (addWhatInfo.gameEventType == GameEventType.ADD_MONEY)
		{
			iconSprite.spriteName = "gamemoney";
		}
		
		spriteNum.SetNum(addWhatInfo.num);
	}
}
