using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Xml;

/// <summary>
/// An XML text read a few nodes at a time (IsReadyQuantum), so a long file can be spread over
/// frames. Once read, values are looked up by element path, e.g. "root/data"; each path keeps the
/// texts of all its elements in file order.
/// </summary>
public class XMLData
{
	private XmlReader _reader;
	private int _lineCount;
	private List<string> _path = new List<string>();
	private List<string> _texts = new List<string>();
	private Dictionary<string, List<string>> _values = new Dictionary<string, List<string>>();

	/// <summary>
	/// Reading progress from 0 to 1, by lines.
	/// </summary>
	public float fProg = 0.0f;

	public XMLData(string text)
	{
		_lineCount = Mathf.Max(1, text.Split('\n').Length);
		_reader = XmlReader.Create(new StringReader(text.TrimStart('\uFEFF')));
	}

	/// <summary>
	/// Reads up to quantum more nodes; true once the whole text is read. A malformed text logs an
	/// error and counts as read, with what was read so far.
	/// </summary>
	public bool IsReadyQuantum(int quantum)
	{
		try
		{
			while (_reader != null && quantum-- > 0)
			{
				if (!_reader.Read())
				{
					finish();
					break;
				}
				readNode();
			}
		}
		catch (XmlException e)
		{
			Debug.LogError("XMLData: " + e.Message);
			finish();
		}
		return _reader == null;
	}

	public bool IsReady()
	{
		return IsReadyQuantum(int.MaxValue);
	}

	private void readNode()
	{
		switch (_reader.NodeType)
		{
		case XmlNodeType.Element:
			_path.Add(_reader.Name);
			_texts.Add(string.Empty);
			if (_reader.IsEmptyElement)
			{
				endElement();
			}
			break;
		case XmlNodeType.Text:
		case XmlNodeType.CDATA:
		case XmlNodeType.SignificantWhitespace:
			if (_texts.Count > 0)
			{
				_texts[_texts.Count - 1] += _reader.Value;
			}
			break;
		case XmlNodeType.EndElement:
			endElement();
			break;
		}
		fProg = Mathf.Min(1.0f, (float)((IXmlLineInfo)_reader).LineNumber / _lineCount);
	}

	private void endElement()
	{
		string key = string.Join("/", _path.ToArray());
		if (!_values.ContainsKey(key))
		{
			_values.Add(key, new List<string>());
		}
		_values[key].Add(_texts[_texts.Count - 1]);
		_path.RemoveAt(_path.Count - 1);
		_texts.RemoveAt(_texts.Count - 1);
	}

	private void finish()
	{
		_reader.Close();
		_reader = null;
		fProg = 1.0f;
	}

	public List<string> readStrings(string path)
	{
		List<string> list = null;
		if (_values.TryGetValue(path, out list))
		{
			return new List<string>(list);
		}
		return new List<string>();
	}

	/// <summary>
	/// The text of the first element at path, or empty.
	/// </summary>
	public string readString(string path)
	{
		List<string> list = null;
		if (_values.TryGetValue(path, out list) && list.Count > 0)
		{
			return list[0];
		}
		return string.Empty;
	}

	public int readInt(string path, int def)
	{
		int value = def;
		return int.TryParse(readString(path).Trim(), out value) ? value : def;
	}

	public float readFloat(string path, float def)
	{
		float value = def;
		return float.TryParse(readString(path).Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value) ? value : def;
	}

	/// <summary>
	/// The numbers of the first element at path, separated by commas or spaces, e.g. "1, 0.5, 0, 1".
	/// Words that are not numbers are skipped.
	/// </summary>
	public List<float> readFloats(string path)
	{
		List<float> list = new List<float>();
		float value = 0.0f;
		foreach (string word in readString(path).Split(new char[] { ',', ' ', '\t', '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries))
		{
			if (float.TryParse(word, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
			{
				list.Add(value);
			}
		}
		return list;
	}

	/// <summary>
	/// The first four numbers at path; missing ones are 0.
	/// </summary>
	public Vector4 readVector4(string path)
	{
		List<float> list = readFloats(path);
		Vector4 v = Vector4.zero;
		for (int i = 0; i < 4 && i < list.Count; i++)
		{
			v[i] = list[i];
		}
		return v;
	}
}
