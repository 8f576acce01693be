/*
 * Loads audio clips by group: each clip name maps to a group that is queued as one bundle entry,
 * and when that bundle arrives every clip registered under the group is loaded from it. Clips are
 * first looked for in Resources under Audio/.
 */
using UnityEngine;
using System.Collections.Generic;


public class GameAudioLoader : DALMEBEXAssetLoaderBase 
{
	private static GameAudioLoader _instance;
	private Dictionary<string, List<string>> registNameDic = new Dictionary<string, List<string>>();
	/// <summary>
	/// Built on first access on a persistent object, caching nothing past disposeResource.
	/// </summary>
	public static GameAudioLoader Instance 
	{
		get 
		{
			if (_instance == null) 
			{
				string loaderGameobjName = "GameAudioLoader";
				GameObject loaderGameobj = new GameObject("Loader_Audio");
				DontDestroyOnLoad(loaderGameobj);
				_instance = loaderGameobj.AddComponent<GameAudioLoader>();

				_instance.loaderName = loaderGameobjName;
				_instance.loadType = typeof(AudioClip);
				_instance.keepCacheNum = 0;
				_instance.bIsImportant = false;
			}
			return _instance;
		}
	}

	/// <summary>
	/// Takes the second underscore-separated part: "a_b_c" gives "b", and any such part containing
	/// "skill" gives "Skill". A name without an underscore is its own group.
	/// </summary>
	public static string GetGroupName(string fileName)
	{
		string[] split = fileName.Split('_');
		if (split.Length > 1)
		{
			if (split[1].Contains("skill"))
			{
				return "Skill";
			}
			else
			{
				return split[1];
			}
		}
		return fileName;
	}

	protected override void V_disposeResource()
	{
		registNameDic.Clear();
	}

	/// <summary>
	/// Loads every clip registered under the bundle's group, then forgets the group so later
	/// registers start a fresh list.
	/// </summary>
	protected override void ProcessCache(string fileName, DALMEBEXAbFetcher abFetcher)
	{
		if (registNameDic.ContainsKey(fileName))
		{
			UnityEngine.Object prefab = null;

			for (int i = 0; i < registNameDic[fileName].Count; i ++)
			{
				prefab = abFetcher.assetBundle.Load(registNameDic[fileName][i], loadType);
				if (prefab != null)
				{
					AddToCache(prefab, registNameDic[fileName][i]);
				}
			}	
			registNameDic.Remove(fileName);
		}
		else
		{
			Debug.LogWarning("audio group not exist in ProcessCache() " + fileName);
		}
	}

	public bool register(string fileName)
	{
		if (string.IsNullOrEmpty(fileName))
		{
			return false;
		}
		// The clip joins its group first, so a group bundle that is queued but not yet processed
		// still loads it.
		string groupName = GetGroupName(fileName);
		if (!registNameDic.ContainsKey(groupName))
		{
			List<string> newList = new List<string>();
			newList.Add(fileName);
			registNameDic.Add(groupName, newList);
		}            
		else if (!registNameDic[groupName].Contains(fileName))
		{
			registNameDic[groupName].Add(fileName);
		}

		return register(groupName, AssetbundlePath.audioPath, fileName, "Audio/");
	}

	public AudioClip GetAudio (string audioClipName)
	{
		return getCacheData(audioClipName) as AudioClip;
	}
}
