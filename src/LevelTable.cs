/*
 * StaticTable of LevelRow records, looked up by uint id.
 */
using System.Collections.Generic;

public class LevelTable : StaticTable<LevelRow>
{

private void dummy( )
{
	Dictionary<uint, LevelRow> temp = new Dictionary<uint, LevelRow>();
	temp.Clear();
}
}
