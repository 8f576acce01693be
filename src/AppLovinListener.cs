/*
 * Handles ad event strings. A reward-approved message is split into an amount and a currency,
 * logged, and turned into a server request while a waiting indicator shows. A closed rewarded ad
 * starts loading the next one. Load success or failure updates the shared AdManager.loadedRewarded
 * flag.
 */
using System;
using UnityEngine;

public class AppLovinListener : MonoBehaviour
{
	private void onAppLovinEventReceived(string ev)
	{
        Debug.Log("  ! onAppLovinEventReceived : " + ev);
		if (ev.Contains("REWARDAPPROVEDINFO"))
		{	
			char cSeparator = '|';
			// Fields are pipe-separated with the event name first, e.g.
			// "REWARDAPPROVEDINFO|10.5|Gold" gives amount 10.5 and currencyName "Gold"; fewer than
			// three fields makes the indexing below throw.
			string[] strArr = ev.Split(cSeparator);
			// InvariantCulture keeps the decimal separator a dot whatever the device locale is.
			double amount = double.Parse(strArr[1], System.Globalization.CultureInfo.InvariantCulture);
			string currencyName = strArr[2];
			Debug.Log("onAppLovinEventReceived!! amount : " + amount + ", currencyName : " + currencyName);
		
			// 보상형 동영상 광고 시청 패킷 전송
			EldaTor.MainBaseBehaviour.procMgr.showWaiting( true );
			NetRequest.instance.requestCommand(47, 0, false);
		}
        else if(ev.Contains("HIDDENREWARDED"))
        {
            AppLovin.LoadRewardedInterstitial();
        }
        else if (ev.Contains("LOADEDREWARDED"))
        {
            AdManager.loadedRewarded = true;
        }
        else if (ev.Contains("LOADREWARDEDFAILED"))
        {
            AdManager.loadedRewarded = false;
        }
    }

    /// <summary>
    /// Event token names; the handler above matches its events with Contains on string literals
    /// rather than on these constants.
    /// </summary>
    public class AppLovinEvent
    {
        public const string LOADEDINTER = "LOADEDINTER";
        public const string LOADEDREWARDED = "LOADEDREWARDED";
        public const string LOADINTERFAILED = "LOADINTERFAILED";
        public const string LOADREWARDEDFAILED = "LOADREWARDEDFAILED";
        public const string DISPLAYEDINTER = "DISPLAYEDINTER";
        public const string DISPLAYEDREWARDED = "DISPLAYEDREWARDED";
        public const string CLICKED = "CLICKED";
        public const string HIDDENINTER = "HIDDENINTER";
        public const string HIDDENREWARDED = "HIDDENREWARDED";
        public const string VIDEOBEGAN = "VIDEOBEGAN";
        public const string VIDEOSTOPPED = "VIDEOSTOPPED";
        public const string REWARDAPPROVED = "REWARDAPPROVED";
        public const string REWARDREJECTED = "REWARDREJECTED";
        public const string REWARDTIMEOUT = "REWARDTIMEOUT";
        public const string USERCLOSEDEARLY = "USERCLOSEDEARLY";
        public const string REWARDAPPROVEDINFO = "REWARDAPPROVEDINFO";
    }
}
