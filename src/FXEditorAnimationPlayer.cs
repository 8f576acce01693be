/*
 * Holds an optional Animation reference: isPlaying reports false while none is set, and init
 * clears it back to null.
 */
using UnityEngine;

public class FXEditorAnimationPlayer : MonoBehaviour {
	
	Animation _animation;
	
	public void init()
	{
		_animation = null;
	}
	
	public bool isPlaying
	{
		get
		{
			if (_animation == null) return false;
			return _animation.isPlaying;
		}
	}
	
	public void playAnimation(CharaControl charaControl, int animID, PlayMode playMode = PlayMode.StopAll)
	{
		if (charaControl == null) return;
	}
		
	void play(CharaControl charaControl, string anim, float fadeTime, PlayMode playMode = PlayMode.StopAll)
	{
		if (anim == string.Empty)
		{
			Debug.LogWarning(string.Format("The model is not have \"{0}\" animation", anim));
			return;
		}
	}
}
