// Starts the game as Play does, as its own process, on a reply folder the test writes, with a command
// script on standard input; keeps what `screen` printed and the requests the server stand-in received.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Game.Tests
{
	public class PlayRun
	{
		public const string Center = "_GameEntry/2dGUIRoot/2dGUI_Camera/2dGUI_Anchor-Center/";
		public const string Right = "_GameEntry/2dGUIRoot/2dGUI_Camera/2dGUI_Anchor-Right/";
		public const string Bottom = "_GameEntry/2dGUIRoot/2dGUI_Camera/2dGUI_Anchor-Bottom/";
		public const string StartToHome = "wait 5\nclick " + Center + "UIStartPage(Clone)/Sprite_startpage\nwait 1\nclick " + Center + "dev_Panel_ServerList(Clone)/btLoginByOneClick\nwait 5\n";

		public readonly Dictionary<string, string> Replies = new Dictionary<string, string>();
		public string PrefsFolder;
		// The scene Play starts in; the start scene when null.
		public string Scene;
		public readonly Dictionary<string, string> Environment = new Dictionary<string, string>();
		public string Output = "";
		public string Errors = "";

		// The reply folder shipped with the server stand-in: a player whose login takes the chain to Home.
		public PlayRun()
		{
			foreach (string f in Directory.GetFiles(Path.Combine(Root, "stubs/GameServer/replies"), "*.json"))
				Replies[Path.GetFileNameWithoutExtension(f)] = File.ReadAllText(f);
		}

		// A rival's team of one level-1 card, as the enter answers of a PVP, arena or war fight give it, and the reward of the
		// rival fight's event 2001 (300 money) that comes with the answer.
		public const string RivalTeam = "{\"1\":{\"0\":7,\"1\":{\"0\":10000300,\"1\":1},\"2\":{}}}";
		public const string RivalReward = "{\"cmd\":208,\"data\":{\"0\":2001,\"1\":0,\"2\":300,\"3\":{},\"4\":{}}}";

		// The login's player gets two level-9 cards (uids 1 and 2) and the decks given (the deck list's JSON); the
		// attribute check that a won fight asks for passes.
		public PlayRun Team(string decks)
		{
			Replies["101"] = Replies["101"].Replace("{\"cmd\": 400, \"data\": {\"0\": {}}}", "{\"cmd\": 400, \"data\": {\"0\": {\"1\": {\"0\": 10000100, \"1\": 9}, \"2\": {\"0\": 10000200, \"1\": 9}}}}")
				.Replace("{\"cmd\": 450, \"data\": {\"0\": {}}}", "{\"cmd\": 450, \"data\": {\"0\": " + decks + "}}");
			Replies["1551"] = "[{\"cmd\":1551,\"data\":{\"0\":true}}]";
			return this;
		}

		public static string Root { get { return Path.GetFullPath(Path.Combine(Here(), "../../..")); } }

		static string Here([CallerFilePath] string path = "") { return path; }

		public PlayRun Run(string script)
		{
			string folder = Path.Combine(Path.GetTempPath(), "play-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(folder);
			foreach (var r in Replies) File.WriteAllText(Path.Combine(folder, r.Key + ".json"), r.Value);
			var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Play.dll") + "\" \"" + folder + "\" " + Scene)
			{
				WorkingDirectory = Root, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
			};
			start.Environment["GAME_PREFS_DIR"] = PrefsFolder ?? Path.Combine(folder, "prefs");
			start.Environment.Remove("GAME_SERVER_PORT");
			foreach (var e in Environment) start.Environment[e.Key] = e.Value;
			using (Process p = Process.Start(start))
			{
				var err = p.StandardError.ReadToEndAsync();
				p.StandardInput.Write(script + "\nquit\n");
				p.StandardInput.Close();
				Output = p.StandardOutput.ReadToEnd();
				Errors = err.Result;
				p.WaitForExit();
			}
			Directory.Delete(folder, true);
			return this;
		}

		// The lines of the last `screen`.
		public string[] Screen
		{
			get
			{
				int at = Output.LastIndexOf("--- screen\n", StringComparison.Ordinal);
				return at < 0 ? new string[0] : Output.Substring(at).Split('\n').Skip(1).TakeWhile(l => l != "---").ToArray();
			}
		}

		public string Label(string pathEnd)
		{
			string line = Screen.FirstOrDefault(l => l.Contains(pathEnd + " = "));
			return line == null ? null : line.Substring(line.IndexOf(" = ", StringComparison.Ordinal) + 3);
		}

		// The requests the server received, as their JSON bodies.
		public string[] Requests
		{
			get { return Errors.Split('\n').Where(l => l.StartsWith("request ")).Select(l => l.Substring(8)).ToArray(); }
		}
	}
}
