/*
 * Serializable row pairing a magic id with its name string.
 */
using System;

[Serializable]
public class MagicRow
{
	public int id;
	public string name;
}
