/*
 * Serializable card row with no logic, read as plain public fields. It holds model and transform
 * ids, AI, force, class and rank references, upgrade settings with upgradeMat kept as raw text,
 * and five group ids. It also has base stats such as hp, atk, def, attack speed and range, plus
 * matching hpUp, regUp, atkUp and defUp values. Last come three active skill ids, three passive
 * skill ids and a show order.
 */
using UnityEngine;

[System.Serializable]
public class CardRow
{
    public int id;
    public int nameID;
    public int modelID;
    public int heroTransformID;
    public int heroineTransformID;
    public float modelAngle;
    public float autoAIRadius;
    public int AIID;
    public int forceID;
    public int damageAdvantageID;
    public int classID;
    public int useClassAdvantage;
    public int rankID;
    public int upgradeCount;
	/// <summary>
	/// upgradeLimit is the only field given an explicit initial value, so a row that leaves it out
	/// reads as 0.
	/// </summary>
	public int upgradeLimit = 0;
    public string upgradeMat;
    public int heroChangeID;
    public int starNumber;
    public int group1;
    public int group2;
    public int group3;
    public int group4;
    public int group5;
    public int discripID;
    public int expType;
    public int level;
    public int levelMax;			//等級上限
    public int hp;
    public float atk;
    public float def;
    public float aSpd;
    public float aRange;
    public int move;
    public float crit;
    public float pow;
    public float weight;
    public int reg;
    public int sellPrice;
    public float hpUp;
    public float regUp;
    public float atkUp;
    public float defUp;
    public int activeSkill1ID;
    public int activeSkill2ID;
    public int activeSkill3ID;
    public int passiveSkill1ID;
    public int passiveSkill2ID;
    public int passiveSkill3ID;
    public int showOrder;
};
