/*
 * Keeps a list of Support entries matched by pid, plus the current MainSupport. AddSupport merges
 * into an existing entry with the same pid instead of adding a duplicate. Lookups scan the list
 * linearly.
 */
using System;
using System.Collections.Generic;

public class SupportManager
{
	public MainSupport currSupportData = new MainSupport();

	private List<Support> _supports = new List<Support>();

	public void AddSupport(Support support)
	{
		Support support2 = GetSupport(support.pid);
		if (support2 != null)
		{
			// Only nickname, level and cardID are refreshed. rank, cardForce, cardLevel and
			// lastTime keep their old values.
			support2.nickname = support.nickname;
			support2.level = support.level;
			support2.cardID = support.cardID;
		}
		else
		{
			_supports.Add(support);
		}
	}

	public Support GetSupport(string pid)
	{
		foreach (Support support in _supports)
		{
			if (support != null && support.pid == pid)
			{
				return support;
			}
		}
		return null;
	}

	public Support GetSupportByIndex(int index)
	{
		if (index < 0 || index >= _supports.Count)
		{
			return null;
		}
		return _supports[index];
	}

	public int GetSupportCount()
	{
		return _supports.Count;
	}

	public void ClearAllSupport()
	{
		_supports.Clear();
	}

	public void Sort(Comparison<Support> SortDelegate)
	{
		_supports.Sort(SortDelegate);
	}
}
