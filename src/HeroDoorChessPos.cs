/*
 * Exposes an inspector-editable array of transforms, created with ten empty slots.
 */
using UnityEngine;

public class HeroDoorChessPos : MonoBehaviour 
{
	public Transform[] point = new Transform[10];
}
