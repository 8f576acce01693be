/// <summary>
/// A called boss (NetDataKey_Boss) with the player's reward points and the top three of its fight
/// (NetDataKey_BossReward).
/// </summary>
public class Boss
{
	public string bossUID = string.Empty;
	public string ownerPID = string.Empty;
	public string ownerNickname = string.Empty;
	public int bossID;
	public int level;
	public int remainHp;
	public uint validTime;
	public uint destroyTime;
	public uint createTime;
	public int conquernum;

	public int point;
	public int pointdmg;
	public int pointhelpers;
	public int pointlast;
	public int pointfrd;
	public int pointtrigger;
	public int pointdefeat;

	public string name1st = string.Empty;
	public uint card1st;
	public int level1st;
	public int point1st;
	public string name2nd = string.Empty;
	public uint card2nd;
	public int level2nd;
	public int point2nd;
	public string name3rd = string.Empty;
	public uint card3rd;
	public int level3rd;
	public int point3rd;
}
