using System.Collections.Generic;

/// <summary>
/// Friends and pending invitations by pid, the last search result, and the friends already sent a
/// gift today.
/// </summary>
public class FriendManager
{
	/// <summary>
	/// The lists are fetched again when asked for this many seconds after the last fetch.
	/// </summary>
	const int UPDATE_INTERVAL = 60;

	List<Friend> _friendList = new List<Friend>();
	List<FriendInvite> _inviteList = new List<FriendInvite>();
	List<string> _sentGiftList = new List<string>();
	Friend _searchResult = new Friend();
	int _fetchedTime = 0;

	/// <summary>
	/// True when the friend lists should be fetched from the server; the screens clear it when
	/// they ask.
	/// </summary>
	public bool updateFlag = true;

	/// <summary>
	/// A pid already listed replaces the old entry.
	/// </summary>
	public void AddFriend(Friend friend)
	{
		if (friend == null)
			return;
		RemoveFriend(friend.pid);
		_friendList.Add(friend);
	}

	public void RemoveFriend(string pid)
	{
		_friendList.RemoveAll(x => x.pid == pid);
	}

	public void ClearAllFriend()
	{
		_friendList.Clear();
	}

	public Friend GetFriend(string pid)
	{
		return _friendList.Find(x => x.pid == pid);
	}

	public Friend GetFriendByIndex(int index)
	{
		if (index < 0 || index >= _friendList.Count)
			return null;
		return _friendList[index];
	}

	public int GetFriendCount()
	{
		return _friendList.Count;
	}

	public bool isFriend(string pid)
	{
		return GetFriend(pid) != null;
	}

	public void AddInvite(FriendInvite invite)
	{
		if (invite == null)
			return;
		RemoveInvite(invite.pid);
		_inviteList.Add(invite);
	}

	public void RemoveInvite(string pid)
	{
		_inviteList.RemoveAll(x => x.pid == pid);
	}

	public void ClearAllInvite()
	{
		_inviteList.Clear();
	}

	public FriendInvite GetInvite(string pid)
	{
		return _inviteList.Find(x => x.pid == pid);
	}

	public bool isInvited(string pid)
	{
		return GetInvite(pid) != null;
	}

	/// <summary>
	/// Never null: after ClearSearchResult the result has an empty pid.
	/// </summary>
	public Friend GetSearchResult()
	{
		return _searchResult;
	}

	public void SetSearchResult(Friend friend)
	{
		_searchResult = friend == null ? new Friend() : friend;
	}

	public void ClearSearchResult()
	{
		_searchResult = new Friend();
	}

	public void addSentGift(string pid)
	{
		if (!_sentGiftList.Contains(pid))
			_sentGiftList.Add(pid);
	}

	public void clearSentGift()
	{
		_sentGiftList.Clear();
	}

	public bool isSentGift(string pid)
	{
		return _sentGiftList.Contains(pid);
	}

	public int getSentGiftCount()
	{
		return _sentGiftList.Count;
	}

	public List<string> getNotSendGiftList()
	{
		List<string> list = new List<string>();
		foreach (Friend friend in _friendList)
		{
			if (!isSentGift(friend.pid))
				list.Add(friend.pid);
		}
		return list;
	}

	/// <summary>
	/// Called every second by TimeCounter: marks the lists stale UPDATE_INTERVAL seconds after
	/// they were last asked for.
	/// </summary>
	public void checkTime()
	{
		if (updateFlag)
		{
			_fetchedTime = 0;
		}
		else if (++_fetchedTime >= UPDATE_INTERVAL)
		{
			updateFlag = true;
		}
	}
}
