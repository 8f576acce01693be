/*
 * Covers reaching home from the start page and the ways login can stop short. The default run must
 * land on home with the player's name, level and money and send cmd 700. A null sub-zone map must
 * not block home. A server error reply to the login must keep the start page up and skip the cmd
 * 101 request. A stopped server must show the connection message and then succeed once restarted.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
	public class StartTests
	{
		[Fact]
		public void LoginReachesHomeWithThePlayersValues()
		{
			PlayRun run = new PlayRun().Run(PlayRun.StartToHome + "screen");
			Assert.Equal("Aria", run.Label("UISubPlayerInfo(Clone)/NameLabel/Text_title"));
			Assert.Equal("Lv.5", run.Label("UISubPlayerInfo(Clone)/NameLabel/Label_PlayerLevel"));
			Assert.Equal("12345", run.Label("UIHomeInfo(Clone)/Money/MoneyLabel"));
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":700"));
		}

		[Fact]
		public void APlayerWithNoSubZonesYetReachesHome()
		{
			PlayRun run = new PlayRun();
			// Swaps the empty cmd 159 map for null to check home still loads.
			run.Replies["101"] = run.Replies["101"].Replace("{\"cmd\": 159, \"data\": {\"0\": {}}}", "{\"cmd\": 159, \"data\": {\"0\": null}}");
			run.Run(PlayRun.StartToHome + "screen");
			Assert.Equal("Aria", run.Label("UISubPlayerInfo(Clone)/NameLabel/Text_title"));
		}

		[Fact]
		public void AServerErrorAtLoginShowsItsMessageAndStaysOnTheStartPage()
		{
			PlayRun run = new PlayRun();
			// Login reply becomes cmd 108 with error code -28, whose message is "This needs VIP.".
			run.Replies["1"] = "[{\"cmd\": 108, \"data\": {\"0\": -28, \"1\": {}}}]";
			run.Run(PlayRun.StartToHome + "screen");
			Assert.Equal("This needs VIP.", run.Label("UI_MessageBox2(Clone)/UI/Main/Label_content"));
			Assert.NotNull(run.Label("UIStartPage(Clone)/Label_Ver"));
			Assert.Null(run.Label("UISubPlayerInfo(Clone)/NameLabel/Text_title"));
			// No cmd 101 request goes out after the failed login.
			Assert.DoesNotContain(run.Requests, r => r.StartsWith("{\"cmd\":101"));
		}

		[Fact]
		public void ALoginThatCannotConnectSaysSoAndTryingAgainReachesHome()
		{
			const string QuickStart = "click " + PlayRun.Center + "dev_Panel_ServerList(Clone)/btLoginByOneClick\n";
			// The server is stopped before the first quick start and started again before the
			// second, with the error box closed in between.
			PlayRun run = new PlayRun().Run("wait 5\nclick " + PlayRun.Center + "UIStartPage(Clone)/Sprite_startpage\nwait 1\nserver stop\n" + QuickStart
				+ "wait 10\nscreen\nclick " + PlayRun.Center + "UI_MessageBox2(Clone)/Colliders/1btn_yes\nwait 1\nserver start\n" + QuickStart + "wait 5\nscreen");
			// Index 1 of the split is the first screen dump, taken while the server was down.
			Assert.Contains("UI_MessageBox2(Clone)/UI/Main/Label_content = The connection failed. Please try again later.\n", run.Output.Split("--- screen\n")[1]);
			Assert.Equal("Aria", run.Label("UISubPlayerInfo(Clone)/NameLabel/Text_title"));
		}
	}
}
