/// <summary>
/// A member of the player's guild; iType is a GuildMemberType value.
/// </summary>
public class GuildMember
{
	public string PID = string.Empty;
	public string nickname = string.Empty;
	public int level;
	public int rank;
	public int cardForce;
	public int cardID;
	public int cardLevel;
	public int lastloginTime;
	public int iType;
	public int iContribution;

	public bool isFriend
	{
		get { return PlayerData.instance.friendMgr.isFriend(PID); }
	}
}
