using System.Linq;
using Xunit;

namespace Game.Tests
{
	public class PvpTests
	{
		/// <summary>
		/// Ends halfway through a click path into the panel's grid; each user appends the grid
		/// entry (01_PVP or 05_DestinyPVP) to finish that click.
		/// </summary>
		const string WarPanel = "click " + PlayRun.Bottom + "UIHomeBtn(Clone)/Static/PVPBtn\nwait 1\nclick " + PlayRun.Right + "UI_WarPanel_test(Clone)/War/Grid/";
		/// <summary>
		/// The lobby's rival list: three rivals keyed 2001 to 2003, with 150, 160 and 170 in field
		/// "3", the points a won fight's result shows.
		/// </summary>
		const string Rivals = "[{\"cmd\":756,\"data\":{\"0\":{\"2001\":{\"0\":\"Ann\",\"1\":7,\"3\":150,\"4\":10000100,\"5\":6},\"2002\":{\"0\":\"Bob\",\"1\":8,\"3\":160,\"4\":10000200,\"5\":7},\"2003\":{\"0\":\"Cid\",\"1\":9,\"3\":170,\"4\":10000300,\"5\":8}}}}]";
		const string ArenaLock = "[{\"cmd\":1312,\"data\":{\"0\":1,\"1\":\"3002\"}}]";
		/// <summary>
		/// The 120 in the header's field "5" is what the index shows as current points; Eve (3002)
		/// is in the second rival slot, the one the Arena script challenges.
		/// </summary>
		const string ArenaRivals = "[{\"cmd\":1308,\"data\":{\"0\":{\"0\":3,\"1\":1,\"5\":120},\"1\":{\"3001\":{\"0\":\"Dan\",\"1\":7,\"3\":130,\"4\":10000100,\"5\":10000100},\"3002\":{\"0\":\"Eve\",\"1\":9,\"3\":150,\"4\":10000200,\"5\":10000200}}}}]";
		/// <summary>
		/// Ends without a wait, so each test adds the wait and screen it needs after the fight
		/// button.
		/// </summary>
		const string Arena = PlayRun.StartToHome + WarPanel + "05_DestinyPVP\nwait 3\nscreen\nclick " + PlayRun.Right + "UIArena_Index(Clone)/Rival/Enemyinfo_2/Button_Challenge\nwait 2\nclick " + PlayRun.Right + "UIArena_Index(Clone)/Fight/Property_1/Button_Fight\n";
		/// <summary>
		/// Takes two screens; the second, after tapping the second rival, is the one Label reads.
		/// </summary>
		const string Lobby = PlayRun.StartToHome + WarPanel + "01_PVP\nwait 3\nclick " + PlayRun.Right + "UIPVP_Index(Clone)/Button_Join\nwait 2\nscreen\nclick " + PlayRun.Right + "UIPVP_Fight(Clone)/Enemyinfo_2/PVPBtn\nwait 0.5\nscreen";

		[Fact]
		public void TheLobbyShowsThreeRivalsAndChallengesTheTappedOne()
		{
			PlayRun run = new PlayRun();
			run.Replies["752"] = Rivals;
			run.Replies["750"] = "[{\"cmd\":751,\"data\":{\"0\":900001,\"1\":0,\"2\":\"2002\",\"3\":160,\"4\":0,\"5\":{}}}]";
			run.Run(Lobby);
			// Searches the whole Output because the names are on the first screen.
			string[] names = run.Output.Split('\n').Where(l => l.Contains("UIPVP_Fight(Clone)/Enemyinfo_") && l.Contains("/Label_Name = ")).Select(l => l.Substring(l.IndexOf(" = ") + 3)).ToArray();
			// Only the first three letters are compared, sorted, so neither slot order nor text
			// after a name decides the result.
			Assert.Equal(new[] { "Ann", "Bob", "Cid" }, names.Select(n => n.Substring(0, 3)).OrderBy(n => n));
			// names[1] is taken as the tapped Enemyinfo_2 slot; Bob there, for example, gives key
			// 2002, which the challenge request must carry.
			string second = names[1].StartsWith("Ann") ? "2001" : names[1].StartsWith("Bob") ? "2002" : "2003";
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":750") && r.EndsWith("\"data\":{\"0\":900001,\"1\":\"" + second + "\",\"2\":0}}"));
			Assert.Contains("dev_Panel_LoadingScreen_bar(Clone)/UI/Static/Label_desc = Loading....", run.Output);
		}

		// The enter answer names event 2001, which creates the rival's team: the team beats it, the completion (a win) goes out and the
		// result shows the rival's 160 points (each rival's, as listed and answered) and the event's money.
		[Fact]
		public void AFightAgainstTheRivalIsWonAndShowsItsPoints()
		{
			PlayRun run = new PlayRun().Team("{\"0\": {\"0\": 1, \"1\": 2}}");
			// Every rival now has 160, so the expected points hold whichever rival lands in the
			// tapped slot.
			run.Replies["752"] = Rivals.Replace("\"3\":150", "\"3\":160").Replace("\"3\":170", "\"3\":160");
			run.Replies["750"] = "[{\"cmd\":751,\"data\":{\"0\":900001,\"1\":2001,\"2\":\"2002\",\"3\":160,\"4\":0,\"5\":" + PlayRun.RivalTeam + "}}," + PlayRun.RivalReward + "]";
			run.Replies["753"] = "[{\"cmd\":758,\"data\":{}}]";
			// The minute of waiting lets the fight reach its result before the last screen.
			run.Run(Lobby + "\nwait 60\nscreen");
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":753") && r.EndsWith("\"data\":{\"0\":2}}"));
			Assert.Equal("160", run.Label("UIPVPResult(Clone)/GetPonit/Num"));
			Assert.Equal("300", run.Label("UIPVPResult(Clone)/GetMoney/Num"));
		}

		// The same event for an arena fight: the completion (a win, with the first property) goes out and the result shows the money
		// (an arena fight has no points).
		[Fact]
		public void AnArenaFightIsWonAndShowsItsResult()
		{
			PlayRun run = new PlayRun().Team("{\"0\": {\"0\": 1, \"1\": 2}, \"1\": {\"0\": 1, \"1\": 2}, \"2\": {\"0\": 1, \"1\": 2}}");
			run.Replies["1307"] = ArenaRivals;
			run.Replies["1311"] = ArenaLock;
			run.Replies["1303"] = "[{\"cmd\":1304,\"data\":{\"0\":900001,\"1\":2001,\"2\":\"3002\",\"3\":150,\"4\":1,\"5\":" + PlayRun.RivalTeam + "}}," + PlayRun.RivalReward + "]";
			run.Replies["1306"] = "[{\"cmd\":1317,\"data\":{}}]";
			run.Run(Arena + "wait 60\nscreen");
			// Field "1" is 0 for Property_1, the property the Arena script picks.
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":1306") && r.EndsWith("\"data\":{\"0\":2,\"1\":0}}"));
			Assert.Equal("300", run.Label("UIPVPResult(Clone)/GetMoney/Num"));
			// Null means no points line at all on the last screen.
			Assert.Null(run.Label("UIPVPResult(Clone)/GetPonit/Num"));
		}

		[Fact]
		public void ARivalListOfTwoIsAskedForAgainOnlyOnce()
		{
			PlayRun run = new PlayRun();
			// Removing the 2003 entry with its leading comma keeps the JSON valid and leaves two
			// rivals.
			run.Replies["752"] = Rivals.Replace(",\"2003\":{\"0\":\"Cid\",\"1\":9,\"3\":170,\"4\":10000300,\"5\":8}", "");
			run.Run(PlayRun.StartToHome + WarPanel + "01_PVP\nwait 3\nclick " + PlayRun.Right + "UIPVP_Index(Clone)/Button_Join\nwait 3");
			// Exactly one 752 request may appear in the whole run, so the two-rival list must not
			// keep the lobby asking during the wait.
			Assert.Single(run.Requests, r => r.StartsWith("{\"cmd\":752"));
		}

		[Fact]
		public void WithoutTicketsTheChallengeIsRefused()
		{
			PlayRun run = new PlayRun();
			// Field "6" of the login reply goes from 10 to 0; without that exact text in the stub,
			// Replace changes nothing.
			run.Replies["101"] = run.Replies["101"].Replace("\"6\": 10,", "\"6\": 0,");
			run.Replies["752"] = Rivals;
			run.Run(Lobby);
			Assert.Equal("Not enough tickets.", run.Label("UI_MessageBox2(Clone)/UI/Main/Label_content"));
			Assert.DoesNotContain(run.Requests, r => r.StartsWith("{\"cmd\":750"));
		}

		[Fact]
		public void TheArenaShowsItsRivalsAndFightsTheChosenOne()
		{
			PlayRun run = new PlayRun();
			run.Replies["1307"] = ArenaRivals;
			run.Replies["1311"] = ArenaLock;
			run.Replies["1303"] = "[{\"cmd\":1304,\"data\":{\"0\":900001,\"1\":0,\"2\":\"3002\",\"3\":150,\"4\":1,\"5\":{}}}]";
			run.Run(Arena + "wait 0.5\nscreen");
			// The name carries colour markup and the level from Eve's field "1".
			Assert.Contains(PlayRun.Right + "UIArena_Index(Clone)/Rival/Enemyinfo_2/Label_Name = Eve[00CC00](Lv.9)[-]", run.Output);
			Assert.Contains(PlayRun.Right + "UIArena_Index(Clone)/Point/Label_now = Current points: 120", run.Output);
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":1311") && r.EndsWith("\"data\":{\"0\":1,\"1\":\"3002\"}}"));
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":1303") && r.Contains("\"1\":\"3002\",\"2\":1,\"3\":0"));
			Assert.Contains("dev_Panel_LoadingScreen_bar(Clone)/UI/Static/Label_desc = Loading....", run.Output);
		}

		// The arena's fight list (1302, sent with the rivals) holds a fight whose rival has no entry (null): the history still
		// lists it and the fight after it.
		[Fact]
		public void TheHistoryListsEveryFightAlsoOneWithoutItsRival()
		{
			PlayRun run = new PlayRun();
			// TrimEnd(']') removes only the array's closing bracket, since a brace precedes it, so
			// a 1302 message joins the same answer: fight 20 is a loss of 10 with a null rival,
			// fight 10 a win of 15 against Dan.
			run.Replies["1307"] = ArenaRivals.TrimEnd(']') + ",{\"cmd\":1302,\"data\":{\"0\":{\"20\":{\"type\":1,\"attacker\":\"3003\",\"defender\":\"1001\",\"winner\":\"3003\",\"score\":-10,\"revenge\":2},"
				+ "\"10\":{\"type\":1,\"attacker\":\"1001\",\"defender\":\"3001\",\"winner\":\"1001\",\"score\":15,\"revenge\":0}},\"1\":{\"20\":null,"
				+ "\"10\":{\"nick\":\"Dan\",\"lv\":7,\"rank\":3,\"pt\":130,\"1id\":10000100,\"1lv\":7,\"2id\":0,\"2lv\":0,\"3id\":0,\"3lv\":0,\"4id\":0,\"4lv\":0}}}}]";
			run.Run(PlayRun.StartToHome + WarPanel + "05_DestinyPVP\nwait 3\nclick " + PlayRun.Right + "UIArena_Index(Clone)/Button_History\nwait 1\nscreen");
			Assert.Equal("LOSE -10", run.Label("UIHistory(Clone)/SV_History/svi00/Label_Result"));
			// svi00 holds fight 20 and svi01 fight 10, so the null rival still takes a row and the
			// next row keeps Dan's name.
			Assert.Equal("Dan[00CC00](Lv.7)[-]", run.Label("UIHistory(Clone)/SV_History/svi01/Label_Name"));
			Assert.Equal("WIN 15", run.Label("UIHistory(Clone)/SV_History/svi01/Label_Result"));
		}

		[Fact]
		public void AnArenaFightShortOfCpSaysSoAndOkOpensTheCpRefill()
		{
			PlayRun run = new PlayRun();
			run.Replies["1307"] = ArenaRivals;
			run.Replies["1311"] = ArenaLock;
			// The enter answer is a cmd 108 message carrying -29 instead of a fight.
			run.Replies["1303"] = "[{\"cmd\":108,\"data\":{\"0\":-29,\"1\":{}}}]";
			run.Run(Arena + "wait 1\nscreen\nclick " + PlayRun.Center + "UI_MessageBox2(Clone)/Colliders/1btn_yes\nwait 1\nscreen");
			// The message box is on the first of two screens, so the whole Output is searched.
			Assert.Contains("UI_MessageBox2(Clone)/UI/Main/Label_content = Not enough CP.", run.Output);
			Assert.Equal("Refill CP", run.Label("UIAdd(Clone)/MainFrame/Label_title"));
		}
	}
}
