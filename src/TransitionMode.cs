/*
 * Transition modes numbered implicitly from zero: Static is 0 through TargetFollow at 10.
 */
using UnityEngine;

public enum TransitionMode
{
    Static = 0,
    Timeline,
    FromTo,
    Constraint,
    MagicHitCenter,
    Parent,
    Follow,
    FromToMagicHitCenter,

    SameAsClip,

    TargetStatic,
    TargetFollow
}
