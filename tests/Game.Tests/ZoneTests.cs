/*
 * Tests the explore book and its stages, sweeps, events and dungeons. The default cmd 101 reply is
 * swapped for Player(ep), which sets EP and a team, a cleared stage, a helper and tickets. The
 * constants chain the steps: ToZone opens the book, ToStage picks stage 001, and Enter confirms
 * the stage and the helper window. They are public so other tests can build on them. Each test
 * checks requests against screen labels, splitting the output on the screen marker where several
 * dumps are taken.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
	public class ZoneTests
	{
		const string Map = PlayRun.Center + "UISubZonePanel(Clone)/LevelNode(Clone)/";
		const string Info = PlayRun.Center + "UISubZoneInfo(Clone)/";
		public const string ToZone = PlayRun.StartToHome + "click " + PlayRun.Bottom + "UIHomeBtn(Clone)/Static/ExploreBtn\nwait 5\n";
		public const string ToStage = ToZone + "click " + Map + "001\nwait 1\n";
		public const string Enter = "click " + Info + "2btn/Button_yes\nwait 1\nclick " + PlayRun.Center + "UISubZoneFriend(Clone)/Button_yes\nwait 1\n";

		// Aria with EP <ep>, one card in team 1, stage 101 cleared twice, helper Bo, three sweep tickets.
		public static string Player(int ep)
		{
			// Only the EP field takes the parameter. The trailing empty cmd 1159 map is what the
			// event test replaces.
			return "[{\"cmd\":102,\"data\":{\"0\":\"1001\",\"1\":\"Aria\",\"2\":{\"1\":5,\"2\":120,\"4\":" + ep + ",\"8\":12345,\"10\":60,\"15\":5,\"27\":4194303,\"28\":4194303,\"33\":1}}}," +
				"{\"cmd\":400,\"data\":{\"0\":{\"1\":{\"0\":10000100,\"1\":3}}}},{\"cmd\":450,\"data\":{\"0\":{\"0\":{\"0\":1}}}}," +
				"{\"cmd\":300,\"data\":{\"0\":{\"550\":{\"0\":3}}}},{\"cmd\":159,\"data\":{\"0\":{\"101\":{\"4\":2}}}}," +
				"{\"cmd\":257,\"data\":{\"0\":{\"2002\":{\"0\":\"Bo\",\"1\":7,\"3\":10000200,\"4\":5}}}},{\"cmd\":1159,\"data\":{\"0\":{}}}]";
		}

		[Fact]
		public void The_book_opens_the_players_zone_with_its_stages_and_a_stage_shows_its_info()
		{
			var run = new PlayRun();
			run.Replies["101"] = Player(30);
			run.Run(ToZone + "screen\nclick " + Map + "001\nwait 1\nscreen");
			// Keeps everything from the first screen dump on, so both dumps are searched.
			string first = run.Output.Substring(run.Output.IndexOf("--- screen"));
			Assert.Contains("UISubZonechapter(Clone)/Map_title/Label = Green Plains", first);
			Assert.Contains("001/Label_stageName_main = 1 - 1", first);
			Assert.Contains("002/Label_stageName_main = 1 - 2", first);
			// Only two stages of the chapter are listed.
			Assert.DoesNotContain("003/Label_stageName_main", first);
			Assert.Equal("1-1 Plains 1-1", run.Label(Info + "Map_title/Label"));
			// The "1" shown for EP is the stage's cost, not the player's 30.
			Assert.Equal("1", run.Label(Info + "Info/Ep/LabelValue"));
			Assert.Equal("Team 1", run.Label(Info + "Info/Team/Label_Team"));
		}

		[Fact]
		public void Entering_a_stage_checks_EP_then_sends_the_enter_request()
		{
			var poor = new PlayRun();
			poor.Replies["101"] = Player(0);
			// EP 0 is below the stage's cost of 1, so the enter step stops with a message.
			poor.Run(ToStage + Enter + "screen");
			Assert.Equal("Not enough energy.", poor.Label("UI_MessageBox2(Clone)/UI/Main/Label_content"));
			// No cmd 150 enter request is sent.
			Assert.DoesNotContain(poor.Requests, r => r.StartsWith("{\"cmd\":150,"));

			var run = new PlayRun();
			run.Replies["101"] = Player(30);
			run.Replies["255"] = "[{\"cmd\":256,\"data\":{\"0\":\"2002\",\"1\":{\"0\":\"Bo\",\"1\":7},\"2\":{\"0\":10000200,\"1\":5}}}]";
			// Enter answer for stage 101, which switches the run to the battle screen.
			run.Replies["150"] = "[{\"cmd\":151,\"data\":{\"0\":101,\"1\":0,\"2\":{}}}]";
			run.Run(ToStage + Enter + "screen");
			// The helper Bo (2002) is fetched with cmd 255 before entering.
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":255,") && r.Contains("\"2002\""));
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":150,") && r.Contains("{\"0\":101}"));
			// The answer leaves the zone screen for the battle.
			Assert.DoesNotContain(run.Screen, l => l.Contains("UISubZone"));
			Assert.Equal("/1", run.Label("UIExplore(Clone)/Left/PauseBtn/progressRate/Label_Limit"));
		}

		[Fact]
		public void A_sweep_shows_its_rewards()
		{
			var run = new PlayRun();
			run.Replies["101"] = Player(30);
			// Sweep reply whose values fill the exp, EP and money labels and give one item 550.
			run.Replies["164"] = "[{\"cmd\":165,\"data\":{\"0\":5,\"1\":5,\"2\":130,\"3\":10,\"4\":1,\"5\":100,\"6\":{\"550\":1}}}]";
			run.Run(ToStage + "click " + Info + "Info/sweep/Button_sweep\nwait 2\nscreen");
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":164,") && r.Contains("{\"0\":101}"));
			Assert.Equal("10", run.Label("UISubZoneSweep(Clone)/GetPlayerExp/Label_addexp"));
			Assert.Equal("1", run.Label("UISubZoneSweep(Clone)/getEP/Label_ep"));
			Assert.Equal("100", run.Label("UISubZoneSweep(Clone)/getMoney/Label_money"));
			// One reward row for item 550 with count 1.
			Assert.Equal("1", run.Label("SV_SweepRewardList(Clone)/svi00/Label_Num"));
		}

		[Fact]
		public void Event_lists_activities_with_levels_back_returns_to_the_book_and_Dungeon_lists_daily_runs()
		{
			// Pressing it twice goes from the activity level back through the event list to the
			// book.
			const string Back = "click _GameEntry/2dGUIRoot/2dGUI_Camera/2dGUI_Anchor-TopLeft/UI_Btn_return(Clone)/Btn_return\nwait 2\n";
			var run = new PlayRun();
			// Replaces the trailing empty cmd 1159 map with an entry for 501.
			run.Replies["101"] = Player(30).Replace("\"0\":{}}}]", "\"0\":{\"501\":{\"4\":1,\"5\":2}}}}]");
			// Event list reply for the cmd 106 request whose data starts with 20.
			run.Replies["106_20"] = "[{\"cmd\":850,\"data\":{\"0\":1,\"1\":{\"100\":{\"0\":-1,\"1\":3600,\"2\":1,\"3\":0}}}}]";
			run.Run(ToZone + "click " + PlayRun.Right + "UI_Btn_MapMenu(Clone)/MapMenuBtn\nwait 2\nscreen\nclick " + PlayRun.Right + "SV_ActivityChoose(Clone)/Grid/Item_ActivityChoose111\nwait 1\nscreen\n"
				+ Back + Back + "screen\nclick " + PlayRun.Right + "UI_Btn_MapMenu(Clone)/DungeonMenuBtn\nwait 2\nscreen");
			// Dumps 1 to 3 are the event list, the activity levels and the book after going back.
			// The dungeon list is the last screen.
			string[] screens = run.Output.Split("--- screen\n");
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":106,") && r.Contains("{\"0\":20,"));
			Assert.Contains("Item_ActivityChoose111/Label_title1 = Daily Trial", screens[1]);
			Assert.Contains("Item_ActivityChoose111/Label_Help = Runs left: 2", screens[1]);
			Assert.Contains("UIActivityLevel(Clone)/main/Child/Item3/icon/energy/Label = 1", screens[2]);
			Assert.Contains("001/Label_stageName_main = 1 - 1", screens[3]);
			Assert.Equal("Plains Cave", run.Label("UIDungeon(Clone)/SV/svi00/Label_ChapterTitle"));
			Assert.Equal("Runs left: 3/5", run.Label("UIDungeon(Clone)/SV/svi00/Label_Counter"));
		}
	}
}
