/*
 * StaticTable of SecretShopRow records, looked up by uint id.
 */
using System.Collections.Generic;

public class SecretShopTable : StaticTable<SecretShopRow>
{
private void dummy( )
{
	Dictionary<uint, SecretShopRow> temp = new Dictionary<uint, SecretShopRow>();
	temp.Clear();
}
}
