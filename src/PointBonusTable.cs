/*
 * StaticTable of PointBonusRow records, looked up by uint id.
 */
using System.Collections.Generic;

public class PointBonusTable : StaticTable<PointBonusRow>
{
private void dummy( )
{
	Dictionary<uint, PointBonusRow> temp = new Dictionary<uint, PointBonusRow>();
	temp.Clear();
}
}
