using UnityEngine;

/// <summary>
/// Holds screen height and width, with defaults of 960 and 640.
/// </summary>
public class GameInfo : MonoBehaviour {
    public int height = 960;
    public int width = 640;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
