/*
 * Integer codes for arena fights: a result code, the arena state, and the fight kind, whose values
 * sit one below the state values of the same name.
 */
using UnityEngine;

using UjRead;


public class ArenaResultType
{
    public const int STANDBY	= -1;
    public const int EVEN		= 0;
    public const int LOSE		= 1;
    public const int WIN		= 2;
    public const int DONTCARE	= 3;
}

public class ArenaStateType
{
    public const int NORMAL		= 0;
    public const int CHALLENGE	= 1;
    public const int REVENGE	= 2;
}

public class ArenaFightType
{
    public const int CHALLENGE	= 0;
    public const int REVENGE	= 1;
}
