/*
 * StaticTable of StringBySkillRow records, looked up by uint id.
 */
using System.Collections.Generic;

public class StringBySkillTable : StaticTable<StringBySkillRow>
{
private void dummy( )
{
	Dictionary<uint, StringBySkillRow> temp = new Dictionary<uint, StringBySkillRow>();
	temp.Clear();
}
}
