/*
 * StaticTable of RankRow records, looked up by uint id.
 */
using System.Collections.Generic;

public class RankTable : StaticTable<RankRow>
{
private void dummy( )
{
	Dictionary<uint, RankRow> temp = new Dictionary<uint, RankRow>();
	temp.Clear();
}
}
