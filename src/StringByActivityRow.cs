/*
 * Serializable text row mapping an integer id to one string.
 */
using System;

[Serializable]
public class StringByActivityRow
{
	public int id;
	public string str;
}
