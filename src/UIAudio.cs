/*
 * Loads UI sound clips from Resources into a lazily created singleton and forwards playback
 * requests to GameAudioMgr.Instance. The constructor loads every UISound clip up front from
 * Audio/UI/ and logs and skips any that fail to load, so PlaySound and PlaySoundLoop only log a
 * warning for keys left without a clip. Music clips are loaded on first request from Audio/Music/
 * and cached by name until ReleaseMusic clears the cache. GetMusicNameByProcID maps a process ID
 * to a track name, where an empty string means PlayMusic does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public enum UISound
{
    TouchScreen,
    OK,
    Cancel,
    Back,
    Go,
    Select,
    GetItem,
    GetCoin,
    FlippingBook,
    GetEXP,
    Lose,
    FinalResult,
}

public class UIAudio 
{
    static UIAudio instance;

	public UIAudio()
	{
        AddSoundToDic(UISound.TouchScreen, "a2d_UIse001");
        AddSoundToDic(UISound.OK, "a2d_UIse002");
        AddSoundToDic(UISound.Cancel, "a2d_UIse003");
        AddSoundToDic(UISound.Back, "a2d_UIse004");
        AddSoundToDic(UISound.Go, "a2d_UIse005_B");
        AddSoundToDic(UISound.Select, "a2d_UIse006");
        AddSoundToDic(UISound.GetItem, "a2d_UIse007");
        AddSoundToDic(UISound.GetCoin, "a2d_UIse008");
        AddSoundToDic(UISound.FlippingBook, "a2d_UIse009");
        AddSoundToDic(UISound.GetEXP, "a2d_UIse009_B");
        AddSoundToDic(UISound.Lose, "a2d_UIse011");
        AddSoundToDic(UISound.FinalResult, "a2d_010");

        // This only warns; the play, pause and stop methods below call GameAudioMgr.Instance
        // without a check of their own.
        if (GameAudioMgr.Instance == null)
            Debug.LogWarning("GameAudioMgr.Instance == null");
	}

    Dictionary<UISound, AudioClip> uiSoundDic = new Dictionary<UISound, AudioClip>();
    Dictionary<string, AudioClip> uiMusicDic = new Dictionary<string, AudioClip>();

    public static UIAudio Instance
    {
        get 
        {
            if (instance == null)
                instance = new UIAudio();
            return instance;
        }
    }

    /// <summary>
    /// Lets callers test for the singleton without triggering the getter, which would construct it
    /// and load every UI clip.
    /// </summary>
    public static bool HavingInstance
    {
        get { return instance != null; }
    }

    void AddSoundToDic(UISound key, string clipName)
    {
        // A key that is already present is skipped, so the first clip stored for a key stays.
        if (!uiSoundDic.ContainsKey(key))
        {
            AudioClip audioClip = Resources.Load("Audio/UI/" + clipName) as AudioClip;
            if (audioClip != null)
                uiSoundDic.Add(key, audioClip);
            else
                Debug.LogWarning("audioClip == null in AddSoundToDic() clipName " + clipName);
        }
    }

    void AddMusicToDic(string clipName)
    {
        if (!uiMusicDic.ContainsKey(clipName))
        {
            AudioClip audioClip = Resources.Load("Audio/Music/" + clipName) as AudioClip;
            if (audioClip != null)
                uiMusicDic.Add(clipName, audioClip);
            else
                Debug.LogWarning("audioClip == null in LoadMusic() clipName " + clipName);
        }
    }

    #region Sound

    public void PlaySoundLoop(UISound soundKey)
    {
        if(uiSoundDic.ContainsKey(soundKey))
            GameAudioMgr.Instance.PlaySoundLoop(uiSoundDic[soundKey]);
        else
            Debug.LogWarning("uiSoundDic.ContainsKey(soundKey) = false in PlayLoopSound() " + soundKey);
    }

    public void StopLoopSound()
    {
        GameAudioMgr.Instance.StopLoopSound();
    }
    
    public void PlaySound(UISound soundKey)
    {
        if (uiSoundDic.ContainsKey(soundKey))
            GameAudioMgr.Instance.PlaySound(uiSoundDic[soundKey]);
        else
            Debug.LogWarning("uiSoundDic.ContainsKey(soundKey) = false in PlaySound() " + soundKey);
    }

    #endregion

    #region Music

    public string GetMusicNameByProcID(eProcID procID)
    {
        // Home and Startup share one track. InGame and Opening return empty, so
        // SwitchMusicByProcID leaves the current music untouched. Any ID not listed falls through
        // to the default track.
        if (procID == eProcID.Home || procID == eProcID.Startup)
            return "a2d_002";
        else if (procID == eProcID.Zone)
            return "a2d_ME0004";
        else if (procID == eProcID.PVP)
            return "a2d_505";
        else if (procID == eProcID.BOSS)
            return "a2d_513";
        else if (procID == eProcID.InGame || procID == eProcID.Opening)
            return string.Empty;
        else
            return "a2d_001";
    }

    public void SwitchMusicByProcID(eProcID procID)
    {
        PlayMusic(GetMusicNameByProcID(procID));
    }

    public void PlayMusic(string audioClipName)
    {
        if (string.IsNullOrEmpty(audioClipName))
            return;

        // The second check catches a failed load, which AddMusicToDic has already logged. Because
        // nothing is cached on failure, a missing clip is retried from Resources on every call.
        if (!uiMusicDic.ContainsKey(audioClipName))
            AddMusicToDic(audioClipName);
        if (!uiMusicDic.ContainsKey(audioClipName))
            return;
        GameAudioMgr.Instance.PlayMusic(uiMusicDic[audioClipName]);
    }

    public void PauseMusic(bool pauseState)
    {
        GameAudioMgr.Instance.PauseMusic(pauseState);
    }

    public void SetLoopMusic(bool loopState)
    {
        GameAudioMgr.Instance.LoopMusic = loopState;
    }

    public void StopMusic()
    {
        GameAudioMgr.Instance.StopMusic(true);
    }

    public void ReleaseMusic()
    {
        // This only drops cached clip references and does not stop playback; the next PlayMusic
        // reloads the clip from Resources.
        uiMusicDic.Clear();
    }

    #endregion
}
