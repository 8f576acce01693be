/*
 * StaticTable of NPCRow records, looked up by uint id.
 */
using System.Collections.Generic;

public class NPCTable : StaticTable<NPCRow>
{
private void dummy( )
{
	Dictionary<uint, NPCRow> temp = new Dictionary<uint, NPCRow>();
	temp.Clear();
}
}
