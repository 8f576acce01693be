using UnityEngine;

public class RefLerpMaterialColor : MonoBehaviour
{
    public Transform refPosXObject;

    private Renderer ren;
    public Color colorA = Color.white;
    public Color colorB = Color.white;

    // Use this for initialization
    void Start () 
    {
        ren = this.renderer;
	}
	
	// Update is called once per frame
	void Update () 
    {
        // |x| is the lerp factor. x = -0.25 gives a quarter of the way to colorB, and |x| >= 1
        // gives colorB.
        float colorFactor = Mathf.Abs(refPosXObject.localPosition.x);
        // Accessing material gives this renderer its own material instance.
        ren.material.SetColor("_TintColor",Color.Lerp(colorA,colorB,colorFactor));

    }
}
