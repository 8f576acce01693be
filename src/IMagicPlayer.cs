/*
 * Plays a magic effect, or preloads one and waits to play it later.
 */
using UnityEngine;


public interface IMagicPlayer
{
    void PlayMagic(MagicEffectDataJson magicData);

    void PreLoadMagicAndWaitToPrePlay(MagicEffectDataJson magicData);
}
