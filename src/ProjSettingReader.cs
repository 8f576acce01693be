using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

/// <summary>
/// Reads the project settings, the text asset ProjSetting: "[Section]" lines, each followed by its
/// key=value lines; '#' starts a comment.
/// </summary>
public class ProjSettingReader
{
	private static ProjSettingReader _instance = null;
	public static ProjSettingReader Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ProjSettingReader();
			}
			return _instance;
		}
	}

	private Dictionary<string, string> _values = new Dictionary<string, string>();

	private ProjSettingReader()
	{
		TextAsset asset = (TextAsset)Resources.Load("ProjSetting", typeof(TextAsset));
		if (asset == null)
		{
			Debug.LogWarning("ProjSettingReader: no ProjSetting");
			return;
		}

		string section = string.Empty;
		StringReader r = new StringReader(asset.text);
		for (string line = r.ReadLine(); line != null; line = r.ReadLine())
		{
			line = line.Trim();
			if (line.StartsWith("[") && line.EndsWith("]"))
			{
				section = line.Substring(1, line.Length - 2).Trim();
				continue;
			}

			int idx = line.IndexOf('=');
			if (line.StartsWith("#") || idx <= 0)
			{
				continue;
			}
			_values[section + "/" + line.Substring(0, idx).Trim()] = line.Substring(idx + 1).Trim();
		}
	}

	/// <summary>
	/// The value of key in section as a T; def when it is missing or does not convert.
	/// </summary>
	public T getValue<T>(string section, string key, T def)
	{
		string value = null;
		if (!_values.TryGetValue(section + "/" + key, out value))
		{
			return def;
		}

		try
		{
			return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
		}
		catch (Exception)
		{
			Debug.LogWarning(string.Format("ProjSettingReader: [{0}] {1}={2} is not a {3}", section, key, value, typeof(T).Name));
			return def;
		}
	}
}
