/*
 * StaticTable of RevolutionRow records, looked up by uint id.
 */
using System.Collections.Generic;

public class RevolutionTable : StaticTable<RevolutionRow>
{

private void dummy( )
{
	Dictionary<uint, RevolutionRow> temp = new Dictionary<uint, RevolutionRow>();
	temp.Clear();
}
}
