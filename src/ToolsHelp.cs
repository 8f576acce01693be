using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EldaTor;

/// <summary>
/// Small helpers shared by the screens: time text, table strings, colours, list clones and the
/// network check.
/// </summary>
public static class ToolsHelp
{
	//! How long checknet waits for the network to come back.
	private const float CHECK_NET_SECONDS = 3f;

	/// <summary>
	/// Seconds as text. colon: a clock "01:02:03" (hours counted past a day); otherwise the units
	/// that are not zero, "1d 2h 3m 4s". showSecond: whether the seconds are written. Negative
	/// times count as 0.
	/// </summary>
	public static string convertTimeToStr(int second, bool colon = false, bool showSecond = true)
	{
		if (second < 0)
		{
			second = 0;
		}

		int hour = second / 3600;
		int minute = (second % 3600) / 60;
		int sec = second % 60;

		if (colon)
		{
			return showSecond ? string.Format("{0:00}:{1:00}:{2:00}", hour, minute, sec) : string.Format("{0:00}:{1:00}", hour, minute);
		}

		string result = string.Empty;
		if (hour >= 24)
		{
			result += (hour / 24) + "d ";
		}
		if (hour % 24 > 0)
		{
			result += (hour % 24) + "h ";
		}
		if (minute > 0 || (!showSecond && result.Length == 0))
		{
			result += minute + "m ";
		}
		if (showSecond && (sec > 0 || result.Length == 0))
		{
			result += sec + "s";
		}
		return result.TrimEnd();
	}

	public static string[] StringToStrArry(string str, char separator = ',')
	{
		if (string.IsNullOrEmpty(str))
		{
			return new string[0];
		}
		return str.Split(separator);
	}

	/// <summary>
	/// Whether now lies between a table row's start and end time. An empty time sets no bound; a
	/// time that does not read as a date is logged with the table's name and fails the check.
	/// </summary>
	public static bool CheckDateTimeValid(string startTime, string endTime, string tableName)
	{
		DateTime time;
		if (!string.IsNullOrEmpty(startTime))
		{
			if (!DateTime.TryParse(startTime, out time))
			{
				Debug.LogWarning(string.Format("ToolsHelp::CheckDateTimeValid: {0} start time {1}", tableName, startTime));
				return false;
			}
			if (DateTime.Now < time)
			{
				return false;
			}
		}

		if (!string.IsNullOrEmpty(endTime))
		{
			if (!DateTime.TryParse(endTime, out time))
			{
				Debug.LogWarning(string.Format("ToolsHelp::CheckDateTimeValid: {0} end time {1}", tableName, endTime));
				return false;
			}
			if (DateTime.Now > time)
			{
				return false;
			}
		}
		return true;
	}

	//! A hero's level is shown yellow once it has reached its level limit.
	public static Color setLevelColor(PC pc)
	{
		if (pc != null && pc.levelLimit > 0 && pc.level >= pc.levelLimit)
		{
			return Color.yellow;
		}
		return Color.white;
	}

	//! The colour of upgrade step 1..10 on the fuel bar, the skill star colours by threes.
	public static Color getFuelBarColor(int step)
	{
		if (step <= 3)
		{
			return new Color(44.0f / 255.0f, 219.0f / 255.0f, 98.0f / 255.0f);
		}
		if (step <= 6)
		{
			return new Color(41.0f / 255.0f, 164.0f / 255.0f, 255.0f / 255.0f);
		}
		if (step <= 9)
		{
			return new Color(213.0f / 255.0f, 107.0f / 255.0f, 255.0f / 255.0f);
		}
		return new Color(254.0f / 255.0f, 81.0f / 255.0f, 33.0f / 255.0f);
	}

	/// <summary>
	/// count copies of a list's template, beside it under the same parent.
	/// </summary>
	public static List<GameObject> CloneGameObject(GameObject template, int count)
	{
		List<GameObject> list = new List<GameObject>();
		for (int i = 0; i < count; i++)
		{
			GameObject obj = GameObject.Instantiate(template) as GameObject;
			obj.name = template.name + i;
			obj.transform.parent = template.transform.parent;
			obj.transform.localPosition = template.transform.localPosition;
			obj.transform.localScale = template.transform.localScale;
			list.Add(obj);
		}
		return list;
	}

	/// <summary>
	/// Gives a lost network a few seconds to come back; the caller then reads
	/// MainBaseBehaviour.netMgr.connectBreak.
	/// </summary>
	public static IEnumerator checknet()
	{
		float endTime = Time.realtimeSinceStartup + CHECK_NET_SECONDS;
		while (MainBaseBehaviour.netMgr.connectBreak && Time.realtimeSinceStartup < endTime)
		{
			yield return null;
		}
	}
}
