/*
 * Unity asset holding an ordered list of text strings.
 */
using UnityEngine;
using System.Collections.Generic;

public class SystemTextTable : ScriptableObject 
{

	public List<string> content;


}
