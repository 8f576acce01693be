using UnityEngine;

/// <summary>
/// 材质图片索引
/// </summary>
public class UFXTexturePackList : MonoBehaviour
{
    /// <summary>
    /// 打包的材质贴图，索引...
    /// </summary>
    public Texture[] textures;


}
