/*
 * PVPFight
 */
public class PVPFightType
{
	public const int NORMAL = 0;	// 通常
	public const int MAX = 1;		// 最大
}
