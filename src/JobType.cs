/*
 * None is -1 so Tank starts at 0; Max equals 5, one past Oblation.
 */
using UnityEngine;

public enum JobType
{
    None = -1,
    Tank = 0,
    NearDPS,
    FarDPS,
    Priest,
    Oblation,
    Max,
}
