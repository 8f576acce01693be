/// <summary>
/// Where each kind of asset bundle is fetched from: a folder under the patch host. The patch host
/// is UjApplicationSetting.PatchHost unless it has been set.
/// </summary>
public class AssetbundlePath
{
	private static string _patchHost = null;

	public static string PatchHost
	{
		get { return _patchHost ?? UjApplicationSetting.PatchHost; }
		set { _patchHost = value; }
	}

	/// <summary>
	/// Back to the patch host of the settings.
	/// </summary>
	public static void resetPatchHost()
	{
		_patchHost = null;
	}

	public static string designJsonPack { get { return PatchHost + "json_pack/"; } }
	public static string guiPath { get { return PatchHost + "gui/"; } }
	public static string iconPath { get { return PatchHost + "icon/"; } }
	public static string audioPath { get { return PatchHost + "audio/"; } }
	public static string AvatarPath { get { return PatchHost + "avatar/"; } }
	public static string UFXPath { get { return PatchHost + "ufx/"; } }
	public static string ShaderPath { get { return PatchHost + "shader/"; } }
	public static string GameEventPath { get { return PatchHost + "gameevent/"; } }
	public static string scenePath { get { return PatchHost + "scene/"; } }
}
