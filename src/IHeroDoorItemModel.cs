/*
 * Loads and shows an item's model with an animation that defaults to idle, plays its sound, and
 * reports whether loading has finished.
 */
using UnityEngine;

public interface IHeroDoorItemModel
{
    void LoadModel(int itemID, ModelAnim anim = ModelAnim.idle);

    void ShowCurModel(bool showState, ModelAnim modelAnim = ModelAnim.idle);

    void PlayHeroDoorSound();

    bool IsLoadingFinish { get; }

    Transform MyTrans { get; }
    GameObject MyGameObj { get; }
}
