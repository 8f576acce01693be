// Stand-in for the Beluga Android plugin: its login panel signs in the local user (see Misc/LocalUser.cs)
// at once; a MOL payment is never made, so nothing is paid.
using UnityEngine;

public class BelugaAndroid
{
    static string state = "NO";
    static string uid = string.Empty;

    public static void init()
    {
    }

    public static void openLoginPanel()
    {
        if (LocalUser.Fails)
        {
            state = "loginCancelorFail";
            return;
        }
        uid = LocalUser.Name;
        state = "SUCCESS";
    }

    public static string getState()
    {
        return state;
    }

    public static string getUID()
    {
        return uid;
    }

    public static void clearUID()
    {
        uid = string.Empty;
        state = "NO";
    }

    public static void startMOLPayment(string playerId)
    {
        Debug.Log("[Beluga stand-in] MOL payment is not available: unpaid");
    }
}
