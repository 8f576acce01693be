/*
 * StaticTable of StringRow records, looked up by uint id.
 */
using System.Collections.Generic;

public class StringTable : StaticTable<StringRow>
{
private void dummy( )
{
	Dictionary<uint, StringRow> temp = new Dictionary<uint, StringRow>();
	temp.Clear();
}
}
