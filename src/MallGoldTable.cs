/*
 * StaticTable of MallGoldRow records, looked up by uint id.
 */
using System.Collections.Generic;

public class MallGoldTable : StaticTable<MallGoldRow>
{
private void dummy( )
{
	Dictionary<uint, MallGoldRow> temp = new Dictionary<uint, MallGoldRow>();
	temp.Clear();
}
}
