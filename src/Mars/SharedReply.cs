using System.Collections;
using LitJson;

namespace Mars
{
	/// <summary>
	/// Replies of the shared commands. Each is told to its subject's listeners as
	/// NETWORK_REPLY_CATCH_REPLY with the message's data, then under its own kind: login second,
	/// platform binding third, a new session token update, goods list and billing action theirs.
	/// </summary>
	internal class SharedReply : NetReplyBase
	{
		private readonly eNetCmd _cmd;

		private SharedReply(eNetCmd cmd)
		{
			this._cmd = cmd;
		}

		public static NetReplyBase make(eNetCmd cmd)
		{
			switch (cmd)
			{
			case eNetCmd_Shared.Login_reply:
			case eNetCmd_Shared.SimulateToken_reply:
			case eNetCmd_Shared.RequestHashedAccountIdBySns_reply:
			case eNetCmd_Shared.RequestBindPlatform_reply:
			case eNetCmd_Shared.GetGoodsList_reply:
			case eNetCmd_Shared.BillingAction_reply:
			case eNetCmd_Shared.BillingActionV2_reply:
				return new SharedReply(cmd);
			default:
				return null;
			}
		}

		public override void OnNetReply(JsonData obj)
		{
			ArrayList args = new ArrayList { obj };
			if (this._cmd == eNetCmd_Shared.Login_reply)
			{
				LoginManager.network_agent.onLoginReply(obj);
			}
			else if (this._cmd == eNetCmd_Shared.RequestHashedAccountIdBySns_reply)
			{
				LoginManager.network_agent.onHashedAccountIdReply(obj);
			}
			this.SubjectNotify(eSubjectKind.NETWORK_REPLY_CATCH_REPLY, args);
			switch (this._cmd)
			{
			case eNetCmd_Shared.Login_reply:
				this.SubjectNotify(eSubjectKind.second, args);
				break;
			case eNetCmd_Shared.SimulateToken_reply:
				this.SubjectNotify(eSubjectKind.update, new ArrayList { (string)obj["session"] });
				break;
			case eNetCmd_Shared.RequestBindPlatform_reply:
				this.SubjectNotify(eSubjectKind.third, LoginManager.network_agent.onBindPlatformReply(obj));
				break;
			case eNetCmd_Shared.GetGoodsList_reply:
				this.SubjectNotify(eSubjectKind.NC_GET_GOODS_INFO_REPLY, args);
				break;
			case eNetCmd_Shared.BillingAction_reply:
			case eNetCmd_Shared.BillingActionV2_reply:
				this.SubjectNotify(eSubjectKind.NC_BILLINGACTION_REPLY, args);
				break;
			}
		}
	}
}
