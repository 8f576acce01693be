using UnityEngine;

/// <summary>
/// Plays the animations of AnimArray on a model copy one after another, the last one looping.
/// </summary>
public class HeroShowAnim : MonoBehaviour
{
    public ModelAnim[] AnimArray = new ModelAnim[0];

    int curIndex = -1;
    Animation ani;

    void Start()
    {
        ani = GetComponentInChildren<Animation>();
        PlayNext();
    }

    void Update()
    {
        if (ani != null && !ani.isPlaying && curIndex < AnimArray.Length - 1)
            PlayNext();
    }

    void PlayNext()
    {
        if (AnimArray.Length == 0)
            return;
        curIndex++;
        if (ani != null)
            ani.CrossFade(AnimArray[curIndex].ToString());
    }
}
