/*
 * Number displays. UINum is a base with a no-op SetNum, LabelNumber writes the value as text, and
 * SpriteNumber draws up to six digits with one sprite each. SpriteNumber collects its assigned
 * digit sprites in order on Awake and hides them all by zero scale. On SetNum it shows as many as
 * the number has digits, names each sprite from spriteHeadName plus the digit, and asks an
 * optional UIHorizontalCenterGrid to centre them.
 */
using UnityEngine;
using System.Collections.Generic;

public class UINum : MonoBehaviour
{
	public virtual void SetNum(int num)
	{ }
}

public class LabelNumber : UINum
{
	public UILabel moneyLabel;
	
	public override void SetNum(int num)
	{
		moneyLabel.text = num.ToString();
	}
}

public class SpriteNumber : UINum
{
	public UISprite firstNum;
	public UISprite secendNum;
	public UISprite thirdNum;
	public UISprite forthNum;
	public UISprite fifthNum;
    public UISprite sixthNum;
	public UIHorizontalCenterGrid centerGrid;
	public string spriteHeadName = string.Empty;	//数字sprite的头名字，比如num1_1的头名字为num1_，num3_2的头名字为num3_
	
	/// <summary>
	/// Holds only the non-null digit sprites, so index i is not always the i-th named field when
	/// some fields are unassigned.
	/// </summary>
	private List<Transform> numTransList = new List<Transform>();	//每一个UISprite的transform

	void Awake()
	{
		Init ();
	}

	public void Init()
	{
		if (firstNum != null)
		{
			numTransList.Add(firstNum.transform);
		}
		if (secendNum != null)
		{
			numTransList.Add(secendNum.transform);
		}
		if (thirdNum != null)
		{
			numTransList.Add(thirdNum.transform);
		}
		if (forthNum != null)
		{
			numTransList.Add(forthNum.transform);
		}
		if (fifthNum != null)
		{
			numTransList.Add(fifthNum.transform);
		}
        if (sixthNum != null)
        {
            numTransList.Add(sixthNum.transform);
        }
		
		HideAllNumObj ();
	}
	
	/// <summary>
	/// 隐藏每一位上的数字
	/// </summary>
	private void HideAllNumObj()
	{
		for (int i=0; i<numTransList.Count; i++)
		{
			numTransList[i].localScale = Vector3.zero;
		}
	}
	
	/// <summary>
	/// 显示grid中部分数字，并且让显示出来的数字居中
	/// </summary>
	private void ShowNumTrans(int transNum)
	{
		// Digits beyond the collected sprites only log a warning, and the grid is still asked to
		// lay out transNum entries.
		for (int i=0; i<transNum; i++)
		{
			if (i < numTransList.Count)
			{
				numTransList[i].localScale = Vector3.one;
			}
			else
			{
				Debug.LogWarning("transNum >= numTransList.Count "+transNum);
			}
		}

		if (centerGrid != null)
		{
			centerGrid.Reposition(transNum);
		}
	}
	
	public override void SetNum(int num)
	{
		//先将数字归0
		HideAllNumObj ();
		
		// Digits are taken most significant first, so 472 shows three sprites set to 4, 7 and 2.
		// Values of 1,000,000 and above match no branch and leave every digit hidden.
		if (num < 10)
		{
			ShowNumTrans(1);
			ChangeSpriteName(firstNum, (num % 10).ToString());
		}
		else if (num < 100)
		{
			ShowNumTrans(2);
			ChangeSpriteName(firstNum, (num/10%10).ToString());
			ChangeSpriteName(secendNum, (num%10).ToString());
		}
		else if (num < 1000)
		{
			ShowNumTrans(3);
			ChangeSpriteName(firstNum, (num/100%10).ToString());
			ChangeSpriteName(secendNum, (num/10%10).ToString());
			ChangeSpriteName(thirdNum, (num%10).ToString());
		}
		else if (num < 10000)
		{
			ShowNumTrans(4);
			ChangeSpriteName(firstNum, (num/1000%10).ToString());
			ChangeSpriteName(secendNum, (num/100%10).ToString());
			ChangeSpriteName(thirdNum, (num/10%10).ToString());
			ChangeSpriteName(forthNum, (num%10).ToString());
		}
		else if (num < 100000)
		{
			ShowNumTrans(5);
			ChangeSpriteName(firstNum, (num/10000%10).ToString());
			ChangeSpriteName(secendNum, (num/1000%10).ToString());
			ChangeSpriteName(thirdNum, (num/100%10).ToString());
			ChangeSpriteName(forthNum, (num/10%10).ToString());
			ChangeSpriteName(fifthNum, (num%10).ToString());
		}
        else if (num < 1000000)
        {
            ShowNumTrans(6);
            ChangeSpriteName(firstNum, (num / 100000 % 10).ToString());
            ChangeSpriteName(secendNum, (num / 10000 % 10).ToString());
            ChangeSpriteName(thirdNum, (num / 1000 % 10).ToString());
            ChangeSpriteName(forthNum, (num / 100 % 10).ToString());
            ChangeSpriteName(fifthNum, (num / 10 % 10).ToString());
            ChangeSpriteName(sixthNum, (num % 10).ToString());
        }
	}
	
	private void ChangeSpriteName(UISprite uiSprite, string spriteName)
	{
		if (uiSprite == null)
		{
			Debug.LogWarning("uiSprite == null in ChangeSpriteName()");
			return;
		}
		
		if (uiSprite.spriteName != spriteName)
		{
			// The stored name is the head plus the digit, so head "num2_" with digit 7 gives
			// "num2_7".
			uiSprite.spriteName = spriteHeadName + spriteName;
		}
	}
}
