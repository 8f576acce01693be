/*
 * Collects asset and folder paths: constant project-relative paths, plus static paths built from
 * Application.dataPath when the class is first used.
 */
using UnityEngine;
using System.IO;

public class ResourcesPath
{
    public const string shaderListPrefabPath = "Assets/_art/ShaderList.prefab";
    public const string ufxTexturePackInfoPath = "Assets/_art/Fx/TexturePackList.prefab";
    public const string designAsset = "Assets/_design/json_pack/";

    public static string verholder_io_android = "Assets/ver/abVersionHolder.asset";
    public static string verholder_web = "Assets/ver/abVersionHolder.asset";

    public static string scene_io = Application.dataPath + "/_scenes/stage/";

    public static string design_io = Application.dataPath + "/_design/json_pack/";

	/// <summary>
	/// Static initializers run in text order, so formSource must stay above configSource and
	/// config_io. On Windows this yields "\_design\config/", which mixes separators.
	/// </summary>
	private static string formSource = string.Format( "{0}_design{1}", Path.DirectorySeparatorChar, Path.DirectorySeparatorChar );
	private static string configSource = string.Format( "{0}config/", formSource);
	public static string config_io =  string.Format( "{0}{1}", Application.dataPath, configSource);

	/// <summary>
	/// Recomputed on every read, so it follows any change to BuildAssetStr.BuildAssetOutputPath.
	/// </summary>
	public static string Ab_shader { get { return string.Format("{0}shader/shaderList", BuildAssetStr.BuildAssetOutputPath); } }

	public static string design_io_xls { get { return (Application.dataPath + "/_design/xls_output/"); } }
}
