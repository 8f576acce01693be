/*
 * Serializable row pairing an id with a help string ID.
 */
using System;

[Serializable]
public class MallGoldRow
{
	public int id;
	public int helpStrID;
}
