using UnityEngine;

namespace Mars
{
	/// <summary>
	/// Signs the player in with the saved player id and password (one click; with none saved the
	/// server makes a new account), a developer's user name, a typed id and password, or a social
	/// platform's account, and binds a platform to the account. The id and password of the last
	/// login are kept in PlayerPrefs.
	/// </summary>
	public class LoginManager
	{
		public enum BindOption
		{
			NO_REPLACE,
		}

		private const string PREFS_PLAYER_ID = "LoginPlayerId";

		private const string PREFS_PASSWORD = "LoginPassword";

		public static LoginManagerNetworkAgent network_agent;

		/// <summary>
		/// 1 when the last login made a new account.
		/// </summary>
		public static int IsNewAccount;

		public static string GetPlayerId()
		{
			return PlayerPrefs.GetString(PREFS_PLAYER_ID, string.Empty);
		}

		public static string GetPassword()
		{
			return PlayerPrefs.GetString(PREFS_PASSWORD, string.Empty);
		}

		public static void SetPassword(string password)
		{
			PlayerPrefs.SetString(PREFS_PASSWORD, password);
		}

		internal static void SetPlayer(string pid, string password)
		{
			PlayerPrefs.SetString(PREFS_PLAYER_ID, pid);
			PlayerPrefs.SetString(PREFS_PASSWORD, password);
		}

		public static bool HasInfoForLogin()
		{
			return !string.IsNullOrEmpty(LoginManager.GetPlayerId());
		}

		public static void LoginByOneClick()
		{
			LoginManager.network_agent.requestLogin(PlatformDefinition.Mars, LoginManager.GetPlayerId(), LoginManager.GetPassword(), string.Empty);
		}

		public static void LoginByUsername(string username)
		{
			LoginManager.network_agent.requestLogin(PlatformDefinition.tester, string.Empty, string.Empty, username);
		}

		/// <summary>
		/// bInit initialises the platform's SDK before its login. For Mars, args are the player id
		/// and password typed in; for Facebook, the read permissions. The platform's session goes
		/// back through RequestHashedAccountIdBySns.
		/// </summary>
		public static void LoginBySNS(PlatformDefinition platform, bool bInit, string[] args = null)
		{
			if (platform == PlatformDefinition.Mars)
			{
				LoginManager.network_agent.requestLogin(platform, args[0], args[1], string.Empty);
				return;
			}
			LoginManager.loginPlatform(platform, bInit, args);
		}

		/// <summary>
		/// Opens the platform's login; the option goes with RequestBindPlatform once its session is
		/// open.
		/// </summary>
		public static void BindBySNS(PlatformDefinition platform, LoginManager.BindOption option)
		{
			LoginManager.loginPlatform(platform, true, null);
		}

		public static void RequestHashedAccountIdBySns(PlatformDefinition platform, string token)
		{
			LoginManager.network_agent.requestHashedAccountId(platform, token);
		}

		public static void RequestBindPlatform(PlatformDefinition platform, string token, LoginManager.BindOption option)
		{
			LoginManager.network_agent.requestBindPlatform(platform, token, option);
		}

		private static void loginPlatform(PlatformDefinition platform, bool bInit, string[] args)
		{
			switch (platform)
			{
			case PlatformDefinition.Facebook:
				if (bInit)
				{
					Prime31FacebookPlatform.CB_init();
				}
				Prime31FacebookPlatform.CB_loginWithReadPermissions(args ?? new string[0]);
				break;
			case PlatformDefinition.Line:
				if (bInit)
				{
					LinePlatform.CB_init();
				}
				LinePlatform.CB_login();
				break;
			case PlatformDefinition.Beluga:
				if (bInit)
				{
					BelugaPlatform.CB_init();
				}
				BelugaPlatform.CB_login();
				break;
			}
		}
	}
}
