/*
 * Exposes a CardRow as an INormalGuyRow, mostly by handing its fields straight through. The row
 * setter must be given a CardRow before any getter is read, because every getter dereferences it.
 * The fixed properties compute derived stats in three steps. First they take the row's base value
 * plus its per-level growth times levelMax. Then they add flat and growth×10 bonuses from each of
 * the three passive skills that can be found. Last, they add an upgrade bonus from a FormulaTable
 * row, picked by a per-stat offset plus starNumber, in the param column picked by upgradeCount.
 */
using UnityEngine;

public class GoodGuyRow : INormalGuyRow
{
	/// <summary>
	/// Backing CardRow; it can only be replaced through the row setter and is never exposed
	/// directly.
	/// </summary>
	private CardRow _row;


	public GoodGuyRow()
	{
	
	}

	/// <summary>
	/// Write-only; assigning a new CardRow changes the results of every getter, including the
	/// computed fixed stats, on their next read.
	/// </summary>
	public CardRow row
	{
		set { _row = value; }
	}

	public int id
	{
		get { return _row.id; }
	}

	public int nameID
	{
		get { return _row.nameID; }
	}

	public int modelID
    {
		get { return _row.modelID; }
	}

	public int heroTransformID
    {
		get { return _row.heroTransformID; }
	}

	public int heroineTransformID
    {
		get { return _row.heroineTransformID; }
	}

	
	public float autoAIRadius
    {
		get { return _row.autoAIRadius; }
	}

	public int AIID
    {
		get { return _row.AIID; }
	}

	public int forceID
    {
		get { return _row.forceID; }
	}

	public int damageAdvantageID
    {
		get { return _row.damageAdvantageID; }
	}

	public int classID
    {
		get { return _row.classID; }
	}

	public bool useClassAdvantage
    {
		// Only a stored 1 maps to true; 0, 2 or any other integer reads as false.
		get { return _row.useClassAdvantage == 1; }
	}

	public int rankID
    {
		get { return _row.rankID; }
	}

	public string upgradeMat
	{
		get { return _row.upgradeMat; }
	}

	public int heroChangeID
    {
		get { return _row.heroChangeID; }
	}

	public int starNumber
	{
		get { return _row.starNumber; }
	}

	public int upgradeCount
    {
		get { return _row.upgradeCount; }
	}

	public int upgradeLimit
    {
		get { return _row.upgradeLimit; }
	}
	
	public int group1
    {
		get { return _row.group1; }
	}

	public int group2
    {
		get { return _row.group2; }
	}

	public int group3
    {
		get { return _row.group3; }
	}

	public int group4
    {
		get { return _row.group4; }
	}

	public int group5
    {
		get { return _row.group5; }
	}

	public int discripID
    {
		get { return _row.discripID; }
	}

	public int expType
    {
		get { return _row.expType; }
	}

	public int level
    {
		get { return _row.level; }
	}

	public int levelMax
    {
		get { return _row.levelMax; }
	}

	public int hp
    {
		get { return _row.hp; }
	}

	public int fixedHp
	{
		get { 
			// The cast applies to hpUp alone, before multiplying, so its fraction is lost per
			// level: hp 100, hpUp 2.5, levelMax 10 gives 100 + 2×10 = 120, not 125.
			int tempHp = _row.hp + ((int)_row.hpUp * _row.levelMax);
			// Passive skill rows are fetched on every read, with nothing cached; a skill whose
			// lookup comes back null contributes nothing below.
			PassiveSkillRow tempPsRow1 = TableManager.GetItem<PassiveSkillTable, PassiveSkillRow>((uint)_row.passiveSkill1ID);
			PassiveSkillRow tempPsRow2 = TableManager.GetItem<PassiveSkillTable, PassiveSkillRow>((uint)_row.passiveSkill2ID);
			PassiveSkillRow tempPsRow3 = TableManager.GetItem<PassiveSkillTable, PassiveSkillRow>((uint)_row.passiveSkill3ID);
			if(tempPsRow1 != null)
			{
				// Each found skill adds its flat bonus plus ten times its growth, e.g. addMaxHp 50
				// and addMaxHpUp 3 add 50 + 30 = 80.
				tempHp += tempPsRow1.addMaxHp + (tempPsRow1.addMaxHpUp * 10);
			}
			if(tempPsRow2 != null)
			{
				tempHp += tempPsRow2.addMaxHp + (tempPsRow2.addMaxHpUp * 10);
			}
			if(tempPsRow3 != null)
			{
				tempHp += tempPsRow3.addMaxHp + (tempPsRow3.addMaxHpUp * 10);
			}
			// The formula row id is 118 + starNumber, so a 3-star card reads row 121; the other
			// fixed stats use bases 124, 130, 136 and 142, six ids apart.
			FormulaRow tempFormulaRow = TableManager.GetItem<FormulaTable, FormulaRow>((uint)(118 + _row.starNumber));
			// upgradeCount selects one column, param1 to param10, e.g. 4 adds param4; 0 or any
			// value outside 1–10 adds nothing and never reads the formula row.
			switch(_row.upgradeCount)
			{
			case 1: tempHp += (int)tempFormulaRow.param1;break;
				case 2: tempHp += (int)tempFormulaRow.param2;break;
				case 3: tempHp += (int)tempFormulaRow.param3;break;
				case 4: tempHp += (int)tempFormulaRow.param4;break;
				case 5: tempHp += (int)tempFormulaRow.param5;break;
				case 6: tempHp += (int)tempFormulaRow.param6;break;
				case 7: tempHp += (int)tempFormulaRow.param7;break;
				case 8: tempHp += (int)tempFormulaRow.param8;break;
				case 9: tempHp += (int)tempFormulaRow.param9;break;
				case 10: tempHp += (int)tempFormulaRow.param10;break;
			}
				return tempHp;
			}
	}

	public float atk
    {
		get { return _row.atk; }
	}

	public int fixedAtk { 
		get { 
			// Here the cast wraps the whole float sum, so the fraction is dropped once at the end:
			// atk 10.5 + atkUp 1.5 × levelMax 10 = 25.5 becomes 25.
			int tempAtk = (int)(_row.atk + _row.atkUp * _row.levelMax);
			PassiveSkillRow tempPsRow1 = TableManager.GetItem<PassiveSkillTable, PassiveSkillRow>((uint)_row.passiveSkill1ID);
			PassiveSkillRow tempPsRow2 = TableManager.GetItem<PassiveSkillTable, PassiveSkillRow>((uint)_row.passiveSkill2ID);
			PassiveSkillRow tempPsRow3 = TableManager.GetItem<PassiveSkillTable, PassiveSkillRow>((uint)_row.passiveSkill3ID);
			if(tempPsRow1 != null)
			{
				tempAtk += tempPsRow1.addAtk + (tempPsRow1.addAtkUp * 10);
			}
			if(tempPsRow2 != null)
			{
				tempAtk += tempPsRow2.addAtk + (tempPsRow2.addAtkUp * 10);
			}
			if(tempPsRow3 != null)
			{
				tempAtk += tempPsRow3.addAtk + (tempPsRow3.addAtkUp * 10);
			}
			// Attack upgrade bonuses come from formula row 124 + starNumber.
			FormulaRow tempFormulaRow = TableManager.GetItem<FormulaTable, FormulaRow>((uint)(124 + _row.starNumber));
			switch(_row.upgradeCount)
			{
			case 1: tempAtk += (int)tempFormulaRow.param1;break;
			case 2: tempAtk += (int)tempFormulaRow.param2;break;
			case 3: tempAtk += (int)tempFormulaRow.param3;break;
			case 4: tempAtk += (int)tempFormulaRow.param4;break;
			case 5: tempAtk += (int)tempFormulaRow.param5;break;
			case 6: tempAtk += (int)tempFormulaRow.param6;break;
			case 7: tempAtk += (int)tempFormulaRow.param7;break;
			case 8: tempAtk += (int)tempFormulaRow.param8;break;
			case 9: tempAtk += (int)tempFormulaRow.param9;break;
			case 10: tempAtk += (int)tempFormulaRow.param10;break;
			}
			return tempAtk;
		}
	}
	
	public float def
    {
		get { return _row.def; }
	}

	public int fixedDef
	{
		get { 
			// Like fixedAtk, the base and growth are summed as floats and truncated once.
			int tempDef = (int)(_row.def + _row.defUp * _row.levelMax);
			PassiveSkillRow tempPsRow1 = TableManager.GetItem<PassiveSkillTable, PassiveSkillRow>((uint)_row.passiveSkill1ID);
			PassiveSkillRow tempPsRow2 = TableManager.GetItem<PassiveSkillTable, PassiveSkillRow>((uint)_row.passiveSkill2ID);
			PassiveSkillRow tempPsRow3 = TableManager.GetItem<PassiveSkillTable, PassiveSkillRow>((uint)_row.passiveSkill3ID);
			if(tempPsRow1 != null)
			{
				tempDef += tempPsRow1.addDef + (tempPsRow1.addDefUp * 10);
			}
			if(tempPsRow2 != null)
			{
				tempDef += tempPsRow2.addDef + (tempPsRow2.addDefUp * 10);
			}
			if(tempPsRow3 != null)
			{
				tempDef += tempPsRow3.addDef + (tempPsRow3.addDefUp * 10);
			}
			// Defence upgrade bonuses come from formula row 130 + starNumber.
			FormulaRow tempFormulaRow = TableManager.GetItem<FormulaTable, FormulaRow>((uint)(130 + _row.starNumber));
			switch(_row.upgradeCount)
			{
			case 1: tempDef += (int)tempFormulaRow.param1;break;
			case 2: tempDef += (int)tempFormulaRow.param2;break;
			case 3: tempDef += (int)tempFormulaRow.param3;break;
			case 4: tempDef += (int)tempFormulaRow.param4;break;
			case 5: tempDef += (int)tempFormulaRow.param5;break;
			case 6: tempDef += (int)tempFormulaRow.param6;break;
			case 7: tempDef += (int)tempFormulaRow.param7;break;
			case 8: tempDef += (int)tempFormulaRow.param8;break;
			case 9: tempDef += (int)tempFormulaRow.param9;break;
			case 10: tempDef += (int)tempFormulaRow.param10;break;
			}
			return tempDef;
		}
	}

	public float aSpd
    {
		get { return _row.aSpd; }
	}

	public float aRange
    {
		get { return _row.aRange; }
	}

	public int move
    {
		get { return _row.move; }
	}

	public float crit
    {
		get { return _row.crit; }
	}

	
	public float critDmg
	{
		// Returns 0 for every row; fixedcritDmg builds its value from passive skills and upgrades
		// only.
		get { return 0;}
	}

	public int fixedcritDmg {
		get {
			// Starts at zero: unlike the other fixed stats, there is no base value or per-level
			// growth from the row.
			int tempCritDmg = 0;
			PassiveSkillRow tempPsRow1 = TableManager.GetItem<PassiveSkillTable, PassiveSkillRow>((uint)_row.passiveSkill1ID);
			PassiveSkillRow tempPsRow2 = TableManager.GetItem<PassiveSkillTable, PassiveSkillRow>((uint)_row.passiveSkill2ID);
			PassiveSkillRow tempPsRow3 = TableManager.GetItem<PassiveSkillTable, PassiveSkillRow>((uint)_row.passiveSkill3ID);
			if(tempPsRow1 != null)
			{
				// Each skill's float sum is truncated on its own, e.g. addCritD 1.5 plus
				// addCritDUp 0.25 × 10 = 4.0 adds 4.
				tempCritDmg += (int)(tempPsRow1.addCritD + (tempPsRow1.addCritDUp * 10));
			}
			if(tempPsRow2 != null)
			{
				tempCritDmg += (int)(tempPsRow2.addCritD + (tempPsRow2.addCritDUp * 10));
			}
			if(tempPsRow3 != null)
			{
				tempCritDmg += (int)(tempPsRow3.addCritD + (tempPsRow3.addCritDUp * 10));
			}
			// Crit damage upgrade bonuses come from formula row 136 + starNumber.
			FormulaRow tempFormulaRow = TableManager.GetItem<FormulaTable, FormulaRow>((uint)(136 + _row.starNumber));
			switch(_row.upgradeCount)
			{
			case 1: tempCritDmg += (int)tempFormulaRow.param1;break;
			case 2: tempCritDmg += (int)tempFormulaRow.param2;break;
			case 3: tempCritDmg += (int)tempFormulaRow.param3;break;
			case 4: tempCritDmg += (int)tempFormulaRow.param4;break;
			case 5: tempCritDmg += (int)tempFormulaRow.param5;break;
			case 6: tempCritDmg += (int)tempFormulaRow.param6;break;
			case 7: tempCritDmg += (int)tempFormulaRow.param7;break;
			case 8: tempCritDmg += (int)tempFormulaRow.param8;break;
			case 9: tempCritDmg += (int)tempFormulaRow.param9;break;
			case 10: tempCritDmg += (int)tempFormulaRow.param10;break;
			}
			return tempCritDmg;
		}
	}

	
	public float pow
    {
		get { return _row.pow; }
	}

	public float weight
    {
		get { return _row.weight; }
	}

	public int reg
    {
		get { return _row.reg ; }
	}

	public int fixedReg {
		get {
			// As in fixedHp, regUp is truncated before being multiplied by levelMax, so regUp 0.5
			// adds nothing at any level.
			int tempReg = _row.reg + (int)_row.regUp * _row.levelMax;
			PassiveSkillRow tempPsRow1 = TableManager.GetItem<PassiveSkillTable, PassiveSkillRow>((uint)_row.passiveSkill1ID);
			PassiveSkillRow tempPsRow2 = TableManager.GetItem<PassiveSkillTable, PassiveSkillRow>((uint)_row.passiveSkill2ID);
			PassiveSkillRow tempPsRow3 = TableManager.GetItem<PassiveSkillTable, PassiveSkillRow>((uint)_row.passiveSkill3ID);
			if(tempPsRow1 != null)
			{
				// Each passive skill's contribution is truncated separately, as in fixedcritDmg.
				tempReg += (int)(tempPsRow1.addReg + (tempPsRow1.addRegUp * 10));
			}
			if(tempPsRow2 != null)
			{
				tempReg += (int)(tempPsRow2.addReg + (tempPsRow2.addRegUp * 10));
			}
			if(tempPsRow3 != null)
			{
				tempReg += (int)(tempPsRow3.addReg + (tempPsRow3.addRegUp * 10));
			}
			// Regeneration upgrade bonuses come from formula row 142 + starNumber.
			FormulaRow tempFormulaRow = TableManager.GetItem<FormulaTable, FormulaRow>((uint)(142 + _row.starNumber));
			switch(_row.upgradeCount)
			{
			case 1: tempReg += (int)tempFormulaRow.param1;break;
			case 2: tempReg += (int)tempFormulaRow.param2;break;
			case 3: tempReg += (int)tempFormulaRow.param3;break;
			case 4: tempReg += (int)tempFormulaRow.param4;break;
			case 5: tempReg += (int)tempFormulaRow.param5;break;
			case 6: tempReg += (int)tempFormulaRow.param6;break;
			case 7: tempReg += (int)tempFormulaRow.param7;break;
			case 8: tempReg += (int)tempFormulaRow.param8;break;
			case 9: tempReg += (int)tempFormulaRow.param9;break;
			case 10: tempReg += (int)tempFormulaRow.param10;break;
			}
			return tempReg;
		}
	}

	public int sellPrice
    {
		get { return _row.sellPrice; }
	}

	/// <summary>
	/// Raw float growth; fixedReg uses only its integer part.
	/// </summary>
	public float regUp
    {
		get { return _row.regUp; }
	}

	public float hpUp
    {
		get { return _row.hpUp; }
	}

	public float atkUp
    {
		get { return _row.atkUp; }
	}

	public float defUp
    {
		get { return _row.defUp; }
	}
	
	public int activeSkill1ID
    {
		get { return _row.activeSkill1ID; }
	}

	public int activeSkill2ID
    {
		get { return _row.activeSkill2ID; }
	}

	public int activeSkill3ID
    {
		get { return _row.activeSkill3ID; }
	}

	/// <summary>
	/// These three ids are the keys the fixed stat getters look up in PassiveSkillTable.
	/// </summary>
	public int passiveSkill1ID
    {
		get { return _row.passiveSkill1ID; }
	}

	public int passiveSkill2ID
    {
		get { return _row.passiveSkill2ID; }
	}

	public int passiveSkill3ID
    {
		get { return _row.passiveSkill3ID; }
	}

	public int showOrder
	{
		get { return _row.showOrder; }
	}

}
