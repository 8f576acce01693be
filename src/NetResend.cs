/*
 * Recovers from network and server failures through a singleton state machine. The machine moves
 * from IDLE to CLOCK when the net manager waits for a new pass key, and from CLOCK to RESEND when
 * the wait passes MaxTimeWaitingPassKey. Tick_Resend drives these moves every 0.2 seconds once
 * init starts it. onNetworkError and onServerError turn failures into message boxes whose buttons
 * lead to resend, relogin or quit. Recovery to IDLE needs a pass key different from _wrongKey,
 * which is the key recorded at failure; after that, waitingresenddone replays the queued commands.
 */
using Mars;
using System;
using System.Collections;
using EldaTor;

public class NetResend : NetObserverLinker, IDisposable
{
	/// <summary>
	/// This is the tick interval in seconds. tick_start and Tick_Resend also use the value 0.2
	/// directly, so a change must be made in all three places.
	/// </summary>
	private const float CHECK_TIME = 0.2f;

	private static NetResend _netResend;

	private NetResend.NetStatus _currNetStatus;

	/// <summary>
	/// Seconds spent in CLOCK, counted up by 0.2 each tick. It is zeroed each time the state enters
	/// CLOCK.
	/// </summary>
	private float _durNetTime;

	/// <summary>
	/// Holds the pass key in force when a failure was recorded, with 0 meaning none. While it is
	/// non-zero, onNetworkError shows no further boxes.
	/// </summary>
	private int _wrongKey;

	/// <summary>
	/// When not empty, newPackageCB opens this address before quitting.
	/// </summary>
	public string upgradePath = string.Empty;

	private bool _isEnable = true;

	/// <summary>
	/// Built lazily on first access. The constructor changes the net manager and registers an
	/// observer, so the first access must come after MainBaseBehaviour.netMgr exists.
	/// </summary>
	public static NetResend instance
	{
		get
		{
			if (NetResend._netResend == null)
			{
				NetResend._netResend = new NetResend();
			}
			return NetResend._netResend;
		}
	}

	public bool isEnable
	{
		get
		{
			return this._isEnable;
		}
	}

	private NetResend()
	{
		this._currNetStatus = NetResend.NetStatus.IDLE;
		this._durNetTime = 0f;
		this._isEnable = true;
		// With 30 seconds and a 0.2-second tick, CLOCK gives up after about 150 ticks.
		MainBaseBehaviour.netMgr.MaxTimeWaitingPassKey = 30f;
		this.attachNetReplyObserver(NetReplyCollect.GetReplySubject(eNetCmd_Shared.SimulateToken_reply).observer);
	}

	public void init()
	{
		if (guiControlbyServer.useReconnect)
		{
			this.tick_start();
		}
	}

	/// <summary>
	/// An update on the observed subject sends a Login command with the session string from
	/// args[0]. Procs ordered at or before Startup are ignored.
	/// </summary>
	protected override void onNetReplySubjectNotify(Subject suject, eSubjectKind notifyKind, ArrayList args)
	{
		if (notifyKind == eSubjectKind.update)
		{
			if (MainBaseBehaviour.procMgr.curProcID <= eProcID.Startup)
			{
				return;
			}
			using (CmdDeliver cmdDeliver = new CmdDeliver(eNetCmd_Shared.Login))
			{
				// The session is set inside the using block, so it is in place before the command
				// is disposed.
				cmdDeliver.JsonSet["session"] = (args[0] as string);
			}
		}
	}

	public void Dispose()
	{
		base.ObserverLinker_Destroy();
	}

	/// <summary>
	/// The name check keeps a second init from registering the tick twice.
	/// </summary>
	private void tick_start()
	{
		if (!Main.Instance.IkContain("Tick_Resend"))
		{
			Main.Instance.IkRegInvoke(new Mars.NetLibBehaviour.RegInvokeData("Tick_Resend", 0.2f, new Mars.NetLibBehaviour.IK_Func(this.Tick_Resend)));
		}
	}

	private void tick_end()
	{
		if (Main.Instance.IkContain("Tick_Resend"))
		{
			Main.Instance.IkUnRegInvoke("Tick_Resend");
		}
	}

	/// <summary>
	/// Returns to IDLE and disposes the net manager, but leaves _wrongKey unchanged.
	/// </summary>
	public void reset()
	{
		this._currNetStatus = NetResend.NetStatus.IDLE;
		this._durNetTime = 0f;
		this._isEnable = true;
		MainBaseBehaviour.netMgr.Dispose();
	}

	/// <summary>
	/// Type 0 offers a relogin, 1 asks for a new package, 2 asks for new asset bundles, and any
	/// other type does nothing.
	/// </summary>
	public void onCheckVersion(int type, string version)
	{
		if (type == 0)
		{
			MainBaseBehaviour.procMgr.showMsgBox(string.Empty, "check version fail:" + version, new ProcMsgBox.CB_messageBoxBtn(this.doRelogin));
		}
		else if (type == 1)
		{
			this.onChangePackage(version);
		}
		else if (type == 2)
		{
			this.onChangeAssetBundle(version);
		}
	}

	public void onChangePackage(string newVersion)
	{
		MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetSysString(10006), TableManager.GetSysString(10007), new ProcMsgBox.CB_messageBoxBtn(this.newPackageCB));
	}

	/// <summary>
	/// The application quits whether or not an upgrade address was set.
	/// </summary>
	private void newPackageCB(ArrayList args)
	{
		if (this.upgradePath != string.Empty)
		{
			UnityEngine.Application.OpenURL(this.upgradePath);
		}
		UnityEngine.Debug.Log("關閉應用程式");
		UnityEngine.Application.Quit();
	}

	public void onChangeAssetBundle(string newVersion)
	{
		MainBaseBehaviour.procMgr.showMsgBox(string.Empty, TableManager.GetSysString(10008), TableManager.GetSysString(1001), new ProcMsgBox.CB_messageBoxBtn(this.newVersionCB));
	}

	private void newVersionCB(ArrayList args)
	{
		Main.Instance.ChangeVersion();
	}

	/// <summary>
	/// The net manager is disposed through reset before any box is shown. Codes map as follows: 19
	/// and 28 give relogin with code errorCode+1000 (19 shows 1019); 22 gives a different text with
	/// relogin; 17 gives relogin with no code; 29, 11 and 20 give quit with no code; every other
	/// code gives relogin with its code.
	/// </summary>
	public void onServerError(int errorCode, string msg)
	{
		MainBaseBehaviour.procMgr.showWaiting(false);
		this.reset();
		if (msg != string.Empty)
		{
			msg = "onServerError::" + msg;
		}
		else
		{
			msg = "onServerError";
		}
		switch (errorCode)
		{
		case 19:
		case 28:
			this.showErrMsgBox(10010, errorCode + 1000, msg, new ProcMsgBox.CB_messageBoxBtn(this.doRelogin), null);
			break;
		case 29:
			this.showErrMsgBox(10020, -1, string.Empty, new ProcMsgBox.CB_messageBoxBtn(this.doQuit), null);
			break;
		case 22:
			this.showErrMsgBox(10011, errorCode + 1000, msg, new ProcMsgBox.CB_messageBoxBtn(this.doRelogin), null);
			break;
		default:
			if (errorCode != 11 && errorCode != 20)
			{
				if (errorCode != 17)
				{
					this.showErrMsgBox(10004, errorCode + 1000, msg, new ProcMsgBox.CB_messageBoxBtn(this.doRelogin), null);
				}
				else
				{
					this.showErrMsgBox(10023, -1, string.Empty, new ProcMsgBox.CB_messageBoxBtn(this.doRelogin), null);
				}
			}
			else
			{
				this.showErrMsgBox(10012, -1, string.Empty, new ProcMsgBox.CB_messageBoxBtn(this.doQuit), null);
			}
			break;
		}
	}

	public void onNetworkError(NetErrorType errorType, string msg)
	{
		UnityEngine.Debug.LogError(string.Format("NetResend::onNetworkError: {0},{1}", errorType, msg));
		string rawMsg = msg;
		if (msg != string.Empty)
		{
			msg = "onNetworkError::" + msg;
		}
		else
		{
			msg = "onNetworkError";
		}
		// The failure is ignored when the proc manager is missing, when handling is disabled, when
		// still in Startup or None, or when one is already pending because _wrongKey is non-zero.
		if (MainBaseBehaviour.procMgr == null)
		{
			UnityEngine.Debug.LogWarning("Main.procMgr is null!!!");
		}
		else if (!this._isEnable)
		{
		}
		else if (MainBaseBehaviour.procMgr.curProcID == eProcID.Startup || MainBaseBehaviour.procMgr.curProcID == eProcID.None)
		{
		}
		else if (this._wrongKey == 0)
		{
			// If PassKey is 0 here, _wrongKey stays 0, so a later error can open another box.
			this._wrongKey = MainBaseBehaviour.netMgr.PassKey;
			MainBaseBehaviour.procMgr.showWaiting(false);
			switch (errorType)
			{
			case NetErrorType.CONNECT_FAIL_404:
				this.showErrMsgBox(10013, (int)errorType, msg, new ProcMsgBox.CB_messageBoxBtn(this.doRelogin), null);
				break;
			// The true in the argument list makes reconnect take its re-login or forced-timeout
			// branch.
			case NetErrorType.TIME_OUT:
				this.showErrMsgBox(10014, (int)errorType, msg, new ProcMsgBox.CB_messageBoxBtn(this.doReSend), new ArrayList
				{
					true
				});
				break;
			default:
				switch (errorType)
				{
				case NetErrorType.CONNECT_FAIL_500:
					this.showErrMsgBox(10016, (int)errorType, msg, new ProcMsgBox.CB_messageBoxBtn(this.doRelogin), null);
					return;
				}
				// The split is done on the message without its prefix, and the number of ':' parts
				// picks the rule. One part containing "couldn't connect to host" leads to quit.
				// Three parts with UnknownHostException and "No address associated with hostname"
				// lead to the resend box. Three parts with ConnectException and ECONNRESET lead to
				// relogin.
				string[] array = rawMsg.Split(new char[]
				{
					':'
				});
				bool flag = true;
				if (array.Length == 1)
				{
					if (array[0].Contains("couldn't connect to host"))
					{
						this.showErrMsgBox(10015, (int)errorType, msg, new ProcMsgBox.CB_messageBoxBtn(this.doQuit), null);
					}
					else
					{
						flag = false;
					}
				}
				else if (array.Length == 3)
				{
					if (array[0].Contains("UnknownHostException") && array[2].Contains("No address associated with hostname"))
					{
						this.showErrMsgBox(10014, (int)errorType, msg, new ProcMsgBox.CB_messageBoxBtn(this.doReSend), new ArrayList
						{
							true
						});
					}
					else if (array[0].Contains("ConnectException"))
					{
						if (array[2].Contains("ECONNRESET"))
						{
							this.showErrMsgBox(10016, (int)errorType, msg, new ProcMsgBox.CB_messageBoxBtn(this.doRelogin), null);
						}
						else
						{
							flag = false;
						}
					}
					else
					{
						flag = false;
					}
				}
				else if (array.Length == 4)
				{
					// Four parts with ConnectException and an unreachable or timed-out code start
					// a resend at once, with no box.
					if (array[0].Contains("ConnectException"))
					{
						if (array[3].Contains("ENETUNREACH") || array[3].Contains("EHOSTUNREACH") || array[3].Contains("ETIMEDOUT"))
						{
							this.doReSend(new ArrayList
							{
								true
							});
						}
					}
					else
					{
						flag = false;
					}
				}
				else
				{
					flag = false;
				}
				// flag is false when no rule matched, and the general relogin box is then shown.
				if (!flag)
				{
					this.showErrMsgBox(10016, (int)errorType, msg, new ProcMsgBox.CB_messageBoxBtn(this.doRelogin), null);
				}
				break;
			}
		}
	}

	/// <summary>
	/// An errorCode of -1 shows only the text. Otherwise the code is appended, and in develop mode
	/// the raw message is added too. Message recording is turned off while this box is shown.
	/// </summary>
	private void showErrMsgBox(int sysStrID, int errorCode, string othersStr, ProcMsgBox.CB_messageBoxBtn func, ArrayList arg = null)
	{
		MainBaseBehaviour.procMgr.DisableRecordMsg();
		string text = TableManager.GetSysString(sysStrID);
		if (errorCode != -1)
		{
			text = text + "\n (Code : " + errorCode.ToString() + ")";
			if (gDefines.GameMode == gDefines.eGameMode.Develop)
			{
				text = text + " msg : " + othersStr;
			}
		}
		MainBaseBehaviour.procMgr.showMsgBox(string.Empty, text, func, arg);
		MainBaseBehaviour.procMgr.EnableRecordMsg();
	}

	private void doQuit(ArrayList args)
	{
		UnityEngine.Application.Quit();
	}

	private void doRelogin(ArrayList args)
	{
		Main.Instance.RefreshUnity(false);
	}

	/// <summary>
	/// With reconnect enabled, the reconnect coroutine runs. Without it, the last request is
	/// dropped and Unity is refreshed.
	/// </summary>
	private void doReSend(ArrayList args)
	{
		if (guiControlbyServer.useReconnect)
		{
			Main.Instance.StartCoroutine(this.reconnect(args));
		}
		else
		{
			MainBaseBehaviour.netMgr.ClearLastInvokedWWW();
			Main.Instance.RefreshUnity(false);
		}
	}

	/// <summary>
	/// Starts after the network check completes. Entering CLOCK zeroes the timer, and the coroutine
	/// stops if no failure is pending and no pass key is awaited.
	/// </summary>
	private IEnumerator reconnect(ArrayList args)
	{
		MainBaseBehaviour.procMgr.showWaiting(true);
		yield return Main.Instance.StartCoroutine(ToolsHelp.checknet());
		this.switchStatus(NetResend.NetStatus.CLOCK);
		if (this._wrongKey == 0 && !MainBaseBehaviour.netMgr.IsWaitingNewPassKey)
		{
			yield break;
		}
		if (args != null && args.Count > 0)
		{
			// On a broken connection the timer is pushed past the limit, so the next tick moves to
			// RESEND. Otherwise a one-click login is tried to get a new pass key.
			if (MainBaseBehaviour.netMgr.connectBreak)
			{
				this._durNetTime = MainBaseBehaviour.netMgr.MaxTimeWaitingPassKey + 1f;
			}
			else
			{
				LoginManager.LoginByOneClick();
			}
		}
		Main.Instance.StartCoroutine(this.waitingresenddone());
		yield break;
	}

	/// <summary>
	/// Polls once per frame until the state is IDLE. It gives up if the state becomes RESEND,
	/// because a new prompt then takes over.
	/// </summary>
	private IEnumerator waitingresenddone()
	{
		while (this._currNetStatus != NetResend.NetStatus.IDLE)
		{
			if (this._currNetStatus == NetResend.NetStatus.RESEND)
			{
				yield break;
			}
			yield return 1;
		}
		MainBaseBehaviour.netMgr.ClearLastInvokedWWW();
		MainBaseBehaviour.netMgr.ResetAutoResetCounter();
		if (guiControlbyServer.useReconnect)
		{
			Main.Instance.StartCoroutine(MainBaseBehaviour.netMgr.sendLastCommandQueue());
		}
		else
		{
			MainBaseBehaviour.netMgr.sendLastCommandQueue();
		}
		yield break;
	}

	private void Tick_Resend(object arg)
	{
		// switchStatus(CLOCK) zeroes the timer, so the timer is set after it. In the same tick the
		// CLOCK case then sees 31 > 30 and moves to RESEND.
		if (MainBaseBehaviour.netMgr.connectBreak)
		{
			this.switchStatus(NetResend.NetStatus.CLOCK);
			this._durNetTime = MainBaseBehaviour.netMgr.MaxTimeWaitingPassKey + 1f;
		}
		switch (this._currNetStatus)
		{
		case NetResend.NetStatus.IDLE:
			if (MainBaseBehaviour.netMgr.IsWaitingNewPassKey)
			{
				this.switchStatus(NetResend.NetStatus.CLOCK);
			}
			break;
		case NetResend.NetStatus.CLOCK:
			if (this._durNetTime > MainBaseBehaviour.netMgr.MaxTimeWaitingPassKey)
			{
				this.switchStatus(NetResend.NetStatus.RESEND);
				MainBaseBehaviour.procMgr.DisableRecordMsg();
				MainBaseBehaviour.procMgr.showMsgBox2(string.Empty, TableManager.GetSysString(10014), new ProcMsgBox.CB_messageBoxBtn(this.doReSend), new ProcMsgBox.CB_messageBoxBtn(this.doRelogin), new ArrayList
				{
					true
				});
				MainBaseBehaviour.procMgr.EnableRecordMsg();
			}
			else
			{
				this._durNetTime += 0.2f;
				// Recovery happens once no new key is awaited and the current key differs from the
				// one recorded at failure.
				if (!MainBaseBehaviour.netMgr.IsWaitingNewPassKey && MainBaseBehaviour.netMgr.PassKey != this._wrongKey)
				{
					this.switchStatus(NetResend.NetStatus.IDLE);
				}
			}
			break;
		case NetResend.NetStatus.RESEND:
			if (!MainBaseBehaviour.netMgr.IsWaitingNewPassKey && MainBaseBehaviour.netMgr.PassKey != this._wrongKey)
			{
				this.switchStatus(NetResend.NetStatus.IDLE);
			}
			break;
		}
	}

	private void switchStatus(NetResend.NetStatus newStatus)
	{
		// Returning early on the same status makes each state's entry action run only once per
		// change.
		if (newStatus == this._currNetStatus)
		{
			return;
		}
		this._currNetStatus = newStatus;
		switch (this._currNetStatus)
		{
		case NetResend.NetStatus.IDLE:
			this._wrongKey = 0;
			MainBaseBehaviour.procMgr.showWaiting(false);
			// A timer past the limit means the timeout box was shown, so that box is hidden on
			// recovery.
			if (this._durNetTime > MainBaseBehaviour.netMgr.MaxTimeWaitingPassKey)
			{
				MainBaseBehaviour.procMgr.hideMsgBox();
			}
			break;
		case NetResend.NetStatus.RESEND:
			MainBaseBehaviour.procMgr.showWaiting(false);
			// A key already recorded by onNetworkError is kept rather than overwritten.
			if (this._wrongKey == 0)
			{
				this._wrongKey = MainBaseBehaviour.netMgr.PassKey;
			}
			break;
		case NetResend.NetStatus.CLOCK:
			this._durNetTime = 0f;
			break;
		}
	}

	private enum NetStatus
	{
		NONE = -1,
		IDLE,
		CLOCK,
		RESEND
	}
}
