/*
 * StaticTable of StringByZoneRow records, looked up by uint id.
 */
using System.Collections.Generic;

public class StringByZoneTable : StaticTable<StringByZoneRow>
{
private void dummy( )
{
	Dictionary<uint, StringByZoneRow> temp = new Dictionary<uint, StringByZoneRow>();
	temp.Clear();
}
}
