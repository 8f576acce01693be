/*
 * Static lookup tables keyed by design-file name give each file's column count and class name,
 * falling back to 0 or an empty string when the name was never registered.
 */
using System.Collections.Generic;

using UnityEngine;

/*
 * Designフォルダー
 */
public static class DesignFile
{
	public static Dictionary<string, int> fileName2ColCountMap = new Dictionary<string, int>();	// カラム数一時保存用
	public static Dictionary<string, string> fileName2ClassNameMap = new Dictionary<string, string>();	// クラス名を一時保存用

	public static uint getColCount(string fileName)
	{
		if (fileName2ColCountMap.ContainsKey(fileName)) {
			return (uint)fileName2ColCountMap[fileName];
		}

		return 0;
	}

	public static string getClassName(string fileName)
	{
		if (fileName2ClassNameMap.ContainsKey(fileName)) {
			return fileName2ClassNameMap[fileName];
		}

		return string.Empty;
	}
	
	public static string StringByItem										{ get { return _GetLanguageDes("des_StringByItem"); } }
	public static string DefString											{ get { return _GetLanguageDes("des_DefString"); } }
	/// <summary>
	/// Returns the key itself, so StringByItem yields "des_StringByItem" and DefString yields
	/// "des_DefString".
	/// </summary>
	private static string _GetLanguageDes(string designName)
	{
		string language = designName;
		return language;
	}
}
