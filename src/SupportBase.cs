/// <summary>
/// Player fields shared by support entries. isFriend asks the friend manager about pid on each
/// read.
/// </summary>
public class SupportBase
{
	public int level;

	public int rank;

	public int cardForce;

	public string pid = string.Empty;

	public string nickname = string.Empty;

	public bool isFriend
	{
		get
		{
			return PlayerData.instance.friendMgr.isFriend(pid);
		}
	}
}
