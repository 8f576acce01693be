/*
 * StaticTable of StringByActivityRow records, each one looked up by uint id.
 */
using System.Collections.Generic;

public class StringByActivityTable : StaticTable<StringByActivityRow>
{
private void dummy( )
{
	Dictionary<uint, StringByActivityRow> temp = new Dictionary<uint, StringByActivityRow>();
	temp.Clear();
}
}
