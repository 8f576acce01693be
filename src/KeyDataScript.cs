using UnityEngine;

/// <summary>
/// Holds an int and string key for other scripts to read from this object.
/// </summary>
public class KeyDataScript : MonoBehaviour
{
	public int key;
	public string stringKey;

	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{

	}
}
