using UnityEngine;

/// <summary>
/// ChildrenVisualize
/// 用来可视化调试骨骼
/// </summary>
[ExecuteInEditMode]
public class ChildrenVisualize : MonoBehaviour
{
    /// <summary>
    /// rootObject
    /// </summary>
    public GameObject rootObject;

    /// <summary>
    /// jointRadius
    /// </summary>
    public float jointRadius = 0.3f;

    /// <summary>
    /// showAxis
    /// default:true
    /// </summary>
    public bool showAxis = true;
}
