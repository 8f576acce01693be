/*
 * Stage layout kinds with explicit values from 0 to 3.
 */
using UnityEngine;

public enum StageType
{
    Straight = 0,
    TurnLeft = 1,
    TurnRight = 2,
    DeadRoad = 3
}
