using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The application's settings, read once from the text asset ApplicationSetting (key=value lines,
/// '#' starts a comment). The site, login, version-check and patch addresses are
/// http://127.0.0.1:&lt;port&gt;/&lt;path&gt;, the port being the setting ServerPort unless the
/// environment variable GAME_SERVER_PORT is set. The site answer may redirect the login,
/// version-check and patch addresses (redirect*).
/// </summary>
public class UjApplicationSetting
{
	private static Dictionary<string, string> _settings = null;

	public static string redirectLoginPath = string.Empty;
	public static string redirectVerCheckPath = string.Empty;
	public static string redirectPatchHost = string.Empty;

	private static string getSetting(string key, string def)
	{
		if (_settings == null)
		{
			_settings = new Dictionary<string, string>();
			TextAsset asset = (TextAsset)Resources.Load("ApplicationSetting", typeof(TextAsset));
			if (asset != null)
			{
				StringReader r = new StringReader(asset.text);
				for (string line = r.ReadLine(); line != null; line = r.ReadLine())
				{
					int idx = line.IndexOf('=');
					if (line.TrimStart().StartsWith("#") || idx <= 0)
					{
						continue;
					}
					_settings[line.Substring(0, idx).Trim()] = line.Substring(idx + 1).Trim();
				}
			}
		}

		string value = null;
		return _settings.TryGetValue(key, out value) ? value : def;
	}

	private static int getSetting(string key, int def)
	{
		int value = def;
		return int.TryParse(getSetting(key, string.Empty), out value) ? value : def;
	}

	private static string address(string key)
	{
		string port = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
		if (string.IsNullOrEmpty(port))
		{
			port = getSetting("ServerPort", string.Empty);
		}
		return "http://127.0.0.1:" + port + "/" + getSetting(key, string.Empty).TrimStart('/');
	}

	public static bool IsLoadFromAssetBundle { get { return getSetting("IsLoadFromAssetBundle", 0) != 0; } }

	/// <summary>
	/// 1 Facebook, 14 LINE, 15 Beluga (Mars.SnsType, SOCIAL_PLATFORM_TYPE).
	/// </summary>
	public static int SocialPlatform { get { return getSetting("SocialPlatform", 0); } }

	public static bool OnlyThirdParty { get { return getSetting("OnlyThirdParty", 0) != 0; } }

	/// <summary>
	/// The level from which the mall also offers the third-party shop; 0 never.
	/// </summary>
	public static int ShowThirdParty { get { return getSetting("ShowThirdParty", 0); } }

	public static int MaxPanelNumber { get { return getSetting("MaxPanelNumber", 10); } }

	public static string DefaultNguiPath { get { return getSetting("DefaultNguiPath", string.Empty); } }

	public static string SitePath { get { return address("SitePath"); } }

	public static string LoginPath
	{
		get { return string.IsNullOrEmpty(redirectLoginPath) ? address("LoginPath") : redirectLoginPath; }
	}

	public static string VerCheckPath
	{
		get { return string.IsNullOrEmpty(redirectVerCheckPath) ? address("VerCheckPath") : redirectVerCheckPath; }
	}

	public static string PatchHost
	{
		get { return string.IsNullOrEmpty(redirectPatchHost) ? address("PatchHost") : redirectPatchHost; }
	}

	public static bool isEditor
	{
		get { return Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor; }
	}

	public static bool isAndroid { get { return Application.platform == RuntimePlatform.Android; } }

	public static bool isIPHONE { get { return Application.platform == RuntimePlatform.IPhonePlayer; } }

	/// <summary>
	/// No web-player build is made of the game.
	/// </summary>
	public static bool isWebPlayer { get { return false; } }
}
