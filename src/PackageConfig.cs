/*
 * Reads the packageConfig text resource lazily, once, on the first access to any of the three
 * properties. The package name, operator ID and splash flag come from its first three lines, in
 * that order. Blank or missing lines keep the defaults. A missing resource leaves every default in
 * place and still marks the config loaded, so it is not read again.
 */
using UnityEngine;

using System.IO;

class PackageConfig 
{
	private static bool _init = false;

	private static string _packageName = string.Empty;
	public static string packageName
	{
		get {
			readFile();

			return _packageName;
		}
	}

	private static string _operatorID = string.Empty;
	public static string operatorID
	{
		get {
			readFile();

			return _operatorID;
		}
	}

	private static bool _enableSplash2 = false;
	public static bool enableSplash2 {
		get {
			readFile();
			
			return _enableSplash2;
		}
	}

	private static void readFile()
	{
		if(_init){
			return;
		}

		TextAsset asset = (TextAsset)Resources.Load("packageConfig", typeof(TextAsset));
		if(asset != null){
			StringReader r = new StringReader(asset.text);

			_packageName = getValue(r.ReadLine(), string.Empty);
			_operatorID = getValue(r.ReadLine(), string.Empty);
			_enableSplash2 = getValue(r.ReadLine(), false);

			Debug.Log("load package config -> packageName:" + _packageName + ", operatorID:" + _operatorID + ", enableSplash2:" + _enableSplash2);
		}

		_init = true;
	}

	private static string getValue(string val, string def)
	{
		if(string.IsNullOrEmpty(val)){
			return def;
		}

		return val;
	}

	private static int getValue(string val, int def)
	{
		if(string.IsNullOrEmpty(val)){
			return def;
		}

		return int.Parse(val);
	}

	private static bool getValue(string val, bool def)
	{
		if(string.IsNullOrEmpty(val)){
			return def;
		}

		// Any positive integer means true, and non-numeric text makes int.Parse throw.
		return int.Parse(val) > 0;
	}
}
