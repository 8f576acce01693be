/// <summary>
/// Local notifications scheduled on the device.
/// </summary>
public class NotificationManager
{
    /// <summary>
    /// Loads the notifications left scheduled by the last run and cancels them. This build has no
    /// device notification service, so nothing was scheduled.
    /// </summary>
    public static void LoadAndCleanNotification()
    {
    }
}
