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
		// The stage scenes that the sub-zone table names.
		foreach (string stage in new[] { "stage_101", "stage_102", "stage_103", "stage_201", "stage_501", "stage_boss1", "stage_boss2" })
			SceneTable.Register(stage, () => BuildStage());
		// The tutorial's first chapter, whose area names its event itself (no server gives one).
		SceneTable.Register("FirstChapter", () => BuildStage("1000"));
		// The developer tools' scenes (opened in the editor, not loaded by the game).
		SceneTable.Register("FXEditor", BuildFXEditor);
		SceneTable.Register("FXLevel", () => { });
		SceneTable.Register("MagicPreview", BuildMagicPreview);
	}

	// The battle: the camera spot with the main camera, the loader and the state control.
	static void BuildGameLoad()
	{
		BuildCameraSpot();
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

	// The battle camera: the camera spot with the tagged main camera, its finger control and the area walls.
	static void BuildCameraSpot()
	{
		GameObject spot = new GameObject("CameraSpot");
		GameObject cam = new GameObject("Main Camera");
		cam.transform.parent = spot.transform;
		cam.tag = "MainCamera";
		Camera camera = cam.AddComponent<Camera>();
		FingerControl finger = cam.AddComponent<FingerControl>();
		finger.inputCamera = camera;
		finger.selectLine = Engine.CreatePlaceholder("SelectLine").GetComponent<SelectLine>();
		// The area's walls, which follow the camera.
		GameObject wall = new GameObject("AreaWall");
		wall.transform.parent = cam.transform;
		Transform[] walls = new Transform[4];
		for (int i = 0; i < 4; i++)
		{
			walls[i] = new GameObject("Wall" + i).transform;
			walls[i].parent = wall.transform;
		}
		wall.AddComponent<AreaWall>().Walls = walls;
	}

	// A stage (loaded beside GameLoad): the stage root and the area root with its one area, its path, its control and
	// its event root, and the event the area names.
	static void BuildStage(string eventName = GameEventProcessor.noneEventName)
	{
		new GameObject("RootStage").tag = "RootStage";
		GameObject areas = new GameObject("RootArea");
		areas.tag = "RootArea";
		GameObject area = new GameObject("Area1");
		area.transform.parent = areas.transform;
		area.AddComponent<AreaMovePath>();
		area.AddComponent<AreaControl>();
		GameObject eventRoot = new GameObject(StageDefine.eventRootName);
		eventRoot.transform.parent = area.transform;
		GameEventProcessor processor = area.AddComponent<GameEventProcessor>();
		processor.eventRoot = eventRoot.transform;
		processor.eventName = eventName;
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

	// The effect editor: its loaders and players, and the controlled character "Man" (its stage "FXLevel" is loaded
	// additively by FXEditorStageBulider).
	static void BuildFXEditor()
	{
		GameObject editor = new GameObject("FXEditor");
		editor.AddComponent<FXEditorDesignLoader>();
		editor.AddComponent<FXEditorStageBulider>();
		editor.AddComponent<FXEditorAnimationPlayer>();
		editor.AddComponent<UFXEditLoadMagic>();
		editor.AddComponent<UFXEditPlayMagic>();
		GameObject cha = new GameObject("Character");
		cha.AddComponent<CharacterController>();
		cha.AddComponent<UFXCharControl>().Man = new GameObject("Man");
		cha.GetComponent<UFXCharControl>().Man.transform.parent = cha.transform;
	}

	// The magic preview: the battle's camera, state control and party offset, a stage and its area list, MagicGameMgr and
	// the character builders that wait for its tables (a player and an enemy, with a body and a base model).
	static void BuildMagicPreview()
	{
		BuildCameraSpot();
		new GameObject("StateControl").AddComponent<StateControl>();
		new GameObject("PCPosOffset").AddComponent<PCPosOffset>();
		BuildStage();
		GameObject.FindGameObjectWithTag("RootStage").AddComponent<ColliderPathMgr>();
		// The scene's area list, as a battle's StartGame.Load lists it from the stage it loads.
		MapData.Areas = new Transform[] { GameObject.Find("Area1").transform };
		new GameObject("MagicGameMgr").AddComponent<MagicGameMgr>();
		BuildCharacter(CharacterLegion.Player, 10000100);
		BuildCharacter(CharacterLegion.Enemy, 9000001);
	}

	static void BuildCharacter(CharacterLegion legion, int dataID)
	{
		MyGameChaBuilder cha = new GameObject("MyGameChaBuilder" + dataID).AddComponent<MyGameChaBuilder>();
		cha.legion = legion;
		cha.dataID = dataID;
		cha.baseCharacter = Resources.Load("baseCharacter") as GameObject;
		cha.body = Resources.Load("cha_body") as GameObject;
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
