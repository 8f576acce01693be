using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The list asset ("nguiLoader") of a GUI bundle: the fonts, atlases and panels that AssetCacher
/// registers from it.
/// </summary>
public class UjAbNguiLoader : ScriptableObject
{
	public List<string> fontLoadList = new List<string>();
	public List<string> atlasLoadList = new List<string>();
	public List<string> panelLoadList = new List<string>();
}
