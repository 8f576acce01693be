/*
 * Holds four NPC move positions and the chance that the NPC moves.
 */
using UnityEngine;

public class NPCMovePosition : MonoBehaviour {
	public Vector3[]    MovePosition = new Vector3[4];
	public float        MoveChance   = 0.3f;         // NPC Move 的機率，數字愈小機率愈低
}
