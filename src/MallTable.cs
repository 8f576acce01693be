/*
 * StaticTable of MallRow records, looked up by uint id.
 */
using System.Collections.Generic;

public class MallTable : StaticTable<MallRow>
{
private void dummy( )
{
	Dictionary<uint, MallRow> temp = new Dictionary<uint, MallRow>();
	temp.Clear();
}
}
