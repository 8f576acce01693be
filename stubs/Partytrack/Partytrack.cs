// Stand-in for the Partytrack analytics SDK: records nothing.
public class Partytrack
{
    public static void start(int appId, string appKey)
    {
    }

    public static void disableAdvertisementOptimize()
    {
    }

    public static void openDebugInfo()
    {
    }

    public static void sendEvent(int eventId)
    {
    }

    /// <summary>
    /// Empty here; the SDK reports the payment.
    /// </summary>
    public static void sendPayment(string itemName, int itemNum, string currency, double price)
    {
    }
}
