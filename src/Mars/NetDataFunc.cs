namespace Mars
{
	/// <summary>
	/// The layer's name for the game's NetDataFunc readers of numbered reply keys.
	/// </summary>
	public class NetDataFunc : global::NetDataFunc
	{
	}
}
