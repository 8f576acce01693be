/*
 * StaticTable of MagicRow records, looked up by uint id.
 */
using System.Collections.Generic;

public class MagicTable : StaticTable<MagicRow>
{
private void dummy( )
{
	Dictionary<uint, MagicRow> temp = new Dictionary<uint, MagicRow>();
	temp.Clear();
}
}
