using UnityEngine;

/// <summary>
/// Registers the device for push notifications once the game has started.
/// </summary>
public class NotificationBehaviour : MonoBehaviour
{
    /// <summary>
    /// This build has no push service to register with.
    /// </summary>
    public void RegisterDevice()
    {
    }
}
