/*
 * Unity component that stores an IChaControl reference in its public tar field.
 */
using UnityEngine;

public class FingerColliderPoint:MonoBehaviour 
{
	public IChaControl tar;
}
