using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hero equipment. A hero is known by its base card ID (the card ID with its last two digits
/// zero). Its equipment level starts at 1; the EquipmentAdvanceTable row of a level is the hero
/// ID plus the level minus one, and names the six items the slots take. A hero's bonus is that
/// row's stats plus the stats of the items it wears.
/// </summary>
public class EquipManager
{
	const int MAX_EQUIP_ITEM = 999;

	/// <summary>
	/// Equipment item ID to owned count.
	/// </summary>
	public Dictionary<int, int> equipItemDic = new Dictionary<int, int>();
	/// <summary>
	/// Hero ID to equipment level.
	/// </summary>
	public Dictionary<int, int> equipLvDic = new Dictionary<int, int>();
	/// <summary>
	/// Hero ID to (slot to equipment item ID).
	/// </summary>
	public Dictionary<int, Dictionary<int, int>> equipEqDic = new Dictionary<int, Dictionary<int, int>>();

	// Level bands 1, 2-3, 4-6, 7-10 and 11-15, and equipment ranks 1 to 5.
	static readonly Vector4[] _colors =
	{
		new Vector4(1f, 1f, 1f, 1f),
		new Vector4(64f/255, 245f/255, 65f/255, 1f),
		new Vector4(58f/255, 214f/255, 248f/255, 1f),
		new Vector4(1f, 79f/255, 237f/255, 1f),
		new Vector4(1f, 182f/255, 24f/255, 1f),
	};

	//======================== heroes ========================

	public int getHeroID(int cardID)
	{
		return cardID - cardID % 100;
	}

	public bool hasHero(int heroID)
	{
		return equipLvDic.ContainsKey(heroID);
	}

	/// <summary>
	/// 0 for a hero not owned.
	/// </summary>
	public int getHeroLevel(int heroID)
	{
		int level = 0;
		equipLvDic.TryGetValue(heroID, out level);
		return level;
	}

	/// <summary>
	/// The advance row of the hero's current level; the level-1 row for a hero not owned.
	/// </summary>
	public int getRealID(int heroID)
	{
		return heroID + Math.Max(getHeroLevel(heroID), 1) - 1;
	}

	public Dictionary<int, int> getHeroEquipment(int heroID)
	{
		Dictionary<int, int> equips = null;
		equipEqDic.TryGetValue(heroID, out equips);
		return equips;
	}

	public int getHeroEquipmentCount(int heroID)
	{
		Dictionary<int, int> equips = getHeroEquipment(heroID);
		return equips == null ? 0 : equips.Count;
	}

	public void clearHeroEquipment(int heroID)
	{
		Dictionary<int, int> equips = getHeroEquipment(heroID);
		if (equips != null)
			equips.Clear();
	}

	/// <summary>
	/// True when an owned hero has an empty slot whose item is in the bag and wearable at the
	/// player's level.
	/// </summary>
	public bool canEquip(int heroID)
	{
		if (!hasHero(heroID))
			return false;
		EquipmentAdvanceRow row = TableManager.GetItem<EquipmentAdvanceTable, EquipmentAdvanceRow>((uint)getRealID(heroID));
		if (row == null || row.active != 1)
			return false;
		Dictionary<int, int> equips = getHeroEquipment(heroID);
		for (int i = 0; i < row.reqItemList.Count; i++)
		{
			if (equips != null && equips.ContainsKey(i))
				continue;
			if (getEquipmentCount(row.reqItemList[i]) <= 0)
				continue;
			EquipmentRow equipRow = TableManager.GetItem<EquipmentTable, EquipmentRow>((uint)row.reqItemList[i]);
			if (equipRow != null && PlayerData.instance.level >= equipRow.level)
				return true;
		}
		return false;
	}

	/// <summary>
	/// A hero whose level-1 advance row exists and is active.
	/// </summary>
	bool isEquipHero(int heroID)
	{
		EquipmentAdvanceRow row = TableManager.GetItem<EquipmentAdvanceTable, EquipmentAdvanceRow>((uint)heroID);
		return row != null && row.active == 1;
	}

	/// <summary>
	/// Adds the heroes of the cards in any deck.
	/// </summary>
	public void FilterByInTeam(ref List<uint> list)
	{
		for (int d = 0; d < PlayerData.instance.deckMgr.getDeckCount(); d++)
		{
			Deck deck = PlayerData.instance.deckMgr.GetDeckByIndex(d);
			for (int i = 0; i < DefConst.MAX_PC_NUM; i++)
			{
				PC pc = PlayerData.instance.pcMgr.GetPC((uint)deck.GetMember(i));
				if (pc == null)
					continue;
				uint heroID = (uint)getHeroID(pc.ID);
				if (!list.Contains(heroID) && isEquipHero((int)heroID))
					list.Add(heroID);
			}
		}
		list.Sort();
	}

	/// <summary>
	/// Adds every equipment hero, owned or not, whose class bit (1 &lt;&lt; classID) is in the mask.
	/// </summary>
	public void FilterByClass(int mask, ref List<uint> list)
	{
		EquipmentAdvanceTable table = TableManager.GetTable<EquipmentAdvanceTable>();
		if (table == null)
			return;
		foreach (uint id in table.GetAllID())
		{
			if (id % 100 != 0 || !isEquipHero((int)id) || list.Contains(id))
				continue;
			GoodGuyRow hero = TableManager.GetItem<GoodGuyTable, GoodGuyRow>(id);
			if (hero != null && (mask & (1 << hero.classID)) != 0)
				list.Add(id);
		}
		list.Sort();
	}

	//======================== items ========================

	public bool hasEquipment(int equipID)
	{
		return equipItemDic.ContainsKey(equipID);
	}

	public int getEquipmentCount(int equipID)
	{
		int count = 0;
		equipItemDic.TryGetValue(equipID, out count);
		return count;
	}

	/// <summary>
	/// Owned equipment IDs of one item type (27, 28 or 29), in ID order.
	/// </summary>
	public List<uint> getItemListByType(int itemType)
	{
		List<uint> list = new List<uint>();
		foreach (int equipID in equipItemDic.Keys)
		{
			EquipmentRow row = TableManager.GetItem<EquipmentTable, EquipmentRow>((uint)equipID);
			if (row != null && row.itemtype == itemType)
				list.Add((uint)equipID);
		}
		list.Sort();
		return list;
	}

	/// <summary>
	/// The equipment bag holds at most 999 different items.
	/// </summary>
	public bool checkBagSpaceEnough(int count)
	{
		return equipItemDic.Count + count <= MAX_EQUIP_ITEM;
	}

	//======================== colors ========================

	public Vector4 getColorByHeroLevel(int level)
	{
		if (level <= 1) return _colors[0];
		if (level <= 3) return _colors[1];
		if (level <= 6) return _colors[2];
		if (level <= 10) return _colors[3];
		return _colors[4];
	}

	public Vector4 getColorByEquipID(int equipID)
	{
		EquipmentRow row = TableManager.GetItem<EquipmentTable, EquipmentRow>((uint)equipID);
		if (row == null)
			return _colors[0];
		return _colors[Mathf.Clamp(row.rank - 1, 0, _colors.Length - 1)];
	}

	/// <summary>
	/// Equipment items (types 27 to 29, param1 = equipment ID) take their equipment's color; other
	/// items are white.
	/// </summary>
	public Vector4 getEquipColorByItemID(int itemID)
	{
		ItemRow row = TableManager.GetItem<ItemTable, ItemRow>((uint)itemID);
		if (row == null || row.type1 < 27 || row.type1 > 29)
			return _colors[0];
		return getColorByEquipID(row.param1);
	}

	//======================== bonuses ========================

	/// <summary>
	/// flag 1: the advance row of the level; flag 2: the worn items; any other flag: both.
	/// </summary>
	float getBonus(int heroID, int level, Dictionary<int, int> equips, int flag, Func<EquipmentAdvanceRow, float> advanceStat, Func<EquipmentRow, float> equipStat)
	{
		float value = 0f;
		if (level <= 0)
			return value;
		if (flag != 2)
		{
			EquipmentAdvanceRow row = TableManager.GetItem<EquipmentAdvanceTable, EquipmentAdvanceRow>((uint)(heroID + level - 1));
			if (row != null)
				value += advanceStat(row);
		}
		if (flag != 1 && equips != null)
		{
			foreach (int equipID in equips.Values)
			{
				EquipmentRow row = TableManager.GetItem<EquipmentTable, EquipmentRow>((uint)equipID);
				if (row != null)
					value += equipStat(row);
			}
		}
		return value;
	}

	float getOwnBonus(int cardID, int flag, Func<EquipmentAdvanceRow, float> advanceStat, Func<EquipmentRow, float> equipStat)
	{
		int heroID = getHeroID(cardID);
		return getBonus(heroID, getHeroLevel(heroID), getHeroEquipment(heroID), flag, advanceStat, equipStat);
	}

	float getEnemyBonus(int cardID, int level, Dictionary<int, int> equips, int flag, Func<EquipmentAdvanceRow, float> advanceStat, Func<EquipmentRow, float> equipStat)
	{
		return getBonus(getHeroID(cardID), level, equips, flag, advanceStat, equipStat);
	}

	public float getHpBonus(int heroID, int flag) { return getOwnBonus(heroID, flag, r => r.hp, r => r.hp); }
	public float getAtkBonus(int heroID, int flag) { return getOwnBonus(heroID, flag, r => r.atk, r => r.atk); }
	public float getDefBonus(int heroID, int flag) { return getOwnBonus(heroID, flag, r => r.def, r => r.def); }
	public float getAtkSpeedBonus(int heroID, int flag) { return getOwnBonus(heroID, flag, r => r.atkspeed, r => r.atkspeed); }
	public float getRangeBonus(int heroID, int flag) { return getOwnBonus(heroID, flag, r => r.range, r => r.range); }
	public float getMoveSpeedBonus(int heroID, int flag) { return getOwnBonus(heroID, flag, r => r.movespeed, r => r.movespeed); }
	public float getCriticalRateBonus(int heroID, int flag) { return getOwnBonus(heroID, flag, r => r.criticalrate, r => r.criticalrate); }
	public float getKnockbackBonus(int heroID, int flag) { return getOwnBonus(heroID, flag, r => r.knockback, r => r.knockback); }
	public float getAntiKnockbackBonus(int heroID, int flag) { return getOwnBonus(heroID, flag, r => r.antiknockback, r => r.antiknockback); }
	public float getRestoreBonus(int heroID, int flag) { return getOwnBonus(heroID, flag, r => r.restore, r => r.restore); }
	public float getCriticalPowerBonus(int heroID, int flag) { return getOwnBonus(heroID, flag, r => r.criticalpower, r => r.criticalpower); }
	public float getStealLifeBonus(int heroID, int flag) { return getOwnBonus(heroID, flag, r => r.steallife, r => r.steallife); }
	public float getDamageReduceBonus(int heroID, int flag) { return getOwnBonus(heroID, flag, r => r.damagereduce, r => r.damagereduce); }

	public float getEnemyHpBonus(int heroID, int level, Dictionary<int, int> equips, int flag) { return getEnemyBonus(heroID, level, equips, flag, r => r.hp, r => r.hp); }
	public float getEnemyAtkBonus(int heroID, int level, Dictionary<int, int> equips, int flag) { return getEnemyBonus(heroID, level, equips, flag, r => r.atk, r => r.atk); }
	public float getEnemyDefBonus(int heroID, int level, Dictionary<int, int> equips, int flag) { return getEnemyBonus(heroID, level, equips, flag, r => r.def, r => r.def); }
	public float getEnemyAtkSpeedBonus(int heroID, int level, Dictionary<int, int> equips, int flag) { return getEnemyBonus(heroID, level, equips, flag, r => r.atkspeed, r => r.atkspeed); }
	public float getEnemyRangeBonus(int heroID, int level, Dictionary<int, int> equips, int flag) { return getEnemyBonus(heroID, level, equips, flag, r => r.range, r => r.range); }
	public float getEnemyMoveSpeedBonus(int heroID, int level, Dictionary<int, int> equips, int flag) { return getEnemyBonus(heroID, level, equips, flag, r => r.movespeed, r => r.movespeed); }
	public float getEnemyCriticalRateBonus(int heroID, int level, Dictionary<int, int> equips, int flag) { return getEnemyBonus(heroID, level, equips, flag, r => r.criticalrate, r => r.criticalrate); }
	public float getEnemyKnockbackBonus(int heroID, int level, Dictionary<int, int> equips, int flag) { return getEnemyBonus(heroID, level, equips, flag, r => r.knockback, r => r.knockback); }
	public float getEnemyAntiKnockbackBonus(int heroID, int level, Dictionary<int, int> equips, int flag) { return getEnemyBonus(heroID, level, equips, flag, r => r.antiknockback, r => r.antiknockback); }
	public float getEnemyRestoreBonus(int heroID, int level, Dictionary<int, int> equips, int flag) { return getEnemyBonus(heroID, level, equips, flag, r => r.restore, r => r.restore); }
	public float getEnemyCriticalPowerBonus(int heroID, int level, Dictionary<int, int> equips, int flag) { return getEnemyBonus(heroID, level, equips, flag, r => r.criticalpower, r => r.criticalpower); }
}
