/*
 * Wraps the AppLovin rewarded-interstitial calls in static guards. sdkKey must be assigned before
 * init, and init must succeed once before load or show do anything. A second init only logs a
 * warning. A rejected init leaves _init false, so it can be retried. A successful init stores the
 * user name, adds an AppLovinListener to the GameObject when it has none, initializes the SDK,
 * routes ad callbacks to that object by name and starts the first load.
 */
using UnityEngine;

class AppLovinDef {
	public static string sdkKey = string.Empty;

	/**
	 * ユーザー名
	 */
	private static string _pid = string.Empty;

	private static bool _init = false;

	public static void init(GameObject gameObj, string pid)
	{
		if(_init){
			Debug.LogWarning("AppLovin is Initialized!!");

			return;
		}

		if(string.IsNullOrEmpty(sdkKey)){
			Debug.LogWarning("AppLovin SdkKey IsNullOrEmpty!!");
			return;
		}
		
		if(string.IsNullOrEmpty(pid)){
			Debug.LogWarning("AppLovin Username IsNullOrEmpty!!");
			return;
		}

		if(gameObj == null){
			Debug.LogWarning("AppLovin GameObject IsNull!!");
			return;
		}
		
		_pid = pid;
		_init = true;

		if(gameObj.GetComponent<AppLovinListener>() == null){
			gameObj.AddComponent<AppLovinListener>();
		}
		
		AppLovin.SetSdkKey(sdkKey);
		AppLovin.InitializeSdk();
		AppLovin.SetUnityAdListener(gameObj.name);
		AppLovin.LoadRewardedInterstitial();		
		AppLovin.SetRewardedVideoUsername(_pid);
	}

	public static void load()
	{
		if(!_init){
			Debug.LogWarning("AppLovin is not init!!");

			return;
		}

		if(string.IsNullOrEmpty(sdkKey)){
			Debug.LogWarning("AppLovin SdkKey IsNullOrEmpty!!");
			return;
		}
		
		if(string.IsNullOrEmpty(_pid)){
			Debug.LogWarning("AppLovin Username IsNullOrEmpty!!");
			return;
		}
		AppLovin.LoadRewardedInterstitial();
	}

	public static bool show()
	{
		if(!_init){
			Debug.LogWarning("AppLovin is not init!!");

			return false;
		}

		if(string.IsNullOrEmpty(sdkKey)){
			Debug.LogWarning("AppLovin SdkKey IsNullOrEmpty!!");
			return false;
		}
		
		if(string.IsNullOrEmpty(_pid)){
			Debug.LogWarning("AppLovin Username IsNullOrEmpty!!");
			return false;
		}

		// With no ad ready, show returns false and nothing is shown.
		if(!AppLovin.IsIncentInterstitialReady()){
			Debug.LogWarning("No rewarded ad is available.  Perform fail over logic...");
			return false;
		}
		
		AppLovin.ShowRewardedInterstitial();

		return true;
	}
}
