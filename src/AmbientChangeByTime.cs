/*
 * Drives the scene's ambient light through a repeating cycle: color1 to color2 over 30 seconds,
 * color2 to color3 over 20, color3 back to color1 over 30, then color1 held for 10, for a
 * 90-second loop.
 */
using UnityEngine;

public class AmbientChangeByTime : MonoBehaviour
{
    public Color color1;

    public Color color2;

    public Color color3;

    private float lerpPrecent;

    private float step;

    /// <summary>
    /// The step blocks are separate ifs rather than else-ifs, so when one phase ends, the next
    /// phase runs in the same frame starting from a lerp value of 0.
    /// </summary>
    private void Update()
    {
        if (step == 0f)
        {
            if (lerpPrecent < 1f)
            {
                RenderSettings.ambientLight = Color.Lerp(color1, color2, lerpPrecent);
                lerpPrecent += Time.deltaTime / 30f;
            }
            else
            {
                lerpPrecent = 0f;
                step += 1f;
            }
        }

        if (step == 1f)
        {
            if (lerpPrecent < 1f)
            {
                RenderSettings.ambientLight = Color.Lerp(color2, color3, lerpPrecent);
                lerpPrecent += Time.deltaTime / 20f;
            }
            else
            {
                lerpPrecent = 0f;
                step += 1f;
            }
        }

        if (step == 2f)
        {
            if (lerpPrecent < 1f)
            {
                RenderSettings.ambientLight = Color.Lerp(color3, color1, lerpPrecent);
                lerpPrecent += Time.deltaTime / 30f;
            }
            else
            {
                lerpPrecent = 0f;
                step += 1f;
            }
        }

        if (step == 3f)
        {
            if (lerpPrecent < 1f)
            {
                // In the hold phase, lerpPrecent only times the 10-second pause; the colour does
                // not change.
                RenderSettings.ambientLight = color1;
                lerpPrecent += Time.deltaTime / 10f;
            }
            else
            {
                lerpPrecent = 0f;
                step = 0f;
            }
        }
    }
}
