/*
 * StaticTable of InlayCostRow records, looked up by uint id.
 */
using System.Collections.Generic;

public class InlayCostTable : StaticTable<InlayCostRow>
{
private void dummy( )
{
	Dictionary<uint, InlayCostRow> temp = new Dictionary<uint, InlayCostRow>();
	temp.Clear();
}
}
