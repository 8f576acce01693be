using UnityEngine;

/// <summary>
/// Holds a camera reference; Update only checks whether it is set and does nothing else.
/// </summary>
public class TestUITutorial : MonoBehaviour
{

	public Camera cam;

	// Use this for initialization
	void Awake()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
		if (cam == null)
			return;
	}
}
