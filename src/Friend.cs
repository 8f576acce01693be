/// <summary>
/// A player in the friend lists (NetDataKey_RedisInfo).
/// </summary>
public class FriendBase
{
	public string pid = string.Empty;
	public string nickname = string.Empty;
	public int level;
	public int rank;
	public int cardID;
	public int cardLevel;
	public int lastTime;
	public int cardForce;
	public string platformID = string.Empty;
}

public class Friend : FriendBase
{
	public int point;
}

/// <summary>
/// A friend invitation still waiting for an answer.
/// </summary>
public class FriendInvite : FriendBase
{
	/// <summary>
	/// Seconds until the invitation lapses (NetDataKey_FriendInvite.LIFE_TIME).
	/// </summary>
	public int leftTime;
}
