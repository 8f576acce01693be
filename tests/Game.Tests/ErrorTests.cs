/*
 * Replaces a server answer to show three error paths, each checked through its message box and
 * what Yes does afterwards. The paths are a money shortage, a new asset version, and a request
 * lost while the server is stopped.
 */
using Xunit;

namespace Game.Tests
{
	public class ErrorTests
	{
		[Fact]
		public void AMoneyShortageAnswerShowsItsMessageAndYesOpensAddMoney()
		{
			PlayRun run = new PlayRun();
			// The login answer is turned into a cmd 108 error with code -7, which the game shows
			// as the coin shortage box.
			run.Replies["700"] = "[{\"cmd\": 108, \"data\": {\"0\": -7, \"1\": {}}}]";
			run.Run(PlayRun.StartToHome + "screen\nclick " + PlayRun.Center + "UI_MessageBox2(Clone)/Colliders/1btn_yes\nwait 1\nscreen");
			Assert.Contains("UI_MessageBox2(Clone)/UI/Main/Label_content = Not enough coins. Get more?", run.Output);
			Assert.Equal("Get coins", run.Label("UIAddmoney(Clone)/Main/Label_title"));
			Assert.Null(run.Label("UI_MessageBox2(Clone)/UI/Main/Label_content"));
		}

		[Fact]
		public void ANewAssetVersionAnswerRestartsTheChainFromVersionOnYes()
		{
			PlayRun run = new PlayRun();
			run.Replies["700"] = "[{\"cmd\": 112, \"data\": {\"0\": 2, \"1\": \"1.0.1\"}}]";
			run.Run(PlayRun.StartToHome + "screen\nclick " + PlayRun.Center + "UI_MessageBox2(Clone)/Colliders/1btn_yes\nwait 5");
			Assert.Contains("UI_MessageBox2(Clone)/UI/Main/Label_content = The game data has been updated. Please log in again.", run.Output);
			// Splitting on the log line and subtracting one counts it: twice means one load at
			// start and one more after Yes restarted the chain.
			Assert.Equal(2, run.Errors.Split("LoadingDesign complete").Length - 1);
		}

		[Fact]
		public void ARequestToAStoppedServerShowsTheRetryBoxAndIsSentAgainOnRetry()
		{
			PlayRun run = new PlayRun();
			// Appends a cmd 117 entry with useReconnect to the end of the login reply's array,
			// after removing its closing bracket.
			run.Replies["101"] = run.Replies["101"].TrimEnd().TrimEnd(']') + ", {\"cmd\": 117, \"data\": {\"0\": {\"useReconnect\": true}}}]";
			run.Run(PlayRun.StartToHome + "server stop\nclick " + PlayRun.Bottom + "UIHomeBtn(Clone)/Static/FriendBtn\nwait 5\nscreen\n"
				+ "server start\nclick " + PlayRun.Center + "UI_MessageBox2(Clone)/Colliders/1btn_yes\nwait 3");
			Assert.Contains("UI_MessageBox2(Clone)/UI/Main/Label_content = The connection timed out. Try again?", run.Output);
			// The friend list request 106 with 28 is the last one sent, so it went out again once
			// the server was back and Retry was clicked.
			Assert.Equal("{\"cmd\":106,\"key\":4,\"data\":{\"0\":28,\"1\":0}}", run.Requests[run.Requests.Length - 1]);
		}
	}
}
