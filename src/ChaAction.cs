/*
 * The states a character's current action can hold, numbered from Idle at 0 to Story at 5.
 */
using UnityEngine;

public enum ChaAction
{
	Idle = 0,
	Attack,
	Move,
	Skill,
	Dead,
	Story
}
