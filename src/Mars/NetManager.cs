using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;

namespace Mars
{
	/// <summary>
	/// Sends the game's commands to the game server, one command per HTTP POST (a WWW polled by a
	/// coroutine), and hands each reply message of the answer to its reply object. The
	/// request is {"cmd":N,"key":passKey,"data":{...}}; the answer is
	/// {"key":newPassKey,"replies":[{"cmd":M,"data":{...}}, ...]} or {"err":code,"msg":"..."}.
	/// A command sent while another is out waits in the queue.
	/// </summary>
	public class NetManager
	{
		/// <summary>
		/// Runs the layer's coroutines apart from Main, whose coroutines the procs stop.
		/// </summary>
		private class Host : MonoBehaviour
		{
		}

		private static Host _host;

		private class Cmd
		{
			public eNetCmd cmd;
			public JsonData data;
			public bool bResend;
		}

		/// <summary>
		/// A failed request is sent again this many times, a second apart, before NetResend hears
		/// of the failure.
		/// </summary>
		private const int MAX_AUTO_RESET = 2;

		private const float AUTO_RESET_DELAY = 1f;

		private string _url = string.Empty;

		private int _passKey;

		private readonly List<Cmd> _queue = new List<Cmd>();

		private readonly List<Cmd> _lastCommandQueue = new List<Cmd>();

		private Cmd _sending;

		private WWW _lastInvokedWWW;

		private int _autoResetCounter;

		public float MaxTimeWaitingPassKey = 30f;

		/// <summary>
		/// Logs how long each answer took.
		/// </summary>
		public bool ProfService;

		public int PassKey
		{
			get { return this._passKey; }
		}

		public bool IsWaitingNewPassKey
		{
			get { return this._sending != null; }
		}

		public bool connectBreak
		{
			get { return Application.internetReachability == NetworkReachability.NotReachable; }
		}

		public void SetGameServerURL(string url)
		{
			this._url = url;
			this.sendNext();
		}

		public void sendData(eNetCmd cmd, JsonData data, bool bFirst = false)
		{
			this.send(cmd, data, true, bFirst);
		}

		internal void send(eNetCmd cmd, JsonData data, bool bResend, bool bFirst)
		{
			if (data == null)
			{
				data = new JsonData();
			}
			if (data.GetJsonType() == JsonType.None)
			{
				data.SetJsonType(JsonType.Object);
			}
			Cmd c = new Cmd { cmd = cmd, data = data, bResend = bResend };
			if (bFirst)
			{
				this._queue.Insert(0, c);
			}
			else
			{
				this._queue.Add(c);
			}
			this.sendNext();
		}

		/// <summary>
		/// Sends again, ahead of the queue, the commands whose requests failed.
		/// </summary>
		public IEnumerator sendLastCommandQueue()
		{
			this._queue.InsertRange(0, this._lastCommandQueue);
			this._lastCommandQueue.Clear();
			this.sendNext();
			yield break;
		}

		/// <summary>
		/// Drops the request that is out; its answer is not read and its command waits for
		/// sendLastCommandQueue.
		/// </summary>
		public void ClearLastInvokedWWW()
		{
			if (this._lastInvokedWWW != null)
			{
				this._lastInvokedWWW.Dispose();
				this._lastInvokedWWW = null;
			}
			if (this._sending != null)
			{
				this.keep(this._sending);
				this._sending = null;
			}
		}

		public void ResetAutoResetCounter()
		{
			this._autoResetCounter = 0;
		}

		public void Dispose()
		{
			this.ClearLastInvokedWWW();
			this._queue.Clear();
			this._lastCommandQueue.Clear();
			this._passKey = 0;
			this._autoResetCounter = 0;
		}

		private static Host host
		{
			get
			{
				if (NetManager._host == null)
				{
					GameObject go = new GameObject("NetManager");
					UnityEngine.Object.DontDestroyOnLoad(go);
					NetManager._host = go.AddComponent<Host>();
				}
				return NetManager._host;
			}
		}

		private void keep(Cmd c)
		{
			if (c.bResend)
			{
				this._lastCommandQueue.Add(c);
			}
		}

		private void sendNext()
		{
			if (this._sending != null || this._queue.Count == 0 || string.IsNullOrEmpty(this._url))
			{
				return;
			}
			this._sending = this._queue[0];
			this._queue.RemoveAt(0);
			NetManager.host.StartCoroutine(this.invoke(this._sending));
		}

		private IEnumerator invoke(Cmd c)
		{
			JsonData request = new JsonData();
			request["cmd"] = (int)c.cmd;
			request["key"] = this._passKey;
			request["data"] = c.data;
			float startTime = Time.realtimeSinceStartup;
			WWW www = new WWW(this._url, Encoding.UTF8.GetBytes(request.ToJson()));
			this._lastInvokedWWW = www;
			while (www == this._lastInvokedWWW && !www.isDone)
			{
				yield return null;
			}
			if (www != this._lastInvokedWWW)
			{
				yield break;
			}
			this._lastInvokedWWW = null;
			string error = www.error;
			string text = string.IsNullOrEmpty(error) ? www.text : null;
			www.Dispose();
			if (!string.IsNullOrEmpty(error))
			{
				this.onFail(c, error);
				yield break;
			}
			if (this.ProfService)
			{
				Debug.Log(string.Format("NetManager: {0} answered in {1:0.000}s", c.cmd, Time.realtimeSinceStartup - startTime));
			}
			this._sending = null;
			this._autoResetCounter = 0;
			try
			{
				this.onAnswer(text);
			}
			catch (Exception ex)
			{
				Debug.LogError("NetManager: unreadable answer to " + c.cmd + ": " + ex);
			}
			this.sendNext();
		}

		private void onFail(Cmd c, string error)
		{
			if (this._autoResetCounter < MAX_AUTO_RESET)
			{
				this._autoResetCounter++;
				NetManager.host.StartCoroutine(this.autoReset(c));
				return;
			}
			this._sending = null;
			this.keep(c);
			if (c.cmd == eNetCmd_Shared.Login)
			{
				LoginManager.network_agent.onLoginFail();
			}
			NetResend.instance.onNetworkError(NetManager.errorType(error), error);
		}

		private IEnumerator autoReset(Cmd c)
		{
			yield return new WaitForSeconds(AUTO_RESET_DELAY);
			if (this._sending == c)
			{
				NetManager.host.StartCoroutine(this.invoke(c));
			}
		}

		/// <summary>
		/// An error that starts with an HTTP status ("404 Not Found") came from the server; any
		/// other means no answer came.
		/// </summary>
		private static NetErrorType errorType(string error)
		{
			if (error.StartsWith("404"))
			{
				return NetErrorType.CONNECT_FAIL_404;
			}
			if (error.StartsWith("500"))
			{
				return NetErrorType.CONNECT_FAIL_500;
			}
			if (char.IsDigit(error[0]))
			{
				return NetErrorType.CONNECT_FAIL;
			}
			return NetErrorType.TIME_OUT;
		}

		private void onAnswer(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return;
			}
			JsonData answer = JsonMapper.ToObject(text);
			if (answer.ContainsKey("err"))
			{
				NetResend.instance.onServerError((int)answer["err"], answer.ContainsKey("msg") ? (string)answer["msg"] : string.Empty);
				return;
			}
			if (answer.ContainsKey("key"))
			{
				this._passKey = (int)answer["key"];
			}
			if (!answer.ContainsKey("replies"))
			{
				return;
			}
			JsonData replies = answer["replies"];
			for (int i = 0; i < replies.Count; i++)
			{
				JsonData message = replies[i];
				this.onReply((eNetCmd)(int)message["cmd"], message.ContainsKey("data") ? message["data"] : null);
			}
		}

		private void onReply(eNetCmd cmd, JsonData data)
		{
			NetReplyBase reply = SharedReply.make(cmd) ?? ReplySubjectMaker.make(cmd);
			if (reply == null)
			{
				Debug.LogWarning("NetManager: no reply object for command " + (int)cmd);
				return;
			}
			reply.subject = NetReplyCollect.GetReplySubject(cmd);
			try
			{
				reply.OnNetReply(data);
			}
			catch (Exception ex)
			{
				Debug.LogError("NetManager: reply " + cmd + " failed: " + ex);
			}
		}
	}
}
