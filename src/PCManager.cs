/*
 * Manages two collections of PC cards, a default list and the player's own list, mostly through
 * one-line wrappers, and hands sorting and filtering of the player's list to PCCollection. The
 * cost methods read FormulaTable rows by fixed IDs and combine a card's level, star count, upgrade
 * count or skill data with that row's param fields, then truncate the float result to int.
 * createPCsByData and createPCByData build PC objects from server JSON, where each card is a
 * positional array laid out as in the block comment above them, optionally followed by an
 * equipment object.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;

public class PCManager
{
	#region 筛选类型:
	/// <summary>
	/// Job filter passed through getListByOrder to PCCollection; NONE (0) applies no job
	/// preference.
	/// </summary>
	public enum JobSiftType
	{
		//不限职位
		JOB_SIFT_NONE			= 0,
		//优先职位
		JOB_SIFT_TANK			= 1,
		//近战优先
		JOB_SIFT_MEELEE			= 2,
		//远战优先
		JOB_SIFT_RANGE			= 3,
		//后勤优先
		JOB_SIFT_PRIEST			= 4,
		//供奉优先
		JOB_SIFT_OBLATION		= 5,
	}
	#endregion

	#region 星级筛选类型
	/// <summary>
	/// Star filter; each member's value equals the star count it names, and 0 means no star filter.
	/// </summary>
	public enum StarSiftType
	{
		//不限星级
		STAR_SIFT_NONE			= 0,
		//一星级
		STAR_SIFT_1				= 1,
		//二星级
		STAR_SIFT_2				= 2,
		//三星级
		STAR_SIFT_3				= 3,
		//四星级
		STAR_SIFT_4				= 4,
		//五星级
		STAR_SIFT_5				= 5,
		//六星级
		STAR_SIFT_6				= 6,
	}
	#endregion

	#region 属性筛选类型
	public enum PropertySiftType
	{
		//不限属性
		PROP_SIFT_NONE			= 0,
		//无属性优先
		PROP_SIFT_BLANK			= 1,
		//日属性优先
		PROP_SIFT_SUN			= 2,
		//星属性优先
		PROP_SIFT_STAR			= 3,
		//月属性优先
		PROP_SIFT_MOON			= 4,
	}
	#endregion
	
	#region 锁定标志筛选类型
	/// <summary>
	/// Two-state switches passed on to PCCollection; 0 turns that filter off and 1 turns it on.
	/// </summary>
	public enum LockSiftType
	{
		//锁定标志筛选 无效
		LOCK_SIFT_DISABLE		= 0,
		//锁定标志筛选 打开
		LOCK_SIFT_ENABLE		= 1,
	}
	#endregion

	#region 转生升级标志筛选类型
	public enum RevolutionSiftType
	{
		//转生升级标志筛选 无效
		REV_SIFT_DISABLE		= 0,
		//转生升级标志筛选 打开
		REV_SIFT_ENABLE			= 1,
	}
	#endregion
	
	#region 升序降序筛选类型
	public enum ListOrderType
	{
		//星级降序
		LIST_ORDER_TYPE_STAR		= 0,
		//稀有度降序
		LIST_ORDER_TYPE_RARE		= 1,
		//等级降序
		LIST_ORDER_TYPE_LEVEL		= 2,
		//生命值降序
		LIST_ORDER_TYPE_HP			= 3,
		//物攻降序
		LIST_ORDER_TYPE_ATK			= 4,
		//物防降序
		LIST_ORDER_TYPE_DEF			= 5,
		//法功降序
		LIST_ORDER_TYPE_REG			= 6,
		/// <summary>
		/// Values 0 to 8 and 9 to 17 form two mirrored blocks in which each second-block member is
		/// its first-block partner plus 9, for example CRIT 7 and CRIT_ADV 16.
		/// </summary>
		LIST_ORDER_TYPE_CRIT		= 7,
		//升级经验升序
		LIST_ORDER_TYPE_UPGRADE		= 8,
		//星级升序
		LIST_ORDER_TYPE_STAR_ADV	= 9,
		//稀有度升序
		LIST_ORDER_TYPE_RARE_ADV	= 10,
		//等级升序
		LIST_ORDER_TYPE_LEVEL_ADV	= 11,
		//生命值升序
		LIST_ORDER_TYPE_HP_ADV		= 12,
		//物攻升序
		LIST_ORDER_TYPE_ATK_ADV		= 13,
		//物防升序
		LIST_ORDER_TYPE_DEF_ADV		= 14,
		//法功升序
		LIST_ORDER_TYPE_REG_ADV		= 15,
		LIST_ORDER_TYPE_CRIT_ADV	= 16,
		//升级经验降序
		LIST_ORDER_TYPE_UPGRADE_ADV	= 17,
	}
	#endregion
	
	#region 全佣兵人物
	/// <summary>
	/// Two independent collections: the Def wrappers touch only _defPCList, while sorting and every
	/// cost method read _PCList through GetPC.
	/// </summary>
	PCCollection			_defPCList	= new PCCollection();
	PCCollection			_PCList		= new PCCollection();

	/// <summary>
	/// Fetched once when the manager is constructed and reused by the cost methods.
	/// getLearnSkillCost, getRemoveSkillCost and getSkillExpPercentage look tables up through
	/// TableManager on every call instead.
	/// </summary>
	FormulaTable formulaTable = TableManager.GetTable<FormulaTable>();
	CardTable	cardTable = TableManager.GetTable<CardTable>();

	// --------------------------------------------------------------------------------
	public void AddDefPC(PC pc)			{	_defPCList.AddPC(pc);	}	
	// --------------------------------------------------------------------------------
	public PC GetDefPC(uint UID)		{	return _defPCList.GetPC(UID);	}	
	// --------------------------------------------------------------------------------
	public PC GetDefPCByIndex(int index){	return _defPCList.GetPCByIndex(index);	}	
	// --------------------------------------------------------------------------------
	public void RemoveDefPC(uint UID)	{	_defPCList.RemovePC(UID);		}	
	// --------------------------------------------------------------------------------
	public void ClearAllDefPC()			{	_defPCList.ClearAllPC();		}	
	// --------------------------------------------------------------------------------
	public int GetDefPCCount()			{	return _defPCList.GetPCCount(0);}	
	// --------------------------------------------------------------------------------
	public void AddPC(PC pc)			{	_PCList.AddPC(pc);				}	
	// --------------------------------------------------------------------------------
	public PC GetPC(uint UID)			{	return _PCList.GetPC(UID);		}	
	// --------------------------------------------------------------------------------
	public PC GetPCByIndex(int index)	{	return _PCList.GetPCByIndex(index);	}	
	// --------------------------------------------------------------------------------
	public void RemovePC(uint UID)		{	_PCList.RemovePC(UID);			}	
	// --------------------------------------------------------------------------------
	public void ClearAllPC()			{	_PCList.ClearAllPC();			}	
	// --------------------------------------------------------------------------------
	public int GetPCCount(int iID = 0)	{	return _PCList.GetPCCount(iID);	}	
	// --------------------------------------------------------------------------------
	public bool IsFull(int iCount = 0)
	{
		// Full when the cards held plus iCount would exceed the card limit (IsFull() means the limit is
		// reached); IsFull(1) asks whether one more card still fits.
		return (GetPCCount(0)+Math.Max(iCount, 1)) > PlayerData.instance.cardLimit;
	}
	// --------------------------------------------------------------------------------
	#region 排序关系 函数名:getListByOrder
	/// <summary>排序关系
	/// </summary>  
	/// <param name="eOrderType">排序方式</param>
	/// <param name="eJobSift">筛选类型</param>
	/// <param name="mainHeroUID">主角唯一ID,传入0表示,不使用更换职位优先筛选</param>
	public List<PC> getListByOrder(ListOrderType eOrderType, uint mainHeroUID = 0, 
		JobSiftType eJobSift = JobSiftType.JOB_SIFT_NONE,
		StarSiftType eStarSift = StarSiftType.STAR_SIFT_NONE,
		PropertySiftType ePropSift = PropertySiftType.PROP_SIFT_NONE,
		LockSiftType eLockSift = LockSiftType.LOCK_SIFT_DISABLE,
		RevolutionSiftType eRevSift = RevolutionSiftType.REV_SIFT_DISABLE)
	{
		// Only the player's list is searched; the default list never takes part in sorting or
		// filtering.
		return _PCList.getListByOrder(eOrderType, mainHeroUID, eJobSift, eStarSift, ePropSift, eLockSift, eRevSift);
	}
	#endregion

	// --------------------------------------------------------------------------------
	public int getAddExpCost(uint UID)
	{
		// Cost is level times row 101 param17, plus param1 to param6 chosen by star count, plus
		// param7 to param16 chosen by upgradeCount. Example: level 10 with param17 5, star 3 with
		// param3 100, and upgradeCount 2 with param8 20 gives 50 + 100 + 20 = 170.
		float cost = 0.0f;
		FormulaRow formula = formulaTable.GetItem(101u);
		PC pc = GetPC(UID);
		// A UID not in the player's list costs 0.
		if(null == pc)
			return 0;
		CardRow cardData = cardTable.GetItem((uint)pc.ID);
		
		cost = pc.level * formula.param17;
		
		// A star count outside 1 to 6 adds nothing.
		switch (pc.chaData.starNumber)
		{
		case 1: cost += formula.param1;		break;
		case 2: cost += formula.param2;		break;
		case 3: cost += formula.param3;		break;
		case 4: cost += formula.param4;		break;
		case 5: cost += formula.param5;		break;
		case 6: cost += formula.param6;		break;
		}
		
		// An upgradeCount of 0 or above 10 adds nothing.
		switch (cardData.upgradeCount)
		{
		case 1: cost += formula.param7;		break;
		case 2: cost += formula.param8;		break;
		case 3: cost += formula.param9;		break;
		case 4: cost += formula.param10;	break;
		case 5: cost += formula.param11;	break;
		case 6: cost += formula.param12;	break;
		case 7: cost += formula.param13;	break;
		case 8: cost += formula.param14;	break;
		case 9: cost += formula.param15;	break;
		case 10:cost += formula.param16;	break;
		}
		
		// The cast truncates toward zero, so 170.9 becomes 170.
		return (int)cost;
	}
	// --------------------------------------------------------------------------------
	public int[] getConvertLevelExp(uint mainUID, uint matUID)
	{
		float cost = 0.0f;
		// Returns three values, one per row 105 bonus parameter. An unknown material UID returns
		// all three as 0.
		int[] result = new int[3];
		FormulaRow formula01 = formulaTable.GetItem(102u);
		FormulaRow formula02 = formulaTable.GetItem(103u);
		FormulaRow formula03 = formulaTable.GetItem(109u);
		
		PC matPC = GetPC(matUID);
		if(null == matPC)
			return result;
		CardRow cardData = cardTable.GetItem((uint)matPC.ID);

		// Class IDs 0 to 3 follow the level, star and upgrade formula of row 102 plus a skill
		// term. Class 4 takes a flat value from row 109. Any other class leaves cost at 0, so all
		// three results come out as 0.
		if (matPC.chaData.classID > -1 && matPC.chaData.classID < 4)
		{
			cost = matPC.level*formula01.param17;
			switch(matPC.chaData.starNumber)
			{
			case 1:		cost += formula01.param1;		break;
			case 2:		cost += formula01.param2;		break;
			case 3:		cost += formula01.param3;		break;
			case 4:		cost += formula01.param4;		break;
			case 5:		cost += formula01.param5;		break;
			case 6:		cost += formula01.param6;		break;
			}
			
			switch(cardData.upgradeCount)
			{
			case 1:		cost += formula01.param7;		break;
			case 2:		cost += formula01.param8;		break;
			case 3:		cost += formula01.param9;		break;
			case 4:		cost += formula01.param10;		break;
			case 5:		cost += formula01.param11;		break;
			case 6:		cost += formula01.param12;		break;
			case 7:		cost += formula01.param13;		break;
			case 8:		cost += formula01.param14;		break;
			case 9:		cost += formula01.param15;		break;
			case 10:	cost += formula01.param16;		break;
			}
			ActiveSkillRow activeSkill = null;
			ActiveSkillInfo skillInfo = null;
			// Each of the three active slots, and below each of the three passive slots, adds
			// rarity times row 103 param1 plus slot level times param2. Empty slots, or slots with
			// no skill row, add nothing.
			for(int i = 0; i < 3; i++)
			{
				skillInfo = matPC.GetActiveSkillInfo(i);
				if(null == skillInfo) continue;
				activeSkill = skillInfo.SkillData;
				if(activeSkill != null)
				{
					cost += activeSkill.rarity*formula02.param1 + 
						matPC.GetActiveSkillLevel(i)*formula02.param2;
				}
			}

			PassiveSkillRow passiveSkill = null;
			PassiveSkillInfo passiveInfo = null;
			for(int i = 0; i < 3; i++)
			{
				passiveInfo = matPC.GetPassiveSkillInfo(i);
				if(null == passiveInfo) continue;
				passiveSkill = passiveInfo.SkillData;
				if(passiveSkill != null)
				{
					cost += passiveSkill.rarity*formula02.param1 + 
						matPC.GetPassiveSkillLevel(i)*formula02.param2;
				}
			}
		}
		else if (matPC.chaData.classID == 4)
		{
			// This branch uses the star count from the card table row, not from chaData. Stars
			// outside 1 to 5 give 0.
			switch(cardData.starNumber)
			{
			case 1:		cost = formula03.param1;	break;
			case 2:		cost = formula03.param2;	break;
			case 3:		cost = formula03.param3;	break;
			case 4:		cost = formula03.param4;	break;
			case 5:		cost = formula03.param5;	break;
			default:	cost = 0;	break;
			}
		}
		PC mainPC = GetPC(mainUID);
		float percent = 0.0f;
		// The row 104 bonus applies only when the main and material cards share the same force
		// value.
		if (mainPC.force == matPC.force)
		{
			percent = formulaTable.GetItem(104u).param1;
		}
		// Example: cost 200, same force with percent 0.1, and row 105 params 0, 0.5 and 1 give
		// 220, 320 and 420.
		result[0] = (int)(cost*(1+percent+formulaTable.GetItem(105u).param1));
		result[1] = (int)(cost*(1+percent+formulaTable.GetItem(105u).param2));
		result[2] = (int)(cost*(1+percent+formulaTable.GetItem(105u).param3));
		return result;
	}
	
	// --------------------------------------------------------------------------------
	public int getUpgradeCost(uint UID)
	{
		// Unlike the additive formulas, the star-based base cost is multiplied by the upgrade
		// factor.
		FormulaRow formula05	= formulaTable.GetItem(100u);	// 升级费用
		float cost = 0.0f;

		PC pc = GetPC(UID);
		// A UID not in the player's list costs 0.
		if(null == pc)
			return 0;
		CardRow cardData		= cardTable.GetItem((uint)pc.ID);

		// A star count outside 1 to 6 leaves the base at 0, and it stays 0 after the multiply.
		switch (pc.chaData.starNumber)
		{
		case 1:	cost += formula05.param1;	break;
		case 2:	cost += formula05.param2;	break;
		case 3: cost += formula05.param3;	break;
		case 4: cost += formula05.param4;	break;
		case 5: cost += formula05.param5;	break;
		case 6: cost += formula05.param6;	break;
		}
		
		// An upgradeCount outside 1 to 9 leaves the base unmultiplied. Example: star 4 with param4
		// 1000 and upgradeCount 2 with param8 1.5 gives 1500.
		switch (cardData.upgradeCount)
		{
	   	case 1:	cost *= formula05.param7;	break;
		case 2:	cost *= formula05.param8;	break;
		case 3:	cost *= formula05.param9;	break;
		case 4:	cost *= formula05.param10;	break;
		case 5:	cost *= formula05.param11;	break;
		case 6:	cost *= formula05.param12;	break;
		case 7:	cost *= formula05.param13;	break;
		case 8:	cost *= formula05.param14;	break;
		case 9:	cost *= formula05.param15;	break;
		}
		return (int) cost;
	}
	// --------------------------------------------------------------------------------
	public int getLearnSkillCost(bool isActive, int skillID, int level)
	{
		float nextLearnCost = 0.0f;
		// Row 112 holds base costs in param1 to param5, chosen by skill rarity, and level
		// multipliers in param6 to param15.
		FormulaRow skillCostTable = TableManager.GetItem<FormulaTable, FormulaRow>(112u);
		if(isActive)
		{
			ActiveSkillRow skillRow = TableManager.GetItem<ActiveSkillTable, ActiveSkillRow>((uint)skillID);
			
			// A rarity outside 1 to 5 leaves the cost at 0 whatever the level.
			switch (skillRow.rarity)
			{
			case 1:	nextLearnCost = skillCostTable.param1;	break;
			case 2:	nextLearnCost = skillCostTable.param2;	break;
			case 3:	nextLearnCost = skillCostTable.param3;	break;
			case 4:	nextLearnCost = skillCostTable.param4;	break;
			case 5:	nextLearnCost = skillCostTable.param5;	break;
			}
		}
		else
		{
			PassiveSkillRow skillRow = TableManager.GetItem<PassiveSkillTable, PassiveSkillRow>((uint)skillID);
		
			switch (skillRow.rarity)
			{
			case 1:	nextLearnCost = skillCostTable.param1;	break;
			case 2:	nextLearnCost = skillCostTable.param2;	break;
			case 3:	nextLearnCost = skillCostTable.param3;	break;
			case 4:	nextLearnCost = skillCostTable.param4;	break;
			case 5:	nextLearnCost = skillCostTable.param5;	break;
			}
		}

		// The level comes from the caller, not from any card. A level outside 1 to 10 returns the
		// base cost unmultiplied; for example rarity 2 with param2 300 and level 3 with param8 2
		// gives 600.
		switch(level)
		{
		case 1:	nextLearnCost *= skillCostTable.param6;		break;
		case 2:	nextLearnCost *= skillCostTable.param7;		break;
		case 3:	nextLearnCost *= skillCostTable.param8;		break;
		case 4:	nextLearnCost *= skillCostTable.param9;		break;
		case 5:	nextLearnCost *= skillCostTable.param10;	break;
		case 6:	nextLearnCost *= skillCostTable.param11;	break;
		case 7:	nextLearnCost *= skillCostTable.param12;	break;
		case 8:	nextLearnCost *= skillCostTable.param13;	break;
		case 9:	nextLearnCost *= skillCostTable.param14;	break;
		case 10:nextLearnCost *= skillCostTable.param15;	break;
		}

		return (int)nextLearnCost;
	}
	// --------------------------------------------------------------------------------
	public int getRemoveSkillCost(bool isActive, int mainHeroUID, int skillID, int skillIndex)
	{
		float removeCost = 0.0f;
		// Same shape as getLearnSkillCost but uses row 113. The level multiplier uses the skill
		// level currently held in slot skillIndex of the hero.
		FormulaRow skillCostTable = TableManager.GetItem<FormulaTable, FormulaRow>(113u);
		// The hero is found through the PlayerData.instance.pcMgr singleton rather than through
		// this object's own list.
		PC pc = PlayerData.instance.pcMgr.GetPC((uint)mainHeroUID);
		if(isActive)
		{
			ActiveSkillRow skillRow = TableManager.GetItem<ActiveSkillTable, ActiveSkillRow>((uint)skillID);
		
			switch (skillRow.rarity)
			{
			case 1:	removeCost = skillCostTable.param1;	break;
			case 2:	removeCost = skillCostTable.param2;	break;
			case 3:	removeCost = skillCostTable.param3;	break;
			case 4:	removeCost = skillCostTable.param4;	break;
			case 5:	removeCost = skillCostTable.param5;	break;
			}

			// A slot level outside 1 to 10 leaves the rarity-based cost unmultiplied.
			switch(pc.GetActiveSkillLevel(skillIndex))
			{
			case 1:	removeCost *= skillCostTable.param6;	break;
			case 2:	removeCost *= skillCostTable.param7;	break;
			case 3:	removeCost *= skillCostTable.param8;	break;
			case 4:	removeCost *= skillCostTable.param9;	break;
			case 5:	removeCost *= skillCostTable.param10;	break;
			case 6:	removeCost *= skillCostTable.param11;	break;
			case 7:	removeCost *= skillCostTable.param12;	break;
			case 8:	removeCost *= skillCostTable.param13;	break;
			case 9:	removeCost *= skillCostTable.param14;	break;
			case 10:removeCost *= skillCostTable.param15;	break;
			}			
		}
		else
		{
			PassiveSkillRow skillRow = TableManager.GetItem<PassiveSkillTable, PassiveSkillRow>((uint)skillID);

			switch (skillRow.rarity)
			{
			case 1:	removeCost = skillCostTable.param1;	break;
			case 2:	removeCost = skillCostTable.param2;	break;
			case 3:	removeCost = skillCostTable.param3;	break;
			case 4:	removeCost = skillCostTable.param4;	break;
			case 5:	removeCost = skillCostTable.param5;	break;
			}

			switch(pc.GetPassiveSkillLevel(skillIndex))
			{
			case 1:	removeCost *= skillCostTable.param6;	break;
			case 2:	removeCost *= skillCostTable.param7;	break;
			case 3:	removeCost *= skillCostTable.param8;	break;
			case 4:	removeCost *= skillCostTable.param9;	break;
			case 5:	removeCost *= skillCostTable.param10;	break;
			case 6:	removeCost *= skillCostTable.param11;	break;
			case 7:	removeCost *= skillCostTable.param12;	break;
			case 8:	removeCost *= skillCostTable.param13;	break;
			case 9:	removeCost *= skillCostTable.param14;	break;
			case 10:removeCost *= skillCostTable.param15;	break;
			}
		}
		
		return (int)removeCost;
	}

	/// <summary>
	/// Returns how far the slot's experience has moved from the current level's threshold toward
	/// the next one, as a percentage.
	/// </summary>
	public float getSkillExpPercentage(bool isActive, int mainHeroUID, int skillID, int skillIndex)
	{
		LevelTable levelTable= TableManager.GetTable<LevelTable>();
		ActiveSkillTable activeData = TableManager.GetTable<ActiveSkillTable>();
		PassiveSkillTable passiveData = TableManager.GetTable<PassiveSkillTable>();
		PC pc = PlayerData.instance.pcMgr.GetPC((uint)mainHeroUID);
		int thisLevel = 0;
		int nextLevel = 0;

		int exp = 0;
		int level = 0;
		if(isActive)
		{
			level = pc.GetActiveSkillLevel(skillIndex);
			exp = pc.GetActiveSkillExp(skillIndex);
		}
		else
		{
			level = pc.GetPassiveSkillLevel(skillIndex);
			exp = pc.GetPassiveSkillExp(skillIndex);
		}

		// The skill's expType selects which LevelTable column holds the thresholds. Type 1 and any
		// unlisted type use skillExp1.
		switch(isActive ? activeData.GetItem((uint)skillID).expType : passiveData.GetItem((uint)skillID).expType)
		{
		case 2:
			thisLevel = levelTable.GetItem((uint)level).skillExp2;
			nextLevel = levelTable.GetItem((uint)(level+1)).skillExp2;
			break;
		case 3:
			thisLevel = levelTable.GetItem((uint)level).skillExp3;
			nextLevel = levelTable.GetItem((uint)(level+1)).skillExp3;
			break;
		case 4:
			thisLevel = levelTable.GetItem((uint)level).skillExp4;
			nextLevel = levelTable.GetItem((uint)(level+1)).skillExp4;
			break;
		case 5:
			thisLevel = levelTable.GetItem((uint)level).skillExp5;
			nextLevel = levelTable.GetItem((uint)(level+1)).skillExp5;
			break;
		case 1:
		default:
			thisLevel = levelTable.GetItem((uint)level).skillExp1;
			nextLevel = levelTable.GetItem((uint)(level+1)).skillExp1;
			break;
		}

		// Example: thresholds 100 and 300 with exp 150 give (150 - 100) / 200 * 100 = 25. Equal
		// thresholds make this a float division by zero, which gives Infinity or NaN instead of
		// throwing.
		float v = (float)(exp - thisLevel)/(float)(nextLevel - thisLevel);
		return v * 100;
	}


	/*
	CardTable[i][0]为uint(CardID)
	CardTable[i][1]为uint(CardLevel)
	CardTable[i][2]为uint(CardExp)
	CardTable[i][3]为int(CardCombine1)
	CardTable[i][4]为int(CardCombine2)
	CardTable[i][5]为int(CardCombine3)
	CardTable[i][6]为int(CardCombine4)
	CardTable[i][7]为int(CardCombine5)
	CardTable[i][8]为int(CardTag1)
	CardTable[i][9]为int(CardTag2)
	CardTable[i][10]为int(CardTag3)
	CardTable[i][11]为int(CardTag4)
	CardTable[i][12]为int(CardModHp)
	CardTable[i][13]为int(CardModAtk)
	CardTable[i][14]为int(CardModDef)
	CardTable[i][15]为int(CardModAtkSpd)
	CardTable[i][16]为int(CardModRange)
	CardTable[i][17]为int(CardModMove)
	CardTable[i][18]为float(CardModCombo)
	CardTable[i][19]为int(CardModComboDmg)
	CardTable[i][20]为int(CardModShock)
	CardTable[i][21]为int(CardModAntishock)
	CardTable[i][22]为int(CardModRecover)
	CardTable[i][23]为uint(CardActID0)
	CardTable[i][24]为uint(CardActLevel0)
	CardTable[i][25]为uint(CardActExp0)
	CardTable[i][26]为uint(CardActID1)
	CardTable[i][27]为uint(CardActLevel1)
	CardTable[i][28]为uint(CardActExp1)
	CardTable[i][29]为uint(CardActID2)
	CardTable[i][30]为uint(CardActLevel2)
	CardTable[i][31]为uint(CardActExp2)
	CardTable[i][32]为uint(CardPasID0)
	CardTable[i][33]为uint(CardPasLevel0)
	CardTable[i][34]为uint(CardPasExp0)
	CardTable[i][35]为uint(CardPasID1)
	CardTable[i][36]为uint(CardPasLevel1)
	CardTable[i][37]为uint(CardPasExp1)
	CardTable[i][38]为uint(CardPasID2)
	CardTable[i][39]为uint(CardPasLevel2)
	CardTable[i][40]为uint(CardPasExp2)
	CardTable[i][41]为int(CardForce)
	CardTable[i][42]为bool(isLocked)
*/

	public List<PC> createPCsByData(JsonData cardDatas)
	{
		// A null input gives an empty list rather than null.
		if(null == cardDatas)
			return new List<PC>();
		
		List<PC> tempList = new List<PC>();
		JsonData data = null;
		PC pc = null;
		// Each key is a card UID in decimal text. Convert.ToUInt32 throws FormatException on a
		// non-numeric key, and that stops the whole batch.
		foreach(string key in cardDatas.Keys)
		{
			data = cardDatas[key];
			if(null == data)
				continue;
			pc = createPCByData(System.Convert.ToUInt32(key), data);
			// Cards whose ID or model cannot be resolved are skipped, so the result can hold fewer
			// cards than the input has keys.
			if(null == pc)
				continue;
			tempList.Add(pc);
		}
		
		return tempList;
	}
	
	public PC createPCByData(uint cardUID, JsonData cardData, JsonData equipData = null)
	{
		if(null == cardData)
			return null;

		// The card must be a non-empty positional array; index 0 is the GoodGuyTable ID.
		if(cardData.Count <= 0)
			return null;
		
		int ID = NetDataFunc.getInt(cardData, 0);
		GoodGuyRow goodGuyData = TableManager.GetItem<GoodGuyTable, GoodGuyRow>((uint)ID);
		// The card is built only when both the GoodGuyTable row and the ModelTable row it points
		// to exist; otherwise null is returned.
		if(null == goodGuyData)
			return null;
		
		ModelRow modelData = TableManager.GetItem<ModelTable, ModelRow>((uint)goodGuyData.modelID);
		if(null == modelData)
			return null;
		
		PC temp = new PC();
		temp.UID = cardUID;
		temp.ID = ID;
		temp.chaData = goodGuyData;
		temp.modelData = modelData;
		
		// Indexes 1 to 42 follow the CardTable layout in the block comment above.
		temp.level = NetDataFunc.getInt(cardData, 1);
		temp.exp = NetDataFunc.getInt(cardData, 2);
		temp.combine1 = NetDataFunc.getInt(cardData, 3);
		temp.combine2 = NetDataFunc.getInt(cardData, 4);
		temp.combine3 = NetDataFunc.getInt(cardData, 5);
		temp.combine4 = NetDataFunc.getInt(cardData, 6);
		temp.combine5 = NetDataFunc.getInt(cardData, 7);
		temp.tag1 = NetDataFunc.getInt(cardData, 8);
		temp.tag2 = NetDataFunc.getInt(cardData, 9);
		temp.tag3 = NetDataFunc.getInt(cardData, 10);
		temp.tag4 = NetDataFunc.getInt(cardData, 11);
		temp.modHp = NetDataFunc.getInt(cardData, 12);
		temp.modAtk = NetDataFunc.getInt(cardData, 13);
		temp.modDef = NetDataFunc.getInt(cardData, 14);
		temp.modAtkSpd = NetDataFunc.getInt(cardData, 15);
		temp.modRange = NetDataFunc.getInt(cardData, 16);
		temp.modMove = NetDataFunc.getInt(cardData, 17);
		temp.modCombo = NetDataFunc.getFloat(cardData, 18);
		temp.modComboDmg = NetDataFunc.getInt(cardData, 19);
		temp.modShock = NetDataFunc.getInt(cardData, 20);
		temp.modAntishock = NetDataFunc.getInt(cardData, 21);
		temp.modRecover = NetDataFunc.getInt(cardData, 22);
		
		// Each skill slot takes three consecutive indexes in the order ID, level, exp: active
		// slots from 23 to 31, passive slots from 32 to 40.
		temp.SetActiveSkill(0, NetDataFunc.getInt(cardData, 23));
		temp.SetActiveSkillLevel(0, NetDataFunc.getInt(cardData, 24));
		temp.SetActiveSkillExp(0, NetDataFunc.getInt(cardData, 25));
		temp.SetActiveSkill(1, NetDataFunc.getInt(cardData, 26));
		temp.SetActiveSkillLevel(1, NetDataFunc.getInt(cardData, 27));
		temp.SetActiveSkillExp(1, NetDataFunc.getInt(cardData, 28));
		temp.SetActiveSkill(2, NetDataFunc.getInt(cardData, 29));
		temp.SetActiveSkillLevel(2, NetDataFunc.getInt(cardData, 30));
		temp.SetActiveSkillExp(2, NetDataFunc.getInt(cardData, 31));
		
		temp.SetPassiveSkill(0, NetDataFunc.getInt(cardData, 32));
		temp.SetPassiveSkillLevel(0, NetDataFunc.getInt(cardData, 33));
		temp.SetPassiveSkillExp(0, NetDataFunc.getInt(cardData, 34));
		temp.SetPassiveSkill(1, NetDataFunc.getInt(cardData, 35));
		temp.SetPassiveSkillLevel(1, NetDataFunc.getInt(cardData, 36));
		temp.SetPassiveSkillExp(1, NetDataFunc.getInt(cardData, 37));
		temp.SetPassiveSkill(2, NetDataFunc.getInt(cardData, 38));
		temp.SetPassiveSkillLevel(2, NetDataFunc.getInt(cardData, 39));
		temp.SetPassiveSkillExp(2, NetDataFunc.getInt(cardData, 40));
		
		temp.UpdateActiveSkillReloadTimel();
		
		temp.force = NetDataFunc.getInt(cardData, 41);
		
		temp.isLocked = NetDataFunc.getBoolean(cardData, 42);
		
		// Equipment data marks the card as not the player's and sets isPlayer to false. Without
		// it, isPlayer, equipLevel and equipment keep whatever defaults PC gives them.
		if(null != equipData)
		{
			temp.isPlayer = false;
			Dictionary<int, int> equips = new Dictionary<int, int>();
			foreach(string key in equipData.Keys)
			{
				// Only the "level" and "equip" keys are read; any other key is ignored.
				if ("level" == key)
				{
					temp.equipLevel = System.Convert.ToInt32(equipData[key].ToString());
				}else if ("equip" == key)
				{
					equips.Clear();
					foreach(string pid in equipData[key].Keys)
					{
						// Each equipment key and value is parsed to int. Two keys that parse to
						// the same number, such as "1" and "01", make Dictionary.Add throw
						// ArgumentException.
						equips.Add(System.Convert.ToInt32(pid), System.Convert.ToInt32(equipData[key][pid].ToString()));
					}
					temp.equipment = equips;
				}
			}
		}

		return temp;
	}
}
	#endregion
