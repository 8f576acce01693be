/*
 * Sets an animation clip's speed once at start, directly or to fit a target duration, then removes
 * this component.
 */
using UnityEngine;

public class PlayAnimationSpeed : MonoBehaviour {
	public bool useAdvenceSetting = false;
	public string clipName;
	public float clipSpeed = 0.0f;
	public float clipTime = 0.0f;
	public float speed = 1.0f;

	void Start () {
		if(!useAdvenceSetting){
			animation[animation.clip.name].speed = speed;
		}else{
			if(clipSpeed == 0.0f && clipTime != 0.0f)
			{
				// A 2-second clip with clipTime 4 gets speed 0.5.
				clipSpeed = animation[clipName].length/clipTime;
				animation[clipName].speed = clipSpeed;
			}
			else {
				animation[clipName].speed = clipSpeed;
			}
		}
		//Destroy this script after done its job.
		Destroy(this);
	}
}
