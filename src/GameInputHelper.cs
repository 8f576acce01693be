using UnityEngine;

public static class GameInputHelper {
    public static int GetTouchCount() {
		return Input.touchCount;
	}
	
	public static int GetTapCount() {
		if (Input.touchCount > 0) {
			return Input.GetTouch(0).tapCount;
		}
		return 0;
	}

    /// <summary>
    /// Unlike IsTouchDown, this also counts a stationary finger as down.
    /// </summary>
    public static bool IsTouchDownTweak(int touchIndex = 0)
    {
        if (Input.touchCount > touchIndex)
        {
            switch (Input.GetTouch(touchIndex).phase)
            {
                case TouchPhase.Began:
                case TouchPhase.Stationary:
                    return true;

                default:
                    break;
            }
        }

        return false;
    }

	/// <summary>
	/// Every check returns false when fewer than touchIndex+1 touches exist, so out-of-range indices are
	/// harmless there.
	/// </summary>
	public static bool IsTouchDown(int touchIndex){
		if (Input.touchCount > touchIndex) {
			switch (Input.GetTouch(touchIndex).phase) {
			case TouchPhase.Began:
				return true;
				
			default:
				break;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Moved and Stationary both count, so a finger held still keeps the drag alive.
	/// </summary>
	public static bool IsKeepingTouch(int touchIndex = 0){
		if (Input.touchCount > touchIndex) {
			switch (Input.GetTouch(touchIndex).phase) {
			case TouchPhase.Stationary:
			case TouchPhase.Moved:
				return true;
				
			default:
				break;
			}
		}
		
		return false;
	}

	public static bool IsTouchUp(int touchIndex = 0){
		if (Input.touchCount > touchIndex) {
			switch (Input.GetTouch(touchIndex).phase) {
			case TouchPhase.Ended:
				return true;
				
			default:
				break;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// No count check here; callers must make sure the touch at touchIndex exists.
	/// </summary>
	public static Vector3 GetScreenPosition(int touchIndex = 0){
		return Input.GetTouch(touchIndex).position;
	}
}
