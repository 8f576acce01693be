namespace DALMEBEX.BASE
{
	/// <summary>
	/// What the scene objects belong to: the level that SceneMgr has loaded last.
	/// </summary>
	public class SceneObjsMgr
	{
		public static readonly SceneObjsMgr instance = new SceneObjsMgr();

		public string sLevel = string.Empty;
	}
}
