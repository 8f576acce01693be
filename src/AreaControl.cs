/*
 * Component holding an area's stage ID, which defaults to -1.
 */
using UnityEngine;

public class AreaControl : MonoBehaviour {

    public int stageID = -1;
}
