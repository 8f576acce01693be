/*
 * Shows displayString and a frames-per-second reading as GUI labels. Update averages the per-frame
 * rate over each updateInterval and stores the text for OnGUI to draw.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UFXEditLoadMagic : MonoBehaviour 
{
	private float accum = 0; 
	private int frames = 0; 
	private float timeleft;
	
	public Dictionary<int, string> dataName = new Dictionary<int, string>();
	public string displayString = string.Empty;

	public float updateInterval = 0.5f;
	
	private string fpsString = string.Empty;  
	
	void OnGUI() 
	{
		GUI.color = Color.black;
		GUIStyle style = new GUIStyle();
		style.fontSize = 24;
		GUILayout.Label(displayString, style);
		style.fontSize = 16;
		GUILayout.Label(fpsString, style);

		GUI.color = Color.white;
	}
	
	IEnumerator Start() 
	{
		timeleft = updateInterval;
		yield return new WaitForSeconds (0.1f);
	}
	
	void Update() 
	{
		timeleft -= Time.deltaTime;
		// Each frame adds its rate: 30 frames of 1/60 s at timeScale 1 add up to 1800, and 1800/30
		// gives 60.00 FPS.
		accum += Time.timeScale / Time.deltaTime;
		++frames;
		
		if( timeleft <= 0.0f) 
		{ 
			float fps = accum / frames;
			string format = System.String.Format("{0:F2} FPS",fps);
			fpsString = format;
			
			timeleft = updateInterval;
			accum = 0;
			frames = 0;
		}
	}
}
