/*
 * Lists the kinds of target an AI can pick. Count comes after the last kind, so it equals seven.
 */
using UnityEngine;

public enum AITargetType
{
    Nearest = 0,
    Priest,
    FarDPS,
    NearDPS,
    Tank,
    NPC,
    Rand,
    Count
}
