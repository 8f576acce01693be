/// <summary>
/// Where the bundle build puts its output in the project; the folders under it are those of
/// AssetbundlePath.
/// </summary>
public class BuildAssetStr
{
	public const string BuildAssetOutputPath = "Assets/_bundles/";
	public const string AvatarOutPath = BuildAssetOutputPath + "avatar/";
}
