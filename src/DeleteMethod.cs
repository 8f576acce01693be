/*
 * Three deletion modes, numbered 0 to 2 from the top.
 */
using UnityEngine;

public enum DeleteMethod
{
    DeparentParticlesAndDeleteOthers = 0,
    DeleteImmediate,
    DeleteByMaxLifeTimeInChildren,
}
