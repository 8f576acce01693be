using System.Collections.Generic;

/// <summary>
/// Gifts from friends in the mailbox (NetDataKey_Gift), kept by UID like notices and temporary
/// items.
/// </summary>
public class GiftManager
{
	GameDataUpdater _gameDataUpdater = new GameDataUpdater();
	public GameDataUpdater gameDataUpdater { get { return _gameDataUpdater; } }

	List<Gift> _giftList = new List<Gift>();

	/// <summary>
	/// A UID already held replaces the old entry.
	/// </summary>
	public void AddGift(Gift gift)
	{
		if (gift == null)
			return;
		RemoveGift(gift.UID);
		_giftList.Add(gift);
	}

	public void RemoveGift(uint UID)
	{
		_giftList.RemoveAll(x => x.UID == UID);
	}

	public void ClearAllGift()
	{
		_giftList.Clear();
	}

	public Gift GetGift(uint UID)
	{
		return _giftList.Find(x => x.UID == UID);
	}

	public int GetGiftCount()
	{
		return _giftList.Count;
	}

	/// <summary>
	/// getIDList, getItemIDList and getItemCountList share one order.
	/// </summary>
	public List<uint> getIDList()
	{
		List<uint> list = new List<uint>();
		foreach (Gift gift in _giftList)
			list.Add(gift.UID);
		return list;
	}

	public List<int> getItemIDList()
	{
		List<int> list = new List<int>();
		foreach (Gift gift in _giftList)
			list.Add(gift.itemID);
		return list;
	}

	public List<int> getItemCountList()
	{
		List<int> list = new List<int>();
		foreach (Gift gift in _giftList)
			list.Add(gift.num);
		return list;
	}

	public bool haveOvertimeGift()
	{
		foreach (Gift gift in _giftList)
		{
			if (TimeCounter.getServerTimeLeft((int)gift.destroyTime) <= 0)
				return true;
		}
		return false;
	}

	public void checkTime()
	{
		_gameDataUpdater.notify(eGameDataUpdate.ON_UPDATE_GIFT_TIME, null);
	}
}

public class Gift
{
	public uint UID;
	public string pid = string.Empty;
	public int itemID;
	public int num;
	public string title = string.Empty;
	public uint destroyTime;
}
