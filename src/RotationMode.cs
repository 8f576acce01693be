/*
 * Rotation options numbered implicitly from zero: Default is 0 through World at 4.
 */
using UnityEngine;

public enum RotationMode
{	
	Default,
	
	RelativeToPlayer,
	
	RandomY,
	
	RandomXYZ,
	
	World
}
