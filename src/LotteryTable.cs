/*
 * StaticTable of LotteryRow records, looked up by uint id.
 */
using System.Collections.Generic;

public class LotteryTable : StaticTable<LotteryRow>
{
private void dummy( )
{
	Dictionary<uint, LotteryRow> temp = new Dictionary<uint, LotteryRow>();
	temp.Clear();
}
}
