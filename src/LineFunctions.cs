/*
 * Wraps the LGCoreLite LINE SDK in a lazily created singleton that initializes the SDK, logs the
 * player in, fetches friend lists, binds the game account to LINE and sends template messages. The
 * constructor hands Initialize and Login to Mars.LinePlatform, and those two private methods are
 * reached only through that registration. LoginLine or BindLine first install delegateLineLogin as
 * LineLoginDelegate. A successful SDK login stores the token and profile, then GetInviteList
 * starts two asynchronous friend requests and marks each as pending with a PlayerPrefs flag; once
 * both callbacks have cleared their flags, LOGIN_SUCCESS is reported and delegateLineLogin either
 * binds the platform or requests a hashed account id. SDK callbacks are posted through UniRx's
 * MainThreadDispatcher so Unity calls run on the main thread.
 */
using Mars;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using LGCoreLite;
using EldaTor;
using ujIO;
using ujAssetBundle;

using PushNotification = LGCoreLite.Message;

public class LineFunctions
{
	/// <summary>
	/// Receives one of the LOGIN_* codes as state; reply_msg carries text for
	/// LOGIN_SHOWPROCESSING_MSG and LOGIN_ERROR and is empty for LOGIN_SUCCESS.
	/// </summary>
	public delegate void DelLineLogin(int state, string reply_msg);
	/// <summary>
	/// Receives one of the TESTAUTH_* codes; every call here passes an empty reply_msg.
	/// </summary>
	public delegate void DelTestAuth(int state, string reply_msg);

    public enum TIMELINE_TYPE
    {
        ACHIEVEMENT,
        GET_CARD
    }

	/// <summary>
	/// State codes passed to DelLineLogin; delegateLineLogin branches on them, and any other value
	/// only clears the delegate.
	/// </summary>
	public const int LOGIN_ERROR = 0;
	public const int LOGIN_SUCCESS = 1;
	public const int LOGIN_SHOWPROCESSING_MSG = 2;
	
	/// <summary>
	/// State codes passed to DelTestAuth by TestAuth's profile callback and by
	/// DelAuthInfoAndReloginGame.
	/// </summary>
	public const int TESTAUTH_FAILED = 0;
	public const int TESTAUTH_OK = 1;
	public const int TESTAUTH_FAILED_NO_NET = 2;
	/// <summary>
	/// Passed to the SDK's init call as its timeout argument.
	/// </summary>
	private const int timeoutInterval = 15;
	private const LGCLogLevel logLevel = LGCLogLevel.Debug;

    /// <summary>
    /// Used as the limit argument of the friend requests, which start at offset 1 and ask for a
    /// single page.
    /// </summary>
    private const int maxLimitGetUserFriend = 500,maxLimitGetGamedFriend = 500;

	/// <summary>
	/// Created lazily by Instance; creating it also registers the platform callbacks in the
	/// constructor.
	/// </summary>
	private static LineFunctions _instance = null;

	/// <summary>
	/// Set true by LoginLine and BindLine; cleared on LOGIN_ERROR and by a successful bind reply,
	/// where it decides whether the success message and AccountBindLine flag are set.
	/// </summary>
	public bool flagLineLogining = false;
	
	private bool _LineInitialized = false;
	
	/// <summary>
	/// Holds at most the one handler installed by LoginLine or BindLine, since both null it before
	/// adding; delegateLineLogin clears it after any final state, so later callbacks find it null.
	/// </summary>
	public DelLineLogin LineLoginDelegate = null;
	public DelTestAuth TestAuthDelegate = null;
	
	/// <summary>
	/// Filled from the SDK's UserAuth on a successful login result; Logout leaves these values in
	/// place.
	/// </summary>
	public string LineAccessToken      = string.Empty;
	public string LineMID              = string.Empty;
	public string LineDisplayName      = string.Empty;
	public string LinePictureUrl       = string.Empty;

	/// <summary>
	/// Keyed by LINE user id; each list holds the display name at index 0 and the picture URL at
	/// index 1.
	/// </summary>
	public Dictionary<string,List<string>> LineUserFriends       = new Dictionary<string,List<string>>();
	public Dictionary<string,List<string>> LineGameFriends       = new Dictionary<string,List<string>>();
	public Dictionary<string,Texture> LineUserIcons = new Dictionary<string, Texture>();
	/// <summary>
	/// AddReceiverByInviteList turns entries into user ids with ToString; GetInviteList empties it
	/// on each login.
	/// </summary>
	public ArrayList InviteList = new ArrayList();
	/// <summary>
	/// Recipient ids handed to the SDK by SendMessage; AddReceiverByInviteList adds or removes
	/// single ids, while SendMessage replaces the whole content.
	/// </summary>
	private StringList Receivers = new StringList();

    /// <summary>
    /// Cached SDK callbacks, built on first use and reused, so repeated Initialize or SendMessage
    /// calls hand the SDK the same delegate instances.
    /// </summary>
    static LGCoreLiteAPI.RetryLoginDelegate lGCoreLite_RetryLoginReplyFunc;
    static LGCoreLiteAPI.LitmusStateDelegate lGCoreLite_LitmusStateFunc;
    static LGCoreLiteAPI.NoticeResultDelegate lGCoreLite_NoticeResultReplyFunc;
    static LGCoreLiteAPI.SendMessageDelegate lGCoreLite_SendMessageReplyFunc;

	/// <summary>
	/// Must be set before LoginLine or BindLine, which return without doing anything while it is
	/// null or empty; Initialize passes it to the SDK without a check.
	/// </summary>
	public static string appId = string.Empty;

	public static LineFunctions Instance
	{
		get
		{
			if (_instance == null)
				_instance = new LineFunctions();
			return _instance;
		}
	}
	
	/// <summary>
	/// Private so that access goes through Instance; registering here means the platform callbacks
	/// exist as soon as the singleton is first touched.
	/// </summary>
	private LineFunctions()
	{
		Mars.LinePlatform.CB_init = Initialize;
		Mars.LinePlatform.CB_login = Login;
	}
	
	//初始化接口
	private void Initialize()
	{
		// A fresh SDK instance is created here with createInstance, while every other method uses
		// getInstance.
		using (LGCoreLiteAPI api = LGCoreLiteAPIFactory.createInstance()) {
			if (api != null) {
				// The retry handler only logs and collects garbage; no login is retried here.
				if(lGCoreLite_RetryLoginReplyFunc == null)
					lGCoreLite_RetryLoginReplyFunc = delegate() {
				        UniRx.MainThreadDispatcher.Post(() => {
				            Debug.Log("[Line]OnRetryLogin");
				            GC.Collect();
				        });
				    };
				LGCoreLiteAPI.OnRetryLogin = lGCoreLite_RetryLoginReplyFunc;

				// The litmus handler only logs which state arrived; none of the cases pause,
				// resume or end the game.
				if(lGCoreLite_LitmusStateFunc == null)
					lGCoreLite_LitmusStateFunc = delegate(LGCLitmusState litmusState) {
				        UniRx.MainThreadDispatcher.Post(() => {
				            Debug.Log("[Line] OnLitmusState: " + litmusState);
				            switch (litmusState) {
				            case LGCLitmusState.RestartGameForLGC:
				            case LGCLitmusState.TerminateGameForLGC:
				            case LGCLitmusState.QuitGameForLGC:
				            case LGCLitmusState.TerminateGameForTerms:
				                Debug.Log("[Line] Terminate the game!");
				                break;
				            case LGCLitmusState.ResumeGame:
				                Debug.Log("[Line] Restart the game if it has been stopped by previous LGCoreLiteAPI.OnLitmusState.");
				                break;
				            case LGCLitmusState.PauseGame:
				                Debug.Log("[Line] Stop the game!");
				                break;
				            }
				            GC.Collect();
				        });
				    };
				LGCoreLiteAPI.OnLitmusState = lGCoreLite_LitmusStateFunc;

				// Unlike the other handlers this one is not cached, so each Initialize call
				// installs a new delegate.
				LGCoreLiteAPI.OnLoginResult = delegate(LGCLoginState loginState, UserAuth authInfo, Error error) {
				        UniRx.MainThreadDispatcher.Post(() => {
				            Debug.Log("[Line] OnLoginResult: [" + loginState.ToString() + "]");
				            if (loginState == LGCLoginState.Success) {
				                Debug.Log("[Line] access token received");
				                Debug.Log("[Line] profile: {\n\t" + authInfo.getUserProfile().getUserId() + ",\n\t" + authInfo.getUserProfile().getDisplayName() + ",\n\t"
				                        + authInfo.getUserProfile().getPictureUrl() + ",\n\t" + authInfo.getUserProfile().getStatusMessage() + "\n}");

				                // Stored before any delegate call so delegateLineLogin can later
				                // use LineAccessToken for binding or the hashed id request.
				                LineAccessToken = authInfo.getAccessToken();
				                LineMID         = authInfo.getUserProfile().getUserId();
				                LineDisplayName = authInfo.getUserProfile().getDisplayName();
				                LinePictureUrl  = authInfo.getUserProfile().getPictureUrl();

                                // This progress state only updates the waiting text and returns
                                // early in delegateLineLogin, so the handler stays installed for
                                // the final result.
                                if ( LineLoginDelegate != null )
                                {
                                    LineLoginDelegate(LineFunctions.LOGIN_SHOWPROCESSING_MSG,"[Line] Friends Loading...");
                                }

				                // Login success is not reported here; it comes later from
				                // LoginGameServerAfterGetLineFreind once both friend lists have
				                // arrived.
				                GetInviteList();
				            } else {
				                Debug.Log("[Line] Error[" + error.getCode() + "]: " + error.getMessage());
                                if (LineLoginDelegate != null)
                                {
                                    LineLoginDelegate(LineFunctions.LOGIN_ERROR, "[Line] Login failed ! errorCode(" + error.getCode() + ")");
                                }
				            }
				            GC.Collect();
				        });
				    };

				// Only logs the notice result; the payload is not read.
				if(lGCoreLite_NoticeResultReplyFunc == null)
					lGCoreLite_NoticeResultReplyFunc = delegate(bool isSuccess, LGCLanState lanState, NotificationPayload noticePayload, Error error) {
				        UniRx.MainThreadDispatcher.Post(() => {
				            Debug.Log("[Line] OnNoticeResult: " + isSuccess + ", state: " + lanState);
				            if (!isSuccess)
				                Debug.Log("[Line] Error[" + error.getCode() + "]: " + error.getMessage());
				            GC.Collect();
				        });
				    };
				LGCoreLiteAPI.OnNoticeResult = lGCoreLite_NoticeResultReplyFunc;
				
				Debug.Log("[Line] Initializing: " + appId + ", " + LGCLogLevel.Debug + ", " + timeoutInterval);
				LGCInitState initializeResult = api.init(appId, LGCLogLevel.Debug, timeoutInterval);
				
				// _LineInitialized is set only on success, and Login drops every call until then.
				if (initializeResult == LGCInitState.Success) {
					Debug.Log("[Line] LGCoreLiteAPI Initialization Success");
					_LineInitialized = true;
				} 
				else {
					Debug.Log("[Line] LGCoreLiteAPI Initialization Failed: " + initializeResult);
					if (LineLoginDelegate != null) {
						LineLoginDelegate(LineFunctions.LOGIN_ERROR,"[Line] Initialization Failed :" + initializeResult);
					}
				}
			} else {
				Debug.Log("[Line] Initialization Failed: Cannot create LGCoreLiteAPI instance");
				if (LineLoginDelegate != null) {
					LineLoginDelegate(LineFunctions.LOGIN_ERROR,"[Line] Initialization Failed: Cannot create LGCoreLiteAPI instance");
				}
			}
		}
		GC.Collect();
	}
	
	//登入接口
	private void Login()
	{
		// Without a successful Initialize the call is silently dropped and no delegate is told.
		if (!_LineInitialized)
			return;
		
		using (LGCoreLiteAPI api = LGCoreLiteAPIFactory.getInstance()) {
			if (api != null) {
				Debug.Log("[Line] LGCoreLiteAPI starting login...");
				api.login();
				GC.Collect();
			} else {
				Debug.Log("[Line] Failed to login: LGCoreLiteAPI instance is null");
				GC.Collect();
			}
		}
	}
	
	//啟動登入程序
	public void LoginLine(params object[] args)
	{
		// Returns before any state changes, so LineLoginDelegate and flagLineLogining keep their
		// old values.
		if (string.IsNullOrEmpty(appId))
		{
			Debug.Log ("[LINE] Login Error , app ID is null or empty");
			return;
		}
		
		Mars.LoginManager.LoginBySNS(Mars.PlatformDefinition.Line, true);
		if (LineLoginDelegate != null)
		{
			// Nulling first makes the += below leave exactly one handler, even if LoginLine is
			// called twice.
			LineLoginDelegate =  null;
		} 
		LineLoginDelegate += delegateLineLogin;
		flagLineLogining = true;
	}
	
	//登入結果
	private void delegateLineLogin(int state, string reply_msg)
	{
		Debug.Log("[LINE] delegateLineLogin :  state = " + state.ToString());
		// LOGIN_SUCCESS finishes either a bind or a plain login, chosen by the DoBinding flag that
		// BindLine sets.
		if (state == LOGIN_SUCCESS)
		{
			MainBaseBehaviour.procMgr.SetWaitingText(TableManager.GetString(2130));
			
			// Example: BindLine stored DoBinding = 1, so the token is sent with
			// BindOption.NO_REPLACE and the flag is removed; onBindPlatformReply then reports the
			// outcome.
			if (PlayerPrefs.GetInt("DoBinding", 0) == 1) {
				Mars.LoginManager.RequestBindPlatform(Mars.PlatformDefinition.Line, LineAccessToken, Mars.LoginManager.BindOption.NO_REPLACE);
				PlayerPrefs.DeleteKey("DoBinding");
			}
			else
			{
				// A plain login marks the account as bound to LINE, which makes a later BindLine
				// show a message and stop.
				PlayerPrefs.SetInt("AccountBindLine", 1);
				
				// 取HashAccountId
				Mars.LoginManager.RequestHashedAccountIdBySns(PlatformDefinition.Line, this.LineAccessToken);
			}
		}
		else if (state == LOGIN_SHOWPROCESSING_MSG)
		{
			// Returning skips the reset at the end, keeping this handler for the later success or
			// error call.
			MainBaseBehaviour.procMgr.SetWaitingText(reply_msg);
			return;
		}
		else if (state == LOGIN_ERROR)
		{
			// On error the waiting UI is hidden, the login flag and any pending DoBinding flag are
			// dropped, and only the Startup or Link processes fall back through onLineLinkFail.
			MainBaseBehaviour.procMgr.showWaiting(false);
			flagLineLogining = false;
			PlayerPrefs.DeleteKey("DoBinding");
			Debug.Log ("[LINE] Login Error , proc = " + MainBaseBehaviour.procMgr.getCurProcID().ToString());
			if ( MainBaseBehaviour.procMgr.getCurProcID() == eProcID.Startup || MainBaseBehaviour.procMgr.getCurProcID() == eProcID.Link )
			{
				//顯示Start Page
				MainBaseBehaviour.procMgr.onLineLinkFail();
				Debug.Log ("[LINE] Login Error , ShowStartPageUI and DeleteAllPlayerPref, startupProc = ");
			}
		}
		// Reached for LOGIN_SUCCESS, LOGIN_ERROR and unknown states, so each login attempt
		// delivers at most one final result.
		LineLoginDelegate = null;
	}
	//呼叫綁定功能
	public void BindLine()
	{
		if (string.IsNullOrEmpty(appId))
		{
			Debug.Log ("[LINE] Login Error , app ID is null or empty");
			return;
		}
		
		// AccountBindLine = 1 comes from a plain LINE login or an earlier successful bind; binding
		// again is refused with a message.
		if (PlayerPrefs.GetInt("AccountBindLine", 0) == 1)
		{
			MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(91));
			return;
		}
		
		// Binding starts only when LoginManager has login info; otherwise only a log line is
		// written and no flag is set.
		if (LoginManager.HasInfoForLogin())
		{
			MainBaseBehaviour.procMgr.showWaiting(true);
			Debug.Log("[Line] Binding");
			// DoBinding tells delegateLineLogin to send the token to RequestBindPlatform instead
			// of requesting a hashed account id.
			PlayerPrefs.SetInt("DoBinding", 1);
			Mars.LoginManager.BindBySNS(PlatformDefinition.Line, LoginManager.BindOption.NO_REPLACE);

			if (LineLoginDelegate != null)
			{
				LineLoginDelegate = null;
			} 
			LineLoginDelegate += delegateLineLogin;
			flagLineLogining = true;
		}
		else
		{
			Debug.Log("[Line] Failed to Bind : There are not enough info for login");
		}
	}
	//綁定結果訊息
	public bool onBindPlatformReply(int result)
	{
		// Returns true only for result 0; any other code shows a message and returns false, and
		// 36003 also logs the player out of LINE.
		Debug.Log(string.Format("bind result: {0}", result.ToString()));

		// This code gets its own message and also runs Logout, which deletes the stored auth info
		// and the cached friend data.
		if (result == 36003)
		{
			MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(9308));
			LineFunctions.Instance.Logout();
			return false;
		}
		else if (result != 0)
		{
			// Other non-zero results leave DoBinding and the waiting UI as they are.
			MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(10019));
			return false;
		}
		
		// From here result is 0, so the bind succeeded.
		if (PlayerPrefs.HasKey("DoBinding"))
		{
			PlayerPrefs.DeleteKey("DoBinding");
		}
		
		MainBaseBehaviour.procMgr.showWaiting(false);
		
		// The success message and AccountBindLine flag are set only while a LINE login or bind
		// started by this class is in progress.
		if (flagLineLogining)
		{
			MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(9313));
			PlayerPrefs.SetInt("AccountBindLine", 1);
			flagLineLogining = false;
		}
		
		return true;
	}

    /// <summary>
    /// 測試是否正常連線
    /// </summary>
    public void TestAuth()
    {
        // The waiting UI stays up until delegateTestAuth hides it on TESTAUTH_OK, or is hidden
        // right away if no SDK instance exists.
        MainBaseBehaviour.procMgr.showWaiting(true);

        using (LGCoreLiteAPI api = LGCoreLiteAPIFactory.getInstance())
        {
            if (api != null)
            {

                Debug.Log("[Line] TestAuth() : Get User Profile");
                // A profile fetch serves as the check: success means the stored auth still works.
                api.getUserProfile(delegate(bool isSuccess, UserProfile myProfile, Error error)
                {

                    UniRx.MainThreadDispatcher.Post(() =>
                    {
                        Debug.Log("[Line] getUserProfile callback: " + isSuccess);
                        if (isSuccess)
                        {
                            Debug.Log("profile: {\n\t" + myProfile.getUserId() + ",\n\t" + myProfile.getDisplayName() + ",\n\t" + myProfile.getPictureUrl() + ",\n\t"
                                + myProfile.getStatusMessage() + "\n}");
                            if (TestAuthDelegate != null)
                            {
                                TestAuthDelegate(LineFunctions.TESTAUTH_OK,string.Empty);
                            }
                        }
                        else
                        {
                            Debug.Log("[Line] Error[" + error.getCode() + "]: " + error.getMessage());
                            // Error code -1 is told apart from other errors; any other code
                            // deletes the stored auth info through DelAuthInfoAndReloginGame,
                            // which then reports TESTAUTH_FAILED.
                            if (error.getCode() == -1)
                            {
                                //Network Offline
                                if (TestAuthDelegate != null)
                                {
                                    TestAuthDelegate(LineFunctions.TESTAUTH_FAILED_NO_NET, string.Empty);
                                }
                            }
                            else
                            {
                                DelAuthInfoAndReloginGame();
                            }
                        }
                    });
                });
            }
            else
            {
                Debug.Log("[Line] TestAuth() : LGCoreLiteAPI instance is null");
                MainBaseBehaviour.procMgr.showWaiting(false);
            }
        }
        GC.Collect();

        // The handler is installed after the request is issued; the profile callback reads
        // TestAuthDelegate only inside its posted action, and this handler is not cleared after
        // use.
        if (TestAuthDelegate != null)
        {
            TestAuthDelegate = null;
        }
        TestAuthDelegate += delegateTestAuth;
    }
    //測試結果訊息
    private void delegateTestAuth(int state,string reply_msg)
    {
        // OK resumes the app and hides the waiting UI; TESTAUTH_FAILED refreshes and also clears
        // PlayerPrefs; TESTAUTH_FAILED_NO_NET only refreshes, keeping saved prefs.
        if (state == TESTAUTH_OK)
        {
            Main.Instance.OnApplicationResume();
            MainBaseBehaviour.procMgr.showWaiting(false);
        }
        else if (state == TESTAUTH_FAILED)
        {
            Main.Instance.RefreshUnity(false);
            Main.Instance.ClearPlayerPrefs();
        }
        else if (state == TESTAUTH_FAILED_NO_NET)
        {
            Main.Instance.RefreshUnity(false);
        }
    }
	//登出測試回應_處理
    private void DelAuthInfoAndReloginGame()
    {
		// TESTAUTH_FAILED is reported only when an SDK instance exists; otherwise the failure is
		// just logged and TestAuthDelegate is not called.
		LGCoreLiteAPI api = LGCoreLiteAPIFactory.getInstance();
		if(api != null)
		{
			Debug.Log("[Line] Delete Auth Info");
			api.deleteAuthInfo();
			if(TestAuthDelegate != null)
			{
				TestAuthDelegate(LineFunctions.TESTAUTH_FAILED,string.Empty);
			}
		}
		else
		{
			Debug.Log("[Line] Error : Delete Auth Info failed !");
		}
		GC.Collect();
    }
    //登出
	public void Logout()
	{
		// Deletes the SDK's stored auth and the cached friend and icon data; InviteList, Receivers
		// and the token and profile fields are left unchanged.
		LGCoreLiteAPI api = LGCoreLiteAPIFactory.getInstance();
		if(api != null)
		{
			Debug.Log("[Line] Delete Auth Info");
			api.deleteAuthInfo();
			LineUserFriends.Clear();
			LineGameFriends.Clear();
			LineUserIcons.Clear();
		}
		else
		{
			Debug.Log("[Line] Error : Delete Auth Info failed !");
		}
		GC.Collect();
	}

    /// <summary>
    /// Get User Friends
    /// </summary>
    /// <returns></returns>
    public bool GetUserFriends()
    {
        // Returns true once the request is issued, not when it succeeds; the friend data arrives
        // later in the posted callback.
        bool result = false;
        using (LGCoreLiteAPI api = LGCoreLiteAPIFactory.getInstance())
        {
            if (api != null)
            {
                Debug.Log("[Line] Get User Friends ");
                // Asks for up to 500 friends starting at offset 1; only this one page is
                // requested.
                api.getUserFriends(1, maxLimitGetUserFriend, delegate(bool isSuccess, int offset, int limit, int total, UserProfileList userProfileList, LGCoreLite.Error error)
                {
                    UniRx.MainThreadDispatcher.Post(() =>
                    {
                        Debug.Log("getUserFriends callback: " + isSuccess);
                        if (isSuccess)
                        {
                            Debug.Log("[" + offset + ", " + limit + ", " + total + "]");
                            Debug.Log("user profile list: [\n");
                            // The old entries are dropped only on success, so inside this callback
                            // a failed request keeps them.
                            LineUserFriends.Clear();
                            foreach (UserProfile user in userProfileList)
                            {
                                // Dictionary.Add throws if the same user id appears twice in one
                                // page.
                                LineUserFriends.Add(user.getUserId(), new List<string>());
                                LineUserFriends[user.getUserId()].Add(user.getDisplayName());
                                LineUserFriends[user.getUserId()].Add(user.getPictureUrl());
                                Debug.Log("\t{\n\t\t" + user.getUserId() + ",\n\t\t" + user.getDisplayName() + ",\n\t\t" + user.getPictureUrl() + ",\n\t\t" + user.getStatusMessage() + "\n\t},\n");
                            }
                            Debug.Log("]");
                        }
                        else
                        {
                            Debug.Log("Error[" + error.getCode() + "]: " + error.getMessage());
                        }

                        // The flag is 1 only when GetInviteList started this request during login;
                        // deleting it first lets LoginGameServerAfterGetLineFreind see this list
                        // as done.
                        if (PlayerPrefs.GetInt("LINE_GET_USER_LINE_FRIEND") == 1)
                        {
                            PlayerPrefs.DeleteKey("LINE_GET_USER_LINE_FRIEND");
                            LoginGameServerAfterGetLineFreind(isSuccess);// set Line Friends is  finish
                        }

                    });
                });
                result = true;
            }
        }
        GC.Collect();
        return result;
    }
    /// <summary>
    /// Get Game Friends
    /// </summary>
    /// <returns></returns>
    public bool GetGameFriends()
    {
        bool result = false;
        using (LGCoreLiteAPI api = LGCoreLiteAPIFactory.getInstance())
        {
            if (api != null)
            {
                Debug.Log("Get Game Friends [1, " + 20 + "]");
                // Same single page of up to 500 entries as GetUserFriends, stored in
                // LineGameFriends.
                api.getGameFriends(1, maxLimitGetGamedFriend, delegate(bool isSuccess, int offset, int limit, int total, UserProfileList userProfileList, LGCoreLite.Error error)
                {
                    UniRx.MainThreadDispatcher.Post(() =>
                    {
                        Debug.Log("getGameFriends callback: " + isSuccess);
                        if (isSuccess)
                        {
                            Debug.Log("[" + offset + ", " + limit + ", " + total + "]");
                            Debug.Log("user profile list: [\n");
                            LineGameFriends.Clear();
                            foreach (UserProfile user in userProfileList)
                            {
                                LineGameFriends.Add(user.getUserId(), new List<string>());
                                LineGameFriends[user.getUserId()].Add(user.getDisplayName());
                                LineGameFriends[user.getUserId()].Add(user.getPictureUrl());
                                Debug.Log("\t{\n\t\t" + user.getUserId() + ",\n\t\t" + user.getDisplayName() + ",\n\t\t" + user.getPictureUrl() + ",\n\t\t" + user.getStatusMessage() + "\n\t},\n");
                            }
                            Debug.Log("]");
                        }
                        else
                        {
                            Debug.Log("[Line] Error[" + error.getCode() + "]: " + error.getMessage());
                        }

                        // Mirrors the user-friend callback with its own flag, so whichever list
                        // finishes second triggers the success report.
                        if (PlayerPrefs.GetInt("LINE_GET_PLAYED_GAME_FRIEND") == 1)
                        {
                            PlayerPrefs.DeleteKey("LINE_GET_PLAYED_GAME_FRIEND");
                            LoginGameServerAfterGetLineFreind(isSuccess);// set Line Friends is  finish
                        }
                    });
                });
                result = true;
            }
        }
        GC.Collect();
        return result;
    }
    /// <summary>
    /// Get InviteList
    /// </summary>
    /// <returns></returns>
    public bool GetInviteList()
    {
        // The || stops early: if GetUserFriends returns false, GetGameFriends is never called and
        // no flags are set.
        if (this.GetUserFriends() == false || this.GetGameFriends() == false)
        {
            return false;
        }
        // Clearing and flagging happen after both requests were issued; the posted callbacks
        // depend on finding their flags at 1 to finish the login.
        LineGameFriends.Clear();
        PlayerPrefs.SetInt("LINE_GET_PLAYED_GAME_FRIEND", 1);//1 = true 
        LineUserFriends.Clear();
        PlayerPrefs.SetInt("LINE_GET_USER_LINE_FRIEND", 1);//1 = true 

        InviteList.Clear();
        return true;
    }
    /// <summary>
    /// login game server after get Line Friend done.
    /// </summary>
    /// <param name="gettingStatus"></param>
    public void LoginGameServerAfterGetLineFreind(bool gettingStatus)
    {
        // A failed list reports LOGIN_ERROR at once; since delegateLineLogin then clears the
        // delegate, the other list's later result reaches no handler.
        if (gettingStatus == false)
        {
            if (LineLoginDelegate != null)
            {
                LineLoginDelegate(LineFunctions.LOGIN_ERROR, "[LINE] Get Line friend failed!");
            }
            return;
        }
        // GetInt returns 0 for a deleted key. Example: user friends finish first and delete their
        // flag while the game flag is still 1, so nothing happens; when game friends finish, both
        // read 0 and LOGIN_SUCCESS is sent.
        if (PlayerPrefs.GetInt("LINE_GET_PLAYED_GAME_FRIEND") == 0 && PlayerPrefs.GetInt("LINE_GET_USER_LINE_FRIEND") == 0)
        {
            if (LineLoginDelegate != null)
            {
                LineLoginDelegate(LineFunctions.LOGIN_SUCCESS, string.Empty);
            }
        }
    }
    /// <summary>
    /// 依照 InviteList 中的 index 來進行新增或取消 Receivers
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public bool AddReceiverByInviteList(int index, bool add_or_cancel = true)
    {
        // Example: with 3 entries, index 3 fails because 3 < 4, while index 2 passes since 3 < 3
        // is false.
        if (index < 0 || InviteList.Count < (index + 1))
        {
            Debug.Log("[Line] ERROR : index isn't in InviteList");
            return false;
        }
        string target_mid = InviteList[index].ToString();
        // Only ids present in LineUserFriends can be added or removed, and the log lines read the
        // display name from index 0.
        if (!LineUserFriends.ContainsKey(target_mid))
        {
            Debug.Log("[Line] AddReceivers Failed: mid ( " + target_mid + " ) not in User_LineFriends ");
            return false;
        }
        // Adding returns true; a cancel returns false when the id was removed and true when it was
        // not in Receivers.
        if (add_or_cancel)
        {
            Receivers.Add(target_mid);
            Debug.Log("[Line] Add Receivers success: Name ( " + LineUserFriends[target_mid][0].ToString() + " ) in User_LineFriends ");
        }
        else
        {
            if (Receivers.Remove(target_mid))
            {
                Debug.Log("[Line] Cancel Receivers success: Name ( " + LineUserFriends[target_mid][0].ToString() + " ) in User_LineFriends ");
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// 發送訊息 by LINE SDK API
    /// </summary>
    /// <param name="templateID">模板Token</param>
    /// <param name="receivers"></param>
    public void SendMessage(string templateID, List<string> receivers)
    {
        // An empty list leaves Receivers untouched and sends nothing.
        if (receivers.Count <= 0)
        {
            Debug.Log("[LINE] SendMessage Warning : There aren't any recevier in send_Queue!");
            return;
        }
        // Receivers is replaced with the given ids, discarding any picked through
        // AddReceiverByInviteList.
        Receivers.Clear();
        foreach (string mid in receivers)
        {
            Receivers.Add(mid);
        }
        using (LGCoreLiteAPI api = LGCoreLiteAPIFactory.getInstance())
        {
            if (api != null)
            {
                Debug.Log(" [LINE] Send Message");
                PushNotification msg = new PushNotification();
                msg.setTemplateId(templateID);
                
                // The reply handler only logs the outcome; nothing reports it back to the caller.
                if(lGCoreLite_SendMessageReplyFunc == null)
                    lGCoreLite_SendMessageReplyFunc = delegate(bool isSuccess, Error error) {
                        UniRx.MainThreadDispatcher.Post(() =>
                        {
                            Debug.Log(" [LINE] sendMessage callback: " + isSuccess);
                            if (!isSuccess)
                            {
                                Debug.Log(" [LINE] Error[" + error.getCode() + "]: " + error.getMessage());
                            }
                        });
                    };

                // The message carries only the template id set above.
                api.sendMessage(Receivers, msg, lGCoreLite_SendMessageReplyFunc);
            }
        }
        GC.Collect();
    }
}
