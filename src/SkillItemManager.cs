using System.Collections.Generic;

/// <summary>
/// A skill the player owns as an item.
/// </summary>
public class SkillItem
{
	public uint UID;
	public int skillID;
	public bool isActive;
	public int level;
	public int exp;
}

/// <summary>
/// Skill items by UID.
/// </summary>
public class SkillItemManager
{
	List<SkillItem> _skillItemList = new List<SkillItem>();

	/// <summary>
	/// A UID already held replaces the old entry.
	/// </summary>
	public void AddSkillItem(SkillItem item)
	{
		if (item == null)
			return;
		RemoveSkillItem(item.UID);
		_skillItemList.Add(item);
	}

	public void RemoveSkillItem(uint UID)
	{
		_skillItemList.RemoveAll(x => x.UID == UID);
	}

	public void ClearAllSkillItem()
	{
		_skillItemList.Clear();
	}

	public SkillItem GetSkillItem(uint UID)
	{
		return _skillItemList.Find(x => x.UID == UID);
	}

	public int GetSkillItemCount()
	{
		return _skillItemList.Count;
	}

	/// <summary>
	/// A new list: ProcSkillItem sorts and later clears what it gets.
	/// </summary>
	public List<SkillItem> GetSkillItemList()
	{
		return new List<SkillItem>(_skillItemList);
	}
}
