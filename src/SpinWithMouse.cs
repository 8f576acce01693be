using UnityEngine;

/// <summary>
/// Simple example script of how an object can be spun using the mouse.
/// </summary>

[AddComponentMenu("NGUI/Examples/Spin With Mouse")]
public class SpinWithMouse : MonoBehaviour
{
    public Transform target;
    Transform mTrans;
    public float speed = 1f;

    void Start()
    {
        mTrans = transform;
    }

    public void OnDrag(Vector2 delta)
    {
        // Clearing the click notification stops a drag from also counting as a click on release.
        UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
        if (target != null)
        {
            // The yaw is pre-multiplied, so it turns about the parent's up axis; half a degree per
            // pixel at speed 1, and dragging right turns left.
            target.localRotation = Quaternion.Euler(0f, -0.5f * delta.x * speed, 0f) * target.localRotation;
        }
        else
        {
            mTrans.localRotation = Quaternion.Euler(0f, -0.5f * delta.x * speed, 0f) * mTrans.localRotation;
        }
    }
}
