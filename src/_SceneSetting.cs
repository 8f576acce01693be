/*
 * Base MonoBehaviour whose empty virtual hooks V_GetSetting and V_UseSetting are left for
 * subclasses to override.
 */
using UnityEngine;
/// <summary>
///  全局Scene参数
/// </summary>
public class _SceneSetting : MonoBehaviour
{
    public _SceneSetting()
    {
         
    }

    public virtual void V_GetSetting()
    {
    }

    public virtual void V_UseSetting()
    {
    }
}
