/*
 * Serializable text row mapping an integer id to one string.
 */
using System;

[Serializable]
public class StringByItemRow
{
	public int id;
	public string str;
}
