/*
 * Builds one skill's runtime values from an ActiveSkillRow at a given level. The constructor
 * copies the fields that do not scale, parses the co-character ID list, and then calls SetLevel.
 * SetLevel derives each level-dependent buff as the base value plus the level times its per-level
 * increment. Callers change level through SetLevel so the derived values stay in step. reloadTime
 * and exp are not read from the row and hold only what callers assign.
 */
using System;
using UnityEngine;

public class ActiveSkillInfo
{
	public enum APTITUDE { TEAM = 0 }
	private int id;
	private int magicID;
	private String iconName = String.Empty;
	private byte typeID;

	private float reloadTime;

	private float addPower;
	private byte addPowerType;
	private float buffTimeSpan;
	private float buffDmgReducePCT;
	private float buffAtk;
	private float buffDef;
	private float buffMovePCT;
	private float buffCrit;
	private float buffCritDmg;
	private float buffAtkSpdPCT;
	private float buffAtkRangePCT;
	private byte forceID;
	private float forcePCT;
	private float buffHpRcv;
	private float buffPush;
	private float buffWeight;
	private float buffStealHPPCT;
	private float finalPowerPCT;
	private float allBuffAddTime;

	private int level;
	private int exp;

	private ActiveSkillRow skillData;

	int[] coChaIDs;

	/// <summary>
	/// skillData must not be null, since its fields are read immediately.
	/// </summary>
	public ActiveSkillInfo(ActiveSkillRow skillData, int skillLevel)
	{
		this.skillData = skillData;
		
		id = skillData.id;
		magicID = skillData.magicID;
		forcePCT = skillData.forcePCT;
		iconName = skillData.iconIDStr;
		buffWeight = skillData.buffWeight;
		forceID = (byte)skillData.forceID;
		typeID = (byte)skillData.typeID;
		finalPowerPCT = skillData.finalPowerPCT;
		buffPush = skillData.buffPush;
		allBuffAddTime = skillData.allBuffAddTime;
		// coChaID holds integers joined by underscores, so "3_7" yields [3, 7]. A segment that
		// fails int.TryParse becomes 0, so "3_x" yields [3, 0]. If the first segment is empty, as
		// in "_7", coChaIDs stays null, so users of CoChaIDs must handle null.
		if (!String.IsNullOrEmpty(skillData.coChaID))
		{
			String[] strArr = skillData.coChaID.Split(new char[] { '_' });
			if (strArr.Length >= 1 && !String.IsNullOrEmpty(strArr[0]))
			{
				coChaIDs = new int[strArr.Length];
				for (int i = 0; i < strArr.Length; i++)
				{
					int.TryParse(strArr[i], out coChaIDs[i]);
				}
			}
		}

		SetLevel(skillLevel);
	}

	public int ID
	{
		get
		{
			return id;
		}
	}

	public int MagicID
	{
		get
		{
			return magicID;
		}
	}

	public String IconName
	{
		get
		{
			return iconName;
		}
	}

	public byte TypeID
	{
		get
		{
			return typeID;
		}
	}

	public float ReloadTime
	{
		get
		{
			return reloadTime;
		}
		set
		{
			reloadTime = value;
		}
	}

	public float AddPower
	{
		get
		{
			return addPower;
		}
	}

	public byte AddPowerType
	{
		get
		{
			return addPowerType;
		}
	}

	public float BuffTimeSpan
	{
		get
		{
			return buffTimeSpan;
		}
	}

	public float BuffDmgReducePCT
	{
		get
		{
			return buffDmgReducePCT;
		}
	}

	public float BuffAtk
	{
		get
		{
			return buffAtk;
		}
	}

	public float BuffDef
	{
		get
		{
			return buffDef;
		}
	}

	public float BuffMovePCT
	{
		get
		{
			return buffMovePCT;
		}
	}

	public float BuffCrit
	{
		get
		{
			return buffCrit;
		}
	}

	public float BuffCritDmg
	{
		get
		{
			return buffCritDmg;
		}
	}

	public float BuffAtkSpdPCT
	{
		get
		{
			return buffAtkSpdPCT;
		}
	}
	public float BuffAtkRangePCT
	{
		get
		{
			return buffAtkRangePCT;
		}
	}

	public byte ForceID
	{
		get
		{
			return forceID;
		}
	}

	public float ForcePCT
	{
		get
		{
			return forcePCT;
		}
	}

	public float BuffHpRcv
	{
		get
		{
			return buffHpRcv;
		}
	}

	public float BuffPush
	{
		get
		{
			return buffPush;
		}
	}

	public float BuffWeight
	{
		get
		{
			return buffWeight;
		}
	}

	public float BuffStealHPPCT
	{
		get
		{
			return buffStealHPPCT;
		}
	}

	public float FinalPowerPCT
	{
		get
		{
			return finalPowerPCT;
		}
	}

	public float AllBuffAddTime
	{
		get
		{
			return allBuffAddTime;
		}
	}

	public int Level
	{
		get
		{
			return level;
		}
	}

	/// <summary>
	/// Stored only; SetLevel neither reads nor resets it.
	/// </summary>
	public int Exp
	{
		get
		{
			return exp;
		}
		set
		{
			exp = value;
		}
	}

	public ActiveSkillRow SkillData
	{
		get
		{
			return skillData;
		}
	}

	public int[] CoChaIDs
	{
		get { return coChaIDs; }
	}

	/// <summary>
	/// Each scaled value is base + skillLevel * increment. With addPower 10 and addPowerUp 2, level
	/// 3 gives 16 and level 0 gives the base 10. buffAtkRangePCT and addPowerType are re-copied
	/// without scaling, and fields set only in the constructor are left untouched.
	/// </summary>
	public void SetLevel(int skillLevel)
	{
		level = skillLevel;
		addPower = skillData.addPower + skillLevel * skillData.addPowerUp;
		addPowerType = (byte)skillData.addPowerType;

		buffAtk = skillData.buffAtk + skillLevel * skillData.buffAtkUp;
		buffAtkRangePCT = skillData.buffAtkRangePCT;
		buffAtkSpdPCT = skillData.buffAtkSpdPCT + skillLevel * skillData.buffAtkSpdPCTUp;
		buffCrit = skillData.buffCrit + skillLevel * skillData.buffCritUp;
		buffCritDmg = skillData.buffCritDmg + skillLevel * skillData.buffCritDmgUp;
		buffDef = skillData.buffDef + skillLevel * skillData.buffDefUp;
		buffDmgReducePCT = skillData.buffDmgReducePCT + skillLevel * skillData.buffDmgReducePCTUp;
		buffHpRcv = skillData.buffHpRcv + skillLevel * skillData.buffHpRcvUp;
		buffMovePCT = skillData.buffMovePCT + skillLevel * skillData.buffMovePCTUp;
		buffStealHPPCT = skillData.buffStealHPPCT + skillLevel * skillData.buffStealHPPCTUp;
		buffTimeSpan = skillData.buffTimeSpan + skillLevel * skillData.buffTimeSpaneUp;
	}
}
