/*
 * Counts a UINum display up from 0 to GoalNum over roughly TimeSpan seconds with a looping coin
 * sound, or sets it at once for goals of 10 or less. Skipping stops the count and shows the goal.
 */
using UnityEngine;
using System.Collections;

public class IncreaseNumResultStep : ResultStep
{
	public UINum uiNum;
	UISound coinSound = UISound.GetCoin;
	protected int goalNum;
	float timeSpan = 2f;
	
	public UISound CoinSound { get { return coinSound; }
		set { coinSound = value; }
	}
	
	public float TimeSpan { get { return timeSpan; }
		set { timeSpan = value; }
	}
	public int GoalNum { get { return goalNum; }
		set { goalNum = value; }
	}
	
	//====================// 초기화

	void OnDestroy()
	{
		StopAllCoroutines();
	}
	
	//====================// 작업관련

	public override void StartProcessResult()
	{
		isResultProcessFinished = false;
		
		// 소수의 숫자면 1프레임에 끝낸다
		if(goalNum <= 10)
		{
			uiNum.SetNum(goalNum);
			isResultProcessFinished = true;
		}
		else
			StartCoroutine( WaitResultProcess() );
	}
	
	protected override void V_DirectDoneResultProcess()
	{
		StopAllCoroutines();
		UIAudio.Instance.StopLoopSound();
		
		uiNum.SetNum(goalNum);
	}
	
	IEnumerator WaitResultProcess()
	{
		UIAudio.Instance.PlaySoundLoop(coinSound);
		uiNum.SetNum(0);
		
		// The step is fixed from the first frame's time: a goal of 1000, 0.02 s and a 2 s span
		// give 10 per frame.
		float deltaMoney = goalNum * Time.deltaTime / timeSpan;
		
		float curMoney = 0;
		while(curMoney < goalNum)
		{
			curMoney += deltaMoney;
			
			uiNum.SetNum((int)curMoney);

			yield return 0;
		}

		// Truncation and overshoot are corrected by showing the exact goal.
		uiNum.SetNum(goalNum);

		isResultProcessFinished = true;	
		UIAudio.Instance.StopLoopSound();
	}
}
