// Stand-in for Prime31's Facebook plugin. Sign-in signs in the local user (see Misc/LocalUser.cs); its access
// token is that user's name. Graph requests are answered as a Facebook that accepts every post: publish
// permission granted, no taggable friends, an uploaded photo gets an id and a source. Answers and events come
// on the next frame, as the plugin's do.
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Prime31
{
    public enum HTTPVerb
    {
        GET,
        POST,
    }

    public class P31Error
    {
        public string message;

        public override string ToString()
        {
            return message;
        }
    }

    public class FacebookManager
    {
        public static Action sessionOpenedEvent;
        public static Action<P31Error> loginFailedEvent;

        internal static void SignIn()
        {
            MainThreadDispatcher.Post(() => {
                if (LocalUser.Fails)
                {
                    FacebookCombo.accessToken = null;
                    if (loginFailedEvent != null)
                        loginFailedEvent(new P31Error { message = "sign-in refused" });
                    return;
                }
                FacebookCombo.accessToken = LocalUser.Name;
                if (sessionOpenedEvent != null)
                    sessionOpenedEvent();
            });
        }
    }

    public class FacebookCombo
    {
        internal static string accessToken;

        /// <summary>
        /// Does nothing here, while the plugin's init sets up the Facebook SDK.
        /// </summary>
        public static void init()
        {
        }

        public static void loginWithReadPermissions(string[] permissions)
        {
            FacebookManager.SignIn();
        }

        public static string getAccessToken()
        {
            return accessToken ?? string.Empty;
        }

        public static bool isSessionValid()
        {
            return accessToken != null;
        }

        public static void logout()
        {
            accessToken = null;
        }

        /// <summary>
        /// Shows nothing and calls back nothing in this stub, while the plugin opens Facebook's app
        /// invite dialog.
        /// </summary>
        public static void showAppInviteDialog(string appLinkUrl, string previewImageUrl)
        {
        }
    }

    public class FacebookAndroid
    {
        public static void loginWithPublishPermissions(string[] permissions)
        {
            FacebookManager.SignIn();
        }
    }

    public class Facebook
    {
        public static Facebook instance = new Facebook();

        public void graphRequest(string path, HTTPVerb verb, Action<string, object> completionHandler)
        {
            graphRequest(path, verb, null, completionHandler);
        }

        public void graphRequest(string path, HTTPVerb verb, Dictionary<string, object> parameters, Action<string, object> completionHandler)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            if (path == "me/permissions")
                result["data"] = new List<object> { new Dictionary<string, object> { { "permission", "publish_actions" }, { "status", "granted" } } };
            else if (path == "me/taggable_friends")
                result["data"] = new List<object>();
            else if (path == "me/photos")
                result["id"] = "photo";
            else if (verb == HTTPVerb.GET)
                result["source"] = "http://127.0.0.1/" + path;
            else
                result["id"] = "post";
            MainThreadDispatcher.Post(() => {
                if (!FacebookCombo.isSessionValid())
                    completionHandler("not signed in", null);
                else
                    completionHandler(null, result);
            });
        }
    }

    public class Json
    {
        public static string encode(object obj)
        {
            return System.Text.Json.JsonSerializer.Serialize(obj);
        }
    }

    public class Utils
    {
        public static void logObject(object obj)
        {
            Debug.Log(Json.encode(obj));
        }
    }
}
