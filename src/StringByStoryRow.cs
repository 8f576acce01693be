/*
 * Serializable text row mapping an integer id to one string.
 */
using System;

[Serializable]
public class StringByStoryRow
{
	public int id;
	public string str;
}
