/*
 * StaticTable of StringByItemRow records, looked up by uint id.
 */
using System.Collections.Generic;

public class StringByItemTable : StaticTable<StringByItemRow>
{
private void dummy( )
{
	Dictionary<uint, StringByItemRow> temp = new Dictionary<uint, StringByItemRow>();
	temp.Clear();
}
}
