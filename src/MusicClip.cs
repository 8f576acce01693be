/*
 * Plays a registered music track by name, after the delay when run or at once when skipped, so the
 * track changes either way; a missing clip only logs a warning. startClip enables updates without
 * the base story-mode setup.
 */
using UnityEngine;

public class MusicClip : GameEventClip
{
	public string musicName = string.Empty;

	public override void registResource(GameEventResource _resource)
	{
        base.registResource(_resource);
		GameEventResource.RegistAudio(musicName);
    }

	public override void startClip()
	{
		enabled = true;
	}

	protected override void updateClip()
	{
        PlayMusic();
		SetClipEnded();
	}

	public override bool skipClip()
	{
        PlayMusic();
        return enableSkip;
	}

    private void PlayMusic()
    {
        AudioClip audioClip = GameAudioLoader.Instance.GetAudio(musicName);
        if (audioClip != null) {
            GameAudioMgr.Instance.PlayMusic(audioClip);
        } else {
            Debug.LogWarning("audioClip == null " + musicName);
        }
    }
}
