/*
 * StaticTable of LoginBonusRow records, looked up by uint id.
 */
using System.Collections.Generic;

public class LoginBonusTable : StaticTable<LoginBonusRow>
{
private void dummy( )
{
	Dictionary<uint, LoginBonusRow> temp = new Dictionary<uint, LoginBonusRow>();
	temp.Clear();
}
}
