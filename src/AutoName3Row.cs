/*
 * Serializable row that pairs an integer id with one string, with no logic.
 */
using UnityEngine;

[System.Serializable]
public class AutoName3Row
{
    public int id;
    public string str;
};
