using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

namespace Game.Tests
{
	public class DevToolsTests
	{
		[Fact]
		public void GmLineTypedIntoTheConsoleGoesToTheServer()
		{
			var run = new PlayRun().Run(PlayRun.StartToHome + "type _GameEntry/DebugConsoleInput additem 1001 5\nwait 1");
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":14,") && r.EndsWith("\"data\":{\"cmdstr\":\"additem 1001 5\"}}"));
		}

		// A tool scene started from Play runs its behaviours on placeholder art: the magic preview's starting area and
		// party, the effect editor's loaders.
		[Theory]
		[InlineData("MagicPreview")]
		[InlineData("FXEditor")]
		public void ToolSceneRunsWithoutAnException(string scene)
		{
			var run = new PlayRun { Scene = scene }.Run("wait 3");
			Assert.DoesNotContain("Exception", run.Errors);
		}

		// The CUDLR server answers from the game's frames, so it is asked while the game runs.
		[Fact]
		public async Task CudlrListsTheRunningGamesObjects()
		{
			var free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			var run = new PlayRun();
			run.Environment["GAME_CUDLR_PORT"] = port.ToString();
			Task playing = Task.Run(() => run.Run(PlayRun.StartToHome + "wait 600"));
			string list = "";
			using (var http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) })
				while (!playing.IsCompleted && !list.Contains("UIHomeBtn(Clone)"))
				{
					try { list = await http.GetStringAsync("http://127.0.0.1:" + port + "/object/list.json"); }
					catch (Exception) { }
					await Task.Delay(100);
				}
			await playing;
			Assert.StartsWith("[\"_GameEntry\", \"2dGUIRoot\", ", list);
			Assert.Contains("\"UIHomeBtn(Clone)\"", list);
		}
	}
}
