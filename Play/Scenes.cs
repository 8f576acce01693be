// The host's part: the scene table, the objects and behaviours that the game expects each scene to hold
// (no layout, no art).
using UnityEngine;

static class Scenes
{
	public const string Start = "_GameEntry";
	public const string UIRoot = "_GameEntry/2dGUIRoot";

	public static void Register()
	{
		SceneTable.Register(Start, BuildGameEntry);
		SceneTable.Register("Game", () => { });
		SceneTable.Register("GameLoad", () => { });
		SceneTable.Register("FlippingBook", BuildFlippingBook);
		SceneTable.Register("^GameEntry", () => { });
	}

	// The zone book: the ring's centre "Sphere", the "World" holding the books, and the book camera.
	static void BuildFlippingBook()
	{
		new GameObject("Sphere");
		GameObject world = new GameObject("World");
		for (int i = 0; i < 8; i++)
		{
			GameObject book = new GameObject("Book" + i);
			book.transform.parent = world.transform;
			book.transform.position = new Vector3(0, 0, -5);
			book.AddComponent<BoxCollider>().isTrigger = true;
			book.AddComponent<Book>().bookIndex = i;
		}
		GameObject cam = new GameObject("BookCamera");
		cam.transform.position = new Vector3(0, 0, -10);
		cam.AddComponent<Camera>();
		cam.AddComponent<ScrollController>();
	}

	static void BuildGameEntry()
	{
		GameObject entry = new GameObject("_GameEntry");
		GameObject root = new GameObject("2dGUIRoot");
		root.transform.parent = entry.transform;
		root.AddComponent<UIRoot>();
		GameObject cam = new GameObject("2dGUI_Camera");
		cam.transform.parent = root.transform;
		cam.AddComponent<Camera>();
		cam.AddComponent<UITopCamMgr>().uiCam = cam.AddComponent<UICamera>();
		foreach (UIAnchor.Side side in System.Enum.GetValues(typeof(UIAnchor.Side)))
		{
			GameObject anchor = new GameObject("2dGUI_Anchor-" + side);
			anchor.transform.parent = cam.transform;
			anchor.AddComponent<UIAnchor>().side = side;
		}
		entry.AddComponent<DebugConsole>();
		entry.AddComponent<Main>();
	}
}
