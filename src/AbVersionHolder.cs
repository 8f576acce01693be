using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// The asset-bundle versions of the current patch. init posts the client's version to the
/// version-check address, which answers {"ver": apk version, "verHolder": patch version,
/// "bundles": {bundle path: version, ...}}; bundle paths are relative to the patch host.
/// </summary>
public class AbVersionHolder
{
	private static AbVersionHolder _instance = null;
	public static AbVersionHolder Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new AbVersionHolder();
			}
			return _instance;
		}
	}

	public static string Apk_Version { get { return UjBuildInfo.Version; } }

	/// <summary>
	/// The patch version; 0 until init has read one.
	/// </summary>
	public static int VerHolder_Version = 0;

	/// <summary>
	/// The bundle version that the client itself carries: none.
	/// </summary>
	public const int ClientBoundleVersion = 0;

	private Dictionary<string, int> _abVersions = new Dictionary<string, int>();
	private bool _isDone = false;

	/// <summary>
	/// Why init failed; null while it has not failed.
	/// </summary>
	public string ErrorMsg = null;

	public void Reset()
	{
		_abVersions.Clear();
		_isDone = false;
		ErrorMsg = null;
		VerHolder_Version = 0;
	}

	/// <summary>
	/// The version of a bundle given by its path or its full url; -1 when the patch does not hold it.
	/// </summary>
	public int GetAbVersion(string abPath)
	{
		string key = abPath;
		if (key.StartsWith(AssetbundlePath.PatchHost))
		{
			key = key.Substring(AssetbundlePath.PatchHost.Length);
		}

		int ver = -1;
		return _abVersions.TryGetValue(key, out ver) ? ver : -1;
	}

	/// <summary>
	/// ignoreCheck(client, server) decides whether a client whose version differs from the
	/// server's may go on; when it may not, ErrorMsg is set and onComplete is not called.
	/// </summary>
	public IEnumerator init(Action onComplete, Func<string, string, bool> ignoreCheck, WWWForm form)
	{
		Reset();

		WWW www = new WWW(UjApplicationSetting.VerCheckPath, form);
		while (!www.isDone)
		{
			yield return 0;
		}

		if (www.error != null)
		{
			ErrorMsg = www.error;
		}
		else
		{
			try
			{
				JsonData jd = JsonMapper.ToObject(www.text);
				string serverVer = jd.ContainsKey("ver") ? jd["ver"].ToString() : Apk_Version;
				if (serverVer != Apk_Version && (ignoreCheck == null || !ignoreCheck(Apk_Version, serverVer)))
				{
					ErrorMsg = "client version " + Apk_Version + " differs from the server's " + serverVer;
				}
				else
				{
					VerHolder_Version = jd.ContainsKey("verHolder") ? (int)jd["verHolder"] : 0;
					if (jd.ContainsKey("bundles"))
					{
						foreach (string key in jd["bundles"].Keys)
						{
							_abVersions[key] = (int)jd["bundles"][key];
						}
					}
				}
			}
			catch (Exception e)
			{
				ErrorMsg = e.Message;
			}
		}
		www.Dispose();
		_isDone = true;

		if (ErrorMsg != null)
		{
			Debug.LogError("AbVersionHolder: " + ErrorMsg);
		}
		else if (onComplete != null)
		{
			onComplete();
		}
	}

	/// <summary>
	/// Waits for init, reporting progress, then calls onError (when init failed) and onDone.
	/// </summary>
	public IEnumerator DownloadProcess(Action<float> onProgress, Action onDone, Action<string> onError)
	{
		while (!_isDone)
		{
			if (onProgress != null)
			{
				onProgress(0.0f);
			}
			yield return 0;
		}

		if (onProgress != null)
		{
			onProgress(1.0f);
		}
		if (ErrorMsg != null && onError != null)
		{
			onError(ErrorMsg);
		}
		if (onDone != null)
		{
			onDone();
		}
	}
}
