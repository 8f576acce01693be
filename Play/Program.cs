// The host's part (what the Unity player does): starts the game-server stand-in on a reply folder,
// registers the scenes with the engine stand-in, loads the start scene, runs frames and reads the
// typed commands click / press / type / drag / key / wait / server / screen / quit from standard input.
using System;
using System.Globalization;
using UnityEngine;

static class Program
{
	const int SettleFrames = 15;
	const int DragFrames = 10;
	static GameServer.ReplyServer server;

	static int Main(string[] args)
	{
		if (args.Length < 1)
		{
			Console.Error.WriteLine("usage: Play <reply folder> [scene]");
			return 2;
		}
		int port;
		int.TryParse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT"), out port);
		server = new GameServer.ReplyServer(args[0], port);
		Environment.SetEnvironmentVariable("GAME_SERVER_PORT", server.Start().ToString());
		Scenes.Register();
		// A second argument starts in that scene, as the Unity editor opens a scene.
		UnityEngine.Engine.LoadScene(args.Length > 1 ? args[1] : Scenes.Start);
		Frames(SettleFrames);
		string line;
		while (!UnityEngine.Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] word = Words(line.Trim());
			if (word.Length == 0) continue;
			if (word[0] == "quit") break;
			try
			{
				Run(word);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(line + ": " + e.Message);
			}
			Console.Out.Flush();
		}
		server.Stop();
		PlayerPrefs.Save();
		return 0;
	}

	static void Run(string[] word)
	{
		switch (word[0])
		{
			case "wait":
				Frames((int)Math.Ceiling(float.Parse(word[1], CultureInfo.InvariantCulture) * 30));
				return;
			case "server":
				// The game server going away and coming back, as a tester would stop and start it.
				if (word[1] == "stop") server.Stop(); else server.Start();
				return;
			case "screen":
				Console.WriteLine("--- screen");
				GameObject root = GameObject.Find(Scenes.UIRoot);
				if (root != null) Print(root.transform, Scenes.UIRoot);
				// And what the scene's other root objects show, as the opening's cutscene holds its own captions.
				foreach (GameObject top in GameObject.FindObjectsOfType<GameObject>())
					if (top.transform.parent == null && top.name != "_GameEntry") Print(top.transform, top.name);
				Console.WriteLine("---");
				return;
			case "key":
				// A device key (Android's back key is Escape), down for one frame.
				UnityEngine.Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), word[1]));
				Frames(SettleFrames);
				return;
		}
		GameObject go = GameObject.Find(word[1]);
		if (go == null) throw new Exception("no object at " + word[1]);
		// A prefab's part that this lookup has only now made holds nothing yet: it is on screen for a frame, in which its
		// window gives it what the window gives each of its parts (a forwarder), before the tap reaches it.
		if (word[0] != "type" && go.GetComponents<Component>().Length == 1) Frames(1);
		switch (word[0])
		{
			case "click":
				UICamera.Notify(go, "OnPress", true);
				UICamera.Notify(go, "OnPress", false);
				UICamera.Notify(go, "OnClick", null);
				break;
			case "press":
				UICamera.Notify(go, "OnPress", true);
				Frames((int)Math.Ceiling(float.Parse(word[2], CultureInfo.InvariantCulture) * 30));
				UICamera.Notify(go, "OnPress", false);
				break;
			case "drag":
				// A finger down on the first object's screen point, moved over frames to the second's and lifted there.
				GameObject to = GameObject.Find(word[2]);
				if (to == null) throw new Exception("no object at " + word[2]);
				Vector3 from = Camera.main.WorldToScreenPoint(go.transform.position), end = Camera.main.WorldToScreenPoint(to.transform.position);
				// The finger is on the world, on no widget: NGUI hovers nothing under it.
				UICamera.hoveredObject = null;
				UnityEngine.Engine.SetTouch(TouchPhase.Began, from);
				for (int i = 1; i <= DragFrames; i++)
				{
					Frames(1);
					UnityEngine.Engine.SetTouch(TouchPhase.Moved, Vector3.Lerp(from, end, i / (float)DragFrames));
				}
				Frames(1);
				UnityEngine.Engine.SetTouch(TouchPhase.Ended, end);
				break;
			case "type":
				UIInput input = go.GetComponent<UIInput>();
				input.value = word.Length > 2 ? word[2] : string.Empty;
				input.Submit();
				break;
			default:
				throw new Exception("unknown command");
		}
		Frames(SettleFrames);
	}

	// A path may hold spaces: `click` takes the rest of the line, `press` all but its last word, `type` and `drag` their first word.
	static string[] Words(string line)
	{
		string[] word = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (word.Length < 2 || word[0] == "click" || word[0] == "wait") return word;
		int at = word[0] == "press" ? word[1].LastIndexOf(' ') : word[1].IndexOf(' ');
		return at < 0 ? word : new[] { word[0], word[1].Substring(0, at), word[1].Substring(at + 1) };
	}

	static void Frames(int count)
	{
		for (int i = 0; i < count && !UnityEngine.Engine.QuitRequested; i++)
			UnityEngine.Engine.Step();
	}

	static void Print(Transform t, string path)
	{
		if (!t.gameObject.activeInHierarchy) return;
		// GetComponents, as GetComponent would add a part to a placeholder.
		foreach (UILabel label in t.GetComponents<UILabel>())
			if (label.enabled && !string.IsNullOrEmpty(label.text))
				Console.WriteLine(path + " = " + label.text.Replace("\n", "\\n"));
		foreach (UISprite sprite in t.GetComponents<UISprite>())
			if (sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName))
				Console.WriteLine(path + " [" + sprite.spriteName + "]");
		for (int i = 0; i < t.childCount; i++)
			Print(t.GetChild(i), path + "/" + t.GetChild(i).name);
	}
}
