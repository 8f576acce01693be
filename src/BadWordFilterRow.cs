/*
 * Serializable row with a string id and one string value, with no logic.
 */
using UnityEngine;

[System.Serializable]
public class BadWordFilterRow
{
    public string id;
    public string str;
};
