/*
 * Places the four wall transforms in world space once, at the screen's top and bottom centres and
 * at the left and right of a centred band, and publishes the right wall's world x through a static
 * property. The walls are placed at half the main camera's far clip distance. The static value
 * stays 0 until some instance's Start has run.
 */
using UnityEngine;

public class AreaWall : MonoBehaviour
{
	static float areaHelfWidth = 0.0f;
	public static float AreaHelfWidth
	{
		get{return areaHelfWidth;}
		set{areaHelfWidth = value;}
	}

	public Transform[] Walls = new Transform[4];
	
	// Use this for initialization
	void Start ()
	{
		gameObject.layer = LayerDefines.WallLayer;

		for(int i = 0; i < Walls.Length; i++)
		{
			Walls[i].gameObject.layer = LayerDefines.WallLayer;
		}
		
		Camera cam = Camera.main;
		float distance = Camera.main.farClipPlane * 0.5f;
		float sHalfWidth = Screen.width * 0.5f;
		float sHalfHeight = Screen.height * 0.5f;
		// Top and bottom walls sit at the horizontal centre of the top and bottom screen edges.
		Walls[0].position = cam.ScreenToWorldPoint(new Vector3(sHalfWidth, Screen.height, distance));
		Walls[1].position = cam.ScreenToWorldPoint(new Vector3(sHalfWidth, 0, distance));
		// The side walls sit 0.7 × screen height either side of centre, clamped to at least 0.21 ×
		// height from each edge. For 1920×1080: 960−756=204 is clamped up to 226.8, and
		// 960+756=1716 is clamped down to 1693.2.
		float verticalWidth = Screen.height * 1.4f;
		float verticalHalfWidth = verticalWidth * 0.5f;
		float sliceWidth = verticalWidth * 0.15f;
		float screenX = sHalfWidth - verticalHalfWidth;
		if(screenX < sliceWidth)
		{
			screenX = sliceWidth;
		}
		Vector3 position = cam.ScreenToWorldPoint(new Vector3(screenX, sHalfHeight, distance));
		Walls[2].position = position;
		screenX = sHalfWidth + verticalHalfWidth;
		if(screenX > (Screen.width - sliceWidth))
		{
			screenX = Screen.width - sliceWidth;
		}
		position = cam.ScreenToWorldPoint(new Vector3(screenX, sHalfHeight, distance));
		Walls[3].position = position;
		
		// Only the right wall's world x is kept, so this is set from the last assigned position.
		areaHelfWidth = position.x;
	}
}
