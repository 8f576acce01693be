namespace EldaTor
{
	using UnityEngine;

	/// <summary>
	/// Base of the game's start behaviour (Main): the managers every part of the game reaches
	/// through it.
	/// </summary>
	public class MainBaseBehaviour : MonoBehaviour
	{
		public static GameProcMgr procMgr;
		public static Mars.NetManager netMgr;

		//! Where the UJ web view goes (3 = MyCard payment, 5 = customer service) and how it is shown.
		public static int ujPluginRedirectNo = 0;
		public static int ujPluginShowType = 0;

		/// <summary>
		/// Asks for the token that opens the UJ web view at ujPluginRedirectNo. This build has no
		/// such web view plug-in, so nothing opens (the MyCard purchase stays unpaid).
		/// </summary>
		public static void RequestGetWebviewUjToken()
		{
			Debug.Log(string.Format("MainBaseBehaviour::RequestGetWebviewUjToken: redirect {0}, show type {1}: no web view", ujPluginRedirectNo, ujPluginShowType));
		}
	}
}
