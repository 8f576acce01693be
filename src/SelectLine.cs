/*
 * Draws a flat line on the ground between two points, shortened at each end by a radius plus a
 * margin and coloured by selection type. Hide parks it at x = 2000.
 */
using UnityEngine;

public class SelectLine : MonoBehaviour {
	public Transform	line;
	public Transform	lineEnd;
	public GameObject	lineEndSpot;
	
	public Renderer		greenLine;
	public Renderer		redLine;
	public Renderer		blueLine;
	
	private float		plusRadius = 0.35f;
	
	private bool		bIsHiding = false;
	
	public void Hide(){
		if(bIsHiding){
			return;
		}
		
		line.position = Vector3.left * -2000;
		bIsHiding = true;
	}
	
	public void Set(Vector3 fromVec, float fromOffset, Vector3 toVec, float toOffset, bool showEndSpot, ChaSelectingType selectingType){
		bIsHiding = false;
		
		// Both ends sit at y = 0.06. From (0,0,0) to (10,0,0) with fromOffset 1 and toOffset 0,
		// the start moves to x = 1.35 and the line is 8.65 long.
		toVec.y = fromVec.y = 0.06f;
		
		Vector3 normalVec = Vector3.Normalize(toVec - fromVec);
		if(fromOffset != 0){
			fromVec += normalVec * (fromOffset + plusRadius);
		}
		
		if(toOffset != 0){
			toVec -= normalVec * (toOffset + plusRadius);
		}
		
		line.position = fromVec;
		line.LookAt(toVec);
		
		lineEnd.localPosition = new Vector3(0, 0, Vector3.Distance(fromVec, toVec));

		lineEndSpot.SetActive(showEndSpot);    

		// Only the renderer for the given type is enabled; any other type leaves all three off.
		blueLine.enabled = false;
		redLine.enabled = false;
		greenLine.enabled = false;
		
		if(selectingType == ChaSelectingType.Green){
			greenLine.enabled = true;
		}
		else if(selectingType == ChaSelectingType.Blue){
			blueLine.enabled = true;
		}
		else if(selectingType == ChaSelectingType.Red){
			redLine.enabled = true;
		}
	}
}
