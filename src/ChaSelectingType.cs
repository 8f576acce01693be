/*
 * Selection ring states: Hide is 0, then Green, Red and Blue as 1 to 3.
 */
using UnityEngine;

public enum ChaSelectingType
{
    Hide = 0,
    Green,
    Red,
    Blue,
}
