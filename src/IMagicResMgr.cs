/*
 * Loads effect objects and audio clips from Resources or from asset bundles and returns them by
 * file name. It also returns magic effect data by ID and effect compositions by name.
 */
using UnityEngine;


public interface IMagicResMgr
{
    bool ReadyToUseUFX { get; }

    void ReleaseUFXObject();
    void ReloadData();

    Object GetUFXObject(string fileName);

    void LoadUFXByResource(string resourcePath, string fileName);
    void LoadUFXByAssetBundle(string bundlePath, string fileName);

    AudioClip GetAudioClip(string fileName);

    void LoadAudioByResource(string resourcePath, string fileName);
    void LoadAudioByAssetBundle(string fileName);

    MagicEffectDataJson GetMagicEffectData(int magicID);

    UFXComposeInternal GetUFXCompose(string effectName);
}
