/*
 * StaticTable of StringByStoryRow records, looked up by uint id.
 */
using System.Collections.Generic;

public class StringByStoryTable : StaticTable<StringByStoryRow>
{
private void dummy( )
{
	Dictionary<uint, StringByStoryRow> temp = new Dictionary<uint, StringByStoryRow>();
	temp.Clear();
}
}
