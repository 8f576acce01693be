/// <summary>
/// Presents an NPCRow through INormalGuyRow: most stats are read straight from the wrapped row,
/// while nameID, starNumber, forceID and the four Up values return fixed numbers.
/// </summary>
public class BadGuyRow : INormalGuyRow
{
	private NPCRow _row;
	/// <summary>
	/// Write-only, and it must be set before any getter that reads the row, which otherwise throws
	/// NullReferenceException.
	/// </summary>
	public NPCRow row 
	{
		set { _row = value; }
	}

	//npc_id对应npc表中的npc_id
	public int id
	{
		get { return _row.id; }
	}

	// 同模型id，没有就以后增加一个
	public int modelID
	{
		get { return _row.modelID; }
	}

	/// <summary>
	/// Always 1, whatever the wrapped row contains.
	/// </summary>
	public int nameID
	{
		get { return 1; }
	}

	//星数
	public int starNumber
	{
		get {return 1;}
	}


	//在空闲等待时候自动攻击的范围
	public float autoAIRadius
	{
		get { return _row.autoAIRadius; }
	}

	// 使用的AIID
	public int AIID
	{
		get { return _row.AIID; }
	}

	// 势力ID
	public int forceID
	{
		// Always 0; NPCRow has no force column.
		get { return 0; }
	}

	//职业
	public int classID
	{
		get { return _row.classID; }
	}

	public bool useClassAdvantage
	{
		// Only a stored 1 counts as true, so 0, 2 or any other value gives false.
		get { return _row.useClassAdvantage == 1; }
	}

	// 等级
	public int level
	{
		get { return _row.level; }
	}

	public int hp
	{
		get { return _row.hp; }
	}

	/// <summary>
	/// regUp, hpUp, atkUp and defUp all return 0 and ignore the wrapped row.
	/// </summary>
	public float regUp
	{
		get { return 0.0f; }
	}

	public float hpUp
	{
		get { return 0.0f; }
	}

	public float atkUp
	{
		get { return 0.0f; }
	}

	public float defUp
	{
		get { return 0.0f; }
	}

	//攻击力
	public float atk
	{
		get { return _row.atk; }
	}

	//防御力
	public float def
	{
		get { return _row.def; }
	}

	//攻速
	public float aSpd
	{
		get { return _row.aSpd; }
	}

	//攻击范围
	public float aRange
	{
		get { return _row.aRange;}
	}

	//移动力
	public int move
	{
		get { return _row.move; }
	}

	//暴击率
	public float crit
	{
		get { return _row.crit;}
	}

	//爆发
	public float pow
	{
		get { return _row.pow; }
	}

	//重量
	public float weight
	{
		get { return _row.weight; }
	}

	//支援力
	public int reg
	{
		get { return _row.reg; }
	}
}
