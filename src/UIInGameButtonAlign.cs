using UnityEngine;
using System.Collections.Generic;
public class UIInGameButtonAlign : MonoBehaviour 
{
	/// <summary>
	/// Left places the buttons at the screen's left edge and Right at its right edge.
	/// </summary>
	public enum DALMEBEXButtonAlighType
	{
		Left = 0,
		Right,
	}

	public List<Transform> buttonList = new List<Transform>();
	public Transform alignRoot;
	public DALMEBEXButtonAlighType alighType;
	public float buttonSize;
	public float intervalHorizonSize;
	public float intervalVeritcalSize;

	public TweenPosition tweenPos;

	public void StartAlign()
	{
		StartAlignDALMEBEXVersion();
	}

	/// <summary>
	/// Start Align for DALMEBEX SkillButton's tween effect.
	/// </summary>
	private void StartAlignDALMEBEXVersion()
	{
		float screenWidth = Screen.width;//960
	
		// Uses the first registered NGUI camera, so at least one UICamera must exist.
		Camera uiCamera = (Camera)UICamera.list[0].cachedCamera;
		Vector3 tweenToPos = Vector3.zero;
		
		/// calculate the tween position for align button.
		// left means left part of screen.
		if (alighType == DALMEBEXButtonAlighType.Left)
		{
			// Screen x of 0 or Screen.width gives the world x of the matching screen edge, and
			// only x is copied to alignRoot.
			tweenToPos = uiCamera.ScreenToWorldPoint(new Vector3(0.0f, Screen.height, 1.0f));
		}
		// right means right part of screen.
		else
		{
			tweenToPos = uiCamera.ScreenToWorldPoint(new Vector3(screenWidth, Screen.height, 1.0f));
		}
		alignRoot.position = new Vector3(tweenToPos.x, alignRoot.position.y, alignRoot.position.z);


		/// setup the button's FROM  , TO position for tween.
		float addDis = 10f;
		if (alighType == DALMEBEXButtonAlighType.Left)
		{
			Vector3 oldPos = alignRoot.localPosition;
			
			// With buttonSize 100, the left tween runs from edge - 60 to edge + 60.
			tweenPos.from = new Vector3(oldPos.x - (buttonSize * 0.5f + addDis), tweenPos.from.y, tweenPos.from.z);
			tweenPos.to = new Vector3(oldPos.x + (buttonSize * 0.5f + addDis), tweenPos.to.y, tweenPos.to.z);
		}
		else
		{
			Vector3 oldPos = alignRoot.localPosition;

			// The right side starts twice the margin offscreen, for example edge + 70 to edge - 60
			// with buttonSize 100.
			tweenPos.from = new Vector3(oldPos.x + (buttonSize * 0.5f + addDis*2), tweenPos.from.y, tweenPos.from.z);
			tweenPos.to = new Vector3(oldPos.x - (buttonSize * 0.5f + addDis), tweenPos.to.y, tweenPos.to.z);
			
		}
		// Placed at the start point so the tween begins from offscreen.
		alignRoot.localPosition = tweenPos.from;
	}

	/// <summary>
	/// Start Align for all FA skill buttons.
	/// FA fixed scale 16 : 9
	/// </summary>
	private void StartAlignFA1Version()
	{
		float screenWidth = Screen.width;//960
		float nScreenWidthHalf = screenWidth * 0.5f;
		// Caps the usable width at 16:9, for example 540 * 16 / 9 = 960. The integer division
		// drops any remainder first, so a height of 1080 gives 120 * 16.
		float fixedScrrenWidth = Screen.height / 9 * 16;// 540 / 9 * 16 = 960
		if (screenWidth > fixedScrrenWidth)
			screenWidth = fixedScrrenWidth;
		float screWHalf = screenWidth * 0.5f;
		Camera uiCamera = (Camera)UICamera.list[0].cachedCamera;
		Vector3 toPos = Vector3.zero;

		/// calculate the tween position for align button.
		// left means left part of screen.
		if (alighType == DALMEBEXButtonAlighType.Left)
		{
			toPos = uiCamera.ScreenToWorldPoint(new Vector3(nScreenWidthHalf - screWHalf, Screen.height, 1.0f));
		}
		// right means right part of screen.
		else
		{
			toPos = uiCamera.ScreenToWorldPoint(new Vector3(nScreenWidthHalf + screWHalf, Screen.height, 1.0f));
		}
		alignRoot.position = new Vector3(toPos.x, alignRoot.position.y, alignRoot.position.z);


		/// setup the button's FROM  , TO position for tween.
		if (tweenPos != null)
		{
			tweenPos.to = alignRoot.localPosition;
		}

		// Multiplies the field in place, so calling this twice scales buttonSize twice.
		buttonSize *= buttonList[0].localScale.x;
		float horizonIntervalDistance = intervalHorizonSize + buttonSize * 0.5f;

		Vector3 posFirst = Vector3.zero;
		if (alighType == DALMEBEXButtonAlighType.Left)
		{
			posFirst = new Vector3(horizonIntervalDistance, buttonList[0].localPosition.y, buttonList[0].localPosition.z);
		}
		else
		{
			posFirst = new Vector3(-horizonIntervalDistance, buttonList[0].localPosition.y, buttonList[0].localPosition.z);
		}
		buttonList[0].localPosition = posFirst;

		// ipad screen width/height rate is 3:2 (3.75 can't verify);
		// if 3:2, the skillButtons will align 3*2	
		// else, the skillButtons will align 2*3
		float nScreenRate = (float)Screen.width / (float)Screen.height;
		int i;
		// Ratios of 1.7 or more, and every right-aligned layout, stack the buttons vertically,
		// while narrower left layouts place them in a row.
		if (nScreenRate >= 1.7f || alighType == DALMEBEXButtonAlighType.Right)
		{
			for (i = 1; i < buttonList.Count; i++)
			{
				buttonList[i].localPosition = posFirst + (Vector3.down) * (buttonSize + intervalVeritcalSize) * i;
			}
		}
		else
		{
			for (i = 1; i < buttonList.Count; i++)
			{
				buttonList[i].localPosition = posFirst + (Vector3.right) * (buttonSize + intervalHorizonSize) * i;
			}
		}
	}
}
