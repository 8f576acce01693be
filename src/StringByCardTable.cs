/*
 * StaticTable of StringByCardRow records, looked up by uint id.
 */
using System.Collections.Generic;

public class StringByCardTable : StaticTable<StringByCardRow>
{
private void dummy( )
{
	Dictionary<uint, StringByCardRow> temp = new Dictionary<uint, StringByCardRow>();
	temp.Clear();
}
}
