using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace UjAb
{
	/// <summary>
	/// Fetches one asset bundle: from the cache by version when one is given or known to
	/// AbVersionHolder, else a plain download. A fetcher made with replaceOld unloads the bundle
	/// that an earlier fetcher of the same url still holds.
	/// </summary>
	public class abFetcher
	{
		/// <summary>
		/// Logs each fetch.
		/// </summary>
		public static bool DebugWWW = false;

		private static Dictionary<string, abFetcher> _loaded = new Dictionary<string, abFetcher>();

		private string _url;
		private WWW _www;
		private AssetBundle _assetBundle;

		public abFetcher(string url, int ver = -1, bool replaceOld = false)
		{
			_url = url;
			if (ver < 0)
			{
				ver = AbVersionHolder.Instance.GetAbVersion(url);
			}

			abFetcher old = null;
			if (replaceOld && _loaded.TryGetValue(url, out old))
			{
				old.unload();
			}

			_www = (ver >= 0) ? WWW.LoadFromCacheOrDownload(url, ver) : new WWW(url);
			if (DebugWWW)
			{
				Debug.Log(string.Format("abFetcher: {0} ver:{1}", url, ver));
			}
		}

		public string url { get { return _url; } }

		/// <summary>
		/// The bundle's file name, e.g. "UFXTexture" for ".../ufx/UFXTexture".
		/// </summary>
		public string abFile { get { return Path.GetFileName(_url); } }

		public bool IsDone()
		{
			return _www == null || _www.isDone;
		}

		public bool IsReady { get { return IsDone(); } }

		public float progress { get { return (_www == null) ? 1.0f : _www.progress; } }

		/// <summary>
		/// Empty while fetching and after a success.
		/// </summary>
		public string error
		{
			get
			{
				if (_www == null || !_www.isDone || _www.error == null)
				{
					return string.Empty;
				}
				return _www.error;
			}
		}

		public AssetBundle assetBundle
		{
			get
			{
				if (_assetBundle == null && _www != null && _www.isDone && _www.error == null)
				{
					_assetBundle = _www.assetBundle;
					_loaded[_url] = this;
				}
				return _assetBundle;
			}
		}

		public bool usable { get { return IsDone() && string.IsNullOrEmpty(error) && assetBundle != null; } }

		public byte[] GetBundleByte()
		{
			return (_www != null && _www.isDone) ? _www.bytes : null;
		}

		public void unload()
		{
			if (_assetBundle != null)
			{
				_assetBundle.Unload(false);
				_assetBundle = null;
			}
			if (_www != null)
			{
				_www.Dispose();
				_www = null;
			}

			abFetcher holder = null;
			if (_loaded.TryGetValue(_url, out holder) && holder == this)
			{
				_loaded.Remove(_url);
			}
		}
	}
}
