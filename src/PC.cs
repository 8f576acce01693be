/*
 * Holds one character's state (level, flat stat modifiers, equipment entries, and three active and
 * three passive skill slots) and works out its final stats on demand. Each real* getter adds
 * together the flat mod field, the GoodGuyRow base, every filled passive slot and an equipment
 * bonus from PlayerData.instance.equipMgr. HP, attack, defence and recovery also get a per-level
 * growth term on the base. The isPlayer flag picks the player or the enemy bonus lookup. Nothing
 * is cached, so a getter reflects chaData, level and skills at the moment it is read.
 */
using UnityEngine;
using System.Collections.Generic;

public class PC
{
	public enum FORCE { STR = 1, DEX = 2, MAN = 3 }
	public uint UID = 0;
	public int ID;
	public int level;
	public int exp;
	public int combine1;
	public int combine2;
	public int combine3;
	public int combine4;
	public int combine5;
	public int tag1;
	public int tag2;
	public int tag3;
	public int tag4;
	public int modAtkSpd;
	public int modRange;
	public int modMove;
	public float modCombo;
	public int modShock;
	public int modAntishock;
	public int force;
	public bool isLocked;
	
	/// <summary>
	/// These five values are kept in BrineTra.BoxedType wrappers and reached only through the int
	/// properties below, which read and write Value.
	/// </summary>
	BrineTra.BoxedType<int> _modHp = new BrineTra.BoxedType<int>(0);
	BrineTra.BoxedType<int> _modAtk = new BrineTra.BoxedType<int>(0);
	BrineTra.BoxedType<int> _modDef = new BrineTra.BoxedType<int>(0);
	BrineTra.BoxedType<int> _modComboDmg = new BrineTra.BoxedType<int>(0);
	BrineTra.BoxedType<int> _modRecover = new BrineTra.BoxedType<int>(0);
	
	#region Skill
	/// <summary>
	/// Three fixed slots each; every accessor below rejects an index outside 0 to 2, and the real*
	/// getters skip null slots.
	/// </summary>
	ActiveSkillInfo[] activeSkillInfo = new ActiveSkillInfo[3];
	PassiveSkillInfo[] passiveSkillInfo = new PassiveSkillInfo[3];
	#endregion
	
	#region Equip
	/// <summary>
	/// Equipment entries and equipLevel are read only on the non-player path, where they are passed
	/// to the enemy bonus lookups; player bonuses are looked up by chaData.id alone.
	/// </summary>
	public Dictionary<int, int> equipment = new Dictionary<int, int>();
	public int equipLevel = 0;
	#endregion
	
	public bool isPlayer = true;
	
	GoodGuyRow _chaData = null;
	ModelRow _modelData = null;
	
	public int modHp
	{
		get { return _modHp.Value; }
		set { _modHp.Value = value; }
	}
	
	public int modAtk
	{
		get { return _modAtk.Value; }
		set { _modAtk.Value = value; }
	}
	
	public int modDef
	{
		get { return _modDef.Value; }
		set { _modDef.Value = value; }
	}
	
	public int modComboDmg
	{
		get { return _modComboDmg.Value; }
		set { _modComboDmg.Value = value; }
	}
	
	public int modRecover
	{
		get { return _modRecover.Value; }
		set { _modRecover.Value = value; }
	}
	
	/// <summary>
	/// Finalizer; it only clears the two row references through their properties.
	/// </summary>
	~PC()
	{
		chaData = null;
		modelData = null;
	}
	
	public GoodGuyRow chaData
	{
		set
		{
			_chaData = value;
		}
		
		get
		{
			return _chaData;
		}
	}
	
	public ModelRow modelData
	{
		set
		{
			_modelData = value;
		}
		
		get
		{
			return _modelData;
		}
	}
	
	/// <summary>
	/// Returns an empty string rather than null when no model row is assigned; pieceIcon below does
	/// the same.
	/// </summary>
	public string faceIcon
	{
		get
		{
			if (modelData == null)
				return string.Empty;
			
			return modelData.faceIcon;
		}
	}
	
	public string pieceIcon
	{
		get
		{
			if (modelData == null)
				return string.Empty;
			
			return modelData.pieceIcon;
		}
	}
	
	/// <summary>
	/// Reports 0 when chaData is unset, as levelLimit does below.
	/// </summary>
	public int rank
	{
		get
		{
			if (chaData == null)
				return 0;
			
			return chaData.rankID;
		}
	}
	
	public int levelLimit
	{
		get
		{
			if (chaData == null)
				return 0;
			
			return chaData.levelMax;
		}
	}
	
	/// <summary>
	/// Example: modHp 10, chaData.hp 100 and hpUp 5 at level 3 give 10 + 100 + 15 = 125 before
	/// passive and equipment bonuses. At level 0 only the base is added.
	/// </summary>
	public float realHp
	{
		get
		{
			float hp = (float)modHp;
			
			if (chaData != null)
				hp += chaData.hp + chaData.hpUp * level;
			
			// Each filled passive slot adds its level-scaled AddMaxHp; the other real* getters
			// repeat this loop with their own passive field.
			for (int i = 0; i < passiveSkillInfo.Length; i++)
			{
				if (passiveSkillInfo[i] != null)
					hp += passiveSkillInfo[i].AddMaxHp;
			}
			
			// Each real* getter adds the equipment bonus only when chaData is set.
			if(chaData != null && isPlayer)
				hp += PlayerData.instance.equipMgr.getHpBonus(chaData.id, 0);
			else if(chaData != null)
				hp += PlayerData.instance.equipMgr.getEnemyHpBonus(chaData.id, equipLevel, equipment, 0);
			
			return hp;
		}
	}
	
	public float realAtk
	{
		get
		{
			float atk = (float)modAtk;
			
			if (chaData != null)
				atk += chaData.atk + chaData.atkUp * level;
			
			for (int i = 0; i < passiveSkillInfo.Length; i++)
			{
				if (passiveSkillInfo[i] != null)
					atk += passiveSkillInfo[i].AddAtk;
			}
			
			if(chaData != null && isPlayer)
				atk += PlayerData.instance.equipMgr.getAtkBonus(chaData.id, 0);
			else if(chaData != null)
				atk += PlayerData.instance.equipMgr.getEnemyAtkBonus(chaData.id, equipLevel, equipment, 0);
			
			return atk;
		}
	}
	
	public float realDef
	{
		get
		{
			float def = (float)modDef;
			
			if (chaData != null)
				def += chaData.def + chaData.defUp * level;
			
			for (int i = 0; i < passiveSkillInfo.Length; i++)
			{
				if (passiveSkillInfo[i] != null)
					def += passiveSkillInfo[i].AddDef;
			}
			
			if(chaData != null && isPlayer)
				def += PlayerData.instance.equipMgr.getDefBonus(chaData.id, 0);
			else if(chaData != null)
				def += PlayerData.instance.equipMgr.getEnemyDefBonus(chaData.id, equipLevel, equipment, 0);
			
			return def;
		}
	}
	
	public float realAtkSpd
	{
		get
		{
			float value = (float)modAtkSpd;
			
			if (chaData != null)
				value += chaData.aSpd;
				
			for (int i = 0; i < passiveSkillInfo.Length; i++)
			{
				if (passiveSkillInfo[i] != null)
					value += passiveSkillInfo[i].AddAtkTimeInterval;
			}
			
			// Here the equipment bonus is a percentage that shrinks the summed value: 2.0 with a
			// bonus of 20 becomes 2.0 * (1 - 0.2) = 1.6, and a bonus of 100 gives 0.
			float bonusPCT = 0.0f;
			if(chaData != null && isPlayer)
				bonusPCT = PlayerData.instance.equipMgr.getAtkSpeedBonus(chaData.id, 0) / 100.0f;
			else if(chaData != null)
				bonusPCT = PlayerData.instance.equipMgr.getEnemyAtkSpeedBonus(chaData.id, equipLevel, equipment, 0) / 100.0f;
			
			value *= (1.0f - bonusPCT);
			return value;
		}
	}
	
	public float realRange
	{
		get
		{
			float value = (float)modRange;
			
			if (chaData != null)
				value += chaData.aRange;
				
			for (int i = 0; i < passiveSkillInfo.Length; i++)
			{
				if (passiveSkillInfo[i] != null)
					value += passiveSkillInfo[i].AtkRange;
			}
			
			// Unlike realAtkSpd, the percentage grows the value: 5 with a bonus of 20 becomes 5 *
			// 1.2 = 6.
			float bonusPCT = 0.0f;
			if(chaData != null && isPlayer)
				bonusPCT = PlayerData.instance.equipMgr.getRangeBonus(chaData.id, 0) / 100.0f;
			else if(chaData != null)
				bonusPCT = PlayerData.instance.equipMgr.getEnemyRangeBonus(chaData.id, equipLevel, equipment, 0) / 100.0f;
			
			value *= (1.0f + bonusPCT);
			return value;
		}
	}
	
	public float realMove
	{
		get
		{
			float value = (float)modMove;
			
			if (chaData != null)
				value += chaData.move;
				
			for (int i = 0; i < passiveSkillInfo.Length; i++)
			{
				if (passiveSkillInfo[i] != null)
					value += passiveSkillInfo[i].AddMov;
			}
			
			if(chaData != null && isPlayer)
				value += PlayerData.instance.equipMgr.getMoveSpeedBonus(chaData.id, 0);
			else if(chaData != null)
				value += PlayerData.instance.equipMgr.getEnemyMoveSpeedBonus(chaData.id, equipLevel, equipment, 0);
			
			return value;
		}
	}
	
	public float realCombo
	{
		get
		{
			float value = (float)modCombo;
			
			if (chaData != null)
				value += chaData.crit;
				
			for (int i = 0; i < passiveSkillInfo.Length; i++)
			{
				if (passiveSkillInfo[i] != null)
					value += passiveSkillInfo[i].AddCrit;
			}
			
			// Among the additive stats, only this one divides the equipment bonus by 100 before
			// adding it, so a bonus of 5 adds 0.05.
			if(chaData != null && isPlayer)
				value += PlayerData.instance.equipMgr.getCriticalRateBonus(chaData.id, 0) / 100.0f;
			else if(chaData != null)
				value += PlayerData.instance.equipMgr.getEnemyCriticalRateBonus(chaData.id, equipLevel, equipment, 0) / 100.0f;
			
			return value;
		}
	}
	
	public float realComboDmg
	{
		get
		{
			// There is no chaData base term: the result is only modComboDmg, the passive AddCritD
			// values and the equipment bonus.
			float value = (float)modComboDmg;
				
			for (int i = 0; i < passiveSkillInfo.Length; i++)
			{
				if (passiveSkillInfo[i] != null)
					value += passiveSkillInfo[i].AddCritD;
			}
			
			if(chaData != null && isPlayer)
				value += PlayerData.instance.equipMgr.getCriticalPowerBonus(chaData.id, 0);
			else if(chaData != null)
				value += PlayerData.instance.equipMgr.getEnemyCriticalPowerBonus(chaData.id, equipLevel, equipment, 0);
			
			return value;
		}
	}
	
	public float realShock
	{
		get
		{
			float value = (float)modShock;
			
			if (chaData != null)
				value += chaData.pow;
				
			for (int i = 0; i < passiveSkillInfo.Length; i++)
			{
				if (passiveSkillInfo[i] != null)
					value += passiveSkillInfo[i].AddPow;
			}
			
			if(chaData != null && isPlayer)
				value += PlayerData.instance.equipMgr.getKnockbackBonus(chaData.id, 0);
			else if(chaData != null)
				value += PlayerData.instance.equipMgr.getEnemyKnockbackBonus(chaData.id, equipLevel, equipment, 0);
			
			return value;
		}
	}
	
	public float realAntishock
	{
		get
		{
			float value = (float)modAntishock;
			
			if (chaData != null)
				value += chaData.weight;
				
			for (int i = 0; i < passiveSkillInfo.Length; i++)
			{
				if (passiveSkillInfo[i] != null)
					value += passiveSkillInfo[i].AddWgt;
			}
			
			if(chaData != null && isPlayer)
				value += PlayerData.instance.equipMgr.getAntiKnockbackBonus(chaData.id, 0);
			else if(chaData != null)
				value += PlayerData.instance.equipMgr.getEnemyAntiKnockbackBonus(chaData.id, equipLevel, equipment, 0);
			
			return value;
		}
	}
	
	public float realRecover
	{
		get
		{
			float value = (float)modRecover;
			
			// Recovery grows per level like HP, attack and defence; the other stats use the flat
			// row value with no level term.
			if (chaData != null)
				value += chaData.reg + chaData.regUp * level;
				
			for (int i = 0; i < passiveSkillInfo.Length; i++)
			{
				if (passiveSkillInfo[i] != null)
					value += passiveSkillInfo[i].AddReg;
			}
			
			if(chaData != null && isPlayer)
				value += PlayerData.instance.equipMgr.getRestoreBonus(chaData.id, 0);
			else if(chaData != null)
				value += PlayerData.instance.equipMgr.getEnemyRestoreBonus(chaData.id, equipLevel, equipment, 0);
			
			return value;
		}
	}
	
	/// <summary>
	/// A positive ID found in ActiveSkillTable replaces the slot with a fresh level-0
	/// ActiveSkillInfo. An ID of 0 or below clears the slot. An ID missing from the table logs a
	/// warning and leaves the slot as it was. Level and exp must then be set through
	/// SetActiveSkillLevel and SetActiveSkillExp.
	/// </summary>
	public void SetActiveSkill(int index, int skillID)
	{
		if (index >= 3 || index < 0)
			return;
		
		if (skillID > 0)
		{
			ActiveSkillRow skillData = TableManager.GetItem<ActiveSkillTable, ActiveSkillRow>(
				(uint)skillID);
			if (skillData != null)
				// level default = 0
				activeSkillInfo[index] = new ActiveSkillInfo(skillData, 0);
			else
				Debug.LogWarning("skillData = null in SetActiveSkill() "+ skillID + " " + chaData.id);
		}
		else
			activeSkillInfo[index] = null;
	}
	
	/// <summary>
	/// Does nothing on an empty slot, so SetActiveSkill must be called first.
	/// </summary>
	public void SetActiveSkillLevel(int index, int level)
	{
		if (index >= 3 || index < 0)
			return;
		
		if (activeSkillInfo[index] == null)
			return;
		
		activeSkillInfo[index].SetLevel(level);
	}
	
	public void SetActiveSkillExp(int index, int exp)
	{
		if (index >= 3 || index < 0)
			return;
		
		if (activeSkillInfo[index] == null)
			return;
		
		activeSkillInfo[index].Exp = exp;
	}
	
	public ActiveSkillInfo GetActiveSkillInfo(int index)
	{
		if (index >= 3 || index < 0)
			return null;
		
		return activeSkillInfo[index];
	}
	
	/// <summary>
	/// These getters return 0 (or null) both for an out-of-range index and for an empty slot, so
	/// callers cannot tell the two apart.
	/// </summary>
	public int GetActiveSkillID(int index)
	{
		if (index >= 3 || index < 0)
			return 0;
		
		if (activeSkillInfo[index] == null)
			return 0;
		
		return activeSkillInfo[index].ID;
	}
	
	public int GetActiveSkillExp(int index)
	{
		if (index >= 3 || index < 0)
			return 0;
		
		if (activeSkillInfo[index] == null)
			return 0;
		return activeSkillInfo[index].Exp;
	}

    public int GetActiveSkillLevel(int index)
    {
        if (index >= 3 || index < 0)
            return 0;

        if (activeSkillInfo[index] == null)
            return 0;

        return activeSkillInfo[index].Level;
    }

	/// <summary>
	/// A positive ID installs a level-0 PassiveSkillInfo built from the PassiveSkillTable row. An
	/// ID of 0 or below empties the slot, which also drops its contribution from every real*
	/// getter.
	/// </summary>
	public void SetPassiveSkill(int index, int skillID)
	{
		if (index >= 3 || index < 0)
			return;
		
		if (skillID > 0)
		{
			PassiveSkillRow skillData = TableManager.GetItem<PassiveSkillTable, PassiveSkillRow>(
				(uint)skillID);
			passiveSkillInfo[index] = new PassiveSkillInfo(skillData, 0);
		}
		else
		{
			passiveSkillInfo[index] = null;
		}
	}
	
	public void SetPassiveSkillLevel(int index, int level)
	{
		if (index >= 3 || index < 0)
			return;
		if (passiveSkillInfo[index] == null)
			return;
		passiveSkillInfo[index].SetLevel(level);
	}
	
	public void SetPassiveSkillExp(int index, int exp)
	{
		if (index >= 3 || index < 0)
			return;
		if (passiveSkillInfo[index] == null)
			return;
		passiveSkillInfo[index].Exp = exp;
	}
	
	public PassiveSkillInfo GetPassiveSkillInfo(int index)
	{
		if (index >= 3 || index < 0)
			return null;
		return passiveSkillInfo[index];
	}
	
	public int GetPassiveSkillID(int index)
	{
		if (index >= 3 || index < 0)
			return 0;
		if (passiveSkillInfo[index] == null)
			return 0;
		return passiveSkillInfo[index].ID;
	}
	
	public int GetPassiveSkillLevel(int index)
	{
		if (index >= 3 || index < 0)
			return 0;
		if (passiveSkillInfo[index] == null)
			return 0;
		return passiveSkillInfo[index].Level;
	}
	
	public int GetPassiveSkillExp(int index)
	{
		if (index >= 3 || index < 0)
			return 0;
		if (passiveSkillInfo[index] == null)
			return 0;
		return passiveSkillInfo[index].Exp;
	}
	
	/// <summary>
	/// Recomputes this character's reload times from its own slots; it must be called again after
	/// slots or levels change.
	/// </summary>
	public void UpdateActiveSkillReloadTimel()
	{
		UpdateActiveSkillReloadTime(ref activeSkillInfo, ref passiveSkillInfo);
	}
	
	/// <summary>
	/// For each filled active slot, ReloadTime = reloadTime + Level * reloadTimeUp + the
	/// CoolDownTime of every filled passive whose SkillCoolDownType equals the active skill's
	/// TypeID, floored at 0. Example: reloadTime 10, reloadTimeUp -0.5, level 4 and one matching
	/// passive of -3 give 10 - 2 - 3 = 5. A passive of -9 would give -1, which is clamped to 0.
	/// </summary>
	public static void UpdateActiveSkillReloadTime(ref ActiveSkillInfo[] activeSkillInfoArray, ref PassiveSkillInfo[] passiveSkillInfoArray)
	{
		for (int i = 0; i < activeSkillInfoArray.Length; i++)
		{
			if (activeSkillInfoArray[i] != null)
			{
				float bonusTime = 0.0f;
				for (int j = 0; j < passiveSkillInfoArray.Length; j++)
				{
					// Several passives sharing the same cooldown type all add together.
					if (passiveSkillInfoArray[j] != null && passiveSkillInfoArray[j].SkillCoolDownType == activeSkillInfoArray[i].TypeID)
						bonusTime += passiveSkillInfoArray[j].CoolDownTime;
				}
				activeSkillInfoArray[i].ReloadTime = activeSkillInfoArray[i].SkillData.reloadTime + (activeSkillInfoArray[i].Level * activeSkillInfoArray[i].SkillData.reloadTimeUp) + bonusTime;
				if (activeSkillInfoArray[i].ReloadTime < 0)
					activeSkillInfoArray[i].ReloadTime = 0;
			}
		}
	}
}

/// <summary>
/// Plain data holder pairing a skill ID with its level and exp.
/// </summary>
public class SkillContent
{
	public int skillID;
	public int level;
	public int exp;
}
