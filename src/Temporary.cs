/// <summary>
/// One temporary item record: owner pid, unique UID, item, count, title and destroy time.
/// </summary>
public class Temporary
{
	public string pid = string.Empty;

	public uint UID;

	public int itemID;

	public int num;

	public string title = string.Empty;

	public uint destroyTime;
}
