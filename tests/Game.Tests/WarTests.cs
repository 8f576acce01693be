/*
 * Drives the criticality war through PlayRun. War seeds the login and war replies around one stage
 * in progress, takes each test's enter answer and extra script, and runs it. Tests then check the
 * last screen's labels, lines anywhere in Output and the logged requests. Fight extends Index
 * through joining and tapping the only rival.
 */
using Xunit;

namespace Game.Tests
{
	public class WarTests
	{
		const string Center = PlayRun.Center;
		/// <summary>
		/// Ends in a newline so later commands can follow the index screen.
		/// </summary>
		const string Index = PlayRun.StartToHome + "click " + PlayRun.Bottom + "UIHomeBtn(Clone)/Static/PVPBtn\nwait 1\nclick " + PlayRun.Right + "UI_WarPanel_test(Clone)/War/Grid/06_CriticalityWar\nwait 3\nscreen\n";
		const string Fight = Index + "click " + Center + "UI_CriticalityWarIndex(Clone)/Button_Join\nwait 3\nscreen\nclick " + Center + "UICriticalityWarFight(Clone)/Enemyinfo_1/Btn_Fight\nwait 0.5\nscreen";

		// A player in war team 1 (decks 1 and 2 each the given one) on the second of the stages 81, 82, 83 (team 2 won stage 81, stage 82
		// stands 0:0), with one rival; the script goes on with what is given. A war whose activity ended at the given time is not on.
		static PlayRun War(string enterAnswer, string deck = "{}", string then = "", string script = Fight, string warEnd = "2000000000")
		{
			PlayRun run = new PlayRun().Team("{\"1\": " + deck + ", \"2\": " + deck + "}");
			// Trims whitespace, then the login answer's closing bracket, so a 117 message and an
			// 850 message fit in the same array; activity 80 there ends at warEnd.
			run.Replies["101"] = run.Replies["101"].TrimEnd().TrimEnd(']')
				+ ",{\"cmd\":117,\"data\":{\"0\":{\"war\":true}}},{\"cmd\":850,\"data\":{\"0\":1,\"1\":{\"80\":{\"0\":" + warEnd + "},\"82\":{\"0\":2000000000}}}}]";
			// Stage 81 is won by team 2 and stage 82 stands 0 to 0, which the index shows as 50%
			// on each side.
			run.Replies["1901"] = "[{\"cmd\":1902,\"data\":{\"0\":\"OK\",\"1\":80,\"2\":82,\"3\":2,\"4\":1,\"5\":{\"81\":{\"0\":2}},\"6\":{\"82\":{\"1\":0,\"2\":0}},\"7\":{},\"8\":0}}]";
			// The lone rival, 4001 named Foe; its field "12" holds 20, the points a won fight's
			// result shows.
			run.Replies["1903"] = "[{\"cmd\":1904,\"data\":{\"0\":\"OK\",\"1\":82,\"2\":{\"4001\":{\"0\":\"Foe\",\"1\":10,\"4\":10000100,\"5\":10000200,\"6\":10000300,\"7\":10000400,\"12\":20}},\"3\":{\"1\":1,\"2\":2}}}]";
			run.Replies["1905"] = enterAnswer;
			run.Replies["1907"] = "[{\"cmd\":1908,\"data\":{\"0\":\"OK\",\"1\":82,\"2\":{},\"3\":{},\"4\":{},\"5\":20}}]";
			return run.Run(script + then);
		}

		// The enter answer names event 2001, which creates the rival's team: the team beats it, the completion (a win) goes out and
		// the result shows the rival's 20 points and the event's money.
		[Fact]
		public void AWarFightIsWonAndShowsItsPoints()
		{
			// The deck fills decks 1 and 2, and the minute of waiting lets the fight finish.
			PlayRun run = War("[{\"cmd\":1906,\"data\":{\"0\":\"OK\",\"1\":82,\"2\":" + PlayRun.RivalTeam + ",\"3\":{\"1\":1,\"2\":2},\"4\":900001,\"5\":2001,\"6\":\"4001\"}}," + PlayRun.RivalReward + "]",
				"{\"0\": 1, \"1\": 2}", "\nwait 60\nscreen");
			// Here the completion's field is 1, where the lobby and arena completions send 2.
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":1907") && r.EndsWith("\"data\":{\"0\":1}}"));
			Assert.Equal("20", run.Label("UIPVPResult(Clone)/GetPonit/Num"));
			Assert.Equal("300", run.Label("UIPVPResult(Clone)/GetMoney/Num"));
		}

		[Fact]
		public void TheWarShowsItsStagesAndScoresAndFightsThePickedRival()
		{
			PlayRun run = War("[{\"cmd\":1906,\"data\":{\"0\":\"OK\",\"1\":82,\"2\":{},\"3\":{\"1\":1,\"2\":2},\"4\":900001,\"5\":0,\"6\":\"4001\"}}]");
			string index = Center + "UI_CriticalityWarIndex(Clone)/";
			Assert.Contains(index + "Fighting/1st/Label_process = 帝國界 won", run.Output);
			Assert.Contains(index + "Fighting/2nd/Label_process = In progress", run.Output);
			Assert.Contains(index + "Fighting/3rd/Label_process = ---", run.Output);
			Assert.Contains(index + "ProgressBar/ProgressBar_left/Label_leftPercent = 50%", run.Output);
			Assert.Contains(index + "ProgressBar/ProgressBar_right/Label_rightPercent = 50%", run.Output);
			Assert.Contains(Center + "UICriticalityWarFight(Clone)/Enemyinfo_1/Label_Name = Foe", run.Output);
			// With one rival, no second slot is printed on any screen.
			Assert.DoesNotContain("UICriticalityWarFight(Clone)/Enemyinfo_2/", run.Output);
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":1905") && r.EndsWith("\"data\":{\"0\":900001,\"1\":\"4001\",\"2\":2}}"));
			Assert.Contains("dev_Panel_LoadingScreen_bar(Clone)/UI/Static/Label_desc = Loading....", run.Output);
		}

		[Fact]
		public void AFailedEntryShowsItsMessageAndStartsNoFight()
		{
			PlayRun run = War("[{\"cmd\":1906,\"data\":{\"0\":\"NG\",\"1\":82}}]");
			Assert.Equal("The war is not open now.", run.Label("UI_MessageBox2(Clone)/UI/Main/Label_content"));
			// The loading label is absent from the last screen, so the failed entry started no
			// loading.
			Assert.Null(run.Label("dev_Panel_LoadingScreen_bar(Clone)/UI/Static/Label_desc"));
			Assert.Equal("Foe", run.Label("UICriticalityWarFight(Clone)/Enemyinfo_1/Label_Name"));
		}

		[Fact]
		public void OutsideWarTimeTheRankingSaysSoAndIsNotAsked()
		{
			// An end time of 1 closes the war; the script taps the left ranking button instead of
			// joining, so the enter answer goes unused.
			PlayRun run = War("[]", script: Index + "click " + Center + "UI_CriticalityWarIndex(Clone)/Buttons/Button_leftRank\nwait 1\nscreen", warEnd: "1");
			Assert.Equal("The war is not open now.", run.Label("UI_MessageBox2(Clone)/UI/Main/Label_content"));
			Assert.DoesNotContain(run.Requests, r => r.StartsWith("{\"cmd\":950"));
		}
	}
}
