/*
 * A 2D line segment struct and the magic type enum. In the enum, count comes after the last type
 * and equals fourteen.
 */
using UnityEngine;

public struct Line2D
{
    public Vector2 start;
    public Vector2 end;
}

public enum MagicType
{
    self = 0,
    oneEnemy,
    wholeEnemy,
    wholeFriendAndMe,
    colliderForEnemy,
    colliderForFriend,
    critAttack,
    sprintAttack,
    sprintColliderAttack,
    provoke,
    flySword,
    breakBall,
    cooperation,
    sprintColliderWithDummy,
    count
}
