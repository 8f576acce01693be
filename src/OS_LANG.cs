using UnityEngine;

/// <summary>
/// OL_CHT is 0 and OL_ENG is 1.
/// </summary>
public enum OS_LANG
{
	OL_CHT = 0,//繁
	OL_ENG,//英
}
