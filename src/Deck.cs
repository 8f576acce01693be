/// <summary>
/// One team: four member slots holding card UIDs (0 = empty).
/// </summary>
public class Deck
{
	/// <summary>
	/// The deck a fight takes, by its DeckType number.
	/// </summary>
	public enum eDeckType
	{
		NORMAL_STAGE = DeckType.ZONE,
		BOSS_STAGE = DeckType.BOSS,
		ARENA = DeckType.PVP,
	}

	public int ID;

	int[] _members = new int[DefConst.MAX_PC_NUM];

	public int GetMember(int index)
	{
		if (index < 0 || index >= _members.Length)
			return 0;
		return _members[index];
	}

	public void SetMember(int index, int cardUID)
	{
		if (index < 0 || index >= _members.Length)
			return;
		_members[index] = cardUID;
	}

	public bool HaveMember(int index)
	{
		return GetMember(index) > 0;
	}

	public bool HaveCard(int cardUID)
	{
		for (int i = 0; i < _members.Length; i++)
		{
			if (_members[i] == cardUID)
				return true;
		}
		return false;
	}

	public int GetExistMemberCount()
	{
		int count = 0;
		for (int i = 0; i < _members.Length; i++)
		{
			if (_members[i] > 0)
				count++;
		}
		return count;
	}
}
