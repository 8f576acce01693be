/*
 * Plays sound effects and background music through two AudioSources on one persistent GameObject,
 * created on first access. Clips are looked up by name through GameAudioLoader. Music changes run
 * as coroutines: the current track fades out, the clip is swapped and started, then it fades back
 * in toward musicVolume. needPlayMusicClip remembers the requested track so repeated requests are
 * ignored. fadeId lets a newer fade end an older one's loop. When music is disabled, requested
 * clips are only stored on musicPlayer and not played.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EldaTor;

public class GameAudioMgr : MonoBehaviour, IGameAudioMgr
{
    static GameAudioMgr instance;
    public static GameAudioMgr Instance
    {
        get
        {
            if(instance == null) {
				// DontDestroyOnLoad keeps the players, and any music still playing, alive across
				// scene loads.
				GameObject tmp = new GameObject("GameAudioMgr");
				DontDestroyOnLoad(tmp);
                instance = tmp.AddComponent<GameAudioMgr>();
                instance.Initialize();
            }
            return instance;
        }
    }

    public AudioSource soundPlayer;
    public AudioSource musicPlayer;
    AudioClip stageDefaultMusicClip;
    AudioClip needPlayMusicClip;  // 玩家真正想要播放的音樂(不包含選人介面的音樂)

    string stageDefaultMusicName = string.Empty;
    /// <summary>
    /// The level that fade-ins climb back to. Only the MusicVolume setter changes it; fades change
    /// musicPlayer.volume alone.
    /// </summary>
    private float musicVolume = 0.9f;
    // Each fade takes a new id; an older fade ends once a newer one has started.
    private int fadeId;

    // 提供外部設定SoundVolume服務
    public float SoundVolume
    {
        get{
            if(soundPlayer!=null) return soundPlayer.volume;

            Debug.LogWarning("soundPlayer == null in GameAudioMgr");
            return 0;
        }
        set{ 
            if(soundPlayer!=null) soundPlayer.volume = value;
            else Debug.LogWarning("soundPlayer == null in GameAudioMgr");
        }
    }

    // 提供外部設定MusicVolume服務
    public float MusicVolume
    {
        get{
            if(musicPlayer!=null) return musicPlayer.volume;

            Debug.LogWarning("musicPlayer == null in GameAudioMgr");
            return 0;
        }
        set{ 
            if(musicPlayer!=null) 
            {
                musicPlayer.volume = value;
                musicVolume = value;
            }
            else Debug.LogWarning("musicPlayer == null in GameAudioMgr");
        }
    }

    /// <summary>
    /// 提供外部設定是否撥放背景音樂服務
    /// </summary>
    public bool LoopMusic
    {
        get{
            // Reads as false when there is no music player.
            return (musicPlayer != null) ? musicPlayer.loop : false;
        }
        set{
            if(musicPlayer != null){
                musicPlayer.loop = value;
            }
        }
    }

    /// <summary>
    /// 刪除不用的資訊
    /// </summary>
    public void Dispose()
    {
        StopAllCoroutines();
        // A sound that is still playing keeps its clip so it can finish. StopAllCoroutines also
        // leaves any fade at whatever volume it had reached.
        if(!soundPlayer.isPlaying){
            soundPlayer.clip = null;
        }
        musicPlayer.clip = null;
        stageDefaultMusicClip = null;
        needPlayMusicClip = null;
        GameAudioLoader.Instance.disposeResource();
    }


    void Initialize()
    {
        GameObject obj = this.gameObject;
        if(soundPlayer == null)
            soundPlayer = obj.AddComponent<AudioSource>();
        soundPlayer.playOnAwake = false;
        soundPlayer.loop = false;
        if(musicPlayer == null)
            musicPlayer = obj.AddComponent<AudioSource>();
        musicPlayer.playOnAwake = false;
        // The music source loops by default and the effects source does not. PlaySoundLoop and
        // StopLoopSound toggle looping on the effects source.
        musicPlayer.loop = true;
        if(AudioMgr.Instance == null)
        {
            Debug.LogWarning("AudioMgr.Instance == null");
        }
    }

    public void RegistStageDefaultMusic(string musicName)
    {
        stageDefaultMusicName = musicName;
        GameAudioLoader.Instance.register(musicName);
    }

    public void PlaySound(AudioSource andioSource, string fileName)
    {
        if(!gDefines.EnableSound) return;
        if(string.IsNullOrEmpty(fileName)) return;
        AudioClip audioClip = GameAudioLoader.Instance.GetAudio(fileName);
        if(audioClip == null){
            Debug.LogWarning("GetAudio fail in PlaySound() " + fileName);
            return;
        }
        
        // 如果已經在撥放同個聲音時則跳開
        if(andioSource.isPlaying && andioSource.clip == audioClip) return;
        
        andioSource.clip = audioClip;
        andioSource.Play();
    }

    public void PlaySound(AudioSource andioSource)
    {
        if(!gDefines.EnableSound) return;
        andioSource.Play();
    }

    // 播放有中斷(播下一個新的聲音時，立刻替換掉現在播放的聲音)
    public void PlaySound(AudioClip audioClip)
    {
        if(!gDefines.EnableSound) return;
        // While something is playing, a different clip is layered on with PlayOneShot, and
        // soundPlayer.clip keeps the earlier clip.
        if(soundPlayer.isPlaying)
        {
            if(soundPlayer.clip == audioClip) return;

            soundPlayer.PlayOneShot(audioClip, SoundVolume);
        }
        else
        {
            soundPlayer.clip = audioClip;
            soundPlayer.Play();
        }
    }

    public void PlaySoundLoop(AudioClip audioClip)
    {
        if(!gDefines.EnableSound) return;
        soundPlayer.loop = true;
        soundPlayer.clip = audioClip;
        soundPlayer.Play();
    }

    public void StopLoopSound()
    {
        // Acts only when the effects source is looping, so a one-shot sound started by PlaySound
        // is left to finish.
        if(soundPlayer.loop){
            soundPlayer.loop = false;
            StopSound();
        }
    }

    public void StopSound()
    {
        if(soundPlayer.clip != null){
            soundPlayer.clip = null;
            soundPlayer.Stop();
        }
    }

    bool CheckMusicEnableAndRecordAudioClip(AudioClip audioClip)
    {
        // Storing the clip while music is off lets PauseMusic(false) or PlayStageDefaultMusic find
        // it on musicPlayer later.
        if(!gDefines.EnableMusic){
            musicPlayer.clip = audioClip;
            return false;
        }
        return true;
    }
    public void PlayMusic(AudioClip audioClip)
    {
        if(!CheckMusicEnableAndRecordAudioClip(audioClip)) return;
        // StopAllCoroutines cancels a switch or fade still in progress. The new CoPlayMusic starts
        // from whatever volume was left.
        if(needPlayMusicClip != audioClip){
            needPlayMusicClip = audioClip;
            StopAllCoroutines();
            StartCoroutine(CoPlayMusic(audioClip));
        }
    }

    public void PauseMusic(bool pauseState)
    {
        // Pausing only fades the volume to 0; the track keeps playing. Unpausing fades it back,
        // and nothing is stopped or restarted.
        if(pauseState){
            StartCoroutine(FadeOutMusic());
        }
        else{
            if(musicPlayer.clip != null)
                StartCoroutine(FadeInMusic());
        }
    }

    public void StopMusic(bool fadeOut)
    {
        StopAllCoroutines();
        if(fadeOut){
            StartCoroutine(StopMusicWithFadeOut());
        }else{
            musicPlayer.Stop();
            musicPlayer.clip = null;
            // Clearing the requested clip lets a later PlayMusic with the same clip play again
            // instead of being ignored.
            needPlayMusicClip = null;
        }
    }

    IEnumerator StopMusicWithFadeOut()
    {
        yield return StartCoroutine(FadeOutMusic());
        musicPlayer.Stop();
        musicPlayer.clip = null;
        needPlayMusicClip = null;
    }


    /// <summary>
    /// 播放此場景本身的預設音樂
    /// </summary>
    public void PlayStageDefaultMusic()
    {
        if(stageDefaultMusicName == string.Empty)   //場景沒有背景音樂
            return;

        // The looked-up clip is cached, so the loader is asked at most once until Dispose clears
        // it.
        if(stageDefaultMusicClip == null){
            stageDefaultMusicClip = GameAudioLoader.Instance.GetAudio(stageDefaultMusicName);
        }

        //如果音樂關閉則跳開
        if(!CheckMusicEnableAndRecordAudioClip(stageDefaultMusicClip)) return;
        
        if(stageDefaultMusicClip == null)
            Debug.LogWarning("stageDefaultMusicClip == null " + stageDefaultMusicName);

        if(needPlayMusicClip != stageDefaultMusicClip)
        {
            needPlayMusicClip = stageDefaultMusicClip;
            StopAllCoroutines();
            // If the default clip is already loaded, for example stored while music was off or
            // faded out by a pause, only the volume is brought back up.
            if(musicPlayer.clip != stageDefaultMusicClip)
            {
                StartCoroutine(CoPlayMusic(stageDefaultMusicClip));
            }
            //判斷是否為目前播放音樂，是否需要將音量調回原定
            else if(musicPlayer.volume < musicVolume)
            {
                StartCoroutine(FadeInMusic());
            }
        }
    }

    IEnumerator FadeOutMusic()
    {
        // Taking a new id makes any fade loop already running stop at its next frame.
        int id = ++fadeId;
        if(musicPlayer.clip != null && musicPlayer.isPlaying){
            while(musicPlayer.volume > 0 && id == fadeId)
            {
                // Volume falls by the frame time, about 1.0 per second, so a fade from 0.9 to
                // silence takes roughly 0.9 seconds.
                musicPlayer.volume -= Time.deltaTime;
                if(musicPlayer.volume < 0){
                    musicPlayer.volume = 0;
                }
                yield return 0;
            }
        }
    }



    IEnumerator FadeInMusic()
    {
        int id = ++fadeId;
        // Rises by the frame time each frame and is clamped so it never goes past musicVolume.
        while(musicPlayer.volume < musicVolume && id == fadeId)
        {
            musicPlayer.volume += Time.deltaTime;
            if(musicPlayer.volume > musicVolume)
            {
                musicPlayer.volume = musicVolume;
            }
            yield return 0;
        }
    }

    IEnumerator CoPlayMusic(AudioClip audioClip)
    {
        //fadeout 原本的音樂
        if(musicPlayer.clip != null && musicPlayer.clip != audioClip){
            yield return StartCoroutine(FadeOutMusic());
        }
        if(musicPlayer.clip != audioClip) musicPlayer.clip = audioClip;

        if(!musicPlayer.isPlaying){
            musicPlayer.Play();
        }

        // Runs even if the volume is already at its target; the loop then ends at once.
        StartCoroutine(FadeInMusic());
    }

}
