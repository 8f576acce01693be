/*
 * Runs the sign-in flows as scripted game sessions and checks what the client sent and what the
 * screen shows. Each test sets environment values and canned replies keyed by request cmd on a
 * PlayRun, then runs a script of wait, click and screen steps. Afterwards it inspects the recorded
 * requests and the labels of the last screen. The LINE test points the run at a temporary copy of
 * Resources with edited settings and deletes that copy afterwards.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Game.Tests
{
	public class SignInTests
	{
		/// <summary>
		/// Path prefix of the server-list panel, under which the login buttons are clicked.
		/// </summary>
		const string Login = PlayRun.Center + "dev_Panel_ServerList(Clone)/";
		/// <summary>
		/// Waits for the start page and taps it, then waits a second before a login button is
		/// clicked.
		/// </summary>
		const string ToLogin = "wait 5\nclick " + PlayRun.Center + "UIStartPage(Clone)/Sprite_startpage\nwait 1\n";

		[Fact]
		public void AFacebookLoginSendsTheSnsLoginAndReachesHome()
		{
			var run = new PlayRun();
			run.Environment["GAME_SNS_USER"] = "fbuser";
			// The account string in the reply to the SNS login (cmd 4) is what the cmd 1 login
			// must then carry.
			run.Replies["4"] = "[{\"cmd\": 5, \"data\": {\"account\": \"hashed-fbuser\"}}]";
			run.Run(ToLogin + "click " + Login + "btLoginFB\nwait 1\nclick " + Login + "SNSLogin/FacebookBtn\nwait 5\nscreen");

			// The token is the GAME_SNS_USER value set above, sent with platform 1.
			Assert.Contains("{\"cmd\":4,\"key\":0,\"data\":{\"platform\":1,\"token\":\"fbuser\"}}", run.Requests);
			// Assert.Single fails on zero or several cmd 1 requests. The login goes out with empty
			// pid and password and the account from the cmd 4 reply.
			Assert.Contains("\"data\":{\"platform\":1,\"pid\":\"\",\"password\":\"\",\"account\":\"hashed-fbuser\"", Assert.Single(run.Requests, r => r.StartsWith("{\"cmd\":1,")));
			Assert.Equal("12345", run.Label("UIHomeInfo(Clone)/Money/MoneyLabel"));
		}

		[Fact]
		public void AFailedLineSignInStaysOnTheStartPage()
		{
			// The LINE platform: a copy of Resources/ whose settings name it and a LINE app id.
			string res = Path.Combine(Path.GetTempPath(), "res-" + Guid.NewGuid().ToString("N"));
			try
			{
				// Each file keeps its path relative to Resources, so the copy is a full tree the
				// run can load instead.
				foreach (string f in Directory.GetFiles(Path.Combine(PlayRun.Root, "Resources"), "*", SearchOption.AllDirectories))
				{
					string to = Path.Combine(res, Path.GetRelativePath(Path.Combine(PlayRun.Root, "Resources"), f));
					Directory.CreateDirectory(Path.GetDirectoryName(to));
					File.Copy(f, to);
				}
				File.AppendAllText(Path.Combine(res, "ApplicationSetting.txt"), "\nSocialPlatform=14\n");
				// Replace changes nothing unless the file holds exactly "LineAppID=\n", so the app
				// id is set only on an empty entry.
				File.WriteAllText(Path.Combine(res, "ProjSetting.txt"), File.ReadAllText(Path.Combine(res, "ProjSetting.txt")).Replace("LineAppID=\n", "LineAppID=local\n"));
				var run = new PlayRun();
				run.Environment["GAME_RESOURCES"] = res;
				run.Environment["GAME_SNS_FAIL"] = "1";
				run.Run(ToLogin + "click " + Login + "btLoginLINE\nwait 1\nclick _GameEntry/2dGUIRoot/2dGUI_Camera/2dGUI_Anchor-Top/UICopyRight(Clone)/Main/Button_agree\nwait 3\nscreen");

				// With the SNS step failing, no request reaches the server and the LINE button
				// keeps its label.
				Assert.Empty(run.Requests);
				Assert.Equal("LINE Login", run.Label("dev_Panel_ServerList(Clone)/btLoginLINE/Label"));
				Assert.DoesNotContain(run.Screen, l => l.Contains("UICopyRight(Clone)") || l.Contains("UIHomeInfo(Clone)"));
			}
			finally
			{
				// Runs on failed assertions too, removing the copied tree recursively.
				Directory.Delete(res, true);
			}
		}

		[Fact]
		public void BindingFacebookFromTheProfileSendsTheBindRequest()
		{
			var run = new PlayRun();
			run.Environment["GAME_SNS_USER"] = "fbuser";
			run.Replies["6"] = "[{\"cmd\": 7, \"data\": {\"result\": 0}}]";
			run.Run(PlayRun.StartToHome + "click _GameEntry/2dGUIRoot/2dGUI_Camera/2dGUI_Anchor-Top/UISubPlayerInfo(Clone)/NameLabel\nwait 1\n"
				+ "click " + PlayRun.Right + "UISeeMyInfo-t(Clone)/Personal/idLockBtn\nwait 3\nscreen");

			// The bind request carries the SNS token, option 0 and the player's pid "1001".
			Assert.EndsWith("\"data\":{\"platform\":1,\"token\":\"fbuser\",\"option\":0,\"pid\":\"1001\"}}", Assert.Single(run.Requests, r => r.StartsWith("{\"cmd\":6,")));
			Assert.Equal("Account bound", run.Label("UI_MessageBox2(Clone)/UI/Main/Label_content"));
		}
	}
}
