/*
 * Loads a TrueType font from an asset bundle and makes it the current font, caching it by path so
 * a repeat request is answered at once. An uncached request keeps its callback in static state and
 * polls the download in a coroutine on Main. The callback runs on success or failure.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Mars;
using System.IO;
using UjAb;

public class FontMgr
{
	public delegate void loadHandler();
	public const string UNITY_PREFAB_EXTANTION_NAME		= ".prefab";
	

	/// <summary>
	/// Only the latest uncached request's handler is kept, and it runs when the coroutine ends.
	/// </summary>
	private static loadHandler cbFunc;

	private static Dictionary<string, Font> _fontPool = new Dictionary<string, Font>();

	private static Font _trueTypeFont = null;
	public static Font TrueTypeFont
	{
		get
		{
			if(_trueTypeFont == null)
			{
			}
			return _trueTypeFont;
		}

		set
		{
			_trueTypeFont = value;
		}
	}
	
	public static void LoadFont(string fontPath,loadHandler handler)
	{
		/* 以前就讀過該字型後使用 fontPool 存字型給予讀取。 */
		if(_fontPool.ContainsKey(fontPath))
		{
			// A cached font runs the handler before LoadFont returns.
			TrueTypeFont = _fontPool[fontPath];
			handler();
			return;
		}

		cbFunc = handler;
		Main.Instance.StartCoroutine(loadFontProc(fontPath));
	}

	private static IEnumerator loadFontProc(string fontPath)
	{
		abFetcher FetcherVerHolder = new abFetcher(fontPath, -1, false);
		while(true)
		{
			if (FetcherVerHolder.IsReady && FetcherVerHolder.usable)
			{
				AssetBundle ab	= FetcherVerHolder.assetBundle;
				Font tmpTTF	= null;
				// A null bundle logs, waits a frame, then ends through the null-font branch below.
				if(ab == null)
				{
					Debug.LogError(string.Format("Fail to Load {0}", "abVersionHolder") + "ab is null!");
					yield return 1;
				}
				else
				{
					// Only the first asset in the bundle is taken as the font.
					tmpTTF	= ab.LoadAll()[0] as Font;
				}
				if(tmpTTF == null)
				{
					Debug.LogError(string.Format("Fail to Load {0}", "abVersionHolder") + " Font [" + LanguageMgr.instance.getLanguageFont(null) + "] is null!");
					cbFunc();
					FetcherVerHolder.unload();
					break;
				}
				else
				{
					_fontPool.Add(fontPath, tmpTTF);
					TrueTypeFont = tmpTTF;

					cbFunc();
					FetcherVerHolder.unload();
					break;
				}

			}
			else if (string.IsNullOrEmpty(FetcherVerHolder.error)) {
				yield return 1;
			}
			else {
				Debug.LogError("load font fail , path=" + fontPath);
				cbFunc();
				break;
			}
		}
	}
	

	public static void ApplyNewTrueTypeFont(Font newFont)
	{
		if(newFont == null)
		{
			return;
		}
		UILabel.newTrueTypeFont				= newFont;
		UIPopupList.newTrueTypeFont			= newFont;
	}


	/// <summary>
	/// Clears fonts on all UILabel and UIPopupList components, inactive ones included, in each
	/// prefab of the folder; the first prefab that fails to load stops the scan.
	/// </summary>
	public static void RemoveFontRelation(string strDir)
	{
		DirectoryInfo dir			= new DirectoryInfo( strDir );
		FileInfo[] finfo			= dir.GetFiles("*.prefab");
		string path					= string.Empty;
		for( int i=0;  i<finfo.Length; ++i ) {
			path						= finfo[i].FullName;
			path						= UjUtils.GetTargetLocalPath( path );
			//修改prefab連結
			GameObject go				= Resources.LoadAssetAtPath( path, typeof(GameObject) ) as GameObject;
			if( go == null) {
				Debug.LogError("Gui Relation Remove err : " + path);
				break;
			}

			{
				foreach(UILabel lab in go.GetComponentsInChildren<UILabel> (true))
				{
					lab.trueTypeFont = null;
				}

				foreach(UIPopupList pop in go.GetComponentsInChildren<UIPopupList> (true))
				{
					pop.trueTypeFont = null;
				}
			}
		}
	}	
}
