/*
 * Serializable per-level row of plain integer columns: experience values for the player, five
 * types and five skills, followed by maximum caps; it has no logic.
 */
using System;

[Serializable]
public class LevelRow
{
	public int id;
	public int playerExp;
	public int type1Exp;
	public int type2Exp;
	public int type3Exp;
	public int type4Exp;
	public int type5Exp;
	public int skillExp1;
	public int skillExp2;
	public int skillExp3;
	public int skillExp4;
	public int skillExp5;
	public int maxEp;
	public int maxBp;
	public int maxFriend;
	public int maxSupport;
	public int maxCard;
	public int maxDeck;
	public int maxItem;
	public int maxSkill;
	public int maxAp;
	public int maxCp;
	public int maxHonor;
}
