/*
 * Checks Home against canned login (700) and player (101) answers. Login holds the login bonus, a
 * daily mission and a gold value. The tests check announcements, daily quest and bonus, the daily
 * claim, renaming, the profile exp, the ticker and the rewarded video button. The last test checks
 * the EP timer from the server time. Each test patches the answers it needs and reads dumped
 * screens, the last screen and requests.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
	public class HomeTests
	{
		/// <summary>
		/// The top anchor that holds the daily quest, bonus, profile and video buttons.
		/// </summary>
		const string Top = "_GameEntry/2dGUIRoot/2dGUI_Camera/2dGUI_Anchor-Top/";
		// NC_LOGIN's answer: login bonus 1 taken, 2 to take; daily mission 1 done (3 of 3); 50 gold.
		const string Login = "[{\"cmd\": 701, \"data\": {\"0\": {\"0\": 1}, \"1\": {}, \"2\": {\"0\": 1, \"1\": 2}, \"3\": {}, \"4\": {\"2\": 2}}},"
			+ "{\"cmd\": 1050, \"data\": {\"0\": {\"1\": {\"0\": 3, \"1\": 0, \"2\": 0}}}},"
			+ "{\"cmd\": 104, \"data\": {\"0\": 6, \"1\": 50, \"2\": 0}}]";

		[Fact]
		public void HomeShowsAnnouncementsDailyQuestsAndLoginBonus()
		{
			var run = new PlayRun();
			run.Replies["700"] = Login;
			// Raises the player from level 5 with 1200 exp to level 10 with 4500 exp, which the
			// top label shows as Lv.10.
			run.Replies["101"] = run.Replies["101"].Replace("\"1\": 5, \"2\": 1200,", "\"1\": 10, \"2\": 4500,");
			run.Run(PlayRun.StartToHome + "screen\nclick " + PlayRun.Center + "UIAnnounce(Clone)/MainFrame/CloseBtn\nwait 1\n"
				+ "click " + Top + "UIDailyQuestBtn(Clone)\nwait 1\nclick " + Top + "UIbonusBtn(Clone)\nwait 1\nscreen");
			Assert.Contains(run.Output.Split('\n'), l => l.EndsWith("UIAnnounce(Clone)/SV_AnnounceList/svi00/Word/Label_infotitle = Welcome"));
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":700,"));
			Assert.Equal("Lv.10", run.Label("Label_PlayerLevel"));
			Assert.Equal("Clear 3 stages", run.Label("Label_itemName"));
			Assert.Equal("3/3", run.Label("Label_itemshow"));
			Assert.Equal("December login bonus", run.Label("UILoginReward_day(Clone)/MainFrame/Label_title"));
			Assert.Equal("x5", run.Label("item_2/Label_Count"));
		}

		[Fact]
		public void DailyClaimAndRenameSendTheirRequests()
		{
			string msg = PlayRun.Center + "UI_MessageBox2(Clone)/";
			string name = PlayRun.Center + "UIName(Clone)/main/";
			var run = new PlayRun();
			run.Replies["700"] = Login;
			// The claim answer (106 with 27) sets kind 28 to 1, shown in the reward box as x500.
			run.Replies["106_27"] = "[{\"cmd\": 104, \"data\": {\"0\": 28, \"1\": 1, \"2\": 0}}]";
			// The rename answer sets kind 12 to Bella, which the name label then shows.
			run.Replies["109"] = "[{\"cmd\": 104, \"data\": {\"0\": 12, \"1\": \"Bella\", \"2\": 0}}]";
			run.Run(PlayRun.StartToHome + "click " + PlayRun.Center + "UIAnnounce(Clone)/MainFrame/CloseBtn\nwait 1\n"
				+ "click " + Top + "UIDailyQuestBtn(Clone)\nwait 1\nclick " + PlayRun.Right + "UIEverydayQuest(Clone)/SV/Grid/Item_EverydayQuest111\nwait 2\nscreen\n"
				+ "click " + Top + "UISubPlayerInfo(Clone)/NameLabel\nwait 1\nclick " + PlayRun.Right + "UISeeMyInfo-t(Clone)/Personal/changeNameBtn\nwait 1\n"
				+ "click " + msg + "Colliders/2btn_yes\nwait 1\ntype " + name + "Input_search badword1\nclick " + name + "2btn/Button_ok\nwait 1\nscreen\n"
				+ "click " + msg + "Colliders/1btn_yes\nwait 1\ntype " + name + "Input_search Bella\nclick " + name + "2btn/Button_ok\nwait 2\nscreen");
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":106,") && r.Contains("{\"0\":27,\"1\":1}"));
			Assert.Contains(run.Output.Split('\n'), l => l.EndsWith("UIAchievementReward_1(Clone)/Main/rewardItem0/Label_Number = x500"));
			Assert.Contains(run.Output.Split('\n'), l => l.EndsWith("UI_MessageBox2(Clone)/UI/Main/Label_content = This name cannot be used."));
			// badword1 is refused without a request, so the only rename request sent is Bella's.
			Assert.Single(run.Requests, r => r.StartsWith("{\"cmd\":109,"));
			Assert.Contains("\"Bella\"", run.Requests.First(r => r.StartsWith("{\"cmd\":109,")));
			Assert.Equal("Bella", run.Label("NameLabel/Text_title"));
		}

		[Fact]
		public void ProfileAboveLevelTenShowsTheExpOfTheLevel()
		{
			var run = new PlayRun();
			// Sets level 12 with 7000 exp.
			run.Replies["101"] = run.Replies["101"].Replace("\"1\": 5, \"2\": 1200,", "\"1\": 12, \"2\": 7000,");
			run.Run(PlayRun.StartToHome + "click " + PlayRun.Center + "UIAnnounce(Clone)/MainFrame/CloseBtn\nwait 1\nclick " + Top + "UISubPlayerInfo(Clone)/NameLabel\nwait 1\nscreen");
			// Level 12 starts at 6600 exp, level 13 at 7800.
			Assert.Equal("400 / 1200", run.Label("Personal/teamExpLabel"));
		}

		[Fact]
		public void TickerAndRewardedVideoFollowTheServer()
		{
			var run = new PlayRun();
			// useReconnect is not set here. rewardVideoBtn shows the button, kind 18 at 3 makes it
			// read FREE, and the ticker entry carries its text.
			run.Replies["700"] = "[{\"cmd\": 117, \"data\": {\"0\": {\"rewardVideoBtn\": true}}}, {\"cmd\": 105, \"data\": {\"0\": 18, \"1\": 3, \"2\": 0}},"
				+ "{\"cmd\": 1350, \"data\": {\"0\": {\"1\": {\"0\": 2000000000, \"1\": 100, \"2\": \"Maintenance at noon\"}}}}]";
			// The video answer sets kind 18 to 0, after which the button label is gone.
			run.Replies["106_47"] = "[{\"cmd\": 105, \"data\": {\"0\": 18, \"1\": 0, \"2\": 0}}]";
			run.Run(PlayRun.StartToHome + "screen\nclick " + Top + "UIADBtn(Clone)\nwait 2\nscreen");
			Assert.Contains(run.Output.Split('\n'), l => l.EndsWith("UIADBtn(Clone)/Dynamic/BTN/Label = FREE"));
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":106,") && r.Contains("\"0\":47"));
			Assert.Null(run.Label("UIADBtn(Clone)/Dynamic/BTN/Label"));
			Assert.Equal("Maintenance at noon", run.Label("UIBroadcast(Clone)/Label"));
		}

		// EP 30 of 60, its last point 280 seconds before the server's time (kind 29); a point comes every 300 seconds (formula row 400).
		[Fact]
		public void EpComesBackOverTime()
		{
			const string Ep = "UIHomeInfo(Clone)/EP/";
			var run = new PlayRun();
			// The last point at 1699999720 is 280 seconds before the server time 1700000000, so
			// the next point is 20 seconds off.
			run.Replies["101"] = run.Replies["101"].Replace("\"5\": 0,", "\"5\": 1699999720,").TrimEnd().TrimEnd(']')
				+ ",{\"cmd\": 104, \"data\": {\"0\": 29, \"1\": 1700000000, \"2\": 0}}]";
			run.Run(PlayRun.StartToHome + "screen\nwait 5\nscreen\nwait 12\nscreen");
			string[] screens = run.Output.Split("--- screen\n");
			// Reads the seconds from the EP timer's label after " = ", dropping the trailing s. It
			// is only used on the first two screens, while the value is under a minute.
			int Left(string screen) => int.Parse(screen.Split('\n').First(l => l.Contains(Ep + "EPtimeLabel = ")).Split(" = ")[1].TrimEnd('s'));
			// The timer counts down the five seconds waited, then the point comes and the next one is 300 seconds off.
			Assert.Contains(Ep + "EPLabel = 30\n", screens[2]);
			// About 20 then about 15 seconds left: five seconds of waiting, give or take one.
			Assert.InRange(Left(screens[1]) - Left(screens[2]), 4, 6);
			Assert.Equal("31", run.Label(Ep + "EPLabel"));
			// After 17 more seconds the point came at about 20 seconds, so EP is 31 and the next
			// point is under 300 seconds off, in the 4-minute range.
			Assert.StartsWith("4m ", run.Label(Ep + "EPtimeLabel"));
		}
	}
}
