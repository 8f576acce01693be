/*
 * Serializable NPC stat row; BadGuyRow wraps it and reads every column except totalHp and critD.
 */
using System;

[Serializable]
public class NPCRow
{
	public int id;
	public int modelID; // client 
	public float autoAIRadius; // client 
	public int AIID;
	public int classID;
	/// <summary>
	/// Stored as an integer, and BadGuyRow treats only 1 as true.
	/// </summary>
	public int useClassAdvantage;
	public int level;
	public int totalHp;
	public int hp;
	public float atk;
	public float def;
	public float aSpd;
	public float aRange;
	public int move; // client 
	public float crit;
	public float critD;
	public float pow;
	public float weight;
	public int reg;
}
