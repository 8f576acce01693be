using System.Collections.Generic;

/// <summary>
/// The enemies of NPCTable seen as BadGuyRow. Like GoodGuyTable it reads the NPCTable that is
/// loaded now on every lookup.
/// </summary>
public class BadGuyTable
{
	private static BadGuyTable _instance = null;
	public static BadGuyTable instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new BadGuyTable();
			}
			return _instance;
		}
	}

	private Dictionary<uint, BadGuyRow> _rows = new Dictionary<uint, BadGuyRow>();

	public BadGuyRow GetItem(uint id)
	{
		NPCTable npcTable = StaticTableManager.GetStaticTable<NPCTable>();
		NPCRow npc = (npcTable != null) ? npcTable.GetItem(id) : null;
		if (npc == null)
		{
			return null;
		}

		BadGuyRow row = null;
		if (!_rows.TryGetValue(id, out row))
		{
			row = new BadGuyRow();
			_rows.Add(id, row);
		}
		row.row = npc;
		return row;
	}
}
