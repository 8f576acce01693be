using UnityEngine;

/// <summary>
/// AmbientController
/// 修改场景环境光
/// </summary>
public class AmbientController : MonoBehaviour
{
    /// <summary>
    /// ControlType枚举
    /// 控制类型
    /// </summary>
    public enum ControlType
    {
        Default,//默认
        Change,//变化处理
    }


    /// <summary>
    /// controlType
    /// 控制类型
    /// </summary>
    public ControlType controlType = ControlType.Change;

    /// <summary>
    /// ambientAnimateData
    /// AmbientAnimateData对象
    /// </summary>
    public AmbientAnimateData ambientAnimateData = new AmbientAnimateData();

    #region Property
    /// <summary>
    /// bDestroyWhenFinished
    /// 是否完成之后销毁
    /// </summary>
    private bool bDestroyWhenFinished = true;
    /// <summary>
    /// DestroyWhenFinished
    /// 是否完成之后销毁
    /// 为UFX单独设置
    /// </summary>
    public bool DestroyWhenFinished
    {
        get { return bDestroyWhenFinished; }
        set { bDestroyWhenFinished = value; }
    }
    #endregion

    void Start()
    {
        // Registration hands ambientAnimateData to AmbientManager, so the fade goes on after this
        // object is destroyed below.
        StartChange();

        // 开始变化时销毁该对象
        if (bDestroyWhenFinished)
            Destroy(gameObject);
    }

    /// <summary>
    /// StartChange
    /// 开始变化场景环境光
    /// </summary>
    public void StartChange()
    {
        //OpenMagic 如果在预播放就不执行变化
        if (UFXObjectLoader.Instance.IsPrePlayingMagic)
        {
            // During pre-play nothing is registered and the ambient light is left unchanged.
            return;
        }

        if (controlType == ControlType.Change)
        {
            //设置ambientAnimateData的instanceID
            ambientAnimateData.SetInstanceID(this);

            // The instance ID set above is not -1, so the manager reverts to the default colour
            // once timeout runs out.
            AmbientManager.Register(ambientAnimateData);
        }
        else
        {
            AmbientManager.RegisterDefaultColor();
        }
    }


}
