/*
 * StaticTable of PassiveSkillRow records; GoodGuyRow reads stat bonuses from it.
 */
using System.Collections.Generic;

public class PassiveSkillTable : StaticTable<PassiveSkillRow>
{
private void dummy( )
{
	Dictionary<uint, PassiveSkillRow> temp = new Dictionary<uint, PassiveSkillRow>();
	temp.Clear();
}
}
