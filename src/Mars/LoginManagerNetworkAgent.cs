using System.Collections;
using EldaTor;
using LitJson;

namespace Mars
{
	/// <summary>
	/// LoginManager's commands and the replies they get. The session goes with every login (empty
	/// for none).
	/// </summary>
	public class LoginManagerNetworkAgent
	{
		private readonly string _session;

		private PlatformDefinition _snsPlatform;

		private PlatformDefinition _bindPlatform;

		private string _bindToken = string.Empty;

		private LoginManager.BindOption _bindOption;

		public LoginManagerNetworkAgent(string session)
		{
			this._session = session;
		}

		/// <summary>
		/// The device's system as the server counts it: 1 Android, 2 iOS, 0 any other.
		/// </summary>
		public static int getOsCode()
		{
			if (UjApplicationSetting.isAndroid)
			{
				return 1;
			}
			if (UjApplicationSetting.isIPHONE)
			{
				return 2;
			}
			return 0;
		}

		public void requestLogin(PlatformDefinition platform, string pid, string password, string account)
		{
			using (CmdDeliver cmdDeliver = new CmdDeliver(eNetCmd_Shared.Login))
			{
				cmdDeliver.JsonSet["platform"] = (int)platform;
				cmdDeliver.JsonSet["pid"] = pid;
				cmdDeliver.JsonSet["password"] = password;
				cmdDeliver.JsonSet["account"] = account;
				cmdDeliver.JsonSet["session"] = this._session;
				cmdDeliver.JsonSet["os"] = LoginManagerNetworkAgent.getOsCode();
			}
		}

		public void requestHashedAccountId(PlatformDefinition platform, string token)
		{
			this._snsPlatform = platform;
			using (CmdDeliver cmdDeliver = new CmdDeliver(eNetCmd_Shared.RequestHashedAccountIdBySns))
			{
				cmdDeliver.JsonSet["platform"] = (int)platform;
				cmdDeliver.JsonSet["token"] = token;
			}
		}

		public void requestBindPlatform(PlatformDefinition platform, string token, LoginManager.BindOption option)
		{
			this._bindPlatform = platform;
			this._bindToken = token;
			this._bindOption = option;
			using (CmdDeliver cmdDeliver = new CmdDeliver(eNetCmd_Shared.RequestBindPlatform))
			{
				cmdDeliver.JsonSet["platform"] = (int)platform;
				cmdDeliver.JsonSet["token"] = token;
				cmdDeliver.JsonSet["option"] = (int)option;
				cmdDeliver.JsonSet["pid"] = LoginManager.GetPlayerId();
			}
		}

		internal void onLoginReply(JsonData obj)
		{
			LoginManager.IsNewAccount = obj.ContainsKey("new") ? (int)obj["new"] : 0;
			LoginManager.SetPlayer(obj["pid"].ToString(), obj["password"].ToString());
		}

		/// <summary>
		/// A login that got no answer. NetResend leaves it to this layer on the start screen, which
		/// shows it as its own connection check shows a broken connection and stays for another try.
		/// </summary>
		internal void onLoginFail()
		{
			if (MainBaseBehaviour.procMgr.curProcID == eProcID.Startup || MainBaseBehaviour.procMgr.curProcID == eProcID.None)
			{
				MainBaseBehaviour.procMgr.showWaiting(false);
				MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetString(10004));
			}
		}

		internal void onHashedAccountIdReply(JsonData obj)
		{
			this.requestLogin(this._snsPlatform, string.Empty, string.Empty, obj["account"].ToString());
		}

		/// <summary>
		/// What the bind reply tells its listeners: the result (0 bound), then the request's token,
		/// option and platform.
		/// </summary>
		internal ArrayList onBindPlatformReply(JsonData obj)
		{
			return new ArrayList { (int)obj["result"], this._bindToken, (int)this._bindOption, (int)this._bindPlatform };
		}
	}
}
