/*
 * A single method that plays sound through a given AudioSource.
 */
using UnityEngine;

public interface IGameAudioMgr
{
    void PlaySound(AudioSource andioSource);
}
