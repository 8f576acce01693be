/*
 * Opens the guild from the second announcement and checks four cases against canned guild answers.
 * The reply keyed 106_34 decides the first page. A 1458 answer with an empty guild id gives the
 * search page; a guild id and member map gives the guild's view page. Later answers to search,
 * apply, create, promote, kick and leave replace that state. The tests check sent requests and
 * message texts across the dumped screens, and what the final screen shows.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
	public class GuildTests
	{
		const string Msg = PlayRun.Center + "UI_MessageBox2(Clone)/";
		// The guild opens from the second announcement's Go button.
		const string Open = PlayRun.StartToHome + "click " + PlayRun.Center + "UIAnnounce(Clone)/SV_AnnounceList/svi01\nwait 1\nclick " + PlayRun.Center + "UIAnnounce(Clone)/MainFrame/OptionPan/GoBtn\nwait 3\n";

		[Fact]
		public void PlayerWithoutGuildSearchesAppliesAndCreates()
		{
			var run = new PlayRun();
			// An empty guild id in 1458 means no guild, and the 1452 part gives the list one
			// guild, g1 named Knights.
			run.Replies["106_34"] = "[{\"cmd\": 1458, \"data\": {\"0\": {\"0\": \"\"}}}, {\"cmd\": 1452, \"data\": {\"reply\": 1452, \"0\": {\"g1\": {\"1\": \"Knights\", \"2\": 3, \"3\": 20}}}}]";
			// A search answered with only the reply marker is shown as No guild found.
			run.Replies["1450"] = "[{\"cmd\": 1451, \"data\": {\"reply\": 1451}}]";
			// The application answer 1 leads to the Application sent box checked below.
			run.Replies["1460"] = "[{\"cmd\": 1461, \"data\": {\"0\": 1}}]";
			run.Replies["1453"] = "[{\"cmd\": 1454, \"data\": {\"0\": 1}}]";
			string guild = PlayRun.Right + "UIGuild(Clone)/", build = PlayRun.Right + "UIGuild_Build(Clone)/";
			// Each message box is dismissed with Yes before the next click. Build is clicked once
			// with an empty name, then again after Wolves is typed.
			run.Run(Open + "type " + guild + "Search/Input_search 777\nclick " + guild + "Search/Button_search\nwait 2\nscreen\n"
				+ "click " + Msg + "Colliders/1btn_yes\nclick " + guild + "Btn_Fresh\nwait 2\nclick " + PlayRun.Right + "UIGuildList(Clone)/svi00/Button_give\nwait 1\n"
				+ "click " + Msg + "Colliders/2btn_yes\nwait 2\nscreen\nclick " + Msg + "Colliders/1btn_yes\nclick " + guild + "ToggleList/Toggle_Build\nwait 1\n"
				+ "click " + build + "Button_build\nwait 1\ntype " + build + "Input_search Wolves\nclick " + build + "Button_build\nwait 2\nscreen");
			// Output is split into lines, so a message is matched by its path end whatever anchor
			// it sits under.
			Assert.Contains(run.Output.Split('\n'), l => l.EndsWith("UI_MessageBox2(Clone)/UI/Main/Label_content = No guild found."));
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":1450,") && r.Contains("\"777\""));
			Assert.Contains(run.Output.Split('\n'), l => l.EndsWith("UIGuildList(Clone)/svi00/Label_GuildName = Knights"));
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":1460,") && r.Contains("{\"0\":\"g1\",\"1\":true}"));
			Assert.Contains(run.Output.Split('\n'), l => l.EndsWith("UI_MessageBox2(Clone)/UI/Main/Label_content = Application sent."));
			// Exactly one create request carries Wolves, so the first Build click with an empty
			// name sent nothing.
			Assert.Single(run.Requests, r => r.StartsWith("{\"cmd\":1453,") && r.Contains("\"Wolves\""));
			Assert.Equal("Guild created.", run.Label("UI_MessageBox2(Clone)/UI/Main/Label_content"));
		}

		[Fact]
		public void MemberSeesGuildPage()
		{
			var run = new PlayRun();
			run.Replies["106_34"] = "[{\"cmd\": 1458, \"data\": {\"0\": {\"0\": \"G1\", \"1\": \"Lions\", \"3\": 20, \"10\": {\"1001\": {\"0\": \"Aria\", \"7\": 128}, \"2002\": {\"0\": \"Bob\", \"7\": 1}}}}}]";
			run.Run(Open + "screen\nclick " + PlayRun.Right + "UIGuild_View(Clone)/SV/Grid/Item2_Member\nwait 1\nscreen");
			// Splitting on the screen marker leaves any text before the first dump at index 0, so
			// screens[1] is the first screen.
			string[] screens = run.Output.Split("--- screen\n");
			Assert.Contains("UIGuild_View(Clone)/Main/Name/Label = Lions", screens[1]);
			Assert.Contains("UIGuild_View(Clone)/Main/Info/Label_Number = Members 2/20", screens[1]);
			// A member is taken straight to the guild view, and the search page's objects are
			// absent.
			Assert.DoesNotContain("UIGuild(Clone)/", screens[1]);
			Assert.Equal("Members 2/20", run.Label("UIGuild_Member(Clone)/Main/Label_Number"));
		}

		[Fact]
		public void LeaderPromotesAndKicks()
		{
			var run = new PlayRun();
			// The BOB token is replaced per reply, with Bob's entry as it stands or with nothing
			// once he is removed.
			string guild = "[{\"cmd\": 1458, \"data\": {\"0\": {\"0\": \"G1\", \"1\": \"Lions\", \"3\": 20, \"10\": {\"1001\": {\"0\": \"Aria\", \"7\": 128}BOB}}}}]";
			run.Replies["106_34"] = guild.Replace("BOB", ", \"2002\": {\"0\": \"Bob\", \"7\": 1}");
			// Prepending 1465 success to the guild data gives the promote answer, with Bob's field
			// 7 raised from 1 to 64.
			run.Replies["1464"] = guild.Replace("BOB", ", \"2002\": {\"0\": \"Bob\", \"7\": 64}").Replace("[", "[{\"cmd\": 1465, \"data\": {\"0\": 1}}, ");
			// The kick answer is 1469 success followed by the guild without Bob.
			run.Replies["1468"] = guild.Replace("BOB", "").Replace("[", "[{\"cmd\": 1469, \"data\": {\"0\": 1}}, ");
			// Aria is first, so Bob is row svi01.
			string bob = PlayRun.Center + "UIGuild_Member(Clone)/SV_UIGuild_MList/svi01";
			run.Run(Open + "click " + PlayRun.Right + "UIGuild_View(Clone)/SV/Grid/Item2_Member\nwait 1\nclick " + bob + "\nclick " + bob + "/Button_job/2Btn_chairman\nclick " + Msg
				+ "Colliders/2btn_yes\nwait 2\nscreen\nclick " + Msg + "Colliders/1btn_yes\nclick " + bob + "\nclick " + bob + "/Button_job/4Btn_fire\nclick " + Msg + "Colliders/2btn_yes\nwait 2\nscreen");
			string[] screens = run.Output.Split("--- screen\n");
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":1464,") && r.EndsWith("\"data\":{\"0\":\"2002\"}}"));
			Assert.Contains("UI_MessageBox2(Clone)/UI/Main/Label_content = Member promoted.", screens[1]);
			Assert.Contains("svi01/Sprite_playerTilteicon [Guild_002]", screens[1]);
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":1468,") && r.EndsWith("\"data\":{\"0\":\"2002\"}}"));
			Assert.Equal("Member removed.", run.Label("UI_MessageBox2(Clone)/UI/Main/Label_content"));
			Assert.Equal("Members 1/20", run.Label("UIGuild_Member(Clone)/Main/Label_Number"));
			// With Bob removed, no second member row is left on the final screen.
			Assert.DoesNotContain(run.Screen, l => l.Contains("svi01/Label_playerName"));
		}

		[Fact]
		public void MemberLeavesAndSeesTheGuildList()
		{
			var run = new PlayRun();
			run.Replies["106_34"] = "[{\"cmd\": 1458, \"data\": {\"0\": {\"0\": \"G1\", \"1\": \"Lions\", \"3\": 20, \"10\": {\"1001\": {\"0\": \"Aria\", \"7\": 1}}}}}]";
			// After leaving, the 1458 part with an empty guild id sends the page back to the
			// search list.
			run.Replies["1472"] = "[{\"cmd\": 1473, \"data\": {\"0\": 1}}, {\"cmd\": 1458, \"data\": {\"0\": {\"0\": \"\"}}}]";
			run.Run(Open + "click " + PlayRun.Right + "UIGuild_View(Clone)/SV/Grid/Item5_Out\nwait 1\nclick " + Msg + "Colliders/2btn_yes\nwait 2\nscreen");
			Assert.Contains(run.Requests, r => r.StartsWith("{\"cmd\":1472,"));
			Assert.Equal("You left the guild. You can join a guild again after 1 day(s).", run.Label("UI_MessageBox2(Clone)/UI/Main/Label_content"));
			Assert.Contains(run.Screen, l => l.Contains("UIGuild(Clone)/"));
			Assert.DoesNotContain(run.Screen, l => l.Contains("UIGuild_View(Clone)/"));
		}
	}
}
