/*
 * Two AI kinds, numbered from zero: PCAI is 0 and NPCAI is 1.
 */
using UnityEngine;

public enum AIType
{
    PCAI = 0 , 
    NPCAI , 
}
