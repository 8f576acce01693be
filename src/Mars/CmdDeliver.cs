using System;
using EldaTor;
using LitJson;

namespace Mars
{
	/// <summary>
	/// A command filled inside a using block and sent when the block ends. It goes ahead of the
	/// commands waiting in NetManager's queue and is not sent again after a failure (a login).
	/// </summary>
	public class CmdDeliver : IDisposable
	{
		public readonly JsonData JsonSet = new JsonData();

		private readonly eNetCmd _cmd;

		public CmdDeliver(eNetCmd cmd)
		{
			this._cmd = cmd;
		}

		public void Dispose()
		{
			MainBaseBehaviour.netMgr.send(this._cmd, this.JsonSet, false, true);
		}
	}

	/// <summary>
	/// A command filled inside a using block and queued when the block ends. bResend keeps it for
	/// NetManager.sendLastCommandQueue after a failure; bFirst puts it ahead of the queue.
	/// </summary>
	public class BatchCmdDeliver : IDisposable
	{
		public readonly JsonData JsonSet = new JsonData();

		private readonly eNetCmd _cmd;

		private readonly bool _bResend;

		private readonly bool _bFirst;

		public BatchCmdDeliver(eNetCmd cmd, bool bResend = false, bool bFirst = false)
		{
			this._cmd = cmd;
			this._bResend = bResend;
			this._bFirst = bFirst;
		}

		public void Dispose()
		{
			MainBaseBehaviour.netMgr.send(this._cmd, this.JsonSet, this._bResend, this._bFirst);
		}
	}
}
