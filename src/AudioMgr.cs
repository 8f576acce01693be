using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The framework's audio channels, one AudioSource each, on an object that lives across scenes.
/// </summary>
public class AudioMgr : MonoBehaviour
{
	public enum eMusic
	{
		music,
	}

	private static AudioMgr _instance = null;
	public static AudioMgr Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject obj = new GameObject("AudioMgr");
				DontDestroyOnLoad(obj);
				_instance = obj.AddComponent<AudioMgr>();
			}
			return _instance;
		}
	}

	private Dictionary<eMusic, AudioSource> _players = new Dictionary<eMusic, AudioSource>();

	private AudioSource getPlayer(eMusic channel)
	{
		AudioSource player = null;
		if (!_players.TryGetValue(channel, out player))
		{
			player = gameObject.AddComponent<AudioSource>();
			player.playOnAwake = false;
			player.loop = true;
			_players.Add(channel, player);
		}
		return player;
	}

	/// <summary>
	/// The clip's name on the channel; empty when it holds none.
	/// </summary>
	public string GetMusicName(eMusic channel)
	{
		AudioClip clip = getPlayer(channel).clip;
		return (clip != null) ? clip.name : string.Empty;
	}

	public void StopMusic(eMusic channel)
	{
		getPlayer(channel).Stop();
	}
}
