/*
 * Drives Facebook login, account binding and feed posting through Prime31, and reports outcomes as
 * integer codes through FBRequestComplete. FBOrderSetting records a task and its parameter and
 * logs in first when the session is invalid. It then either fetches taggable friends or checks
 * granted permissions before running the post stored in WorkingSatrt. Missing permissions trigger
 * a permission request whose success replays the stored task, and a 15-second guard turns a repeat
 * request into a permission failure. Each login and permission handler unsubscribes itself and its
 * partner. A PlayerPrefs flag, DoBinding, decides whether a new session token binds or logs in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds one taggable friend; CB_TagHandler fills mFBID with the second '_'-separated segment of
/// the picture URL and mTag with the friend's graph id.
/// </summary>
public class TaggalbeData
{
    public string mFBID = string.Empty;
    public string mName = string.Empty;
    public string mTag = string.Empty;
    public string mURL = string.Empty;

    public TaggalbeData(string _id, string _name, string _tag, string _url)
    {
        mFBID = _id;
        mName = _name;
        mTag = _tag;
        mURL = _url;
    }
}

public class FacebookFunctions
{
    public delegate void OnRequestCompleteDel(int fid);
    public delegate void OnWorkingStartDel();

    /// <summary>
    /// Task kinds accepted by FBOrderSetting; None matches no case there and does nothing.
    /// </summary>
    public enum TaskList
    {
        None = 0,
        ScreenshotPost,
        GetFriendsList,
        TagFriendsPost,
        InviteCodePost,
        AchievementPost,
    }

    #region [Field]
    /// <summary>
    /// Codes passed to FBRequestComplete: 0 for success, the others for login, permission and other
    /// failures as the handlers below choose them.
    /// </summary>
    private const int REQUEST_SUCCESS = 0;
    private const int REQUEST_LOGIN_FAILED = 2122;
    private const int REQUEST_PERMISSION_FAILED = 2138;
    private const int REQUEST_IDONOTKNOWWHY_ERROR = 2139;
    private static FacebookFunctions _instance;

    private TaskList mOrderType;
    /// <summary>
    /// Time of the last permission request; the epoch start lets the first CheckRequestInTimeLimit
    /// call pass.
    /// </summary>
    private System.DateTime mCheckTime = new System.DateTime(1970, 1, 1, 0, 0, 0);

    /// <summary>
    /// Completion callback taking one of the REQUEST_ codes; each invocation is guarded for null,
    /// so it may stay unset.
    /// </summary>
    public OnRequestCompleteDel FBRequestComplete;
    /// <summary>
    /// Post action that CB_PostHandler runs once publish permission is confirmed; CB_FinishHandler
    /// clears it.
    /// </summary>
    public OnWorkingStartDel WorkingSatrt;

    /// <summary>
    /// Parameter of the current task, reused when a login or permission success replays it: feed
    /// text for screenshots, the tags value for friend posts, the title argument for achievements.
    /// </summary>
    public string WorkingParam = string.Empty;
    /// <summary>
    /// TagFriendsDic is keyed by the picture-URL segment; InviteList is rebuilt from its values
    /// after each friend fetch.
    /// </summary>
    public List<TaggalbeData> InviteList = new List<TaggalbeData>();
    public Dictionary<string, TaggalbeData> TagFriendsDic = new Dictionary<string, TaggalbeData>();
    public Dictionary<string, Texture> FacebookUserIcons = new Dictionary<string, Texture>();
    #endregion

    #region [Initialize]
    /// <summary>
    /// Points the platform layer's init and read-permission login callbacks at FacebookCombo; the
    /// private constructor keeps creation inside Instance.
    /// </summary>
    private FacebookFunctions()
    {
        Mars.Prime31FacebookPlatform.CB_init = Prime31.FacebookCombo.init;
        Mars.Prime31FacebookPlatform.CB_loginWithReadPermissions = Prime31.FacebookCombo.loginWithReadPermissions;

        FacebookUserIcons.Clear();
    }
    public static FacebookFunctions Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new FacebookFunctions();
            }
            return _instance;
        }
    }
    #endregion

    #region [Fb Login]

    /// <summary>
    /// Logins the face book.
    /// </summary>
    /// <param name='args'>
    /// Fb permissions.
    /// </param>
    public void LoginFaceBook(params object[] args)
    {
        //for login flow
        string[] permission = ((args != null) && (args.Length != 0)) ? (args[0] as string[]) : new string[0];
        // permission is args[0] as string[]: null or empty args give an empty array, and a first
        // argument that is not a string[] gives null. The handlers subscribed here remove
        // themselves on either outcome.
        Prime31.FacebookManager.sessionOpenedEvent += RequestSessionOpenedSuccess;
        Prime31.FacebookManager.loginFailedEvent += RequestLoginFailed;
        Mars.LoginManager.LoginBySNS(Mars.PlatformDefinition.Facebook, false, permission);
    }

    /// <summary>
    /// Binding FaceBook.
    /// </summary>
    public void BindFaceBook()
    {
        // This flag sends the next session token to binding instead of login. onBindPlatformReply
        // or a failed login removes it.
        PlayerPrefs.SetInt("DoBinding", 1);
        // Same handlers as login; RequestSessionOpenedSuccess sees DoBinding and sends the token
        // to RequestBindPlatform instead, without replacing an existing binding.
        Prime31.FacebookManager.sessionOpenedEvent += RequestSessionOpenedSuccess;
        Prime31.FacebookManager.loginFailedEvent += RequestLoginFailed;
        Mars.LoginManager.BindBySNS(Mars.PlatformDefinition.Facebook, Mars.LoginManager.BindOption.NO_REPLACE);
    }

    /// <summary>
    /// RequestBindPlatform callback.
    /// </summary>
    /// <returns>
    /// True if it is binding process. False if not binding process.
    /// </returns>
    /// <param name='result'>
    /// Result.
    /// </param>
    public bool onBindPlatformReply(int result)
    {
        // Returns false with no side effects when no binding is pending. Otherwise the flag is
        // removed before the result is read, so a later reply is not taken for this binding.
        if (PlayerPrefs.GetInt("DoBinding", 0) != 1)
        {
            return false;
        }

        PlayerPrefs.DeleteKey("DoBinding");

        EldaTor.MainBaseBehaviour.procMgr.showWaiting(false);
        UnityEngine.Debug.Log(string.Format("bind result: {0}", result.ToString()));
        
        // 36003 gets the account-already-used message and any other nonzero result the generic
        // bind failure; only 0 records PlatformFacebook and returns true.
        if (result == 36003)
        {
            EldaTor.MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString((uint)ERROR_CODE.FACEBOOK_ACCOUNT_USED_TIP));
            return false;
        }
        
        if (result != 0)
        {
            EldaTor.MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString((uint)ERROR_CODE.ACCOUNT_BIND_FAILED));
            return false;
        }

        PlayerPrefs.SetInt("PlatformFacebook", 1);
        return true;
    }

    #endregion

    #region [Fb Invite]
    /// <summary>
    /// Show FB Native App Invite Dialog from FB SDK
    /// </summary>
    public void showAppInviteDialog()
    {
        // Does nothing unless the native invite setting in gDefines is on.
        if (!gDefines.fbNativeInvite)
        {
            return;
        }

        Prime31.FacebookCombo.showAppInviteDialog(gDefines.fbNativeInviteURL, gDefines.fbNativeInviteImage);
    }
    #endregion
    
    #region [Function Entry]
    public void FBOrderSetting(TaskList order, string param = "")
    {
        UnityEngine.Debug.Log("FBOrderSetting -- order:" + order + " param:" + param);
        // retry task
        mOrderType = order;
        WorkingParam = param;

        // Login facebook if not valid
        if (!Prime31.FacebookCombo.isSessionValid())
        {
            UnityEngine.Debug.Log("isSessionValid false - relogin");
			// These handlers re-enter FBOrderSetting after login, so the switch below runs only
			// with a valid session.
			Prime31.FacebookManager.sessionOpenedEvent += RequestSessionOpenedSuccessForOrderSetting;
			Prime31.FacebookManager.loginFailedEvent += RequestLoginFailedForOrderSetting;
            Mars.LoginManager.LoginBySNS(Mars.PlatformDefinition.Facebook, true);
			return;
        }

        switch (order)
        {
            // Post tasks first read me/permissions, and CB_PostHandler then runs the WorkingSatrt
            // action assigned here; GetFriendsList fetches taggable friends directly.
            case TaskList.ScreenshotPost:
                RequestFacebookPost();
                WorkingSatrt = TaskScreenshotPost;
                break;
            case TaskList.GetFriendsList:
                RequestTagFriends();
                break;
            case TaskList.TagFriendsPost:
                RequestFacebookPost();
                WorkingSatrt = TagFriendsPost;
                break;
            case TaskList.InviteCodePost:
                RequestFacebookPost();
                WorkingSatrt = InviteCodePost;
                break;
            case TaskList.AchievementPost:
                RequestFacebookPost();
                WorkingSatrt = AchievementPost;
                break;
        }
    }
    #endregion

    #region [Reander Permission]
    private void RequestDataPermission()
    {
        // Returns early when the previous permission request was under 15 seconds ago, with
        // REQUEST_PERMISSION_FAILED already reported.
        if (CheckRequestInTimeLimit()) { return; }

        UnityEngine.Debug.Log("[Facebook] RequestDataPermission");
        mCheckTime = System.DateTime.Now;
        // Subscribed before the request; success replays the stored task and failure reports
        // REQUEST_PERMISSION_FAILED.
        Prime31.FacebookManager.loginFailedEvent += RequestPermissionFailed;
        Prime31.FacebookManager.sessionOpenedEvent += RequestPermissionSuccess;

        string[] permissions = new string[]
        {
            "user_friends",
            "user_tagged_places",
        };
        Prime31.FacebookCombo.loginWithReadPermissions(permissions);
    }

    private void RequestExtendedPermission()
    {
        if (CheckRequestInTimeLimit()) { return; }

        UnityEngine.Debug.Log("[Facebook] RequestExtendedPermission");
        mCheckTime = System.DateTime.Now;
        Prime31.FacebookManager.loginFailedEvent += RequestPermissionFailed;
        Prime31.FacebookManager.sessionOpenedEvent += RequestPermissionSuccess;

        string[] permissions = new string[]
        {
            "publish_actions",
        };
        // Publish permission goes through FacebookAndroid directly, unlike the read request above,
        // which uses FacebookCombo.
        Prime31.FacebookAndroid.loginWithPublishPermissions(permissions);
    }

    /// <summary>
    /// Returns true when mCheckTime is within 15 seconds of now, in either direction because of
    /// Duration, and reports REQUEST_PERMISSION_FAILED itself. Example: a request 10 s ago gives 10
    /// &lt; 15, so the new request is refused; one 20 s ago gives false. A replayed task that still
    /// lacks permission therefore fails instead of prompting again at once.
    /// </summary>
    private bool CheckRequestInTimeLimit()
    {
        bool ret = false;
        System.TimeSpan timespan = new System.TimeSpan(mCheckTime.Ticks);
        timespan = timespan.Subtract(new System.TimeSpan(System.DateTime.Now.Ticks)).Duration();
        if (timespan.TotalSeconds < 15)
        {
            UnityEngine.Debug.Log("timespan total seconds = " + timespan.TotalSeconds);

            if (FBRequestComplete != null)
            {
                FBRequestComplete(REQUEST_PERMISSION_FAILED);
            }
            ret = true;
        }
        return ret;
    }
    #endregion

    #region [Post]
    private void RequestFacebookPost()
    {
        UnityEngine.Debug.Log("[Facebook] RequestFacebookPost");
        // The reply lists granted permissions; CB_PostHandler decides whether to post or to ask
        // for publish permission.
        Prime31.Facebook.instance.graphRequest("me/permissions", Prime31.HTTPVerb.GET, CB_PostHandler);
    }

    private void RequestTagFriends()
    {
        UnityEngine.Debug.Log("[Facebook] RequestTagFriends");
        Prime31.Facebook.instance.graphRequest("me/taggable_friends", Prime31.HTTPVerb.GET, CB_TagHandler);
    }

    private void CB_PostHandler(string error, object result)
    {
        // Any error on the permission query is treated as missing publish permission.
        if (error != null)
        {
            UnityEngine.Debug.Log(error);
            RequestExtendedPermission();
            return;
        }
        if (result == null)
        {
            UnityEngine.Debug.Log("Facebook No Responde !");
            if (FBRequestComplete != null)
            {
                FBRequestComplete(REQUEST_LOGIN_FAILED);
            }
            return;
        }
        Prime31.Utils.logObject(result);

        // response handler
        Dictionary<string, object> dict = result as Dictionary<string, object>;
        bool bRetacted = false;
        // The reply must hold a data list. The scan stops at the first entry without a permission
        // key, and publish_stream or publish_actions in any earlier entry counts as granted.
        List<object> dataArray = dict["data"] as List<object>;
        Dictionary<string, object> permissions = null;
        foreach (object data in dataArray)
        {
            permissions = data as Dictionary<string, object>;
            if (!permissions.ContainsKey("permission"))
            {
                UnityEngine.Debug.Log("no any permission.");
                break;
            }
            if (permissions["permission"].ToString() == "publish_stream")
            {
                bRetacted = true;
                break;
            }
            else if (permissions["permission"].ToString() == "publish_actions")
            {
                bRetacted = true;
                break;
            }
        }

        // Without publish permission the post waits on RequestExtendedPermission, whose success
        // replays the whole task.
        if (!bRetacted)
        {
            UnityEngine.Debug.Log("no publish actions permission.");
            RequestExtendedPermission();
            return;
        }

        // success - call post function
        if (WorkingSatrt != null)
        {
            WorkingSatrt();
        }
    }

    private void TaskScreenshotPost()
    {
        Main.Instance.StartCoroutine(ProcessScreenshotPost());
    }

    IEnumerator ProcessScreenshotPost()
    {
        // The waiting display is switched off before the frame ends; after WaitForEndOfFrame,
        // ReadPixels copies the full rendered screen into an RGB24 texture.
        EldaTor.MainBaseBehaviour.procMgr.showWaiting(false);
        yield return new WaitForEndOfFrame();
        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0, true);

        // The display returns with the sharing text, and the half-second wait comes before the PNG
        // encode and upload.
        EldaTor.MainBaseBehaviour.procMgr.showWaiting(true);
        EldaTor.MainBaseBehaviour.procMgr.SetWaitingText(TableManager.GetString((uint)ERROR_CODE.INVITE_TO_EARN_ERROR_CODE_WAIT_SHARING));
        yield return new WaitForSeconds(0.5f);

        byte[] imagebytes = tex.EncodeToPNG();

        Dictionary<string, object> parameters = new Dictionary<string, object>() { { "picture", imagebytes } };
        // Upload chain: me/photos returns an id, CB_PhotoUploadeDone reads that photo for its
        // source URL, and CB_PhotoPostHandler posts the URL to the feed with WorkingParam as
        // description.
        Prime31.Facebook.instance.graphRequest("me/photos", Prime31.HTTPVerb.POST, parameters, CB_PhotoUploadeDone);
    }

    private void CB_PhotoUploadeDone(string error, object result)
    {
        if (error != null)
        {
            Debug.LogError("imageUploadeDoneCB error :" + error);
            if (FBRequestComplete != null)
            {
                FBRequestComplete(REQUEST_IDONOTKNOWWHY_ERROR);
            }
            return;
        }

        Prime31.Utils.logObject(result);
        // The reply object is re-encoded to JSON so LitJson can look up the id key.
        string strResult = Prime31.Json.encode(result);
        Debug.Log("imageUploadeDoneCB ：" + Prime31.Json.encode(result));

        LitJson.JsonData json = LitJson.JsonMapper.ToObject(strResult);
        string strID = string.Empty;
        if (json != null)
        {
            if (json.ContainsKey("id"))
            {
                strID = (string)json["id"];
            }
        }

        // An empty or missing id ends the chain with REQUEST_IDONOTKNOWWHY_ERROR.
        if (!string.IsNullOrEmpty(strID))
        {
            Prime31.Facebook.instance.graphRequest(strID, Prime31.HTTPVerb.GET, CB_PhotoPostHandler);
        }
        else
        {
            Debug.LogError("imageUploadeDoneCB getPhotoID failed!");
            if (FBRequestComplete != null)
            {
                FBRequestComplete(REQUEST_IDONOTKNOWWHY_ERROR);
            }
        }
    }

    private void CB_PhotoPostHandler(string errorLog, object result)
    {
        if (errorLog != null)
        {
            Debug.Log("facebookUserID Graph Request failed: " + errorLog);
            if (FBRequestComplete != null)
            {
                FBRequestComplete(REQUEST_IDONOTKNOWWHY_ERROR);
            }
            return;
        }

        Prime31.Utils.logObject(result);
        string strResult = Prime31.Json.encode(result);
        Debug.Log("getPhotoInfoCB ：" + strResult);

        LitJson.JsonData json = LitJson.JsonMapper.ToObject(strResult);
        string strLink = string.Empty;
        if (json != null)
        {
            if (json.ContainsKey("source"))
            {
                strLink = (string)json["source"];
            }
        }

        // A reply without a source URL ends the chain with REQUEST_IDONOTKNOWWHY_ERROR.
        if (string.IsNullOrEmpty(strLink))
        {
            Debug.LogError("imageInfoGetDoneCB getPhotoLink failed!");
            if (FBRequestComplete != null)
            {
                FBRequestComplete(REQUEST_IDONOTKNOWWHY_ERROR);
            }
            return;
        }

        // completed option
        Dictionary<string, object> parameters = new Dictionary<string, object>()
        {
            { "link",       gDefines.officialWebsite },
            { "picture",    strLink },
            { "description",WorkingParam }
        };

        // CB_FinishHandler reports the final result and clears WorkingSatrt.
        Prime31.Facebook.instance.graphRequest("me/feed", Prime31.HTTPVerb.POST, parameters, CB_FinishHandler);
    }

    private void CB_TagHandler(string errorLog, object friendsObj)
    {
        // A failed friends query is taken as missing read permission; that request's success
        // replays GetFriendsList.
        if (errorLog != null)
        {
            RequestDataPermission();
            Debug.Log("facebookUserID Graph Request failed: " + errorLog);
            return;
        }

        // A null reply returns without calling FBRequestComplete.
        if (friendsObj == null)
        {
            Debug.Log("facebookUserID Graph Request failed: Friends list was not returned!");
            return;
        }

        Debug.Log("==========Friend List==========");
        Prime31.Utils.logObject(friendsObj);

        Dictionary<string, object> dict = friendsObj as Dictionary<string, object>;
        List<object> dataArray = dict["data"] as List<object>;
        string[] pictureArray = null;
        TagFriendsDic.Clear();

        TaggalbeData data = null;
        foreach (object item in dataArray)
        {
            Dictionary<string, object> obj1 = item as Dictionary<string, object>;
            Dictionary<string, object> obj2 = obj1["picture"] as Dictionary<string, object>;
            obj2 = obj2["data"] as Dictionary<string, object>;

            // Each entry must hold picture.data.url with at least one '_', and the segment after
            // the first '_' is the key. Example: url "a_b_c" gives key "b". Only the first friend
            // with a given key is kept.
            pictureArray = obj2["url"].ToString().Split('_');
            data = new TaggalbeData(pictureArray[1].ToString(), obj1["name"].ToString(), obj1["id"].ToString(), obj2["url"].ToString());

            if (!TagFriendsDic.ContainsKey(pictureArray[1].ToString()))
            {
                TagFriendsDic.Add(pictureArray[1].ToString(), data);
            }
        }

        // InviteList mirrors the dictionary values, so it holds no repeated keys.
        InviteList.Clear();
        foreach (KeyValuePair<string, TaggalbeData> kvp in TagFriendsDic)
        {
            InviteList.Add(kvp.Value);
        }

        // Reports REQUEST_SUCCESS directly, with no further request.
        CB_FinishHandler(null, null);
    }

    private void TagFriendsPost()
    {
        // WorkingParam goes out unchanged as the tags value.
        string friends = WorkingParam;

        // completed option
        Dictionary<string, object> parameters = new Dictionary<string, object>()
        {
            { "link",       gDefines.officialWebsite },
            { "name",       string.Format(TableManager.GetString((uint)ERROR_CODE.INVITE_TO_EARN_ERROR_CODE_TAGGED_POST_TITLE), gDefines.publishTitle) },
            { "picture",    gDefines.fbPostImage },
            { "caption",    gDefines.officialWebsite },
            { "description",string.Format(TableManager.GetString((uint)ERROR_CODE.INVITE_TO_EARN_ERROR_CODE_TEXT_TO_SUCCESS), PlayerData.instance.pid) },  // dynamic value
            { "tags",       friends },                                                                                  // Fb Uid
            { "place",      "647158178704039" }                                                                         // place id
        };

        // Same link, picture and caption as InviteCodePost; this post adds tags and a place.
        Prime31.Facebook.instance.graphRequest("me/feed", Prime31.HTTPVerb.POST, parameters, CB_FinishHandler);
    }

    /// <summary>
    /// Shares the invite text formatted with the player's pid; unlike TagFriendsPost, it sends no
    /// tags or place and does not use WorkingParam.
    /// </summary>
    private void InviteCodePost()
    {
        // completed option
        Dictionary<string, object> parameters = new Dictionary<string, object>()
        {
            { "link",       gDefines.officialWebsite },
            { "name",       string.Format(TableManager.GetString((uint)ERROR_CODE.INVITE_TO_EARN_ERROR_CODE_TAGGED_POST_TITLE), gDefines.publishTitle) },
            { "picture",    gDefines.fbPostImage },
            { "caption",    gDefines.officialWebsite },
            { "description",string.Format(TableManager.GetString((uint)ERROR_CODE.INVITE_TO_EARN_ERROR_CODE_TEXT_TO_SUCCESS), PlayerData.instance.pid) }  // dynamic value
        };

        Prime31.Facebook.instance.graphRequest("me/feed", Prime31.HTTPVerb.POST, parameters, CB_FinishHandler);
    }

    private void AchievementPost()
    {
        // WorkingParam fills the achievement title's format slot; the description is fixed table
        // text.
        string strText = string.Format(TableManager.GetString((uint)ERROR_CODE.FB_POST_ACHIEVEMENT_TITLE), WorkingParam);

        // completed option
        Dictionary<string, object> parameters = new Dictionary<string, object>()
        {
            { "link",       gDefines.officialWebsite },
            { "name",       strText },
            { "picture",    gDefines.fbPostImage },
            { "caption",    gDefines.officialWebsite },
            { "description",TableManager.GetString((uint)ERROR_CODE.FB_POST_ACHIEVEMENT_TEXT) }
        };

        Prime31.Facebook.instance.graphRequest("me/feed", Prime31.HTTPVerb.POST, parameters, CB_FinishHandler);
    }
    #endregion

    #region [Login call back handler]
    /// <summary>
    /// Handles a session opened by LoginFaceBook or BindFaceBook. It unsubscribes both of its
    /// handlers first, so a later session does not run it again.
    /// </summary>
    private void RequestSessionOpenedSuccess()
    {
        UnityEngine.Debug.Log("Facebook Login succeed!");
        Prime31.FacebookManager.sessionOpenedEvent -= RequestSessionOpenedSuccess;
        Prime31.FacebookManager.loginFailedEvent -= RequestLoginFailed;

        string facebookSessionToken = Prime31.FacebookCombo.getAccessToken();

        // With DoBinding set, the token is bound without replacing an existing link and the flag
        // stays for onBindPlatformReply. Otherwise PlatformFacebook is recorded and the token is
        // exchanged for a hashed account id.
        if (PlayerPrefs.GetInt("DoBinding", 0) == 1)
        {
            UnityEngine.Debug.Log("session token for binding received");
            Mars.LoginManager.RequestBindPlatform(Mars.PlatformDefinition.Facebook, facebookSessionToken, Mars.LoginManager.BindOption.NO_REPLACE);
            return;
        }
        else
        {
            PlayerPrefs.SetInt("PlatformFacebook", 1);
        }

        UnityEngine.Debug.Log("session token for login received");
        Mars.LoginManager.RequestHashedAccountIdBySns(Mars.PlatformDefinition.Facebook, facebookSessionToken);
    }

    private void RequestLoginFailed(Prime31.P31Error error)
    {
        UnityEngine.Debug.LogError("LoginFailed: " + error);
        Prime31.FacebookManager.sessionOpenedEvent -= RequestSessionOpenedSuccess;
        Prime31.FacebookManager.loginFailedEvent -= RequestLoginFailed;
        // Removing the flag stops a later session from being taken as a binding.
        PlayerPrefs.DeleteKey("DoBinding");

        if (FBRequestComplete != null)
        {
            FBRequestComplete(REQUEST_LOGIN_FAILED);
        }
    }

    private void RequestSessionOpenedSuccessForOrderSetting()
	{
		UnityEngine.Debug.Log("Facebook Login succeed!");
		Prime31.FacebookManager.sessionOpenedEvent -= RequestSessionOpenedSuccessForOrderSetting;
		Prime31.FacebookManager.loginFailedEvent -= RequestLoginFailedForOrderSetting;

        // Replays the stored task now that the session is valid.
        FBOrderSetting(mOrderType, WorkingParam);
	}
	
	private void RequestLoginFailedForOrderSetting(Prime31.P31Error error)
	{
		UnityEngine.Debug.LogError("LoginFailed: " + error);
		Prime31.FacebookManager.sessionOpenedEvent -= RequestSessionOpenedSuccessForOrderSetting;
		Prime31.FacebookManager.loginFailedEvent -= RequestLoginFailedForOrderSetting;
		
		if (FBRequestComplete != null)
		{
			FBRequestComplete(REQUEST_LOGIN_FAILED);
		}
	}

    /// <summary>
    /// Shared by read and publish permission requests; it replays the stored task, which checks
    /// permissions again.
    /// </summary>
    private void RequestPermissionSuccess()
    {
        UnityEngine.Debug.Log("Reathorization Success !");
        Prime31.FacebookManager.loginFailedEvent -= RequestPermissionFailed;
        Prime31.FacebookManager.sessionOpenedEvent -= RequestPermissionSuccess;

        FBOrderSetting(mOrderType, WorkingParam);
    }

    private void RequestPermissionFailed(Prime31.P31Error error)
    {
        UnityEngine.Debug.LogError("reauthorizationFailedEvent: " + error);
        Prime31.FacebookManager.loginFailedEvent -= RequestPermissionFailed;
        Prime31.FacebookManager.sessionOpenedEvent -= RequestPermissionSuccess;

        if (FBRequestComplete != null)
        {
            FBRequestComplete(REQUEST_PERMISSION_FAILED);
        }
    }

    #endregion

    #region [Request Completed]

    private void CB_FinishHandler(string error, object result)
    {
        // Cleared on both outcomes, so CB_PostHandler finds no leftover post action.
        WorkingSatrt = null;

        if (error != null)
        {
            Debug.LogError(error);
            // Any error on a final request logs the session out before REQUEST_IDONOTKNOWWHY_ERROR
            // is reported.
            Prime31.FacebookCombo.logout();
            if (FBRequestComplete != null)
            {
                FBRequestComplete(REQUEST_IDONOTKNOWWHY_ERROR);
            }
            return;
        }

        Debug.Log("Finiiiiiiiiiiiiiiiiiiiiiiiish !!!");

        if (FBRequestComplete != null)
        {
            FBRequestComplete(REQUEST_SUCCESS);
        }
    }
    #endregion
}
