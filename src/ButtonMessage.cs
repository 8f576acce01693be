/*
 * Component carrying a public integer ID and a string of data.
 */
using UnityEngine;

public class ButtonMessage : MonoBehaviour {

	public int buttonID;
	public string buttonData;
}
