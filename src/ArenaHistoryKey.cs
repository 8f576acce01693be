/// <summary>
/// String keys for arena history entries. They fall into three groups: the match fields, a player's
/// profile fields, and leader ID and level pairs for four groups.
/// </summary>
public static class ArenaHistoryKey
{
	public const string Type = "type";
	public const string Attacker = "attacker";
	public const string Defender = "defender";
	public const string Winner = "winner";
	public const string Score = "score";
	public const string Revenge = "revenge";
	
	public const string Nickname = "nick";
	public const string Level = "lv";
	public const string Rank = "rank";
	public const string Point = "pt";
	
	/// <summary>
	/// Each leader pair shares a prefix digit: All uses 1, Sun 2, Star 3 and Moon 4.
	/// </summary>
	public const string AllLeaderID = "1id";
	public const string AllLeaderLV = "1lv";
	public const string SunLeaderID = "2id";
	public const string SunLeaderLV = "2lv";
	public const string StarLeaderID = "3id";
	public const string StarLeaderLV = "3lv";
	public const string MoonLeaderID = "4id";
	public const string MoonLeaderLV = "4lv";
}
