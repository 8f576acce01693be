/*
 * Battle outcomes numbered from zero: Win is 0, Deuce is 1 and Lose is 2.
 */
using UnityEngine;

public enum BattleResult
{
    Win = 0,
    Deuce,
    Lose,
}
