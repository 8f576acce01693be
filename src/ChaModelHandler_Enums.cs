/*
 * Several small enums for character models: clip kinds with fixed values 0 to 5, slot keys for
 * model parts ending in count, which is eight, and the legion, character and common effect types.
 */
using UnityEngine;



public enum ClipType
{
    Fx = 0,
    Sound = 1,

    PlayerAnimation = 2,
    CameraShake = 3,

    SendMessage = 4,

    ModelDummy = 5,
}

public enum ConfigSettingKey
{
	body,
    head,
    wepRight,
    wepLeft,
    cape,
    ride,
    face,
    face2,
    count
}

public enum CharacterLegion
{
    Friend=0,
    Neutral,
    Enemy,
    Player
}

public enum CharacterType
{
    Player = 0,         //玩家角色
    Monster,            //怪物
    NPC,                //NPC
    Count
}

public enum CommonEffectType
{
    Hit = 0,
    Heal,
    BeenHit,
    Born,
    UseSkill,
    TransformRanger
}
