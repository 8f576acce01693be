using System.Collections.Generic;

/// <summary>
/// The hero cards of CardTable seen as GoodGuyRow. It holds no data of its own: every lookup reads
/// the CardTable that is loaded now, so a reload is seen at once.
/// </summary>
public class GoodGuyTable
{
	/// <summary>
	/// CardRow.classID values; class 4 cards have no skill slots and are never recycled.
	/// </summary>
	public enum eClassID
	{
		MainChar = 4,
	}

	private static GoodGuyTable _instance = null;
	public static GoodGuyTable instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GoodGuyTable();
			}
			return _instance;
		}
	}

	private Dictionary<uint, GoodGuyRow> _rows = new Dictionary<uint, GoodGuyRow>();

	public ICollection<uint> GetAllID()
	{
		CardTable cardTable = StaticTableManager.GetStaticTable<CardTable>();
		if (cardTable == null)
		{
			return new List<uint>();
		}
		return cardTable.GetAllID();
	}

	public GoodGuyRow GetItem(uint id)
	{
		CardTable cardTable = StaticTableManager.GetStaticTable<CardTable>();
		CardRow card = (cardTable != null) ? cardTable.GetItem(id) : null;
		if (card == null)
		{
			return null;
		}

		GoodGuyRow row = null;
		if (!_rows.TryGetValue(id, out row))
		{
			row = new GoodGuyRow();
			_rows.Add(id, row);
		}
		row.row = card;
		return row;
	}
}
