using System.Collections.Generic;

/// <summary>
/// Social-network friends already invited (ids prefixed "_FB_" or "_LN_") and the invite counts.
/// </summary>
public class SocialManager
{
	List<string> _recordList = new List<string>();

	public int totalInviteCount;
	public int dailyInviteCount;

	public void addRecord(string id)
	{
		if (!_recordList.Contains(id))
			_recordList.Add(id);
	}

	public void clearAllRecord()
	{
		_recordList.Clear();
	}

	/// <summary>
	/// False for a friend already invited.
	/// </summary>
	public bool canInvite(string id)
	{
		return !_recordList.Contains(id);
	}
}
