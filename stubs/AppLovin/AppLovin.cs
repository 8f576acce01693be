// Stand-in for the AppLovin ads SDK: a rewarded video is always loaded, and a shown video counts as watched.
// Events reach the listener object by name on the next frame, as the SDK's messages do.
using UniRx;
using UnityEngine;

public class AppLovin
{
    static string listenerName;
    static bool rewardedLoaded;

    public static void SetSdkKey(string key)
    {
    }

    public static void InitializeSdk()
    {
    }

    public static void SetUnityAdListener(string gameObjectName)
    {
        listenerName = gameObjectName;
    }

    public static void SetRewardedVideoUsername(string username)
    {
    }

    public static void LoadRewardedInterstitial()
    {
        MainThreadDispatcher.Post(() => {
            rewardedLoaded = true;
            Send("LOADEDREWARDED");
        });
    }

    public static bool IsIncentInterstitialReady()
    {
        return rewardedLoaded;
    }

    public static void ShowRewardedInterstitial()
    {
        rewardedLoaded = false;
        MainThreadDispatcher.Post(() => {
            Send("REWARDAPPROVEDINFO|1|reward");
            Send("HIDDENREWARDED");
        });
    }

    static void Send(string ev)
    {
        GameObject listener = listenerName == null ? null : GameObject.Find(listenerName);
        if (listener != null)
            listener.SendMessage("onAppLovinEventReceived", ev);
    }
}
