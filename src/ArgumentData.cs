using System.Collections.Generic;

/// <summary>
/// One entry of a table's argument string: the ID, then its parameters.
/// </summary>
public class ArgumentData
{
	public int ID;
	public List<int> Params = new List<int>();
}

/// <summary>
/// A table's argument string split into entries: entries are separated by '_', the numbers of an
/// entry by ',' (ID first), e.g. "1001,5_1002,3" as the mall items are written. Entries are read
/// from 1 to Count.
/// </summary>
public class ArgumentDataGroup
{
	private List<ArgumentData> _dataList = new List<ArgumentData>();

	public int Count
	{
		get { return _dataList.Count; }
	}

	public void SplitArgumentData(string str)
	{
		_dataList.Clear();
		if (string.IsNullOrEmpty(str))
		{
			return;
		}

		foreach (string entry in str.Split('_'))
		{
			ArgumentData data = new ArgumentData();
			string[] values = entry.Split(',');
			int.TryParse(values[0], out data.ID);
			for (int i = 1; i < values.Length; i++)
			{
				int value;
				if (int.TryParse(values[i], out value))
				{
					data.Params.Add(value);
				}
			}
			_dataList.Add(data);
		}
	}

	public ArgumentData GetArgumentData(int index)
	{
		if (index < 1 || index > _dataList.Count)
		{
			return null;
		}
		return _dataList[index - 1];
	}
}
