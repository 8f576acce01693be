// Stand-in for LINE's LGCoreLite SDK. Sign-in signs in the local user (see Misc/LocalUser.cs); the access
// token and user id are that user's name. Friend lists are empty, messages are sent nowhere. Callbacks are
// made at once: the game posts their work to the main thread itself.
using System;
using System.Collections.Generic;

namespace LGCoreLite
{
    public enum LGCInitState
    {
        Success,
        Failure,
    }

    public enum LGCLoginState
    {
        Success,
        Failure,
    }

    public enum LGCLanState
    {
        None,
    }

    public enum LGCLitmusState
    {
        ResumeGame,
        PauseGame,
        RestartGameForLGC,
        TerminateGameForLGC,
        QuitGameForLGC,
        TerminateGameForTerms,
    }

    public enum LGCLogLevel
    {
        Debug,
    }

    public class Error
    {
        int code;
        string message;

        public Error(int code, string message)
        {
            this.code = code;
            this.message = message;
        }

        public int getCode()
        {
            return code;
        }

        public string getMessage()
        {
            return message;
        }
    }

    public class Message
    {
        string templateId;

        public void setTemplateId(string templateId)
        {
            this.templateId = templateId;
        }
    }

    public class NotificationPayload
    {
    }

    public class StringList : List<string>
    {
    }

    public class UserProfile
    {
        string userId;

        public UserProfile(string userId)
        {
            this.userId = userId;
        }

        public string getUserId()
        {
            return userId;
        }

        /// <summary>
        /// In this stub the display name is the user id, and the picture URL and status message are
        /// empty, where the SDK returns the values from the LINE profile.
        /// </summary>
        public string getDisplayName()
        {
            return userId;
        }

        public string getPictureUrl()
        {
            return string.Empty;
        }

        public string getStatusMessage()
        {
            return string.Empty;
        }
    }

    public class UserProfileList : List<UserProfile>
    {
    }

    public class UserAuth
    {
        UserProfile profile;

        public UserAuth(UserProfile profile)
        {
            this.profile = profile;
        }

        public string getAccessToken()
        {
            return profile.getUserId();
        }

        public UserProfile getUserProfile()
        {
            return profile;
        }
    }

    public class LGCoreLiteAPI : IDisposable
    {
        public delegate void RetryLoginDelegate();
        public delegate void LitmusStateDelegate(LGCLitmusState litmusState);
        public delegate void LoginResultDelegate(LGCLoginState loginState, UserAuth authInfo, Error error);
        public delegate void NoticeResultDelegate(bool isSuccess, LGCLanState lanState, NotificationPayload payload, Error error);
        public delegate void SendMessageDelegate(bool isSuccess, Error error);
        public delegate void UserProfileDelegate(bool isSuccess, UserProfile profile, Error error);
        public delegate void FriendsDelegate(bool isSuccess, int offset, int limit, int total, UserProfileList friends, Error error);

        public static RetryLoginDelegate OnRetryLogin;
        public static LitmusStateDelegate OnLitmusState;
        public static LoginResultDelegate OnLoginResult;
        public static NoticeResultDelegate OnNoticeResult;

        UserAuth auth;

        public LGCInitState init(string appId, LGCLogLevel logLevel, int timeout)
        {
            // Unlike the SDK, this ignores the log level and timeout and reaches no server: any
            // non-empty appId succeeds.
            return string.IsNullOrEmpty(appId) ? LGCInitState.Failure : LGCInitState.Success;
        }

        public void login()
        {
            if (LocalUser.Fails)
            {
                auth = null;
                if (OnLoginResult != null)
                    OnLoginResult(LGCLoginState.Failure, null, new Error(1, "sign-in refused"));
                return;
            }
            auth = new UserAuth(new UserProfile(LocalUser.Name));
            if (OnLoginResult != null)
                OnLoginResult(LGCLoginState.Success, auth, null);
        }

        public void deleteAuthInfo()
        {
            auth = null;
        }

        public void getUserProfile(UserProfileDelegate callback)
        {
            if (auth == null)
                callback(false, null, new Error(2, "not signed in"));
            else
                callback(true, auth.getUserProfile(), null);
        }

        public void getUserFriends(int offset, int limit, FriendsDelegate callback)
        {
            callback(true, offset, limit, 0, new UserProfileList(), null);
        }

        public void getGameFriends(int offset, int limit, FriendsDelegate callback)
        {
            callback(true, offset, limit, 0, new UserProfileList(), null);
        }

        public void sendMessage(StringList receivers, Message message, SendMessageDelegate callback)
        {
            callback(true, null);
        }

        // The game disposes the instance after each call; the SDK's instance lives on.
        public void Dispose()
        {
        }
    }

    public class LGCoreLiteAPIFactory
    {
        static LGCoreLiteAPI instance;

        public static LGCoreLiteAPI createInstance()
        {
            if (instance == null)
                instance = new LGCoreLiteAPI();
            return instance;
        }

        public static LGCoreLiteAPI getInstance()
        {
            return instance;
        }
    }
}
