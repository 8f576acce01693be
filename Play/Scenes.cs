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
		SceneTable.Register("GameLoad", BuildGameLoad);
		SceneTable.Register("FlippingBook", BuildFlippingBook);
		SceneTable.Register("^GameEntry", () => { });
	}

	// The battle: the camera spot with the main camera, the loader and the state control, the stage root and the
	// area root with its numbered areas.
	static void BuildGameLoad()
	{
		GameObject spot = new GameObject("CameraSpot");
		GameObject cam = new GameObject("Main Camera");
		cam.transform.parent = spot.transform;
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<FingerControl>();
		new GameObject("RootStage").tag = "RootStage";
		GameObject areas = new GameObject("RootArea");
		areas.tag = "RootArea";
		for (int i = 1; i <= 3; i++)
		{
			GameObject area = new GameObject("Area" + i);
			area.transform.parent = areas.transform;
			area.AddComponent<AreaMovePath>();
		}
		// The battle's managers, each on its own object with the prefab fields the scene gives it.
		Engine.CreatePlaceholder("GameFacade").GetComponent<GameFacade>();
		Engine.CreatePlaceholder("UIFacade").GetComponent<UIFacade>();
		Engine.CreatePlaceholder("GameEventMgr").GetComponent<GameEventMgr>();
		Engine.CreatePlaceholder("FriendChaHandler").GetComponent<FriendChaHandler>();
		Engine.CreatePlaceholder("HPBarMgr").GetComponent<HPBarMgr>();
		Engine.CreatePlaceholder("HitValuePlayerMgr").GetComponent<HitValuePlayerMgr>();
		Engine.CreatePlaceholder("PCPosOffset").GetComponent<PCPosOffset>();
		Engine.CreatePlaceholder("ShadowMgr").GetComponent<ShadowMgr>();
		new GameObject("StateControl").AddComponent<StateControl>();
		new GameObject("StartGame").AddComponent<StartGame>();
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
		// The console's text field: its OnGUI keyboard has no input here, so a line typed into this input
		// reaches the console's EvalInputString as its Enter does.
		UIInput consoleInput = new GameObject("DebugConsoleInput").AddComponent<UIInput>();
		consoleInput.transform.parent = entry.transform;
		consoleInput.eventReceiver = entry;
		consoleInput.functionName = "EvalInputString";
		// The CUDLR web console, on the port of GAME_CUDLR_PORT (present only when it is set).
		string cudlrPort = System.Environment.GetEnvironmentVariable("GAME_CUDLR_PORT");
		if (!string.IsNullOrEmpty(cudlrPort))
			entry.AddComponent<CUDLR.Server>().Port = int.Parse(cudlrPort);
		entry.AddComponent<Main>();
	}
}
