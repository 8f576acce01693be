using System;

/// <summary>
/// Active skill row. Each effect value has an Up value, its growth per skill level; coChaID lists
/// the partner card ids as "a_b".
/// </summary>
[Serializable]
public class ActiveSkillRow
{
	public int id;
	public int nameID;
	public int discriptionID;
	public string iconIDStr;
	public int typeID;
	public int forceID;
	public float forcePCT;
	public int magicID;
	public int soundType;
	public int sellPrice;
	public int revolutionCount;
	public int expType;
	public int starNum;
	public int rarity;
	public string coChaID;
	public float reloadTime;
	public float reloadTimeUp;
	public float addPower;
	public float addPowerUp;
	public int addPowerType;
	public float finalPowerPCT;
	public float buffTimeSpan;
	public float buffTimeSpaneUp;
	public float buffDmgReducePCT;
	public float buffDmgReducePCTUp;
	public float buffAtk;
	public float buffAtkUp;
	public float buffDef;
	public float buffDefUp;
	public float buffMovePCT;
	public float buffMovePCTUp;
	public float buffCrit;
	public float buffCritUp;
	public float buffCritDmg;
	public float buffCritDmgUp;
	public float buffAtkSpdPCT;
	public float buffAtkSpdPCTUp;
	public float buffAtkRangePCT;
	public float buffHpRcv;
	public float buffHpRcvUp;
	public float buffStealHPPCT;
	public float buffStealHPPCTUp;
	public float buffPush;
	public float buffWeight;
	public float allBuffAddTime;
}
