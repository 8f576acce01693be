/*
 * Groups avatar and animation name strings with five integer fields in one serializable value.
 */
using UnityEngine;
using System;

[System.Serializable]
public struct selectedIndex
{
    public string avatar;
    public int avaModel;
    public string ani;
    public int e_ani;
    public int d_scriptFiles;
    public int d_scripts;
    public int efct;
}
