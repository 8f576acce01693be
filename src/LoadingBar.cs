using UnityEngine;
using System.Collections;
using EldaTor; // WndBase, WndState

public class LoadingBar : MonoBehaviour
{
    /// <summary>
    /// Before the target is raised, the bar grows by 0.01 per second toward 0.2.
    /// </summary>
    const float DEFAULT_TARGET_VALUE = 0.2f;
    const float DEFAULT_TARGET_SPEED = 0.01f;

    /// <summary>
    /// actual progress bar in loading scene
    /// </summary>
    public UISlider uiSlider;
    WndBase loadngWnd;
    /// <summary>
    /// Frame count, when the LoadingBar has been played.
    /// </summary>
    int curFrameCount;

    /// <summary>
    /// Speed of bar' growth.
    /// </summary>
    float speed = DEFAULT_TARGET_SPEED;
    /// <summary>
    /// Target value to stop growth.
    /// </summary>
    float targetValue = DEFAULT_TARGET_VALUE;
 
    /// <summary>
    /// flag of playing or not.
    /// </summary>
    bool bIsPlaying = false;

    /// <summary>
    /// UI wnd this grown bar attached.
    /// </summary>
    public WndBase LoadingWnd
    {
        get { return loadngWnd; }
        set { loadngWnd = value; }
    }

    /// <summary>
    /// no need right now.
    /// </summary>
    public bool IsPlaying
    {
        get { return bIsPlaying; }
    }

    public float TargetValue
    {
        get
        {
            return targetValue;
        }

        set
        {
            // Values set while the bar is not playing are ignored, and setting one while it plays
            // raises the speed to 0.5 per second.
            if (bIsPlaying)
            {
                targetValue = value;
                speed = 0.5f;
            }
        }
    }

    /// <summary>
    /// Play this bar.
    /// </summary>
    public void Play()
    {
        if (bIsPlaying)
        {
            return;
        }
        // Stops any DelayHideLoadingWnd still pending from the previous close.
        StopAllCoroutines();
        bIsPlaying = true;
        StartCoroutine(CoPlay());
    }

    IEnumerator CoPlay()
    {
        uiSlider.value = 0.005f;
        // Records the frame the bar started so a close in the same frame can hide the window at
        // once.
        curFrameCount = Time.frameCount;
        //if the value less than target's value.
        while (true)
        {
            // The bar never passes targetValue on its own, and only Stop fills it to 1.
            if (uiSlider.value < targetValue)
            {
                uiSlider.value += Time.deltaTime * speed;
            }
            yield return 0;
        }
    }

    /// <summary>
    /// Stop this bar's grown.
    /// </summary>
    public void Stop()
    {
        if (!bIsPlaying)
        {
            return;
        }

        StopAllCoroutines();

        bIsPlaying = false;
        uiSlider.value = 1.0f;// when stop, to full.
        targetValue = DEFAULT_TARGET_VALUE;
        speed = DEFAULT_TARGET_SPEED;
    }

    public void StopThenCloseLoadingUI()
    {
        Stop();
        if (loadngWnd != null)
        {
            // When the bar started and stopped in the same frame, the window is hidden at once;
            // otherwise it stays briefly so the full bar is visible.
            if (curFrameCount == Time.frameCount)
            {
                loadngWnd.visible = false;
            }
            else
            {
                StartCoroutine(DelayHideLoadingWnd());
            }
        }
    }

    IEnumerator DelayHideLoadingWnd()
    {
        yield return new WaitForSeconds(0.1f);
        loadngWnd.visible = false;
    }

}
