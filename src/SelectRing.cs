/*
 * Shows or hides a selection ring. Selecting enables its renderer, plays its animation and starts
 * a ping-pong resize toward twice Radius, while hiding disables both and shrinks it to 0.2 scale.
 */
using UnityEngine;

public class SelectRing : MonoBehaviour {

    MeshRenderer meshRenderer;
    Animation ani;

    public float sizeChangeTime = 0.1f;
    SizeChangeWithTime sizeChanger = new SizeChangeWithTime();

    float radius = 1;
    public float Radius {
        get { return radius; }
        set { radius = value; }
    }

    public bool IsHidden {
        get {
            return !meshRenderer.enabled;
        }
    }

    void Awake()
    {
        // The size changer works on this ring's own transform, which Hide also rescales.
        sizeChanger.myTrans = transform;
        meshRenderer = GetComponent<MeshRenderer>();
        ani = animation;
    }

    public void Hide()
    {
        if (meshRenderer != null)
        {
            meshRenderer.enabled = false;
        }
        if (ani != null)
        {
            ani.Stop();
        }

        sizeChanger.myTrans.localScale = Vector3.one * 0.2f;
    }

    public void SetSelected()
    {
        if (meshRenderer != null)
        {
            meshRenderer.enabled = true;
        }
        if (ani != null)
        {
            ani.Play();
        }

        StartCoroutine(sizeChanger.ChangeSizePingPong(this, Radius * 2));
    }
}
