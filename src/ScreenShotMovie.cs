/*
 * Records a fixed number of frames from a copy of the main camera and writes them out as PNG
 * files. Start creates a screen-sized render texture and a child camera that renders into it. The
 * Capture coroutine then reads one frame per tick into tex2DArray, destroys the camera and calls
 * MakeTextures. MakeTextures writes the PNGs into a new folder and frees the textures.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 用于创建UI大量截图
/// </summary>
public class ScreenShotMovie : MonoBehaviour
{
    private int lastFramecount;
    public bool autoDestroy = false;

    private RenderTexture myRenderTexture;
    public Camera cam;

    public bool isCapturing = false;
    public bool isOutputImages = false;
    public int currentCapFrame = 0;
    public string filename = "Capture";
    public string folder = "Capture";
    public int frameRate = 30;
    private string realFolder = string.Empty;
    public int targetMaxFrames = 60;

    [HideInInspector]
    public Texture2D[] tex2DArray = new Texture2D[0];

    private string[] texName = new string[0];

    void Start()
    {
        SetRenderToTextureCapture();
    }

    void SetRenderToTextureCapture()
    {
        // 負荷大きすぎる？
        if (!myRenderTexture)
        {
            // The texture size is fixed here, so screen size changes later are not reflected.
            myRenderTexture = new RenderTexture(Screen.width, Screen.height, 0, RenderTextureFormat.ARGB32);
        }

        // The copy is parented to the main camera with zero local offset and rotation, so it
        // follows that view.
        GameObject go = new GameObject("RenderCapCamera");
        cam = go.AddComponent<Camera>();
        cam.CopyFrom(Camera.main);
        cam.ResetWorldToCameraMatrix();
        cam.ResetProjectionMatrix();
        cam.ResetAspect();
        cam.transform.parent = Camera.main.transform;
        cam.transform.localPosition = Vector3.zero;
        cam.transform.localRotation = Quaternion.Euler(Vector3.zero);

        cam.targetTexture = myRenderTexture;

        // Each array has one slot per frame to be captured, and frameCount indexes both arrays.
        tex2DArray = new Texture2D[targetMaxFrames];
        texName = new string[targetMaxFrames];

        StartCoroutine(Capture());
    }

    private IEnumerator Capture()
    {
        yield return null;

        int frameCount = 0;
        this.isCapturing = true;

        //精度を稼ぐためにfor文はupdateの中ではなくまとめて処理する
        while (true)
        {
            if (frameCount >= this.targetMaxFrames)
            {
                break;
            }

            // The frame index is padded to four digits, so frame 7 becomes "0007".
            this.texName[frameCount] = string.Format("{0:D04}", frameCount);
            this.cam.Render();

            // Pixels are read only after the end of the frame. ReadPixels copies from
            // RenderTexture.active, which is why the render texture is made active first.
            yield return new WaitForEndOfFrame();

            while (!this.myRenderTexture.IsCreated())
            {
                RenderTexture.active = this.myRenderTexture;
            }
            RenderTexture.active = this.myRenderTexture;

            this.tex2DArray[frameCount] = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            this.tex2DArray[frameCount].ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            this.tex2DArray[frameCount].Apply();
            this.currentCapFrame = frameCount;
            frameCount++;

            // The cast makes the division a float: at a frameRate of 30, frames are about 0.033 s
            // apart.
            yield return new WaitForSeconds((float)1 / frameRate);
        }

        this.isCapturing = false;
        this.currentCapFrame = 0;
        this.isOutputImages = true;

        yield return null;

        if (cam) { GameObject.Destroy(cam.gameObject); }

        yield return null;

        MakeTextures();
    }

    /// <summary>
    /// 存储图片文件
    /// </summary>
    public void MakeTextures()
    {
        // convert to PNG.
        Debug.Log("MakeTextures 0");

        Debug.Log("MakeTextures 1");

        realFolder = filename;
        int suffix = 1;
        // Application.dataPath + "/../" is the project folder. A suffix is added until the name is
        // unused: Capture, Capture_1, Capture_2.
        while (System.IO.Directory.Exists(Application.dataPath + "/../" + realFolder))
        {
            realFolder = filename + "_" + suffix;
            suffix += 1;
        }

        System.IO.Directory.CreateDirectory(Application.dataPath + "/../" + realFolder);

        for (int i = 0; i < tex2DArray.Length; i++)
        {
            byte[] bytes = tex2DArray[i].EncodeToPNG();

            // For example, the fourth frame is written as Capture/Capture_0003.png.
            System.IO.File.WriteAllBytes(Application.dataPath + "/../" + realFolder + "/" + filename + "_" + texName[i] + ".png", bytes);

            Destroy(tex2DArray[i]);
        }

        isOutputImages = false;

        if (autoDestroy)
        {
            // The whole object is destroyed only when it has this exact name; otherwise only this
            // component is removed.
            if (gameObject.name == "_screenshotmovieObj")
            {
                Destroy(gameObject);
            }
            else
            {
                Destroy(this);
            }
        }
    }
}
