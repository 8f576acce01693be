/*
 * Keeps the scene's ambient light moving toward a target color, using a single hidden component
 * that is created on first access. Register stores the target data, its owner id, an absolute
 * timeout and a start time, then enables the component; LateUpdate blends
 * RenderSettings.ambientLight toward the target each frame. When a controller-owned target times
 * out, the default white data is registered again, and the component disables itself once it has
 * settled on that default.
 */
using UnityEngine;

/// <summary>
/// AmbientManager
/// ambient manager
/// unity本身渲染使用ambientLight
/// 所以设置ambientLight也能使模型和场景产生一致的环境光对应关系
/// </summary>
public class AmbientManager : MonoBehaviour
{

    #region Field
    //变量在AmbientController中获取值
    /// <summary>
    /// _instance
    /// AmbientManager Instance
    /// </summary>
    private static AmbientManager _instance;
    public AmbientAnimateData currentAmbientData;
    public float nextTimeout = 0f;
    public float _time = 0f;
    public int acInstanceID = -1;
    #endregion

    #region Property
    /// <summary>
    /// Instance
    /// AmbientManager Instance
    /// AmbientManager单例并挂载在“AmbientManager” GameObject上的script
    /// </summary>
    public static AmbientManager Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("AmbientManager");
                _instance = go.AddComponent<AmbientManager>();
            }
            return _instance;
        }
    }
    #endregion

    /// <summary>
    /// RegisterDefaultColor
    /// 设置为默认值
    /// </summary>
    public static void RegisterDefaultColor()
    {
        Register(AmbientAnimateData.GetDefaultData());
    }

    /// <summary>
    /// Register
    /// </summary>
    /// <param name="aad">AmbientAnimateData</param>
    public static void Register(AmbientAnimateData aad)
    {
        Instance.acInstanceID = aad.GetInstanceID();
        // Timeout is stored as an absolute time: registered at Time.time 10 with timeout 3, the
        // target is dropped after 13.
        Instance.nextTimeout = aad.timeout + Time.time;
        Instance.currentAmbientData = aad;

        Instance.SetTime();


        //Change颜色之前先启用AmbientManager对象
        Instance.enabled = true;
    }

    /// <summary>
    /// SetTime
    /// </summary>
    public void SetTime()
    {
        _time = Time.time;
    }

    void LateUpdate()
    {
        //OpenMagic 如果在预播放就禁用对象
        if (UFXObjectLoader.Instance.IsPrePlayingMagic)
        {
            RenderSettings.ambientLight = Color.white;//设置为白色算了
            this.enabled = false;
            return;
        }

        // Default data carries id -1, so re-registering it stops this check from firing again
        // every frame.
        if (Time.time > nextTimeout && acInstanceID != -1)
        {

            RegisterDefaultColor();
        }

        //变化中
        float slerp = (Time.time - _time) * currentAmbientData.speed;
        // Color.Lerp clamps t to 0..1 and starts from the current ambient value, so the blend
        // speeds up as time passes. With speed 2, the color reaches the target 0.5 s after
        // registration.
        RenderSettings.ambientLight =
            Color.Lerp(RenderSettings.ambientLight, currentAmbientData.color, slerp);


        // A non-default target never passes this test, so the manager stays enabled until a
        // timeout brings it back to default.
        if (slerp >= 1 && RenderSettings.ambientLight == AmbientAnimateData.GetDefaultData().color)
            this.enabled = false;
    }

}
