using System.Collections.Generic;

/// <summary>
/// The bosses the player can see, one per UID, the boss picked for a fight, and the player's boss
/// points and call cooldown.
/// </summary>
public class BossManager
{
	List<Boss> _bossList = new List<Boss>();

	public string selectedBossUID = string.Empty;
	public BOSSFightType selectedFightType;
	public bool canFight = true;
	/// <summary>
	/// Server time until which the player cannot call another boss; 0 when free.
	/// </summary>
	public uint selfBossCreateTime;
	public int point;
	/// <summary>
	/// The point bonus last granted, shown once and then cleared by ProcBOSS.
	/// </summary>
	public int pointOfBonus;
	public int itemOfBonus;
	public int cntOfBonus;

	public int TotalBossCount
	{
		get { return _bossList.Count; }
	}

	/// <summary>
	/// A UID already held is ignored; callers update that boss in place.
	/// </summary>
	public void addBoss(Boss boss)
	{
		if (boss == null || getBoss(boss.bossUID) != null)
			return;
		_bossList.Add(boss);
	}

	public void removeBoss(string bossUID)
	{
		Boss boss = getBoss(bossUID);
		if (boss != null)
			_bossList.Remove(boss);
	}

	public Boss getBoss(string bossUID)
	{
		foreach (Boss boss in _bossList)
		{
			if (boss != null && boss.bossUID == bossUID)
				return boss;
		}
		return null;
	}

	public Boss getBossByIndex(int index)
	{
		if (index < 0 || index >= _bossList.Count)
			return null;
		return _bossList[index];
	}

	public List<string> getAllUID()
	{
		List<string> list = new List<string>();
		foreach (Boss boss in _bossList)
			list.Add(boss.bossUID);
		return list;
	}

	public Boss getCurBossData()
	{
		return getBoss(selectedBossUID);
	}

	/// <summary>
	/// The boss that goes away first comes first.
	/// </summary>
	public void Sort()
	{
		_bossList.Sort((x, y) => x.destroyTime.CompareTo(y.destroyTime));
	}

	/// <summary>
	/// Called every second by TimeCounter. A fight request clears canFight so that repeated taps
	/// send one request; the next tick allows fighting again.
	/// </summary>
	public void checkTime()
	{
		canFight = true;
	}
}
