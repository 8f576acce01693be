using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps one XMLData per text asset, so a file that several users read is parsed once. Purge drops
/// an asset's data so that the next GetXMLData parses it again.
/// </summary>
public class XMLDataMgr
{
	private static XMLDataMgr _instance = null;
	public static XMLDataMgr Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new XMLDataMgr();
			}
			return _instance;
		}
	}

	private Dictionary<TextAsset, XMLData> _datas = new Dictionary<TextAsset, XMLData>();

	public XMLData GetXMLData(TextAsset asset)
	{
		if (asset == null)
		{
			return null;
		}

		XMLData data = null;
		if (!_datas.TryGetValue(asset, out data))
		{
			data = new XMLData(asset.text);
			_datas.Add(asset, data);
		}
		return data;
	}

	public void Purge(TextAsset asset)
	{
		if (asset != null)
		{
			_datas.Remove(asset);
		}
	}
}
