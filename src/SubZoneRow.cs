/*
 * Serializable sub-zone row: name and description resolve their text through StringByZoneTable on
 * every read, and Initial turns the forceWeighteds string into a list of integer IDs.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SubZoneRow
{
	public int id; // id
	public int nameStrID;
	public int type; // 类型
	public int zoneID; // 区域ID
	public int orderID; // 排序号
	public string stageName; // 场景名
	public string icon; // 图标ID
	public int posX; // 右侧显示的坐标X
	public int posY; // 右侧显示的坐标Y
	public string preSubZoneID; // 在指定副本地区后显示
	public string unlockSubZoneID; // 需要先通过该副本
	public int level; // 需要等级
	public int total_deeps; // 副本所需层数
	public int preCostEp; // 副本怪物强度系数
	public int cost_AP; // 战斗消耗BP
	public int treasure_group_ID; // 每层产出宝箱组ID
	public int hideEventPreSubZoneID; // 需要通过的副本，通过后开启隐藏事件
	public float hideEventRate; // 隐藏事件触发随机概率
	public string hideEvents; // 隐藏事件
	public int enable; // 开启副本
	public int gain_exp; // 增加经验
	public int gain_money; // 增加金钱
	public string gain_point_list; // 增加人气
	public string forceWeighteds; // 战斗势力上限
	public float forceWeightedShow; // 常规战斗势力显示开始
	public float forceWeightedHp; // HP势力
	public float forceWeightedAtk; // ATK势力
	public float forceWeightedDef; // DEF势力
	public float forceWeightedCrit; // CRIT势力
	public float forceWeightedReg; // REG势力
	public int descriptionStrID;
	public string sound; // 背景音
	public string treasure_items; // 地区通关后可能获得的道具
	
	/// <summary>
	/// Filled only by Initial, with one ID per ArgumentData entry in group order.
	/// </summary>
	public List<int> forceWeightedList = new List<int>();

	public string name
	{
		get
		{
			// nameStrID is cast to uint, so a negative value such as -1 becomes 4294967295 before
			// the lookup.
			StringByZoneRow strZone = TableManager.GetItem<StringByZoneTable, StringByZoneRow>((uint)this.nameStrID);
			// A missing string row yields an empty string rather than null.
			if (strZone == null)
			{
				return string.Empty;
			}
			return strZone.str;
		}
	}

	public string description
	{
		get
		{
			// Same lookup and fallback as name, but keyed by descriptionStrID.
			StringByZoneRow strZone = TableManager.GetItem<StringByZoneTable, StringByZoneRow>((uint)this.descriptionStrID);
			if (strZone == null)
			{
				return string.Empty;
			}
			return strZone.str;
		}
	}

 	public void Initial()
    {
        this.forceWeightedList.Clear();
		ArgumentDataGroup _argumentDataGroup = new ArgumentDataGroup();
		_argumentDataGroup.SplitArgumentData(this.forceWeighteds);
		ArgumentData _argumentData = null;
		int _count = _argumentDataGroup.Count;
		for (int i = 1; i <= _count; i++)
		{
			_argumentData = _argumentDataGroup.GetArgumentData(i);
			// Unlike the other rows' parsers, this keeps every entry, even one with no parameters,
			// so the list length always equals the group's Count.
			this.forceWeightedList.Add(_argumentData.ID);
		}
	}
}
