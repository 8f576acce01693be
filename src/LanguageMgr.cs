using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The languages the game offers and the one in use. The list is the text asset
/// strings/LanguageList.xml, one "root/data" line per language: "def,name shown,font". Each
/// language's tables and system text sit in a folder named after its def (getLanguagePath).
/// The player's choice is kept in PlayerPrefs.
/// </summary>
public class LanguageMgr
{
	private const string LIST_PATH = "strings/LanguageList.xml";
	private const string PREF_KEY = "LanguageDef";

	private static LanguageMgr _instance = null;
	public static LanguageMgr instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new LanguageMgr();
			}
			return _instance;
		}
	}

	private List<string> _langDefList = new List<string>();
	private Dictionary<string, string> _showStrings = new Dictionary<string, string>();
	private Dictionary<string, string> _fonts = new Dictionary<string, string>();
	private bool _listLoaded = false;
	private string _langDef = string.Empty;

	/// <summary>
	/// Reads the list over several frames, then takes the language saved in PlayerPrefs, or the
	/// first of the list when none (or an unknown one) is saved, and calls handler.
	/// </summary>
	public IEnumerator loadLanguageList(Action handler)
	{
		TextAsset asset = (TextAsset)Resources.Load(LIST_PATH, typeof(TextAsset));
		if (asset == null)
		{
			Debug.LogError("Load file fail!:" + LIST_PATH);
			yield break;
		}

		XMLDataMgr.Instance.Purge(asset);
		XMLData data = XMLDataMgr.Instance.GetXMLData(asset);
		while (data.IsReadyQuantum(100) == false)
		{
			yield return 0;
		}

		_langDefList.Clear();
		_showStrings.Clear();
		_fonts.Clear();
		foreach (string line in data.readStrings("root/data"))
		{
			string[] fields = line.Trim().Split(',');
			if (fields.Length < 2 || _langDefList.Contains(fields[0]))
			{
				Debug.LogWarning("LanguageMgr: bad line, " + line);
				continue;
			}
			_langDefList.Add(fields[0]);
			_showStrings.Add(fields[0], fields[1]);
			_fonts.Add(fields[0], fields.Length > 2 ? fields[2] : string.Empty);
		}
		_listLoaded = true;

		if (!setLanguageDef(PlayerPrefs.GetString(PREF_KEY, string.Empty)) && _langDefList.Count > 0)
		{
			_langDef = _langDefList[0];
		}

		if (handler != null)
		{
			handler();
		}
	}

	/// <summary>
	/// Refuses a language that is not in the list. Before the list is read any non-empty def is
	/// taken (the test scene sets its language that early).
	/// </summary>
	public bool setLanguageDef(string langDef)
	{
		if (string.IsNullOrEmpty(langDef) || (_listLoaded && !_langDefList.Contains(langDef)))
		{
			return false;
		}
		_langDef = langDef;
		return true;
	}

	public string getLanguageDef()
	{
		return _langDef;
	}

	/// <summary>
	/// The language's folder, e.g. "US/"; empty while no language is set.
	/// </summary>
	public string getLanguagePath()
	{
		if (string.IsNullOrEmpty(_langDef))
		{
			return string.Empty;
		}
		return _langDef + "/";
	}

	public string getLanguageShowString(string langDef)
	{
		string show = null;
		if (langDef != null && _showStrings.TryGetValue(langDef, out show))
		{
			return show;
		}
		return langDef;
	}

	/// <summary>
	/// The font named for langDef, or for the language in use when langDef is null.
	/// </summary>
	public string getLanguageFont(string langDef)
	{
		string font = null;
		if (_fonts.TryGetValue(langDef ?? _langDef, out font))
		{
			return font;
		}
		return string.Empty;
	}

	public List<string> getLangDefList()
	{
		return _langDefList;
	}

	public void savePlayerPrefLanguageDef(string langDef)
	{
		PlayerPrefs.SetString(PREF_KEY, langDef);
		PlayerPrefs.Save();
	}
}
