/*
 * StaticTable of LegendCardRow records, looked up by uint id.
 */
using System.Collections.Generic;

public class LegendCardTable : StaticTable<LegendCardRow>
{

private void dummy( )
{
	Dictionary<uint, LegendCardRow> temp = new Dictionary<uint, LegendCardRow>();
	temp.Clear();
}
}
