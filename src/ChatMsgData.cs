/*
 * Holds one chat message as plain strings, and every field starts as an empty string. The array
 * constructor fills eight fields by position, and the others (card id, job, star, upgrade) change
 * only through their setters.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatMsgData
{

	/// <summary>
	/// Each field starts as an empty string, so a getter returns "" rather than null until set,
	/// though a setter can still store null.
	/// </summary>
	private string pid = string.Empty;
	private string time = string.Empty;
	private string team = string.Empty;
	private string teamLV = string.Empty;
	private string leaderID = string.Empty;
	private string leaderLV = string.Empty;
	private string message = string.Empty;
	private string whisper = string.Empty;
	private string cardid = string.Empty;
	private string property = string.Empty;
	private string job = string.Empty;
	private string star = string.Empty;
	private string upgrade = string.Empty;

	public ChatMsgData() { }

	/// <summary>
	/// Reads indexes 0 to 7 as time, PID, team, team level, property, leader ID, leader level and
	/// message, and ignores any further elements. An array shorter than eight throws
	/// IndexOutOfRangeException.
	/// </summary>
	public ChatMsgData(string[] infoData)
	{
		MsgTime = infoData[0];
		PID = infoData[1];
		Team = infoData[2];
		TeamLV = infoData[3];
		Property = infoData[4];
		LeaderID = infoData[5];
		LeaderLV = infoData[6];
		Message = infoData[7];
		whisper = string.Empty;
	}

	public string PID
	{ get { return pid; } set { pid = value; } }

	public string MsgTime
	{ get { return time; } set { time = value; } }

	public string Team
	{ get { return team; } set { team = value; } }

	public string TeamLV
	{ get { return teamLV; } set { teamLV = value; } }

	public string CardID
	{ get { return cardid; } set { cardid = value; } }

	public string LeaderID
	{ get { return leaderID; } set { leaderID = value; } }

	public string LeaderLV
	{ get { return leaderLV; } set { leaderLV = value; } }

	public string Message
	{ get { return message; } set { message = value; } }

	public string Whisper
	{ get { return whisper; } set { whisper = value; } }

	public string Property
	{ get { return property; } set { property = value; } }

	public string Job
	{ get { return job; } set { job = value; } }

	public string Star
	{ get { return star; } set { star = value; } }

	public string Upgrade
	{ get { return upgrade; } set { upgrade = value; } }
}
