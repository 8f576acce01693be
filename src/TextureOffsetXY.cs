/*
 * Scrolls the renderer material's main texture by speedx and speedy UV units per second, resetting
 * each offset to 0 once it exceeds 1.
 */
using UnityEngine;

public class TextureOffsetXY : MonoBehaviour
{
    public float speedx = 0.5f;

    public float speedy;

    private float offsetx;

    private float offsety;

    private void Update()
    {
        offsetx += speedx * Time.deltaTime;
        if (offsetx > 1f)
        {
            offsetx = 0f;
        }
        offsety += speedy * Time.deltaTime;
        if (offsety > 1f)
        {
            offsety = 0f;
        }
        base.renderer.material.SetTextureOffset("_MainTex", new Vector2(offsetx, offsety));
    }
}
