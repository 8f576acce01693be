/*
 * Switches Unity levels by name or from a URL to an asset bundle, and tracks the load in flight.
 * SwitchScene derives the level name, sets _busy and _buzyAtLevel, and starts CoLoadingScene on
 * Main.Instance. The coroutine fetches the bundle for URLs, loads the level alone or additively,
 * and unloads the bundle. Only if no later request has changed _buzyAtLevel does it clear busy and
 * record the level as current.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DALMEBEX.BASE;

public class SceneMgr
{
	private bool _busy = false;
	private string _buzyAtLevel = null;
	// current level后缀名
	private string _levelName = string.Empty;
	private SceneObjsMgr _sceneObjsMgr = SceneObjsMgr.instance;

	public string LevelName
	{
		get { return _levelName; }
	}

	public bool busy
	{
		get { return _busy; }
	}

	public string buzyAtLevel
	{
		get { return _buzyAtLevel; }
	}

	public void SwitchScene(string sceneUrl, bool additive = false)
	{
		string levelname = string.Empty;
		bool isuRL = false;
		if (sceneUrl.StartsWith("http://") ||
			sceneUrl.StartsWith("https://") ||
			sceneUrl.StartsWith("file://"))
		{
			isuRL = true;
			// For a URL the level is the last path segment, so a URL ending in "/Forest" loads
			// level "Forest".
			string[] tempStrSplit = sceneUrl.Split(new char[] { '/' });
			levelname = tempStrSplit[tempStrSplit.Length - 1];
		}
		else
		{
			// 本地地址
			levelname = sceneUrl;
		}
		// Only the last finished level is compared, so repeating a request that is still loading
		// starts another load.
		if (levelname == _levelName)
		{
			return;
		}
		_busy = true;
		_buzyAtLevel = levelname;
		_sceneObjsMgr.sLevel = levelname;

		Debug.Log(string.Format("SceneMgr::switchScene: {0}, {1}", sceneUrl, levelname));
		Main.Instance.StartCoroutine(CoLoadingScene(isuRL,sceneUrl, levelname, additive, true));
	}

	private IEnumerator CoLoadingScene(bool isUrl, string sceneUrl, string sLevelName, bool additive, bool autoHide)
	{
		DALMEBEXAbFetcher abFetcher = null;

        if (isUrl)
        {
            abFetcher = new DALMEBEXAbFetcher(sceneUrl, false);
            while (!abFetcher.IsDone()) 
                yield return null;

            if (abFetcher.error.Length != 0) 
            {
                Debug.LogWarning(string.Format("{0},desc:{1}", sceneUrl, abFetcher.error));
                // A failed fetch clears busy but leaves _buzyAtLevel and the current level as they
                // were.
                _busy = false;
				yield break;
            }
        }

        AsyncOperation async = null;
		if (!additive)
		{
            async = Application.LoadLevelAsync(sLevelName);
		}
        else
        {
            async = Application.LoadLevelAdditiveAsync(sLevelName);
        }

        while (!async.isDone)
            yield return null;

		if (abFetcher != null)
		{
			abFetcher.unload(false);
		}

		// A load overtaken by a later request for another stage leaves busy and the name to that load.
		if (sLevelName != _buzyAtLevel)
		{
			yield break;
		}

        _busy = false;
        _buzyAtLevel = string.Empty;
		_levelName = sLevelName;
	}
}
