/*
 * Animates an experience gain on a level slider. SetData stores the start and the amount to add,
 * and StartProcessResult resets the labels and starts WaitAddExp, which raises the total each
 * frame and levels up as the bar passes full. Level thresholds are table rows read through the
 * column chosen by ExpType. At the end, or when skipped, CaculateFinalResult rebuilds the final
 * level, bar and labels from startExp plus the added amount alone.
 */
using UnityEngine;
using System.Collections;

public class ExpResultStep : ResultStep
{
	public UISlider sliderBar;
	public UILabel levelLabel;
	public UILabel nextExpLabel;
	public UILabel addedExpLabel;
	
	int curLevel = 1;
	int lastLevel = -1;
	
	float targetAddExp;
	float extraAddExp = 0.001f;
	float curTotalExp;
	float startExp;
	
	EXPType expType;
	
	public EXPType ExpType
	{
		get {	return expType;	}
		set {	expType = value;}
	}
	
	LevelRow curLevelData;
	LevelRow nextLevelData;
	float curExpPrecent;
	float curAddedExp;
	int curLevelMapExp;
	int nextLevelMapExp;
	float deltaExp;
	
	/// <summary>
	/// Keeps the looping sound from outliving a hidden step; the audio instance is touched only if
	/// one exists.
	/// </summary>
	void OnDisable()
	{
		StopAllCoroutines();

		if(UIAudio.HavingInstance)
			UIAudio.Instance.StopLoopSound();
	}
	
	/// <summary>
	/// The start level is raised to at least 1. With a positive maxLevel above it, the gain is
	/// capped at maxLevel's threshold: a threshold of 1000, startExp 800 and targetExp 500 give
	/// 200.
	/// </summary>
	public void SetData(int startLevel, float startExp, float targetExp, int maxLevel = 0)
	{
		curLevel = startLevel;
		if(curLevel < 1)
			curLevel = 1;
		
		this.startExp	= startExp;
		curTotalExp		= startExp;
		
		if(startLevel < maxLevel && maxLevel > 0)
		{
			LevelRow lr = GetLevelData(maxLevel);
			float	maxMapExp = GetEXPFromData(lr);
			float	neededLimitExp = maxMapExp - startExp;
			
			if(targetExp > neededLimitExp)
			{
				targetExp = neededLimitExp;
			}
		}
		
		targetAddExp = targetExp + extraAddExp;
	}
	
	public override void StartProcessResult()
	{
		isResultProcessFinished = false;
		levelLabel.text = curLevel.ToString();

		if(addedExpLabel != null) 
			addedExpLabel.text = ((int)targetAddExp).ToString();
		
		// Forces the coroutine to load fresh level rows on its first frame instead of reusing rows
		// from an earlier run.
		lastLevel		= -1;
		nextLevelData	= null;

		if(nextExpLabel != null)
			nextExpLabel.text = string.Empty;
		
		StartCoroutine( WaitAddExp() );
	}
	
	IEnumerator WaitAddExp()
	{
		UIAudio.Instance.PlaySoundLoop( UISound.GetEXP);
		
		
		curAddedExp = 0;
		while(curAddedExp <= targetAddExp)
		{
			// On a level change, the prefetched row is reused, the total is raised to this level's
			// threshold if it lies below it, and the next level is prefetched; without a next
			// level the bar fills and the loop ends.
			if(curLevel != lastLevel)
			{
				if(nextLevelData != null)
					curLevelData = nextLevelData;
				else
					curLevelData = GetLevelData(curLevel);
				
				if(curLevelData == null)
				{
					// 현재 레벨이 마지막 레벨일 때
					if(lastLevel != -1)
						SetLevelText(lastLevel);
					break;					
				}
				
				curLevelMapExp = GetEXPFromData(curLevelData);
				if(curTotalExp < curLevelMapExp)
				{
					Debug.LogWarning("curTotalExp " + curTotalExp);
					Debug.LogWarning("curLevelMapExp " + curLevelMapExp);
					Debug.LogWarning("curLevel " + curLevel);
					curTotalExp = curLevelMapExp;
				}
					
				
				nextLevelData = GetLevelData(curLevel+1);
				if(nextLevelData != null)
				{
					nextLevelMapExp = GetEXPFromData(nextLevelData);
				}
				else
				{
					// 마지막 레벨일 때
					sliderBar.value = 1;
					SetLevelText(curLevel);
					if(nextExpLabel != null)
						nextExpLabel.text = "0";
					break;
				}
				
				lastLevel = curLevel;
			}
			
			// A level's whole span fills in about half a second whatever its size: a span of 400
			// at 0.016 s per frame adds 12.8.
			deltaExp = (nextLevelMapExp - curLevelMapExp) * Time.deltaTime * 2.0f;
			if(deltaExp < 0)
			{
				Debug.LogWarning("deltaExp < 0 " + deltaExp);
				deltaExp = 1;
			}
			
			curAddedExp += deltaExp;
			curTotalExp += deltaExp;

			// Past the target, the total snaps to the exact end value.
			if(curAddedExp > targetAddExp)
			{
				curTotalExp	= startExp + targetAddExp;
			}
			
			curExpPrecent = CaculateExpPercent(curLevelMapExp, nextLevelMapExp, curTotalExp);
			
			// The bar wraps past full; at most one level is gained per frame.
			if(curExpPrecent > 1.0f)
			{
				curExpPrecent--;
				curLevel++;
				
				SetLevelText(curLevel);
			}
				
			sliderBar.value = curExpPrecent;
			yield return 0;
		}
		
		// Every loop exit, breaks included, ends here, so the final state is always recomputed.
		CaculateFinalResult();

		isResultProcessFinished = true;	
				
		UIAudio.Instance.StopLoopSound();
	}
	
	void SetLevelText(int level)
	{
		if(levelLabel != null)
			levelLabel.text = level.ToString();
	}
	
	/// <summary>
	/// Reads the threshold column selected by expType; a null row or an unmatched type gives 0.
	/// </summary>
	int GetEXPFromData(LevelRow levelData)
	{
		if(levelData == null)
		{
			Debug.LogWarning("levelData == null");
			return 0;
		}
		
		if(expType == EXPType.playerExp)
			return levelData.playerExp;
		else if(expType == EXPType.skillExp1)
			return levelData.skillExp1;
		else if(expType == EXPType.skillExp2)
			return levelData.skillExp2;
		else if(expType == EXPType.skillExp3)
			return levelData.skillExp3;
		else if(expType == EXPType.skillExp4)
			return levelData.skillExp4;
		else if(expType == EXPType.skillExp5)
			return levelData.skillExp5;
		else if(expType == EXPType.type1Exp)
			return levelData.type1Exp;
		else if(expType == EXPType.type2Exp)
			return levelData.type2Exp;
		else if(expType == EXPType.type3Exp)
			return levelData.type3Exp;
		else if(expType == EXPType.type4Exp)
			return levelData.type4Exp;
		else if(expType == EXPType.type5Exp)
			return levelData.type5Exp;
		
		Debug.LogWarning("can't get exp from GetEXPFromData()");
		return 0;
	}
	
	/// <summary>
	/// Progress between thresholds: 100, 300 and a total of 250 give 0.75. A span that is not
	/// positive gives 0.
	/// </summary>
	float CaculateExpPercent(int curLevelMaxExp, int nextLevelMaxExp, float curTotalExp)
	{
		if(nextLevelMaxExp > curLevelMaxExp)
		{
			return (float)(curTotalExp - curLevelMaxExp) /(nextLevelMaxExp - curLevelMaxExp);
		}
		else
			return 0;
	}
	
	LevelRow GetLevelData(int level)
	{
		LevelRow item = TableManager.GetItem<LevelTable, LevelRow>((uint)level);
		if(item == null)
		{
			Debug.LogWarning("levelData == null in GetLevelData()");
			return null;
		}
		else
		{
			return item;
		}
	}
	
	/// <summary>
	/// Remaining experience for the level after curLevel, floored at 0, and 0 when no such row
	/// exists.
	/// </summary>
	void SetLackExpForNextLevel()
	{
		if(nextExpLabel != null)
		{
			int lackExp;
			LevelRow nLevelData = GetLevelData(curLevel+1);
			if(nLevelData == null)
				lackExp = 0;
			else
			{
				int nextLevelMaxExp = GetEXPFromData(nLevelData);
				lackExp = nextLevelMaxExp - ((int)startExp + (int)targetAddExp);
				if(lackExp < 0)
					lackExp = 0;
			}
			nextExpLabel.text = lackExp.ToString();
		}
	}
	
	/// <summary>
	/// Walks up from curLevel until a threshold reaches the final total and shows the level before
	/// it: thresholds 500, 800 and 1200 for levels 3 to 5 and a total of 900 give level 4 at 0.25.
	/// If the rows run out, the last existing level gets a full bar.
	/// </summary>
	void CaculateFinalResult()
	{		
		float totalExp = startExp + targetAddExp;
		nextLevelData = curLevelData = GetLevelData(curLevel);
		if(curLevelData == null)
		{
			Debug.LogWarning("curLevelData == null in StartProcessResult()");
			isResultProcessFinished = true;
			return;
		}
		int	index = curLevel;
		nextLevelMapExp = GetEXPFromData(nextLevelData);

		bool	loopingStop = true;
		while(nextLevelMapExp < totalExp)
		{
			index++;
			nextLevelData = GetLevelData(index);
			if(nextLevelData == null)
			{
				loopingStop = false;
				break;
			}
			nextLevelMapExp = GetEXPFromData(nextLevelData);
		}

		// 레벨 1~(templatelevelmax-1)
		if(loopingStop)
		{
			curLevel = index - 1;
			curLevelData = GetLevelData(curLevel);
			curLevelMapExp = GetEXPFromData(curLevelData);
				
			sliderBar.value = CaculateExpPercent(curLevelMapExp, nextLevelMapExp, (int)(totalExp));
		}
		// 마지막 레벨, 풀 슬라이드
		else
		{
			curLevel = index - 1;
			sliderBar.value = 1;
		}
		
		levelLabel.text = curLevel.ToString();
		
		SetLackExpForNextLevel();
	}
	
	protected override void V_DirectDoneResultProcess()
	{
		StopAllCoroutines();
		UIAudio.Instance.StopLoopSound();
		
		CaculateFinalResult();

		isResultProcessFinished = true;
	}
}
