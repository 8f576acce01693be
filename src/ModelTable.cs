/*
 * StaticTable of ModelRow records, looked up by uint id.
 */
using System.Collections.Generic;

public class ModelTable : StaticTable<ModelRow>
{
private void dummy( )
{
	Dictionary<uint, ModelRow> temp = new Dictionary<uint, ModelRow>();
	temp.Clear();
}
}
