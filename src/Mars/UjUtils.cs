using System;
using UnityEngine;

namespace Mars
{
	public class UjUtils
	{
		/// <summary>
		/// Where MemFree is called from; every kind frees the same way.
		/// </summary>
		public enum eMemFree
		{
			Normal,
			All,
			Everything,
			ASSET,
			UNLOADED_ASSET,
			AreaSwitch,
			DownloadFinish,
			Explore,
			Happy_Wnd,
			LEVEL_SIX,
			MEM_3,
			MEM_NORMAL,
			NormalLevel,
			ProcTeam,
			ZONE,
			eInGame,
		}

		/// <summary>
		/// Unloads the assets nothing uses any more and collects the garbage.
		/// </summary>
		public static void MemFree(UjUtils.eMemFree kind = UjUtils.eMemFree.Normal)
		{
			Resources.UnloadUnusedAssets();
			GC.Collect();
		}

		/// <summary>
		/// A file's full path as the editor's asset path, from its "Assets/" folder on.
		/// </summary>
		public static string GetTargetLocalPath(string path)
		{
			path = path.Replace('\\', '/');
			int index = path.IndexOf("Assets/");
			return index < 0 ? path : path.Substring(index);
		}
	}
}
