/*
 * Effect kinds with explicit values 0 to 3, so stored numbers stay fixed.
 */
using UnityEngine;

public enum EffectType
{
    MagicEffect = 0,

    CommonEffect = 1,
    Sweating = 2,
    CancelSewating = 3
}
