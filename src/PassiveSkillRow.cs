/*
 * Serializable passive skill row whose only logic, Initial, turns the comma-separated
 * plusInfoIDStr into the plusInfoIDs integer array.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class PassiveSkillRow
{
	public int id;
	public int nameID;
	public int discriptionID;
	public string iconIDStr;
	public int learnType;
	public int learnLevel;
	public int sellPrice;
	public int upgradable;
	public int revolutionCount;
	public int upgradePrice;
	public int expType;
	public int starNum;
	public int rarity;
	public int addMaxHp;
	public int addMaxHpUp;
	public int addAtk;
	public int addAtkUp;
	public int addDef;
	public int addDefUp;
	public float addAtkTimeInterval;
	public float addAtkTimeIntervalUp;
	public float addMov;
	public float addMovUp;
	public float addCrit;
	public float addCritUp;
	public float addCritD;
	public float addCritDUp;
	public float addReg;
	public float addRegUp;
	public float addPow;
	public float addWgt;
	public float addStealHPPCT;
	public float addStealHPPCTUp;
	public float atkRange;
	public float atkRangeUp;
	public int skillCoolDownType;
	public float coolDownTime;
	public float coolDownTimeUp;
	public string plusInfoIDStr;
	public float reliveHPPCT;
	public float reliveHPPCTUp;
	public int reliveTimes;
	public int triggerActiveSkillID;
	public int triggerTimes;
	public float hpPCTTrigger;
	public float timePassTrigger;
	public int killedNumTrigger;
	public int forceIDTrigger;
	public int forceNumTrigger;
	public int hurtValue;
	public int hitValue;
	public int iconID;
	/// <summary>
	/// Stays null until Initial runs with a non-empty plusInfoIDStr, and keeps its previous value
	/// when that string is null or empty.
	/// </summary>
	public int[] plusInfoIDs;
		
	
		public void Initial()
		{
			if(!string.IsNullOrEmpty(this.plusInfoIDStr))
			{
				// Only one trailing comma is removed, and plusInfoIDStr itself is rewritten:
				// "3,7," becomes "3,7" and yields [3, 7].
				int lastIndex = plusInfoIDStr.LastIndexOf(',');
				if(lastIndex == (plusInfoIDStr.Length - 1))
				{
					plusInfoIDStr = plusInfoIDStr.Remove(lastIndex, 1);
				}
				string[] plusInfos = this.plusInfoIDStr.Split(new char[]{','});
				if(plusInfos.Length > 0)
				{
					this.plusInfoIDs = new int[plusInfos.Length];
					for(int i = 0; i < plusInfoIDs.Length; ++i)
					{
						// int.Parse throws FormatException on an empty piece, so "3,,7", or
						// "3,7,," with one comma left after trimming, stops Initial and leaves the
						// array partly filled.
						this.plusInfoIDs[i] = int.Parse(plusInfos[i]);
					}
				}
			}
		}
}
