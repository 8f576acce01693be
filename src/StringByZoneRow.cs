/*
 * Text row by id; SubZoneRow reads its str for name and description.
 */
using System;

[Serializable]
public class StringByZoneRow
{
	public int id;
	public string str;
}
