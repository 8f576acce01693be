using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EldaTor;

/// <summary>
/// The hero door's draw: LotteryResultReply leaves the result in the statics below, and Open
/// plays it one item at a time (the proc's cue shows each item's name) until the end or a skip,
/// then hands over to the result window. Dispose empties the result for the next draw.
/// </summary>
public class HeroDoorOpener
{
	//! How long each drawn item is shown before the next.
	private const float CUE_SECONDS = 1.5f;

	public static int lotteryID;
	public static int type;
	public static List<int> itemList = new List<int>();
	public static List<int> cntList = new List<int>();
	public static Dictionary<int, int> addedDict = new Dictionary<int, int>();
	public static Dictionary<int, int> cumulativeDict = new Dictionary<int, int>();
	public static int difference;
	public static bool isCreateNotice;

	private bool _skip = false;

	public IEnumerator Open(GameObject skipBtn, Action onResult, Action<int> onCue)
	{
		_skip = false;
		MainBaseBehaviour.procMgr.showWaiting(false);
		MainBaseBehaviour.procMgr.showLoading(false);
		skipBtn.SetActive(true);

		for (int i = 0; i < itemList.Count && !_skip; i++)
		{
			onCue(i);
			float endTime = Time.time + CUE_SECONDS;
			while (!_skip && Time.time < endTime)
			{
				yield return null;
			}
		}

		skipBtn.SetActive(false);
		MainBaseBehaviour.procMgr.pauseShowDoneWnd(false);
		onResult();
	}

	public void Skip()
	{
		_skip = true;
	}

	public void Dispose()
	{
		itemList.Clear();
		cntList.Clear();
		addedDict.Clear();
		cumulativeDict.Clear();
	}
}
