/*
 * StaticTable of RecommendBonusRow records, each one looked up by uint id.
 */
using System.Collections.Generic;

public class RecommendBonusTable : StaticTable<RecommendBonusRow>
{
private void dummy( )
{
	Dictionary<uint, RecommendBonusRow> temp = new Dictionary<uint, RecommendBonusRow>();
	temp.Clear();
}
}
