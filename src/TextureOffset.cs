/*
 * Scrolls the main texture sideways at speed per second, resetting the offset to zero once past 1.
 */
using UnityEngine;

public class TextureOffset : MonoBehaviour
{
    private float offset;
    public float speed = 0.5f;

    void Update()
    {
        offset += speed * Time.deltaTime;
        if (offset > 1)
            offset = 0;

        this.renderer.material.SetTextureOffset("_MainTex", new Vector2(offset, 0));
    }
}
